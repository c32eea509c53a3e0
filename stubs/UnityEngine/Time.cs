// Stand-in for Unity's Time: the clock runs on the frames the host steps (Engine.Step), not on the
// wall clock.
namespace UnityEngine
{
    public static class Time
    {
        private static float s_DeltaTime;
        private static float s_Time;
        private static float s_Realtime;
        private static float s_SmoothDeltaTime;
        private static float s_LevelLoadTime;
        private static int s_FrameCount;

        public static float deltaTime
        {
            get { return s_DeltaTime; }
        }

        public static float time
        {
            get { return s_Time; }
        }

        public static float realtimeSinceStartup
        {
            get { return s_Realtime; }
        }

        // deltaTime smoothed over the last frames.
        public static float smoothDeltaTime
        {
            get { return s_SmoothDeltaTime; }
        }

        public static float timeSinceLevelLoad
        {
            get { return s_Time - s_LevelLoadTime; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        // The start of a frame of realDelta seconds.
        internal static void Advance(float realDelta)
        {
            s_FrameCount++;
            s_Realtime += realDelta;
            // Unlike Unity, which scales deltaTime by timeScale and caps it at maximumDeltaTime,
            // this stub takes the delta exactly as given, so time always equals
            // realtimeSinceStartup.
            s_DeltaTime = realDelta;
            s_Time += s_DeltaTime;
            s_SmoothDeltaTime = s_FrameCount == 1 ? s_DeltaTime : s_SmoothDeltaTime + (s_DeltaTime - s_SmoothDeltaTime) * 0.2f;
        }

        internal static void LevelLoaded()
        {
            s_LevelLoadTime = s_Time;
        }

        internal static void Reset()
        {
            s_DeltaTime = 0f;
            s_Time = 0f;
            s_Realtime = 0f;
            s_SmoothDeltaTime = 0f;
            s_LevelLoadTime = 0f;
            s_FrameCount = 0;
        }
    }
}
