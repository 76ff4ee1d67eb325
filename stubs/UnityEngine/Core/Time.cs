// Stand-in for UnityEngine.Time (Unity engine): fixed step per frame, advanced by Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        internal static float dt, udt, t, ut, real, fixed_t, level_t;
        internal static bool in_fixed;
        internal static int frames;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 1f / 60f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float deltaTime => in_fixed ? fixedDeltaTime : dt;
        public static float unscaledDeltaTime => udt;
        public static float time => in_fixed ? fixed_t : t;
        public static float unscaledTime => ut;
        public static float fixedTime => fixed_t;
        public static float realtimeSinceStartup => real;
        public static int frameCount => frames;
        internal static void Reset() { dt = udt = t = ut = real = fixed_t = level_t = 0f; frames = 0; timeScale = 1f; fixedDeltaTime = 1f / 60f; in_fixed = false; }
    }
}
