// Stand-in for the Unity engine (UnityEngine): random numbers, seedable by the host, written from how the game's scripts call them.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        public static int Range(int min, int max)
        {
            return min + (int)((max - min) * rng.NextDouble());
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)rng.NextDouble();
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 p;
                do
                {
                    p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                }
                while (p.sqrMagnitude > 1f);
                return p;
            }
        }
    }
}
