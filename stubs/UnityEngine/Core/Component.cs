// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: lookups, enabled state and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Component forwards its name, tag and lookups to its GameObject. Behaviour sends OnEnable or
	/// OnDisable through EngineHost only once the script has woken and its object is active in the
	/// hierarchy. MonoBehaviour starts and stops coroutines through EngineHost.
	/// </summary>
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.m_Transform; }
		}

		public override string name
		{
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public bool CompareTag(string aTag)
		{
			return m_GameObject.CompareTag(aTag);
		}

		public Component GetComponent(Type aType)
		{
			return m_GameObject.GetComponent(aType);
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return m_GameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool aIncludeInactive = false)
		{
			return m_GameObject.GetComponentInChildren<T>(aIncludeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool aIncludeInactive = false)
		{
			return m_GameObject.GetComponentsInChildren<T>(aIncludeInactive);
		}

		public void GetComponentsInChildren<T>(bool aIncludeInactive, List<T> aResults)
		{
			m_GameObject.GetComponentsInChildren(aIncludeInactive, aResults);
		}

		public T GetComponentInParent<T>()
		{
			return m_GameObject.GetComponentInParent<T>();
		}

		public void BroadcastMessage(string aMethodName, object aValue = null, SendMessageOptions aOptions = SendMessageOptions.RequireReceiver)
		{
			m_GameObject.BroadcastMessage(aMethodName, aValue, aOptions);
		}

		public void BroadcastMessage(string aMethodName, SendMessageOptions aOptions)
		{
			m_GameObject.BroadcastMessage(aMethodName, null, aOptions);
		}
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (value == m_Enabled)
				{
					return;
				}
				m_Enabled = value;
				MonoBehaviour behaviour = this as MonoBehaviour;
				if (behaviour != null && behaviour.m_Awoken && !m_Destroyed && gameObject.activeInHierarchy)
				{
					EngineHost.SetEnabledState(behaviour, value);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_EnableCalled;
		[NonSerialized] internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator aRoutine)
		{
			return EngineHost.StartCoroutine(this, aRoutine);
		}

		public Coroutine StartCoroutine(string aMethodName, object aValue = null)
		{
			System.Reflection.MethodInfo method = EngineHost.FindMessage(GetType(), aMethodName);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + aMethodName + "' couldn't be started!");
				return null;
			}
			return EngineHost.StartCoroutine(this, (IEnumerator)method.Invoke(this, method.GetParameters().Length == 1 ? new[] { aValue } : null));
		}

		public void StopAllCoroutines()
		{
			EngineHost.StopCoroutines(this);
		}
	}
}
