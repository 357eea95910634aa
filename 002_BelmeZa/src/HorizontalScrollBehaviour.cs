/*
 * Horizontal scrolling: index, offset and percent targets become an x position for the container,
 * while its y is kept.
 */
using UnityEngine;

namespace BelmeZa
{
    public class HorizontalScrollBehaviour : AbstractScrollBehaviour
    {
        public override void ScrollTo(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_ItemList.Count)
                return;

            // MaxLeft cancels out, so the container's x ends at minus the item's x; an item at 300
            // gives -300.
            ScrollTo(m_ItemList[aIndex].Position.x - m_ItemContainer.MaxLeft);
        }

        public override void ScrollTo(float aPosition)
        {
            var Value = m_ItemContainer.LocalPosition;
            Value.x = -m_ItemContainer.MaxLeft - aPosition;
            ScrollTo(true, Value);
        }

        public override void ScrollToPercent(float aPercent)
        {
            aPercent = Mathf.Clamp01(aPercent);
            ScrollTo(m_ItemContainer.MaxWidth * aPercent);
        }
    }
}
