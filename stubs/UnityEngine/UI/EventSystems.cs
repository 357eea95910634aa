// Stand-in for the Unity engine's EventSystems types: UIBehaviour, event data, handler interfaces and ExecuteEvents.
using System;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
	}

	/// <summary>
	/// Empty in this stub, unlike Unity's BaseRaycaster, which declares the abstract Raycast method
	/// and an eventCamera.
	/// </summary>
	public abstract class BaseRaycaster : UIBehaviour { }

	/// <summary>
	/// This stub holds only the event system, unlike Unity's, which adds used, Use(),
	/// selectedObject and currentInputModule.
	/// </summary>
	public class BaseEventData
	{
		protected readonly EventSystem m_EventSystem;

		public BaseEventData(EventSystem aEventSystem) { m_EventSystem = aEventSystem; }
	}

	public class PointerEventData : BaseEventData
	{
		/// <summary>
		/// useDragThreshold starts false in this stub, unlike Unity's constructor, which sets it
		/// true.
		/// </summary>
		public PointerEventData(EventSystem aEventSystem) : base(aEventSystem) { }

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public Vector2 scrollDelta { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public bool eligibleForClick { get; set; }
		public bool dragging { get; set; }
		public bool useDragThreshold { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 aHandler, BaseEventData aEventData);

		public static readonly EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, e) => h.OnPointerEnter((PointerEventData)e);
		public static readonly EventFunction<IPointerExitHandler> pointerExitHandler = (h, e) => h.OnPointerExit((PointerEventData)e);
		public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown((PointerEventData)e);
		public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, e) => h.OnPointerUp((PointerEventData)e);
		public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick((PointerEventData)e);
		public static readonly EventFunction<IInitializePotentialDragHandler> initializePotentialDrag = (h, e) => h.OnInitializePotentialDrag((PointerEventData)e);
		public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, e) => h.OnBeginDrag((PointerEventData)e);
		public static readonly EventFunction<IDragHandler> dragHandler = (h, e) => h.OnDrag((PointerEventData)e);
		public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, e) => h.OnEndDrag((PointerEventData)e);
		public static readonly EventFunction<ISelectHandler> selectHandler = (h, e) => h.OnSelect(e);
		public static readonly EventFunction<IDeselectHandler> deselectHandler = (h, e) => h.OnDeselect(e);

		// A component takes events when it is T and, if a Behaviour, active and enabled.
		static bool ShouldSend<T>(Component aComponent)
		{
			var lBehaviour = aComponent as Behaviour;
			return aComponent is T && (lBehaviour == null || (lBehaviour.enabled && lBehaviour.gameObject.activeInHierarchy));
		}

		// Sends the event to every handler on aTarget; an exception in one handler is logged and the others still run.
		public static bool Execute<T>(GameObject aTarget, BaseEventData aEventData, EventFunction<T> aFunctor) where T : IEventSystemHandler
		{
			if (aTarget == null)
				return false;
			var lHandled = false;
			foreach (var lComponent in aTarget.GetComponents<Component>())
			{
				if (!ShouldSend<T>(lComponent))
					continue;
				lHandled = true;
				try
				{
					aFunctor((T)(object)lComponent, aEventData);
				}
				catch (Exception lException)
				{
					Debug.LogException(lException);
				}
			}
			return lHandled;
		}

		// Sends the event to the first object from aRoot up its parents that handles it, and returns that object.
		public static GameObject ExecuteHierarchy<T>(GameObject aRoot, BaseEventData aEventData, EventFunction<T> aFunctor) where T : IEventSystemHandler
		{
			var lHandler = GetEventHandler<T>(aRoot);
			Execute(lHandler, aEventData, aFunctor);
			return lHandler;
		}

		public static bool CanHandleEvent<T>(GameObject aGameObject) where T : IEventSystemHandler
		{
			foreach (var lComponent in aGameObject.GetComponents<Component>())
				if (ShouldSend<T>(lComponent))
					return true;
			return false;
		}

		public static GameObject GetEventHandler<T>(GameObject aRoot) where T : IEventSystemHandler
		{
			for (var lTransform = aRoot == null ? null : aRoot.transform; lTransform != null; lTransform = lTransform.parent)
				if (CanHandleEvent<T>(lTransform.gameObject))
					return lTransform.gameObject;
			return null;
		}
	}
}
