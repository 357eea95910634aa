/// <summary>
/// Classifies hurt and attack IDs by testing whether the enum value falls inside inclusive numeric
/// ranges that start at a base member. Each range is a base plus an offset, so an ID counts only if
/// its enum members are numbered in consecutive blocks. The ranges can overlap: an ID in the power
/// ranged block passes both IsRangedAttack and IsPowerAttack. Every check is an extension method,
/// so it is called as id.IsPowerAttack().
/// </summary>
public static class Combat_Util
{
    public const HurtID HurtCausingDown_Min = HurtID.Hurt_Power_KnockUp_500;
    /// <summary>
    /// Covers 300 consecutive values, from the knock-up base member through base + 299.
    /// </summary>
    public const HurtID HurtCausingDown_Max = HurtID.Hurt_Power_KnockUp_500 + 299;

    public const AttackID WeakAttack_Min = AttackID.Attack_Weak_Ground_100;
    public const AttackID WeakAttack_Max = AttackID.Attack_Weak_Ground_100 + 99;

    /// <summary>
    /// Starts 100 below the power ranged base, so this range covers 200 values: the 100 values
    /// before that base plus the whole power ranged block.
    /// </summary>
    public const AttackID RangeAttack_Min = AttackID.Attack_Power_Ranged_800 - 100;
    public const AttackID RangeAttack_Max = AttackID.Attack_Power_Ranged_800 + 99;

    public const AttackID PowerAttack_Ground_Min = AttackID.Attack_Power_Ground_200;
    public const AttackID PowerAttack_Ground_Max = AttackID.Attack_Power_Ground_200 + 99;

    public const AttackID PowerAttack_Air_Min = AttackID.Attack_Power_Air_400;
    public const AttackID PowerAttack_Air_Max = AttackID.Attack_Power_Air_400 + 99;

    public const AttackID PowerAttack_Front_Min = AttackID.Attack_Power_Front_600;
    public const AttackID PowerAttack_Front_Max = AttackID.Attack_Power_Front_600 + 99;

    public const AttackID PowerAttack_Ranged_Min = AttackID.Attack_Power_Ranged_800;
    public const AttackID PowerAttack_Ranged_Max = AttackID.Attack_Power_Ranged_800 + 99;

    static public bool IsCausingDown(this HurtID aId)
    {
        return aId >= HurtCausingDown_Min && aId <= HurtCausingDown_Max;
    }

    static public bool IsRangedAttack(this AttackID aId)
    {
        return aId >= RangeAttack_Min && aId <= RangeAttack_Max;
    }

    static public bool IsPowerAttack(this AttackID aId)
    {
        // Four blocks, each running from its base member through base + 99. An ID matches when it
        // lies inside any one of them.
        return (aId >= PowerAttack_Ground_Min && aId <= PowerAttack_Ground_Max)
                        || (aId >= PowerAttack_Air_Min && aId <= PowerAttack_Air_Max)
                        || (aId >= PowerAttack_Front_Min && aId <= PowerAttack_Front_Max)
                        || (aId >= PowerAttack_Ranged_Min && aId <= PowerAttack_Ranged_Max);
    }

    static public bool IsWeakMeleeAttack(this AttackID aId) //Ranged weak attack are not handled for the moment
    {
        return aId >= WeakAttack_Min && aId <= WeakAttack_Max;
    }
}
