using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa {
	/// <summary>
	/// Image that follows the state of a linked selectable, changing its tint, its sprite, or both.
	/// The highlight, pressed and disabled sprites come from the same atlas.
	/// </summary>
	public abstract class AbstractLinkImageIgloo<T> : AbstractImageIgloo<T>, ISpriteSwapOverride where T : class, IAtlasIgloo {
		public string m_HighlightSpriteName;
		public string m_PressedSpriteName;
		public string m_DisabledSpriteName;
		[SerializeField] protected ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] protected UGUITransitionState m_Transition = UGUITransitionState.ColorTint;
		public GameObject m_Link;
		[SerializeField] protected SpriteState m_SpriteState;

		protected ISpriteSelectableOverride m_Selectable;
		// State sprites and padded textures made by RefreshImages; the shared atlas texture is never in it.
		readonly List<UnityEngine.Object> m_CreatedObjects = new List<UnityEngine.Object>();

		public abstract List<IImageOverride> ChildrenImages { get; }

		protected void OnValidate() {
			// Resolves the link while editing, so state changes can be previewed without entering
			// play mode.
			if (Application.isEditor && !Application.isPlaying) {
				InitLinkObject();
			}
		}

		protected override void Awake() {
			base.Awake();
			InitLinkObject();
		}

		private void InitLinkObject() {
			// A call after the first (each OnValidate) drops the handler it added before, so
			// handlers do not pile up and a changed link is looked up again.
			if (m_Selectable.IsNotNull()) {
				m_Selectable.StateUpdated -= UpdateStateSprite;
				m_Selectable = null;
			}

			// The linked object's selectable takes priority; the parent's selectable is used only
			// when the link has none.
			if (m_Link != null) {
				m_Selectable = m_Link.GetComponent(typeof(ISpriteSelectableOverride)) as ISpriteSelectableOverride;
			}

			if (m_Selectable.IsNull()) {
				m_Selectable = transform.parent.GetComponent(typeof(ISpriteSelectableOverride)) as ISpriteSelectableOverride;
			}

			if (m_Selectable.IsNotNull()) {
				m_Selectable.StateUpdated += UpdateStateSprite;
			}
		}

		public override void Refresh() {
			base.Refresh();
			RefreshImages();
		}

		private void RefreshImages() {
			if (AtlasData.IsNotNull() && Texture.IsNotNull()) {
				// What the last call made is destroyed before it is made again.
				DestroyCreatedObjects();

				// SpriteState is a struct, so it is edited as a copy and assigned back afterwards.
				var state = m_SpriteState;
				foreach (var sprite in AtlasData.m_Sprites) {
					var pivot = new Vector2(sprite.m_PivotX, sprite.m_PivotY);

					Texture2D spriteTexture;
					Rect spriteRect;
					if (!sprite.HasPadding) {
						spriteTexture = Texture;
						spriteRect = sprite.UVRect;
					} else {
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
						m_CreatedObjects.Add(spriteTexture);
					}

					// One atlas sprite can fill several states if its name matches more than one
					// of them.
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

				m_SpriteState = state;
				// The state sprite on show was among those destroyed, so the state is shown again.
				if (m_Selectable.IsNotNull()) {
					UpdateStateSprite(m_Selectable.CurrentSelectionState, true);
				}
			}

			// Child images are refreshed even when the atlas data is not loaded yet.
			foreach (var image in ChildrenImages) {
				image.Refresh();
			}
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

		public UGUITransitionState transition { get { return m_Transition; } }

		public new SpriteState spriteState {
			get { return m_SpriteState; }
			set { m_SpriteState = value; }
		}

		public new ColorBlock colors {
			get { return m_Colors; }
			set { m_Colors = value; }
		}

		/// <summary>
		/// The int state is cast directly, so the selectable must send values that share
		/// UGUISelectionState's numbering.
		/// </summary>
		private void UpdateStateSprite(int aState, bool aInstant) {
			DoStateTransition((UGUISelectionState)aState, aInstant);
		}

		protected virtual void DoStateTransition(UGUISelectionState state, bool instant) {
			Color tintColor;
			Sprite transitionSprite;

			switch (state) {
				case UGUISelectionState.Normal:
					tintColor = m_Colors.normalColor;
					// Normal and any unknown state use the image's own sprite, as loaded when it is
					// drawn. An unknown state tints black.
					transitionSprite = null;
					break;
				case UGUISelectionState.Highlighted:
					tintColor = m_Colors.highlightedColor;
					transitionSprite = m_SpriteState.highlightedSprite;
					break;
				case UGUISelectionState.Pressed:
					tintColor = m_Colors.pressedColor;
					transitionSprite = m_SpriteState.pressedSprite;
					break;
				case UGUISelectionState.Disabled:
					tintColor = m_Colors.disabledColor;
					transitionSprite = m_SpriteState.disabledSprite;
					break;
				default:
					tintColor = Color.black;
					transitionSprite = null;
					break;
			}

			// An inactive image ignores transitions.
			if (IsActive()) {
				switch (m_Transition) {
					case UGUITransitionState.ColorTint:
						StartColorTween(tintColor*m_Colors.colorMultiplier, instant);
						break;
					case UGUITransitionState.SpriteSwap:
						DoSpriteSwap(transitionSprite);
						break;
					case UGUITransitionState.ColorTintAndSpriteSwap:
						DoSpriteSwap(transitionSprite);
						StartColorTween(tintColor*m_Colors.colorMultiplier, instant);
						break;
				}
			}
		}

		private void DoSpriteSwap(Sprite newSprite) {
			if (sprite.IsNull()) {
				return;
			}

			// Image draws overrideSprite instead of sprite. A null state sprite therefore falls
			// back to the normal sprite. Only the image's own sprite is rebuilt: rebuilding the
			// state sprites would destroy the one just swapped in.
			overrideSprite = newSprite;
			base.Refresh();
		}

		protected override void OnDestroy() {
			// A selectable that outlives this image would still call it, so the handler is
			// dropped; the sprites and textures made here go too.
			if (m_Selectable.IsNotNull()) {
				m_Selectable.StateUpdated -= UpdateStateSprite;
			}

			DestroyCreatedObjects();
			base.OnDestroy();
		}

		// Destroys the state sprites and padded textures that RefreshImages made.
		void DestroyCreatedObjects() {
			foreach (var created in m_CreatedObjects) {
				created.Destroy();
			}
			m_CreatedObjects.Clear();
		}

		private void StartColorTween(Color targetColor, bool instant) {
			if (Sprite.IsNull()) {
				return;
			}

			// The fade ignores time scale and includes alpha. An instant change uses zero
			// duration.
			CrossFadeColor(targetColor, (instant ? 0f : m_Colors.fadeDuration), true, true);
		}

		private readonly InternalLogWrapper m_Logger = global::Debug.GetInternalLogger(typeof(AbstractLinkImageIgloo<T>));
	}
}
