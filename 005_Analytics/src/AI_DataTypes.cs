/*
 * Editor-configurable data for the enemy AI: the kinds of actions and summons, plus the
 * ScriptableObject payloads that an ActionData carries for its ActionType.
 */
using UnityEngine;

/// <summary>
/// Here are all classes used by AIControler that can be setup inside the editor
/// </summary>

public enum AI_Action
{
    Attack,
    Block,
    Clash,
    CounterAttack,
    ComboBreaker,
    Summon,
    Wait,
}

public enum AI_Summon_ID
{
    Bathroom,
    Call,
    Witches,
    GoBack,
    Spider,
    Shadow_Trap_Fire,

    /// <summary>
    /// As the last member, Count equals the number of summon ids before it, which is 6.
    /// </summary>
    Count
}

public class ActionBlockData : ScriptableObject
{
    /// <summary>
    /// m_TimeBlock is a block's longest duration. m_WaitTimeAttack is how long the block lasts
    /// without taking damage, and each hit restarts that time.
    /// </summary>
    public float m_TimeBlock;
    public float m_Efficiency;
    public float m_WaitTimeAttack;
}

public class ActionClashData : ScriptableObject
{
    public float WaitTimeAttack;
    public AnimationCurve QTE_EnemyForceCurve;
    public float QTE_PlayerForcePerTap;
    public float QTE_ForceToReach;
}

public class ActionCounterData : ScriptableObject
{
    public AttackID CounterAttackId;
    public AttackData   AttackData;
    public float        WaitTimeCounterAttack;
}

public class ActionWaitData : ScriptableObject
{
    public float WaitTimeInSeconds;
}
public class ActionBreakerData : ScriptableObject
{
    public float Duration;
    public float m_WaitTimeAttack;
}

public class EnemySummonData : ScriptableObject
{
    public AI_Summon_ID SummonId;
    public HitData Hit;

    // Timing Swipe
    public float QTE_ForceToReach;
    public float QTE_PlayerForcePerTap;
    public float QTE_OpposedForceSpeed;
    public int QTE_NumberOfSwipe;

    // Unity drain
    public bool UnityDepleter;
    public float UnityPointsReducedPerSecond;
    public float HPRemovedWhenUnityDepleted;

    // HP drain
    public bool HPDepleter;
    public float DamagePerSecond;
}

/// <summary>
/// Only the payload that matches ActionType is read when the action runs, except that ComboBreaker
/// actions take their id from Attack.
/// </summary>
public class ActionData : ScriptableObject
{
    public AI_Action ActionType;

    // Attack
    public AttackData     Attack;
    public ActionBlockData Block;
    public ActionClashData Clash;
    public ActionCounterData CounterAttack;
    public ActionWaitData Wait;
    public ActionBreakerData ComboBreaker;
    public EnemySummonData Summon;
	/// <summary>
	/// When the controller builds its action lists, positive delays become separate Wait actions
	/// before and after this action.
	/// </summary>
	public float          DelayBeforeAction  = 0.0f;
	public float          DelayAfterAction = 0.0f;
}
