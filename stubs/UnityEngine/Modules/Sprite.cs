// Stand-in for the Unity engine's Sprite: a region of a texture; no mesh.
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

		private Sprite()
		{
		}

		public static Sprite Create(Texture2D aTexture, Rect aRect, Vector2 aPivot)
		{
			return Create(aTexture, aRect, aPivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
		}

		// Only the texture and the rect are kept: nothing reads the pivot or border back.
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
			return new Sprite { m_Texture = aTexture, m_Rect = aRect };
		}

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
	}
}
