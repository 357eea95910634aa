// Stand-in for the Unity engine's Toggle, Slider, Scrollbar and ScrollRect: values, callbacks and pointer drags; nothing is laid out or drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	// A click turns it on or off; no graphic is shown or hidden and no group is kept.
	public class Toggle : Selectable, IPointerClickHandler
	{
		[SerializeField] private bool m_IsOn;

		public bool isOn { get { return m_IsOn; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
				m_IsOn = !m_IsOn;
		}
	}

	public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] private float m_MaxValue = 1f;
		[SerializeField] private float m_Value;
		[SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

		// Left to right, from 0 to maxValue.
		public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } } }
		public virtual float value { get { return m_Value; } set { Set(value); } }

		// Clamped to [0, maxValue]; the listeners hear real changes only.
		void Set(float aInput)
		{
			var lValue = Mathf.Clamp(aInput, 0f, m_MaxValue);
			if (m_Value == lValue)
				return;
			m_Value = lValue;
			m_OnValueChanged.Invoke(lValue);
		}

		public override void OnPointerDown(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
				return;
			base.OnPointerDown(eventData);
			UpdateDrag(eventData);
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
				UpdateDrag(eventData);
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }

		// The value follows the pointer across the slider's own rect.
		void UpdateDrag(PointerEventData aData)
		{
			var lRect = transform as RectTransform;
			Vector2 lLocal;
			if (lRect == null || !RectTransformUtility.ScreenPointToLocalPointInRectangle(lRect, aData.position, null, out lLocal))
				return;
			var lArea = lRect.rect;
			if (lArea.width > 0f)
				value = Mathf.Clamp01((lLocal.x - lArea.x) / lArea.width) * m_MaxValue;
		}
	}

	// Its value is set by code; no handle is dragged.
	public class Scrollbar : Selectable
	{
		[Serializable]
		public class ScrollEvent : UnityEvent<float> { }

		[SerializeField] private float m_Value;
		[SerializeField] private float m_Size = 0.2f;
		[SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
		public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		// In [0, 1]; onValueChanged hears real changes only.
		public float value
		{
			get { return m_Value; }
			set
			{
				var lValue = Mathf.Clamp01(value);
				if (m_Value == lValue)
					return;
				m_Value = lValue;
				m_OnValueChanged.Invoke(lValue);
			}
		}
	}

	// Dragging moves the content along both axes; no elasticity, inertia or clamping.
	public class ScrollRect : UIBehaviour, IDragHandler
	{
		[SerializeField] private RectTransform m_Content;

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!IsActive() || m_Content == null)
				return;
			m_Content.anchoredPosition += eventData.delta;
		}
	}
}
