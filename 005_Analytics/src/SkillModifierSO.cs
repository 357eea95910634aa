/*
 * Scales base values for HP, second-breath HP, unity-form duration and summon cooldown by
 * multipliers tied to skills. Each getter loads the asset through GetInstance with its GUID and
 * multiplies its input by GetOwnedModifierValue, which asks SkillManager which listed skill the
 * player has.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SkillModifier
{
    public ESkill SkillId;
    public float Value;
}

[System.Serializable]
public class SummonCooldownModifier : SkillModifier
{
}

[System.Serializable]
public class UnityDurationModifier : SkillModifier
{
}

[System.Serializable]
public class HPModifier : SkillModifier
{
}

[System.Serializable]
public class SecondBreathModifier
    : SkillModifier
{
}

public class SkillModifierSO : SODataAccess<SkillModifierSO>
{
    public static SkillModifierSO m_Instance;

    public static string GUID = "39381dd1d61bf444cbe3737224fbe34c";
    public static SkillModifierSO Instance
    {
        get { return GetInstance(GUID); }
    }

    public List<HPModifier> HPUpgrade;
    public List<SecondBreathModifier> SecondBreath;
    public List<SummonCooldownModifier> SummonCooldownReduction;
    public List<UnityDurationModifier> UnityDurationMultiplier;    

    public static float GetImprovedHP(float aBaseHp)
    {
        return aBaseHp * GetOwnedModifierValue(Instance.HPUpgrade);
    }

    public static float GetSecondBreathHP(float aBaseHp)
    {
        return aBaseHp * GetOwnedModifierValue(Instance.SecondBreath);
    }

    public static float GetUnityFormTime(float aBaseTime)
    {
        return aBaseTime * GetOwnedModifierValue(Instance.UnityDurationMultiplier);
    }

    public static float GetSummonCooldown(float aBaseTime)
    {
        return aBaseTime * GetOwnedModifierValue(Instance.SummonCooldownReduction);
    }

    /// <summary>
    /// Scans from the end so the last listed owned skill wins, and replaces rather than stacks:
    /// with HPUpgrade [1.1, 1.25] and both owned, base 100 gives 125; owning only the first gives
    /// 110; owning none, or a null or empty list, gives 1 and leaves 100.
    /// </summary>
    private static float GetOwnedModifierValue<T>(List<T> aModifiers) where T : SkillModifier
    {
        float retMultiplier = 1.0f;
        if (aModifiers != null && aModifiers.Count > 0)
        {
            for (int i = aModifiers.Count - 1; i >= 0; --i)
            {
                if (BelmeZa.MonoSingleton<SkillManager>.Instance.HasSkill(aModifiers[i].SkillId))
                {
                    retMultiplier = aModifiers[i].Value;
                    break;
                }
            }
        }
        return retMultiplier;
    }
}
