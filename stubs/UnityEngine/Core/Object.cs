// Stand-in for the Unity engine's Object: null semantics of destroyed objects, Destroy, Instantiate and FindObjectOfType.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		/// <summary>
		/// Only this combined member is declared here; Unity's HideFlags also names None and each
		/// single flag.
		/// </summary>
		HideAndDontSave = 61
	}

	public class Object
	{
		static int s_NextID;

		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] string m_Name = "";
		[NonSerialized] readonly int m_InstanceID = ++s_NextID;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public HideFlags hideFlags { get; set; }

		static bool IsNull(Object aObject)
		{
			return (object)aObject == null || aObject.m_Destroyed;
		}

		public static bool operator ==(Object aX, Object aY)
		{
			bool xNull = IsNull(aX);
			bool yNull = IsNull(aY);
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(aX, aY);
		}

		public static bool operator !=(Object aX, Object aY)
		{
			return !(aX == aY);
		}

		public static implicit operator bool(Object aObject)
		{
			return !IsNull(aObject);
		}

		public override bool Equals(object aOther)
		{
			if (aOther != null && !(aOther is Object))
			{
				return false;
			}
			return this == (Object)aOther;
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object aObject)
		{
			Destroy(aObject, 0f);
		}

		public static void Destroy(Object aObject, float aDelay)
		{
			if (!IsNull(aObject))
			{
				EngineHost.QueueDestroy(aObject, aDelay);
			}
		}

		public static void DestroyImmediate(Object aObject)
		{
			if (!IsNull(aObject))
			{
				EngineHost.DestroyNow(aObject);
			}
		}

		public static void DontDestroyOnLoad(Object aObject)
		{
			GameObject go = aObject as GameObject ?? (aObject as Component)?.gameObject;
			if (go != null)
			{
				// A child object marks its root as kept here; Unity only keeps root objects and
				// warns when it is given a child.
				go.transform.root.gameObject.m_DontDestroy = true;
			}
		}

		public static Object Instantiate(Object aOriginal)
		{
			return Serializer.Clone(aOriginal, null, null);
		}

		public static Object Instantiate(Object aOriginal, Transform aParent)
		{
			return Serializer.Clone(aOriginal, aParent, null);
		}

		public static Object Instantiate(Object aOriginal, Vector3 aPosition, Quaternion aRotation)
		{
			return Serializer.Clone(aOriginal, null, t => { t.position = aPosition; t.rotation = aRotation; });
		}

		public static T Instantiate<T>(T aOriginal) where T : Object
		{
			return (T)Instantiate((Object)aOriginal);
		}

		public static T Instantiate<T>(T aOriginal, Transform aParent) where T : Object
		{
			return (T)Instantiate((Object)aOriginal, aParent);
		}

		public static Object FindObjectOfType(Type aType)
		{
			return FindObjectsOfType(aType).FirstOrDefault();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type aType)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.s_SceneObjects)
			{
				if (!go.m_Destroyed && go.activeInHierarchy)
				{
					if (aType.IsInstanceOfType(go))
					{
						found.Add(go);
					}
					found.AddRange(go.m_Components.Where(c => aType.IsInstanceOfType(c)));
				}
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}
	}
}
