// Engine stand-in: where the stand-in finds its folders and how it runs, from the host's options
// (--scenes, --resources, --data, --project-settings, --frame-delta, --host-map) or environment
// variables (UNITY_SCENES, UNITY_RESOURCES, UNITY_DATA, UNITY_PROJECT_SETTINGS, UNITY_FRAME_DELTA,
// UNITY_HOST_MAP). Tests set the fields in code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Settings
    {
        public static string ScenesFolder = Env("UNITY_SCENES", "scenes");
        public static string ResourcesFolder = Env("UNITY_RESOURCES", "resources");
        public static string DataFolder = Env("UNITY_DATA", "data");
        public static string ProjectSettingsFolder = Env("UNITY_PROJECT_SETTINGS", null);
        public static float FrameDelta = float.Parse(Env("UNITY_FRAME_DELTA", "0.0333333"), CultureInfo.InvariantCulture);
        /// <summary>Host names the game calls, mapped to this machine: "name=127.0.0.1:8057,other=...".</summary>
        public static string HostMap = Env("UNITY_HOST_MAP", "");
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        public static bool DebugBuild;
        public static int ScreenWidth = 1280, ScreenHeight = 720;

        static string Env(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        /// <summary>Reads the host's options; anything it does not know is handed back.</summary>
        public static List<string> Parse(string[] args)
        {
            List<string> rest = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--scenes": ScenesFolder = value; i++; break;
                    case "--resources": ResourcesFolder = value; i++; break;
                    case "--data": DataFolder = value; i++; break;
                    case "--project-settings": ProjectSettingsFolder = value; i++; break;
                    case "--frame-delta": FrameDelta = float.Parse(value, CultureInfo.InvariantCulture); i++; break;
                    case "--host-map": HostMap = value; i++; break;
                    default: rest.Add(args[i]); break;
                }
            }
            return rest;
        }

        /// <summary>The ProjectSettings folder: as set, else the nearest one above the program or the working folder.</summary>
        internal static string FindProjectSettings()
        {
            if (!string.IsNullOrEmpty(ProjectSettingsFolder)) return ProjectSettingsFolder;
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string p = Path.Combine(d.FullName, "ProjectSettings");
                    if (Directory.Exists(p)) return p;
                }
            return null;
        }
    }
}
