/*
 * Vertical scrolling: index, offset and percent targets become a y position for the container,
 * while its x is kept.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VerticalScrollBehaviour : AbstractScrollBehaviour
    {
        public override void ScrollTo(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_ItemList.Count)
                return;

            // MaxTop cancels out, so the container's y ends at minus the item's y; an item at -200
            // gives 200.
            ScrollTo(-m_ItemList[aIndex].Position.y + m_ItemContainer.MaxTop);

        }

        public override void ScrollTo(float aPosition)
        {
            var Pos = m_ItemContainer.LocalPosition;
            Pos.y = -m_ItemContainer.MaxTop + aPosition;
            ScrollTo(false, Pos);

        }

        public override void ScrollToPercent(float aPercent)
        {
            aPercent = Mathf.Clamp01(aPercent);
            ScrollTo(m_ItemContainer.MaxHeight * aPercent);
        }

    }
}
