/*
 * Tracks a character's hit points and sends damage and healing through one signed path, reporting
 * each change through OnHealthUpdate. SetInitialLife, or SetInitialLife_Partially, sets the limits
 * first. SetDoubleSlider then binds the life bar and calls init, which fills health from the start
 * value if unset and broadcasts it flagged as instant. TakeDamage caps health at the maximum,
 * plays a low-health sound once per dip for the player, and applies tutorial floors before
 * notifying. A second-breath component, if present, heals by a fraction of maximum health.
 */
using UnityEngine;
using BelmeZa;
using OpenLib.Util;
using OpenLib.Util.RData;

public class HealthHandler : MonoBehaviour
{
	/// <summary>
	/// aIsBackInstant is true only for the broadcast from init.
	/// </summary>
	public delegate void HealthUpdate(float aHealth, bool aIsBackInstant);

	private SecondBreathHandler m_SecondBreathHandler;
    private HealthDoubleSlider m_LifeBar;
    private float m_Health; 
    public float m_StartHealth;
	public float m_MaxHealth;
    private bool mIsPlayer;
    private bool mHadGivenHealthWarning;

    public event HealthUpdate OnHealthUpdate;

    public void SetDoubleSlider(HealthDoubleSlider aDoubleSlider)
    {
        m_LifeBar = aDoubleSlider;
        init();
    }

    public bool IsAlive
    {
        get
        {
            return m_Health > 0f;
        }
    }
	
    void Start()
    {
        Character character = GetComponent<Character>();
		mIsPlayer = character.IsPlayer;

		m_SecondBreathHandler = GetComponent<SecondBreathHandler>();
		if (m_SecondBreathHandler != null)
		{
			m_SecondBreathHandler.OnUnitStartSecondBreath_Idle += onUnitStartSecondBreath_Idle;
		}
	}

	void OnDestroy()
	{
		if (m_SecondBreathHandler != null)
		{
			m_SecondBreathHandler.OnUnitStartSecondBreath_Idle -= onUnitStartSecondBreath_Idle;
		}
	}

	private void onUnitStartSecondBreath_Idle(float aHealPercent)
	{
		// The heal is a fraction of maximum health. Example: 0.25 with a maximum of 400 heals 100.
		HealDamage(aHealPercent * m_MaxHealth);
	}
    
    public void SetInitialLife(int aHealth)
    {
        SetInitialLife((float)aHealth);
    }

	public void SetInitialLife(float aHealth)
    {
		m_MaxHealth = aHealth;
        m_StartHealth = aHealth;
    }

	public void SetInitialLife_Partially(float aMaxHealth, float aHealth)
	{
		// Health set here survives init, because init only refills health when it is zero.
		m_Health = aHealth;
		SetInitialLife(aMaxHealth);
	}
    
    void init()
    {
        // Zero counts as unset, so a partial start with zero health begins full.
        if (m_Health == 0f)
        {
            m_Health = m_StartHealth;
        }
        m_LifeBar.m_BackSlider.maxValue = m_StartHealth;
        m_LifeBar.m_FrontSlider.maxValue = m_StartHealth;

        if (OnHealthUpdate != null)
        {
            OnHealthUpdate(m_Health, true);
        }
    }
	
	void Update ()
    {
    }

	public void HealDamage(float aHealAmount)
	{
		TakeDamage(-aHealAmount);
	}
    
    public bool TakeDamage(float aDamage)
    {
        // Damage to a character already at zero returns false without notifying; healing, which
        // arrives as negative damage, still goes through.
        if (aDamage > 0f && m_Health == 0f)
        {
            return false;
        }

        m_Health -= aDamage;

		// Example: healing 50 at 380 of 400 stops at 400.
		if (m_Health > m_MaxHealth)
		{
			m_Health = m_MaxHealth;
		}

        // To dev who would re-use this method :
        // The purpose of this code is to play a SFX when player reaches or falls under 10% health
        // This code only needs to be well placed according to your needs
        if (mIsPlayer && m_Health <= m_MaxHealth / 10f && m_Health >= 0f)
        {
            // The threshold is a tenth of maximum, e.g. 50 of 500. The flag resets once health is
            // back above it, or when this call drives health below zero, so the sound can replay
            // on a later dip.
            if (!mHadGivenHealthWarning)
            {
                Debug.LogWarning("ROBIN : Play low health sound");
				// Not restarted while the same sound is already playing.
				if (!AudioController.IsPlaying(ESounds.HP_Low_SFX.ToString()))
				{
					AudioManager.Instance.PlaySound(ESounds.HP_Low_SFX.ToString(),
													1f, 
													0f, 
													0f);
				}
                mHadGivenHealthWarning = true;
            }
        }
        else
        {
            mHadGivenHealthWarning = false;
        }

        if (m_Health <= 0f)
        {
            // In an unfinished tutorial, an enemy is held at 1 unless EnemyCanDie allows death.
            if (!TutorialManager.Instance.IsTutorialCompleted && !mIsPlayer && !TutorialManager.Instance.EnemyCanDie())
            {
                m_Health = 1f;
            }
            else
            {
                m_Health = 0f;
            }
        }

        // In an unfinished tutorial, the player's health never drops below 100.
        if (m_Health <= 100.0f && !TutorialManager.Instance.IsTutorialCompleted && mIsPlayer)
        {
            m_Health = 100.0f;
        }

        if (OnHealthUpdate != null)
        {
            OnHealthUpdate(m_Health, false);
        }
        
        // True exactly when health ends this call at zero.
        return m_Health == 0f;
    }

    public float CurrentHealth
    {
        get { return m_Health; }
    }
}
