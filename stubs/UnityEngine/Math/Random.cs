// Stand-in for UnityEngine.Random (Unity engine): seedable random numbers, one System.Random behind it.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        /// <summary>
        /// Reseeds System.Random, so a given seed gives a different sequence here than Unity's
        /// generator gives for that seed.
        /// </summary>
        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// <summary>
        /// Unity's value can return 1, but NextDouble here is always below 1.
        /// </summary>
        public static float value => (float)rng.NextDouble();
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (maxExclusive > minInclusive) return (int)(minInclusive + (long)(rng.NextDouble() * ((long)maxExclusive - minInclusive)));
            return (int)(maxExclusive + 1L + (long)(rng.NextDouble() * ((long)minInclusive - maxExclusive)));
        }
        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = rng.NextDouble() * 2 * Math.PI, r = Math.Sqrt(rng.NextDouble());
                return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r));
            }
        }
        public static Vector3 onUnitSphere
        {
            get
            {
                double z = rng.NextDouble() * 2 - 1, a = rng.NextDouble() * 2 * Math.PI, s = Math.Sqrt(1 - z * z);
                return new Vector3((float)(s * Math.Cos(a)), (float)(s * Math.Sin(a)), (float)z);
            }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(rng.NextDouble(), 1.0 / 3.0);
    }
}
