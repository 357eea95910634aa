// Stand-in for the Unity engine's Toggle, Slider, Scrollbar and ScrollRect: values, callbacks and pointer drags; nothing is laid out or drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public Graphic graphic;
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] private bool m_IsOn;

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				PlayEffect(false);
				onValueChanged.Invoke(m_IsOn);
			}
		}

		protected override void Start()
		{
			base.Start();
			PlayEffect(true);
		}

		// The check mark fades in or out.
		void PlayEffect(bool aInstant)
		{
			if (graphic != null)
				graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, aInstant ? 0f : 0.1f, true);
		}

		void InternalToggle()
		{
			if (IsActive() && IsInteractable())
				isOn = !isOn;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
				InternalToggle();
		}

		public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
	}

	public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] private Direction m_Direction;
		[SerializeField] private float m_MinValue;
		[SerializeField] private float m_MaxValue = 1f;
		[SerializeField] private bool m_WholeNumbers;
		[SerializeField] private float m_Value;
		[SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
		public float minValue { get { return m_MinValue; } set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); } } }
		public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { if (m_WholeNumbers != value) { m_WholeNumbers = value; Set(m_Value); } } }
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value); } }

		public float normalizedValue
		{
			get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
			set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
		}

		// Clamped to [minValue, maxValue] (rounded with wholeNumbers); onValueChanged hears real changes only.
		protected virtual void Set(float aInput, bool aSendCallback = true)
		{
			var lValue = Mathf.Clamp(aInput, m_MinValue, m_MaxValue);
			if (m_WholeNumbers)
				lValue = Mathf.Round(lValue);
			if (m_Value == lValue)
				return;
			m_Value = lValue;
			if (aSendCallback)
				m_OnValueChanged.Invoke(lValue);
		}

		bool MayDrag(PointerEventData aData) { return IsActive() && IsInteractable() && aData.button == PointerEventData.InputButton.Left; }

		public override void OnPointerDown(PointerEventData eventData)
		{
			if (!MayDrag(eventData))
				return;
			base.OnPointerDown(eventData);
			UpdateDrag(eventData);
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (MayDrag(eventData))
				UpdateDrag(eventData);
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }

		// The value follows the pointer across the slider's own rect.
		void UpdateDrag(PointerEventData aData)
		{
			var lRect = transform as RectTransform;
			Vector2 lLocal;
			if (lRect == null || !RectTransformUtility.ScreenPointToLocalPointInRectangle(lRect, aData.position, aData.pressEventCamera, out lLocal))
				return;
			var lArea = lRect.rect;
			var lHorizontal = m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft;
			var lSize = lHorizontal ? lArea.width : lArea.height;
			if (lSize <= 0f)
				return;
			var lRatio = Mathf.Clamp01((lHorizontal ? lLocal.x - lArea.x : lLocal.y - lArea.y) / lSize);
			normalizedValue = m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom ? 1f - lRatio : lRatio;
		}
	}

	public class Scrollbar : Selectable, IDragHandler, IInitializePotentialDragHandler
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

		[Serializable]
		public class ScrollEvent : UnityEvent<float> { }

		[SerializeField] private RectTransform m_HandleRect;
		[SerializeField] private Direction m_Direction;
		[SerializeField] private float m_Value;
		[SerializeField] private float m_Size = 0.2f;
		[SerializeField] private int m_NumberOfSteps;
		[SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

		public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
		public int numberOfSteps { get { return m_NumberOfSteps; } set { m_NumberOfSteps = value; Set(m_Value); } }
		public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		// In [0, 1]; with numberOfSteps > 1, snapped to the nearest step.
		public float value
		{
			get { return m_NumberOfSteps > 1 ? Mathf.Round(m_Value * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1) : m_Value; }
			set { Set(value); }
		}

		void Set(float aInput)
		{
			var lPrevious = value;
			m_Value = Mathf.Clamp01(aInput);
			if (lPrevious != value)
				m_OnValueChanged.Invoke(value);
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }

		// The handle's centre follows the pointer inside the handle's parent rect.
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable() || eventData.button != PointerEventData.InputButton.Left || m_HandleRect == null)
				return;
			var lContainer = m_HandleRect.parent as RectTransform;
			Vector2 lLocal;
			if (lContainer == null || !RectTransformUtility.ScreenPointToLocalPointInRectangle(lContainer, eventData.position, eventData.pressEventCamera, out lLocal))
				return;
			var lArea = lContainer.rect;
			var lHorizontal = m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft;
			var lParentSize = lHorizontal ? lArea.width : lArea.height;
			var lRemaining = lParentSize * (1f - m_Size);
			if (lRemaining <= 0f)
				return;
			var lRatio = ((lHorizontal ? lLocal.x - lArea.x : lLocal.y - lArea.y) - lParentSize * m_Size * 0.5f) / lRemaining;
			Set(m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom ? 1f - lRatio : lRatio);
		}
	}

	// Dragging moves the content along the allowed axes; no elasticity, inertia or clamping.
	public class ScrollRect : UIBehaviour, IDragHandler
	{
		[SerializeField] private RectTransform m_Content;
		[SerializeField] private RectTransform m_Viewport;
		[SerializeField] private bool m_Horizontal = true;
		[SerializeField] private bool m_Vertical = true;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
				return;
			m_Content.anchoredPosition += new Vector2(m_Horizontal ? eventData.delta.x : 0f, m_Vertical ? eventData.delta.y : 0f);
		}
	}
}
