// Stand-in for Unity's UnityEngine.Random: seeded from the clock at each start, as Unity does, or
// from the setting UNITY_RANDOM_SEED for a repeatable run; seed 0 after each engine reset.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random(int.TryParse(Environment.GetEnvironmentVariable("UNITY_RANDOM_SEED"), out int seed) ? seed : Environment.TickCount);

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // In [0, 1], both ends included.
        private static float Value01() => rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        // Integer range: min included, max excluded (min when they are equal).
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return min + rng.Next(max - min);
            }
            return min > max ? min - rng.Next(min - max) : min;
        }

        // Float range: both ends included.
        public static float Range(float min, float max) => min + (max - min) * Value01();
    }
}
