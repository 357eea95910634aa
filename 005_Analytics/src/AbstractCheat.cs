/*
 * Base for cheat entries: each subclass reports its kind through CheatType and acts in Execute,
 * while the constructor stamps a title and an id.
 */
using UnityEngine;

public enum ECheatType
{
	Callback,
	CallbackObject,
	DisplayText,
	Input,
	NumericValue,
	Toggle
}

public abstract class AbstractCheat
{
	protected int mUniqueId;
	protected string mTitle;
	protected ECheatSection mCheatSection;
	
	// Use this to access it as a variable
	public abstract ECheatType CheatType { get; }
	public int UniqueId { get { return mUniqueId; } }
	public string Title { get { return mTitle; } }
	public ECheatSection CheatSection { get { return mCheatSection; } set { mCheatSection = value; } }
	
	public abstract void Execute();
	
	/// <summary>
	/// One counter serves every subclass, so ids are unique across all cheat kinds; the first id is
	/// 1.
	/// </summary>
	private static int mUniqueIdProvider = 1;
	
	public AbstractCheat(string aTitle)
	{
		mUniqueId = mUniqueIdProvider++;
		mTitle = aTitle;
	}
}
