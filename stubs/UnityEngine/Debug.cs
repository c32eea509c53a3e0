// Stand-in for Unity's Debug: Log, LogWarning and LogError print one line through Engine.Print
// (warnings and errors marked as such); DrawRay and Break do nothing.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print(Text(message));
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Engine.Print("Warning: " + Text(message));
        }

        public static void LogError(object message)
        {
            Engine.Print("Error: " + Text(message));
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void Break()
        {
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
