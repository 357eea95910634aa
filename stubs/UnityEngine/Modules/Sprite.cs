// Stand-in for the Unity engine's Sprite: a region of a texture with a pivot and 9-slice border; no mesh.
using System;

namespace UnityEngine
{
	public enum SpriteMeshType
	{
		FullRect = 0,
		Tight = 1
	}

	public sealed class Sprite : Object
	{
		[SerializeField] private Texture2D m_Texture;
		[SerializeField] private Rect m_Rect;
		[SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		private Sprite()
		{
		}

		public static Sprite Create(Texture2D aTexture, Rect aRect, Vector2 aPivot)
		{
			return Create(aTexture, aRect, aPivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
		}

		// aPivot is relative to the rect (0..1); aBorder is left, bottom, right, top in pixels.
		public static Sprite Create(Texture2D aTexture, Rect aRect, Vector2 aPivot, float aPixelsPerUnit, uint aExtrude, SpriteMeshType aMeshType, Vector4 aBorder)
		{
			if (aTexture == null)
			{
				return null;
			}
			if (aRect.xMin < 0f || aRect.yMin < 0f || aRect.xMax > aTexture.width || aRect.yMax > aTexture.height)
			{
				Debug.LogError("Could not create sprite (" + aRect.x + ", " + aRect.y + ", " + aRect.width + ", " + aRect.height + ") from a " + aTexture.width + "x" + aTexture.height + " texture.");
				return null;
			}
			return new Sprite { m_Texture = aTexture, m_Rect = aRect, m_Pivot = aPivot };
		}

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }

		// In pixels from the rect's bottom-left corner, as Unity gives it.
		public Vector2 pivot { get { return new Vector2(m_Pivot.x * m_Rect.width, m_Pivot.y * m_Rect.height); } }
	}
}
