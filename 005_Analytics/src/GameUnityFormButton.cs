using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using BelmeZa;

//Updates the Unity button in game
public class GameUnityFormButton : MonoBehaviour 
{
	/// <summary>
	/// Seconds to wait, then seconds to animate, before the front fill catches up with the back
	/// fill.
	/// </summary>
	public float			m_LerpDelay					= 0.5f;
	public float 			m_LerpTime					= 1f;

	public ImageIgloo		m_UnityBackFill;
	public ImageIgloo		m_UnityFrontFill;
	public ImageIgloo		m_SummonFill;

	public Animator			m_Animator;

	private UnityHandler 			m_UnityHandler;
	private SummonHandler 			m_SummonHandler;
	private BlockHandler 			m_BlockHandler;
	private HealthHandler 			m_HealthHandler;
	private CounterHandler 			m_CounterHandler;
	private HurtHandler				m_HurtHandler;

	private float 					m_FrontSliderValueWhenReceivingModif;
	private float 					m_TimeBeforeLerping;
	private float				  	m_LerpingTime;
	private bool 					m_IsLerping;
	private bool					m_IsMatchCompleted;

	/// <summary>
	/// Waits for the toa before subscribing, then binds that toa's handlers. Without the battle
	/// loader nothing is ever bound and Update does nothing.
	/// </summary>
	private IEnumerator Start()
	{
		if (!BattleLoaderTemp.IsInstantiated)
		{
			yield break;
		}

		while (BattleLoaderTemp.Instance.CurrentToa == null)
		{
			yield return null;
		}

		m_IsLerping = false;
		BattleLoaderTemp.Instance.OnToaChange += OnToaChange;
		BattleLoaderTemp.Instance.OnCombatEnd += OnCombatEnd;
		OnToaChange(BattleLoaderTemp.Instance.CurrentToa, null);
	}

	private void OnDestroy()
	{
		if (BattleLoaderTemp.IsInstantiated)
		{
			BattleLoaderTemp.Instance.OnToaChange -= OnToaChange;
			BattleLoaderTemp.Instance.OnCombatEnd -= OnCombatEnd;
		}
	}

	private void Update()
	{
		if (m_UnityHandler != null)
		{
			//We update the animation that's lasting until the unity form is end
			if (m_UnityHandler.m_UnityFormRemainingTime > 0)
			{
				m_UnityBackFill.fillAmount = Mathf.Lerp(0, 1, m_UnityHandler.m_UnityFormRemainingTime / m_UnityHandler.m_UnityFormLength);
			}
			//Or the one re-calculating points
			else
			{
				//Lerp the back fill instantaneously
				m_UnityBackFill.fillAmount = Mathf.Lerp(0, 1, m_UnityHandler.m_CurrentPoints / m_UnityHandler.m_PointsNeeded);

				//To lerp the front fill, we wait for m_TimeBeforeLerping
				if (!m_IsLerping && m_TimeBeforeLerping >= 0)
				{
					// Unscaled time with pause, so the meter keeps animating during slow motion.
					m_TimeBeforeLerping -= TimeScaleManager.UnscaledDeltaTimeWithPause;
					if (m_TimeBeforeLerping < 0)
					{
						m_IsLerping = true;
					}
				}

				//Once the waiting is over, we lerp the front fill.
				if (m_IsLerping)
				{
					m_LerpingTime += TimeScaleManager.UnscaledDeltaTimeWithPause;
					// The ratio passes 1 on the last frame and Lerp clamps it, so the fill ends
					// exactly on the target.
					m_UnityFrontFill.fillAmount = Mathf.Lerp(m_FrontSliderValueWhenReceivingModif, m_UnityBackFill.fillAmount, m_LerpingTime / m_LerpTime);
				
					if (m_LerpingTime > m_LerpTime)
					{
						m_IsLerping = false;
						// Resetting to 0 rather than -1 keeps the wait branch live, so on the next
						// frame it drops below 0 and replays one extra lerp from the same start
						// value.
						m_TimeBeforeLerping = 0;
					}
				}
			}

			//We always updating the one of the Summon Cooldown (reused by the cutscene action)
			m_SummonFill.fillAmount = Mathf.Lerp(1, 0, m_UnityHandler.m_SummonCooldownTimeRemaining / m_UnityHandler.m_SummonCooldownTime);
		}
	}
	
