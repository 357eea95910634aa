// Stand-in for the Unity engine's Color and Color32: RGBA colours, float and byte.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Color : IEquatable<Color>
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float aR, float aG, float aB, float aA)
		{
			r = aR;
			g = aG;
			b = aB;
			a = aA;
		}

		public Color(float aR, float aG, float aB) : this(aR, aG, aB, 1f)
		{
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }

		public static Color Lerp(Color aA, Color aB, float aT)
		{
			aT = Mathf.Clamp01(aT);
			return new Color(aA.r + (aB.r - aA.r) * aT, aA.g + (aB.g - aA.g) * aT, aA.b + (aB.b - aA.b) * aT, aA.a + (aB.a - aA.a) * aT);
		}

		public static Color operator *(Color aA, float aB) { return new Color(aA.r * aB, aA.g * aB, aA.b * aB, aA.a * aB); }
		/// <summary>
		/// Compares each channel exactly here; Unity's == counts two colours as equal when they
		/// differ only by a very small amount.
		/// </summary>
		public static bool operator ==(Color aA, Color aB) { return aA.r == aB.r && aA.g == aB.g && aA.b == aB.b && aA.a == aB.a; }
		public static bool operator !=(Color aA, Color aB) { return !(aA == aB); }

		public bool Equals(Color aOther) { return this == aOther; }
		public override bool Equals(object aOther) { return aOther is Color lC && this == lC; }
		public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	[Serializable]
	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte aR, byte aG, byte aB, byte aA)
		{
			r = aR;
			g = aG;
			b = aB;
			a = aA;
		}

		public static implicit operator Color32(Color aC)
		{
			return new Color32(ToByte(aC.r), ToByte(aC.g), ToByte(aC.b), ToByte(aC.a));
		}

		public static implicit operator Color(Color32 aC)
		{
			return new Color(aC.r / 255f, aC.g / 255f, aC.b / 255f, aC.a / 255f);
		}

		private static byte ToByte(float aF)
		{
			return (byte)Math.Round(Mathf.Clamp01(aF) * 255f);
		}

		public override string ToString() { return string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a); }
	}
}
