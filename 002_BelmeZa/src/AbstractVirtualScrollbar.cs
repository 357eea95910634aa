/*
 * Init finds the Scrollbar on the same object and routes its onValueChanged to OnValueChanged,
 * which forwards user changes to ApplyScroll. SetContentSize stores the size, then asks the
 * subclass to resize the handle and to show or hide the bar. Subclasses supply those three steps.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BelmeZa
{
    /// <summary>
    /// Sits on a UGUI Scrollbar. A value the user gives the bar scrolls the list through ApplyScroll;
    /// the scroller sets the handle back with SetHandleValue, which does not scroll. IsScrolling is
    /// true while the pointer holds the bar.
    /// </summary>
    public abstract class AbstractVirtualScrollbar : AbstractScrolllistBehaviour, IVirtualScrollbar, IVirtualScrollListComponent, IPointerDownHandler, IPointerUpHandler
    {
        protected Scrollbar m_ScrollBar;
        /// <summary>
        /// Last size passed to SetContentSize, for the subclass's handle and visibility steps.
        /// </summary>
        protected float m_ContentSize;
        protected IScrollListViewport m_Viewport;
        protected IVirtualScrollListItemContainer m_ItemContainer;
        protected IScrollBehaviour m_ScrollBehaviour;
        /// <summary>
        /// True only during the assignment in SetHandleValue; the Scrollbar raises onValueChanged
        /// from inside that assignment, so OnValueChanged sees the flag and skips ApplyScroll.
        /// </summary>
        private bool m_SettingHandle;

        public bool IsScrolling { get; private set; }

        // The bar spans the viewport.
        protected float Width
        {
            get { return m_Viewport.Width; }
        }

        protected float Height
        {
            get { return m_Viewport.Height; }
        }

        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);
            // Init needs a Scrollbar on this same GameObject.
            m_ScrollBar = GetComponent<Scrollbar>();
            m_Viewport = m_Config.Viewport<IScrollListViewport>();
            m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
            m_ScrollBehaviour = m_Config.ScrollBehaviour<IScrollBehaviour>();
            m_ScrollBar.onValueChanged.AddListener(OnValueChanged);
        }

        protected override void OnDestroy()
        {
            // Guards an OnDestroy that runs before Init ever set m_ScrollBar.
            if (m_ScrollBar.IsNotNull())
                m_ScrollBar.onValueChanged.RemoveListener(OnValueChanged);
            m_ScrollBar = null;
            m_Viewport = null;
            m_ItemContainer = null;
            m_ScrollBehaviour = null;
            base.OnDestroy();
        }

        public void SetContentSize(float aSize)
        {
            m_ContentSize = aSize;
            // Handle size is updated before visibility, so the visibility step sees the new handle
            // size.
            UpdateHandleSize();
            UpdateVisibility();
        }

        public void SetHandleValue(float aValue)
        {
            m_SettingHandle = true;
            m_ScrollBar.value = aValue;
            m_SettingHandle = false;
        }

        protected virtual void OnValueChanged(float aValue)
        {
            if (!m_SettingHandle)
                ApplyScroll(aValue);
        }

        public virtual void OnPointerDown(PointerEventData aEventData)
        {
            // IsScrolling follows only pointer down and up on the bar, not value changes.
            IsScrolling = true;
        }

        public virtual void OnPointerUp(PointerEventData aEventData)
        {
            IsScrolling = false;
        }

        protected abstract void UpdateHandleSize();
        protected abstract void UpdateVisibility();
        protected abstract void ApplyScroll(float aValue);
    }
}
