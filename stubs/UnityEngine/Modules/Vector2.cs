// Stand-in for the Unity engine's Vector2: 2D vector maths.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Vector2 : IEquatable<Vector2>
	{
		public float x;
		public float y;

		public Vector2(float aX, float aY)
		{
			x = aX;
			y = aY;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 up { get { return new Vector2(0f, 1f); } }
		public static Vector2 right { get { return new Vector2(1f, 0f); } }

		public float sqrMagnitude { get { return x * x + y * y; } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public Vector2 normalized
		{
			get
			{
				float lMag = magnitude;
				return lMag > 1e-5f ? this / lMag : zero;
			}
		}

		public void Normalize()
		{
			this = normalized;
		}

		public static float Dot(Vector2 aA, Vector2 aB) { return aA.x * aB.x + aA.y * aB.y; }
		public static Vector2 Scale(Vector2 aA, Vector2 aB) { return new Vector2(aA.x * aB.x, aA.y * aB.y); }

		public static Vector2 Lerp(Vector2 aA, Vector2 aB, float aT)
		{
			aT = Mathf.Clamp01(aT);
			return new Vector2(aA.x + (aB.x - aA.x) * aT, aA.y + (aB.y - aA.y) * aT);
		}

		public static Vector2 operator +(Vector2 aA, Vector2 aB) { return new Vector2(aA.x + aB.x, aA.y + aB.y); }
		public static Vector2 operator -(Vector2 aA, Vector2 aB) { return new Vector2(aA.x - aB.x, aA.y - aB.y); }
		public static Vector2 operator *(Vector2 aA, float aD) { return new Vector2(aA.x * aD, aA.y * aD); }
		public static Vector2 operator /(Vector2 aA, float aD) { return new Vector2(aA.x / aD, aA.y / aD); }
		public static bool operator ==(Vector2 aA, Vector2 aB) { return (aA - aB).sqrMagnitude < 9.99999944e-11f; }
		public static bool operator !=(Vector2 aA, Vector2 aB) { return !(aA == aB); }

		public static implicit operator Vector2(Vector3 aV) { return new Vector2(aV.x, aV.y); }
		public static implicit operator Vector3(Vector2 aV) { return new Vector3(aV.x, aV.y, 0f); }

		public bool Equals(Vector2 aOther) { return x.Equals(aOther.x) && y.Equals(aOther.y); }
		public override bool Equals(object aOther) { return aOther is Vector2 lV && Equals(lV); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
	}
}
