/*
 * Drives a vertical scrollbar from the content height. The handle size tracks the visible
 * fraction, the bar hides when the content fits, and handle values become container y positions.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollbarVertical : AbstractVirtualScrollbar
    {
        protected override void UpdateHandleSize()
        {
            if (m_Config.AutoScaleHandle && m_ContentSize > 0)
            {
                // A viewport height of 400 over content 1000 gives 0.4, never below the configured
                // minimum.
                var HandleSize = Mathf.Min(1, Height / m_ContentSize);
                m_ScrollBar.size = Mathf.Max(m_Config.MinHandleSize, HandleSize);
            }
        }

        protected override void UpdateVisibility()
        {
            if (m_Config.AutoHideScrollbar)
                gameObject.SetActive(m_ContentSize > 0 && Height <= m_ContentSize);
        }

        protected override void ApplyScroll(float aValue)
        {
            var ToPosition = new Vector2(0,
                (m_ItemContainer.MaxHeight - m_Viewport.Height) * aValue + (m_Viewport.Top - m_ItemContainer.MaxTop));

            m_ScrollBehaviour.ScrollTo(ToPosition);
        }
    }
}
