// Stand-in for the engine's Random: a seedable System.Random underneath, so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// The generator starts from seed 0, so every run repeats until InitState is called,
        /// whereas Unity starts from a seed that changes between runs.
        /// </summary>
        static System.Random rng = new System.Random(0);

        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// <summary>
        /// NextDouble stays below 1, so value never reaches 1 here, unlike Unity, whose value can
        /// be exactly 1.
        /// </summary>
        public static float value => (float)rng.NextDouble();
        public static int Range(int min, int max) => max > min ? min + rng.Next(max - min) : min;
        public static float Range(float min, float max) => min + (max - min) * value;

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }

        public static Color ColorHSV() => Color.HSVToRGB(value, value, value);
    }
}
