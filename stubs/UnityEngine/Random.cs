// Stand-in for the engine's Random (UnityEngine): seeded pseudo-random numbers (InitState sets the seed).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // 0 to 1, both ends included.
        public static float value
        {
            get { return (float)(rng.Next() / (double)(int.MaxValue - 1)); }
        }

        // Both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // min included, max excluded; min when they are equal.
        public static int Range(int min, int max)
        {
            if (max > min)
            {
                return rng.Next(min, max);
            }
            if (max < min)
            {
                return min - rng.Next(min - max);
            }
            return min;
        }
    }
}
