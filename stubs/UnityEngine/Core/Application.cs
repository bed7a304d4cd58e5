// Engine stand-in: Application, for scene loading, the platform, URLs and quitting.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        /// <summary>Every URL the game asked the device to open, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>
        /// Fixed here: isEditor is always false and isPlaying always true, while in Unity both
        /// depend on the editor and play mode.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get { return Settings.Platform; } }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        public static string persistentDataPath { get { return Settings.DataFolder; } }

        public static int loadedLevel { get { return Scenes.LoadedIndex; } }
        public static string loadedLevelName { get { return Scenes.LoadedName; } }
        public static int levelCount { get { return ProjectSettings.Scenes.Count; } }

        public static void LoadLevel(int index) { Scenes.Request(index, false); }
        public static void LoadLevel(string name) { Scenes.Request(Scenes.IndexOf(name), false); }
        public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Scenes.RequestAsync(index, true); }

        /// <summary>
        /// Opens nothing: the URL is only recorded and logged.
        /// </summary>
        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            if (Engine.HasQuit) return;
            Engine.SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
            Engine.HasQuit = true;
        }
    }
}
