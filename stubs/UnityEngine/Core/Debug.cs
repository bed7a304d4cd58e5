// Engine stand-in: Debug writes what the game logs to standard output and keeps it in Engine.Log.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return Settings.DebugBuild; } }

        public static void Log(object message) { Write(message == null ? "Null" : message.ToString(), false); }
        public static void LogWarning(object message) { Write("Warning: " + message, false); }
        /// <summary>
        /// The context argument is ignored here; Unity uses it to link the logged message to that
        /// object in the Editor.
        /// </summary>
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write("Error: " + message, true); }
        internal static void LogException(Exception e) { Write("Exception: " + e, true); }

        static void Write(string text, bool error)
        {
            Engine.Log.Add(text);
            if (error) Engine.Errors.Add(text);
            if (Engine.Echo) Console.WriteLine(text);
        }
    }
}
