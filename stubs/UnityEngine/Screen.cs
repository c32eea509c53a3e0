// Stand-in for Unity's Screen, ScreenOrientation, SleepTimeout and iPhoneGeneration. The screen
// is what the host says it is (default 800x480 at 160 dpi, landscape); nothing is shown.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        LandscapeLeft = 3
    }

    public enum iPhoneGeneration
    {
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        private static int s_Width = 800;
        private static int s_Height = 480;
        private static float s_Dpi = 160.0f;
        private static ScreenOrientation s_Orientation = ScreenOrientation.LandscapeLeft;
        private static int s_SleepTimeout = SleepTimeout.SystemSetting;

        // Pixels across; set by the host.
        public static int width
        {
            get { return s_Width; }
            set { s_Width = value; }
        }

        // Pixels up; set by the host.
        public static int height
        {
            get { return s_Height; }
            set { s_Height = value; }
        }

        public static float dpi
        {
            get { return s_Dpi; }
            set { s_Dpi = value; }
        }

        public static ScreenOrientation orientation
        {
            get { return s_Orientation; }
            set { s_Orientation = value; }
        }

        public static int sleepTimeout
        {
            get { return s_SleepTimeout; }
            set { s_SleepTimeout = value; }
        }
    }
}
