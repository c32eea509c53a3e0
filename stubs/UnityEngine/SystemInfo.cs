// Stand-in for Unity's SystemInfo: answers from the machine the program runs on.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string graphicsDeviceName
        {
            get { return "Stand-in"; }
        }

        public static int processorCount
        {
            get { return System.Environment.ProcessorCount; }
        }

        // Megabytes of memory the runtime may use.
        public static int systemMemorySize
        {
            get
            {
                long bytes = System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
                return (int)System.Math.Min(int.MaxValue, bytes / (1024L * 1024L));
            }
        }
    }
}
