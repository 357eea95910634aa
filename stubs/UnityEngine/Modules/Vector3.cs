// Stand-in for the Unity engine's Vector3: 3D vector maths.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Vector3 : IEquatable<Vector3>
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float aX, float aY, float aZ)
		{
			x = aX;
			y = aY;
			z = aZ;
		}

		public Vector3(float aX, float aY)
		{
			x = aX;
			y = aY;
			z = 0f;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

		public float this[int aIndex]
		{
			get
			{
				switch (aIndex)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (aIndex)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { return Normalize(this); } }

		private static Vector3 Normalize(Vector3 aV)
		{
			float lMag = aV.magnitude;
			return lMag > 1e-5f ? aV / lMag : zero;
		}

		public static float Dot(Vector3 aA, Vector3 aB) { return aA.x * aB.x + aA.y * aB.y + aA.z * aB.z; }
		public static Vector3 Cross(Vector3 aA, Vector3 aB) { return new Vector3(aA.y * aB.z - aA.z * aB.y, aA.z * aB.x - aA.x * aB.z, aA.x * aB.y - aA.y * aB.x); }
		public static float Distance(Vector3 aA, Vector3 aB) { return (aA - aB).magnitude; }
		public static Vector3 Scale(Vector3 aA, Vector3 aB) { return new Vector3(aA.x * aB.x, aA.y * aB.y, aA.z * aB.z); }
		public static Vector3 Lerp(Vector3 aA, Vector3 aB, float aT) { return LerpUnclamped(aA, aB, Mathf.Clamp01(aT)); }
		private static Vector3 LerpUnclamped(Vector3 aA, Vector3 aB, float aT) { return new Vector3(aA.x + (aB.x - aA.x) * aT, aA.y + (aB.y - aA.y) * aT, aA.z + (aB.z - aA.z) * aT); }
		// Spherical interpolation: direction turns along the arc, length goes linearly.
		public static Vector3 Slerp(Vector3 aA, Vector3 aB, float aT)
		{
			aT = Mathf.Clamp01(aT);
			float lMagA = aA.magnitude;
			float lMagB = aB.magnitude;
			if (lMagA < 1e-5f || lMagB < 1e-5f)
			{
				return LerpUnclamped(aA, aB, aT);
			}
			Vector3 lDirA = aA / lMagA;
			Vector3 lDirB = aB / lMagB;
			float lAngle = (float)Math.Acos(Mathf.Clamp(Dot(lDirA, lDirB), -1f, 1f));
			float lMag = lMagA + (lMagB - lMagA) * aT;
			if (lAngle < 1e-5f)
			{
				return LerpUnclamped(lDirA, lDirB, aT).normalized * lMag;
			}
			Vector3 lAxis = Math.PI - lAngle < 1e-4f ? Cross(lDirA, Math.Abs(lDirA.x) < 0.9f ? right : up).normalized : Cross(lDirA, lDirB).normalized;
			return Quaternion.AngleAxis(lAngle * aT * Mathf.Rad2Deg, lAxis) * lDirA * lMag;
		}

		public static Vector3 SmoothDamp(Vector3 aCurrent, Vector3 aTarget, ref Vector3 aCurrentVelocity, float aSmoothTime)
		{
			return SmoothDamp(aCurrent, aTarget, ref aCurrentVelocity, aSmoothTime, float.PositiveInfinity, Time.deltaTime);
		}

		public static Vector3 SmoothDamp(Vector3 aCurrent, Vector3 aTarget, ref Vector3 aCurrentVelocity, float aSmoothTime, float aMaxSpeed)
		{
			return SmoothDamp(aCurrent, aTarget, ref aCurrentVelocity, aSmoothTime, aMaxSpeed, Time.deltaTime);
		}

		// Critically damped spring, per axis, with the overshoot guard Unity applies.
		public static Vector3 SmoothDamp(Vector3 aCurrent, Vector3 aTarget, ref Vector3 aCurrentVelocity, float aSmoothTime, float aMaxSpeed, float aDeltaTime)
		{
			aSmoothTime = Math.Max(0.0001f, aSmoothTime);
			float lOmega = 2f / aSmoothTime;
			float lX = lOmega * aDeltaTime;
			float lExp = 1f / (1f + lX + 0.48f * lX * lX + 0.235f * lX * lX * lX);
			Vector3 lChange = aCurrent - aTarget;
			Vector3 lOriginalTarget = aTarget;
			float lMaxChange = aMaxSpeed * aSmoothTime;
			if (lChange.sqrMagnitude > lMaxChange * lMaxChange)
			{
				lChange = lChange.normalized * lMaxChange;
			}
			aTarget = aCurrent - lChange;
			Vector3 lTemp = (aCurrentVelocity + lOmega * lChange) * aDeltaTime;
			aCurrentVelocity = (aCurrentVelocity - lOmega * lTemp) * lExp;
			Vector3 lOutput = aTarget + (lChange + lTemp) * lExp;
			if (Dot(lOriginalTarget - aCurrent, lOutput - lOriginalTarget) > 0f)
			{
				lOutput = lOriginalTarget;
				aCurrentVelocity = (lOutput - lOriginalTarget) / Math.Max(aDeltaTime, 1e-6f);
			}
			return lOutput;
		}

		public static Vector3 operator +(Vector3 aA, Vector3 aB) { return new Vector3(aA.x + aB.x, aA.y + aB.y, aA.z + aB.z); }
		public static Vector3 operator -(Vector3 aA, Vector3 aB) { return new Vector3(aA.x - aB.x, aA.y - aB.y, aA.z - aB.z); }
		public static Vector3 operator -(Vector3 aA) { return new Vector3(-aA.x, -aA.y, -aA.z); }
		public static Vector3 operator *(Vector3 aA, float aD) { return new Vector3(aA.x * aD, aA.y * aD, aA.z * aD); }
		public static Vector3 operator *(float aD, Vector3 aA) { return new Vector3(aA.x * aD, aA.y * aD, aA.z * aD); }
		public static Vector3 operator /(Vector3 aA, float aD) { return new Vector3(aA.x / aD, aA.y / aD, aA.z / aD); }
		public static bool operator ==(Vector3 aA, Vector3 aB) { return (aA - aB).sqrMagnitude < 9.99999944e-11f; }
		public static bool operator !=(Vector3 aA, Vector3 aB) { return !(aA == aB); }

		public bool Equals(Vector3 aOther) { return x.Equals(aOther.x) && y.Equals(aOther.y) && z.Equals(aOther.z); }
		public override bool Equals(object aOther) { return aOther is Vector3 lV && Equals(lV); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}
}
