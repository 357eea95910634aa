/*
 * Result objects passed to QTECompleted: the base carries only a success flag, and each subclass
 * adds its payload through a static factory.
 */
using UnityEngine;

public class BaseQTEEventArgs
{
    public bool IsSuccess;
    /// <summary>
    /// Each read builds a new instance, so listeners never share one result object.
    /// </summary>
    public static BaseQTEEventArgs Failure
    {
        get
        { 
            BaseQTEEventArgs e = new BaseQTEEventArgs();
            e.IsSuccess = false;
            return e;
        }
    }

    public static BaseQTEEventArgs Success
    {
        get
        {
            BaseQTEEventArgs e = new BaseQTEEventArgs();
            e.IsSuccess = true;
            return e;
        }
    }
}


public class ChoiceQTEEventArgs : BaseQTEEventArgs
{
    public SwipeDirection ChosenDirection;

    /// <summary>
    /// Always a success; failure is reported with BaseQTEEventArgs.Failure instead.
    /// </summary>
    public static ChoiceQTEEventArgs Choose(SwipeDirection aDirection)
    {
        ChoiceQTEEventArgs e = new ChoiceQTEEventArgs();
        e.IsSuccess = true;
        e.ChosenDirection = aDirection;
        return e;
    }
}

public class SummonBoostQTEEventArgs : BaseQTEEventArgs
{
    public float boostMultiplier;

    /// <summary>
    /// Success follows the multiplier: 1.5 gives success, while 0 or any negative value gives
    /// failure.
    /// </summary>
    public static SummonBoostQTEEventArgs Boost(float aBoostMultiplier)
    {
        SummonBoostQTEEventArgs e = new SummonBoostQTEEventArgs();
       e.boostMultiplier = aBoostMultiplier;
        e.IsSuccess = aBoostMultiplier > 0;
        
        return e;
    }
}

public class UnityBoostQTEEventArgs : BaseQTEEventArgs
{
    public float UnityAttackBoost;
    public float UnityDefenseBoost;

    /// <summary>
    /// Always marked successful, whatever boost values are passed, including zeros.
    /// </summary>
    public static UnityBoostQTEEventArgs Boost(float aUnityAttackBoost, float aUnityDefenseBoost)
    {
        UnityBoostQTEEventArgs e = new UnityBoostQTEEventArgs();
        e.UnityAttackBoost = aUnityAttackBoost;
        e.UnityDefenseBoost = aUnityDefenseBoost;
        e.IsSuccess = true;

        return e;
    }
}
