/*
 * Two animator state behaviours that act when the state they sit on is entered or left.
 * ParameterSetter writes one Animator parameter during the chosen phase, turning its text Value
 * into the selected type; StateNotifier broadcasts the layer index as AnimatorStateEnter or
 * AnimatorStateExit to the animator's GameObject and its children.
 */
using UnityEngine;

public class ParameterSetter : StateMachineBehaviour
{
	public enum ParameterType
	{
		Bool,
		Trigger,
		Int,
		Float
	}
	public enum StateCallback
	{
		OnEnter,
		OnExit
	}

	public StateCallback StatePhase;
	public string ParameterName;
	public ParameterType Type;
	/// <summary>
	/// Parsed each time the parameter is set and ignored for Trigger; bool.Parse and int.Parse
	/// throw on text such as "yes" or "1.5".
	/// </summary>
	public string Value;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (StatePhase == StateCallback.OnEnter)
			SetParameter(animator);
	}


	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (StatePhase == StateCallback.OnExit)
			SetParameter(animator);
	}

	void SetParameter(Animator animator)
	{
		switch (Type)
		{
			case ParameterType.Bool:
				animator.SetBool(ParameterName, bool.Parse(Value));
				break;
			case ParameterType.Trigger:
				animator.SetTrigger(ParameterName);
				break;
			case ParameterType.Int:
				animator.SetInteger(ParameterName, int.Parse(Value));
				break;
			case ParameterType.Float:
				// The value is written with a dot whatever the device's culture.
				animator.SetFloat(ParameterName, float.Parse(Value, System.Globalization.CultureInfo.InvariantCulture));
				break;
		}
	}

}

public class StateNotifier : StateMachineBehaviour
{

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// DontRequireReceiver lets the message go unhandled without an error being logged.
		animator.BroadcastMessage("AnimatorStateEnter", layerIndex, SendMessageOptions.DontRequireReceiver);
	}


	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.BroadcastMessage("AnimatorStateExit", layerIndex, SendMessageOptions.DontRequireReceiver);
	}
}
