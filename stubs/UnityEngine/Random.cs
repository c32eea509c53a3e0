// Stand-in for Unity's Random: a seedable generator with Unity's range rules.
namespace UnityEngine
{
    public sealed class Random
    {
        private static int s_Seed = System.Environment.TickCount;
        private static System.Random s_Rng = new System.Random(s_Seed);

        public static int seed
        {
            get { return s_Seed; }
            set
            {
                s_Seed = value;
                s_Rng = new System.Random(value);
            }
        }

        // 0..1, both ends included, as Unity.
        public static float value
        {
            get { return s_Rng.Next(0, 0x1000001) / (float)0x1000000; }
        }

        // min..max, both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // min included, max excluded; min when they are equal; (max, min] when max < min.
        public static int Range(int min, int max)
        {
            if (max > min)
            {
                return (int)(min + s_Rng.NextInt64((long)max - min));
            }
            if (max < min)
            {
                return (int)(max + 1 + s_Rng.NextInt64((long)min - max));
            }
            return min;
        }
    }
}
