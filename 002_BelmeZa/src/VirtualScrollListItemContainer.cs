/*
 * Stores the four bound values set by the list and raises BoundChanged once they are stored. Every
 * write to LocalPosition moves the transform and then raises PositionChanged, even when the value
 * is unchanged.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// The content object: parent of the item views. The list sets its bounds, the scroller moves it.
    /// </summary>
    public class VirtualScrollListItemContainer : UnityBehaviour, IVirtualScrollListItemContainer
    {
        public event Action BoundChanged;
        public event Action PositionChanged;

        public float MaxLeft { get; private set; }
        public float MaxTop { get; private set; }
        public float MaxWidth { get; private set; }
        public float MaxHeight { get; private set; }

        public virtual Vector3 LocalPosition
        {
            get { return transform.localPosition; }
            set
            {
                transform.localPosition = value;
                // Raised after the transform moved, so handlers such as the list's Refresh read
                // the new position.
                if (PositionChanged != null)
                    PositionChanged();
            }
        }

        public virtual void SetBounds(float aLeft, float aTop, float aWidth, float aHeight)
        {
            MaxLeft = aLeft;
            MaxTop = aTop;
            MaxWidth = aWidth;
            MaxHeight = aHeight;
            if (BoundChanged != null)
                BoundChanged();
        }

        protected override void OnDestroy()
        {
            // Drops every subscriber at destruction, so no handler is called on a destroyed
            // container.
            BoundChanged = null;
            PositionChanged = null;
            base.OnDestroy();
        }
    }
}
