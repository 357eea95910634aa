/*
 * Runs a charge-then-transform meter for the player character: damage dealt to the enemy and taken
 * by the player adds points until m_PointsNeeded is reached, which marks the form ready and
 * triggers camera feedback. StartUnity then plays a cutscene and snaps both fighters to their
 * start heights, and during it an animation event opens a boost QTE whose result sets attack and
 * defense bonuses. When that cutscene ends, the spirit animal and glow turn on and Update counts
 * the form down until it ends and the meter empties. A separate summon cooldown runs only outside
 * the form and while the form is not ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class UnityHandler : MonoBehaviour
{
  private const float ANIMATOR_PAUSE_SPEED = 0.0000001f;

  public Action<UnityHandler> OnUnityStarted = a => {};
  public Action<UnityHandler> OnUnityEnded = a => {};
  public Action OnUnityReady = () => {};
  public Action OnUnityReadyCanceled = () => {};
  public Action<bool> OnPointUpdate = a => {};
  public Action OnUnityFormStarted = () => {};
  public Action OnSummonReady = () => {};
  public Action OnUnityOut = () => {};

  public ECutsceneId m_UnityMomentCutsceneName;
  public float m_UnityFormDuration = 10f;
  public float m_QTEDuration = 1f;
  public float m_QTETimeScale = 0.1f;

  public float m_PercentOfDamageToEnemy = 0.5f;
  public float m_PercentOfStrongDamageToEnemy = 0.5f;
  public float m_PercentOfDamageToToa = 0.5f;
  public float m_PercentBlockReductionOfDamageWhileInUnityForm = 1.0f;

  public float m_ClashStrengthFactor = 2;
  public float m_SummonCooldownTime = 5;

  public bool CanGenerateUnity { get; set; }

  public bool IsQTESuccess { get; private set; }
  public bool IsQTEStarted { get; private set; }

  public float m_MomentPanSpeed = 2f;
  public float m_MomentGlow = 1.5f;
  public float m_MomentMask = 1f;
  public float m_MomentNoiseScale = 5f;
  public List<Renderer> m_SpiritAnimalParts;

  private QTEWindowHandler m_QTEWindowHandler;
  private float m_BoostQTEAttackBonus = 0;
  /// <summary>
  /// Attack multiplier from the last boost QTE, e.g. a 0.5 attack bonus gives 1.5; it stays 1 until
  /// a boost QTE completes.
  /// </summary>
  public float DamageMultiplier
  {
    get { return 1.0f + m_BoostQTEAttackBonus; }
  }
  private float m_BoostQTEDefenseBonus = 0;
  public float PercentReductionOfDamageWhileInUnityForm
  {
    get { return m_BoostQTEDefenseBonus; }
  }

  private GameObject m_Char;
  private Animator m_Animator;
  private MotionCurvesHandler m_MotionCurvesHandler;

  private bool m_InCutscene = false;
  public bool InCutscene { get { return m_InCutscene; } }

  /// <summary>
  /// Counts down only outside cutscenes and calls StopUnity at zero; m_UnityFormRemainingTime is
  /// set to the same value and decrements alongside it, ending the form through OnUnityOut.
  /// </summary>
  private float m_UnityFormTimer = 0;
  public float m_CurrentPoints { get; private set; } = 0;
  public bool m_IsUnityFormReady { get; private set; } = false;
  public float m_UnityFormRemainingTime { get; private set; } = 0;
  public bool IsInUnityForm { get { return m_UnityFormRemainingTime > 0; } }
  public float m_UnityFormLength { get; private set; } = 0;

  public float m_SummonCooldownTimeRemaining { get; private set; } = 0;
  public bool m_IsSummonReady { get; private set; } = false;
  public bool IsSummonReady { get { return m_IsSummonReady; } }

  /// <summary>
  /// Set when the loader reports the enemy disabled; the next enemy change consumes it.
  /// </summary>
  private bool m_CurrentEnemyDisabled = false;

  private HurtHandler m_HurtHandlerToa;
  private HurtHandler m_HurtHandlerEnemy;

  public ShakeDataSO m_OnUnityMomentReadyShake;
  public float m_OnUnityMomentReadyFOV = 0;
	public float m_OnUnityMomentReadyFOVTransitionDuration = 0;
	private Shaker m_CameraShaker = null;
	private FOVManager m_CameraFOVManager = null;
	private FixedHorizontalFOV m_CameraFixedFOV = null;

  public FxData m_UnityEndFXData;
  private FxListener m_FXListener;
  
  public float m_PointsNeeded;
  public GameObject m_UnityParticle;

  [Header("Glow Settings")]
  public Color m_MomentColor;
  public RData m_MomentNoise;
  public List<SkinnedMeshRenderer> m_SkinnedMeshRenderers;
  private SummonHandler m_SummonHandler;

  void Start()
  {
    BattleLoaderTemp.Instance.OnEnemyChange += onEnemyChange;
    BattleLoaderTemp.Instance.OnEnemyDisabled += onEnemyDisabled;
    
    // The summon starts on a full cooldown rather than ready.
    m_SummonCooldownTimeRemaining = m_SummonCooldownTime;

    m_HurtHandlerToa = GetComponent<HurtHandler>();
    m_HurtHandlerToa.OnDamageReceived += onPlayerDamageReceived;

    m_SummonHandler = GetComponent<SummonHandler>();
    m_SummonHandler.OnSummonCutsceneEnded += OnSummonCutsceneEnded;

    m_HurtHandlerEnemy = BattleLoaderTemp.Instance.CurrentEnemy.GetComponent<HurtHandler>();
    m_HurtHandlerEnemy.OnDamageReceived += onEnemyDamageReceived;

    m_QTEWindowHandler = GetComponent<QTEWindowHandler>();
    m_Char = gameObject;
    m_Animator = GetComponent<Animator>();
    m_MotionCurvesHandler = GetComponent<MotionCurvesHandler>();

    m_CameraShaker = Camera.main.GetComponent<Shaker>();
    m_CameraFOVManager = Camera.main.GetComponent<FOVManager>();
    m_CameraFixedFOV = Camera.main.GetComponent<FixedHorizontalFOV>();
    m_FXListener = GetComponent<FxListener>();

    CanGenerateUnity = true;

    // Glow properties are set once on the renderers' material instances; the effect itself is
    // switched by shader keywords in ToggleUnityVisualEffect.
    SetupMaterialGlow();
    SetActiveSpiritAnimal(false);
  }

  void OnDestroy()
  {
    if(BattleLoaderTemp.IsInstantiated && BattleLoaderTemp.Instance.m_CutsceneManager != null)
    {
      BattleLoaderTemp.Instance.m_CutsceneManager.OnCutsceneEnd -= OnUnityCutsceneEnd;
    }

    if (BattleLoaderTemp.IsInstantiated)
    {
      BattleLoaderTemp.Instance.OnToaChange -= onToaChange;
      BattleLoaderTemp.Instance.OnEnemyChange -= onEnemyChange;
      BattleLoaderTemp.Instance.OnEnemyDisabled -= onEnemyDisabled;
    }

    if (m_HurtHandlerToa != null)
		{
			m_HurtHandlerToa.OnDamageReceived -= onPlayerDamageReceived;
    }

    if (m_HurtHandlerEnemy != null)
		{
			m_HurtHandlerEnemy.OnDamageReceived -= onEnemyDamageReceived;
    }
  }

  void Update()
  {
    // While fighting is not allowed, every timer here freezes, including form time and summon
    // cooldown.
    if (!BattleLoaderTemp.Instance.IsFightingCurrentlyAllowed)
    {
      return;
    }

    if (IsInUnityForm && !m_InCutscene)
    {
      m_UnityFormTimer -= Time.deltaTime;
      if (m_UnityFormTimer <= 0)
      {
        StopUnity();
      }
    }

    // Being ready holds the summon cooldown at zero, which also keeps the countdown branch below
    // from firing OnSummonReady.
    if (m_IsUnityFormReady)
    {
      m_SummonCooldownTimeRemaining = 0;
    }

    if (m_UnityFormRemainingTime > 0)
    {
      m_UnityFormRemainingTime -= Time.deltaTime;
      // During the form the cooldown is refilled every frame, so the summon countdown only starts
      // once the form is over.
      m_SummonCooldownTimeRemaining = m_SummonCooldownTime;
      if (m_UnityFormRemainingTime <= 0)
      {
        Debug.Log("Unity_Ended");
        m_IsUnityFormReady = false;
        m_CurrentPoints = 0;
        OnUnityOut();
      }
    }
    else
    {
      // The cooldown counts down only once the tutorial has reached the form step.
      if (m_SummonCooldownTimeRemaining > 0 && TutorialManager.Instance.CurrentStep >= ETutorialStep.UnityForm)
      {
        m_SummonCooldownTimeRemaining -= Time.deltaTime;
        if (m_SummonCooldownTimeRemaining <= 0)
        {
          OnSummonReady();
          m_IsSummonReady = true;
        }
      }
    }
  }

  /// <summary>
  /// Starts the transformation only when ready, not already in form, not flagged
  /// IsBeingDisabledBySpiders, and with a cutscene manager present; otherwise does nothing. The
  /// cutscene handlers subscribed here are removed in OnUnityCutsceneEnd.
  /// </summary>
  public void StartUnity()
  {
    if (!IsInUnityForm && m_IsUnityFormReady && !m_Char.GetComponent<SummonHandler>().IsBeingDisabledBySpiders && BattleLoaderTemp.Instance.m_CutsceneManager != null)
    {
      BattleLoaderTemp.Instance.m_CutsceneManager.PlayCutscene(m_UnityMomentCutsceneName);
      BattleLoaderTemp.Instance.m_CutsceneManager.OnCutsceneEnd += OnUnityCutsceneEnd;
      BattleLoaderTemp.Instance.m_CutsceneManager.OnCutsceneCustomAnimEvent += OnCutsceneCustomAnimEvent;

      SetupPlayerForSummon();
      SetupEnemyForSummon();

      m_InCutscene = true;
      BattleLoaderTemp.Instance.HUDOut();
      OnUnityStarted(this);
      // Points go to zero here, but m_IsUnityFormReady stays true until the cutscene ends, so
      // addPoints keeps ignoring damage during the cutscene.
      m_CurrentPoints = 0;

      if (TutorialManager.Instance.CurrentStep == ETutorialStep.UnityForm)
      {
        TutorialManager.Instance.NextStep();
      }
    }
  }

  /// <summary>
  /// A small positive value lets the next Update's countdown cross zero and fire OnSummonReady,
  /// under the same tutorial, form and readiness conditions.
  /// </summary>
  public void ForceSummonReady()
  {
    m_SummonCooldownTimeRemaining = 0.01f;
  }

  /// <summary>
  /// Adds a full meter's worth of points, but does nothing while already ready or in form.
  /// </summary>
  public void ForceUnityReady()
  {
    addPoints(m_PointsNeeded);
  }

  /// <summary>
  /// Only hides visuals and raises OnUnityEnded; points and readiness are reset by Update when the
  /// remaining time runs out.
  /// </summary>
  private void StopUnity()
  {
    SetActiveSpiritAnimal(false);
    ToggleUnityVisualEffect(false);
    OnUnityEnded(this);
  }

  private void SetupMaterialGlow()
  {
    for (int i = 0; i < m_SkinnedMeshRenderers.Count; ++i)
    {
      m_SkinnedMeshRenderers[i].material.SetColor("_UnityMomentColor", m_MomentColor);
      m_SkinnedMeshRenderers[i].material.SetFloat("_UnityMomentPanSpeed", m_MomentPanSpeed);
      m_SkinnedMeshRenderers[i].material.SetFloat("_UnityMomentGlow", m_MomentGlow);
      m_SkinnedMeshRenderers[i].material.SetFloat("_UnityMomentMask", m_MomentMask);
      m_SkinnedMeshRenderers[i].material.SetTexture("_UnityMomentNoise", m_MomentNoise.target as Texture);
      m_SkinnedMeshRenderers[i].material.SetFloat("_UnityMomentNoiseScale", m_MomentNoiseScale);
    }
  }

  /// <summary>
  /// Other cutscenes also raise this event, so only the form's own cutscene id proceeds.
  /// </summary>
  void OnUnityCutsceneEnd(ECutsceneId aCutsceneName)
  {
    if (aCutsceneName == m_UnityMomentCutsceneName)
    {
      BattleLoaderTemp.Instance.m_CutsceneManager.OnCutsceneEnd -= OnUnityCutsceneEnd;
      BattleLoaderTemp.Instance.m_CutsceneManager.OnCutsceneCustomAnimEvent -= OnCutsceneCustomAnimEvent;

      SetupPlayerForSummon();
      SetupEnemyForSummon();

      ResumePlayerLogic();
      ResumeEnemyLogic();

      SetActiveSpiritAnimal(true);
      ToggleUnityVisualEffect(true);
      BattleLoaderTemp.Instance.HUDIn();

      m_InCutscene = false;



      // The form lasts m_UnityFormDuration, 10 seconds by default, with all three timers starting
      // equal.
      m_UnityFormTimer = m_UnityFormDuration;
      m_UnityFormLength = m_UnityFormTimer;
      m_UnityFormRemainingTime = m_UnityFormTimer;

      // Readiness is cleared now, yet addPoints stays blocked while m_UnityFormRemainingTime is
      // above zero.
      m_IsUnityFormReady = false;
      OnUnityFormStarted();
    }
  }

  void OnCutsceneCustomAnimEvent(AnimationEvent aAnimEvent)
  {
    // Only the "StartQTE" string parameter starts the boost QTE; other custom events are ignored.
    if (aAnimEvent.stringParameter.Equals("StartQTE"))
    {
      OnStartQTE(aAnimEvent);
    }
  }

  void OnStartQTE(AnimationEvent aAnimEvent)
  {
    BaseQTEParams qteParams = new BaseQTEParams();
    qteParams.QTEType = QTE_Type.UnityBoost;
    qteParams.Duration = m_QTEDuration;

    IsQTEStarted = true;
    // Opens the QTE for m_QTEDuration with time scaled to m_QTETimeScale (0.1 by default); the
    // completion handler unsubscribes itself.
    m_QTEWindowHandler.StartQTE(qteParams, 0f, m_QTETimeScale);
    m_QTEWindowHandler.QTECompleted += OnQTECompleted;
  }

  void OnQTECompleted(BaseQTEEventArgs aArgs)
  {
    m_QTEWindowHandler.QTECompleted -= OnQTECompleted;

    // Completion args of another type leave the previous bonuses and success flag unchanged.
    UnityBoostQTEEventArgs unityArgs = aArgs as UnityBoostQTEEventArgs;
    if (unityArgs != null)
    {
      IsQTESuccess = unityArgs.IsSuccess;
      m_BoostQTEAttackBonus = unityArgs.UnityAttackBoost;
      m_BoostQTEDefenseBonus = unityArgs.UnityDefenseBoost;
    }
  }

  void ToggleUnityVisualEffect(bool aIsActive)
  {
    m_UnityParticle.SetActive(aIsActive);

    // Exactly one of the two shader keywords ends up enabled on each renderer's material.
    string keywordDisable = "UNITYMOMENT_ON";
    string keywordEnable = "UNITYMOMENT_OFF";
    if (aIsActive)
    {
      keywordDisable = "UNITYMOMENT_OFF";
      keywordEnable = "UNITYMOMENT_ON";
    }

    for (int i = 0; i < m_SkinnedMeshRenderers.Count; ++i)
    {
      m_SkinnedMeshRenderers[i].material.DisableKeyword(keywordDisable);
      m_SkinnedMeshRenderers[i].material.EnableKeyword(keywordEnable);
    }
  }

  void PausePlayerLogic()
  {
    m_Animator.speed = ANIMATOR_PAUSE_SPEED;
  }

  void PauseEnemyLogic()
  {
    BattleLoaderTemp.Instance.CurrentEnemy.GetComponent<Animator>().speed = ANIMATOR_PAUSE_SPEED;
  }

  void ResumePlayerLogic() 
  {
    m_Animator.speed = 1f;
  }

  void ResumeEnemyLogic() 
  {
    BattleLoaderTemp.Instance.CurrentEnemy.GetComponent<Animator>().speed = 1f;
  }

	private void SetupPlayerForSummon()
	{
		// Keeps the current x and z and takes only the height from the player start point.
		Vector3 towards = m_Char.gameObject.transform.position;
		towards.y = BattleLoaderTemp.Instance.m_PlayerStartPos.transform.position.y;

		m_MotionCurvesHandler.ForcePosition(towards);

		m_Animator.SetInteger(ComboHandler.ID_Hurt,	0);
		m_Animator.SetInteger(ComboHandler.ID_Attack, 0);
		m_Animator.SetTrigger("ResetToIdle");
	}

	private void SetupEnemyForSummon()
	{
		// Same snap and reset as for the player, applied to the opponent the loader reports, using
		// the enemy start height.
		Character enemy = BattleLoaderTemp.Instance.GetOpponentOf(m_Char.gameObject);

		Vector3 towards = enemy.transform.position;
		towards.y = BattleLoaderTemp.Instance.m_EnemyStartPos.transform.position.y;

		enemy.m_MotionCurveHandler.ForcePosition(towards);

    CharacterAnimator enemyAnimator = enemy.GetComponent<CharacterAnimator>();
    enemyAnimator.SetInteger(ComboHandler.ID_Hurt, 0);
    enemyAnimator.SetInteger(ComboHandler.ID_Attack, 0);
    enemyAnimator.SetTrigger("ResetToIdle");
	}

  void SetActiveSpiritAnimal(bool aActive)
  {
    foreach (var mesh in m_SpiritAnimalParts)
    {
      mesh.gameObject.SetActive(aActive);
    }
    // The end FX plays on every call, whether showing or hiding the parts, including the hide done
    // in Start.
    if (m_FXListener != null && m_UnityEndFXData != null)
    {
      m_FXListener.FxEvent(m_UnityEndFXData);
    }
  }

  private void onPlayerDamageReceived(float aDamage)
  {
    // Damage only charges the meter past tutorial step 12; e.g. 40 damage taken with the default
    // 0.5 factor adds 20 points.
    if (TutorialManager.Instance.CurrentStepNumber() > 12)
    {
      addPoints(aDamage * m_PercentOfDamageToToa);
    }
  }

  private void onEnemyDamageReceived(float aDamage)
  {
    if (TutorialManager.Instance.CurrentStepNumber() > 12)
    {
      float pointsBonus = 0;
      pointsBonus = aDamage * m_PercentOfDamageToEnemy;
      addPoints(pointsBonus);
    }
  }
  
  /// <summary>
  /// Lowers the meter, clamped at zero; dropping below the threshold from full cancels readiness
  /// and restarts the summon cooldown. E.g. needed 100, at 100, removing 30 leaves 70 and raises
  /// OnUnityReadyCanceled.
  /// </summary>
  public void RemovePoints(float aPoints)
  {
    bool wasReady = (m_CurrentPoints >= m_PointsNeeded);

    m_CurrentPoints -= aPoints;
    if (m_CurrentPoints <= 0)
    {
      m_CurrentPoints = 0;
    }

    if (wasReady && m_CurrentPoints < m_PointsNeeded)
    {
      m_SummonCooldownTimeRemaining = m_SummonCooldownTime;
      OnUnityReadyCanceled();
      m_IsUnityFormReady = false;
    }

    OnPointUpdate(true);
  }

  /// <summary>
  /// Ignored while ready or in form. The meter is clamped to the threshold: needed 100, at 80,
  /// adding 30 stops at 100 and fires OnUnityReady plus camera feedback once.
  /// </summary>
  private void addPoints(float aPoints)
  {
    if (m_IsUnityFormReady || m_UnityFormRemainingTime > 0)
    {
      return;
    }

    m_CurrentPoints += aPoints;
    if (m_CurrentPoints >= m_PointsNeeded)
    {
      m_CurrentPoints = m_PointsNeeded;
      m_IsUnityFormReady = true;
      OnUnityReady();
      GiveFeedbackUnityReady();
    }
    
    OnPointUpdate(false);
  }

  private void GiveFeedbackUnityReady()
  {
    if (m_CameraShaker != null && m_OnUnityMomentReadyShake != null)
    {
      m_CameraShaker.CustomShake(m_OnUnityMomentReadyShake.m_Data);
    }
    
    // The FOV pulse needs a positive target, a non-negative duration and both camera components.
    if (m_OnUnityMomentReadyFOV > 0 && m_OnUnityMomentReadyFOVTransitionDuration >= 0 && m_CameraFixedFOV != null && m_CameraFOVManager != null)
    {
      StartCoroutine(UnityReadyChangeFOV());
    }
  }

  /// <summary>
  /// Moves to the converted FOV over the duration, waits that long, then returns to default over
  /// the same duration, so e.g. 0.5 s makes a 1 s pulse.
  /// </summary>
  private IEnumerator UnityReadyChangeFOV()
  {
    float wantedFov = m_CameraFixedFOV.ConvertVerticalFOV(m_OnUnityMomentReadyFOV);
    m_CameraFOVManager.ChangeFOV(wantedFov, m_OnUnityMomentReadyFOVTransitionDuration);
    yield return new WaitForSeconds(m_OnUnityMomentReadyFOVTransitionDuration);
    m_CameraFOVManager.ResetToDefaultFOV(m_OnUnityMomentReadyFOVTransitionDuration);
  }

  /// <summary>
  /// A new player character starts with an empty meter and no active form; the damage subscription
  /// moves to the new one's HurtHandler.
  /// </summary>
  void onToaChange(GameObject aNewToa, GameObject aOldToa)
  {
    m_CurrentPoints = 0;
    m_IsUnityFormReady = false;
    m_UnityFormRemainingTime = 0;

    if (aOldToa != null)
    {
      m_HurtHandlerToa.OnDamageReceived -= onPlayerDamageReceived;
    }
    if (aNewToa != null)
    {
      m_HurtHandlerToa = aNewToa.GetComponent<HurtHandler>();
      m_HurtHandlerToa.OnDamageReceived += onPlayerDamageReceived;
    }
  }

  void onEnemyDisabled(GameObject aNewEnemy, int aEnemyId)
  {
    m_CurrentEnemyDisabled = true;
  }

  /// <summary>
  /// Moves the damage subscription to the new enemy; if it replaced a disabled one mid-cutscene,
  /// the new enemy is also snapped and reset for the cutscene.
  /// </summary>
  void onEnemyChange(GameObject aNewEnemy, GameObject aOldEnemy)
  {
    if (aOldEnemy != null)
    {
      m_HurtHandlerEnemy.OnDamageReceived -= onEnemyDamageReceived;
    }
    if (aNewEnemy != null)
    {
      m_HurtHandlerEnemy = aNewEnemy.GetComponent<HurtHandler>();
      m_HurtHandlerEnemy.OnDamageReceived += onEnemyDamageReceived;
    }

    if (m_CurrentEnemyDisabled)
    {
      if (m_InCutscene)
      {
        SetupEnemyForSummon();
      }

      m_CurrentEnemyDisabled = false;
    }
  }

  /// <summary>
  /// Summoning restarts the full cooldown and clears readiness.
  /// </summary>
  private void OnSummonCutsceneEnded()
  {
    m_SummonCooldownTimeRemaining = m_SummonCooldownTime;
    m_IsSummonReady = false;
  }

  #region CHEATS
  /// <summary>
  /// aPercent is a fraction of the threshold: 0.25 with 100 needed adds 25 points.
  /// </summary>
  public void CHEATS_ADD_PERCENT(float aPercent)
  {
    addPoints(m_PointsNeeded * aPercent);
  }
  #endregion
}
