// Stand-in for the Unity engine (UnityEngine): Random, one shared generator.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random _rng = new System.Random();
        public static float value { get { return (float)_rng.NextDouble(); } }
        // int: max exclusive; float: both ends inclusive
        public static int Range(int min, int max) { return max > min ? _rng.Next(min, max) : min; }
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }
}
