// Stand-in for UnityEngine.Input, Touch, TouchPhase (Unity engine): no device; only keys Engine.PressKey holds for a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
        public float pressure { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> next = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
        internal static void BeginFrame() { held.Clear(); held.UnionWith(next); next.Clear(); }
        internal static void Reset() { held.Clear(); next.Clear(); mouse = null; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => held.Contains(key);
        public static bool GetKey(string name) => held.Contains(Parse(name));
        public static bool GetKeyDown(string name) => held.Contains(Parse(name));
        public static bool GetKeyUp(string name) => held.Contains(Parse(name));
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => 0f;
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => held.Count > 0;
        public static string inputString => "";
        // The pointer rests at the screen centre (away from edge-pan borders) unless Engine.MoveMouse moves it.
        internal static Vector2? mouse;
        public static Vector3 mousePosition => mouse.HasValue ? (Vector3)mouse.Value : new Vector3(Screen.width / 2, Screen.height / 2, 0f);
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static bool mousePresent => true;
        public static bool touchSupported => false;
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount => 0;
        public static Touch[] touches => Array.Empty<Touch>();
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");

        static KeyCode Parse(string name)
        {
            string n = name.Trim().ToLowerInvariant();
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') return KeyCode.A + (n[0] - 'a');
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
            if (n.Length == 3 && n[0] == '[' && n[2] == ']' && char.IsDigit(n[1])) return KeyCode.Keypad0 + (n[1] - '0');
            switch (n)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "enter": return KeyCode.Return;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "left alt": return KeyCode.LeftAlt;
                case "right alt": return KeyCode.RightAlt;
            }
            return Enum.TryParse(n.Replace(" ", ""), true, out KeyCode k) ? k : throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
