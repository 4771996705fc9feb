// Stand-in for Unity's Random: seeded, so runs repeat; Range(int, int) excludes max as in Unity.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random random = new System.Random(0);

		public static void InitState(int seed)
		{
			random = new System.Random(seed);
		}

		public static int Range(int min, int max)
		{
			if(max <= min)
				return min;
			return random.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}
	}
}
