/*
 * Cheat that passes a string to its handlers; the parameterless Execute does nothing, so callers
 * must use Execute(string), and DefaultValue is read-only text kept from construction.
 */
using UnityEngine;

public class CheatInput : AbstractCheat
{
	public delegate void CallbackDelegate(string aInputValue);
	public event CallbackDelegate OnCallback;

	private string mDefaultValue;
	
	public CheatInput(string aTitle, string aDefaultValue) : base(aTitle)
	{
		mDefaultValue = aDefaultValue;
	}
	
	public static CheatInput Create(string aTitle, CallbackDelegate aCallback, string aDefaultValue)
	{
		CheatInput lNewCheat = new CheatInput(aTitle, aDefaultValue);
		lNewCheat.OnCallback += aCallback;
		
		return lNewCheat;
	}
	
	public override ECheatType CheatType
	{
		get
		{
			return ECheatType.Input;
		}
	}
	
	public string DefaultValue
	{
		get
		{
			return mDefaultValue;
		}
	}
	
	public override void Execute()
	{
        //Callback is called from "Execute(string aInputString)"
	}
	
	/// <summary>
	/// Forwards the text unchanged, null or empty included; nothing is stored.
	/// </summary>
	public void Execute(string aInputString)
	{
		if (OnCallback != null)
		{
			OnCallback(aInputString);
		}
	}
}
