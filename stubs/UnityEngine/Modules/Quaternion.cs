// Stand-in for the Unity engine's Quaternion: rotations, Unity's Euler order (Z, then X, then Y).
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Quaternion : IEquatable<Quaternion>
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float aX, float aY, float aZ, float aW)
		{
			x = aX;
			y = aY;
			z = aZ;
			w = aW;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public Vector3 eulerAngles
		{
			get
			{
				float lSinX = 2f * (w * x - y * z);
				float lX, lY, lZ;
				if (Math.Abs(lSinX) > 0.99999f)
				{
					lX = Math.Sign(lSinX) * 90f;
					lY = (float)Math.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z)) * Mathf.Rad2Deg;
					lZ = 0f;
				}
				else
				{
					lX = (float)Math.Asin(lSinX) * Mathf.Rad2Deg;
					lY = (float)Math.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y)) * Mathf.Rad2Deg;
					lZ = (float)Math.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z)) * Mathf.Rad2Deg;
				}
				return new Vector3(Mathf.Repeat(lX, 360f), Mathf.Repeat(lY, 360f), Mathf.Repeat(lZ, 360f));
			}
			set { this = Euler(value); }
		}

		public Quaternion normalized
		{
			get
			{
				float lMag = (float)Math.Sqrt(Dot(this, this));
				// Any magnitude under 1e-6 gives identity here. Unity's normalized falls back to
				// identity only below Mathf.Epsilon, so Unity normalizes very small but nonzero
				// quaternions and this stub does not.
				return lMag < 1e-6f ? identity : new Quaternion(x / lMag, y / lMag, z / lMag, w / lMag);
			}
		}

		public static Quaternion Euler(float aX, float aY, float aZ)
		{
			return AngleAxis(aY, Vector3.up) * AngleAxis(aX, Vector3.right) * AngleAxis(aZ, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 aEuler)
		{
			return Euler(aEuler.x, aEuler.y, aEuler.z);
		}

		public static Quaternion AngleAxis(float aAngle, Vector3 aAxis)
		{
			aAxis = aAxis.normalized;
			if (aAxis.sqrMagnitude < 1e-10f)
			{
				return identity;
			}
			double lHalf = aAngle * Mathf.Deg2Rad * 0.5;
			float lSin = (float)Math.Sin(lHalf);
			return new Quaternion(aAxis.x * lSin, aAxis.y * lSin, aAxis.z * lSin, (float)Math.Cos(lHalf));
		}

		public static Quaternion LookRotation(Vector3 aForward)
		{
			return LookRotation(aForward, Vector3.up);
		}

		public static Quaternion LookRotation(Vector3 aForward, Vector3 aUp)
		{
			Vector3 lZ = aForward.normalized;
			if (lZ.sqrMagnitude < 1e-10f)
			{
				Debug.Log("Look rotation viewing vector is zero");
				return identity;
			}
			Vector3 lX = Vector3.Cross(aUp, lZ);
			if (lX.sqrMagnitude < 1e-10f)
			{
				lX = Vector3.Cross(Math.Abs(lZ.y) < 0.9f ? Vector3.up : Vector3.forward, lZ);
			}
			lX = lX.normalized;
			Vector3 lY = Vector3.Cross(lZ, lX);
			return FromBasis(lX, lY, lZ);
		}

		// Quaternion of the rotation whose matrix columns are aX, aY, aZ.
		private static Quaternion FromBasis(Vector3 aX, Vector3 aY, Vector3 aZ)
		{
			float lTrace = aX.x + aY.y + aZ.z;
			if (lTrace > 0f)
			{
				float lS = (float)Math.Sqrt(lTrace + 1f) * 2f;
				return new Quaternion((aY.z - aZ.y) / lS, (aZ.x - aX.z) / lS, (aX.y - aY.x) / lS, 0.25f * lS).normalized;
			}
			if (aX.x > aY.y && aX.x > aZ.z)
			{
				float lS = (float)Math.Sqrt(1f + aX.x - aY.y - aZ.z) * 2f;
				return new Quaternion(0.25f * lS, (aY.x + aX.y) / lS, (aZ.x + aX.z) / lS, (aY.z - aZ.y) / lS).normalized;
			}
			if (aY.y > aZ.z)
			{
				float lS = (float)Math.Sqrt(1f + aY.y - aX.x - aZ.z) * 2f;
				return new Quaternion((aY.x + aX.y) / lS, 0.25f * lS, (aZ.y + aY.z) / lS, (aZ.x - aX.z) / lS).normalized;
			}
			float lS2 = (float)Math.Sqrt(1f + aZ.z - aX.x - aY.y) * 2f;
			return new Quaternion((aZ.x + aX.z) / lS2, (aZ.y + aY.z) / lS2, 0.25f * lS2, (aX.y - aY.x) / lS2).normalized;
		}

		public void SetLookRotation(Vector3 aView, Vector3 aUp)
		{
			this = LookRotation(aView, aUp);
		}

		public static Quaternion Inverse(Quaternion aQ)
		{
			float lSqr = Dot(aQ, aQ);
			return lSqr < 1e-12f ? identity : new Quaternion(-aQ.x / lSqr, -aQ.y / lSqr, -aQ.z / lSqr, aQ.w / lSqr);
		}

		private static float Dot(Quaternion aA, Quaternion aB) { return aA.x * aB.x + aA.y * aB.y + aA.z * aB.z + aA.w * aB.w; }

		public static float Angle(Quaternion aA, Quaternion aB)
		{
			float lDot = Math.Min(Math.Abs(Dot(aA, aB)), 1f);
			return lDot > 0.999999f ? 0f : (float)Math.Acos(lDot) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion Lerp(Quaternion aA, Quaternion aB, float aT)
		{
			return LerpUnclamped(aA, aB, Mathf.Clamp01(aT));
		}

		private static Quaternion LerpUnclamped(Quaternion aA, Quaternion aB, float aT)
		{
			float lSign = Dot(aA, aB) < 0f ? -1f : 1f;
			return new Quaternion(aA.x + (lSign * aB.x - aA.x) * aT, aA.y + (lSign * aB.y - aA.y) * aT, aA.z + (lSign * aB.z - aA.z) * aT, aA.w + (lSign * aB.w - aA.w) * aT).normalized;
		}

		public static Quaternion Slerp(Quaternion aA, Quaternion aB, float aT)
		{
			aT = Mathf.Clamp01(aT);
			float lDot = Dot(aA, aB);
			if (lDot < 0f)
			{
				aB = new Quaternion(-aB.x, -aB.y, -aB.z, -aB.w);
				lDot = -lDot;
			}
			if (lDot > 0.9995f)
			{
				return LerpUnclamped(aA, aB, aT);
			}
			double lTheta = Math.Acos(lDot);
			double lSin = Math.Sin(lTheta);
			float lWa = (float)(Math.Sin((1 - aT) * lTheta) / lSin);
			float lWb = (float)(Math.Sin(aT * lTheta) / lSin);
			return new Quaternion(aA.x * lWa + aB.x * lWb, aA.y * lWa + aB.y * lWb, aA.z * lWa + aB.z * lWb, aA.w * lWa + aB.w * lWb);
		}

		public static Quaternion operator *(Quaternion aA, Quaternion aB)
		{
			return new Quaternion(
				aA.w * aB.x + aA.x * aB.w + aA.y * aB.z - aA.z * aB.y,
				aA.w * aB.y + aA.y * aB.w + aA.z * aB.x - aA.x * aB.z,
				aA.w * aB.z + aA.z * aB.w + aA.x * aB.y - aA.y * aB.x,
				aA.w * aB.w - aA.x * aB.x - aA.y * aB.y - aA.z * aB.z);
		}

		public static Vector3 operator *(Quaternion aQ, Vector3 aV)
		{
			float lX = aQ.x * 2f, lY = aQ.y * 2f, lZ = aQ.z * 2f;
			float lXX = aQ.x * lX, lYY = aQ.y * lY, lZZ = aQ.z * lZ;
			float lXY = aQ.x * lY, lXZ = aQ.x * lZ, lYZ = aQ.y * lZ;
			float lWX = aQ.w * lX, lWY = aQ.w * lY, lWZ = aQ.w * lZ;
			return new Vector3(
				(1f - (lYY + lZZ)) * aV.x + (lXY - lWZ) * aV.y + (lXZ + lWY) * aV.z,
				(lXY + lWZ) * aV.x + (1f - (lXX + lZZ)) * aV.y + (lYZ - lWX) * aV.z,
				(lXZ - lWY) * aV.x + (lYZ + lWX) * aV.y + (1f - (lXX + lYY)) * aV.z);
		}

		public static bool operator ==(Quaternion aA, Quaternion aB) { return Dot(aA, aB) > 0.999999f; }
		public static bool operator !=(Quaternion aA, Quaternion aB) { return !(aA == aB); }

		public bool Equals(Quaternion aOther) { return x.Equals(aOther.x) && y.Equals(aOther.y) && z.Equals(aOther.z) && w.Equals(aOther.w); }
		public override bool Equals(object aOther) { return aOther is Quaternion lQ && Equals(lQ); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}
}