	private void OnUnityOut()
	{	
		AudioManager.Instance.PlaySound(ESounds.Unity_Outro_SFX.ToString(), 1, 0, 0);
		m_Animator.SetTrigger("Unity_Out");
	}

	private void OnUnityReadyCanceled()
	{
		m_Animator.SetTrigger("Restart");
	}

	private void OnSummonReady()
	{
		if (!m_IsMatchCompleted)
		{
			m_Animator.SetTrigger("Spirit_Ready");
			AudioManager.Instance.PlaySound(ESounds.SpiritAnimalReady_SFX.ToString(), 1, 0, 0);
		}
	}

	private void OnUnityEnded()
	{

	}

	/// <summary>
	/// Each guard silently ignores the press. The order matters only for cost, because any failing
	/// check blocks the action.
	/// </summary>
	public void OnUnityPressed()
	{
		if (!BattleLoaderTemp.Instance.IsFightingCurrentlyAllowed)
		{
			return;
		}

		if (!m_HealthHandler.IsAlive)
		{
			return;
		}

		if (m_CounterHandler.PreventUnityForming)
		{
			return;
		}

		if (m_HurtHandler.IsBeingKnockedDownOrBack)
		{
			return;
		}

		if (!TutorialManager.Instance.IsTutorialCompleted && !TutorialManager.Instance.IsPlayerEnableToPower())
		{
			return;
		}

		if (m_BlockHandler != null && m_BlockHandler.IsBlocking)
		{
			return;
		}

		if (TugOfWarHandler.Instance.IsTugOfWarActive)
		{
			return;
		}

		// Assumes a current enemy always exists while fighting is allowed.
		var enemySummonHandler = BattleLoaderTemp.Instance.CurrentEnemy.GetComponent<EnemySummonHandler>();
		if (enemySummonHandler != null && enemySummonHandler.SummonActive)
		{
			return;
		}

		// Unity form takes priority over the summon. With neither ready only the negation sound
		// plays.
		if (!m_UnityHandler.m_IsUnityFormReady)
		{	
			if (m_UnityHandler.m_IsSummonReady)
			{
				BattleLoaderTemp.Instance.CurrentToa.GetComponent<SummonHandler>().StartSummon();
				AudioManager.Instance.PlaySound(ESounds.ButtonUnityForm_SFX.ToString(), 1, 0, 0);

				if(TutorialManager.Instance.CurrentStep == ETutorialStep.SpiritAnimal)
				{
					TutorialManager.Instance.NextStep();
				}
			}
			else
			{
				AudioManager.Instance.PlaySound(ESounds.ButtonNegation_SFX.ToString(), 1, 0, 0);
			}
		}
		else
		{
			BattleLoaderTemp.Instance.CurrentToa.GetComponent<UnityHandler>().StartUnity();
			AudioManager.Instance.PlaySound(ESounds.ButtonUnityForm_SFX.ToString(), 1, 0, 0);
		}
	}

	public void ForceSummonReady()
	{
	}
	
	private void OnUnityFormStarted()
	{
		m_Animator.SetTrigger("Unity_Activated");
	}

	private void OnSummonCutsceneEnded()
	{
		m_Animator.SetTrigger("Spirit_Activated");
		m_Animator.SetTrigger("Spirit_Out");
	}

