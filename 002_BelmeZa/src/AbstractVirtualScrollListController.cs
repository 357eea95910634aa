/*
 * Each added entry becomes a T holding the entry's size and position, and the container's bounds
 * are set from the last one. Refresh runs after AddRange and whenever the item container raises
 * PositionChanged, so scrolling alone decides which items hold a view. Views are reused only among
 * entries whose RData has the same GUID. Init must run before AddRange, Clear or Refresh, since
 * IsVertical and the layout read the scroller, viewport and container it looks up.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Keeps the list's entries, one T each, laid out end to end along the scroller's direction
    /// (downward from the content's top, or rightward from its left edge). Only the entries that
    /// overlap the mask get an item view: a view made from the entry's prefab, taken back into a pool
    /// per prefab when its entry leaves the mask.
    /// </summary>
    public abstract class AbstractVirtualScrollListController<T> : AbstractScrolllistBehaviour, IVirtualScrollListController, IVirtualScrollListComponent
        where T : class, IVirtualScrollItemMetaData, new()
    {
        /// <summary>
        /// Layout order: each item is placed after the one before it in this list, so list index
        /// and position along the scroll axis agree.
        /// </summary>
        protected readonly List<T> m_Items = new List<T>();
        /// <summary>
        /// One prefab per RData GUID, shared by every entry that carries that GUID.
        /// </summary>
        protected readonly Dictionary<string, GameObject> m_Prefabs = new Dictionary<string, GameObject>();
        /// <summary>
        /// Keyed by the same GUID as m_Prefabs, so a pooled view only goes back to an entry made
        /// from its own prefab.
        /// </summary>
        protected readonly Dictionary<string, Stack<IVirtualScrollItem>> m_Pool = new Dictionary<string, Stack<IVirtualScrollItem>>();
        protected IVirtualScrollListItemContainer m_ItemContainer;
        protected IVirtualScrollerController m_Scroller;
        protected IScrollListViewport m_Viewport;

        public int Count
        {
            get { return m_Items.Count; }
        }

        public T this[int aIndex]
        {
            get { return m_Items[aIndex]; }
        }

        IVirtualScrollItemMetaData IVirtualScrollListController.this[int aIndex]
        {
            get { return m_Items[aIndex]; }
        }

        /// <summary>
        /// Reads m_Scroller, so it needs Init to have run.
        /// </summary>
        protected bool IsVertical
        {
            get { return m_Scroller.ScrollDirection == VirtualScrollListEnum.EScrollDirection.Vertical; }
        }

        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);
            m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
            m_Scroller = m_Config.Scroller<IVirtualScrollerController>();
            m_Viewport = m_Config.Viewport<IScrollListViewport>();
            // Subscribing here makes every move of the container re-run Refresh.
            m_ItemContainer.PositionChanged += Refresh;
        }

        protected override void OnDestroy()
        {
            // The views go with the container's children; only the items are let go.
            foreach (var Item in m_Items)
                Item.Destroy();
            m_Items.Clear();
            if (m_ItemContainer.IsNotNull())
                m_ItemContainer.PositionChanged -= Refresh;
            m_ItemContainer = null;
            m_Scroller = null;
            m_Viewport = null;
            base.OnDestroy();
        }

        public virtual void AddRange(IEnumerable<IVirtualScrollEntry> aEntries)
        {
            foreach (var Entry in aEntries)
            {
                var Item = new T();
                // The size comes from the prefab's VirtualScrollItem, so an entry is laid out
                // before any view exists for it; the index given is the count before adding, so
                // indices run from zero.
                Item.Init(Prefab(Entry).GetComponent<VirtualScrollItem>().Size, Entry, m_Items.Count);
                if (IsVertical)
                {
                    // An item starts where the last one's Bottom is, or at 0 for the first; a
                    // first item 100 high gets its centre at y = 0 - 50 = -50.
                    var Top = m_Items.Count > 0 ? m_Items[m_Items.Count - 1].Bottom : 0;
                    // The centre is half a width right of the viewport's left edge.
                    Item.SetPosition(m_Viewport.Left + Item.Size.x * 0.5f, Top - Item.Size.y * 0.5f);
                }
                else
                {
                    // A first item 200 wide gets its centre at x = 0 + 100.
                    var Left = m_Items.Count > 0 ? m_Items[m_Items.Count - 1].Right : 0;
                    Item.SetPosition(Left + Item.Size.x * 0.5f, m_Viewport.Top - Item.Size.y * 0.5f);
                }
                m_Items.Add(Item);
            }
            // Bounds are set once for the whole batch; Refresh then shows the new items that
            // already overlap the mask.
            UpdateBounds();
            Refresh();
        }

        /// <summary>
        /// Every view goes back to its pool and every entry is dropped.
        /// </summary>
        public virtual void Clear()
        {
            foreach (var Item in m_Items)
            {
                // Hiding first returns the view to its pool, so it can be reused by entries added
                // later.
                Hide(Item);
                Item.Destroy();
            }
            m_Items.Clear();
            // With no items left the bounds collapse to zero length, which raises BoundChanged for
            // the scroller.
            UpdateBounds();
        }

        protected virtual void UpdateBounds()
        {
            // Items grow downward from 0, so the last Bottom is negative and its negation is the
            // content height: a last Bottom of -300 gives a height of 300.
            var Last = m_Items.Count > 0 ? m_Items[m_Items.Count - 1] : null;
            if (IsVertical)
                m_ItemContainer.SetBounds(m_Viewport.Left, 0, m_Viewport.Width, Last != null ? -Last.Bottom : 0);
            else
                m_ItemContainer.SetBounds(0, m_Viewport.Top, Last != null ? Last.Right : 0, m_Viewport.Height);
        }

        /// <summary>
        /// Gives a view to every entry that overlaps the mask and takes it from the others. Views are
        /// taken first, so the new ones come from the pool.
        /// </summary>
        protected virtual void Refresh()
        {
            // Item coordinates are in the container's space; adding the container's local position
            // moves them into the mask rect's space before comparing.
            var Mask = ((RectTransform)m_Config.MaskTransform).rect;
            var Offset = m_ItemContainer.LocalPosition;
            // Two passes: every hide runs before any show, so views freed by this refresh are in
            // the pools when new items ask for one.
            foreach (var Item in m_Items)
            {
                if (!IsInside(Item, Mask, Offset))
                    Hide(Item);
            }
            foreach (var Item in m_Items)
            {
                if (IsInside(Item, Mask, Offset))
                    Show(Item);
            }
        }

        protected virtual bool IsInside(T aItem, Rect aMask, Vector3 aOffset)
        {
            // Both comparisons are strict, so an item that only touches a mask edge counts as
            // outside: with yMin -500 and an item Top of -500 at offset 0, it is hidden.
            if (IsVertical)
                return aItem.Bottom + aOffset.y < aMask.yMax && aItem.Top + aOffset.y > aMask.yMin;
            return aItem.Left + aOffset.x < aMask.xMax && aItem.Right + aOffset.x > aMask.xMin;
        }

        protected virtual void Show(T aItem)
        {
            // An item that already has a view keeps it, so calling Refresh again does not create
            // duplicates.
            if (aItem.Target.IsNotNull())
                return;

            var Pool = PoolOf(aItem.Entry);
            // A pooled view of the same prefab is taken first; only an empty pool leads to
            // Instantiate.
            var View = Pool.Count > 0 ? Pool.Pop() : null;
            if (View == null)
            {
                View = ((GameObject)Instantiate(Prefab(aItem.Entry))).GetComponent<VirtualScrollItem>();
                // Parenting to the container makes the view move along with the scrolled content.
                View.SetParent(m_ItemContainer.transform);
            }
            View.transform.gameObject.SetActive(true);
            aItem.SetTarget(View);
            // The stored position is set again after SetTarget, so it is applied with the new view
            // in place.
            aItem.SetPosition(aItem.Position.x, aItem.Position.y);
            aItem.ChangeState(VirtualScrollListEnum.EScrollItemInfoState.Visible);
        }

        protected virtual void Hide(T aItem)
        {
            // Items without a view have nothing to return to a pool.
            var View = aItem.Target;
            if (View.IsNull())
                return;

            View.Pool();
            View.transform.gameObject.SetActive(false);
            PoolOf(aItem.Entry).Push(View);
            aItem.SetTarget(null);
            aItem.ChangeState(VirtualScrollListEnum.EScrollItemInfoState.Hidden);
        }

        /// <summary>
        /// The entry's prefab, loaded through its RData once per GUID.
        /// </summary>
        protected virtual GameObject Prefab(IVirtualScrollEntry aEntry)
        {
            GameObject Result;
            // aEntry.RData.target is read only the first time a GUID is seen; later entries with
            // that GUID get the cached object.
            if (!m_Prefabs.TryGetValue(aEntry.RData.GUID, out Result))
            {
                Result = (GameObject)aEntry.RData.target;
                m_Prefabs.Add(aEntry.RData.GUID, Result);
            }
            return Result;
        }

        protected Stack<IVirtualScrollItem> PoolOf(IVirtualScrollEntry aEntry)
        {
            Stack<IVirtualScrollItem> Result;
            // A pool is created on first use for a GUID, from either Show or Hide.
            if (!m_Pool.TryGetValue(aEntry.RData.GUID, out Result))
            {
                Result = new Stack<IVirtualScrollItem>();
                m_Pool.Add(aEntry.RData.GUID, Result);
            }
            return Result;
        }
    }
}
