// Engine stand-in: input as the host (or a test) sets it for the coming frames: touches, the mouse,
// keys and axes; and the screen's size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32, RightArrow = 275, LeftArrow = 276, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static Touch[] touches { get { throw new NotImplementedException(); } }
        public static int touchCount { get { throw new NotImplementedException(); } }
        public static Vector3 mousePosition { get { throw new NotImplementedException(); } }
        public static bool GetMouseButton(int button) { throw new NotImplementedException(); }
        public static bool GetKey(KeyCode key) { throw new NotImplementedException(); }
        public static bool GetKeyDown(KeyCode key) { throw new NotImplementedException(); }
        public static bool GetKeyUp(KeyCode key) { throw new NotImplementedException(); }
        public static float GetAxis(string axisName) { throw new NotImplementedException(); }
        public static float GetAxisRaw(string axisName) { throw new NotImplementedException(); }

        internal static void EndFrame() { }
        internal static void Reset() { }
    }

    public static class Screen
    {
        public static int width { get { return Settings.ScreenWidth; } }
        public static int height { get { return Settings.ScreenHeight; } }
        public static bool fullScreen { get; set; } = true;
        public static bool showCursor { get; set; } = true;
        public static int sleepTimeout { get; set; } = -2;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Settings.ScreenWidth = width; Settings.ScreenHeight = height; fullScreen = fullscreen;
        }
    }
}
