// Stand-in for UnityEngine.Random: the engine's random numbers.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Random = new System.Random();

        // A float in [min, max] (inclusive, as Unity's).
        public static float Range(float min, float max)
        {
            return min + (float)s_Random.NextDouble() * (max - min);
        }

        // An int in [min, max) (max exclusive, as Unity's); min when max <= min.
        public static int Range(int min, int max)
        {
            return max <= min ? min : s_Random.Next(min, max);
        }
    }
}
