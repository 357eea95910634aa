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

/// <summary>
/// Stat modifiers loaded from the asset with this GUID.
/// </summary>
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

    /// <summary>
    /// Fixed value for the test build; aBaseHp is not used.
    /// </summary>
    public static float GetImprovedHP(float aBaseHp)
    {
        return 999999;
    }

    public static float GetSecondBreathHP(float aBaseHp)
    {
        return 999999;
    }

    public static float GetUnityFormTime(float aBaseTime)
    {
        SkillModifierSO instance = Instance;
        List<UnityDurationModifier> unityFormMultiplier = instance.UnityDurationMultiplier;
        float retUnityMultiplier = 1.0f;
        if (unityFormMultiplier != null && unityFormMultiplier.Count > 0)
        {
            // Scanning backwards, the last owned skill in the list wins, so list order ranks the
            // upgrades.
            for (int i = unityFormMultiplier.Count - 1; i >= 0; --i)
            {
                if (BelmeZa.MonoSingleton<SkillManager>.Instance.HasSkill(unityFormMultiplier[i].SkillId))
                {
                    retUnityMultiplier = unityFormMultiplier[i].Value;
                    break;
                }
            }
        }
        // Base 10 with multiplier 1.5 gives 15; with no owned skill the base is returned
        // unchanged.
        return aBaseTime * retUnityMultiplier;
    }

    public static float GetSummonCooldown(float aBaseTime)
    {
        return 0.1f;
    }
}
