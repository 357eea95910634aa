/*
 * Runs a summon attack as a cutscene. StartSummon (refused in unity form) hooks the cutscene
 * manager's events, plays the cutscene, hides the HUD and resets both fighters to idle at their
 * start heights. The cutscene's SummonHit animation event deals m_SummonHitData to the current
 * enemy. Its StartQTE event opens the boost QTE, whose result sets IsQTESuccess and the boost
 * behind DamageMultiplier. When the matching cutscene ends, StopSummon clears the flags, unhooks
 * everything and reopens the combo window. HurtHandler reads IsInSummon, IsQTEStarted,
 * IsQTESuccess and DamageMultiplier.
 */
using System;
using BelmeZa;
using UnityEngine;

public class SummonHandler : MonoBehaviour
{
	public ECutsceneId m_SummonCutsceneName;

	public HitData m_SummonHitData;

	public float m_MaxDamageMultiplierOnQTESuccess;

	public ESummonElement m_SummonElement;

	private UnityHandler m_UnityHandler;

	private QTEWindowHandler m_QTEWindowHandler;

	private ComboHandler m_ComboHandler;

	private Animator m_Animator;

	private MotionCurvesHandler m_CurveHandler;

	public float m_QTEDuration = 1f;

	public float m_QTETimeScale = 0.1f;

	/// <summary>
	/// Boost value reported by the QTE. It is reset to 0 at each StartSummon, so DamageMultiplier
	/// is 1 until a QTE completes.
	/// </summary>
	private float m_BoostQTEResult;

	public bool IsInSummon { get; private set; }

	public bool IsQTESuccess { get; private set; }

	public bool IsQTEStarted { get; private set; }

	public bool IsBeingDisabledBySpiders { get; private set; }

	public event Action OnSummonCutsceneStarted = delegate
	{
	};

	public event Action OnSummonCutsceneEnded = delegate
	{
	};

	public float DamageMultiplier
	{
		get
		{
			// For example, a maximum of 2 with a QTE boost of 0.5 gives 1 + 2 × 0.5 = 2.
			return 1f + this.m_MaxDamageMultiplierOnQTESuccess * this.m_BoostQTEResult;
		}
	}

	private void Start()
	{
		this.m_UnityHandler = base.GetComponent<UnityHandler>();
		this.m_QTEWindowHandler = base.GetComponent<QTEWindowHandler>();
		this.m_ComboHandler = base.GetComponent<ComboHandler>();
		this.m_Animator = base.GetComponent<Animator>();
		this.m_CurveHandler = base.GetComponent<MotionCurvesHandler>();
		this.IsInSummon = false;
		this.IsQTEStarted = false;
		this.IsQTESuccess = false;
	}

	private void OnDestroy()
	{
		if (MonoSingleton<BattleLoaderTemp>.IsInstantiated && MonoSingleton<BattleLoaderTemp>.Instance.m_CutsceneManager != null)
		{
			this.UnregisterCutsceneEvents();
		}
	}

	public void StartSummon()
	{
		// Nothing happens in unity form, so no events are hooked and no flags are set.
		if (!this.m_UnityHandler.IsInUnityForm)
		{
			this.IsInSummon = true;
			this.m_BoostQTEResult = 0f;
			this.RegisterCutsceneEvents();
			MonoSingleton<BattleLoaderTemp>.Instance.m_CutsceneManager.PlayCutscene(this.m_SummonCutsceneName);
			this.OnSummonCutsceneStarted();
			MonoSingleton<BattleLoaderTemp>.Instance.HUDOut();
			this.SetupPlayerForSummon();
			this.SetupEnemyForSummon();
		}
	}

	private void StopSummon()
	{
		this.IsInSummon = false;
		this.IsQTEStarted = false;
		this.IsQTESuccess = false;
		this.UnregisterCutsceneEvents();
		this.UnregisterQTEEvents();
		MonoSingleton<BattleLoaderTemp>.Instance.HUDIn();
		// The attack data is cleared before WindowStart, so the combo resumes from no current
		// attack.
		this.m_ComboHandler.CurrentAttackData = null;
		this.m_ComboHandler.WindowStart();
	}

	private void SetupPlayerForSummon()
	{
		Vector3 position = base.gameObject.transform.position;
		// Only the height is forced to the start marker's. Horizontal position is kept, and the
		// same is done for the opponent below.
		position.y = MonoSingleton<BattleLoaderTemp>.Instance.m_PlayerStartPos.transform.position.y;
		this.m_CurveHandler.ForcePosition(position);
		this.m_Animator.SetInteger(ComboHandler.ID_Hurt, 0);
		this.m_Animator.SetInteger(ComboHandler.ID_Attack, 0);
		this.m_Animator.SetTrigger("ResetToIdle");
	}

