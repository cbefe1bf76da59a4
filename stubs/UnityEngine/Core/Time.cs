// Stand-in for the Unity engine: Time (a fixed 1/60 s step a frame, scaled by timeScale).
namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 60f;
        static float s_TimeScale = 1f;
        internal static float s_Time;
        internal static float s_UnscaledTime;

        public static float deltaTime
        {
            get { return Step * s_TimeScale; }
        }

        public static float fixedDeltaTime
        {
            get { return Step; }
        }

        public static float unscaledDeltaTime
        {
            get { return Step; }
        }

        public static float time
        {
            get { return s_Time; }
        }

        public static float unscaledTime
        {
            get { return s_UnscaledTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return s_UnscaledTime; }
        }

        public static int frameCount
        {
            get { return StandIn.Engine.FrameCount; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance()
        {
            s_Time += deltaTime;
            s_UnscaledTime += Step;
        }

        internal static void Reset()
        {
            s_Time = 0f;
            s_UnscaledTime = 0f;
            s_TimeScale = 1f;
        }
    }
}
