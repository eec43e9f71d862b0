// Stand-in for UnityEngine.Random (Unity engine): a seedable System.Random behind Unity's ranges.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random _rng = new System.Random();

        /// <summary> Reseeds the generator so a run can be repeated. </summary>
        public static void InitState(int seed) { _rng = new System.Random(seed); }

        /// <summary> A float in [0,1], both ends included. </summary>
        public static float value { get { return (float)(_rng.Next(0x1000001) / (double)0x1000000); } }

        /// <summary> Excludes max; gives min when max is not above min. </summary>
        public static int Range(int min, int max) { return max > min ? _rng.Next(min, max) : min; }

        /// <summary> Includes both ends. </summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }
}
