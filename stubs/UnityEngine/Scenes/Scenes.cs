// Engine stand-in: scenes, prefabs and Resources. Scene and prefab files are JSON in the scene and
// resources folders; Instantiate clones a hierarchy and remaps the references inside it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public static class Resources
    {
        public static Object Load(string path) { throw new NotImplementedException(); }
        public static Object[] LoadAll(string path) { throw new NotImplementedException(); }
        public static Object[] LoadAll(string path, Type systemTypeInstance) { throw new NotImplementedException(); }
    }

    internal static class Scenes
    {
        internal static int LoadedIndex = -1;
        internal static string LoadedName = "";

        internal static int IndexOf(string name) { return ProjectSettings.Scenes.IndexOf(name); }
        internal static void Request(int index, bool additive) { throw new NotImplementedException(); }
        internal static AsyncOperation RequestAsync(int index, bool additive) { throw new NotImplementedException(); }
        internal static void LoadNow(int index, bool additive) { throw new NotImplementedException(); }
        internal static void ProcessPending() { }
        internal static void Reset() { LoadedIndex = -1; LoadedName = ""; }
    }

    internal static class Cloner
    {
        internal static GameObject Clone(GameObject source, Action<Transform> place) { throw new NotImplementedException(); }
    }
}
