/*
 * Links a vertical list's container to an optional scrollbar. Init fixes the scroll direction and
 * sets the speed on y, and it fetches the scrollbar only when the config enables one. Bound
 * changes pass the content height to the scrollbar. Position changes turn the container's y back
 * into a 0..1 handle value, but not while the scrollbar is scrolling.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollerControllerVertical : AbstractVirtualScrollerController
    {
        protected IVirtualScrollbar m_Scrollbar;

        public override bool IsScrolling
        {
            get { return m_Scrollbar != null && m_Scrollbar.IsScrolling; }
        }

        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);
            m_ScrollDirection = VirtualScrollListEnum.EScrollDirection.Vertical;
            m_ScrollSpeedScaler = new Vector2(0, m_Config.ScrollSpeed);
            if (m_Config.UseScrollbar)
                m_Scrollbar = m_Config.Scrollbar<IVirtualScrollbar>();
        }

        protected override void OnDestroy()
        {
            m_Scrollbar = null;
            base.OnDestroy();
        }

        protected override void ItemContainerOnBoundChanged()
        {
            // Without a scrollbar, the base handler is skipped too.
            if (m_Scrollbar.IsNull())
                return;

            m_Scrollbar.SetContentSize(m_ItemContainer.MaxHeight);
            base.ItemContainerOnBoundChanged();
        }

        protected override void ItemContainerOnPositionChanged()
        {
            UpdateScrollbarHandle();
        }

        protected virtual void UpdateScrollbarHandle()
        {
            if (m_Scrollbar.IsNull() || IsScrolling)
                return;

            // Inverse of the vertical scrollbar's ApplyScroll: with overflow 600 and the container
            // 300 above its top-aligned rest position, the value is 0.5; content that fits gives
            // 0.
            var Dist = m_ItemContainer.LocalPosition.y - (m_Viewport.Top - m_ItemContainer.MaxTop);
            var All = m_ItemContainer.MaxHeight - m_Viewport.Height;
            var Value = All > 0 ? Mathf.Clamp01(Dist / All) : 0;
            UpdateScrollbarHandle(Value);
        }

        protected virtual void UpdateScrollbarHandle(float aValue)
        {
            if (m_Scrollbar.IsNotNull() && !IsScrolling)
                m_Scrollbar.SetHandleValue(aValue);
        }
    }
}
