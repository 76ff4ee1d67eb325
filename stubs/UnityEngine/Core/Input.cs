// Stand-in for UnityEngine.Input, Touch, TouchPhase (Unity engine): no device; only keys Engine.PressKey holds for a frame,
// each press going down in that frame and up in the next (a press again in that next frame goes down again).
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
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> next = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        internal static void BeginFrame() { released.Clear(); released.UnionWith(held); held.Clear(); held.UnionWith(next); next.Clear(); }
        internal static void Reset() { held.Clear(); next.Clear(); released.Clear(); mouse = null; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => released.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => released.Contains(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => 0f;
        public static bool anyKey => held.Count > 0;
        // The pointer rests at the screen centre (away from edge-pan borders) unless Engine.MoveMouse moves it.
        internal static Vector2? mouse;
        public static Vector3 mousePosition => mouse.HasValue ? (Vector3)mouse.Value : new Vector3(Screen.width / 2, Screen.height / 2, 0f);
        public static int touchCount => 0;
        public static Touch[] touches => Array.Empty<Touch>();
    }
}
