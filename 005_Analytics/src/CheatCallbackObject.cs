/*
 * Cheat that hands the same object, given at construction, to every handler each time Execute
 * runs; Create builds it and subscribes the first handler.
 */
using UnityEngine;

public class CheatCallbackObject : AbstractCheat
{
    /// <summary>
    /// Set once and never reassigned; a null object is passed on unchanged.
    /// </summary>
    private object m_Object;

    public delegate void CallbackObjectDelegate(object aObject);
    public event CallbackObjectDelegate OnCallback;

    public CheatCallbackObject(string aTitle, object aObject) : base(aTitle)
    {
        m_Object = aObject;
    }

    public static CheatCallbackObject Create(string aTitle, CallbackObjectDelegate aCallback, object aObject)
    {
        CheatCallbackObject lNewCheat = new CheatCallbackObject(aTitle, aObject);
        lNewCheat.OnCallback += aCallback;

        return lNewCheat;
    }

    public override ECheatType CheatType
    {
        get
        {
            return ECheatType.CallbackObject;
        }
    }

    public override void Execute()
    {
        // Nothing happens without a subscriber.
        if(OnCallback != null)
        {
            OnCallback(m_Object);
        }
    }
}
