// Stand-in for the Unity engine's Random (UnityEngine): random numbers (seeded the same at each start and
// at Host.Reset, so runs repeat).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Random = new System.Random(0);

        internal static void Reset()
        {
            s_Random = new System.Random(0);
        }

        /// <summary>An int from min up to but not including max (min if max &lt;= min).</summary>
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return s_Random.Next(min, max);
        }

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static float value
        {
            get { return (float)(s_Random.Next(0, 16777217) / 16777216.0); }
        }
    }
}
