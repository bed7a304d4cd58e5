// Engine stand-in: input as the host (or a test) sets it for the coming frames: touches, the mouse,
// keys and axes; and the screen's size. Touch phases advance frame by frame as on a device: Began on
// the first frame, Stationary or Moved after, Ended on the frame the finger lifts, then gone.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    /// <summary>
    /// Holds only these keys; Unity's KeyCode has many more, with the same numbers for these.
    /// </summary>
    public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32, RightArrow = 275, LeftArrow = 276, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308 }

    /// <summary>
    /// Carries only these fields; Unity's Touch also has pressure, radius, altitude and azimuth
    /// angles, rawPosition and type.
    /// </summary>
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
        class Finger { public Touch touch; public bool lifting; public float reportedAt; }

        const float MultiTapTime = 0.5f, MultiTapDistance = 50f;
        static readonly List<Finger> fingers = new List<Finger>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        static readonly HashSet<int> buttons = new HashSet<int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Vector3 mouse;
        static float lastTapTime = float.NegativeInfinity;
        static Vector2 lastTapPosition;
        static int lastTapCount;

        /// <summary>The touches of this frame; deltaTime is the time since the touch was last reported.</summary>
        public static Touch[] touches
        {
            get
            {
                Touch[] list = new Touch[fingers.Count];
                for (int i = 0; i < list.Length; i++)
                {
                    list[i] = fingers[i].touch;
                    list[i].deltaTime = Time.realtimeSinceStartup - fingers[i].reportedAt;
                }
                return list;
            }
        }

        public static int touchCount { get { return fingers.Count; } }
        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetMouseButton(int button) { return buttons.Contains(button); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
        /// <summary>
        /// Returns the raw value, unlike Unity, which smooths keyboard and joystick axes by their
        /// sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        public static float GetAxisRaw(string axisName)
        {
            // An undefined axis throws UnityException here, where Unity throws ArgumentException;
            // when no InputManager.json is found, no name is checked at all.
            ProjectSettings.CheckAxis(axisName);
            return axes.TryGetValue(axisName, out float v) ? v : 0f;
        }

        /// <summary>A finger touches the screen; taps close in time and place count up tapCount.</summary>
        public static void TouchDown(int fingerId, Vector2 position)
        {
            float now = Time.realtimeSinceStartup;
            bool again = now - lastTapTime <= MultiTapTime && (position - lastTapPosition).magnitude <= MultiTapDistance;
            Touch t = new Touch { fingerId = fingerId, position = position, phase = TouchPhase.Began, tapCount = again ? lastTapCount + 1 : 1 };
            fingers.Add(new Finger { touch = t, reportedAt = now });
        }

        public static void TouchMove(int fingerId, Vector2 position)
        {
            Finger f = Held(fingerId);
            Touch t = f.touch;
            t.deltaPosition += position - t.position;
            t.position = position;
            if (t.phase == TouchPhase.Stationary) t.phase = TouchPhase.Moved;
            f.touch = t;
        }

        /// <summary>The finger lifts: Ended on the coming frame (after its Began frame, if it has not had one).</summary>
        public static void TouchUp(int fingerId)
        {
            Finger f = Held(fingerId);
            Touch t = f.touch;
            if (t.phase == TouchPhase.Began) f.lifting = true;
            else t.phase = TouchPhase.Ended;
            f.touch = t;
            lastTapTime = Time.realtimeSinceStartup; lastTapPosition = t.position; lastTapCount = t.tapCount;
        }

        static Finger Held(int fingerId)
        {
            Finger f = fingers.Find(x => x.touch.fingerId == fingerId && x.touch.phase != TouchPhase.Ended && !x.lifting);
            if (f == null) throw new ArgumentException("No finger " + fingerId + " is down.");
            return f;
        }

        public static void SetMousePosition(Vector3 position) { mouse = position; }
        public static void SetMouseButton(int button, bool down) { if (down) buttons.Add(button); else buttons.Remove(button); }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down == held.Contains(key)) return;
            if (down) { held.Add(key); pressed.Add(key); }
            else { held.Remove(key); released.Add(key); }
        }

        /// <summary>Axis values stay as set until set again.</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        internal static void EndFrame()
        {
            fingers.RemoveAll(f => f.touch.phase == TouchPhase.Ended);
            foreach (Finger f in fingers)
            {
                Touch t = f.touch;
                t.phase = f.lifting ? TouchPhase.Ended : TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                f.touch = t;
                f.reportedAt = Time.realtimeSinceStartup;
            }
            pressed.Clear(); released.Clear();
        }

        internal static void Reset()
        {
            fingers.Clear(); held.Clear(); pressed.Clear(); released.Clear(); buttons.Clear(); axes.Clear();
            mouse = Vector3.zero; lastTapTime = float.NegativeInfinity; lastTapCount = 0;
        }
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
            // Takes effect at once; Unity applies a resolution switch only when the current frame
            // finishes.
            Settings.ScreenWidth = width; Settings.ScreenHeight = height; fullScreen = fullscreen;
        }
    }
}
