using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Two-layer health bar. On damage the front bar drops at once and the back bar trails. On heal the
/// back bar jumps at once and the front bar fills up slowly.
/// </summary>
public class HealthDoubleSlider : MonoBehaviour 
{
	public float			m_LerpDelayDamage			= 0.5f;
	public float 			m_LerpTimeDamage			= 0.2f;
	public float			m_LerpDelayHeal				= 0.5f;
	public float 			m_LerpTimeHeal				= 3f;

	public Slider			m_FrontSlider;
	public Slider			m_BackSlider;

	public FightSide		m_FightSide;
	public bool				m_SlowDownAsTimeSlowDown;
	/// <summary>
	/// Public so the summon cutscene handler and inspector can read the last target health.
	/// </summary>
	public float		 	m_CurrentTargetHealth;

	private bool					m_IsHealing;
	private float					m_BackSliderValueWhenReceivingLastDamage;
	private float					m_FrontSliderValueWhenReceivingLastHeal;
	private float 					m_TimeBeforeLerping;
	private float					m_LerpingTimer;
	private float					m_CurrentLerpTime;
	private bool					m_IsLerping;

	private HealthHandler 			m_HealthHandler;
	private SecondBreathHandler		m_SecondBreathHandler;
	private float					m_HealthWhenStartingSummon;

	private IEnumerator Start()
	{
		while (!BattleLoaderTemp.IsInstantiated)
		{
			yield return null;
		}

		// Both units must exist, because the enemy bar also follows the toa's summon events.
		while (BattleLoaderTemp.Instance.CurrentEnemy == null || BattleLoaderTemp.Instance.CurrentToa == null)
		{
			yield return null;
		}
		
		if(m_FightSide == FightSide.Left)
		{
			BattleLoaderTemp.Instance.OnToaChange += onHealthOwnerChange;
			m_HealthHandler = BattleLoaderTemp.Instance.CurrentToa.GetComponent<HealthHandler>();
		}
		else
		{
			BattleLoaderTemp.Instance.OnEnemyChange += onHealthOwnerChange;
			m_HealthHandler = BattleLoaderTemp.Instance.CurrentEnemy.GetComponent<HealthHandler>();
			BattleLoaderTemp.Instance.OnToaChange += onToaChange;
			onToaChange(BattleLoaderTemp.Instance.CurrentToa, null);
		}
		
		m_HealthHandler.OnHealthUpdate += onHealthUpdate;
		m_HealthHandler.SetDoubleSlider(this);
		
		// Sentinel start value. Any lerp before the first damage would ease from it.
		m_BackSliderValueWhenReceivingLastDamage = -1337;
		m_IsLerping = false;
	}

	private void OnDestroy()
	{
		if(BattleLoaderTemp.IsInstantiated)
		{
			if(m_FightSide == FightSide.Left)
			{
				BattleLoaderTemp.Instance.OnToaChange -= onHealthOwnerChange;
			}
			else
			{
				BattleLoaderTemp.Instance.OnEnemyChange -= onHealthOwnerChange;
				BattleLoaderTemp.Instance.OnToaChange -= onToaChange;

				if (BattleLoaderTemp.Instance.CurrentToa != null)
				{
					BattleLoaderTemp.Instance.CurrentToa.GetComponent<SummonHandler>().OnSummonCutsceneStarted -= onSummonCutsceneStarted;
					BattleLoaderTemp.Instance.CurrentToa.GetComponent<SummonHandler>().OnSummonCutsceneEnded -= onSummonCutsceneEnded;
				}
			}
		}

		if(m_HealthHandler != null)
		{
			m_HealthHandler.OnHealthUpdate -= onHealthUpdate;
		}
	}

	private void Update()
	{
		// Reapplied every frame so the instant bar always holds the current target.
		updateInstantSlider(m_IsHealing);

		//If the back health slider doesn't lerp and before lerping, we wait
		if (!m_IsLerping && m_TimeBeforeLerping >= 0)
		{
			m_TimeBeforeLerping -= Time.deltaTime;
			if (m_TimeBeforeLerping < 0)
			{
				m_IsLerping = true;
			}
		}

		//Once the lerping time is over, we lerp the back slider
		if (m_IsLerping)
		{
			// The delay always uses scaled time, but the lerp itself may ignore time slowdown.
			float timeStep = (m_SlowDownAsTimeSlowDown ? Time.deltaTime : Time.unscaledDeltaTime);
			m_LerpingTimer += timeStep;

			updateLerpSlider(m_IsHealing, m_LerpingTimer / m_CurrentLerpTime);
			if (m_LerpingTimer > m_CurrentLerpTime)
			{
				m_IsLerping = false;
				m_TimeBeforeLerping = 0;
			}
		}

		// Signals second-breath only once a heal has fully caught up, which means front and back
		// are equal.
		if (m_SecondBreathHandler != null && m_SecondBreathHandler.IsSecondBreathing && m_IsHealing && m_FrontSlider.value == m_BackSlider.value)
		{
			m_SecondBreathHandler.HealthBarFullyLerped();
		}
	}

