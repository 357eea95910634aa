/*
 * A UI Scrollbar whose highlighted, pressed and disabled sprites come from named entries of an
 * atlas. OnEnable goes through OnAtlasChanged to LoadAtlas, and LoadAtlasTexture hands the data to
 * an AtlasDataController built with Refresh as its callback. Refresh builds the state sprites,
 * writes them into spriteState, and then raises StateUpdated. Enable, disable, Start in the editor
 * and every state transition also raise StateUpdated with the state as an int and an instant flag,
 * so subscribed images can follow the scrollbar. Adding a subscriber runs Refresh.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa {
	public abstract partial class AbstractScrollbarIgloo<T> : Scrollbar, ISpriteSelectableOverride, ISpriteSwapOverride, ISelectable where T : UnityEngine.Object, IAtlasIgloo {

		public string m_HighlightSpriteName;
		public string m_PressedSpriteName;
		public string m_DisabledSpriteName;

		/// <summary>
		/// Subscribers receive CurrentSelectionState as an int and whether the change is instant.
		/// </summary>
		protected AllalorEvent<int, bool> m_StateUpdated = new AllalorEvent<int, bool>();

		/// <summary>
		/// Created by the first LoadAtlasTexture and reused; until then AtlasData and Texture
		/// return null.
		/// </summary>
		AtlasDataController m_AtlasController;
		// Sprites and padded textures made by Refresh; the shared atlas texture is never in it.
		readonly List<UnityEngine.Object> m_CreatedObjects = new List<UnityEngine.Object>();

		public abstract T Atlas { get; set; }

		public abstract List<IImageOverride> ChildrenImages { get; }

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

		public void ClearStateUpdate()
		{
			// Removes every subscriber at once.
			m_StateUpdated.Clear();
		}

		public void SetAtlas(IAtlasIgloo aAtlas) {
			// Casting an atlas of another type to T throws InvalidCastException.
			if ((T)aAtlas == Atlas) {
				return;
			}
			Atlas = (T)aAtlas;
			OnAtlasChanged();
		}

		public new UGUITransitionState transition {
			get {
				// Maps Selectable's transition to UGUITransitionState by member name, so the two
				// enums must share names.
				var parsedValue = Enum.Parse(typeof(UGUITransitionState), base.transition.ToString());
				var currentTransition = parsedValue.IsNull() ? UGUITransitionState.None : (UGUITransitionState)parsedValue;

				return currentTransition;
			}
		}

		bool ISpriteSelectableOverride.interactable {
			get {
				return base.interactable;
			}
		}

		SpriteState ISpriteSwapOverride.spriteState {
			get {
				return base.spriteState;
			}
			set {
				base.spriteState = value;
			}
		}

		ColorBlock ISelectable.colors {
			get {
				return base.colors;
			}
		}

		GameObject ISelectable.gameObject {
			get {
				return base.gameObject;
			}
		}

		public IAtlasIgloo GetAtlas {
			get { return Atlas; }
		}

		public string HighlightSpriteName {
			get { return m_HighlightSpriteName; }
			set { m_HighlightSpriteName = value; }
		}

		public string PressedSpriteName {
			get { return m_PressedSpriteName; }
			set { m_PressedSpriteName = value; }
		}

		public string DisabledSpriteName {
			get { return m_DisabledSpriteName; }
			set { m_DisabledSpriteName = value; }
		}

		public int CurrentSelectionState
		{
			get
			{
				// A scrollbar that is not interactable always reports Disabled.
				return (!IsInteractable()) ? (int)SelectionState.Disabled : (int)currentSelectionState;
			}
		}

		public event Action<int, bool> StateUpdated
		{
			add
			{
				m_StateUpdated += value;
				// Refresh ends by invoking every handler, so the new subscriber gets the current
				// state right away.
				Refresh();
			}
			remove
			{
				m_StateUpdated -= value;
			}
		}

		protected override void OnEnable() {
			base.OnEnable();
			OnAtlasChanged();
			// Not instant, so subscribers may fade to the state.
			m_StateUpdated.Invoke(CurrentSelectionState, false);
		}

		protected override void OnDisable() {
			base.OnDisable();
			m_StateUpdated.Invoke(CurrentSelectionState, false);
		}

		protected override void Start() {
			base.Start();

			// In the editor outside play mode, Start pushes the state instantly.
			if (Application.isEditor && !Application.isPlaying)
			{
				m_StateUpdated.Invoke(CurrentSelectionState, true);
			}
		}

		private void OnAtlasChanged() {
			// A null atlas leaves the sprites already built in place.
			if (Atlas == null) {
				return;
			}

			LoadAtlas();
		}

		public void Refresh() {
			if (AtlasData.IsNotNull() && Texture.IsNotNull()) {
				// What the last Refresh made is destroyed before it is made again.
				DestroyCreatedObjects();
				// spriteState is a struct; the copy is filled in and written back whole at the
				// end.
				var state = spriteState;
				foreach (var sprite in AtlasData.m_Sprites) {
					var pivot = new Vector2(sprite.m_PivotX, sprite.m_PivotY);

					Texture2D spriteTexture;
					Rect spriteRect;
					if (!sprite.HasPadding) {
						spriteTexture = Texture;
						spriteRect = sprite.UVRect;
					} else {
						// Padded sprites get their own texture, with the atlas pixels copied in at
						// the padding offset and the rest left transparent.
						spriteTexture = new Texture2D(sprite.TotalWidth, sprite.TotalHeight, TextureFormat.ARGB32, false);
						var colors = new Color32[sprite.TotalWidth*sprite.TotalHeight];
						var visibleRegion = new Rect(sprite.m_PaddingLeft, sprite.m_PaddingTop, sprite.m_UVWidth, sprite.m_UVHeight);
						for (var x = 0; x < sprite.TotalWidth; x++) {
							for (var y = 0; y < sprite.TotalHeight; y++) {
								if (visibleRegion.Contains(new Vector2(x, y))) {
									Color pa = Texture.GetPixel(
										sprite.m_UVPosX + (x - sprite.m_PaddingLeft),
										sprite.m_UVPosY + (y - sprite.m_PaddingTop));
									colors[y*sprite.TotalWidth + x] = pa;
								} else {
									colors[y*sprite.TotalWidth + x] = new Color32(0, 0, 0, 0);
								}
							}
						}

						spriteTexture.SetPixels32(colors);
						spriteTexture.Apply();

						spriteRect = new Rect(0, 0, spriteTexture.width, spriteTexture.height);
						// Recorded so that DestroyCreatedObjects frees it; up to three state
						// sprites may share it.
						m_CreatedObjects.Add(spriteTexture);
					}

					// One atlas sprite can match several state names; each match gets its own
					// Sprite.
					if (sprite.m_Name == HighlightSpriteName) {
						m_CreatedObjects.Add(state.highlightedSprite = Sprite.Create(spriteTexture, spriteRect, pivot, AtlasData.m_PixelUnits, 0, SpriteMeshType.FullRect, sprite.Border));
					}

					if (sprite.m_Name == PressedSpriteName) {
						m_CreatedObjects.Add(state.pressedSprite = Sprite.Create(spriteTexture, spriteRect, pivot, AtlasData.m_PixelUnits, 0, SpriteMeshType.FullRect, sprite.Border));
					}

					if (sprite.m_Name == DisabledSpriteName) {
						m_CreatedObjects.Add(state.disabledSprite = Sprite.Create(spriteTexture, spriteRect, pivot, AtlasData.m_PixelUnits, 0, SpriteMeshType.FullRect, sprite.Border));
					}
				}

				spriteState = state;
			}
			// Raised even when nothing is loaded yet.
			m_StateUpdated.Invoke(CurrentSelectionState, true);
		}

		// Destroys the sprites and padded textures that Refresh made.
		void DestroyCreatedObjects() {
			foreach (var created in m_CreatedObjects) {
				created.Destroy();
			}
			m_CreatedObjects.Clear();
		}

		protected override void OnDestroy() {
			StopAllCoroutines();
			// The atlas is released before the sprites made from it are destroyed.
			ReleaseAtlasTexture();
			DestroyCreatedObjects();
			base.OnDestroy();
		}

		protected void ReleaseAtlasTexture() {
			if (!Application.isEditor) {
				if (m_AtlasController.IsNotNull()) {
					m_AtlasController.Release();
				}
			}
		}

		protected void LoadAtlasTexture(AtlasData aAtlasData) {
			if (m_AtlasController == null) {
				m_AtlasController = new AtlasDataController(Refresh);
			}


			m_AtlasController.LoadTexture(aAtlasData);
		}

		protected override void DoStateTransition(SelectionState aState, bool aInstant)
		{
			base.DoStateTransition(aState, aInstant);
			// Subscribers get CurrentSelectionState, which is Disabled when the scrollbar is not
			// interactable, rather than aState.
			m_StateUpdated.Invoke(CurrentSelectionState, aInstant);
		}

		private readonly InternalLogWrapper m_Logger = global::Debug.GetInternalLogger(typeof(AbstractScrollbarIgloo<T>));
	}
}
