// Stand-in for the Unity engine's Texture, Texture2D and RenderTexture: real pixel storage, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public class Texture : Object
	{
		[SerializeField] protected int m_Width;
		[SerializeField] protected int m_Height;
		[NonSerialized] protected Color32[] m_Pixels;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }

		// Pixels, bottom row first; a texture read from an asset starts transparent black.
		internal Color32[] Host_Pixels
		{
			get
			{
				if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height)
				{
					m_Pixels = new Color32[m_Width * m_Height];
				}
				return m_Pixels;
			}
		}

		internal void Host_Fill(Color aColor)
		{
			Array.Fill(Host_Pixels, (Color32)aColor);
		}
	}

	public sealed class Texture2D : Texture
	{
		[SerializeField] private TextureFormat m_Format = TextureFormat.RGBA32;
		[SerializeField] private bool m_Readable = true;

		private Texture2D()
		{
		}

		public Texture2D(int aWidth, int aHeight) : this(aWidth, aHeight, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int aWidth, int aHeight, TextureFormat aFormat, bool aMipChain)
		{
			m_Width = aWidth;
			m_Height = aHeight;
			m_Format = aFormat;
		}

		private Color32[] ReadablePixels
		{
			get
			{
				if (!m_Readable)
				{
					throw new UnityException("Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts.");
				}
				return Host_Pixels;
			}
		}

		// Coordinates outside the texture wrap around (the default Repeat wrap mode).
		public Color GetPixel(int aX, int aY)
		{
			return ReadablePixels[Wrap(aY, m_Height) * m_Width + Wrap(aX, m_Width)];
		}

		public void SetPixel(int aX, int aY, Color aColor)
		{
			if (aX >= 0 && aY >= 0 && aX < m_Width && aY < m_Height)
			{
				ReadablePixels[aY * m_Width + aX] = Store(aColor);
			}
		}

		public Color32[] GetPixels32()
		{
			return (Color32[])ReadablePixels.Clone();
		}

		public void SetPixels32(Color32[] aColors)
		{
			Color32[] lPixels = ReadablePixels;
			if (aColors.Length != lPixels.Length)
			{
				// Any length other than width*height throws here. Unity throws only for an array
				// shorter than width*height, as its message says.
				throw new ArgumentException("Array size must be at least width*height");
			}
			for (int i = 0; i < lPixels.Length; i++)
			{
				lPixels[i] = Store(aColors[i]);
			}
		}

		// Copies a region of the active render texture to (aDestX, aDestY); pixels outside the source stay as they were.
		public void ReadPixels(Rect aSource, int aDestX, int aDestY)
		{
			RenderTexture lSource = RenderTexture.active;
			if (lSource == null)
			{
				// With no active render texture, Unity reads from the screen, while this stub
				// returns and leaves the texture unchanged.
				return;
			}
			Color32[] lFrom = lSource.Host_Pixels;
			Color32[] lTo = ReadablePixels;
			for (int y = 0; y < (int)aSource.height; y++)
			{
				for (int x = 0; x < (int)aSource.width; x++)
				{
					int lSrcX = (int)aSource.x + x, lSrcY = (int)aSource.y + y, lDstX = aDestX + x, lDstY = aDestY + y;
					if (lSrcX < lSource.width && lSrcY < lSource.height && lDstX < m_Width && lDstY < m_Height)
					{
						lTo[lDstY * m_Width + lDstX] = Store(lFrom[lSrcY * lSource.width + lSrcX]);
					}
				}
			}
		}

		public void Apply()
		{
			Apply(true, false);
		}

		// There is no GPU copy to update; making the texture unreadable drops the CPU pixels as Unity does.
		public void Apply(bool aUpdateMipmaps, bool aMakeNoLongerReadable)
		{
			if (aMakeNoLongerReadable)
			{
				m_Readable = false;
			}
		}

		private Color32 Store(Color32 aColor)
		{
			if (m_Format == TextureFormat.RGB24)
			{
				aColor.a = 255;
			}
			return aColor;
		}

		private static int Wrap(int aValue, int aSize)
		{
			return ((aValue % aSize) + aSize) % aSize;
		}
	}

	public sealed class RenderTexture : Texture
	{
		private static readonly List<RenderTexture> s_Pool = new List<RenderTexture>();

		public static RenderTexture active { get; set; }

		private RenderTexture(int aWidth, int aHeight, int aDepth)
		{
			m_Width = aWidth;
			m_Height = aHeight;
		}

		public static RenderTexture GetTemporary(int aWidth, int aHeight, int aDepthBuffer)
		{
			// Only width and height pick a pooled texture, and the depth argument has no effect
			// anywhere in this stub. Unity's pool also matches depth buffer and format.
			RenderTexture lTexture = s_Pool.Find(t => t.m_Width == aWidth && t.m_Height == aHeight);
			if (lTexture == null)
			{
				return new RenderTexture(aWidth, aHeight, aDepthBuffer);
			}
			s_Pool.Remove(lTexture);
			return lTexture;
		}

		public static void ReleaseTemporary(RenderTexture aTexture)
		{
			if (aTexture != null && !s_Pool.Contains(aTexture))
			{
				s_Pool.Add(aTexture);
			}
		}
	}
}
