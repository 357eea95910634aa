// Stand-in for the Unity engine's GameObject: components, activation, tags, Find and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_InScene;
		internal bool m_DontDestroy;

		public GameObject(string aName) : this(aName, true)
		{
		}

		public GameObject(string aName, params Type[] aComponents) : this(aName, true)
		{
			foreach (Type type in aComponents)
			{
				AddComponent(type);
			}
		}

		internal GameObject(string aName, bool aInScene)
		{
			name = aName;
			m_InScene = aInScene;
			if (aInScene)
			{
				EngineHost.s_SceneObjects.Add(this);
			}
			m_Transform = (Transform)EngineHost.CreateComponent(this, typeof(Transform));
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Any string is accepted and kept as the tag here, and CompareTag just compares strings;
		/// Unity throws when a tag that is not defined in its tag list is assigned, and reports an
		/// error when one is compared.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		/// <summary>
		/// Any integer is stored as the layer here; Unity only accepts layers 0 to 31 and reports
		/// an error for others.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = m_Transform.parent;
				return m_ActiveSelf && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public bool CompareTag(string aTag)
		{
			return tag == aTag;
		}

		public void SetActive(bool aValue)
		{
			if (aValue == m_ActiveSelf)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			m_ActiveSelf = aValue;
			if (m_InScene && wasActive != activeInHierarchy)
			{
				if (aValue)
				{
					EngineHost.Activate(this);
				}
				else
				{
					EngineHost.Deactivate(this);
				}
			}
		}

		public Component AddComponent(Type aType)
		{
			Component component = EngineHost.CreateComponent(this, aType);
			if (m_InScene && activeInHierarchy)
			{
				EngineHost.Wake(component as MonoBehaviour);
			}
			return component;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type aType)
		{
			return m_Components.FirstOrDefault(c => aType.IsInstanceOfType(c));
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>()
		{
			return m_Components.OfType<T>().ToArray();
		}

		public Component GetComponentInChildren(Type aType, bool aIncludeInactive = false)
		{
			return GetComponentsInChildren(aType, aIncludeInactive).FirstOrDefault();
		}

		public T GetComponentInChildren<T>(bool aIncludeInactive = false)
		{
			return (T)(object)GetComponentInChildren(typeof(T), aIncludeInactive);
		}

		public Component[] GetComponentsInChildren(Type aType, bool aIncludeInactive = false)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(aType, aIncludeInactive, found);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool aIncludeInactive = false)
		{
			return GetComponentsInChildren(typeof(T), aIncludeInactive).Cast<T>().ToArray();
		}

		public void GetComponentsInChildren<T>(bool aIncludeInactive, List<T> aResults)
		{
			aResults.Clear();
			aResults.AddRange(GetComponentsInChildren<T>(aIncludeInactive));
		}

		void CollectInChildren(Type aType, bool aIncludeInactive, List<Component> aFound)
		{
			if (!aIncludeInactive && !activeInHierarchy)
			{
				return;
			}
			aFound.AddRange(m_Components.Where(c => aType.IsInstanceOfType(c)));
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				child.gameObject.CollectInChildren(aType, aIncludeInactive, aFound);
			}
		}

		public Component GetComponentInParent(Type aType)
		{
			return GetComponentsInParent(aType).FirstOrDefault();
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public Component[] GetComponentsInParent(Type aType, bool aIncludeInactive = false)
		{
			List<Component> found = new List<Component>();
			for (Transform t = m_Transform; t != null; t = t.parent)
			{
				if (aIncludeInactive || t.gameObject.activeInHierarchy)
				{
					found.AddRange(t.gameObject.m_Components.Where(c => aType.IsInstanceOfType(c)));
				}
			}
			return found.ToArray();
		}

		public T[] GetComponentsInParent<T>(bool aIncludeInactive = false)
		{
			return GetComponentsInParent(typeof(T), aIncludeInactive).Cast<T>().ToArray();
		}

		public void SendMessage(string aMethodName, object aValue = null, SendMessageOptions aOptions = SendMessageOptions.RequireReceiver)
		{
			if (!Deliver(aMethodName, aValue) && aOptions == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + aMethodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string aMethodName, object aValue = null, SendMessageOptions aOptions = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Transform t in m_Transform.SelfAndDescendants())
			{
				received |= t.gameObject.Deliver(aMethodName, aValue);
			}
			if (!received && aOptions == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + aMethodName + " has no receiver!");
			}
		}

		bool Deliver(string aMethodName, object aValue)
		{
			if (m_Destroyed || !activeInHierarchy)
			{
				return false;
			}
			bool received = false;
			foreach (MonoBehaviour behaviour in m_Components.OfType<MonoBehaviour>().ToArray())
			{
				MethodInfo method = EngineHost.FindMessage(behaviour.GetType(), aMethodName);
				if (method != null)
				{
					received = true;
					EngineHost.Call(behaviour, method, aValue);
				}
			}
			return received;
		}

		public static GameObject Find(string aName)
		{
			if (aName.Contains('/'))
			{
				string[] parts = aName.TrimStart('/').Split('/', 2);
				foreach (GameObject root in EngineHost.s_SceneObjects.ToArray())
				{
					if (root.name == parts[0] && root.m_Transform.parent == null && root.activeInHierarchy)
					{
						Transform found = parts.Length > 1 ? root.m_Transform.Find(parts[1]) : root.m_Transform;
						if (found != null && found.gameObject.activeInHierarchy)
						{
							return found.gameObject;
						}
					}
				}
				return null;
			}
			return EngineHost.s_SceneObjects.FirstOrDefault(go => !go.m_Destroyed && go.name == aName && go.activeInHierarchy);
		}
	}
}
