// Stands in for the Unity engine: Random (seedable).
namespace UnityEngine
{
	public static class Random
	{
		static int _seed = System.Environment.TickCount;
		static System.Random _rng = new System.Random(_seed);

		public static int seed
		{
			get { return _seed; }
			set { _seed = value; _rng = new System.Random(value); }
		}

		// max is exclusive; an empty range answers min.
		public static int Range(int min, int max)
		{
			return max <= min ? min : _rng.Next(min, max);
		}

		// Both ends are inclusive.
		public static float Range(float min, float max)
		{
			double t = _rng.Next() / (double)(int.MaxValue - 1);
			return (float)(min + (max - min) * t);
		}
	}
}
