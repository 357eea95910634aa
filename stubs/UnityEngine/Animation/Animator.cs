// Stand-in for the Unity engine's Animator: parameters, and the controller asset's state machine stepped once a frame (events, behaviours, what a state sets on entering, transitions); no poses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using State = UnityEngine.RuntimeAnimatorController.State;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal int m_FullPath;
		internal int m_Name;
		internal int m_Tag;
		internal float m_NormalizedTime;

		public bool IsName(string name) { var lHash = Animator.StringToHash(name); return lHash == m_FullPath || lHash == m_Name; }
		public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }
		public float normalizedTime { get { return m_NormalizedTime; } }
	}

	public sealed class AnimationEvent
	{
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
		public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
	}

	// Layer 0 only. A transition switches at once; IsInTransition is true from then until the next
	// animator step, with GetCurrentAnimatorStateInfo still on the state left and GetNextAnimatorStateInfo on the new one.
	// An animator that missed a step (inactive or disabled) starts again from the default state and parameters, as on re-enable.
	public class Animator : Behaviour
	{
		static readonly uint[] s_Crc = BuildCrcTable();

		[SerializeField] private RuntimeAnimatorController m_Controller;

		[NonSerialized] private Dictionary<int, float> m_Values;
		[NonSerialized] private HashSet<int> m_Triggers;
		[NonSerialized] private State m_State;
		[NonSerialized] private float m_Time;
		[NonSerialized] private float m_EventsFrom;
		[NonSerialized] private bool m_EnterPending;
		[NonSerialized] private bool m_InTransition;
		[NonSerialized] private AnimatorStateInfo m_LeftInfo;
		[NonSerialized] private State m_PlayState;
		[NonSerialized] private float m_PlayTime;
		[NonSerialized] private int m_LastFrame;
		[NonSerialized] private bool m_Bound;

		public float speed { get; set; } = 1f;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set { m_Controller = value; m_Bound = false; }
		}

		public bool isInitialized { get { return m_Controller != null && m_Bound && enabled && gameObject.activeInHierarchy; } }

		// Unity's hash of a name: its CRC-32.
		public static int StringToHash(string aName)
		{
			var lCrc = 0xFFFFFFFFu;
			foreach (var lByte in System.Text.Encoding.UTF8.GetBytes(aName))
				lCrc = s_Crc[(lCrc ^ lByte) & 0xFF] ^ (lCrc >> 8);
			return (int)~lCrc;
		}

		static uint[] BuildCrcTable()
		{
			var lTable = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				var lValue = i;
				for (var j = 0; j < 8; j++)
					lValue = (lValue & 1) != 0 ? 0xEDB88320u ^ (lValue >> 1) : lValue >> 1;
				lTable[i] = lValue;
			}
			return lTable;
		}

		Dictionary<int, float> Values { get { Sync(); return m_Values ??= new Dictionary<int, float>(); } }
		HashSet<int> Triggers { get { Sync(); return m_Triggers ??= new HashSet<int>(); } }

		public void SetFloat(string aName, float aValue) { SetFloat(StringToHash(aName), aValue); }
		/// <summary>
		/// Any id is stored, even one the controller does not declare, and no warning is logged;
		/// Unity logs that the parameter does not exist. Floats, ints and bools share one table, so
		/// a value set through one type reads back through another, such as a bool read with
		/// GetFloat giving 0 or 1.
		/// </summary>
		public void SetFloat(int aId, float aValue) { Values[aId] = aValue; }
		public float GetFloat(int aId) { float lValue; return Values.TryGetValue(aId, out lValue) ? lValue : 0f; }
		public void SetInteger(string aName, int aValue) { SetInteger(StringToHash(aName), aValue); }
		public void SetInteger(int aId, int aValue) { Values[aId] = aValue; }
		public int GetInteger(int aId) { return (int)GetFloat(aId); }
		public void SetBool(string aName, bool aValue) { SetBool(StringToHash(aName), aValue); }
		public void SetBool(int aId, bool aValue) { Values[aId] = aValue ? 1f : 0f; }
		public bool GetBool(string aName) { return GetBool(StringToHash(aName)); }
		public bool GetBool(int aId) { return GetFloat(aId) != 0f; }
		public void SetTrigger(string aName) { SetTrigger(StringToHash(aName)); }
		public void SetTrigger(int aId) { Triggers.Add(aId); }
		public void ResetTrigger(string aName) { ResetTrigger(StringToHash(aName)); }
		public void ResetTrigger(int aId) { Triggers.Remove(aId); }

		public bool IsInTransition(int aLayerIndex) { Sync(); return m_InTransition; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int aLayerIndex)
		{
			Sync();
			return m_InTransition ? m_LeftInfo : Info(m_State, m_Time);
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int aLayerIndex)
		{
			Sync();
			return m_InTransition ? Info(m_State, m_Time) : default(AnimatorStateInfo);
		}

		// Switches to the named state (at aNormalizedTime, 0 when not given) at the next animator step.
		public void Play(string aStateName, int aLayer = -1, float aNormalizedTime = float.NegativeInfinity)
		{
			Sync();
			var lState = m_Controller != null ? m_Controller.FindState(aStateName) : null;
			if (lState == null)
			{
				Debug.LogWarning("Animator.Play: state " + aStateName + " could not be found.");
				return;
			}
			m_PlayState = lState;
			m_PlayTime = float.IsNegativeInfinity(aNormalizedTime) ? 0f : aNormalizedTime;
		}

		// Playback of a recording is not kept: there is none to stop.
		public void StopPlayback() { }

		static AnimatorStateInfo Info(State aState, float aTime)
		{
			if (aState == null)
				return default(AnimatorStateInfo);
			return new AnimatorStateInfo
			{
				m_FullPath = StringToHash("Base Layer." + aState.name),
				m_Name = StringToHash(aState.name),
				m_Tag = StringToHash(aState.tag ?? string.Empty),
				m_NormalizedTime = aTime,
			};
		}

		// At first, and after a missed step, back to the controller's defaults: parameters, default state (entered at the next step).
		void Sync()
		{
			if (m_Controller == null || (m_Bound && m_LastFrame >= Time.frameCount - 1))
				return;
			m_Bound = true;
			m_LastFrame = Time.frameCount;
			m_Values = new Dictionary<int, float>();
			m_Triggers = new HashSet<int>();
			foreach (var lParameter in m_Controller.parameters)
				if (lParameter.type != AnimatorControllerParameterType.Trigger)
					m_Values[StringToHash(lParameter.name)] = lParameter.type == AnimatorControllerParameterType.Float ? lParameter.defaultFloat
						: lParameter.type == AnimatorControllerParameterType.Int ? lParameter.defaultInt : lParameter.defaultBool ? 1f : 0f;
			m_State = m_Controller.DefaultState;
			m_Time = 0f;
			m_EventsFrom = -1e-6f;
			m_EnterPending = m_State != null;
			m_InTransition = false;
			m_PlayState = null;
		}

		// Once a frame after Update: steps every active, enabled animator by aDeltaTime * speed.
		internal static void Host_UpdateAll(float aDeltaTime)
		{
			foreach (var lAnimator in Object.FindObjectsOfType<Animator>())
				if (lAnimator.enabled && lAnimator.gameObject.activeInHierarchy)
					lAnimator.Step(aDeltaTime * lAnimator.speed);
		}

		void Step(float aDeltaTime)
		{
			Sync();
			m_LastFrame = Time.frameCount;
			m_InTransition = false;
			if (m_State == null)
				return;
			if (m_PlayState != null)
			{
				var lState = m_PlayState;
				m_PlayState = null;
				if (!m_EnterPending)
					CallBehaviours(m_State, false);
				Enter(lState, m_PlayTime);
				m_EnterPending = true;
			}
			if (m_EnterPending)
			{
				m_EnterPending = false;
				ApplySets(m_State);
				CallBehaviours(m_State, true);
			}
			m_Time = m_State.length > 0f ? m_Time + aDeltaTime / m_State.length : 1f;
			if (!m_State.loop)
				m_Time = Mathf.Min(m_Time, 1f);
			FireEvents(m_EventsFrom, m_Time);
			m_EventsFrom = m_Time;
			if (this == null || !enabled || !gameObject.activeInHierarchy)
				return;
			var lTransition = FindTransition(m_Controller.FindState(RuntimeAnimatorController.ANY_STATE), true) ?? FindTransition(m_State, false);
			if (lTransition == null)
				return;
			foreach (var lCondition in lTransition.conditions)
				m_Triggers.Remove(StringToHash(lCondition.parameter));
			m_LeftInfo = Info(m_State, m_Time);
			m_InTransition = true;
			var lLeft = m_State;
			Enter(m_Controller.FindState(lTransition.to), 0f);
			CallBehaviours(lLeft, false);
			ApplySets(m_State);
			CallBehaviours(m_State, true);
		}

		void Enter(State aState, float aTime)
		{
			m_State = aState;
			m_Time = aTime;
			m_EventsFrom = aTime - 1e-6f;
		}

		RuntimeAnimatorController.Transition FindTransition(State aFrom, bool aAnyState)
		{
			if (aFrom == null)
				return null;
			foreach (var lTransition in aFrom.transitions)
			{
				// An Any State transition back into the current state is always skipped here;
				// Unity lets such a transition re-enter the state when its Can Transition To Self
				// option is set.
				if (aAnyState && lTransition.to == m_State.name)
					continue;
				if (lTransition.exitTime > 0f && m_Time < lTransition.exitTime)
					continue;
				if (m_Controller.FindState(lTransition.to) != null && lTransition.conditions.TrueForAll(Holds))
					return lTransition;
			}
			return null;
		}

		bool Holds(RuntimeAnimatorController.Condition aCondition)
		{
			var lId = StringToHash(aCondition.parameter);
			float lValue;
			m_Values.TryGetValue(lId, out lValue);
			var lSet = m_Triggers.Contains(lId) || lValue != 0f;
			switch (aCondition.mode)
			{
				case RuntimeAnimatorController.ConditionMode.If: return lSet;
				case RuntimeAnimatorController.ConditionMode.IfNot: return !lSet;
				case RuntimeAnimatorController.ConditionMode.Greater: return lValue > aCondition.threshold;
				case RuntimeAnimatorController.ConditionMode.Less: return lValue < aCondition.threshold;
				case RuntimeAnimatorController.ConditionMode.Equals: return lValue == aCondition.threshold;
				default: return lValue != aCondition.threshold;
			}
		}

		// What the entered state sets: a child object's active state, or its Selectable's interactable.
		void ApplySets(State aState)
		{
			foreach (var lSet in aState.sets)
			{
				var lTarget = transform.Find(lSet.path);
				if (lSet.property == "interactable")
					lTarget.GetComponent<UnityEngine.UI.Selectable>().interactable = lSet.value;
				else
					lTarget.gameObject.SetActive(lSet.value);
			}
		}

		// OnStateEnter (aEnter) or OnStateExit; a state left by a transition exits with the info it had.
		void CallBehaviours(State aState, bool aEnter)
		{
			if (aState == null || aState.behaviours == null)
				return;
			var lInfo = !aEnter && m_InTransition ? m_LeftInfo : Info(aState, m_Time);
			foreach (var lBehaviour in aState.behaviours.ToArray())
			{
				if (lBehaviour == null)
					continue;
				if (aEnter)
					lBehaviour.OnStateEnter(this, lInfo, 0);
				else
					lBehaviour.OnStateExit(this, lInfo, 0);
			}
		}

		// The events of the current state whose time lies in (aFrom, aTo], a looping state's on every pass.
		void FireEvents(float aFrom, float aTo)
		{
			if (m_State.events == null || aTo <= aFrom)
				return;
			var lState = m_State;
			for (var lPass = Mathf.Max(0, Mathf.FloorToInt(aFrom)); lPass <= Mathf.FloorToInt(aTo) && (lPass == 0 || lState.loop); lPass++)
				foreach (var lEvent in lState.events.ToArray())
				{
					var lTime = lPass + lEvent.time;
					if (lTime > aFrom && lTime <= aTo && m_State == lState)
						SendEvent(lEvent);
				}
		}

		// Sent with SendMessage to the animator's object; the argument is picked by what the receiving method takes, as Unity does.
		void SendEvent(RuntimeAnimatorController.StateEvent aEvent)
		{
			var lText = aEvent.parameter ?? string.Empty;
			int lInt;
			float lFloat;
			// The int and float are both parsed from the one text parameter, with the int falling
			// back to the event's intParameter and the float to 0; a Unity AnimationEvent carries
			// its string, int and float as separate fields.
			var lEvent = new AnimationEvent
			{
				stringParameter = lText,
				intParameter = int.TryParse(lText, NumberStyles.Integer, CultureInfo.InvariantCulture, out lInt) ? lInt : aEvent.intParameter,
				floatParameter = float.TryParse(lText, NumberStyles.Float, CultureInfo.InvariantCulture, out lFloat) ? lFloat : 0f,
				objectReferenceParameter = aEvent.objectReferenceParameter,
			};
			Type lArgType = null;
			foreach (var lBehaviour in GetComponents<MonoBehaviour>())
				foreach (var lMethod in lBehaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (lMethod.Name == aEvent.function && lMethod.GetParameters().Length == 1 && lArgType == null)
						lArgType = lMethod.GetParameters()[0].ParameterType;
			if (lArgType == null)
				gameObject.SendMessage(aEvent.function, SendMessageOptions.DontRequireReceiver);
			else
				gameObject.SendMessage(aEvent.function, lArgType == typeof(AnimationEvent) ? lEvent : lArgType == typeof(string) ? lEvent.stringParameter
					: lArgType == typeof(int) ? lEvent.intParameter : lArgType == typeof(float) ? lEvent.floatParameter : (object)lEvent.objectReferenceParameter, SendMessageOptions.DontRequireReceiver);
		}
	}
}
