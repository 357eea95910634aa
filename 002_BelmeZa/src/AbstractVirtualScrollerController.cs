using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    /// <summary>
    /// Moves the item container along m_ScrollDirection: by drag (the VirtualScrollDragInput on the
    /// mask), by ScrollTo/ScrollBy, and by inertia after a drag, both damped with DampVector2. The
    /// position is kept inside the content's bounds.
    /// </summary>
    public abstract class AbstractVirtualScrollerController : AbstractScrolllistBehaviour, IVirtualScrollerController, IVirtualScrollListComponent
    {
        // d of the damped displacement v*t - d*t²: a fling at v stops after v²/(4d).
        protected const float DECELERATION = 2000f;
        // Speed per unit of distance for ScrollTo: the target is reached after 2/SCROLL_TO_SPEED seconds.
        protected const float SCROLL_TO_SPEED = 8f;

        protected VirtualScrollListEnum.EScrollDirection m_ScrollDirection;
        protected Vector2 m_ScrollSpeedScaler;
        protected IVirtualScrollListItemContainer m_ItemContainer;
        protected IScrollListViewport m_Viewport;
        protected VirtualScrollDragInput m_DragInput;
        protected DampVector2 m_Damping;
        protected Vector2 m_Velocity;
        protected bool m_IsDragging;

        public abstract bool IsScrolling { get; }

        public VirtualScrollListEnum.EScrollDirection ScrollDirection
        {
            get { return m_ScrollDirection; }
        }

        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);
            m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
            m_Viewport = m_Config.Viewport<IScrollListViewport>();
            m_ItemContainer.BoundChanged += ItemContainerOnBoundChanged;
            m_ItemContainer.PositionChanged += ItemContainerOnPositionChanged;

            m_DragInput = m_Config.MaskTransform.GetComponent<VirtualScrollDragInput>();
            if (m_DragInput.IsNotNull())
            {
                m_DragInput.BeginDrag += OnBeginDrag;
                m_DragInput.Drag += OnDrag;
                m_DragInput.EndDrag += OnEndDrag;
            }
        }

        protected override void OnDestroy()
        {
            if (m_ItemContainer.IsNotNull())
            {
                m_ItemContainer.BoundChanged -= ItemContainerOnBoundChanged;
                m_ItemContainer.PositionChanged -= ItemContainerOnPositionChanged;
            }
            if (m_DragInput.IsNotNull())
            {
                m_DragInput.BeginDrag -= OnBeginDrag;
                m_DragInput.Drag -= OnDrag;
                m_DragInput.EndDrag -= OnEndDrag;
            }
            m_ItemContainer = null;
            m_Viewport = null;
            m_DragInput = null;
            m_Damping = null;
            base.OnDestroy();
        }

        /// <summary>
        /// The content changed size: bring the rest (the scrollbar handle) up to date.
        /// </summary>
        protected virtual void ItemContainerOnBoundChanged()
        {
            ItemContainerOnPositionChanged();
        }

        protected virtual void ItemContainerOnPositionChanged()
        {
        }

        protected virtual void Update()
        {
            if (m_Damping != null)
            {
                Vector2 Value;
                if (m_Damping.Update(Time.time, out Value))
                    m_Damping = null;
                SetPosition(Value);
            }
            else if (!m_IsDragging)
            {
                // Content that shrank or was never placed is brought back inside its bounds.
                var Position = (Vector2)m_ItemContainer.LocalPosition;
                var Clamped = ClampPosition(Position);
                if (Clamped != Position)
                    SetPosition(Clamped);
            }
        }

        /// <summary>
        /// Vertical: from the content's top at the viewport's top down to its bottom at the viewport's
        /// bottom. Horizontal: from the content's left edge at the viewport's left to its right edge at
        /// the viewport's right. The other axis is left as it is.
        /// </summary>
        protected virtual Vector2 ClampPosition(Vector2 aPosition)
        {
            if (m_ScrollDirection == VirtualScrollListEnum.EScrollDirection.Vertical)
            {
                var Min = m_Viewport.Top - m_ItemContainer.MaxTop;
                aPosition.y = Mathf.Clamp(aPosition.y, Min, Min + Mathf.Max(0, m_ItemContainer.MaxHeight - m_Viewport.Height));
            }
            else
            {
                var Max = m_Viewport.Left - m_ItemContainer.MaxLeft;
                aPosition.x = Mathf.Clamp(aPosition.x, Max - Mathf.Max(0, m_ItemContainer.MaxWidth - m_Viewport.Width), Max);
            }
            return aPosition;
        }

        /// <summary>
        /// Only the scrolling axis is applied.
        /// </summary>
        protected virtual void SetPosition(Vector2 aPosition)
        {
            var Position = m_ItemContainer.LocalPosition;
            if (m_ScrollDirection == VirtualScrollListEnum.EScrollDirection.Vertical)
                Position.y = aPosition.y;
            else
                Position.x = aPosition.x;
            m_ItemContainer.LocalPosition = Position;
        }

        public virtual void ScrollTo(Vector3 aPosition)
        {
            var Position = (Vector2)m_ItemContainer.LocalPosition;
            var Target = ClampPosition(aPosition);
            var Speed = Vector2.Scale((Target - Position) * SCROLL_TO_SPEED, m_ScrollSpeedScaler);
            m_Damping = DampVector2.Start(Speed, Time.time, Position, Target);
        }

        public virtual void ScrollTo(VirtualScrollListEnum.EScrollTo aValue)
        {
            // An endless target, clamped to the first or last position.
            var Far = aValue == VirtualScrollListEnum.EScrollTo.End ? float.MaxValue : -float.MaxValue;
            if (m_ScrollDirection == VirtualScrollListEnum.EScrollDirection.Vertical)
                ScrollTo(new Vector3(0, Far, 0));
            else
                ScrollTo(new Vector3(-Far, 0, 0));
        }

        public virtual void ScrollBy(Vector2 aDelta)
        {
            ScrollTo((Vector2)m_ItemContainer.LocalPosition + aDelta);
        }

        protected virtual void OnBeginDrag(PointerEventData aEventData)
        {
            m_Damping = null;
            m_Velocity = Vector2.zero;
            m_IsDragging = true;
        }

        protected virtual void OnDrag(PointerEventData aEventData)
        {
            var Delta = Vector2.Scale(aEventData.delta, m_ScrollSpeedScaler);
            SetPosition(ClampPosition((Vector2)m_ItemContainer.LocalPosition + Delta));
            m_Velocity = Delta / Time.deltaTime;
        }

        /// <summary>
        /// The content glides on at the last drag speed and stops inside its bounds.
        /// </summary>
        protected virtual void OnEndDrag(PointerEventData aEventData)
        {
            m_IsDragging = false;
            m_Damping = DampVector2.Start(m_Velocity, new Vector2(DECELERATION, DECELERATION), Time.time, m_ItemContainer.LocalPosition, ClampPosition);
        }
    }
}
