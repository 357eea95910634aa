/*
 * Turns scroll requests given as an item index, entry model, data object, enum target or vector
 * into moves of the item container. Init reads the item container, the scroller and the item list
 * from the config, so it must run before any ScrollTo call. Subclasses handle index, float and
 * percent targets for their own axis. Model and object lookups scan the list for a match and then
 * reuse the index path, while vector and enum targets go straight to the scroller.
 */
using UnityEngine;

namespace BelmeZa
{
    public abstract class AbstractScrollBehaviour : AbstractScrolllistBehaviour, IScrollBehaviour, IVirtualScrollListComponent
    {
        protected IVirtualScrollListItemContainer m_ItemContainer;
        protected IVirtualScrollerController m_Scroller;
        protected IVirtualScrollListController m_ItemList;

        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);
            m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
            m_Scroller = m_Config.Scroller<IVirtualScrollerController>();
            m_ItemList = m_Config.ScrollList<IVirtualScrollListController>();
        }

        protected override void OnDestroy()
        {
            m_ItemContainer = null;
            m_Scroller = null;
            m_ItemList = null;
            base.OnDestroy();
        }

        public abstract void ScrollTo(int aIndex);
        public abstract void ScrollTo(float aPosition);
        public abstract void ScrollToPercent(float aPercent);

        public virtual void ScrollTo(IVirtualScrollEntry aModel)
        {
            // Linear scan using reference comparison: the first matching item wins, and no match
            // leaves the position unchanged.
            for (var i = 0; i < m_ItemList.Count; i++)
            {
                if (m_ItemList[i].Entry == aModel)
                {
                    ScrollTo(i);
                    return;
                }
            }
        }

        public virtual void ScrollToObject(object aObject)
        {
            for (var i = 0; i < m_ItemList.Count; i++)
            {
                if (m_ItemList[i].Data == aObject)
                {
                    ScrollTo(i);
                    return;
                }
            }
        }

        public virtual void ScrollTo(VirtualScrollListEnum.EScrollTo aValue)
        {
            ScrollTo(false, aValue);
        }

        public virtual void ScrollTo(Vector3 aValue)
        {
            ScrollTo(false, aValue);
        }

        /// <summary>
        /// The immediate flag is accepted, but only the value reaches the scroller, so both flag
        /// values behave the same here.
        /// </summary>
        public virtual void ScrollTo(bool aImmediate, Vector3 aValue)
        {
            m_Scroller.ScrollTo(aValue);
        }

        public virtual void ScrollTo(bool aImmediate, VirtualScrollListEnum.EScrollTo aValue)
        {
            m_Scroller.ScrollTo(aValue);
        }
    }
}
