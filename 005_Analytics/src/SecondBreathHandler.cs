/*
 * Runs a one-time "second breath" sequence for the player's unit during a battle. Start arms it
 * only when the unit is the player and the SECOND_BREATH skill level is above zero.
 * StartSecondBreath uses up that charge, slows time, locks movement and starts the animation. The
 * animator then reports state entries through AnimatorStateEnter: a "Loss_Idle" state raises the
 * heal event, HealthBarFullyLerped fires "Loss_Out" once, and a "Loss_Out" state calls
 * EndSecondBreath to restore time and movement. The calls must come in that order, because
 * AnimatorStateEnter ignores every state unless m_IsSecondBreathing is set.
 */
using BelmeZa;
using UnityEngine;

public class SecondBreathHandler : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// Heal fraction per skill level; at level 3 the idle event receives 3 * 0.25 = 0.75.
    /// </summary>
    private const float SECONDBREATH_PERCENT_HEALTH_PER_LEVEL = 0.25f;
    #endregion

    #region Properties
    // Animation
    private int ID_Hurt = Animator.StringToHash("ID_Hurt");
    private CharacterAnimator m_Animator;
    private CombatPositionHandler m_CombatPositionHandler;

    /// <summary>
    /// Set in Start and cleared on first use; nothing in this class sets it back to true, so it
    /// fires at most once per component.
    /// </summary>
    private bool m_CanSecondBreath;
    private bool m_IsSecondBreathing;
    private bool m_HasHealthBarBeenFullyLerped;
    /// <summary>
    /// Written only from outside through the setter below; while true it blocks StartSecondBreath
    /// even when the skill is armed.
    /// </summary>
    private bool m_HasToaSecondBreathedThisBattlefield;
    #endregion

    #region Getters/Setters
    public bool IsSecondBreathing { get { return m_IsSecondBreathing; } }
    public bool HasToaSecondBreathedThisBattlefield { set { m_HasToaSecondBreathedThisBattlefield = value; } }
    #endregion

    #region Delegates
    public delegate void UnitStartSecondBreath();
    public event UnitStartSecondBreath OnUnitStartSecondBreath;
    public delegate void UnitStartSecondBreath_Idle(float aHealPercent);
    public event UnitStartSecondBreath_Idle OnUnitStartSecondBreath_Idle;
    #endregion

    #region MonoBehaviour Implementation
    private void Start()
    {
        m_Animator = GetComponent<CharacterAnimator>();
        m_CombatPositionHandler = GetComponent<CombatPositionHandler>();

        // Activate second breath if the player possesses it
        m_CanSecondBreath = GetComponent<Character>().IsPlayer ? MonoSingleton<SkillManager>.Instance.GetSkillLevelOfSkillType(ESkillType.SECOND_BREATH) > 0 : false;
    }
    #endregion

    #region Second Breath Implementations
    public bool StartSecondBreath()
    {
        Debug.Log("StartSecondBreath w/ " + m_CanSecondBreath + m_HasToaSecondBreathedThisBattlefield + " with HP : " + GetComponent<HealthHandler>().CurrentHealth);

        // Both gates must pass: the skill is still armed and the battlefield has not already used
        // it.
        bool canSecondBreath = m_CanSecondBreath && !m_HasToaSecondBreathedThisBattlefield;

        if (canSecondBreath)
        {
            // Clearing the charge first means any later call returns false.
            m_CanSecondBreath = false;
            m_IsSecondBreathing = true;
            m_CombatPositionHandler.DisableMovement = true;

            // Slow motion lasts until EndSecondBreath sets the scale back to 1.0.
            TimeScaleManager.SetTimeScale(0.2f);

            // Trigger second breath animation
            MonoSingleton<BattleLoaderTemp>.Instance.UnitSecondBreath(gameObject);
            if (OnUnitStartSecondBreath != null)
                OnUnitStartSecondBreath();
            m_Animator.SetInteger(ID_Hurt, 1100);
        }

        // Tells the caller whether the sequence actually began.
        return canSecondBreath;
    }

    public void EndSecondBreath()
    {
        // The sound plays before the state check, so it also plays on the warning path.
        MonoSingleton<AudioManager>.Instance.PlaySound(ESounds.Toa_SecondWind_SFX.ToString(), 1.0f, 0.0f, 0.0f);

        // The warning only logs; time scale and movement are still restored below.
        if (!m_IsSecondBreathing)
            Debug.LogWarning("Trying to end a non-happening second breath");

        m_IsSecondBreathing = false;
        TimeScaleManager.SetTimeScale(1.0f);
        m_CombatPositionHandler.DisableMovement = false;

    }
    #endregion

    #region Animator Implementations
    void secondBreath_Enter_Idle()
    {
        if (OnUnitStartSecondBreath_Idle != null)
            OnUnitStartSecondBreath_Idle(MonoSingleton<SkillManager>.Instance.GetSkillLevelOfSkillType(ESkillType.SECOND_BREATH) * SECONDBREATH_PERCENT_HEALTH_PER_LEVEL);
        // Resetting this lets the next HealthBarFullyLerped call fire "Loss_Out" again.
        m_HasHealthBarBeenFullyLerped = false;
    }

    public void HealthBarFullyLerped()
    {
        // Repeated calls during one idle phase set the trigger only once.
        if (!m_HasHealthBarBeenFullyLerped)
        {
            m_Animator.SetTrigger("Loss_Out");
            m_HasHealthBarBeenFullyLerped = true;
        }
    }

    public void AnimatorStateEnter(int layerIndex)
    {
        // State entries outside an active second breath are ignored.
        if (!m_IsSecondBreathing)
            return;

        if (m_Animator.RunningStateIsTag(layerIndex, "Loss_Idle"))
            secondBreath_Enter_Idle();

        else if (m_Animator.RunningStateIsTag(layerIndex, "Loss_Out"))
            EndSecondBreath();
    }
    #endregion
}
