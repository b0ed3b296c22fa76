// Stand-in for UnityEngine's Random (engine not available): backed by System.Random.
using System;

namespace UnityEngine
{
    /// <summary>Global pseudo-random numbers.</summary>
    public static class Random
    {
        private static System.Random s_Rng = new System.Random();
        private static int s_Seed;

        /// <summary>Re-seeds the generator.</summary>
        public static void InitState(int seed)
        {
            s_Seed = seed;
            s_Rng = new System.Random(seed);
        }

        /// <summary>Float in [0, 1] (both ends included).</summary>
        public static float value
        {
            get { return (float)(s_Rng.Next(0, 16777217) / 16777216.0); }
        }

        /// <summary>Float in [min, max], both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>Int in [min, max), max excluded; min when max &lt;= min.</summary>
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return s_Rng.Next(min, max);
        }
    }
}