	private void OnToaChange(GameObject aNewToa, GameObject aOldToa)
	{
		//Delink the handlers from the current toa, also when the loader reports the toa bound at Start
		if (m_UnityHandler != null)
		{
			m_UnityHandler.OnUnityReady -= OnUnityReady;
			m_UnityHandler.OnPointUpdate -= OnPointUpdate;
			m_UnityHandler.OnUnityFormStarted -= OnUnityFormStarted;
			m_UnityHandler.OnSummonReady -= OnSummonReady;  
			m_UnityHandler.OnUnityOut -= OnUnityOut;
			m_UnityHandler.OnUnityReadyCanceled -= OnUnityReadyCanceled;
			m_SummonHandler.OnSummonCutsceneEnded -= OnSummonCutsceneEnded;
		}

		//Search the new handlers
		if (aNewToa != null)
		{
			m_UnityHandler = aNewToa.GetComponent<UnityHandler>();
			m_UnityHandler.OnUnityReady	+= OnUnityReady;			//Called by server when unity form is ready
			m_UnityHandler.OnPointUpdate += OnPointUpdate;			//Called by server when unity form points are modified
			m_UnityHandler.OnUnityFormStarted += OnUnityFormStarted;//Called by server when unity form is started
			m_UnityHandler.OnSummonReady += OnSummonReady;			//Called by server when summon is ready
			m_UnityHandler.OnUnityOut += OnUnityOut;				//Called by server when unity form is outa
			m_UnityHandler.OnUnityReadyCanceled += OnUnityReadyCanceled;//Called by server when unity form is canceled

			m_SummonHandler = aNewToa.GetComponent<SummonHandler>();
			m_SummonHandler.OnSummonCutsceneEnded += OnSummonCutsceneEnded; //Called by server when summon cutscene has ended

			m_BlockHandler = aNewToa.GetComponent<BlockHandler>();
			m_HealthHandler = aNewToa.GetComponent<HealthHandler>();
			m_CounterHandler = aNewToa.GetComponent<CounterHandler>();
			m_HurtHandler = aNewToa.GetComponent<HurtHandler>();
		}

		// Resets the button animation on every toa swap, including to null.
		m_Animator.SetTrigger("Restart");
	}

	private void OnUnityReady()
	{	
		m_Animator.SetTrigger("Unity_Ready");
		AudioManager.Instance.PlaySound(ESounds.UnityFormReady_SFX.ToString(), 1, 0, 0);

		//Reset the front fill (so lerping won't glitch)
		m_UnityFrontFill.fillAmount = 0;

		//Reset the lerping variable (if lerping was happening when receiving the point, this will stop it)      
		m_TimeBeforeLerping = -1;
		m_IsLerping = false;
	}

	/// <summary>
	/// Instant updates snap both fills. Otherwise the back fill jumps and the front fill trails
	/// after m_LerpDelay.
	/// </summary>
	private void OnPointUpdate(bool aIsInstant)
	{
		float myPointNumber = m_UnityHandler.m_CurrentPoints;
		float pointsNeeded = m_UnityHandler.m_PointsNeeded;

		//Update the back slider with a lerp
		m_UnityBackFill.fillAmount = Mathf.Lerp(0, 1, myPointNumber / pointsNeeded);

		if (aIsInstant)
		{
			//Update the front slider instantaneously
			m_UnityFrontFill.fillAmount = m_UnityBackFill.fillAmount;

			//Ensure the lerping doesn't happen
			m_TimeBeforeLerping = -1;
			m_IsLerping = false;
		}
		else
		{
			// No lerp is armed once the form is ready, because OnUnityReady has already reset the
			// fills.
			if (!m_UnityHandler.m_IsUnityFormReady)
			{
				//Starts the lerping mechanism on the front fill which was currently lerping
				m_FrontSliderValueWhenReceivingModif = m_UnityFrontFill.fillAmount;
				m_LerpingTime = 0;
				m_TimeBeforeLerping = m_LerpDelay;

				// Starting the lerp at 1 snaps the front fill to full when the points exactly
				// reach the requirement.
				if (myPointNumber == pointsNeeded)
				{
					//Without this, the fill amount never reach 100% everytime.
					m_FrontSliderValueWhenReceivingModif = 1;
				}
			}
		}
	}

	private void OnCombatEnd()
	{
		m_IsMatchCompleted = true;
	}
}
