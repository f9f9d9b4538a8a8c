// Stand-in for GameFramework's Utility.Random (outside library, not served by NuGet): the members the game calls.
namespace GameFramework
{
    public static partial class Utility
    {
        /// <summary>
        /// One shared System.Random. It starts from a time-based seed; SetSeed restarts the
        /// sequence so a run can be repeated exactly.
        /// </summary>
        public static class Random
        {
            private static readonly object s_Lock = new object();
            private static System.Random s_Random = new System.Random();

            /// <summary>
            /// Restarts the shared generator from the given seed.
            /// </summary>
            public static void SetSeed(int seed)
            {
                lock (s_Lock)
                {
                    s_Random = new System.Random(seed);
                }
            }

            /// <summary>
            /// A non-negative int below int.MaxValue.
            /// </summary>
            public static int GetRandom()
            {
                lock (s_Lock)
                {
                    return s_Random.Next();
                }
            }

            /// <summary>
            /// An int from 0 to maxValue - 1 (0 when maxValue is 0).
            /// </summary>
            public static int GetRandom(int maxValue)
            {
                lock (s_Lock)
                {
                    return s_Random.Next(maxValue);
                }
            }

            /// <summary>
            /// An int from minValue to maxValue - 1 (minValue when they are equal).
            /// </summary>
            public static int GetRandom(int minValue, int maxValue)
            {
                lock (s_Lock)
                {
                    return s_Random.Next(minValue, maxValue);
                }
            }

            /// <summary>
            /// A double from 0.0 up to, not including, 1.0.
            /// </summary>
            public static double GetRandomDouble()
            {
                lock (s_Lock)
                {
                    return s_Random.NextDouble();
                }
            }
        }
    }
}
