/*
 * Resolves each incoming Hit against this character: ReceiveHit first runs the ignore checks, then
 * scales damage by the attacker's unity-form and summon multipliers, then reduces it for unity
 * form or blocking, then drives the hurt animation and health, and finally resolves death or
 * player death prevention. Animator parameters are shared with AnimatorStateEnter, which clears or
 * keeps the hurt id on each state entry and decides when the unit is hurtable again, deactivated
 * or reported. Start must run before hits arrive, because it caches sibling handlers and the
 * opponent's HealthHandler. Start also subscribes to BattleLoaderTemp change events, which keep
 * the opponent and current Toa handlers up to date.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class HurtHandler : MonoBehaviour
{
	public delegate void DamageReceived(float aDamage);

	public delegate void MissAttack();

	/// <summary>
	/// Animator parameter hashes are computed once per instance so that the per-hit SetInteger and
	/// SetFloat calls need no string lookup.
	/// </summary>
	protected int ID_Hurt = Animator.StringToHash("ID_Hurt");

	protected int ID_Attack = Animator.StringToHash("ID_Attack");

	private int Power = Animator.StringToHash("PowerCurve");

	private int KnockbackSpeedMultiplier = Animator.StringToHash("KnockbackSpeedMultiplier");

	private Character m_Character;

	protected CharacterAnimator m_Animator;

	private BlockHandler m_BlockHandler;

	private HealthHandler m_HealthHandler;

	private CounterHandler m_CounterHandler;

	private ComboBreakerHandler m_ComboBreakerHandler;

	private SecondBreathHandler m_SecondBreathHandler;

	private UnityHandler m_UnityHandler;

	private UnityHandler m_ToaUnityHandler;

	private SummonHandler m_ToaSummonHandler;

	private bool m_CanCounter = true;

	private HealthHandler m_OpponentHealthHandler;

	private QTEWindowHandler QTEHandler;

	/// <summary>
	/// Set from the last applied hit, so that KnockReaction only starts the knockback QTE after a
	/// knock attack.
	/// </summary>
	private bool isLastHitKnock;

	private bool isDown;

	protected bool m_CanBeHurt;

	/// <summary>
	/// Set when this frame wrote a hurt id, so that the next AnimatorStateEnter keeps that id
	/// instead of clearing it to 0.
	/// </summary>
	protected bool m_IsUsingIDHurtThisFrame;

	private bool m_LastEnteredStateIsBlock;

	/// <summary>
	/// Set once a state tagged HurtToOut has been entered; a dead unit is only deactivated on Ready
	/// after this.
	/// </summary>
	private bool m_HurtToOuted;

	/// <summary>
	/// While true, damage is still taken but no hurt animation plays; a random hit fx from the list
	/// below plays instead.
	/// </summary>
	public bool m_IsDoingPowerAttack;

	public List<FxData> m_HitFxWhenDoingPowerAttack;

	private bool m_IsBeingKnockedDownOrBack;

	public bool CanCounter
	{
		set
		{
			this.m_CanCounter = value;
		}
	}

	public bool IsBeingKnockedDownOrBack
	{
		get
		{
			return this.m_IsBeingKnockedDownOrBack;
		}
	}

	public bool CanBeHurt
	{
		get
		{
			return this.m_CanBeHurt;
		}
	}

	private void Start()
	{
		this.m_Character = base.GetComponent<Character>();
		this.m_Animator = base.GetComponent<CharacterAnimator>();
		this.m_BlockHandler = base.GetComponent<BlockHandler>();
		this.m_HealthHandler = base.GetComponent<HealthHandler>();
		this.m_CounterHandler = base.GetComponent<CounterHandler>();
		this.m_ComboBreakerHandler = base.GetComponent<ComboBreakerHandler>();
		this.m_SecondBreathHandler = base.GetComponent<SecondBreathHandler>();
		this.m_UnityHandler = base.GetComponent<UnityHandler>();
		// A player is opposed by CurrentEnemy and anything else by CurrentToa, so each side caches
		// the matching HealthHandler and follows the matching change event.
		if (this.m_Character.IsPlayer)
		{
			if (MonoSingleton<BattleLoaderTemp>.Instance.CurrentEnemy != null)
			{
				this.m_OpponentHealthHandler = MonoSingleton<BattleLoaderTemp>.Instance.CurrentEnemy.GetComponent<HealthHandler>();
			}
			MonoSingleton<BattleLoaderTemp>.Instance.OnEnemyChange += new BattleLoaderTemp.EnemyChange(this.onOpponentChange);
		}
		else
		{
			if (MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa != null)
			{
				this.m_OpponentHealthHandler = MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<HealthHandler>();
			}
			MonoSingleton<BattleLoaderTemp>.Instance.OnToaChange += new BattleLoaderTemp.ToaChange(this.onOpponentChange);
		}
		this.m_CanBeHurt = false;
		this.m_IsUsingIDHurtThisFrame = false;
		this.QTEHandler = base.GetComponent<QTEWindowHandler>();
		// Every instance tracks the current Toa. The immediate call caches its UnityHandler and
		// SummonHandler, because the event only reports later changes.
		MonoSingleton<BattleLoaderTemp>.Instance.OnToaChange += new BattleLoaderTemp.ToaChange(this.onToaChange);
		this.onToaChange(MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa, null);
	}

	private void OnDestroy()
	{
		if (MonoSingleton<BattleLoaderTemp>.IsInstantiated)
		{
			// All three handlers are removed whichever branch Start took; removing a delegate that
			// was never added leaves a C# event unchanged.
			MonoSingleton<BattleLoaderTemp>.Instance.OnToaChange -= new BattleLoaderTemp.ToaChange(this.onToaChange);
			MonoSingleton<BattleLoaderTemp>.Instance.OnEnemyChange -= new BattleLoaderTemp.EnemyChange(this.onOpponentChange);
			MonoSingleton<BattleLoaderTemp>.Instance.OnToaChange -= new BattleLoaderTemp.ToaChange(this.onOpponentChange);
		}
	}

	public bool IsHitInRange(Vector3 aAttackerPosition, float aRange)
	{
		// Distance is measured from a point 0.25 units in front of this character and compared
		// squared. For example, an attacker 1.5 units from that point with range 2 gives 2.25 < 4,
		// so the hit is in range.
		float sqrMagnitude = (aAttackerPosition - (base.transform.position + base.transform.forward * 0.25f)).sqrMagnitude;
		float num = aRange * aRange;
		return sqrMagnitude < num;
	}

	private bool EvaluateShouldIgnoreHit(Hit aHit)
	{
		// The branches are tried in order and only the first match runs, so its side effect (miss
		// event, tug of war, combo breaker) fires alone. The counter checks run only when none of
		// the earlier branches matched.
		bool result = false;
		if (!this.m_CanBeHurt)
		{
			result = true;
		}
		else if (!this.IsHitInRange(aHit.HitSourcePosition, aHit.HitRange))
		{
			this.OnMissAttack();
			result = true;
		}
		else if (MonoSingleton<TugOfWarHandler>.Instance.WaitForAttack && aHit.IsDodgeable)
		{
			MonoSingleton<TugOfWarHandler>.Instance.IsTugOfWarActive = true;
			result = true;
		}
		else if (this.m_ComboBreakerHandler != null && this.m_ComboBreakerHandler.ComboBreakerActive && aHit.IsDodgeable)
		{
			this.m_ComboBreakerHandler.DoComboBreaker();
			result = true;
		}
		else if (!this.m_OpponentHealthHandler.IsAlive)
		{
			result = true;
		}
		else if (this.m_CounterHandler != null)
		{
			if (this.m_CounterHandler.IsDodging)
			{
				result = true;
			}
			// This is checked even when IsDodging already ignored the hit, so a dodgeable hit can
			// still open a dodge opportunity.
			if (aHit.IsDodgeable && this.m_CounterHandler.WaitForDodgeableAttack && this.m_CanCounter)
			{
				this.m_CounterHandler.DodgeOpportunity(aHit.HitSourcePosition, aHit.HitRange);
				result = true;
			}
		}
		return result;
	}

	private float ApplyDamageBoost(float aDamage)
	{
		float num = aDamage;
		// Both multipliers come from the attacker, so a hit of 10 against an attacker with unity
		// multiplier 1.5 and summon multiplier 2 becomes 30.
		num *= this.GetOpponentUnityFormMultiplier();
		return num * this.GetOpponentSummonMultiplier();
	}

	private float ApplyDamageReduction(ref EHitResult ohitResult, float aDamage, bool aCanBeBlocked)
	{
		float num = aDamage;
		// Unity form takes priority over normal blocking, and only blockable hits count as
		// blocked. For example, 100 damage with block efficiency 0.6 becomes 40, and the BLOCKED
		// flag is set.
		if (this.m_UnityHandler != null && this.m_UnityHandler.IsInUnityForm)
		{
			if (this.m_BlockHandler.IsBlocking && aCanBeBlocked)
			{
				num *= 1f - this.m_UnityHandler.m_PercentBlockReductionOfDamageWhileInUnityForm;
				ohitResult |= EHitResult.BLOCKED;
			}
			else
			{
				num *= 1f - this.m_UnityHandler.PercentReductionOfDamageWhileInUnityForm;
			}
		}
		else if (this.m_BlockHandler.IsBlocking && aCanBeBlocked)
		{
			num *= 1f - this.m_BlockHandler.m_BlockData.m_Efficiency;
			ohitResult |= EHitResult.BLOCKED;
			// During the Block tutorial step, the player's hits are logged as blocked or not, and
			// only a successful block advances the step.
			if (MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.Block && this.m_Character.IsPlayer)
			{
				Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogTutorialBlock(true);
				MonoSingleton<TutorialManager>.Instance.NextStep();
			}
		}
		else if (MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.Block && this.m_Character.IsPlayer)
		{
			Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogTutorialBlock(false);
		}
		return num;
	}

	private bool IsDeathPrevented(Hit aHit)
	{
		bool result = false;
		// Only a player is spared, and only when the hit cannot kill or the player is blocking.
		if (!aHit.CanKill || this.m_BlockHandler.IsBlocking)
		{
			if (this.m_Character.IsPlayer)
			{
				result = true;
			}
		}
		return result;
	}

	private bool ApplyDamage(Hit aHit, float aDamage)
	{
		bool result = false;
		if (!this.m_IsDoingPowerAttack)
		{
			this.m_IsUsingIDHurtThisFrame = true;
			// Hurt ids from 600 up to but not including 800 mark a knockdown or knockback. A
			// player hit by a knock-type Hurt_Power_KnockBack_600 plays it at 0.25 speed, and
			// every other id in that range plays at 1.
			if ((int)aHit.id_Hurt >= 600 && (int)aHit.id_Hurt < 800)
			{
				this.m_IsBeingKnockedDownOrBack = true;
				if (aHit.id_Hurt == HurtID.Hurt_Power_KnockBack_600 && aHit.IsKnockAttack && this.m_Character.IsPlayer)
				{
					this.m_Animator.SetFloat(this.KnockbackSpeedMultiplier, 0.25f);
				}
				else
				{
					this.m_Animator.SetFloat(this.KnockbackSpeedMultiplier, 1f);
				}
			}
			this.m_Animator.SetInteger(this.ID_Hurt, (int)aHit.id_Hurt);
			// Ids from 900 up to but not including 1000 are written and then cleared to 0 while
			// fighting is not allowed, so they do not start a hurt state.
			if ((int)aHit.id_Hurt >= 900 && (int)aHit.id_Hurt < 1000 && !MonoSingleton<BattleLoaderTemp>.Instance.IsFightingCurrentlyAllowed)
			{
				this.m_Animator.SetInteger(this.ID_Hurt, 0);
			}
		}
		else if (this.m_HitFxWhenDoingPowerAttack != null && this.m_HitFxWhenDoingPowerAttack.Count > 0)
		{
			// UnityEngine.Random.Range with ints excludes the maximum, so any list index can be
			// picked.
			base.GetComponent<FxListener>().FxEvent(this.m_HitFxWhenDoingPowerAttack[UnityEngine.Random.Range(0, this.m_HitFxWhenDoingPowerAttack.Count)]);
		}
		this.m_Animator.SetInteger(this.ID_Attack, 0);
		this.m_Animator.SetFloat(this.Power, aHit.PushbackPower);
		this.isLastHitKnock = aHit.IsKnockAttack;
		if (this.m_HealthHandler != null)
		{
			// The TakeDamage result is returned, and ReceiveHit treats true as a lethal hit.
			result = this.m_HealthHandler.TakeDamage(aDamage);
			this.OnDamageReceived(aDamage);
		}
		return result;
	}

	protected virtual void HandleDeath()
	{
		this.m_CanBeHurt = false;
		this.m_IsUsingIDHurtThisFrame = true;
		// A second breath that starts replaces death. Otherwise hurt id 800 is set, and the unit
		// is reported to BattleLoaderTemp as dead.
		if (this.m_SecondBreathHandler == null || !this.m_SecondBreathHandler.StartSecondBreath())
		{
			this.m_Animator.SetInteger(this.ID_Attack, 0);
			this.m_Animator.SetInteger(this.ID_Hurt, 800);
			MonoSingleton<BattleLoaderTemp>.Instance.UnitDied(base.gameObject);
		}
	}

	public event HurtHandler.DamageReceived OnDamageReceived;

	public event HurtHandler.MissAttack OnMissAttack = delegate { };

	public EHitResult ReceiveHit(Hit aHit)
	{
		if (this.EvaluateShouldIgnoreHit(aHit))
		{
			return EHitResult.IGNORED;
		}
		// A Toa in a unity cutscene, or in a summon whose QTE has not started, makes every hit on
		// this character ignored.
		if (this.m_ToaUnityHandler != null && this.m_ToaUnityHandler.InCutscene)
		{
			return EHitResult.IGNORED;
		}
		if (this.m_ToaSummonHandler != null && this.m_ToaSummonHandler.IsInSummon && !this.m_ToaSummonHandler.IsQTEStarted)
		{
			return EHitResult.IGNORED;
		}
		EHitResult eHitResult = EHitResult.NONE;
		float damage = this.ApplyDamageBoost(aHit.Damage);
		damage = this.ApplyDamageReduction(ref eHitResult, damage, aHit.CanBeBlocked);
		// Unblockable hits cancel the power-attack state before ApplyDamage, so they always play a
		// hurt animation.
		if (!aHit.CanBeBlocked)
		{
			this.m_IsDoingPowerAttack = false;
		}
		bool flag = this.ApplyDamage(aHit, damage);
		if (damage > 0f)
		{
			eHitResult |= EHitResult.SUFFERED_DAMAGE;
		}
		if (flag && this.IsDeathPrevented(aHit))
		{
			eHitResult |= EHitResult.DEATH_PREVENTED;
			this.m_HealthHandler.HealDamage(1f);
			flag = false;
		}
		if (flag)
		{
			eHitResult |= EHitResult.CAUSED_DEATH;
			this.HandleDeath();
		}
		return eHitResult;
	}

	private void StartQTEKnockbackDown()
	{
		// Any running QTE is ended first. The callbacks added below are removed by whichever
		// outcome fires.
		this.QTEHandler.EndQTE();
		this.m_Animator.SetBool("KnockReactionQTESuccess", false);
		BaseQTEParams baseQTEParams = new BaseQTEParams();
		baseQTEParams.QTEType = QTE_Type.TimedTap;
		baseQTEParams.Delay = 0.8f;
		baseQTEParams.Duration = 1.2f;
		float aTriggerDelay = 2f;
		// The BackToFight tutorial step lengthens both the tap window and the trigger delay from
		// 1.2 and 2 seconds to 5 seconds.
		if (MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.BackToFight)
		{
			baseQTEParams.Duration = 5f;
			aTriggerDelay = 5f;
		}
		this.QTEHandler.StartQTE(baseQTEParams, aTriggerDelay, 0.008f);
		this.QTEHandler.QTEFailed += new Action(this.OnQTEFailed);
		this.QTEHandler.QTESucceeded += new Action(this.OnQTESuccess);
		this.m_IsBeingKnockedDownOrBack = true;
	}

	private void UnregisterQTE()
	{
		this.QTEHandler.QTEFailed -= new Action(this.OnQTEFailed);
		this.QTEHandler.QTESucceeded -= new Action(this.OnQTESuccess);
	}

	private void OnQTEFailed()
	{
		this.UnregisterQTE();
		this.m_Animator.SetBool("KnockReactionQTESuccess", false);
	}

	private void OnQTESuccess()
	{
		this.UnregisterQTE();
		this.m_Animator.SetBool("KnockReactionQTESuccess", true);
		// Only a successful QTE clears the knocked flag here. After a failure it stays set until a
		// Ready state is entered.
		this.m_IsBeingKnockedDownOrBack = false;
	}

	private float GetOpponentUnityFormMultiplier()
	{
		Character opponentOf = MonoSingleton<BattleLoaderTemp>.Instance.GetOpponentOf(base.gameObject);
		if (opponentOf.m_UnityHandler != null && opponentOf.m_UnityHandler.IsInUnityForm)
		{
			return opponentOf.m_UnityHandler.DamageMultiplier;
		}
		return 1f;
	}

	private float GetOpponentSummonMultiplier()
	{
		Character opponentOf = MonoSingleton<BattleLoaderTemp>.Instance.GetOpponentOf(base.gameObject);
		if (opponentOf.m_SummonHandler != null && opponentOf.m_SummonHandler.IsInSummon && opponentOf.m_SummonHandler.IsQTESuccess)
		{
			return opponentOf.m_SummonHandler.DamageMultiplier;
		}
		return 1f;
	}

	public void DodgeOpportunity(HitData aHit)
	{
	}

	public virtual void AnimatorStateEnter(int layerIndex)
	{
		HurtID integer = (HurtID)this.m_Animator.GetInteger(this.ID_Hurt);
		this.isDown = Combat_Util.IsCausingDown(integer);
		// The hurt id survives one state entry after being written, and is reset to 0 on any later
		// entry.
		if (!this.m_IsUsingIDHurtThisFrame)
		{
			this.m_Animator.SetInteger(this.ID_Hurt, 0);
		}
		this.m_IsUsingIDHurtThisFrame = false;
		if (!this.m_Animator.RunningStateIsTag(layerIndex, "Hurt"))
		{
			this.m_Animator.SetFloat(this.Power, 1f);
		}
		if (this.m_Animator.RunningStateIsTag(layerIndex, "HurtToOut"))
		{
			this.m_HurtToOuted = true;
		}
		// True when there is no SecondBreathHandler or it is not second breathing; dead or resumed
		// handling waits on this.
		bool flag = this.m_SecondBreathHandler == null || (this.m_SecondBreathHandler != null && !this.m_SecondBreathHandler.IsSecondBreathing);
		if (this.m_Animator.RunningStateIsTag(layerIndex, "Ready"))
		{
			this.m_IsBeingKnockedDownOrBack = false;
			// On Ready, a dead unit is disabled only after a HurtToOut state. Outside a Toa
			// change, the previous Toa is hidden, and the current Toa becomes hurtable at normal
			// time scale unless it just left Block while the timed tap is showing. AI-controlled
			// units are otherwise made hurtable.
			if (!this.m_HealthHandler.IsAlive && flag && this.m_HurtToOuted)
			{
				this.m_CanBeHurt = false;
				base.gameObject.SetActive(false);
				MonoSingleton<BattleLoaderTemp>.Instance.UnitDisabled(base.gameObject);
			}
			else if (!MonoSingleton<BattleLoaderTemp>.Instance.IsChangingToa && base.gameObject == MonoSingleton<BattleLoaderTemp>.Instance.PreviousToa)
			{
				base.gameObject.SetActive(false);
			}
			else if (!MonoSingleton<BattleLoaderTemp>.Instance.IsChangingToa && base.gameObject == MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa && flag && (!this.m_LastEnteredStateIsBlock || !QTEScreen.ActiveScreen.TimedTap.TimedTapController.gameObject.activeInHierarchy))
			{
				this.m_CanBeHurt = true;
				TimeScaleManager.SetTimeScale(1f);
			}
			else if (base.gameObject.GetComponent<AIController>())
			{
				this.m_CanBeHurt = true;
			}
		}
		// Recorded after the Ready checks, so those checks see the state entered before this one.
		this.m_LastEnteredStateIsBlock = this.m_Animator.RunningStateIsTag(layerIndex, "Block");
	}

	public void KnockReaction()
	{
		if (this.isLastHitKnock)
		{
			this.StartQTEKnockbackDown();
		}
	}

	public bool IsDown()
	{
		return this.isDown;
	}

	private void onToaChange(GameObject aNewToa, GameObject aOldToa)
	{
		this.m_ToaUnityHandler = (aNewToa != null) ? aNewToa.GetComponent<UnityHandler>() : null;
		this.m_ToaSummonHandler = (aNewToa != null) ? aNewToa.GetComponent<SummonHandler>() : null;
	}

	private void onOpponentChange(GameObject aNewUnit, GameObject aOldUnit)
	{
		// With no new opponent the field is left as it is, as Start does when there is none.
		if (aNewUnit != null)
		{
			this.m_OpponentHealthHandler = aNewUnit.GetComponent<HealthHandler>();
		}
	}
}
