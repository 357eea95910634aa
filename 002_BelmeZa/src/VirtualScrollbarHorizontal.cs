/*
 * Drives a horizontal scrollbar from the content width. The handle size tracks the visible
 * fraction, the bar hides when the content fits, and handle values become container x positions.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollbarHorizontal : AbstractVirtualScrollbar
    {
        protected override void UpdateHandleSize()
        {
            if (m_Config.AutoScaleHandle && m_ContentSize > 0)
            {
                // A viewport width of 300 over content 1200 gives 0.25, never below the configured
                // minimum.
                var HandleSize = Mathf.Min(1, Width / m_ContentSize);
                m_ScrollBar.size = Mathf.Max(m_Config.MinHandleSize, HandleSize);
            }
        }

        protected override void UpdateVisibility()
        {
            if (m_Config.AutoHideScrollbar)
                gameObject.SetActive(m_ContentSize > 0 && Width <= m_ContentSize);
        }

        protected override void ApplyScroll(float aValue)
        {
            // Value 0 aligns the content's left edge with the viewport and 1 shifts it left by the
            // overflow width.
            var ToPosition = new Vector2(
                m_Viewport.Left - m_ItemContainer.MaxLeft - (m_ItemContainer.MaxWidth - m_Viewport.Width) * aValue, 0);

            m_ScrollBehaviour.ScrollTo(ToPosition);
        }
    }
}
