/*
 * A Unity UI Image that shows one named sprite from an atlas, chosen for the current resolution,
 * and can mirror it horizontally or vertically. ChangeAtlas and OnEnable go through OnAtlasChanged
 * to LoadAtlas, which hands that resolution's AtlasData to an AtlasDataController built with
 * Refresh as its callback. Refresh finds SpriteName in the loaded data and builds a Sprite from
 * it, swapping borders to match the flip flags. When a flip is on, OnPopulateMesh mirrors the
 * vertex UVs about the sprite's center. A shared 4x4 transparent sprite is shown before any sprite
 * is built and after one is cleared.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa {
	public abstract class AbstractImageIgloo<T> : Image, IImageOverride where T : class, IAtlasIgloo {
		public bool m_FlipHorizontal;
		public bool m_FlipVertical;
		public string m_SpriteName;

		/// <summary>
		/// Entry whose name matched SpriteName; null until Refresh finds one, and reset by
		/// ChangeAtlas and ChangeSprite. While null, _OnFillVBO leaves vertices unflipped.
		/// </summary>
		protected SpriteData m_SpriteData;
		/// <summary>
		/// Created by the first LoadAtlasTexture with Refresh passed in, then reused; until then
		/// AtlasData and Texture return null.
		/// </summary>
		AtlasDataController m_AtlasController;
		// A padded sprite's own texture, made by Refresh; never the shared atlas texture.
		Texture2D m_PaddedTexture;
		/// <summary>
		/// One per closed type T, since a generic class's statics are not shared across type
		/// arguments.
		/// </summary>
		static Sprite m_InvisibleSprite;

		public abstract T Atlas { get; set; }

		protected AtlasData AtlasData {
			get {
				if (m_AtlasController.IsNotNull()) {
					return m_AtlasController.AtlasData;
				}

				return null;
			}
		}

		protected Texture2D Texture {
			get {
				if (m_AtlasController.IsNotNull()) {
					return m_AtlasController.Texture;
				}

				return null;
			}
		}

		public void SetAtlas(IAtlasIgloo aAtlas) {
			// Compares references, so passing the current atlas again does not reload it. An atlas
			// that is not a T reaches ChangeAtlas as null and clears the image.
			if (aAtlas == Atlas) {
				return;
			}

			ChangeAtlas(aAtlas as T);
		}

		public IAtlasIgloo GetAtlas {
			get { return (IAtlasIgloo)Atlas; }
		}

		public void DisableAtlasSelection() {
			//Do Nothing
		}

		protected static Sprite InvisibleSprite {
			get {
				if (m_InvisibleSprite.IsNull()) {
					m_InvisibleSprite = CreateInvisibleSprite(4, 4);
				}

				return m_InvisibleSprite;
			}
		}

		static Sprite CreateInvisibleSprite(int aWidth, int aHeight) {
			var texture = new Texture2D(aWidth, aHeight);
			// HideAndDontSave keeps the texture out of the hierarchy and out of saved scenes.
			texture.hideFlags = HideFlags.HideAndDontSave;

			var pixels = texture.GetPixels32();

			var transparentColor = new Color32(0, 0, 0, 0);
			for (var i = 0; i < pixels.Length; i++) {
				pixels[i] = transparentColor;
			}

			texture.SetPixels32(pixels);
			// No mipmaps, and the texture is made unreadable so its CPU copy is released.
			texture.Apply(false, true);

			var result = Sprite.Create(texture, new Rect(0.0f, 0.0f, aWidth, aHeight), new Vector2(0.5f, 0.5f));
			result.hideFlags = HideFlags.HideAndDontSave;

			return result;
		}

		/// <summary>
		/// Destroys only a sprite this image created, with its padded texture, then falls back to
		/// the shared invisible one.
		/// </summary>
		void ClearSprite() {
			if (Sprite.IsNotNull() && Sprite != InvisibleSprite) {
				Sprite.Destroy();
				Sprite = InvisibleSprite;
			}

			if (m_PaddedTexture.IsNotNull()) {
				m_PaddedTexture.Destroy();
				m_PaddedTexture = null;
			}
		}

		protected override void Awake() {
			base.Awake();
			// The Image has a sprite to draw before any atlas has loaded.
			Sprite = InvisibleSprite;
		}

		protected override void OnEnable() {
			base.OnEnable();
			// Each enable reloads, so the entry for the resolution in effect at that moment is
			// used.
			OnAtlasChanged();
		}

		private void OnAtlasChanged() {
			if (Atlas.IsNull()) {
				// A null atlas clears the sprite name too, so a later atlas needs a new name.
				ClearSprite();
				m_SpriteName = null;
				m_SpriteData = null;
				SetAllDirty();

				return;
			}

			LoadAtlas();
		}

		protected void _OnFillVBO(List<UIVertex> aVbo) {
			if (AtlasData.IsNull()) {
				var atlas = Atlas;
				if (atlas.IsNull()) {
					return;
				}

				if (Texture == null) {
					return;
				}
			}

			if (m_SpriteData.IsNull()) {
				return;
			}

			// The shown sprite's pixel rect to 0..1 UV space of its own texture, which a padded
			// sprite fills. For example, x=128 and width=64 on a 512-wide texture give 0.25 and
			// 0.125, so center.x is 0.3125.
			var outer = overrideSprite.rect;
			var texture = overrideSprite.texture;
			outer.x /= texture.width;
			outer.y /= texture.height;
			outer.width /= texture.width;
			outer.height /= texture.height;
			var center = new Vector2(outer.x + outer.width / 2f, outer.y + outer.height / 2f);

			// aVbo is cleared and refilled in the same order and count. Position, color, normal
			// and tangent are copied; only uv0 and uv1 are mirrored.
			var vbo = new List<UIVertex>(aVbo);
			aVbo.Clear();

			for (var i = 0; i < vbo.Count; i++) {
				var v = UIVertex.simpleVert;

				v.position = vbo[i].position;
				v.color = vbo[i].color;
				v.normal = vbo[i].normal;
				v.tangent = vbo[i].tangent;

				var uv0 = vbo[i].uv0;
				var uv1 = vbo[i].uv1;

				if (m_FlipHorizontal) {
					// Mirrors x about center.x (x' = 2c - x). With center.x 0.3125, uv0.x 0.25
					// becomes 0.375.
					uv0.x = uv0.x + 2f*(center.x - uv0.x);
					uv1.x = uv1.x + 2f*(center.x - uv1.x);
				}

				if (m_FlipVertical) {
					uv0.y = uv0.y + 2f*(center.y - uv0.y);
					uv1.y = uv1.y + 2f*(center.y - uv1.y);
				}

				v.uv0 = uv0;
				v.uv1 = uv1;

				aVbo.Add(v);
			}
		}

		protected override void OnPopulateMesh(VertexHelper aVertexHelper) {
			// With no flip, the base mesh is used unchanged.
			if (!m_FlipVertical && !m_FlipHorizontal) {
				base.OnPopulateMesh(aVertexHelper);
				return;
			}

			base.OnPopulateMesh(aVertexHelper);

			var vbo = new List<UIVertex>();
			// Vertices are read out, mirrored, then written back by index; _OnFillVBO keeps their
			// count and order.
			for (var i = 0; i < aVertexHelper.currentVertCount; i++) {
				var sourceVertex = UIVertex.simpleVert;
				aVertexHelper.PopulateUIVertex(ref sourceVertex, i);
				vbo.Add(sourceVertex);
			}

			_OnFillVBO(vbo);

			for (var i = 0; i < aVertexHelper.currentVertCount; i++) {
				aVertexHelper.SetUIVertex(vbo[i], i);
			}
		}

		public virtual void Refresh() {
			if (AtlasData.IsNull() || Texture.IsNull()) {
				return;
			}

			// An empty or null name clears to the invisible sprite.
			if (string.IsNullOrEmpty(SpriteName)) {
				ClearSprite();
				SetAllDirty();
				return;
			}

			// The first sprite with a matching name is used.
			foreach (var sprite in AtlasData.m_Sprites) {
				if (sprite.m_Name == SpriteName) {
					m_SpriteData = sprite;
					break;
				}
			}

			if (m_SpriteData.IsNull()) {
				m_Logger.Debug(string.Format("{0}::Refresh -- Couldn't load spritedata for sprite {1}", GetType(), SpriteName));

				ClearSprite();
				return;
			}

			// The sprite and padded texture of the last Refresh are destroyed before new ones are made.
			ClearSprite();
			var pivot = new Vector2(m_SpriteData.m_PivotX, m_SpriteData.m_PivotY);

			Texture2D spriteTexture;
			Rect spriteRect;
			// An unpadded sprite reads straight from the shared atlas texture. A padded one gets
			// its own TotalWidth x TotalHeight texture with the atlas pixels copied in at the
			// padding offset. With PaddingLeft 2 and UVPosX 100, column 2 reads atlas column 100;
			// pixels outside the visible region stay transparent.
			if (!m_SpriteData.HasPadding) {
				spriteTexture = Texture;
				spriteRect = m_SpriteData.UVRect;
			} else {
				spriteTexture = m_PaddedTexture = new Texture2D(m_SpriteData.TotalWidth, m_SpriteData.TotalHeight, TextureFormat.ARGB32, false);
				var colors = new Color32[m_SpriteData.TotalWidth*m_SpriteData.TotalHeight];
				var visibleRegion = new Rect(m_SpriteData.m_PaddingLeft, m_SpriteData.m_PaddingTop, m_SpriteData.m_UVWidth, m_SpriteData.m_UVHeight);
				for (var x = 0; x < m_SpriteData.TotalWidth; x++) {
					for (var y = 0; y < m_SpriteData.TotalHeight; y++) {
						if (visibleRegion.Contains(new Vector2(x, y))) {
							Color pa = Texture.GetPixel(
								m_SpriteData.m_UVPosX + (x - m_SpriteData.m_PaddingLeft),
								m_SpriteData.m_UVPosY + (y - m_SpriteData.m_PaddingTop));
							// Row-major index (y*TotalWidth + x), the layout SetPixels32 expects.
							colors[y*m_SpriteData.TotalWidth + x] = pa;
						} else {
							colors[y*m_SpriteData.TotalWidth + x] = new Color32(0, 0, 0, 0);
						}
					}
				}

				spriteTexture.SetPixels32(colors);
				spriteTexture.Apply();

				spriteRect = new Rect(0, 0, spriteTexture.width, spriteTexture.height);
			}

			var borderLeft = m_SpriteData.m_BorderLeft;
			var borderRight = m_SpriteData.m_BorderRight;
			var borderTop = m_SpriteData.m_BorderTop;
			var borderBottom = m_SpriteData.m_BorderBottom;

			// The mirrored image shows each border on the opposite side, so the 9-slice borders
			// swap with it.
			if (m_FlipHorizontal) {
				Swap(ref borderLeft, ref borderRight);
			}

			if (m_FlipVertical) {
				Swap(ref borderTop, ref borderBottom);
			}

			// Sprite.Create takes borders in the order left, bottom, right, top.
			var spriteBorder = new Vector4(borderLeft, borderBottom, borderRight, borderTop);
			// Pixels per unit scaled by the resolution ratio; for example, 100 with a ratio of 0.5
			// gives 50.
			var sPpu = AtlasData.m_PixelUnits*ResolutionManager.CurrentResolutionRefRatio;
			Sprite = Sprite.Create(spriteTexture, spriteRect, pivot, sPpu, 0, SpriteMeshType.FullRect, spriteBorder);
		}

		void Swap<VarType>(ref VarType aA, ref VarType aB) {
			var t = aA;
			aA = aB;
			aB = t;
		}

		public void ChangeAtlasAndSprite(T aAtlas, string aSpriteName) {
			// The name is set first so the load that ChangeAtlas starts can find it; a null atlas
			// clears it again.
			SpriteName = aSpriteName;
			ChangeAtlas(aAtlas);
		}

		public void ChangeAtlas(T aAtlas) {
			Atlas = aAtlas;
			m_SpriteData = null;
			OnAtlasChanged();
		}

		public void ChangeSprite(string aSpriteName) {
			SpriteName = aSpriteName;
			// Reset so that Refresh does not keep the entry of the previous name.
			m_SpriteData = null;
			Refresh();
		}

		public void Flip(bool aHorizontal, bool aVertial) {
			// Unchanged flags skip the rebuild.
			if (m_FlipHorizontal == aHorizontal && m_FlipVertical == aVertial) {
				return;
			}

			m_FlipHorizontal = aHorizontal;
			m_FlipVertical = aVertial;
			// Rebuilds so the borders swap with the new flags.
			Refresh();
		}

		protected override void OnDestroy() {
			StopAllCoroutines();
			ReleaseAtlasTexture();
			ClearSprite();
			base.OnDestroy();
		}

		protected void ReleaseAtlasTexture() {
			// The controller is released only in a player build; in the editor the atlas texture
			// is left loaded.
			if (!Application.isEditor) {
				if (m_AtlasController.IsNotNull()) {
					m_AtlasController.Release();
				}
			}
		}

		protected void LoadAtlas() {
			if (Atlas.IsNull()) {
				m_Logger.Error(string.Format("{0}::Load -- Atlas is null.", GetType()));
				return;
			}

			// The entry's target is cast to AtlasData before it is loaded.
			var entry = Atlas.GetEntry(ResolutionIglooConfig.CurrentResolution);
			if (entry.IsNull()) {
				m_Logger.Error(string.Format("{0}::Load -- Failed to find data for resolution {1} in atlas {2}.",
					GetType(), ResolutionIglooConfig.CurrentResolution, Atlas.name));
				return;
			}

			LoadAtlasTexture((AtlasData)entry.target);
		}

		protected void LoadAtlasTexture(AtlasData aAtlasData) {
			if (m_AtlasController == null) {
				m_AtlasController = new AtlasDataController(Refresh);
			}


			m_AtlasController.LoadTexture(aAtlasData);
		}

		private readonly InternalLogWrapper m_Logger = global::Debug.GetInternalLogger(typeof(AbstractImageIgloo<T>));

		public Sprite Sprite {
			get { return base.sprite; }
			set {
				base.sprite = value;
				// Forces a canvas update after every sprite assignment.
				Canvas.ForceUpdateCanvases();
			}
		}

		/// <summary>
		/// Setting the name alone does not rebuild; ChangeSprite sets it and calls Refresh.
		/// </summary>
		public string SpriteName {
			get { return m_SpriteName; }
			set { m_SpriteName = value; }
		}

		public bool FlipVertical {
			get { return m_FlipVertical; }
			set { m_FlipVertical = value; }
		}

		public bool FlipHorizontal {
			get { return m_FlipHorizontal; }
			set { m_FlipHorizontal = value; }
		}
	}
}
