// Stand-in for the Unity engine's Transform: hierarchy and local/world positions, rotations and scales (no rendering).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component
	{
		[SerializeField] internal Vector3 m_LocalPosition = Vector3.zero;
		[SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] internal Vector3 m_LocalScale = Vector3.one;
		[System.NonSerialized] internal Transform m_Parent;
		[System.NonSerialized] internal List<Transform> m_Children = new List<Transform>();

		public Transform parent
		{
			get { return m_Parent; }
			// Unity also logs a warning when this is set on a RectTransform, suggesting SetParent
			// with worldPositionStays false; nothing is logged here.
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return m_Parent == null ? this : m_Parent.root; }
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public Transform GetChild(int aIndex)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException here, where
			// Unity throws a UnityException saying the child is out of bounds.
			return m_Children[aIndex];
		}

		public void SetParent(Transform aParent)
		{
			SetParent(aParent, true);
		}

		public void SetParent(Transform aParent, bool aWorldPositionStays)
		{
			Vector3 position = this.position;
			Quaternion rotation = this.rotation;
			Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = aParent;
			if (aParent != null)
			{
				aParent.m_Children.Add(this);
			}
			if (aWorldPositionStays)
			{
				this.position = position;
				this.rotation = rotation;
				Vector3 parentScale = aParent == null ? Vector3.one : aParent.lossyScale;
				m_LocalScale = new Vector3(Divide(scale.x, parentScale.x), Divide(scale.y, parentScale.y), Divide(scale.z, parentScale.z));
			}
			if (gameObject.m_InScene && wasActive != gameObject.activeInHierarchy)
			{
				if (wasActive)
				{
					EngineHost.Deactivate(gameObject);
				}
				else
				{
					EngineHost.Activate(gameObject);
				}
			}
		}

		internal void MoveTo(Transform aOther)
		{
			aOther.m_Parent = m_Parent;
			if (m_Parent != null)
			{
				m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = aOther;
			}
			aOther.m_Children = m_Children;
			foreach (Transform child in m_Children)
			{
				child.m_Parent = aOther;
			}
			aOther.m_LocalRotation = m_LocalRotation;
			aOther.m_LocalScale = m_LocalScale;
			aOther.localPosition = localPosition;
			m_Children = new List<Transform>();
			m_Parent = null;
		}

		internal IEnumerable<Transform> SelfAndDescendants()
		{
			yield return this;
			foreach (Transform child in m_Children.ToArray())
			{
				foreach (Transform t in child.SelfAndDescendants())
				{
					yield return t;
				}
			}
		}

		public Transform Find(string aPath)
		{
			Transform current = this;
			foreach (string part in aPath.Split('/'))
			{
				current = current.m_Children.FirstOrDefault(c => c.name == part);
				if (current == null)
				{
					return null;
				}
			}
			return current;
		}

		public Transform FindChild(string aPath)
		{
			return Find(aPath);
		}

		public int GetSiblingIndex()
		{
			// A transform without a parent always gets 0 here; in Unity a root object gets its
			// place among the scene's root objects.
			return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this);
		}

		public virtual Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Vector3 TransformPoint(Vector3 aPoint)
		{
			Vector3 point = localPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, aPoint);
			return m_Parent == null ? point : m_Parent.TransformPoint(point);
		}

		public Vector3 InverseTransformPoint(Vector3 aPoint)
		{
			Vector3 point = Quaternion.Inverse(m_LocalRotation) * ((m_Parent == null ? aPoint : m_Parent.InverseTransformPoint(aPoint)) - localPosition);
			return new Vector3(Divide(point.x, m_LocalScale.x), Divide(point.y, m_LocalScale.y), Divide(point.z, m_LocalScale.z));
		}

		public Vector3 TransformDirection(Vector3 aDirection)
		{
			return rotation * aDirection;
		}

		public void Translate(float aX, float aY, float aZ, Transform aRelativeTo)
		{
			Vector3 translation = new Vector3(aX, aY, aZ);
			position += aRelativeTo != null ? aRelativeTo.TransformDirection(translation) : translation;
		}

		public void Rotate(float aX, float aY, float aZ, Space aRelativeTo = Space.Self)
		{
			Turn(Quaternion.Euler(aX, aY, aZ), aRelativeTo);
		}

		public void Rotate(Vector3 aAxis, float aAngle, Space aRelativeTo = Space.Self)
		{
			Turn(Quaternion.AngleAxis(aAngle, aAxis), aRelativeTo);
		}

		void Turn(Quaternion aTurn, Space aRelativeTo)
		{
			if (aRelativeTo == Space.Self)
			{
				m_LocalRotation = m_LocalRotation * aTurn;
			}
			else
			{
				rotation = aTurn * rotation;
			}
		}

		static float Divide(float aValue, float aBy)
		{
			return aBy == 0f ? 0f : aValue / aBy;
		}
	}

	public sealed class RectTransform : Transform
	{
		[SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 m_AnchoredPosition = Vector2.zero;
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);
		[SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition
		{
			get { return m_AnchoredPosition; }
			set { m_AnchoredPosition = value; }
		}

		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set { m_SizeDelta = value; }
		}

		Rect ParentRect()
		{
			RectTransform parentRect = m_Parent as RectTransform;
			return parentRect != null ? parentRect.rect : new Rect(0f, 0f, 0f, 0f);
		}

		public Rect rect
		{
			get
			{
				Vector2 size;
				// A root canvas always takes the screen's pixel size here; in Unity its render
				// mode and scale factor also set its size.
				if (IsRootCanvas)
				{
					size = new Vector2(Screen.width, Screen.height);
				}
				else
				{
					Rect parentRect = ParentRect();
					size = new Vector2(m_SizeDelta.x + parentRect.width * (m_AnchorMax.x - m_AnchorMin.x), m_SizeDelta.y + parentRect.height * (m_AnchorMax.y - m_AnchorMin.y));
				}
				return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
			}
		}

		Vector2 AnchorReference()
		{
			Rect parentRect = ParentRect();
			return new Vector2(parentRect.x + parentRect.width * Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x), parentRect.y + parentRect.height * Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
		}

		bool IsRootCanvas
		{
			get { return !(m_Parent is RectTransform) && GetComponent(typeof(Canvas)) != null; }
		}

		public override Vector3 localPosition
		{
			get
			{
				if (IsRootCanvas)
				{
					return new Vector3(Screen.width * m_Pivot.x, Screen.height * m_Pivot.y, 0f);
				}
				Vector2 reference = AnchorReference();
				return new Vector3(reference.x + m_AnchoredPosition.x, reference.y + m_AnchoredPosition.y, m_LocalPosition.z);
			}
			set
			{
				Vector2 reference = AnchorReference();
				m_AnchoredPosition = new Vector2(value.x - reference.x, value.y - reference.y);
				m_LocalPosition = new Vector3(0f, 0f, value.z);
			}
		}

		public void GetLocalCorners(Vector3[] aCorners)
		{
			Rect r = rect;
			aCorners[0] = new Vector3(r.xMin, r.yMin, 0f);
			aCorners[1] = new Vector3(r.xMin, r.yMax, 0f);
			aCorners[2] = new Vector3(r.xMax, r.yMax, 0f);
			aCorners[3] = new Vector3(r.xMax, r.yMin, 0f);
		}

		public void GetWorldCorners(Vector3[] aCorners)
		{
			GetLocalCorners(aCorners);
			for (int i = 0; i < 4; i++)
			{
				aCorners[i] = TransformPoint(aCorners[i]);
			}
		}
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToWorldPointInRectangle(RectTransform aRect, Vector2 aScreenPoint, Camera aCamera, out Vector3 aWorldPoint)
		{
			Ray ray = aCamera != null ? aCamera.ScreenPointToRay(aScreenPoint) : new Ray(new Vector3(aScreenPoint.x, aScreenPoint.y, 0f), Vector3.forward);
			Vector3 normal = aRect.rotation * Vector3.forward;
			float facing = Vector3.Dot(ray.direction, normal);
			float distance = facing == 0f ? -1f : Vector3.Dot(aRect.position - ray.origin, normal) / facing;
			aWorldPoint = ray.origin + ray.direction * distance;
			return facing != 0f && (aCamera == null || distance >= 0f);
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform aRect, Vector2 aScreenPoint, Camera aCamera, out Vector2 aLocalPoint)
		{
			Vector3 world;
			bool hit = ScreenPointToWorldPointInRectangle(aRect, aScreenPoint, aCamera, out world);
			aLocalPoint = hit ? (Vector2)aRect.InverseTransformPoint(world) : Vector2.zero;
			return hit;
		}

		public static bool RectangleContainsScreenPoint(RectTransform aRect, Vector2 aScreenPoint, Camera aCamera)
		{
			Vector2 local;
			return ScreenPointToLocalPointInRectangle(aRect, aScreenPoint, aCamera, out local) && aRect.rect.Contains(local);
		}
	}
}
