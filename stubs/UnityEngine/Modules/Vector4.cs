// Stand-in for the Unity engine's Vector4: four floats (sprite borders, shader vectors).
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float aX, float aY, float aZ, float aW)
		{
			x = aX;
			y = aY;
			z = aZ;
			w = aW;
		}

		public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }

		/// <summary>
		/// Exact float equality in this stub, unlike Unity, where == also counts vectors within a
		/// tiny squared distance as equal.
		/// </summary>
		public static bool operator ==(Vector4 aA, Vector4 aB) { return aA.x == aB.x && aA.y == aB.y && aA.z == aB.z && aA.w == aB.w; }
		public static bool operator !=(Vector4 aA, Vector4 aB) { return !(aA == aB); }
		public override bool Equals(object aOther) { return aOther is Vector4 lV && this == lV; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}
}
