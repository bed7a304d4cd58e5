// CloudFile stand-in: the save-file plugin. Files are real files in Application.persistentDataPath
// (the data folder); with ignoreBasePath the name is taken as a path of its own.
using System.IO;
using UnityEngine;

namespace CloudSaveFile
{
    public static class CloudFile
    {
        static string PathOf(string name, bool ignoreBasePath)
        {
            return ignoreBasePath ? name : Path.Combine(Application.persistentDataPath, name);
        }

        public static bool exists(string name, bool ignoreBasePath = false) { return File.Exists(PathOf(name, ignoreBasePath)); }

        /// <summary>The file's bytes, or null when there is no such file.</summary>
        public static byte[] readAllBytes(string name)
        {
            string path = PathOf(name, false);
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        public static void writeAllBytes(string name, byte[] data)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllBytes(PathOf(name, false), data);
        }

        public static void delete(string name) { File.Delete(PathOf(name, false)); }
    }
}
