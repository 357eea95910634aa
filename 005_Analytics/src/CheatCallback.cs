/*
 * Cheat that runs parameterless handlers on Execute; Create builds one and subscribes a first
 * handler.
 */
using UnityEngine;

public class CheatCallback : AbstractCheat
{
    public delegate void CallbackDelegate();
    public event CallbackDelegate OnCallback;

    public CheatCallback(string aTitle) : base(aTitle)
    {

    }

    /// <summary>
    /// More handlers can still be added to OnCallback after creation.
    /// </summary>
    public static CheatCallback Create(string aTitle, CallbackDelegate aCallback)
    {
        CheatCallback lNewCheat = new CheatCallback(aTitle);
        lNewCheat.OnCallback += aCallback;

        return lNewCheat;
    }

    public override ECheatType CheatType
    {
        get
        {
            return ECheatType.Callback;
        }
    }

    public override void Execute()
    {
        // With no handler subscribed, Execute does nothing.
        if (OnCallback != null)
        {
            OnCallback();
        }
    }
}
