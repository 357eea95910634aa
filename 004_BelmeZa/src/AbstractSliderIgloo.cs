/*
 * Builds a Slider's highlighted, pressed and disabled sprite-swap sprites from an atlas and
 * reports its selection state to listeners. OnEnable or SetAtlas passes the atlas to the child
 * images and calls LoadAtlas. LoadAtlasTexture gives an AtlasDataController this control's Refresh
 * as its callback, so every finished texture load rebuilds the sprites. Refresh destroys its
 * earlier products, makes new sprites, stores them in spriteState and raises StateUpdated. The
 * state is also raised on enable, on disable, on each transition and to every new subscriber.
 * OnDestroy releases the atlas texture and destroys everything Refresh made.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
    public abstract partial class AbstractSliderIgloo<T> : Slider, ISpriteSelectableOverride, ISelectable where T : Object, IAtlasIgloo
    {
        public string m_HighlightSpriteName;
        public string m_PressedSpriteName;
        public string m_DisabledSpriteName;

        /// <summary>
        /// Made on the first LoadAtlasTexture; until then AtlasData and Texture are null and
        /// Refresh builds nothing.
        /// </summary>
        private AtlasDataController m_AtlasController;

        // Sprites and padded textures made by Refresh; the shared atlas texture is never in it.
        private readonly List<Object> m_CreatedObjects = new List<Object>();
        private readonly InternalLogWrapper m_Logger = Debug.GetInternalLogger(typeof(AbstractSliderIgloo<T>));
        /// <summary>
        /// Carries the selection state as an int and whether the change is instant.
        /// </summary>
        protected AllalorEvent<int, bool> m_StateUpdated = new();
        public abstract T Atlas { get; set; }
        public abstract List<IImageOverride> ChildrenImages { get; }

        protected AtlasData AtlasData => m_AtlasController.IsNotNull() ? m_AtlasController.AtlasData : null;
        protected Texture2D Texture => m_AtlasController.IsNotNull() ? m_AtlasController.Texture : null;

        public void ClearStateUpdate()
        {
            m_StateUpdated.Clear();
        }

        public void SetAtlas(IAtlasIgloo aAtlas)
        {
            // Setting the atlas that is already set returns without reloading. A value that is not
            // a T makes the cast throw.
            if ((T) aAtlas == Atlas)
            {
                return;
            }

            Atlas = (T) aAtlas;
            OnAtlasChanged();
        }

        public UGUITransitionState transition
        {
            get
            {
                // Converts by member name, so Enum.Parse throws if UGUITransitionState has no
                // member named like the current Transition value.
                object parsed = System.Enum.Parse(typeof(UGUITransitionState), base.transition.ToString());
                return parsed.IsNull() ? default(UGUITransitionState) : (UGUITransitionState) parsed;
            }
        }

        public IAtlasIgloo GetAtlas => Atlas;

        public string HighlightSpriteName
        {
            get => m_HighlightSpriteName;
            set => m_HighlightSpriteName = value;
        }

        public string PressedSpriteName
        {
            get => m_PressedSpriteName;
            set => m_PressedSpriteName = value;
        }

        public string DisabledSpriteName
        {
            get => m_DisabledSpriteName;
            set => m_DisabledSpriteName = value;
        }

        /// <summary>
        /// A control that is not interactable reports the fixed value 3, whatever its base
        /// selection state is.
        /// </summary>
        public int CurrentSelectionState => this.IsInteractable() ? (int) base.currentSelectionState : 3;
        bool ISpriteSelectableOverride.interactable => base.interactable;

        SpriteState ISpriteSwapOverride.spriteState
        {
            get => base.spriteState;
            set => base.spriteState = value;
        }

        ColorBlock ISelectable.colors => base.colors;
        GameObject ISelectable.gameObject => base.gameObject;

        public event System.Action<int, bool> StateUpdated
        {
            add
            {
                m_StateUpdated += value;
                // Refresh ends by raising StateUpdated, so the new handler, and every earlier one,
                // receives the current state at once, even before any atlas has loaded.
                Refresh();
            }
            remove => m_StateUpdated -= value;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The atlas is reloaded on every enable, not only the first.
            OnAtlasChanged();
            m_StateUpdated.Invoke(CurrentSelectionState, false);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_StateUpdated.Invoke(CurrentSelectionState, false);
        }

        protected override void Start()
        {
            base.Start();
            // In edit mode an instant state report lets linked colors show without entering play
            // mode.
            if (UnityEngine.Application.isEditor && !UnityEngine.Application.isPlaying)
            {
                m_StateUpdated.Invoke(CurrentSelectionState, true);
            }
        }

        private void OnAtlasChanged()
        {
            // A null atlas leaves the child images and the loaded texture as they are.
            if (Atlas.IsNull())
            {
                return;
            }

            foreach (IImageOverride image in ChildrenImages)
            {
                image.SetAtlas(Atlas);
            }

            LoadAtlas();
        }

        public void Refresh()
        {
            // Until the load callback has set Texture, Refresh only raises the state.
            if (AtlasData.IsNotNull() && Texture.IsNotNull())
            {
                // What the last Refresh made is destroyed before it is made again.
                DestroyCreatedObjects();
                // SpriteState is a struct, so the new sprites take effect only when the copy is
                // assigned back below.
                SpriteState ss = spriteState;
                foreach (SpriteData sprite in AtlasData.m_Sprites)
                {
                    Vector2 pivot = new Vector2(sprite.m_PivotX, sprite.m_PivotY);
                    Texture2D newTexture;
                    Rect textureRect;
                    // An unpadded sprite points at its region of the shared atlas texture, so no
                    // texture is created for it.
                    if (!sprite.HasPadding)
                    {
                        newTexture = Texture;
                        textureRect = sprite.UVRect;
                    }
                    else
                    {
                        // A padded sprite is copied into its own texture with transparent margins.
                        // For example, with m_PaddingLeft 2 and m_PaddingTop 3, pixel (5, 4) reads
                        // atlas pixel (m_UVPosX + 3, m_UVPosY + 1).
                        newTexture = new Texture2D(sprite.TotalWidth, sprite.TotalHeight, TextureFormat.ARGB32, false);
                        Color32[] clearPixels = new Color32[sprite.TotalWidth * sprite.TotalHeight];
                        Rect textureArea = new Rect(sprite.m_PaddingLeft, sprite.m_PaddingTop, sprite.m_UVWidth,
                            sprite.m_UVHeight);
                        for (int x = 0; x < sprite.TotalWidth; x++)
                        {
                            for (int y = 0; y < sprite.TotalHeight; y++)
                            {
                                // Rect.Contains includes the minimum edge and excludes the
                                // maximum, so with m_PaddingLeft 2 and m_UVWidth 10, columns 2 to
                                // 11 are copied.
                                if (textureArea.Contains(new Vector2(x, y)))
                                {
                                    Color pixel = Texture.GetPixel(sprite.m_UVPosX + (x - sprite.m_PaddingLeft),
                                        sprite.m_UVPosY + (y - sprite.m_PaddingTop));
                                    // Row-major index matching the layout SetPixels32 expects.
                                    clearPixels[y * sprite.TotalWidth + x] = pixel;
                                }
                                else
                                {
                                    Color32 colour = new Color32(0, 0, 0, 0);
                                    clearPixels[y * sprite.TotalWidth + x] = colour;
                                }
                            }
                        }

                        newTexture.SetPixels32(clearPixels);
                        // Apply uploads the pixels; sprites made from the texture before that
                        // would not show them.
                        newTexture.Apply();

                        textureRect = new Rect(0, 0, newTexture.width, newTexture.height);
                        m_CreatedObjects.Add(newTexture);
                    }
                    // One atlas sprite can fill several states if its name matches more than one
                    // field. A state with no matching name keeps its previous sprite, or none if an
                    // earlier Refresh made it.
                    if (sprite.m_Name == m_HighlightSpriteName)
                        m_CreatedObjects.Add(ss.highlightedSprite = Sprite.Create(newTexture, textureRect, pivot, AtlasData.m_PixelUnits, 0,
                            SpriteMeshType.FullRect, sprite.Border));
                    if (sprite.m_Name == m_PressedSpriteName)
                        m_CreatedObjects.Add(ss.pressedSprite = Sprite.Create(newTexture, textureRect, pivot, AtlasData.m_PixelUnits, 0,
                            SpriteMeshType.FullRect, sprite.Border));
                    if (sprite.m_Name == m_DisabledSpriteName)
                        m_CreatedObjects.Add(ss.disabledSprite = Sprite.Create(newTexture, textureRect, pivot, AtlasData.m_PixelUnits, 0,
                            SpriteMeshType.FullRect, sprite.Border));
                }

                spriteState = ss;
            }

            // Raised even when nothing was built, so listeners still receive the current state.
            m_StateUpdated.Invoke(CurrentSelectionState, true);
        }

        // Destroys the sprites and padded textures that Refresh made.
        private void DestroyCreatedObjects()
        {
            foreach (Object created in m_CreatedObjects)
                created.Destroy();
            m_CreatedObjects.Clear();
        }

        protected override void OnDestroy()
        {
            // Coroutines are stopped before the texture and created objects go away.
            StopAllCoroutines();
            ReleaseAtlasTexture();
            DestroyCreatedObjects();
            base.OnDestroy();
        }

        protected void ReleaseAtlasTexture()
        {
            // In the editor the texture comes straight from the AtlasData asset, so it is not
            // released.
            if (!Application.isEditor && m_AtlasController.IsNotNull())
            {
                m_AtlasController.Release();
            }
        }

        protected void LoadAtlasTexture(AtlasData aAtlasData)
        {
            if (m_AtlasController == null)
            {
                // Refresh becomes the controller's load callback for the life of this control.
                m_AtlasController = new AtlasDataController(Refresh);
            }

            m_AtlasController.LoadTexture(aAtlasData);
        }

        protected override void DoStateTransition(SelectionState aState, bool aInstant)
        {
            base.DoStateTransition(aState, aInstant);
            // Listeners hear the state after the base transition has run, with the same instant
            // flag.
            m_StateUpdated.Invoke(CurrentSelectionState, aInstant);
        }
    }
}
