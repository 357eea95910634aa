// Stand-in for the Unity engine's Rect: a 2D rectangle from a corner (x, y) and a size.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Rect : IEquatable<Rect>
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float aX, float aY, float aWidth, float aHeight)
		{
			x = aX;
			y = aY;
			width = aWidth;
			height = aHeight;
		}

		public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }
		public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
		public Vector2 center
		{
			get { return new Vector2(x + width / 2f, y + height / 2f); }
			set { x = value.x - width / 2f; y = value.y - height / 2f; }
		}

		// Setting a min edge keeps the opposite edge where it was.
		public float xMin { get { return Math.Min(x, x + width); } set { float lMax = xMax; x = value; width = lMax - x; } }
		public float yMin { get { return Math.Min(y, y + height); } set { float lMax = yMax; y = value; height = lMax - y; } }
		public float xMax { get { return Math.Max(x, x + width); } set { width = value - x; } }
		public float yMax { get { return Math.Max(y, y + height); } set { height = value - y; } }

		public bool Contains(Vector2 aPoint)
		{
			return aPoint.x >= xMin && aPoint.x < xMax && aPoint.y >= yMin && aPoint.y < yMax;
		}

		public static bool operator ==(Rect aA, Rect aB) { return aA.x == aB.x && aA.y == aB.y && aA.width == aB.width && aA.height == aB.height; }
		public static bool operator !=(Rect aA, Rect aB) { return !(aA == aB); }
		/// <summary>
		/// Equals goes through ==, so a rect with a NaN field is not equal to itself. Unity's
		/// Equals compares each field with float.Equals, where NaN equals NaN.
		/// </summary>
		public bool Equals(Rect aOther) { return this == aOther; }
		public override bool Equals(object aOther) { return aOther is Rect lR && this == lR; }
		public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}
}
