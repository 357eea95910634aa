/*
 * Builds a Toggle's highlighted, pressed and disabled sprite-swap sprites from an atlas and
 * reports its selection state to listeners. OnEnable or SetAtlas calls LoadAtlas; unlike the
 * slider control, OnAtlasChanged here does not hand the atlas to ChildrenImages. LoadAtlasTexture
 * creates an AtlasDataController with Refresh as its callback, so each completed texture load
 * rebuilds the sprites. Refresh destroys what it made before, creates new sprites, writes them
 * into spriteState and raises StateUpdated. The state is also raised on enable, on disable, on
 * each transition and to every new subscriber.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
    public abstract partial class AbstractToggleIgloo<T> : Toggle, ISpriteSelectableOverride, ISelectable where T : Object, IAtlasIgloo
    {
        public string m_HighlightSpriteName;
        public string m_PressedSpriteName;
        public string m_DisabledSpriteName;

        /// <summary>
        /// Stays null until the first LoadAtlasTexture, and while it is null Refresh has nothing to
        /// build from.
        /// </summary>
        private AtlasDataController m_AtlasController;

        // Sprites and padded textures made by Refresh; the shared atlas texture is never in it.
        private readonly List<Object> m_CreatedObjects = new List<Object>();
        private readonly InternalLogWrapper m_Logger = Debug.GetInternalLogger(typeof(AbstractToggleIgloo<T>));
        /// <summary>
        /// Sends the selection state as an int plus an instant flag.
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
            // Returns without reloading when given the current atlas; an argument that is not a T
            // throws at the cast.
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
                // Relies on UGUITransitionState naming a member exactly like each Transition
                // value; a name it lacks makes Enum.Parse throw.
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
        /// Not interactable always reports 3, ignoring the base selection state.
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
                // Because Refresh finishes by raising StateUpdated, each new subscriber gets the
                // current state immediately, as do all existing ones.
                Refresh();
            }
            remove => m_StateUpdated -= value;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Each enable reloads the atlas.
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
            // Edit mode gets one instant state report so linked colors appear in the editor.
            if (UnityEngine.Application.isEditor && !UnityEngine.Application.isPlaying)
            {
                m_StateUpdated.Invoke(CurrentSelectionState, true);
            }
        }

        private void OnAtlasChanged()
        {
            // Without an atlas nothing is loaded.
            if (Atlas.IsNull())
            {
                return;
            }

            LoadAtlas();
        }

        public void Refresh()
        {
            // Both must be present; before the texture load completes, only the state is raised.
            if (AtlasData.IsNotNull() && Texture.IsNotNull())
            {
                // What the last Refresh made is destroyed before it is made again.
                DestroyCreatedObjects();
                // A struct copy, so nothing changes until it is assigned back after the loop.
                SpriteState ss = spriteState;
                foreach (SpriteData sprite in AtlasData.m_Sprites)
                {
                    Vector2 pivot = new Vector2(sprite.m_PivotX, sprite.m_PivotY);
                    Texture2D newTexture;
                    Rect textureRect;
                    // Unpadded sprites use a region of the shared atlas texture directly.
                    if (!sprite.HasPadding)
                    {
                        newTexture = Texture;
                        textureRect = sprite.UVRect;
                    }
                    else
                    {
                        // Padded sprites get their own texture with transparent margins. With
                        // m_PaddingLeft 2 and m_PaddingTop 3, pixel (2, 3) reads atlas pixel
                        // (m_UVPosX, m_UVPosY).
                        newTexture = new Texture2D(sprite.TotalWidth, sprite.TotalHeight, TextureFormat.ARGB32, false);
                        Color32[] clearPixels = new Color32[sprite.TotalWidth * sprite.TotalHeight];
                        Rect textureArea = new Rect(sprite.m_PaddingLeft, sprite.m_PaddingTop, sprite.m_UVWidth,
                            sprite.m_UVHeight);
                        for (int x = 0; x < sprite.TotalWidth; x++)
                        {
                            for (int y = 0; y < sprite.TotalHeight; y++)
                            {
                                // The area includes its left and top edges but not its right and
                                // bottom, so with m_UVWidth 10 and m_PaddingLeft 2, columns 2 to
                                // 11 are copied.
                                if (textureArea.Contains(new Vector2(x, y)))
                                {
                                    Color pixel = Texture.GetPixel(sprite.m_UVPosX + (x - sprite.m_PaddingLeft),
                                        sprite.m_UVPosY + (y - sprite.m_PaddingTop));
                                    // Row-major order, as SetPixels32 expects.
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
                        // Without Apply, the new pixels would not reach the texture the sprites
                        // draw.
                        newTexture.Apply();

                        // The sprite covers the whole padded texture, margins included.
                        textureRect = new Rect(0, 0, newTexture.width, newTexture.height);
                        m_CreatedObjects.Add(newTexture);
                    }
                    // A name matching several fields fills each of them. A state with no match
                    // keeps its old sprite, or none if an earlier Refresh made it.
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

            // Always raised, whether or not sprites were rebuilt.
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
            // Coroutines stop first, then the atlas is released and the created objects are
            // destroyed.
            StopAllCoroutines();
            ReleaseAtlasTexture();
            DestroyCreatedObjects();
            base.OnDestroy();
        }

        protected void ReleaseAtlasTexture()
        {
            // Editor textures come straight from the AtlasData asset and are kept.
            if (!Application.isEditor && m_AtlasController.IsNotNull())
            {
                m_AtlasController.Release();
            }
        }

        protected void LoadAtlasTexture(AtlasData aAtlasData)
        {
            if (m_AtlasController == null)
            {
                // The controller is created once and calls Refresh whenever a texture load
                // finishes.
                m_AtlasController = new AtlasDataController(Refresh);
            }

            m_AtlasController.LoadTexture(aAtlasData);
        }

        protected override void DoStateTransition(SelectionState aState, bool aInstant)
        {
            base.DoStateTransition(aState, aInstant);
            // Reported after the base transition, with its instant flag passed on.
            m_StateUpdated.Invoke(CurrentSelectionState, aInstant);
        }
    }
}