	private void SetupEnemyForSummon()
	{
		Character opponentOf = MonoSingleton<BattleLoaderTemp>.Instance.GetOpponentOf(base.gameObject);
		Vector3 position = opponentOf.transform.position;
		position.y = MonoSingleton<BattleLoaderTemp>.Instance.m_EnemyStartPos.transform.position.y;
		opponentOf.m_MotionCurveHandler.ForcePosition(position);
		CharacterAnimator component = opponentOf.GetComponent<CharacterAnimator>();
		component.SetInteger(ComboHandler.ID_Hurt, 0);
		component.SetInteger(ComboHandler.ID_Attack, 0);
		component.SetTrigger("ResetToIdle");
	}

	private void OnCutsceneEnd(ECutsceneId aCutsceneName)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log("OnCutsceneEnd");
		}
		// The manager reports every cutscene, so only the end of this summon's own cutscene stops
		// the summon.
		if (this.m_SummonCutsceneName == aCutsceneName)
		{
			this.StopSummon();
			this.OnSummonCutsceneEnded();
		}
	}

	private void OnCutsceneCustomAnimEvent(AnimationEvent aAnimEvent)
	{
		if (aAnimEvent.stringParameter.Equals("SummonHit"))
		{
			this.OnSummonHit(aAnimEvent);
		}
		else if (aAnimEvent.stringParameter.Equals("StartQTE"))
		{
			this.OnStartQTE(aAnimEvent);
		}
	}

	private void OnSummonHit(AnimationEvent aAnimEvent)
	{
		if (this.m_SummonHitData == null)
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogError("OnSummonHit: Hit data not provided");
			}
			return;
		}
		GameObject currentEnemy = MonoSingleton<BattleLoaderTemp>.Instance.CurrentEnemy;
		// The source is the enemy's own position, so the IsHitInRange distance is just the 0.25
		// forward offset, and the hit lands whenever HitRange is above 0.25. CanBeBlocked keeps
		// its default of true.
		Hit hit = new Hit
		{
			HitSourcePosition = currentEnemy.transform.position,
			BaseHit = this.m_SummonHitData,
			CanKill = true
		};
		currentEnemy.GetComponent<HurtHandler>().ReceiveHit(hit);
	}

	private void OnStartQTE(AnimationEvent aAnimEvent)
	{
		BaseQTEParams baseQTEParams = new BaseQTEParams();
		baseQTEParams.QTEType = QTE_Type.SummonBoost;
		baseQTEParams.Duration = this.m_QTEDuration;
		// Set before the QTE starts, so HurtHandler stops ignoring hits as soon as the boost
		// window opens.
		this.IsQTEStarted = true;
		this.m_QTEWindowHandler.StartQTE(baseQTEParams, 0f, this.m_QTETimeScale);
		this.RegisterQTEEvents();
	}

	private void OnQTECompleted(BaseQTEEventArgs aArgs)
	{
		this.UnregisterQTEEvents();
		// Only SummonBoostQTEEventArgs carry a result. Other argument types unhook the handler but
		// leave the success flag and boost unchanged.
		SummonBoostQTEEventArgs summonBoostQTEEventArgs = aArgs as SummonBoostQTEEventArgs;
		if (summonBoostQTEEventArgs != null)
		{
			this.IsQTESuccess = summonBoostQTEEventArgs.IsSuccess;
			this.m_BoostQTEResult = summonBoostQTEEventArgs.boostMultiplier;
		}
	}

	private void RegisterQTEEvents()
	{
		this.m_QTEWindowHandler.QTECompleted += new Action<BaseQTEEventArgs>(this.OnQTECompleted);
	}

	private void UnregisterQTEEvents()
	{
		this.m_QTEWindowHandler.QTECompleted -= new Action<BaseQTEEventArgs>(this.OnQTECompleted);
	}

	private void RegisterCutsceneEvents()
	{
		MonoSingleton<BattleLoaderTemp>.Instance.m_CutsceneManager.OnCutsceneEnd += new Action<ECutsceneId>(this.OnCutsceneEnd);
		MonoSingleton<BattleLoaderTemp>.Instance.m_CutsceneManager.OnCutsceneCustomAnimEvent += new Action<AnimationEvent>(this.OnCutsceneCustomAnimEvent);
	}

	private void UnregisterCutsceneEvents()
	{
		MonoSingleton<BattleLoaderTemp>.Instance.m_CutsceneManager.OnCutsceneEnd -= new Action<ECutsceneId>(this.OnCutsceneEnd);
		MonoSingleton<BattleLoaderTemp>.Instance.m_CutsceneManager.OnCutsceneCustomAnimEvent -= new Action<AnimationEvent>(this.OnCutsceneCustomAnimEvent);
	}

	public void AnimatorStateEnter(int layerIndex)
	{
		if (Function_Util.RunningStateIsTag(this.m_Animator, layerIndex, "HurtSummon"))
		{
			this.IsBeingDisabledBySpiders = true;
		}
	}

	public void AnimatorStateExit(int layerIndex)
	{
		// The flag clears on exit only when the running state is no longer tagged HurtSummon.
		if (!Function_Util.RunningStateIsTag(this.m_Animator, layerIndex, "HurtSummon"))
		{
			this.IsBeingDisabledBySpiders = false;
		}
	}
}
