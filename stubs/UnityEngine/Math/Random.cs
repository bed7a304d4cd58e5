// Engine stand-in: Random, the engine's seeded random source, behaving as Unity's (deterministic, default seed 0).
namespace UnityEngine
{
    public static class Random
    {
        static int s_Seed;
        static System.Random s_Rng = new System.Random(0);

        // The engine calls this when it restarts so every run draws the same numbers.
        internal static void Reset(int seed) { s_Seed = seed; s_Rng = new System.Random(seed); }

        public static int seed { get { return s_Seed; } set { Reset(value); } }

        /// <summary>
        /// Unity's value can return 1.0, but NextDouble stays below 1, so value and the float Range
        /// below never return their upper end.
        /// </summary>
        public static float value { get { return (float)s_Rng.NextDouble(); } }
        public static float Range(float min, float max) { return min + (max - min) * (float)s_Rng.NextDouble(); }
        public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = value * 2f * Mathf.PI, r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
            }
        }
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = value * 2f - 1f, a = value * 2f * Mathf.PI, r = Mathf.Sqrt(1f - z * z);
                return new Vector3(Mathf.Cos(a) * r, Mathf.Sin(a) * r, z);
            }
        }
        public static Vector3 insideUnitSphere { get { return onUnitSphere * (float)System.Math.Cbrt(value); } }
        // Uniformly distributed unit quaternion (Shoemake's method).
        public static Quaternion rotation
        {
            get
            {
                float u1 = value, u2 = value * 2f * Mathf.PI, u3 = value * 2f * Mathf.PI;
                float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
                return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
            }
        }
    }
}
