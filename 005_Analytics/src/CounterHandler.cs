/*
 * Opens the dodge and counter QTEs and turns their outcomes into animator values.
 * DodgeOpportunityWithQTE starts a timed tap unless spiders or a running combo prevent it, and its
 * success calls DodgeAndAttack, which writes either a hurt value or the counter attack id.
 * DodgeOpportunity instead asks the AI to dodge when the hit is in range. AttackCounterOpportunity
 * opens a right swipe while dodging, and ComboCounterOpportunity primes ComboHandler with a fixed
 * attack. Animator state entries track dodging and raise OnDodgeEnded once at the first Ready
 * after a Dodge.
 */
using UnityEngine;
using BelmeZa;

public class CounterHandler : MonoBehaviour
{
	/// <summary>
	/// Passed to OnDodgeEnded; it also selects the skill rule in DodgeAndAttack.
	/// </summary>
	public bool m_IsPlayer = false;

	public ActionCounterData m_CounterData;

	private QTEWindowHandler QTEHandler;
    public event System.Action<bool> OnDodgeEnded = delegate { };

    private bool m_WaitForDodgeableAttack = false;
	public bool WaitDodgeQTE { get { return m_WaitDodgeQTE; } }
	private bool m_WaitDodgeQTE = false;

	public bool PreventUnityForming { get { return m_PreventUnityForming; } }
	/// <summary>
	/// Set when a dodge QTE opens and cleared by a dodge success or by entering Ready; a failed
	/// dodge leaves it set until Ready.
	/// </summary>
	private bool m_PreventUnityForming = false;

	public bool WaitCounterQTE { get { return m_WaitCounterQTE; } }
	private bool m_WaitCounterQTE = false;

	private HurtHandler m_HurtHandler;
	private ComboHandler m_ComboHandler;
	private AIController m_AIController;
    private bool m_IsDodging = false;

	private bool m_IsDodgingUntilNextReady;
	private Animator m_Animator;

    public bool WaitForDodgeableAttack
    {
        get { return m_WaitForDodgeableAttack; }
        set { m_WaitForDodgeableAttack = value; }
    }

    public bool IsDodging
    {
        get { return m_IsDodging; }
    }

	public bool IsDodgingUntilNextReady
	{
		get { return m_IsDodgingUntilNextReady; }
	}

	void Start()
    {
		m_HurtHandler = GetComponent<HurtHandler>();
		m_AIController = GetComponent<AIController>();
		QTEHandler = GetComponent<QTEWindowHandler>();
		m_Animator = GetComponent<Animator>();
		m_ComboHandler = GetComponent<ComboHandler>();
    }
	
	public void DodgeOpportunityWithQTE()
    {
		//Let enemy ends attack, "0 tolerance dodge" can't happen
		if(GetComponent<SummonHandler>().IsBeingDisabledBySpiders)
		{
			Debug.Log("Preventing DodgeQTE via spiders");
            // While spiders disable the player, the enemy is reset to idle instead of a window
            // opening.
            BattleLoaderTemp.Instance.CurrentEnemy.GetComponent<Animator>().SetTrigger("ResetToIdle");
			return;
		}

		// No dodge window opens during a swipe combo.
		if (m_ComboHandler.IsComboing)
		{
			Debug.Log("Preventing DodgeQTE via combo");
			return;
		}

		m_WaitDodgeQTE = true;
		m_PreventUnityForming = true;
		m_Animator.ResetTrigger("IsDodgeFail");

		BaseQTEParams dodge = new BaseQTEParams ();
		dodge.QTEType = QTE_Type.TimedTap;
		// Delay 1s, duration 1s and a 2.5s window at time scale 0; the CounterAttack tutorial
		// stretches both the duration and the window to 5s.
		dodge.Delay = 1f;
		dodge.Duration = 1f;
		float winDuration = 2.5f;

		if(MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.CounterAttack)
		{
			dodge.Duration = 5f;
			winDuration = 5f;
		}

		QTEHandler.StartQTE (dodge, winDuration, 0f);
		QTEHandler.QTEFailed += onDodgeQTEFailed;
		QTEHandler.QTESucceeded += OnDodgeQTESuccess;
	}

	public void DodgeOpportunity(Vector3 aAttackerPosition, float aHitRange)
	{
		if (m_HurtHandler != null && m_HurtHandler.IsHitInRange(aAttackerPosition, aHitRange))
		{
			// Stores the AI's result; with no HurtHandler, no dodge is attempted.
			m_IsDodging = m_AIController.Dodge();
		}
	}
		
	private void onDodgeQTEFailed()
    {
        m_WaitDodgeQTE = false;
		m_WaitCounterQTE = false;
		m_IsDodging = false;

		// The fail trigger, then ResetToIdle, are set after all flags are cleared and handlers are
		// removed.
		m_Animator.SetTrigger("IsDodgeFail");

		unregisterDodgeQTEEvent();

		m_Animator.SetTrigger("ResetToIdle");
    }

