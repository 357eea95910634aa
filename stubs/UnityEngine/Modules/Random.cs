// Stand-in for the Unity engine's Random: a seeded generator so that runs repeat.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static System.Random s_Generator = new System.Random(0);

		// Called by EngineHost.Reset so that every run starts from the same numbers.
		internal static void Host_Reset()
		{
			s_Generator = new System.Random(0);
		}

		// Float range: both ends included.
		public static float Range(float aMin, float aMax)
		{
			return aMin + (aMax - aMin) * (float)(s_Generator.Next(0, 0x1000001) / (double)0x1000000);
		}

		// Int range: the maximum is excluded; an empty or reversed range returns aMin.
		public static int Range(int aMin, int aMax)
		{
			return aMin < aMax ? s_Generator.Next(aMin, aMax) : aMin;
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 lPoint;
				do
				{
					lPoint = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				}
				while (lPoint.sqrMagnitude > 1f);
				return lPoint;
			}
		}
	}
}
