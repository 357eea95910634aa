/*
 * Text-only cheat entry: Execute does nothing, and its title is the text shown.
 */
using UnityEngine;

public class CheatDisplayText : AbstractCheat
{
    public CheatDisplayText(string aTitle) : base(aTitle)
	{
		
	}

    public static CheatDisplayText Create(string aTitle)
	{
        CheatDisplayText lNewCheat = new CheatDisplayText(aTitle);

        return lNewCheat;
	}
	
	public override ECheatType CheatType
	{
		get
		{
			return ECheatType.DisplayText;
		}
	}

    /// <summary>
    /// Overwrites the title in place; UniqueId stays the same.
    /// </summary>
    public void ChangeText(string aNewText)
    {
        mTitle = aNewText;
    }

    public override void Execute()
	{

	}
}
