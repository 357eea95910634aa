// Stand-in host API (UI part): the host's pointer clicks and drags on named UI objects, delivered by EventSystem.Host_ProcessEvents next frame.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		// Frames a host drag takes between press and release.
		const int DRAG_STEPS = 4;

		// Queues pointer down, up and click on the active object named aName (a name or the end of a path); false when no such object can take it.
		public static bool Click(string aName)
		{
			var lTarget = FindPointerTarget(aName, true);
			if (lTarget == null)
				return false;
			EventSystem.Host_Queue(lTarget, new List<Vector2> { ScreenPoint(lTarget) });
			return true;
		}

		// Queues pointer down at aFrom, drag steps to aTo (one a frame), end drag and up on the active object named aName.
		public static bool Drag(string aName, Vector2 aFrom, Vector2 aTo)
		{
			var lTarget = FindPointerTarget(aName, false);
			if (lTarget == null)
				return false;
			var lPath = new List<Vector2> { aFrom };
			for (var i = 1; i <= DRAG_STEPS; i++)
				lPath.Add(Vector2.Lerp(aFrom, aTo, (float)i / DRAG_STEPS));
			EventSystem.Host_Queue(lTarget, lPath);
			return true;
		}

		static Vector2 ScreenPoint(GameObject aTarget)
		{
			var lPosition = aTarget.transform.position;
			return new Vector2(lPosition.x, lPosition.y);
		}

		// Of the active objects named aName that a pointer can reach and that handle a click (or a drag),
		// the one drawn last: latest in hierarchy order.
		static GameObject FindPointerTarget(string aName, bool aClick)
		{
			GameObject lBest = null;
			List<int> lBestOrder = null;
			foreach (var lTransform in Object.FindObjectsOfType<Transform>())
			{
				var lObject = lTransform.gameObject;
				if (!IsNamed(lTransform, aName) || !lObject.activeInHierarchy || !CanReach(lObject, aClick))
					continue;
				var lOrder = RenderOrder(lTransform);
				if (lBest == null || Compare(lOrder, lBestOrder) > 0)
				{
					lBest = lObject;
					lBestOrder = lOrder;
				}
			}
			return lBest;
		}

		// aName is the object's name, or the end of its path ("Panel/Button") where several share a name.
		static bool IsNamed(Transform aTransform, string aName)
		{
			var lNames = aName.Split('/');
			for (var i = lNames.Length - 1; i >= 0; i--, aTransform = aTransform.parent)
				if (aTransform == null || aTransform.name != lNames[i])
					return false;
			return true;
		}

		// Every canvas above is enabled, the nearest raycaster (if any) is enabled, every canvas group above
		// allows interaction, a handler exists, and a selectable handling it is interactable.
		static bool CanReach(GameObject aObject, bool aClick)
		{
			foreach (var lCanvas in aObject.GetComponentsInParent<Canvas>())
				if (!lCanvas.enabled)
					return false;
			var lRaycaster = aObject.GetComponentInParent<BaseRaycaster>();
			if (lRaycaster != null && !lRaycaster.enabled)
				return false;
			if (!CanvasGroup.Host_Allows(aObject.transform))
				return false;
			var lHandler = aClick ? ExecuteEvents.GetEventHandler<IPointerClickHandler>(aObject) ?? ExecuteEvents.GetEventHandler<IPointerDownHandler>(aObject)
				: ExecuteEvents.GetEventHandler<IDragHandler>(aObject);
			if (lHandler == null)
				return false;
			var lSelectable = lHandler.GetComponent<Selectable>();
			return lSelectable == null || lSelectable.IsInteractable();
		}

		static List<int> RenderOrder(Transform aTransform)
		{
			var lOrder = new List<int>();
			for (var lTransform = aTransform; lTransform != null; lTransform = lTransform.parent)
				lOrder.Insert(0, lTransform.GetSiblingIndex());
			return lOrder;
		}

		static int Compare(List<int> aLeft, List<int> aRight)
		{
			for (var i = 0; i < aLeft.Count && i < aRight.Count; i++)
				if (aLeft[i] != aRight[i])
					return aLeft[i].CompareTo(aRight[i]);
			return aLeft.Count.CompareTo(aRight.Count);
		}
	}
}
