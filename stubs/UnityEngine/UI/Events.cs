// Stand-in for the Unity engine's UnityEvent/UnityAction: runtime listeners and the Inspector's persistent calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// One call wired in the Inspector: a method of m_Target, with m_Argument (text, parsed to the method's
	// parameter type); without it, a method taking the event's own argument gets it.
	[Serializable]
	public class PersistentCall
	{
		public Object m_Target;
		public string m_MethodName;
		public string m_Argument;

		/// <summary>
		/// Every wired call runs in this stub, unlike Unity, whose persistent calls carry a call
		/// state and skip those set to Off.
		/// </summary>
		internal void Invoke(object[] aDynamicArgs)
		{
			if (m_Target == null || string.IsNullOrEmpty(m_MethodName))
				return;
			foreach (var lMethod in m_Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				var lParams = lMethod.GetParameters();
				if (lMethod.Name != m_MethodName || lParams.Length > 1)
					continue;
				object[] lArgs = null;
				if (lParams.Length == 1)
				{
					var lType = lParams[0].ParameterType;
					// The argument is text parsed to the parameter type in this stub, unlike
					// Unity, which stores typed argument values.
					if (m_Argument != null)
						lArgs = new[] { lType == typeof(string) ? m_Argument : lType.IsEnum ? Enum.Parse(lType, m_Argument) : Convert.ChangeType(m_Argument, lType, CultureInfo.InvariantCulture) };
					else if (aDynamicArgs.Length == 1 && (aDynamicArgs[0] == null || lType.IsInstanceOfType(aDynamicArgs[0])))
						lArgs = aDynamicArgs;
					else
						continue;
				}
				try
				{
					lMethod.Invoke(m_Target, lArgs);
				}
				catch (TargetInvocationException lException)
				{
					ExceptionDispatchInfo.Capture(lException.InnerException).Throw();
				}
				return;
			}
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		protected void InvokePersistent(params object[] aArgs)
		{
			if (m_PersistentCalls == null)
				return;
			foreach (var lCall in m_PersistentCalls.ToArray())
				lCall.Invoke(aArgs);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] private List<UnityAction> m_Calls;

		public void AddListener(UnityAction aCall) { (m_Calls ??= new List<UnityAction>()).Add(aCall); }
		public void RemoveListener(UnityAction aCall) { m_Calls?.Remove(aCall); }
		public void RemoveAllListeners() { m_Calls?.Clear(); }

		public void Invoke()
		{
			InvokePersistent();
			if (m_Calls != null)
				foreach (var lCall in m_Calls.ToArray())
					lCall();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] private List<UnityAction<T0>> m_Calls;

		public void AddListener(UnityAction<T0> aCall) { (m_Calls ??= new List<UnityAction<T0>>()).Add(aCall); }
		public void RemoveListener(UnityAction<T0> aCall) { m_Calls?.Remove(aCall); }

		public void Invoke(T0 aArg0)
		{
			InvokePersistent(aArg0);
			if (m_Calls != null)
				foreach (var lCall in m_Calls.ToArray())
					lCall(aArg0);
		}
	}
}
