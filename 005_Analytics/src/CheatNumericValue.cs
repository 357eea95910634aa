/*
 * Cheat holding a float: ExecuteUp and ExecuteDown move it by the step, ExecuteChange sets it, and
 * each then sends the new value to handlers; the parameterless Execute does nothing.
 */
using UnityEngine;

public class CheatNumericValue : AbstractCheat
{
	public delegate void NumericValueDelegate(float aInputValue);
	public event NumericValueDelegate OnCallback;
	
	/// <summary>
	/// Despite its name this is the current value, changed by every Execute variant, so
	/// DefaultValue returns the latest one.
	/// </summary>
	private float mDefaultValue;
	private float mStepValue;
	
	public CheatNumericValue(string aTitle, float aDefaultValue, float aStepValue) : base(aTitle)
	{
		mDefaultValue = aDefaultValue;
		mStepValue = aStepValue;
	}
	
	public static CheatNumericValue Create(string aTitle, NumericValueDelegate aCallback, float aDefaultValue, float aStepValue)
	{
		CheatNumericValue lNewCheat = new CheatNumericValue(aTitle, aDefaultValue, aStepValue);
		lNewCheat.OnCallback += aCallback;
		
		return lNewCheat;
	}
	
	public override ECheatType CheatType
	{
		get
		{
			return ECheatType.NumericValue;
		}
	}
	
	public float DefaultValue
	{
		get
		{
			return mDefaultValue;
		}
	}
	
	public override void Execute()
	{
        //Callback is called from "ExecuteUp", "ExecuteDown" or "ExecuteChange"
	}
	
	public void ExecuteUp()
	{
		// For example, value 1 and step 0.5: ExecuteUp gives 1.5, then ExecuteDown twice gives
		// 0.5.
		mDefaultValue += mStepValue;
		
		if (OnCallback != null)
		{
			OnCallback(mDefaultValue);
		}
	}
	
	public void ExecuteDown()
	{
		mDefaultValue -= mStepValue;
		
		if (OnCallback != null)
		{
			OnCallback(mDefaultValue);
		}
	}
	
	public void ExecuteChange(float aValue)
	{
		mDefaultValue = aValue;
		
		if (OnCallback != null)
		{
			OnCallback(mDefaultValue);
		}
	}
}
