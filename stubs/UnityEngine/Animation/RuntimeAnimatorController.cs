// Stand-in for the Unity engine's RuntimeAnimatorController: a small state machine read from a JSON asset.
// The asset holds:
// {"$type": "RuntimeAnimatorController",
//  "parameters": [{"name", "type": "Float|Int|Bool|Trigger", "defaultFloat", "defaultInt", "defaultBool"}],
//  "states": [{"name", "tag", "length" (seconds), "loop",
//    "events": [{"time" (normalised, 0..1), "function", "parameter" (text: the string argument, also the int/float one when it is a number),
//                "intParameter" (optional, when "parameter" is not a number), "objectReferenceParameter" (optional, {"$asset"}/{"$ref"})}],
//    "behaviours": [{"$type": a StateMachineBehaviour, its fields...}],
//    "sets": [{"path" (a child object, from the animator's), "property": "active|interactable" (its Selectable's), "value"}]
//            (the plainest clip: what the state sets on entering, kept after it is left),
//    "transitions": [{"to" (state name), "conditions": [{"parameter", "mode": "If|IfNot|Greater|Less|Equals|NotEqual", "threshold"}],
//                     "exitTime" (normalised; 0 or absent: none)}]}]}
// The first state is the default one; a state named "Any State" holds transitions taken from any state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	[Serializable]
	public class AnimatorControllerParameter
	{
		public string name;
		public AnimatorControllerParameterType type;
		public float defaultFloat;
		public int defaultInt;
		public bool defaultBool;
	}

	public class AnimationClip : Object
	{
		public float length { get; internal set; }
	}

	public class RuntimeAnimatorController : Object
	{
		internal const string ANY_STATE = "Any State";

		public enum ConditionMode { If, IfNot, Greater, Less, Equals }

		[Serializable]
		public class Condition
		{
			public string parameter;
			public ConditionMode mode;
			public float threshold;
		}

		[Serializable]
		public class Transition
		{
			public string to;
			public List<Condition> conditions = new List<Condition>();
			public float exitTime;
		}

		[Serializable]
		public class StateEvent
		{
			public float time;
			public string function;
			public string parameter;
			public int intParameter;
			public Object objectReferenceParameter;
		}

		[Serializable]
		public class StateSet
		{
			public string path;
			public string property;
			public bool value;
		}

		[Serializable]
		public class State
		{
			public string name;
			public string tag;
			public float length = 1f;
			public bool loop;
			public List<StateEvent> events = new List<StateEvent>();
			public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
			public List<StateSet> sets = new List<StateSet>();
			public List<Transition> transitions = new List<Transition>();
		}

		public List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
		public List<State> states = new List<State>();

		[NonSerialized] private AnimationClip[] m_Clips;

		// One clip per state, named and timed as the state.
		public AnimationClip[] animationClips
		{
			get
			{
				if (m_Clips == null)
				{
					var lClips = new List<AnimationClip>();
					foreach (var lState in states)
						if (lState.name != ANY_STATE)
							lClips.Add(new AnimationClip { name = lState.name, length = lState.length });
					m_Clips = lClips.ToArray();
				}
				return m_Clips;
			}
		}

		internal State DefaultState
		{
			get
			{
				foreach (var lState in states)
					if (lState.name != ANY_STATE)
						return lState;
				return null;
			}
		}

		// By its name or its "Base Layer."-prefixed path.
		internal State FindState(string aName)
		{
			foreach (var lState in states)
				if (lState.name == aName || "Base Layer." + lState.name == aName)
					return lState;
			return null;
		}
	}
}
