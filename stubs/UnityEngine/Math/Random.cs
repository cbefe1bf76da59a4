// Stand-in for the Unity engine: Random, a global generator backed by System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static int Range(int min, int max) { return max < min ? max + 1 + rng.Next(0, min - max) : max == min ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (max - min) * value; }
        public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }
    }
}
