// Stand-in for UnityEngine.Random (Unity engine): seeded, repeatable random numbers; Range(int,int) excludes max, Range(float,float) and value include both ends.
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// With this fixed seed, every run and each ResetState give the same sequence; Unity seeds
        /// its generator with a different value at each start.
        /// </summary>
        private const int DefaultSeed = 12345;
        private static System.Random rng = new System.Random(DefaultSeed);

        public static float value => rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive) return minInclusive + rng.Next(maxExclusive - minInclusive);
            if (maxExclusive < minInclusive) return maxExclusive + 1 + rng.Next(minInclusive - maxExclusive);
            return minInclusive;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = (float)rng.NextDouble() * 2f * MathF.PI;
                float radius = MathF.Sqrt(value);
                return new Vector2(MathF.Cos(angle) * radius, MathF.Sin(angle) * radius);
            }
        }

        internal static void ResetState() { rng = new System.Random(DefaultSeed); }
    }
}