	private void onHealthUpdate(float aNewTargetHealth, bool aIsBackInstant)
	{
		// Non-instant updates with an unchanged target are ignored so a running lerp is not
		// restarted.
		if (!aIsBackInstant && aNewTargetHealth == m_CurrentTargetHealth)
		{
			return;
		}

		bool lastIsHealingState = m_IsHealing;
		// Equal health counts as damage, e.g. an instant update to the same value.
		m_IsHealing = m_CurrentTargetHealth < aNewTargetHealth;

		// When the direction flips mid-lerp, the previous animation is finished at once so both
		// bars start from settled values.
		if (!aIsBackInstant && lastIsHealingState != m_IsHealing)
		{
			updateInstantSlider(lastIsHealingState);
			updateLerpSlider(lastIsHealingState, 1);
		}

		//If it's an instantaneous (we do instant slider), we stop all lerping
		if (aIsBackInstant)
		{
			m_BackSlider.value = aNewTargetHealth;
			m_FrontSlider.value = aNewTargetHealth;
			m_IsLerping = false;
			m_TimeBeforeLerping = -1;
		}
		else
		{
			//On Damage, we update the back slider with a lerp
			if (!m_IsHealing)
			{
				// The lerp starts from where the back bar currently is, even if it was still
				// moving.
				m_BackSliderValueWhenReceivingLastDamage = m_BackSlider.value;
				m_LerpingTimer = 0;
				m_TimeBeforeLerping = m_LerpDelayDamage;
				m_CurrentLerpTime = m_LerpTimeDamage;
			}
			//On Heal, change the front slider on demand
			else
			{
				m_FrontSliderValueWhenReceivingLastHeal = m_FrontSlider.value;
				m_LerpingTimer = 0;
				m_TimeBeforeLerping = m_LerpDelayHeal;
				m_CurrentLerpTime = m_LerpTimeHeal;
			}
		}

		m_CurrentTargetHealth = aNewTargetHealth;
	}

	private void updateInstantSlider(bool aIsHealing)
	{
		if (!aIsHealing)
		{
			m_FrontSlider.value = m_CurrentTargetHealth;
		}
		else
		{
			m_BackSlider.value = m_CurrentTargetHealth;
		}
	}

	private void updateLerpSlider(bool aIsHealing, float lerpRatio)
	{
		//On damage, lerp the back slider
		if (!aIsHealing)
		{
			m_BackSlider.value = Mathf.Lerp(m_BackSliderValueWhenReceivingLastDamage, m_CurrentTargetHealth, lerpRatio);
		}
		//Heal on demand the front slider
		else
		{
			m_FrontSlider.value = Mathf.Lerp(m_FrontSliderValueWhenReceivingLastHeal, m_CurrentTargetHealth, lerpRatio);
		}
	}

	private void onHealthOwnerChange(GameObject aNewUnit, GameObject aOldUnit)
	{
		if(aOldUnit != null)
		{
			aOldUnit.GetComponent<HealthHandler>().OnHealthUpdate -= onHealthUpdate;
		}

		if(aNewUnit != null)
		{
			m_HealthHandler = aNewUnit.GetComponent<HealthHandler>();			
			m_HealthHandler.OnHealthUpdate += onHealthUpdate;
			m_HealthHandler.SetDoubleSlider(this);
			// Resets direction so the new unit's first change is compared as damage or heal from
			// scratch.
			m_IsHealing = false;
		}

		m_SecondBreathHandler = (aNewUnit != null ? aNewUnit.GetComponent<SecondBreathHandler>() : null);
	}

	private void onToaChange(GameObject aNewToa, GameObject aOldToa)	//OnToaChange only for red double bar.
	{
		//Delink handlers from previous toa
		if(aOldToa != null)
		{
			SummonHandler oldSummonHandler = aOldToa.GetComponent<SummonHandler>();
			if(oldSummonHandler != null)
			{
				oldSummonHandler.OnSummonCutsceneStarted -= onSummonCutsceneStarted; //Called by server so stopping the cutscene (timescale set to 0) does not avoid the health bar split to trigger it.
				oldSummonHandler.OnSummonCutsceneEnded -= onSummonCutsceneEnded;
			}
		}

		//Find handlers in the new toa
		if(aNewToa != null)
		{
			SummonHandler newSummonHandler = aNewToa.GetComponent<SummonHandler>();
			if (newSummonHandler != null)
			{
				// Removed first, so the loader reporting the toa already taken at Start adds nothing twice.
				newSummonHandler.OnSummonCutsceneStarted -= onSummonCutsceneStarted;
				newSummonHandler.OnSummonCutsceneEnded -= onSummonCutsceneEnded;
				newSummonHandler.OnSummonCutsceneStarted += onSummonCutsceneStarted;
				newSummonHandler.OnSummonCutsceneEnded += onSummonCutsceneEnded;
			}
		}
	}

	private void onSummonCutsceneStarted()
	{
		// The front bar value here is the health shown before the summon changed it.
		m_HealthWhenStartingSummon = m_FrontSlider.value;
	}

	//Summon ended but server hasn't finished updated the health, we need to heal the red health bar until he is equal to current value. 
	private void onSummonCutsceneEnded()
	{
		float ValueWhenHealthUpdate = m_FrontSlider.value;

		// Snaps both bars back to the pre-summon health, then heals or damages visibly to the
		// value shown at the end of the cutscene.
		onHealthUpdate(m_HealthWhenStartingSummon, true);
		onHealthUpdate(ValueWhenHealthUpdate, false); //Then lerp the red health bar to the current health.
	}

}
