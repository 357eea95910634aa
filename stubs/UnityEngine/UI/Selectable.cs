// Stand-in for the Unity engine's Selectable, ColorBlock, SpriteState and Button: interaction state, colour-tint and sprite-swap transitions, clicks.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		[SerializeField] private Color m_NormalColor;
		[SerializeField] private Color m_HighlightedColor;
		[SerializeField] private Color m_PressedColor;
		[SerializeField] private Color m_DisabledColor;
		[SerializeField] private float m_ColorMultiplier;
		[SerializeField] private float m_FadeDuration;

		public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
		public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
		public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
		public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
		public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }
		public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					m_NormalColor = new Color32(255, 255, 255, 255),
					m_HighlightedColor = new Color32(245, 245, 245, 255),
					m_PressedColor = new Color32(200, 200, 200, 255),
					m_DisabledColor = new Color32(200, 200, 200, 128),
					m_ColorMultiplier = 1f,
					m_FadeDuration = 0.1f,
				};
			}
		}
	}

	[Serializable]
	public struct SpriteState
	{
		[SerializeField] private Sprite m_HighlightedSprite;
		[SerializeField] private Sprite m_PressedSprite;
		[SerializeField] private Sprite m_DisabledSprite;

		public Sprite highlightedSprite { get { return m_HighlightedSprite; } set { m_HighlightedSprite = value; } }
		public Sprite pressedSprite { get { return m_PressedSprite; } set { m_PressedSprite = value; } }
		public Sprite disabledSprite { get { return m_DisabledSprite; } set { m_DisabledSprite = value; } }
	}

	/// <summary>
	/// No navigation here: Unity's Selectable also has a Navigation setting and handles move events
	/// through IMoveHandler.
	/// </summary>
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		// Only the transitions the widgets use, with Unity's values.
		public enum Transition { ColorTint = 1, SpriteSwap = 2 }

		/// <summary>
		/// With no Selected state, a selected object shows the highlighted colour and sprite; Unity
		/// has a Selected state with its own sprite, and ColorBlock has a selectedColor.
		/// </summary>
		protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

		[SerializeField] private Transition m_Transition = Transition.ColorTint;
		[SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] private SpriteState m_SpriteState;
		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private Graphic m_TargetGraphic;

		[NonSerialized] private bool m_PointerInside;
		[NonSerialized] private bool m_PointerDown;
		[NonSerialized] private bool m_HasSelection;

		public Transition transition { get { return m_Transition; } set { if (m_Transition != value) { m_Transition = value; OnSetProperty(); } } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; OnSetProperty(); } }
		public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; OnSetProperty(); } }
		public Image image { get { return m_TargetGraphic as Image; } }

		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value)
					return;
				m_Interactable = value;
				// Unity checks EventSystem.current for null before reading it; this stub reads it
				// unchecked, here, in OnEnable and in OnPointerDown.
				if (!value && EventSystem.current.currentSelectedGameObject == gameObject)
					EventSystem.current.SetSelectedGameObject(null);
				OnSetProperty();
			}
		}

		// Interactable, and no enabled CanvasGroup above forbids it.
		public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.Host_Allows(transform); }

		protected SelectionState currentSelectionState
		{
			get
			{
				if (!IsInteractable())
					return SelectionState.Disabled;
				if (m_PointerDown)
					return SelectionState.Pressed;
				return m_HasSelection || m_PointerInside ? SelectionState.Highlighted : SelectionState.Normal;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			if (m_TargetGraphic == null)
				m_TargetGraphic = GetComponent<Graphic>();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			m_HasSelection = EventSystem.current.currentSelectedGameObject == gameObject;
			m_PointerDown = false;
			DoStateTransition(currentSelectionState, true);
		}

		protected override void OnDisable()
		{
			m_PointerInside = m_PointerDown = m_HasSelection = false;
			if (m_Transition == Transition.ColorTint)
				StartColorTween(Color.white, true);
			else if (m_Transition == Transition.SpriteSwap)
				DoSpriteSwap(null);
			base.OnDisable();
		}

		internal void Host_CanvasGroupChanged() { OnSetProperty(); }

		void OnSetProperty() { DoStateTransition(currentSelectionState, false); }

		void Evaluate()
		{
			if (IsActive())
				DoStateTransition(currentSelectionState, false);
		}

		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			if (!gameObject.activeInHierarchy)
				return;
			Color lTint;
			Sprite lSprite;
			switch (state)
			{
				case SelectionState.Highlighted: lTint = m_Colors.highlightedColor; lSprite = m_SpriteState.highlightedSprite; break;
				case SelectionState.Pressed: lTint = m_Colors.pressedColor; lSprite = m_SpriteState.pressedSprite; break;
				case SelectionState.Disabled: lTint = m_Colors.disabledColor; lSprite = m_SpriteState.disabledSprite; break;
				default: lTint = m_Colors.normalColor; lSprite = null; break;
			}
			if (m_Transition == Transition.ColorTint)
				StartColorTween(lTint * m_Colors.colorMultiplier, instant);
			else if (m_Transition == Transition.SpriteSwap)
				DoSpriteSwap(lSprite);
		}

		void StartColorTween(Color aTarget, bool aInstant)
		{
			if (m_TargetGraphic != null)
				m_TargetGraphic.CrossFadeColor(aTarget, aInstant ? 0f : m_Colors.fadeDuration, true, true);
		}

		void DoSpriteSwap(Sprite aSprite)
		{
			if (image != null)
				image.overrideSprite = aSprite;
		}

		/// <summary>
		/// Any button presses here; Unity's OnPointerDown and OnPointerUp ignore all but the left
		/// button.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (IsInteractable())
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			m_PointerDown = true;
			Evaluate();
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			m_PointerDown = false;
			Evaluate();
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			m_PointerInside = true;
			Evaluate();
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
			m_PointerInside = false;
			Evaluate();
		}

		public virtual void OnSelect(BaseEventData eventData)
		{
			m_HasSelection = true;
			Evaluate();
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
			m_HasSelection = false;
			Evaluate();
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		/// <summary>
		/// Unity's Button also ignores all but the left button here and answers submit events
		/// through ISubmitHandler; this stub does neither.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
				m_OnClick.Invoke();
		}
	}
}
