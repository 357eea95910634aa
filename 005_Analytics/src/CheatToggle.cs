/*
 * Cheat holding an on/off state: Execute flips it and sends the new state, while Execute(bool)
 * only notifies handlers.
 */
using UnityEngine;

public class CheatToggle : AbstractCheat
{
	public delegate void CallbackDelegate(bool aIsActive);
	public event CallbackDelegate OnCallback;
	
	private bool mIsActive;
	
	public CheatToggle(string aTitle, bool aIsActiveByDefault) : base(aTitle)
	{
		mIsActive = aIsActiveByDefault;
	}
	
	public static CheatToggle Create(string aTitle, CallbackDelegate aCallback, bool aIsActiveByDefault)
	{
		CheatToggle lNewCheat = new CheatToggle(aTitle, aIsActiveByDefault);
		lNewCheat.OnCallback += aCallback;
		
		return lNewCheat;
	}
	
	public override ECheatType CheatType
	{
		get
		{
			return ECheatType.Toggle;
		}
	}
	
	public bool IsActive
	{
		get
		{
			return mIsActive;
		}
	}
	
	public override void Execute()
	{
		// The value is taken before the field flips, and the two match: false becomes true, and
		// handlers get true.
		bool lNewValue = !mIsActive;
		mIsActive = !mIsActive;
		
		Execute(lNewValue);
	}
	
	/// <summary>
	/// aIsActive is not stored, so IsActive can differ from the last value sent.
	/// </summary>
	public void Execute(bool aIsActive)
	{
		if (OnCallback != null)
		{
			OnCallback(aIsActive);
		}
	}
}
