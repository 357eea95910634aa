/*
 * Extends the uGUI Button so that its highlighted, pressed and disabled sprites come from a packed
 * atlas, picked by sprite name, and tells listeners whenever its selection state may have changed.
 * An atlas passed to SetAtlas, or already set when the button is enabled, goes to OnAtlasChanged,
 * which skips a null atlas. LoadAtlasTexture creates an AtlasDataController and hands it Refresh.
 * Refresh reads the controller's AtlasData and Texture, builds the sprites, writes them into
 * spriteState and then raises StateUpdated with the current state. The sprites and padded textures
 * that Refresh creates are tracked in m_CreatedObjects, so the next Refresh and OnDestroy can
 * destroy them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
    public abstract partial class AbstractButtonIgloo<T> : Button, ISpriteSelectableOverride, ISpriteSwapOverride, ISelectable where T : UnityEngine.Object, IAtlasIgloo
    {
        private readonly InternalLogWrapper m_Logger = global::Debug.GetInternalLogger(typeof(AbstractButtonIgloo<T>));

        /// <summary>
        /// Name of sprite to highlight
        /// </summary>
        public string m_HighlightSpriteName;

        /// <summary>
        /// Name of sprite to pressed
        /// </summary>
        public string m_PressedSpriteName;

        /// <summary>
        /// Name of sprite to disabled
        /// </summary>
        public string m_DisabledSpriteName;

        /// <summary>
        /// [Non-Serialized by Unity] Atlas controller for loading/unloading of atlas
        /// </summary>
        private AtlasDataController m_AtlasController;

        /// <summary>
        /// [Non-Serialized by Unity] Sprites and padded textures made by Refresh; the shared atlas texture is never in it
        /// </summary>
        private readonly List<UnityEngine.Object> m_CreatedObjects = new List<UnityEngine.Object>();

        public abstract T Atlas { get; set; }
        
        /// <summary>
        /// [Non-Serialized by Unity] Invoker when state has updated
        /// </summary>
        protected AllalorEvent<int, bool> m_StateUpdated;
        
        public void ClearStateUpdate()
        {
            m_StateUpdated.Clear();
        }

        public void SetAtlas(IAtlasIgloo aAtlas)
        {
            // Compared as Unity objects, so passing the atlas already held returns without
            // reloading; the cast to T throws if the argument is some other IAtlasIgloo type.
            if ( (UnityEngine.Object)(T)aAtlas == Atlas )
                return;

            Atlas = (T)aAtlas;
            OnAtlasChanged();
        }
        #region Helper Properties
        public UGUITransitionState transition
        {
            get
            {
                // Converts the base Selectable.Transition value by its name, so
                // UGUITransitionState must hold a member with the same name as each transition in
                // use; Enum.Parse throws otherwise.
                var result = Enum.Parse(typeof (UGUITransitionState), base.transition.ToString());
                return result.IsNull() ? default(UGUITransitionState) : (UGUITransitionState)result;
            }
        }

        public IAtlasIgloo GetAtlas { get { return Atlas; } }

        public abstract List<IImageOverride> ChildrenImages { get; }

        protected AtlasData AtlasData { get { return m_AtlasController.IsNotNull() ? m_AtlasController.AtlasData : null; } }

        protected Texture2D Texture { get { return m_AtlasController.IsNotNull() ? m_AtlasController.Texture : null; } }

        public string HighlightSpriteName { get { return m_HighlightSpriteName; } set { m_HighlightSpriteName = value; } }

        public string PressedSpriteName { get { return m_PressedSpriteName; } set { m_PressedSpriteName = value; } }

        public string DisabledSpriteName { get { return m_DisabledSpriteName; } set { m_DisabledSpriteName = value; } }

        /// <summary>
        /// Adding a listener runs Refresh at once, and Refresh always ends by raising the event, so
        /// a new listener learns the current state without waiting for a transition.
        /// </summary>
        public event Action<int, bool> StateUpdated { add { m_StateUpdated += value; Refresh(); } remove { m_StateUpdated -= value; } }

        public int CurrentSelectionState
        {
            // Reports Disabled whenever IsInteractable is false, whatever the last transition
            // stored, so listeners see a non-interactable button as disabled.
            get { return !this.IsInteractable() ? (int)SelectionState.Disabled : (int)currentSelectionState; }
        }

        bool ISpriteSelectableOverride.interactable { get { return base.interactable; } }

        SpriteState ISpriteSwapOverride.spriteState {get { return spriteState; } set { base.spriteState = value; } }

        ColorBlock ISelectable.colors { get { return colors; } }

        GameObject ISelectable.gameObject { get { return gameObject; } }
        #endregion Helper Properties

        #region MonoBehaviour Implementation
        protected override void OnEnable()
        {
            base.OnEnable();

            // Reloads the held atlas, then notifies listeners, passing false in the position where
            // DoStateTransition passes its instant flag.
            OnAtlasChanged();
            m_StateUpdated.Invoke(CurrentSelectionState, false);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_StateUpdated.Invoke(CurrentSelectionState, false);
        }
        #endregion MonoBehaviour Implementation
        
        /// <summary>
        /// OnAtlasChanged Event
        /// </summary>
        private void OnAtlasChanged()
        {
            // Skip Null Atlas
            if (Atlas.IsNull())
                return;
            LoadAtlas();
        }

        /// <summary>
        /// Refresh the current atlas
        /// </summary>
        public void Refresh()
        {
            // Sprites are rebuilt only once the controller has both the atlas data and its
            // texture; before LoadAtlasTexture has run both are null, and the method only raises
            // the state event.
            if(AtlasData.IsNotNull() && Texture.IsNotNull())
            {
                // What the last Refresh made is destroyed before it is made again.
                DestroyCreatedObjects();
                // SpriteState is a struct, so it is edited as a local copy and written back once
                // after the loop.
                var lSpriteState = spriteState;
                foreach ( var lSpriteData in AtlasData.m_Sprites )
                {
                    var lPivot = new Vector2(lSpriteData.m_PivotX, lSpriteData.m_PivotY);
                    Rect lRect;
                    Texture2D lTexture;

                    // If sprite has padding, reevaluate sprite rect and texture
                    if ( !lSpriteData.HasPadding )
                    {
                        // Without padding, the sprite is a rectangle of the shared atlas texture
                        // itself, which is not added to m_CreatedObjects.
                        lTexture = Texture;
                        lRect = lSpriteData.UVRect;
                    }
                    else
                    {
                        // With padding, the sprite gets its own texture of TotalWidth by
                        // TotalHeight pixels, holding the UV region offset by the left and top
                        // padding, with transparent pixels around it.
                        lTexture = new Texture2D(lSpriteData.TotalWidth, lSpriteData.TotalHeight, TextureFormat.ARGB32, false);

                        var lColors = new Color32[lSpriteData.TotalWidth * lSpriteData.TotalHeight];
                        var lUVRect = new Rect(lSpriteData.m_PaddingLeft, lSpriteData.m_PaddingTop, lSpriteData.m_UVWidth, lSpriteData.m_UVHeight);
                        
                        for ( var x = 0; x < lSpriteData.TotalWidth; ++x )
                        {
                            for ( var y = 0; y < lSpriteData.TotalHeight; ++y )
                            {
                                // Example: padding of left 2, top 1, right 2 and bottom 1 around a
                                // 4 by 3 region gives an 8 by 5 texture and a rect of (2,1,4,3);
                                // x=3, y=2 lies inside, so it reads atlas pixel (m_UVPosX+1,
                                // m_UVPosY+1) and lands at index 2*8+3=19.
                                if ( lUVRect.Contains(new Vector2(x, y)) )
                                {
                                    var lColor = Texture.GetPixel(lSpriteData.m_UVPosX + (x - lSpriteData.m_PaddingLeft), lSpriteData.m_UVPosY + (y - lSpriteData.m_PaddingTop));
                                    lColors[(y * lSpriteData.TotalWidth) + x] = lColor;
                                }
                                else
                                {
                                    var lColor = new Color32(0,0,0,0);
                                    lColors[(y * lSpriteData.TotalWidth) + x] = lColor;
                                }
                            }
                        }

                        lTexture.SetPixels32(lColors);
                        lTexture.Apply();
                        lRect = new Rect(0f, 0f, lTexture.width, lTexture.height);
                        // Tracked even when none of the names below matches, so the next Refresh
                        // or OnDestroy destroys it.
                        m_CreatedObjects.Add(lTexture);
                    }

                    // Set Sprites
                    if ( lSpriteData.m_Name == m_HighlightSpriteName )
                        m_CreatedObjects.Add(lSpriteState.highlightedSprite = Sprite.Create(lTexture, lRect, lPivot, AtlasData.m_PixelUnits, 0, SpriteMeshType.FullRect, lSpriteData.Border));

                    // A sprite name may equal more than one of the three names; each match creates
                    // a separate Sprite over the same texture and rect, and each is tracked for
                    // destruction.
                    if ( lSpriteData.m_Name == m_PressedSpriteName )
                        m_CreatedObjects.Add(lSpriteState.pressedSprite = Sprite.Create(lTexture, lRect, lPivot, AtlasData.m_PixelUnits, 0, SpriteMeshType.FullRect, lSpriteData.Border));

                    if ( lSpriteData.m_Name == m_DisabledSpriteName )
                        m_CreatedObjects.Add(lSpriteState.disabledSprite = Sprite.Create(lTexture, lRect, lPivot, AtlasData.m_PixelUnits, 0, SpriteMeshType.FullRect, lSpriteData.Border));
                }
                spriteState = lSpriteState;
            }
            // Raised with true even when nothing was rebuilt, so every call tells listeners the
            // current state.
            m_StateUpdated.Invoke(CurrentSelectionState, true);
        }

        /// <summary>
        /// Destroys the sprites and padded textures that Refresh made
        /// </summary>
        private void DestroyCreatedObjects()
        {
            foreach ( var lCreated in m_CreatedObjects )
                lCreated.Destroy();
            m_CreatedObjects.Clear();
        }

        /// <summary>
        /// Makes sure atlas texture is unloaded, and the sprites made from it destroyed
        /// </summary>
        protected override void OnDestroy()
        {
            StopAllCoroutines();
            ReleaseAtlasTexture();
            DestroyCreatedObjects();
            base.OnDestroy();
        }

        protected void ReleaseAtlasTexture()
        {
            // The controller is released only in a player build, not in the editor, and only if
            // LoadAtlasTexture ever created one.
            if (!Application.isEditor 
                && m_AtlasController.IsNotNull())
            {
                m_AtlasController.Release();
            }
        }
        
        protected void LoadAtlasTexture(AtlasData aAtlasData)
        {
            // The controller is created once, on the first load, with Refresh handed to it; later
            // loads reuse it.
            if(m_AtlasController==null)
            { m_AtlasController = new AtlasDataController(Refresh); }
            
            m_AtlasController.LoadTexture(aAtlasData);
        }

        protected override void DoStateTransition( SelectionState aState, bool aInstant )
        {
            base.DoStateTransition( aState, aInstant );
            // Runs after the base transition, so listeners hear of every state change uGUI makes,
            // with aInstant passed through.
            m_StateUpdated.Invoke(CurrentSelectionState, aInstant);
        }
    }
}
