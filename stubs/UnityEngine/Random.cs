// Stand-in for the Unity engine's Random (UnityEngine): Unity's ranges (int max exclusive, float max
// inclusive) drawn from one seedable System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static int _seed = System.Environment.TickCount;
        private static System.Random _random = new System.Random(_seed);

        public static int seed
        {
            get { return _seed; }
            set { InitState(value); }
        }

        public static void InitState(int seed)
        {
            _seed = seed;
            _random = new System.Random(seed);
        }

        // 0..1 with both ends reachable.
        public static float value
        {
            get { return _random.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // max is excluded; with max below min the result lies in (max, min].
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return _random.Next(min, max);
            }
            if (min == max)
            {
                return min;
            }
            return min - _random.Next(0, min - max);
        }
    }
}