	private void unregisterDodgeQTEEvent()
	{
		QTEHandler.QTEFailed -= onDodgeQTEFailed;
		QTEHandler.QTESucceeded -= OnDodgeQTESuccess;
	}

    public void OnDodgeQTESuccess()
    {
		unregisterDodgeQTEEvent();

        // ComboHandler also calls this method; the flag check makes any call after the first a
        // no-op.
        if (m_WaitDodgeQTE)
        {   // It's a dodge opportunity
            m_Animator.ResetTrigger("IsDodgeFail");
			m_IsDodging = true;
            m_WaitDodgeQTE = false;

			DodgeAndAttack();
			m_PreventUnityForming = false;
        }
    }

	private void DodgeQTEFailed()
	{
		if (m_WaitDodgeQTE)
		{   // It's a dodge opportunity
			// Sends DodgeFailed to this object and its children, and no receiver is required.
			BroadcastMessage("DodgeFailed", SendMessageOptions.DontRequireReceiver);
			m_WaitDodgeQTE = false;
		}
	}

	private void unregisterCounterQTEEvent()
	{
		QTEHandler.QTESucceeded -= onCounterQTESucceeded;
		QTEHandler.QTEDirectionChosen -= onCounterQTEDirectionChosen;
		QTEHandler.QTEFailed -= onCounterQTEFailed;
	}

	private void onCounterQTESucceeded()
	{
		unregisterCounterQTEEvent();
	}

	private void onCounterQTEDirectionChosen(SwipeDirection aChoice)
	{
		unregisterCounterQTEEvent();
	}

	private void onCounterQTEFailed()
	{
		m_Animator.SetTrigger("IsDodgeFail");
		unregisterCounterQTEEvent();
	}

	public void AttackCounterOpportunity()
	{
		int currentAttackCounterLevel = MonoSingleton<SkillManager>.Instance.GetSkillLevelOfSkillType(ESkillType.RETRIBUTION_MOVE);

		// Requires a dodge in progress and a retribution level above 0.
		if (m_IsDodging && currentAttackCounterLevel > 0)
		{
			m_WaitCounterQTE = true;
			m_Animator.ResetTrigger("IsDodgeFail");

			if (currentAttackCounterLevel == 0)
			{
				Debug.LogWarning("Shouldn't happen (only dodging)");
			}

			BaseQTEParams counterQTE = new BaseQTEParams();
			counterQTE.QTEType = QTE_Type.SimpleSwipe;
			counterQTE.Direction = SwipeDirection.Right;

			// Success is subscribed before StartQTE and failure after it;
			// unregisterCounterQTEEvent removes all counter handlers at once.
			QTEHandler.QTESucceeded += onCounterQTESucceeded;
			counterQTE.Amount = 1;
			counterQTE.Duration = 1f;

			QTEHandler.StartQTE(counterQTE, 2f, 0f);
			QTEHandler.QTEFailed += onCounterQTEFailed;
		}
	}

	public void ComboCounterOpportunity()
	{
		// Only level 2 allows this. Setting AttackDataList[2] makes WindowStart build the QTE from
		// that attack's next options.
		if (MonoSingleton<SkillManager>.Instance.GetSkillLevelOfSkillType(ESkillType.RETRIBUTION_MOVE) != 2)
			return;

		m_ComboHandler.CurrentAttackData = m_ComboHandler.AttackDataList[2];
		m_ComboHandler.WindowStart();
	}

	public void AttackCounterSuccess()
	{
		m_WaitCounterQTE = false;
	}

	public void AnimatorStateEnter(int layerIndex)
	{
		if(Function_Util.RunningStateIsTag(m_Animator, layerIndex, "Ready"))
		{
			m_PreventUnityForming = false;
		}

		// Overwritten on every state entry, so it reads true only while a Dodge state runs.
		m_IsDodging = Function_Util.RunningStateIsTag(m_Animator, layerIndex, "Dodge");

		if(m_IsDodging)
		{
			m_IsDodgingUntilNextReady = true;
		}
		else if(m_IsDodgingUntilNextReady && Function_Util.RunningStateIsTag(m_Animator, layerIndex, "Ready"))
		{
			m_IsDodgingUntilNextReady = false;
			OnDodgeEnded(m_IsPlayer);
		}
	}
		
	public void DodgeAndAttack()
	{
		if (m_IsPlayer && !MonoSingleton<SkillManager>.Instance.HasSkillType(ESkillType.RETRIBUTION_MOVE))
		{
			// A player without the retribution skill type gets hurt value 1001 instead of a
			// counter attack.
			m_Animator.SetInteger(ComboHandler.ID_Hurt, 1001);
		}
		else if(m_CounterData != null)
		{
			m_Animator.SetInteger(ComboHandler.ID_Attack, (int)m_CounterData.CounterAttackId);
		}
		else
		{
			Debug.Log("Counter data null");
		}
	}
}
