/*
 * Declares the atlas generation states and the interfaces through which atlas-backed UI pieces are
 * driven. ISpriteSelectableOverride adds selection state and the StateUpdated event to
 * ISpriteSwapOverride. ISelectable is what AbstractColorLink listens to for colors and state
 * changes.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
    public enum AtlasGenerationState
    {
        Normal,
        Outdated,
        Failed,
        MissingContent
    }

    public interface IAtlasIgloo
    {
        RData GetEntry(int aEnumIndex);
        AtlasData GetAtlasData(int aEnumIndex);
        List<RData> AllAtlasRData { get; }
        string name { get; }
    }

    public interface IImageOverride
    {
        void SetAtlas(IAtlasIgloo aAtlas);
        void Refresh();
        void DisableAtlasSelection();

        IAtlasIgloo GetAtlas { get; }
        string SpriteName { get; set; }
        Sprite Sprite { get; set; }
        bool FlipVertical { get; set; }
        bool FlipHorizontal { get; set; }
    }

    public interface ISelectable
    {
        ColorBlock colors { get; }
        GameObject gameObject { get; }
        /// <summary>
        /// Handlers receive the selection state and whether the change is instant; the Igloo
        /// controls run Refresh when a handler is added.
        /// </summary>
        event System.Action<int, bool> StateUpdated;
    }

    public interface ISpriteSwapOverride
    {
        void Refresh();

        string HighlightSpriteName { get; set; }
        string PressedSpriteName { get; set; }
        string DisabledSpriteName { get; set; }

        IAtlasIgloo GetAtlas { get; }
        void SetAtlas(IAtlasIgloo aAtlas);
        UGUITransitionState transition { get; }
        SpriteState spriteState { get; set; }
    }

    public interface ISpriteSelectableOverride : ISpriteSwapOverride
    {
        /// <summary>
        /// The Igloo controls report 3 here whenever they are not interactable.
        /// </summary>
        int CurrentSelectionState { get; }
        bool interactable { get; }
        event System.Action<int, bool> StateUpdated;
        void ClearStateUpdate();
    }
}
