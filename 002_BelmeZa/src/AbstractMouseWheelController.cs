using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    /// <summary>
    /// Takes the wheel over the list; subclasses turn the wheel delta into a content move.
    /// </summary>
    public abstract class AbstractMouseWheelController : AbstractScrolllistBehaviour, IScrollHandler, IVirtualScrollListComponent
    {
        protected IVirtualScrollerController m_Scroller;

        public virtual bool Enabled
        {
            get { return enabled; }
        }

        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);
            m_Scroller = m_Config.Scroller<IVirtualScrollerController>();
        }

        protected override void OnDestroy()
        {
            m_Scroller = null;
            base.OnDestroy();
        }

        public abstract void OnScroll(PointerEventData aEventData);

        /// <summary>
        /// aDelta moves the content, damped.
        /// </summary>
        protected virtual void DispatchScrollEvent(Vector2 aDelta)
        {
            m_Scroller.ScrollBy(aDelta);
        }
    }
}
