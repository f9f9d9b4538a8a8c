// Stand-in for UnityEngine's Random (Unity engine, not rebuilt): the members the game calls, on a re-seedable System.Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private const int Steps = 1 << 24;
        private static System.Random rng = new System.Random(0);

        public static void InitState(int seed) => rng = new System.Random(seed);

        // Re-seeds with 0 so that runs repeat exactly.
        internal static void Reset() => InitState(0);

        // A float in [0, 1], both ends included.
        public static float value => rng.Next(Steps + 1) / (float)Steps;

        // An int in [minInclusive, maxExclusive); with the bounds swapped, in (maxExclusive, minInclusive].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive) return rng.Next(minInclusive, maxExclusive);
            return (int)(maxExclusive + 1L + rng.NextInt64((long)minInclusive - maxExclusive));
        }

        // A float in [minInclusive, maxInclusive].
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        // A point spread evenly over the disc of radius 1.
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = rng.NextDouble() * 2.0 * Math.PI;
                double radius = Math.Sqrt(rng.NextDouble());
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }
    }
}
