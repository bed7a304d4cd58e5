// Engine stand-in: the project's engine settings, read from the ProjectSettings folder (plain JSON):
// TagManager.json (tags, layers by number), InputManager.json (axes), EditorBuildSettings.json (the
// build scene list, in order), DynamicsManager.json (the layer collision matrix: a layer listed meets
// only the layers given, and no others; put into Physics when the settings load).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    internal static class ProjectSettings
    {
        static readonly string[] builtInTags = { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };
        static HashSet<string> tags;
        static string[] layers;
        static HashSet<string> axes;
        static List<string> scenes;
        static bool loaded;

        static void Load()
        {
            if (loaded) return;
            loaded = true;
            layers = new string[32];
            layers[0] = "Default"; layers[1] = "TransparentFX"; layers[2] = "Ignore Raycast"; layers[4] = "Water"; layers[5] = "UI";
            scenes = new List<string>();
            string dir = Settings.FindProjectSettings();
            if (dir == null) return;
            JsonElement? tagFile = Read(dir, "TagManager.json");
            if (tagFile.HasValue)
            {
                tags = new HashSet<string>(builtInTags);
                foreach (JsonElement t in tagFile.Value.GetProperty("tags").EnumerateArray()) tags.Add(t.GetString());
                foreach (JsonProperty l in tagFile.Value.GetProperty("layers").EnumerateObject()) layers[int.Parse(l.Name)] = l.Value.GetString();
            }
            JsonElement? input = Read(dir, "InputManager.json");
            if (input.HasValue)
            {
                axes = new HashSet<string>();
                foreach (JsonElement a in input.Value.GetProperty("axes").EnumerateArray()) axes.Add(a.GetString());
            }
            JsonElement? build = Read(dir, "EditorBuildSettings.json");
            if (build.HasValue)
                foreach (JsonElement s in build.Value.GetProperty("scenes").EnumerateArray()) scenes.Add(s.GetString());
            JsonElement? dynamics = Read(dir, "DynamicsManager.json");
            if (dynamics.HasValue)
                foreach (JsonProperty l in dynamics.Value.GetProperty("layerCollisionMatrix").EnumerateObject())
                    for (int other = 0; other < 32; other++)
                        if (!l.Value.EnumerateArray().Any(m => m.GetInt32() == other)) Physics.IgnoreLayerCollision(int.Parse(l.Name), other, true);
        }

        static JsonElement? Read(string dir, string file)
        {
            string path = Path.Combine(dir, file);
            if (!File.Exists(path)) return null;
            return JsonDocument.Parse(File.ReadAllText(path)).RootElement.Clone();
        }

        /// <summary>Unity throws for a tag the project does not define.</summary>
        internal static void CheckTag(string tag)
        {
            Load();
            if (tags != null && !tags.Contains(tag)) throw new UnityException("Tag: " + tag + " is not defined.");
        }

        internal static int NameToLayer(string name)
        {
            Load();
            return System.Array.IndexOf(layers, name);
        }

        internal static string LayerToName(int layer)
        {
            Load();
            return layer >= 0 && layer < 32 ? layers[layer] ?? "" : "";
        }

        internal static void CheckAxis(string axis)
        {
            Load();
            if (axes != null && !axes.Contains(axis)) throw new UnityException("Input Axis " + axis + " is not setup.");
        }

        /// <summary>The build scene names (a path's file name without extension), in build order.</summary>
        internal static List<string> Scenes { get { Load(); return scenes; } }

        internal static void Reset() { loaded = false; tags = null; axes = null; }
    }
}
