/*
 * Links a horizontal list's container to an optional scrollbar. Init fixes the scroll direction
 * and sets the speed on x, and it fetches the scrollbar only when the config enables one. Bound
 * changes pass the content width to the scrollbar. Position changes turn the container's x back
 * into a 0..1 handle value, which is not written while the scrollbar itself is scrolling.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollerControllerHorizontal : AbstractVirtualScrollerController
    {
        protected IVirtualScrollbar m_Scrollbar;

        public override bool IsScrolling
        {
            get { return m_Scrollbar.IsNotNull() && m_Scrollbar.IsScrolling; }
        }


        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);

            m_ScrollDirection = VirtualScrollListEnum.EScrollDirection.Horizontal;
            m_ScrollSpeedScaler = new Vector2(m_Config.ScrollSpeed, 0);

            if (!m_Config.UseScrollbar)
                return;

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

            m_Scrollbar.SetContentSize(m_ItemContainer.MaxWidth);
            base.ItemContainerOnBoundChanged();
        }

        protected override void ItemContainerOnPositionChanged()
        {
            UpdateScrollbarHandle();
        }

        protected virtual void UpdateScrollbarHandle()
        {
            if (m_Scrollbar.IsNull() && IsScrolling)
                return;

            // Inverse of the horizontal scrollbar's ApplyScroll; when the content fits the
            // viewport, All is not positive and the value is 0.
            var Dist = m_Viewport.Left - m_ItemContainer.MaxLeft - m_ItemContainer.LocalPosition.x;
            var All = m_ItemContainer.MaxWidth - m_Viewport.Width;
            var Value = All > 0 ? Mathf.Clamp01(Dist / All) : 0;

            UpdateScrollbarHandle(Value);
        }

        protected virtual void UpdateScrollbarHandle(float aValue)
        {
            // Skipping writes during a scrollbar drag stops the container's feedback from
            // overwriting the handle being moved.
            if (m_Scrollbar.IsNotNull() && !IsScrolling)
                m_Scrollbar.SetHandleValue(aValue);
        }
    }
}
