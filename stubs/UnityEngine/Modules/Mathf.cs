// Stand-in for the Unity engine's Mathf: float maths helpers with Unity's rules.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static readonly float Epsilon = float.Epsilon;

		public static float Sin(float aF) { return (float)Math.Sin(aF); }
		public static float Cos(float aF) { return (float)Math.Cos(aF); }
		public static float Tan(float aF) { return (float)Math.Tan(aF); }
		public static float Acos(float aF) { return (float)Math.Acos(aF); }
		public static float Atan(float aF) { return (float)Math.Atan(aF); }
		public static float Atan2(float aY, float aX) { return (float)Math.Atan2(aY, aX); }
		public static float Pow(float aF, float aP) { return (float)Math.Pow(aF, aP); }
		public static float Abs(float aF) { return Math.Abs(aF); }
		public static int Abs(int aValue) { return Math.Abs(aValue); }
		public static float Min(float aA, float aB) { return aA < aB ? aA : aB; }
		public static int Min(int aA, int aB) { return aA < aB ? aA : aB; }
		public static float Max(float aA, float aB) { return aA > aB ? aA : aB; }
		public static int Max(int aA, int aB) { return aA > aB ? aA : aB; }
		public static float Floor(float aF) { return (float)Math.Floor(aF); }
		public static int FloorToInt(float aF) { return (int)Math.Floor(aF); }
		public static int CeilToInt(float aF) { return (int)Math.Ceiling(aF); }
		public static int RoundToInt(float aF) { return (int)Math.Round(aF); }
		public static float Sign(float aF) { return aF >= 0f ? 1f : -1f; }

		public static float Clamp(float aValue, float aMin, float aMax) { return aValue < aMin ? aMin : aValue > aMax ? aMax : aValue; }
		public static int Clamp(int aValue, int aMin, int aMax) { return aValue < aMin ? aMin : aValue > aMax ? aMax : aValue; }
		public static float Clamp01(float aValue) { return aValue < 0f ? 0f : aValue > 1f ? 1f : aValue; }

		public static float Lerp(float aA, float aB, float aT) { return aA + (aB - aA) * Clamp01(aT); }

		public static float LerpAngle(float aA, float aB, float aT)
		{
			return aA + DeltaAngle(aA, aB) * Clamp01(aT);
		}

		public static float Repeat(float aT, float aLength) { return Clamp(aT - Floor(aT / aLength) * aLength, 0f, aLength); }

		// Shortest signed difference between two angles in degrees, in [-180, 180].
		public static float DeltaAngle(float aCurrent, float aTarget)
		{
			float lDelta = Repeat(aTarget - aCurrent, 360f);
			return lDelta > 180f ? lDelta - 360f : lDelta;
		}

		public static bool Approximately(float aA, float aB)
		{
			return Math.Abs(aB - aA) < Math.Max(1e-6f * Math.Max(Math.Abs(aA), Math.Abs(aB)), Epsilon * 8f);
		}

		// Critically damped spring, as Unity's (Game Programming Gems 4, 1.10).
		public static float SmoothDamp(float aCurrent, float aTarget, ref float aCurrentVelocity, float aSmoothTime, float aMaxSpeed, float aDeltaTime)
		{
			aSmoothTime = Max(0.0001f, aSmoothTime);
			float lOmega = 2f / aSmoothTime;
			float lX = lOmega * aDeltaTime;
			float lExp = 1f / (1f + lX + 0.48f * lX * lX + 0.235f * lX * lX * lX);
			float lChange = aCurrent - aTarget;
			float lOriginalTarget = aTarget;
			float lMaxChange = aMaxSpeed * aSmoothTime;
			lChange = Clamp(lChange, -lMaxChange, lMaxChange);
			aTarget = aCurrent - lChange;
			float lTemp = (aCurrentVelocity + lOmega * lChange) * aDeltaTime;
			aCurrentVelocity = (aCurrentVelocity - lOmega * lTemp) * lExp;
			float lOutput = aTarget + (lChange + lTemp) * lExp;
			if (lOriginalTarget - aCurrent > 0f == lOutput > lOriginalTarget)
			{
				lOutput = lOriginalTarget;
				// When aDeltaTime is zero and aCurrent equals aTarget, this branch runs, since
				// false == false is true. Unity divides by aDeltaTime alone there and gets a NaN
				// velocity, while the 1e-6 floor here gives 0.
				aCurrentVelocity = (lOutput - lOriginalTarget) / Max(aDeltaTime, 1e-6f);
			}
			return lOutput;
		}

		public static float SmoothDampAngle(float aCurrent, float aTarget, ref float aCurrentVelocity, float aSmoothTime)
		{
			return SmoothDampAngle(aCurrent, aTarget, ref aCurrentVelocity, aSmoothTime, Infinity, Time.deltaTime);
		}

		public static float SmoothDampAngle(float aCurrent, float aTarget, ref float aCurrentVelocity, float aSmoothTime, float aMaxSpeed, float aDeltaTime)
		{
			aTarget = aCurrent + DeltaAngle(aCurrent, aTarget);
			return SmoothDamp(aCurrent, aTarget, ref aCurrentVelocity, aSmoothTime, aMaxSpeed, aDeltaTime);
		}
	}
}
