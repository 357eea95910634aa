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
			GameObject target = FindPointerTarget(aName, true);
			if (target == null)
			{
				return false;
			}
			EventSystem.Host_Queue(target, new List<Vector2> { ScreenPoint(target) });
			return true;
		}

		// Queues pointer down at aFrom, drag steps to aTo (one a frame), end drag and up on the active object named aName.
		public static bool Drag(string aName, Vector2 aFrom, Vector2 aTo)
		{
			GameObject target = FindPointerTarget(aName, false);
			if (target == null)
			{
				return false;
			}
			List<Vector2> path = new List<Vector2> { aFrom };
			for (int i = 1; i <= DRAG_STEPS; i++)
			{
				path.Add(Vector2.Lerp(aFrom, aTo, (float)i / DRAG_STEPS));
			}
			EventSystem.Host_Queue(target, path);
			return true;
		}

		static Vector2 ScreenPoint(GameObject aTarget)
		{
			Vector3 position = aTarget.transform.position;
			return new Vector2(position.x, position.y);
		}

		// Of the active objects named aName that a pointer can reach and that handle a click (or a drag),
		// the one drawn last: latest in hierarchy order.
		static GameObject FindPointerTarget(string aName, bool aClick)
		{
			GameObject best = null;
			List<int> bestOrder = null;
			foreach (Transform transform in Object.FindObjectsOfType<Transform>())
			{
				GameObject go = transform.gameObject;
				if (!IsNamed(transform, aName) || !go.activeInHierarchy || !CanReach(go, aClick))
				{
					continue;
				}
				List<int> order = RenderOrder(transform);
				if (best == null || Compare(order, bestOrder) > 0)
				{
					best = go;
					bestOrder = order;
				}
			}
			return best;
		}

		// aName is the object's name, or the end of its path ("Panel/Button") where several share a name.
		static bool IsNamed(Transform aTransform, string aName)
		{
			string[] names = aName.Split('/');
			for (int i = names.Length - 1; i >= 0; i--, aTransform = aTransform.parent)
			{
				if (aTransform == null || aTransform.name != names[i])
				{
					return false;
				}
			}
			return true;
		}

		// Every canvas above is enabled, the nearest raycaster (if any) is enabled, every canvas group above
		// allows interaction, a handler exists, and a selectable handling it is interactable.
		static bool CanReach(GameObject aObject, bool aClick)
		{
			foreach (Canvas canvas in aObject.GetComponentsInParent<Canvas>())
			{
				if (!canvas.enabled)
				{
					return false;
				}
			}
			BaseRaycaster raycaster = aObject.GetComponentInParent<BaseRaycaster>();
			if (raycaster != null && !raycaster.enabled)
			{
				return false;
			}
			if (!CanvasGroup.Host_Allows(aObject.transform))
			{
				return false;
			}
			GameObject handler = aClick ? ExecuteEvents.GetEventHandler<IPointerClickHandler>(aObject) ?? ExecuteEvents.GetEventHandler<IPointerDownHandler>(aObject)
				: ExecuteEvents.GetEventHandler<IDragHandler>(aObject);
			if (handler == null)
			{
				return false;
			}
			Selectable selectable = handler.GetComponent<Selectable>();
			return selectable == null || selectable.IsInteractable();
		}

		static List<int> RenderOrder(Transform aTransform)
		{
			List<int> order = new List<int>();
			for (Transform transform = aTransform; transform != null; transform = transform.parent)
			{
				order.Insert(0, transform.GetSiblingIndex());
			}
			return order;
		}

		static int Compare(List<int> aLeft, List<int> aRight)
		{
			for (int i = 0; i < aLeft.Count && i < aRight.Count; i++)
			{
				if (aLeft[i] != aRight[i])
				{
					return aLeft[i].CompareTo(aRight[i]);
				}
			}
			return aLeft.Count.CompareTo(aRight.Count);
		}
	}
}
