// Engine stand-in: scenes and Resources. A scene is <ScenesFolder>/<name>.json (form in SceneFile.cs),
// found by its index in the build list of ProjectSettings. A load asked for during a frame happens at
// its end (an async one at the end of the next frame, its AsyncOperation done from then on). A
// non-additive load destroys the old scene's objects except DontDestroyOnLoad ones; the new objects
// wake in file order, then OnLevelWasLoaded(index) reaches every behaviour of an active object.
// Resources are <ResourcesFolder>/<path>.json: a prefab or an asset placeholder, loaded once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object found)) return found;
            string file = Path.Combine(Settings.ResourcesFolder, path + ".json");
            if (!File.Exists(file)) return null;
            JsonElement root = SceneFile.Parse(file);
            Object o = root.TryGetProperty("asset", out _) ? new SceneFile().MakeAsset(root)
                : SceneFile.Build(root, true).FirstOrDefault(g => g.transform.parentRef == null);
            return loaded[path] = o;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        /// <summary>Everything in a folder (and its subfolders) of that type; or the one file at that path.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Settings.ResourcesFolder, path);
            IEnumerable<string> paths = Directory.Exists(dir)
                ? Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                    .Select(f => Path.GetRelativePath(Settings.ResourcesFolder, f).Replace('\\', '/')).Select(f => f.Substring(0, f.Length - 5))
                : new[] { path };
            return paths.Select(Load).Where(o => o != null && systemTypeInstance.IsInstanceOfType(o)).ToArray();
        }

        internal static void Reset() { loaded.Clear(); }
    }

    internal static class Scenes
    {
        internal static int LoadedIndex = -1;
        internal static string LoadedName = "";
        static readonly List<(int index, bool additive, AsyncOperation op, int frame)> pending = new List<(int, bool, AsyncOperation, int)>();

        internal static int IndexOf(string name) { return ProjectSettings.Scenes.IndexOf(name); }

        static bool Check(int index)
        {
            if (index >= 0 && index < ProjectSettings.Scenes.Count) return true;
            Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        internal static void Request(int index, bool additive)
        {
            if (Check(index)) pending.Add((index, additive, null, Time.frameCount));
        }

        internal static AsyncOperation RequestAsync(int index, bool additive)
        {
            if (!Check(index)) return null;
            AsyncOperation op = new AsyncOperation();
            pending.Add((index, additive, op, Time.frameCount));
            return op;
        }

        internal static void LoadNow(int index, bool additive)
        {
            if (!Check(index)) return;
            string name = ProjectSettings.Scenes[index], file = Path.Combine(Settings.ScenesFolder, name + ".json");
            if (!File.Exists(file)) { Debug.LogError("Scene file not found: " + file); return; }
            JsonElement root = SceneFile.Parse(file);
            if (!additive)
            {
                foreach (GameObject go in Engine.AllObjects())
                    if (go.transform.parentRef == null && !go.dontDestroyOnLoad) Engine.DestroyNow(go);
                LoadedIndex = index;
                LoadedName = name;
                Time.levelLoadTime = Time.time;
            }
            foreach (GameObject go in SceneFile.Build(root, false))
                if (go.activeInHierarchy) Engine.ActivateObject(go);
            Engine.SendToAll("OnLevelWasLoaded", index);
        }

        /// <summary>Runs the loads asked for; an async one waits until a frame after the one that asked.</summary>
        internal static void ProcessPending()
        {
            foreach (var p in pending.ToArray())
            {
                if (p.op != null && p.frame >= Time.frameCount) continue;
                pending.Remove(p);
                LoadNow(p.index, p.additive);
                if (p.op != null) p.op.isDone = true;
            }
        }

        internal static void Reset() { LoadedIndex = -1; LoadedName = ""; pending.Clear(); Resources.Reset(); }
    }
}
