// Stand-in for the Unity engine's EventSystem: selection, and pointer gestures sent by the host (EngineHost.Click/Drag) delivered as the input module would.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		// Unity's default drag threshold, in pixels.
		const float DRAG_THRESHOLD = 10f;

		static EventSystem s_Current;
		static readonly List<Gesture> s_Gestures = new List<Gesture>();

		[System.NonSerialized] GameObject m_CurrentSelected;
		[System.NonSerialized] bool m_SelectionGuard;

		// The scene's event system; none is written in a scene here, so one is made when first asked for.
		public static EventSystem current
		{
			get
			{
				if (s_Current == null)
				{
					var lObject = new GameObject("EventSystem");
					DontDestroyOnLoad(lObject);
					s_Current = lObject.AddComponent<EventSystem>();
				}
				return s_Current;
			}
			set { s_Current = value; }
		}

		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

		protected override void OnEnable()
		{
			base.OnEnable();
			s_Current = this;
		}

		public void SetSelectedGameObject(GameObject aSelected)
		{
			SetSelectedGameObject(aSelected, new BaseEventData(this));
		}

		public void SetSelectedGameObject(GameObject aSelected, BaseEventData aPointer)
		{
			if (m_SelectionGuard)
			{
				Debug.LogError("Attempting to select " + aSelected + " while already selecting an object.");
				return;
			}
			m_SelectionGuard = true;
			if (aSelected != m_CurrentSelected)
			{
				ExecuteEvents.Execute(m_CurrentSelected, aPointer, ExecuteEvents.deselectHandler);
				m_CurrentSelected = aSelected;
				ExecuteEvents.Execute(m_CurrentSelected, aPointer, ExecuteEvents.selectHandler);
			}
			m_SelectionGuard = false;
		}

		// A pointer gesture from the host: pressed on m_Target at m_Path[0], moved through the rest of
		// m_Path one point a frame, released at the last point (a click: one point, all in one frame).
		class Gesture
		{
			public GameObject m_Target;
			public List<Vector2> m_Path;
			public int m_Step;
			public PointerEventData m_Data;
		}

		internal static void Host_Queue(GameObject aTarget, List<Vector2> aPath)
		{
			s_Gestures.Add(new Gesture { m_Target = aTarget, m_Path = aPath });
		}

		// Once a frame before Update: rebuilds dirty graphics and runs colour fades (the canvas update of the
		// frame before), then delivers the next step of the oldest host gesture. A press the host makes with
		// Input (a tap) on no UI object clears the selection, as the input module does.
		internal static void Host_ProcessEvents()
		{
			Graphic.Host_Update();
			if (s_Gestures.Count == 0)
			{
				if (Input.GetMouseButtonDown(0) && s_Current != null)
					s_Current.SetSelectedGameObject(null);
				return;
			}
			var lGesture = s_Gestures[0];
			var lSystem = current;
			var lData = lGesture.m_Data;
			var lPosition = lGesture.m_Path[lGesture.m_Step];
			if (lData == null)
			{
				lData = lGesture.m_Data = lSystem.Press(lGesture.m_Target, lPosition);
				if (lData == null)
				{
					s_Gestures.RemoveAt(0);
					return;
				}
			}
			else
				Move(lData, lPosition);
			if (++lGesture.m_Step < lGesture.m_Path.Count)
				return;
			s_Gestures.RemoveAt(0);
			lSystem.Release(lData, lGesture.m_Target);
		}

		PointerEventData Press(GameObject aTarget, Vector2 aPosition)
		{
			if (aTarget == null || !aTarget.activeInHierarchy)
				return null;
			var lData = new PointerEventData(this)
			{
				position = aPosition,
				pressPosition = aPosition,
				eligibleForClick = true,
				useDragThreshold = true,
			};
			// Touch input: the pointer enters the pressed object and its parents as it goes down.
			for (var lTransform = aTarget.transform; lTransform != null; lTransform = lTransform.parent)
				ExecuteEvents.Execute(lTransform.gameObject, lData, ExecuteEvents.pointerEnterHandler);
			if (ExecuteEvents.GetEventHandler<ISelectHandler>(aTarget) != m_CurrentSelected)
				SetSelectedGameObject(null, lData);
			var lPressed = ExecuteEvents.ExecuteHierarchy(aTarget, lData, ExecuteEvents.pointerDownHandler);
			lData.pointerPress = lPressed != null ? lPressed : ExecuteEvents.GetEventHandler<IPointerClickHandler>(aTarget);
			lData.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(aTarget);
			if (lData.pointerDrag != null)
				ExecuteEvents.Execute(lData.pointerDrag, lData, ExecuteEvents.initializePotentialDrag);
			return lData;
		}

		static void Move(PointerEventData aData, Vector2 aPosition)
		{
			aData.delta = aPosition - aData.position;
			aData.position = aPosition;
			if (aData.pointerDrag == null || aData.delta == Vector2.zero)
				return;
			if (!aData.dragging && (!aData.useDragThreshold || (aData.pressPosition - aPosition).sqrMagnitude >= DRAG_THRESHOLD * DRAG_THRESHOLD))
			{
				ExecuteEvents.Execute(aData.pointerDrag, aData, ExecuteEvents.beginDragHandler);
				aData.dragging = true;
			}
			if (!aData.dragging)
				return;
			// Once dragging, the press is cancelled: no click follows.
			if (aData.pointerPress != aData.pointerDrag)
			{
				ExecuteEvents.Execute(aData.pointerPress, aData, ExecuteEvents.pointerUpHandler);
				aData.eligibleForClick = false;
				aData.pointerPress = null;
			}
			ExecuteEvents.Execute(aData.pointerDrag, aData, ExecuteEvents.dragHandler);
		}

		void Release(PointerEventData aData, GameObject aTarget)
		{
			ExecuteEvents.Execute(aData.pointerPress, aData, ExecuteEvents.pointerUpHandler);
			if (aData.pointerPress != null && aData.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(aTarget) && aData.eligibleForClick)
				ExecuteEvents.Execute(aData.pointerPress, aData, ExecuteEvents.pointerClickHandler);
			aData.eligibleForClick = false;
			aData.pointerPress = null;
			if (aData.pointerDrag != null && aData.dragging)
				ExecuteEvents.Execute(aData.pointerDrag, aData, ExecuteEvents.endDragHandler);
			aData.dragging = false;
			aData.pointerDrag = null;
			for (var lTransform = aTarget == null ? null : aTarget.transform; lTransform != null; lTransform = lTransform.parent)
				ExecuteEvents.Execute(lTransform.gameObject, aData, ExecuteEvents.pointerExitHandler);
		}
	}
}
