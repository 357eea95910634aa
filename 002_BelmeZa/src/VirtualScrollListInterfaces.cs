/*
 * Contracts between the list's parts, each of which finds the others through the config after
 * Init. The list controller keeps one metadata object per entry, holding layout and, while
 * visible, a Target view. Views are pooled and reused. The container holds the bounds the list
 * sets and the position the scroller moves.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Settings and collaborators of one list. The accessors return the component of type T among
    /// the list's components, or null.
    /// </summary>
    public interface IVirtualScrollListConfig
    {
        T ItemContainer<T>() where T : class;
        T Scroller<T>() where T : class;
        T ScrollList<T>() where T : class;
        T Scrollbar<T>() where T : class;
        T ScrollBehaviour<T>() where T : class;
        T Viewport<T>() where T : class;

        Transform MaskTransform { get; }
        float PaddingTop { get; }
        float PaddingBottom { get; }
        float PaddingLeft { get; }
        float PaddingRight { get; }
        float ScrollSpeed { get; }
        bool UseScrollbar { get; }
        float MouseWheelSensitivity { get; }
        bool AutoScaleHandle { get; }
        float MinHandleSize { get; }
        bool AutoHideScrollbar { get; }
    }

    public interface IVirtualScrollListComponent
    {
        /// <summary>
        /// Called by the config's Awake for each component under it, before any accessor result is
        /// used.
        /// </summary>
        void Init(IVirtualScrollListConfig aConfig);
    }

    /// <summary>
    /// The content that holds the item views. Bounds are in its local space: MaxLeft and MaxTop are
    /// the content's left and top edges.
    /// </summary>
    public interface IVirtualScrollListItemContainer
    {
        /// <summary>
        /// The scroller listens to both events; the list controller listens to PositionChanged to
        /// refresh which items hold a view.
        /// </summary>
        event Action BoundChanged;
        event Action PositionChanged;

        Transform transform { get; }
        Vector3 LocalPosition { get; set; }
        float MaxLeft { get; }
        float MaxTop { get; }
        float MaxWidth { get; }
        float MaxHeight { get; }

        /// <summary>
        /// For vertical content the list passes a top of 0 and a positive height; for horizontal
        /// content a left of 0 and a positive width.
        /// </summary>
        void SetBounds(float aLeft, float aTop, float aWidth, float aHeight);
    }

    public interface IVirtualScrollerController
    {
        VirtualScrollListEnum.EScrollDirection ScrollDirection { get; }

        void ScrollTo(Vector3 aPosition);
        void ScrollTo(VirtualScrollListEnum.EScrollTo aValue);
        void ScrollBy(Vector2 aDelta);
    }

    public interface IVirtualScrollListController
    {
        int Count { get; }
        IVirtualScrollItemMetaData this[int aIndex] { get; }
    }

    public interface IVirtualScrollbar
    {
        bool IsScrolling { get; }

        void SetContentSize(float aSize);
        /// <summary>
        /// Moves the handle without scrolling the list.
        /// </summary>
        void SetHandleValue(float aValue);
    }

    public interface IScrollBehaviour
    {
        void ScrollTo(Vector3 aValue);
    }

    public interface IScrollListViewport
    {
        float Top { get; }
        float Left { get; }
        float Height { get; }
        float Width { get; }
    }

    public interface IVirtualScrollEntry
    {
        /// <summary>
        /// Its GUID keys the prefab cache and the view pools; its target is the prefab object.
        /// </summary>
        RData RData { get; }
        object Data { get; }
    }

    public interface IVirtualScrollItem
    {
        Transform transform { get; }

        void Destroy();
        void Pool();
        void UnPool(IVirtualScrollItemMetaData aMetaData);
        void UpdatePosition(Vector2 aPosition);
        void SetParent(Transform aParent);
    }

    public interface IVirtualScrollItemMetaData
    {
        /// <summary>
        /// Null while the item is hidden: Show sets it and Hide clears it.
        /// </summary>
        IVirtualScrollItem Target { get; }
        IVirtualScrollEntry Entry { get; }
        object Data { get; }
        Vector2 Position { get; }
        Vector2 Size { get; }
        float Top { get; }
        float Bottom { get; }
        float Left { get; }
        float Right { get; }

        /// <summary>
        /// aIndex is the item's position in the list when it is added.
        /// </summary>
        void Init(Vector2 aSize, IVirtualScrollEntry aEntry, int aIndex);
        void SetTarget(IVirtualScrollItem aTarget);
        void SetPosition(float aX, float aY);
        void ChangeState(VirtualScrollListEnum.EScrollItemInfoState aState);
        void Destroy();
    }
}
