/*
 * Runs the player's attack chain. Each animator state entry resets the per-attack state, and
 * entering Ready or Move makes Update call WindowStart every frame. StartQTE builds the next QTE
 * from the current attack's next options and subscribes to the QTE handler's outcome events. A
 * success or a chosen swipe direction sets m_NextAttackData, which ChainAttack writes to the
 * animator. Animation events call Hit, which finds the hit within the current attack, sends it to
 * the enemy's HurtHandler and tracks the consecutive weak-melee sequence that swipe windows
 * require. The FOV and the aerial and ranged camera transitions follow the open QTE and the next
 * attack.
 */
using UnityEngine;
using UnityEngine.UI;
using BelmeZa;
using System.Collections.Generic;

public class ComboHandler : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the lead attack, used whenever there is no current attack. Hit looks entries up
    /// by id_Attack. OnWindowStart reports indexes into this list, and CounterHandler sets entry 2
    /// as the current attack.
    /// </summary>
    public List<AttackData> AttackDataList;
    public HitData TugOfWarWinHit;

    public CameraControllerTransitionSO m_CameraAerialIn;
    public CameraControllerTransitionSO m_CameraAerialOut;
    public CameraControllerTransitionSO m_CameraRangedIn;
    public CameraControllerTransitionSO m_CameraRangedOut;
    /// <summary>
    /// A vertical FOV, converted through FixedHorizontalFOV before it is applied, and only while
    /// the active camera controller is named "CombatCamera".
    /// </summary>
    public float m_FOVGenericQTE = 50f;
    public float m_FOVGenericQTETransitionDuration = 0.05f;
    public float m_RemoveFOVGenericQTETransitionDuration = 0.2f;

    private HurtHandler m_EnemyHurtHandler;
    private EnemySummonHandler m_EnemySummonHandler;
    private SummonHandler m_SummonHandler;

    private UnityHandler m_UnityHandler;
    /// <summary>
    /// Set on entering Ready or Move and cleared on every other state entry; while it is true,
    /// Update tries to open a window each frame.
    /// </summary>
    private bool m_ReadyForLeadAttack = false;
    /// <summary>
    /// Set on entering Block. On the next state entry, a running QTE survives only if that new
    /// state is Ready and the timed-tap controller is active.
    /// </summary>
    private bool m_LastEnteredStateIsBlock;
    private CounterHandler m_CounterHandler;
    private CharacterAnimator m_Animator;
    private QTEWindowHandler m_QTEHandler;

    private AttackData m_CurrentAttackData;
    private AttackData m_NextAttackData;
    /// <summary>
    /// Set to -1 by every state entry. Hit raises it for a repeated attack id and sets it to 0 for
    /// a new attack or on wrap-around.
    /// </summary>
    private int m_CurrentHitIndex;

    private CameraBlender m_CameraBlender;
    private FOVManager m_FOVManager;
    private FixedHorizontalFOV m_FixedFOV;

    /// <summary>
    /// While true, WindowStart opens nothing; only a change to a non-null enemy clears it.
    /// </summary>
    private bool m_LastHitCausedEnemyDeath = false;

    /// <summary>
    /// Last attack of the current consecutive weak-melee run, reset on entering Ready. StartQTE
    /// opens swipe windows only when this is Weak_Ground_102 or Dodge_900.
    /// </summary>
    private AttackID m_LastAttackHit_Consecutive = AttackID.Attack_None;

    public System.Action<AttackData> OnHit = delegate { };
    public System.Action OnReady = delegate { };
    /// <summary>
    /// Receives the attack option index and the window duration; the duration stays -1 when no
    /// timed window is set.
    /// </summary>
    public System.Action<int, float> OnWindowStart = delegate { };
    public System.Action OnWindowEnd = delegate { };
    public System.Action OnQTESucceed = delegate { };
    public System.Action OnQTEEnd = delegate { };

    public static readonly int ID_Attack = Animator.StringToHash("ID_Attack");
    public static readonly int ID_Hurt = Animator.StringToHash("ID_Hurt");

    /// <summary>
    /// A new QTE only opens when an enemy is there, none is running and no summon, enemy summon or
    /// cutscene is in progress.
    /// </summary>
    public bool CanStartQTE { get { return !m_QTEHandler.IsQTEStarted && !m_SummonHandler.IsInSummon && m_EnemySummonHandler != null && !m_EnemySummonHandler.SummonActive && !m_UnityHandler.InCutscene; } }

    public bool IsReady { get; private set; }

    public AttackData CurrentAttackData
    {
        // Write-only; CounterHandler uses it so that the next StartQTE reads the chosen attack's
        // next options.
        set { m_CurrentAttackData = value; }
    }

    public bool IsAttacking { get; private set; }

    public bool IsComboing { get; private set; }

    void Start()
    {
        m_Animator = GetComponent<CharacterAnimator>();
        m_QTEHandler = GetComponent<QTEWindowHandler>();
        m_CounterHandler = GetComponent<CounterHandler>();
        m_SummonHandler = GetComponent<SummonHandler>();
        m_UnityHandler = GetComponent<UnityHandler>();

        // Cached from the enemy present at Start; onEnemyChange replaces them.
        m_EnemyHurtHandler = BattleLoaderTemp.Instance.CurrentEnemy.GetComponent<HurtHandler>();
        m_EnemySummonHandler = BattleLoaderTemp.Instance.CurrentEnemy.GetComponent<EnemySummonHandler>();
        BattleLoaderTemp.Instance.OnEnemyChange += onEnemyChange;

        m_CameraBlender = Camera.main.GetComponent<CameraBlender>();
        m_FOVManager = m_CameraBlender.GetComponent<FOVManager>();
        m_FixedFOV = m_CameraBlender.GetComponent<FixedHorizontalFOV>();
    }

    void OnDestroy()
    {
        // Checks IsInstantiated so that teardown never reaches for a BattleLoaderTemp instance
        // that is gone.
        if (BattleLoaderTemp.IsInstantiated)
            BattleLoaderTemp.Instance.OnEnemyChange -= onEnemyChange;
        // Drops any QTE subscriptions left from a window that is still open.
        UnregisterQTEEvent();
    }

    void Update()
    {
        // Repeated calls are filtered by CanStartQTE, which includes the handler's IsQTEStarted
        // check.
        if (m_ReadyForLeadAttack == true)
            WindowStart();
    }

    public void AnimatorStateEnter(int layerIndex)
    {
        // Stop QTE
        if (m_LastEnteredStateIsBlock == false || !m_Animator.RunningStateIsTag(layerIndex, "Ready") || QTEScreen.ActiveScreen.TimedTap.TimedTapController.gameObject.activeInHierarchy == false)
        {
            // This lets a timed-tap QTE opened during a block carry over into Ready; every other
            // transition ends the running QTE.
            m_QTEHandler.EndQTE();
            OnWindowEnd();
        }

        // Clearing the queued attack and the animator's attack integer here means a chained attack
        // is triggered only once.
        m_CurrentAttackData = null;
        m_CurrentHitIndex = -1;
        m_NextAttackData = null;

        IsReady = false;
        m_ReadyForLeadAttack = false;
        IsAttacking = false;
        m_Animator.SetInteger(ID_Attack, 0);
        m_LastEnteredStateIsBlock = false;

        if (m_Animator.RunningStateIsTag(layerIndex, "Attack")) // ATTACK STATE BEGIN
        {
            IsAttacking = true;
        }
        else if (m_Animator.RunningStateIsTag(layerIndex, "Ready")) // READY ENTER
        {
            // Ready ends any combo and restarts the consecutive-hit tracking.
            IsReady = true;
            m_ReadyForLeadAttack = true;
            IsComboing = false;
            m_LastAttackHit_Consecutive = AttackID.Attack_None;

            // After the reset above, the range is the first hit range of AttackDataList[0]. For
            // example, a range of 2.5 gives a preferred distance of 2.0, half a unit inside reach.
            float bestDistance = GetNextAttackRange() - .5f;
            GetComponent<CombatPositionHandler>().BestDistanceWithOpponent = bestDistance;

            OnReady();
        }
        else if (m_Animator.RunningStateIsTag(layerIndex, "HurtSummon"))
        {
            m_EnemySummonHandler.StartQTE();
        }
        else if (m_Animator.RunningStateIsTag(layerIndex, "TugOfWar"))
        {
            TugOfWarHandler.Instance.StartTugOfWarQTE();
        }
        else if (m_Animator.RunningStateIsTag(layerIndex, "Hurt"))
        {
            CheckUnregisterAllComboCamera();
        }
        else if (m_Animator.RunningStateIsTag(layerIndex, "Move"))
        {
            // Move also polls for a lead attack but does not set IsReady.
            m_ReadyForLeadAttack = true;
        }
        else if (m_Animator.RunningStateIsTag(layerIndex, "Block"))
        {
            m_LastEnteredStateIsBlock = true;
        }
    }

    // ANIMATION EVENT
    public void Hit(int attackId)
    {
        // A repeated event with the same id is the next hit of the same attack.
        if (m_CurrentAttackData != null && (int)m_CurrentAttackData.id_Attack == attackId) // Attaque continue
        {
            m_CurrentHitIndex++;
        }
        else // Nouvelle attaque
        {
            // A different id starts a new attack at hit 0.
            m_CurrentAttackData = AttackDataList.Find(a => (int)a.id_Attack == attackId);
            m_CurrentHitIndex = 0;
            if (m_CurrentAttackData == null)
                Debug.LogError("Attack not Found: " + attackId);
        }

        // True only for a first hit that is not a wrap-around. For an attack with 3 hits, events
        // give indexes 0, 1 and 2, and a fourth event wraps to 0 without counting.
        bool isAttackCounter = false;

        // Perte de combo on revient à la première attaque
        if (m_CurrentHitIndex >= m_CurrentAttackData.Hits.Count)
        {
            m_CurrentHitIndex = 0;
        }
        else if(m_CurrentHitIndex == 0)
        {
            isAttackCounter = true;
        }

        // Power attacks are sent as unblockable.
        Hit hit = new Hit{
            HitSourcePosition = transform.position,
            BaseHit = m_CurrentAttackData.Hits[m_CurrentHitIndex],
            CanKill = true,
            CanBeBlocked = !Combat_Util.IsPowerAttack(m_CurrentAttackData.id_Attack)
        };

        if (m_CurrentAttackData.id_Attack == AttackID.Attack_Weak_Ground_102)
        {
            // Only for Weak_Ground_102, the enemy's CanCounter is switched off for the duration of
            // ReceiveHit and restored right after it.
            m_EnemyHurtHandler.CanCounter = false;
        }

        EHitResult hitResult = m_EnemyHurtHandler.ReceiveHit(hit);

        if (m_CurrentAttackData.id_Attack == AttackID.Attack_Weak_Ground_102)
        {
            m_EnemyHurtHandler.CanCounter = true;
        }

        // IGNORED is a flag bit, so it is tested with a mask. Only a counted first hit that was
        // not ignored raises OnHit and updates the tracker.
        if (isAttackCounter && (hitResult & EHitResult.IGNORED) == 0)
        {
            OnHit(m_CurrentAttackData);

            // && binds tighter than ||, so Dodge_900 is recorded whatever the weak-melee check
            // gives. A weak melee hit is recorded when the tracker's value is 0 and the attack is
            // Weak_Ground_100, or when its id is exactly one above the tracker. For example, 100,
            // 101, 102 advances the tracker to 102, while a second 101 after 101 leaves it
            // unchanged.
            if (Combat_Util.IsWeakMeleeAttack(m_CurrentAttackData.id_Attack) &&
                (((int)m_LastAttackHit_Consecutive == 0 && m_CurrentAttackData.id_Attack == AttackID.Attack_Weak_Ground_100) ||
                ((int)m_LastAttackHit_Consecutive != 0 && (int)m_LastAttackHit_Consecutive + 1 == (int)m_CurrentAttackData.id_Attack)) ||
                m_CurrentAttackData.id_Attack == AttackID.Attack_Dodge_900)
            {
                m_LastAttackHit_Consecutive = m_CurrentAttackData.id_Attack;
            }
        }

        // Updated for every hit, including ignored and wrapped ones.
        m_LastHitCausedEnemyDeath = Function_Util.HasFlag(hitResult, EHitResult.CAUSED_DEATH);
    }

    public void WindowStart()
    {   
        // Also needs the opponent within the range of the next attack.
        if (CanStartQTE && IsOpponentInAttackRange() && !m_LastHitCausedEnemyDeath)
        {
            StartQTE();
        }
    }

    public void StartQTE()
    {
        BaseQTEParams nextQTE = null;

        // Stays -1 in the lead-attack and power-attack restart cases.
        float winDuration = -1f;
        float timeScale = 1f;
        // 0 for the lead attack, 3 for swipe windows, and otherwise the next option's position in
        // AttackDataList (FindIndex gives -1 when it is absent).
        int attackOptionIndex = 0;

        if (m_CurrentAttackData == null) // Si première attaque
        {
            nextQTE = AttackDataList[0].QTE_Params;
        }
        else if (m_CurrentAttackData.NextAttackOptions.Count > 0 && Combat_Util.IsPowerAttack(m_CurrentAttackData.NextAttackOptions[0].id_Attack) && m_EnemyHurtHandler.m_IsDoingPowerAttack)
        {
            // When the next option is a power attack and the enemy is itself doing one, the chain
            // restarts from the lead attack. Because the current attack is now null,
            // CheckQTECamera skips the FOV change and a success chains AttackDataList[0].
            m_CurrentAttackData = null;
            nextQTE = AttackDataList[0].QTE_Params;
        }
        else if (m_CurrentAttackData.NextAttackOptions.Count > 1 && (m_LastAttackHit_Consecutive == AttackID.Attack_Weak_Ground_102 || m_LastAttackHit_Consecutive == AttackID.Attack_Dodge_900)
                    && BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.IsFightingCurrentlyAllowed)
        {
            // Fenêtre d'attaque swipe
            winDuration = m_CurrentAttackData.WindowDuration;
            timeScale = m_CurrentAttackData.WindowTimeScale;


            // During the PowerAttack tutorial step the window never expires and its time scale is
            // 0.
            if (BelmeZa.MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.PowerAttack)
            {
                winDuration = float.MaxValue;
                timeScale = 0f;
            }

            // Reached only with at least two next options, a run ending on 102 or Dodge_900, and
            // fighting allowed. Each direction's option counts only if its skill (COMBO_MOVE_1 to
            // 4) is unlocked.
            AttackData nextSwipeRight = GetNextSimpleSwipeCombo(SwipeDirection.Right);
            AttackData nextSwipeUp = GetNextSimpleSwipeCombo(SwipeDirection.Up);
            AttackData nextSwipeDown = GetNextSimpleSwipeCombo(SwipeDirection.Down);
            AttackData nextSwipeLeft = GetNextSimpleSwipeCombo(SwipeDirection.Left);

            // With no unlocked direction no QTE opens, and the PowerAttack tutorial step advances
            // here.
            if (nextSwipeRight == null && nextSwipeUp == null && nextSwipeDown == null && nextSwipeLeft == null)
            {
                nextQTE = null;
                if (BelmeZa.MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.PowerAttack)
                {
                    BelmeZa.MonoSingleton<TutorialManager>.Instance.NextStep();
                }
            }
            else
            {
                // Get next com
                BaseQTEParams qte = new BaseQTEParams();

                // Options are added in a fixed order (Up, Right, Down, Left). For example, with
                // only Left and Right unlocked the list is [Right, Left].
                if (nextSwipeUp != null)
                    qte.SwipeOptions.Add(SwipeDirection.Up);
                if (nextSwipeRight != null)
                    qte.SwipeOptions.Add(SwipeDirection.Right);
                if (nextSwipeDown != null)
                    qte.SwipeOptions.Add(SwipeDirection.Down);
                if (nextSwipeLeft != null)
                    qte.SwipeOptions.Add(SwipeDirection.Left);

                qte.QTEType = QTE_Type.ChoiceSwipe;
                // While this is true, CounterHandler refuses to open a dodge QTE; it is reset on
                // entering Ready.
                IsComboing = true;
                nextQTE = qte;
            }

            // Attack QTE options
            attackOptionIndex = 3;
        }
        else if(m_CurrentAttackData.NextAttackOptions.Count > 0)
        {
            // A single SimpleSwipe next option becomes a one-direction ChoiceSwipe only under the
            // same skill, run and fighting checks as above; otherwise no QTE opens.
            if (m_CurrentAttackData.NextAttackOptions[0].QTE_ForThisAttack == QTE_Type.SimpleSwipe)
            {
                if(IsSwipeUnlocked(m_CurrentAttackData.NextAttackOptions[0].QTE_Params.Direction) &&
                    (m_LastAttackHit_Consecutive == AttackID.Attack_Weak_Ground_102 || m_LastAttackHit_Consecutive == AttackID.Attack_Dodge_900) &&
                    BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.IsFightingCurrentlyAllowed)
                {
                    BaseQTEParams attackQTE = new BaseQTEParams();
                    attackQTE.SwipeOptions.Add(m_CurrentAttackData.NextAttackOptions[0].QTE_Params.Direction);
                    attackQTE.QTEType = QTE_Type.ChoiceSwipe;
                    IsComboing = true;
                    nextQTE = attackQTE;
                }
                else
                {
                    nextQTE = null;
                }

                attackOptionIndex = 3;
            }
            else
            {
                // Any other next option uses its own QTE parameters.
                nextQTE = m_CurrentAttackData.NextAttackOptions[0].QTE_Params;

                // Get attack option index
                attackOptionIndex = AttackDataList.FindIndex(x => x.id_Attack == m_CurrentAttackData.NextAttackOptions[0].id_Attack);
            }

            // Both cases of this branch take their timing from the current attack.
            winDuration = m_CurrentAttackData.WindowDuration;
            timeScale = m_CurrentAttackData.WindowTimeScale;
        }

        // Raised on every call, including when no QTE follows.
        OnWindowStart(attackOptionIndex, winDuration);

        if (nextQTE != null)
        {
            m_QTEHandler.StartQTE(nextQTE, winDuration, timeScale);
            // All three handlers are removed together by UnregisterQTEEvent on a fail, a success
            // or a direction choice, so one window holds at most one set of subscriptions.
            m_QTEHandler.QTEFailed += UnregisterQTEEvent;
            m_QTEHandler.QTESucceeded += OnQTESucceeded;
            m_QTEHandler.QTEDirectionChosen += OnQTEDirectionChosen;

            CheckQTECamera(nextQTE);
        }
    }

    /// <summary>
    /// Maps each swipe direction to its unlocking skill; any other value gives NONE.
    /// </summary>
    private ESkill SwipeComboAssociation(SwipeDirection aSwipeDirection)
    {
        switch (aSwipeDirection)
        {
            case SwipeDirection.Right:
                return ESkill.COMBO_MOVE_1;
            case SwipeDirection.Up:
                return ESkill.COMBO_MOVE_2;
            case SwipeDirection.Down:
                return ESkill.COMBO_MOVE_3;
            case SwipeDirection.Left:
                return ESkill.COMBO_MOVE_4;
        }

        return ESkill.NONE;
    }

    private bool IsSwipeUnlocked(SwipeDirection aSwipeDirection)
    {
        ESkill sk = SwipeComboAssociation(aSwipeDirection);
        return MonoSingleton<SkillManager>.Instance.HasSkill(sk);
    }

    /// <summary>
    /// Returns null when the direction is locked or no SimpleSwipe next option uses it; requires
    /// m_CurrentAttackData to be set.
    /// </summary>
    private AttackData GetNextSimpleSwipeCombo(SwipeDirection aSwipeDirection)
    {
        if (IsSwipeUnlocked(aSwipeDirection) == false)
            return null;
        return m_CurrentAttackData.NextAttackOptions.Find(a => a.QTE_ForThisAttack == QTE_Type.SimpleSwipe 
                                                            && a.QTE_Params.Direction == aSwipeDirection);
    }

    /// <summary>
    /// Camera transitions are chosen from the queued attack before it reaches the animator. A null
    /// queued attack leaves ID_Attack at the 0 written on state entry, so the chain stops.
    /// </summary>
    public void ChainAttack()
    {
        CheckForAerialCamera();
        CheckRangedCamera();
        if (m_NextAttackData != null)
        {
            m_Animator.SetInteger(ID_Attack, (int)m_NextAttackData.id_Attack);

            if (BelmeZa.MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.WeakAttack)
            {
                // In the WeakAttack tutorial, 100, 101 and 102 show 1, 2 and 3, and 102 also
                // advances the step.
                switch ((int)m_NextAttackData.id_Attack)
                {
                    case (int)AttackID.Attack_Weak_Ground_100:
                        BelmeZa.MonoSingleton<TutorialManager>.Instance.DisplayNumber(1);
                        break;
                    case (int)AttackID.Attack_Weak_Ground_101:
                        BelmeZa.MonoSingleton<TutorialManager>.Instance.DisplayNumber(2);
                        break;
                    case (int)AttackID.Attack_Weak_Ground_102:
                        BelmeZa.MonoSingleton<TutorialManager>.Instance.DisplayNumber(3);
                        BelmeZa.MonoSingleton<TutorialManager>.Instance.NextStep();
                        break;
                    default:
                        break;
                }
            }
        }
        else if (BelmeZa.MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.WeakAttack && !BelmeZa.MonoSingleton<TutorialManager>.Instance.GoingToNextStep)
            BelmeZa.MonoSingleton<TutorialManager>.Instance.DisplayNumber(0);
    }

    // ================================================================== //
    // ###################### QTE EVENT OBSERVER ##################### //
    // ================================================================== //

    // ### QTE Succeeded
    public void OnQTESucceeded()
    {
        // Unsubscribes first, so that this window's events no longer reach this handler.
        UnregisterQTEEvent();

        OnQTESucceed();

        // A success while CounterHandler waits on its dodge QTE goes to the dodge instead of the
        // combo. OnDodgeQTESuccess clears its wait flag, so a repeated call does nothing.
        if (m_CounterHandler.WaitDodgeQTE)
        {   // QTE SUCCEED BUT WE TRY TO DODGE
            m_CounterHandler.OnDodgeQTESuccess();
        }
        else
        {
            if (m_CurrentAttackData == null)
            {
                // The lead attack is chained immediately.
                m_NextAttackData = AttackDataList[0];
                ChainAttack();
            }
            else
            {   
                // Otherwise the first next option is queued for ChainAttack; a swipe window's
                // success still takes option 0, not a direction.
                m_NextAttackData = m_CurrentAttackData.NextAttackOptions[0];
            }
        }
    }

    // ### QTE Direction Choice
    public void OnQTEDirectionChosen(SwipeDirection aChoice)
    {
        UnregisterQTEEvent();

        // Null when no SimpleSwipe option matches the chosen direction, which ends the chain at
        // ChainAttack.
        m_NextAttackData = m_CurrentAttackData.NextAttackOptions.Find(a => a.QTE_ForThisAttack == QTE_Type.SimpleSwipe 
                                                                            && a.QTE_Params.Direction == aChoice);
    }

    private void UnregisterQTEEvent()
    {
        // Resets the FOV on every call, even when no generic FOV was applied.
        UnregisterGenericQTECamera();
        m_QTEHandler.QTEFailed -= UnregisterQTEEvent;
        m_QTEHandler.QTESucceeded -= OnQTESucceeded;
        m_QTEHandler.QTEDirectionChosen -= OnQTEDirectionChosen;
    }

    /// <summary>
    /// Compares squared distances to avoid a square root. For example, range 3 with the enemy 2.9
    /// away gives 8.41 &lt;= 9, so it is in range. A range of 0 only passes when both positions are
    /// equal.
    /// </summary>
    private bool IsOpponentInAttackRange()
    {   
        Vector3 opponentPosition = m_EnemyHurtHandler.transform.position;
        float nextAttackRange = GetNextAttackRange();
        float distOpponentToMe = (opponentPosition - transform.position).sqrMagnitude;
        
        return distOpponentToMe <= nextAttackRange * nextAttackRange;
    }

    /// <summary>
    /// Uses the first hit of the next option, or of the lead attack when there is no current
    /// attack; it returns 0 if there is no next option or the option has no hits.
    /// </summary>
    public float GetNextAttackRange()
    {
        AttackData currentAttackData = m_CurrentAttackData;
        float range = 0f;
        if (currentAttackData == null)
        {
            currentAttackData = AttackDataList[0];
            range = currentAttackData.Hits[0].HitRange;
        }
        else
        {
            if (currentAttackData.NextAttackOptions.Count > 0
            && currentAttackData.NextAttackOptions[0].Hits.Count > 0)
            {
                range = currentAttackData.NextAttackOptions[0].Hits[0].HitRange;
            }
        }

        return range;
    }

    /// <summary>
    /// An unblockable hit built from TugOfWarWinHit; apart from the death flag it leaves the combo
    /// state untouched.
    /// </summary>
    void TugOfWarHit()
    {
        Hit hit = new Hit{
            HitSourcePosition = transform.position,
            BaseHit = TugOfWarWinHit,
            CanKill = true,
            CanBeBlocked = false
        };

        EHitResult hitResult = m_EnemyHurtHandler.ReceiveHit(hit);

        m_LastHitCausedEnemyDeath = Function_Util.HasFlag(hitResult, EHitResult.CAUSED_DEATH);
    }

    /// <summary>
    /// A null new enemy leaves the handlers null, so no window opens until the next enemy arrives.
    /// </summary>
    private void onEnemyChange(GameObject aNewEnemy, GameObject aOldEnemy)
    {
        if (aNewEnemy != null)
        {
            // The components are read from BattleLoaderTemp's CurrentEnemy, and the death flag is
            // cleared for the new enemy.
            m_EnemyHurtHandler = BattleLoaderTemp.Instance.CurrentEnemy.GetComponent<HurtHandler>();
            m_EnemySummonHandler = BattleLoaderTemp.Instance.CurrentEnemy.GetComponent<EnemySummonHandler>();
            m_LastHitCausedEnemyDeath = false;
        }
        else
        {
            m_EnemyHurtHandler = null;
            m_EnemySummonHandler = null;
        }
    }

    /// <summary>
    /// Narrows the FOV only for a non-tap QTE inside a chain whose current attack is neither aerial
    /// nor ranged, since those use their own camera transitions.
    /// </summary>
    private void CheckQTECamera(BaseQTEParams aNextQTE)
    {
        if (m_CurrentAttackData != null &&
            aNextQTE != null &&
            aNextQTE.QTEType != QTE_Type.SimpleTap &&
            !IsAttackAerial(m_CurrentAttackData) &&
            !IsAttackRanged(m_CurrentAttackData))
        {
            RegisterGenericQTECamera();
        }
    }

    private void RegisterGenericQTECamera()  
    {
        if (m_CameraBlender.CurrentCameraController.name == "CombatCamera")
        {
            float newFOV = m_FixedFOV.ConvertVerticalFOV(m_FOVGenericQTE);
            m_FOVManager.ChangeFOV(newFOV, m_FOVGenericQTETransitionDuration);
        }
    }

    private void UnregisterGenericQTECamera()
    {
        m_FOVManager.ResetToDefaultFOV(m_RemoveFOVGenericQTETransitionDuration);
    }

    /// <summary>
    /// Transitions in when the next attack is aerial and the aerial camera is not yet active, and
    /// out in the reverse case. A null next attack counts as not aerial.
    /// </summary>
    private void CheckForAerialCamera()
    {
        if (m_CameraAerialIn == null || m_CameraAerialOut == null)
            return;

        if (IsAttackAerial(m_NextAttackData) && !IsCurrentCamera(m_CameraAerialIn))
        {
            m_CameraBlender.AddCameraTransition(m_CameraAerialIn.m_Transition);
        }
        else if (!IsAttackAerial(m_NextAttackData) && IsCurrentCamera(m_CameraAerialIn))
        {
            m_CameraBlender.AddCameraTransition(m_CameraAerialOut.m_Transition);
        }
    }

    /// <summary>
    /// Same in/out rule as the aerial camera, applied to ranged attacks.
    /// </summary>
    private void CheckRangedCamera()
    {
        if (m_CameraRangedIn == null || m_CameraRangedOut == null)
            return;

        if (IsAttackRanged(m_NextAttackData) && !IsCurrentCamera(m_CameraRangedIn))
        {
            m_CameraBlender.AddCameraTransition(m_CameraRangedIn.m_Transition);
        }
        else if (!IsAttackRanged(m_NextAttackData) && IsCurrentCamera(m_CameraRangedIn))
        {
            m_CameraBlender.AddCameraTransition(m_CameraRangedOut.m_Transition);
        }
    }

    /// <summary>
    /// On hurt, any combo camera still active is left; as in the checks above, a missing
    /// transition asset disables that camera.
    /// </summary>
    private void CheckUnregisterAllComboCamera()
    {
        if (m_CameraAerialIn != null && m_CameraAerialOut != null && IsCurrentCamera(m_CameraAerialIn))
        {
            m_CameraBlender.AddCameraTransition(m_CameraAerialOut.m_Transition);
        }
        else if (m_CameraRangedIn != null && m_CameraRangedOut != null && IsCurrentCamera(m_CameraRangedIn))
        {
            m_CameraBlender.AddCameraTransition(m_CameraRangedOut.m_Transition);
        }
    }

    /// <summary>
    /// Cameras are matched by controller name, not by reference.
    /// </summary>
    private bool IsCurrentCamera(CameraControllerTransitionSO aTransition)
    {
        return m_CameraBlender.CurrentCameraController.name == aTransition.m_Transition.m_ControllerName;
    }

    private bool IsAttackAerial(AttackData aAttackData)
    {
        return aAttackData == null ? false : FightCameraUtil.AerialCamera.Contains(aAttackData.id_Attack);
    }

    private bool IsAttackRanged(AttackData aAttackData)
    {
        return aAttackData == null ? false : Combat_Util.IsRangedAttack(aAttackData.id_Attack);
    }
}
