/*
 * Runs one enemy's combat AI. It turns the configured tactics into flat action lists, picks a
 * tactic by score, and carries out that tactic's actions one at a time against the current
 * opponent. Animator state entries reported through AnimatorStateEnter drive the sequence:
 * entering a Ready-tagged state calls DoNextAction. Update counts down waits, blocks and windows
 * that wait for an opponent attack, and retries actions that could not start yet. Hit, HitRanged
 * and TugOfWarHit apply hit data to the opponent and feed the outcome back into tactic scores.
 * Opponent components are cached from the battle loader's current target, and Update relies on the
 * components that ManualStart fetches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using BelmeZa;
using System;

public class AIController : MonoBehaviour
{
    /// <summary>
    /// Tactic setups in use. SetUpTactics replaces each setup's m_Tactic with an expanded copy, and
    /// SortTactics reorders this list by descending score on each normal selection.
    /// </summary>
    public List<TacticSetup> m_Tactics;
    /// <summary>
    /// Both events start with empty handlers, so they can be raised without a null check. The flag
    /// passed is the current attack's m_IsBlockable value.
    /// </summary>
    public event Action<bool> OnEnemyStartAttacking = (bool a) => { };

    public event Action OnEnemyStopAttacking = () => { };

    /// <summary>
    /// Opponent handlers are cached from BattleLoaderTemp.CurrentToa by
    /// updateVariableWithOpponentHandlers, and all of them are null while there is no current
    /// opponent.
    /// </summary>
    private HurtHandler   m_OpponentHurtHandler;
    private UnityHandler  m_OpponentUnityHandler;
    private HealthHandler m_OpponentHealthHandler;
    private CounterHandler m_OpponentCounterHandler;
    private CounterHandler m_CounterHandler;
    private EnemySummonHandler m_SummonHandler;
    private BlockHandler   m_BlockHandler;
    private ComboHandler m_OpponentComboHandler;
    private ComboBreakerHandler m_ComboBreakerHandler;
    private QTEWindowHandler m_OpponentQTEWindowHandler;

    private HealthHandler m_HealthHandler;

    /// <summary>
    /// m_CurrentHitIndex counts the hits of the attack whose id is in currentAttackId. Hit restarts
    /// it at 0 when the id changes and wraps it past the attack's last hit.
    /// </summary>
    private int m_CurrentHitIndex;
    private int currentAttackId = -1;
    
    private CharacterAnimator m_Animator;
    
    /// <summary>
    /// Set while an Attack-tagged animator state runs, so the stop event is raised once, either
    /// when another state is entered or when this enemy dies.
    /// </summary>
    private bool m_LastActionWasAttack;
    /// <summary>
    /// Copied from the started attack's m_IsBlockable. It drives the animation speed in Update, the
    /// HurtHandler power-attack flag, and whether Hit raises OnEnemyStopAttacking.
    /// </summary>
    private bool m_CurrentAttackIsBlockable;
    private TacticSetup m_CurrentTactic;   

    /// <summary>
    /// Index into m_CurrentTactic.m_Tactic.Actions, and that list includes the Wait actions
    /// inserted by SetUpTactics.
    /// </summary>
    private int m_CurrentActionIndex;

    /// <summary>
    /// m_Waiting makes Update count m_RemainingTimeToWait down. m_WaitToBeInRange makes Update
    /// retry the current action each frame until it can start.
    /// </summary>
    private bool m_Waiting;
    private bool m_WaitToBeInRange;
    /// <summary>
    /// m_RemainingTimeBlock caps the whole block, and m_WaitTimeAttackBlock ends it early when no
    /// damage arrives. m_TimeBlock keeps the block's m_WaitTimeAttack so that OnDamageReceived can
    /// restart that window.
    /// </summary>
    private float m_RemainingTimeBlock = 0.0f;
    private float m_TimeBlock = 0.0f;
    private float m_WaitTimeAttackBlock = 0.0f;
    private float m_RemainingTimeToWait = 0.0f;

    /// <summary>
    /// Set when the last entered animator state is Move-tagged. DoNextAction then keeps the action
    /// index, and a Wait action does not load its duration.
    /// </summary>
    private bool m_LastActionIsMovement = false;

    /// <summary>
    /// Used by Clash, CounterAttack and ComboBreaker actions. While it is set, Update only counts
    /// m_RemainingWaitForOpponentAttack down and skips every other timer.
    /// </summary>
    private bool m_WaitForOpponentAttack = false;
    private float m_RemainingWaitForOpponentAttack;

    /// <summary>
    /// Hit data dealt by TugOfWarHit, which always marks the hit as able to kill.
    /// </summary>
    public HitData  TugOfWarWinHit;
    /// <summary>
    /// Set when Dodge starts a counter attack. It is cleared on the next Ready state or when the
    /// opponent starts a combo.
    /// </summary>
    private bool m_IsDodging = false;

    /// <summary>
    /// Parameter names are hashed once, so animator calls use ids instead of strings.
    /// </summary>
    private int m_ParamAnimSpeedMultiplier = Animator.StringToHash("AnimSpeedMultiplier");
    private int m_ParamPowerAttackSpeed = Animator.StringToHash("PowerAttackSpeedMultiplier");

    private static readonly int ID_Attack = Animator.StringToHash("ID_Attack");
    private static readonly int ID_Hurt = Animator.StringToHash("ID_Hurt");

    /// <summary>
    /// Filled by SetUpTactics. Hit searches this list by id, so when several entries share an id
    /// the first one wins.
    /// </summary>
    List<AttackData> m_AvailableAttack = new List<AttackData>();

    public TacticSetup CurrentTactic
    {
        get { return m_CurrentTactic; }
    }

    public int CurrentActionIndex
    {
        get { return m_CurrentActionIndex; }
    }

    public bool IsDodging
    {
        get { return m_IsDodging; }
    }

    /// <summary>
    /// Setup entry point. It must run before Update, which uses the components fetched here.
    /// </summary>
    public void ManualStart()
    {
        BattleLoaderTemp.Instance.OnToaChange += onToaChange;
        updateVariableWithOpponentHandlers();

        m_CounterHandler  = GetComponent<CounterHandler>();
        m_SummonHandler = GetComponent<EnemySummonHandler>();
        m_BlockHandler    = GetComponent<BlockHandler>();
        m_Animator        = GetComponent<CharacterAnimator>();
        m_ComboBreakerHandler = GetComponent<ComboBreakerHandler>();
        m_HealthHandler = GetComponent<HealthHandler>();

        var hurtHandler = GetComponent<HurtHandler>();


        hurtHandler.OnDamageReceived += OnDamageReceived;
        
        SetUpTactics();
    }

    /// <summary>
    /// Replaces the tactic list and rebuilds it, so the current tactic, the hit tracking and the
    /// scores all restart.
    /// </summary>
    public void ChangeTacticsSetup(List<TacticSetup> aTactics)
    {
        m_Tactics = aTactics;
        SetUpTactics();
    }

    /// <summary>
    /// Rebuilds each setup's action list with its delays turned into explicit Wait actions. For
    /// example, an action with DelayBeforeAction 0.5 and DelayAfterAction 1 becomes Wait(0.5), then
    /// the action, then Wait(1). The setup's Name is copied from the configured tactic before
    /// m_Tactic is replaced.
    /// </summary>
    void SetUpTactics()
    {
        m_CurrentHitIndex = -1;
        currentAttackId = -1;
        m_CurrentTactic = null;
        m_AvailableAttack.Clear();

        foreach (TacticSetup tacticSetup in m_Tactics)
        {
            TacticData data = ScriptableObject.CreateInstance<TacticData>();
            List<ActionData> lActionsWithWaitTime = new List<ActionData>();
            foreach (ActionData action in tacticSetup.m_Tactic.Actions)
            {
                if (action.Attack != null)
                {
                    // Every attack and counter attack of the tactics in use is recorded so that Hit
                    // can look up its hit data from the animation's attack id.
                    m_AvailableAttack.Add(action.Attack);
                }

                if (action.CounterAttack != null && action.CounterAttack.AttackData != null)
                {
                    m_AvailableAttack.Add(action.CounterAttack.AttackData);
                }

                if (action.DelayBeforeAction > 0)
                {
                    lActionsWithWaitTime.Add(CreateWaitActionData(action.DelayBeforeAction));
                }
                lActionsWithWaitTime.Add(action);

                if (action.DelayAfterAction > 0)
                {
                    lActionsWithWaitTime.Add(CreateWaitActionData(action.DelayAfterAction));
                }
            }
            data.Actions = lActionsWithWaitTime;
            tacticSetup.Name = tacticSetup.m_Tactic.Name;
            // From here on the setup points at the expanded data rather than at the configured
            // tactic.
            tacticSetup.m_Tactic = data;
        }    
        
        PopulateTacticScores();

        // Removed first, so a ChangeTacticsSetup call leaves one subscription for OnDestroy to remove.
        BattleLoaderTemp.Instance.OnEnemyDied -= onEnemyDied;
        BattleLoaderTemp.Instance.OnEnemyDied += onEnemyDied;
    }

    /// <summary>
    /// OnEnemyDied reports every enemy, so only this object's death matters here. It closes an
    /// attack in progress so that listeners do not stay in the attacking state.
    /// </summary>
    void onEnemyDied(GameObject aEnemy, int aEnemyId)
    {
        if(aEnemy ==  gameObject)
        {
            if (m_LastActionWasAttack)
            {
                OnEnemyStopAttacking();
                m_LastActionWasAttack = false;
            }
        }
    }

    /// <summary>
    /// A hit received while blocking restarts the early-end window at the block's m_WaitTimeAttack.
    /// A block therefore lasts while hits keep landing within that window, up to its total time.
    /// </summary>
    private void OnDamageReceived(float aDamage)
    {        
        if(m_BlockHandler.IsBlocking)
        {
            m_WaitTimeAttackBlock = m_TimeBlock;
        }
    }

    /// <summary>
    /// Builds a standalone Wait action for the given number of seconds, with its delay fields left
    /// at their default of 0.
    /// </summary>
    private ActionData CreateWaitActionData(float aWaitTime)
    {
        ActionData  actionWithWaitTime = ScriptableObject.CreateInstance<ActionData>();
        actionWithWaitTime.ActionType = AI_Action.Wait;
        ActionWaitData  waitNode = ScriptableObject.CreateInstance<ActionWaitData>();

        waitNode.WaitTimeInSeconds = aWaitTime;
        actionWithWaitTime.Wait = waitNode;
        return actionWithWaitTime;
    }

    /// <summary>
    /// Unsubscribes from the singleton only if IsInstantiated reports that it exists.
    /// </summary>
    void OnDestroy()
    {
        if(MonoSingleton<BattleLoaderTemp>.IsInstantiated)
        {
            MonoSingleton<BattleLoaderTemp>.Instance.OnToaChange -= onToaChange;
            MonoSingleton<BattleLoaderTemp>.Instance.OnEnemyDied -= onEnemyDied;
        }
    }

    /// <summary>
    /// Moves the dodge-end subscription from the previous target's CounterHandler to the new
    /// target's, then recaches the opponent handlers. Either target may be null.
    /// </summary>
    void onToaChange(GameObject aNewToa, GameObject aOldToa)
    {
        if(aOldToa != null)
        {
            aOldToa.GetComponent<CounterHandler>().OnDodgeEnded -= OnDodgeEnded;
        }

        if (aNewToa != null)
        {
            aNewToa.GetComponent<CounterHandler>().OnDodgeEnded += OnDodgeEnded;
        }

        updateVariableWithOpponentHandlers();
    }
   

    void updateVariableWithOpponentHandlers()
    { 
        GameObject opponent = MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa;

        // With no opponent, the cached QTE handler becomes null, and CanUpdate then pauses all AI
        // logic.
        if (opponent == null)
        {
          m_OpponentHurtHandler = null;
          m_OpponentCounterHandler = null;
          m_OpponentUnityHandler = null;
          m_OpponentHealthHandler = null;
          m_OpponentComboHandler = null;
          m_OpponentQTEWindowHandler = null;
        }
        else
        {
          m_OpponentHurtHandler = opponent.GetComponent<HurtHandler>();
          m_OpponentUnityHandler = opponent.GetComponent<UnityHandler>();
          m_OpponentCounterHandler = opponent.GetComponent<CounterHandler>();
          m_OpponentComboHandler = opponent.GetComponent<ComboHandler>();
          m_OpponentQTEWindowHandler = opponent.GetComponent<QTEWindowHandler>();
          m_OpponentHealthHandler = opponent.GetComponent<HealthHandler>();
        }
    }

    /// <summary>
    /// Resets each score to its default. With a score range, only the upper bound is applied here,
    /// while AddScorePoint clamps to both bounds.
    /// </summary>
    void PopulateTacticScores()
    {
        foreach (TacticSetup tactic in m_Tactics)
        {
            tactic.m_CurrentScore = tactic.m_DefaultScore;
            if (tactic.m_UseScoreRange)
            {
                tactic.m_CurrentScore = Mathf.Min(tactic.m_CurrentScore, tactic.m_MaxScore);
            }
        }
    }

    /// <summary>
    /// Runs on every normal tactic pick, not only when the tactic changes, and gives each tactic
    /// its m_ScoreAddedOnTacticChange within its range.
    /// </summary>
    void AddScoreForTacticChange() 
    {
        m_Tactics.ForEach((tactic) =>
                {
                    AddScorePoint(tactic, tactic.m_ScoreAddedOnTacticChange);
                }
        );
    }

    /// <summary>
    /// Sorts by descending score, so m_Tactics[0] holds a highest score. List.Sort is not stable,
    /// so tied tactics can swap order.
    /// </summary>
    void SortTactics()
    {
        m_Tactics.Sort((x,y) => 
                { return y.m_CurrentScore.CompareTo(x.m_CurrentScore); }
        );
    }
    
    void Update()
    {
        // A counter-attack dodge is abandoned as soon as the opponent starts a combo.
        if (m_IsDodging)
        {
            if(m_OpponentComboHandler != null && m_OpponentComboHandler.IsComboing)
            {
                m_Animator.SetTrigger("ResetToIdle");               
                m_IsDodging = false;
            }
        }
        // Blockable attacks play at the animator's PowerAttackSpeedMultiplier and everything else
        // plays at normal speed. This runs before CanUpdate, so it also applies while the AI logic
        // is paused.
        if (m_CurrentAttackIsBlockable)
        {
            m_Animator.SetFloat(m_ParamAnimSpeedMultiplier, m_Animator.GetFloat(m_ParamPowerAttackSpeed));
        }
        else
        {
            m_Animator.SetFloat(m_ParamAnimSpeedMultiplier, 1.0f);
        }

        if (!CanUpdate())
        {
            return;
        }

        // While waiting for an opponent attack, nothing else in Update runs. On time-out, every
        // flag set by Clash, CounterAttack or ComboBreaker is dropped and the next action starts.
        if (m_WaitForOpponentAttack == true)
        {
            m_RemainingWaitForOpponentAttack -= Time.deltaTime;
            if (m_RemainingWaitForOpponentAttack <= 0.0f)
            {
                
                m_ComboBreakerHandler.ComboBreakerActive = false;
                m_CounterHandler.WaitForDodgeableAttack = false;
                MonoSingleton<TugOfWarHandler>.Instance.WaitForAttack = false;

                m_WaitForOpponentAttack = false;
                DoNextAction();
            }
            return;
        }
        else
        {
            // Keeps those flags off whenever no opponent-attack wait is active, which also clears
            // them on the pass after Dodge ends a wait.
            m_ComboBreakerHandler.ComboBreakerActive = false;
            m_CounterHandler.WaitForDodgeableAttack = false;
            MonoSingleton<TugOfWarHandler>.Instance.WaitForAttack = false;
        }

        // Waits deferred by DoAction use a time of 0, so they end on the next frame that passes
        // CanUpdate.
        if (m_Waiting == true)
        {
            m_RemainingTimeToWait -= Time.deltaTime;
            if (m_RemainingTimeToWait <= 0.0f)
            {
                m_Waiting = false;
                DoNextAction();
            }
        }            

        // Non-attack actions run at once. Attacks run only when the opponent is inside the first
        // hit's range, and the positioning distance is held at that range in the meantime.
        if (m_WaitToBeInRange == true)
        {
            ActionData actionData = GetCurrentActionData();
            if(m_CurrentTactic.m_Tactic.Actions[m_CurrentActionIndex].ActionType != AI_Action.Attack)
            {
                m_WaitToBeInRange = false;
                DoAction(actionData);
                return;
            }

            HitData lAttackToCheck = m_CurrentTactic.m_Tactic.Actions[m_CurrentActionIndex].Attack.Hits[0];
            GetComponent<CombatPositionHandler>().BestDistanceWithOpponent = lAttackToCheck.HitRange;
            if (m_OpponentHurtHandler.IsHitInRange(transform.position, lAttackToCheck.HitRange))
            {
                m_WaitToBeInRange = false;
                DoAction(actionData);
            }
        }

        // A block ends when its total time runs out, when no damage arrives within the wait
        // window, or when the opponent's next attack would be out of range. For example, with
        // block data m_TimeBlock 3 and m_WaitTimeAttack 1, a block that takes no hits ends after 1
        // second.
        if (m_BlockHandler.IsBlocking)
        {
            m_WaitTimeAttackBlock -= Time.deltaTime;
            m_RemainingTimeBlock -= Time.deltaTime;

            if (!m_OpponentHurtHandler.IsHitInRange(transform.position, m_OpponentComboHandler.GetNextAttackRange()) || m_WaitTimeAttackBlock <= 0.0f)
            {
                m_WaitTimeAttackBlock = 0.0f;
                m_RemainingTimeBlock = 0.0f;
            }

            if (m_RemainingTimeBlock <= 0.0f)
            {
                m_BlockHandler.OnEndBlock();
            }
        }
    }

    /// <summary>
    /// AI logic pauses in these cases: the opponent is in a QTE other than a simple tap, is
    /// comboing or is dodging; this enemy's ID_Hurt is non-zero; a tug of war or this enemy's
    /// summon is active; or this enemy is dead. A missing opponent QTE handler also pauses it,
    /// which guards the opponent handlers read below.
    /// </summary>
    bool CanUpdate() 
    {
        if(m_OpponentQTEWindowHandler == null || (m_OpponentQTEWindowHandler.IsQTEStarted && QTEScreen.ActiveScreen.CurrentQTEType != QTE_Type.SimpleTap))
        {
            return false;
        }

        if(m_OpponentComboHandler.IsComboing)
        {
            return false;
        }

        if(m_OpponentCounterHandler.IsDodging)
        {
            return false;
        }

        if (m_Animator.GetInteger(ID_Hurt) != 0)
        {
            return false;
        }

        if (MonoSingleton<TugOfWarHandler>.Instance.IsTugOfWarActive)
        {
            return false;
        }

        if (m_SummonHandler.SummonActive)
        {
            return false;
        }

        if(!m_HealthHandler.IsAlive)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Starts one action, or sets it aside when it cannot start yet. It either returns, sets
    /// m_Waiting with zero time so that DoNextAction runs on the next updating frame, or sets
    /// m_WaitToBeInRange so that Update retries it. aForce lets ChainAttack start an attack
    /// regardless of range and summon state.
    /// </summary>
    void DoAction(ActionData actionData, bool aForce = false)
    {
        if (actionData != null)
        {
            // Nothing starts while the opponent is summoning, and breaker or counter actions are
            // dropped while the opponent is in Unity form.
            if (BattleLoaderTemp.Instance.CurrentToa.GetComponent<SummonHandler>().IsInSummon)
            {
                return;
            }
            if (BattleLoaderTemp.Instance.CurrentToa.GetComponent<UnityHandler>().IsInUnityForm && (actionData.ActionType == AI_Action.ComboBreaker || actionData.ActionType == AI_Action.CounterAttack))
            {
                return;
            }
            // The action is replaced by a zero-length wait during the opponent's cutscene, and
            // also for Clash, CounterAttack or Summon while a choice swipe is active. The next
            // DoNextAction then moves past it unless the last state was Move.
            if ((m_OpponentUnityHandler != null) && m_OpponentUnityHandler.InCutscene)
            {
                m_RemainingTimeToWait = 0.0f;
                m_Waiting = true;
                return;
            }
            if (actionData.ActionType != AI_Action.Attack && actionData.ActionType != AI_Action.Block && actionData.ActionType != AI_Action.ComboBreaker && actionData.ActionType != AI_Action.Wait && QTEScreen.ActiveScreen.ChoiceSwipe.ActivationCount > 0)
            {
                m_RemainingTimeToWait = 0.0f;
                m_Waiting = true;
                return;
            }

            // Default spacing for non-attack actions. Attacks replace it with their first hit's
            // range.
            GetComponent<CombatPositionHandler>().BestDistanceWithOpponent = 8.0f;

            bool lIsAttack = false;
            switch(actionData.ActionType)
            {
                case AI_Action.Attack:

                    // An opponent that cannot be hurt makes the attack wait, and Update retries
                    // it.
                    if (!m_OpponentHurtHandler.CanBeHurt)
                    {
                        m_WaitToBeInRange = true;
                        return;
                    }

                    HitData lAttackToCheck = actionData.Attack.Hits[0];
                    GetComponent<CombatPositionHandler>().BestDistanceWithOpponent = lAttackToCheck.HitRange;
                    // Only the first hit's range is checked, even for attacks with several hits.
                    if ((m_OpponentHurtHandler.IsHitInRange(transform.position, lAttackToCheck.HitRange) && !m_SummonHandler.SummonActive) || aForce)
                    {
                        lIsAttack = true;                        
                        // Ranged attacks start only when the opponent's combo handler is ready,
                        // and they freeze the opponent's movement. Otherwise the attack is retried
                        // from Update.
                        if(Combat_Util.IsRangedAttack(actionData.Attack.id_Attack))
                        {
                            if(m_OpponentComboHandler.IsReady)
                            {
                                MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<CombatPositionHandler>().DisableMovement = true;

                                m_Animator.SetInteger(ID_Attack, (int)actionData.Attack.id_Attack);
                            }
                            else
                            {
                                m_WaitToBeInRange = true;
                                
                                lIsAttack = false;
                            }
                        }
                        else
                        {
                            m_Animator.SetInteger(ID_Attack, (int)actionData.Attack.id_Attack);
                        }
                    }
                    else
                    {
                        m_WaitToBeInRange = true;
                    }
                    break;

                case AI_Action.Block:
                    // The total block time comes from the data's m_TimeBlock. The field
                    // m_TimeBlock and the early-end window both take m_WaitTimeAttack, which
                    // OnDamageReceived reuses.
                    m_RemainingTimeBlock = actionData.Block.m_TimeBlock;
                    m_TimeBlock = actionData.Block.m_WaitTimeAttack;
                    m_WaitTimeAttackBlock = actionData.Block.m_WaitTimeAttack;
                    m_BlockHandler.m_BlockData = actionData.Block;
                    m_BlockHandler.OnStartBlock();
                    break;     
               
                case AI_Action.Clash:
                    // Clash waits for the opponent's attack with the tug-of-war handler primed. If
                    // no attack comes before WaitTimeAttack runs out, Update moves on.
                    m_WaitForOpponentAttack = true;

                    MonoSingleton<TugOfWarHandler>.Instance.WaitForAttack = true;
                    MonoSingleton<TugOfWarHandler>.Instance.ClashData = actionData.Clash;

                    m_RemainingWaitForOpponentAttack = actionData.Clash.WaitTimeAttack;
                    break;

                case AI_Action.CounterAttack:
                    // Waits for a dodgeable attack. Dodge then turns this wait into the counter
                    // attack taken from CounterAttack.AttackData.
                    m_CounterHandler.WaitForDodgeableAttack = true;
                    
                    m_WaitForOpponentAttack = true;
                    m_RemainingWaitForOpponentAttack = actionData.CounterAttack.WaitTimeCounterAttack;
                    break;

                case AI_Action.Wait:
                    // Also cancels any pending opponent-attack wait. After a Move state, the
                    // configured duration is not loaded, so the timer keeps its previous remaining
                    // value.
                    m_Waiting = true;

                    m_CounterHandler.WaitForDodgeableAttack = false;
                    m_WaitForOpponentAttack = false;
                    m_RemainingWaitForOpponentAttack = 0.0f;

                    if(!m_LastActionIsMovement)
                    {
                        m_RemainingTimeToWait = actionData.Wait.WaitTimeInSeconds;
                    }                    
                    break;

                case AI_Action.Summon :
                {
                    // An opponent that is not ready makes the summon wait, and Update retries it.
                    if(m_OpponentComboHandler.IsReady)
                    {
                        // A summon runs only if it can still drain something. HP drain needs a
                        // positive rate and opponent health above 1. Unity drain needs a positive
                        // rate and either Unity points left or an HP penalty with health above 1.
                        // For example, a Unity-only summon is skipped against an opponent with 0
                        // points and health 0.5.
                        bool HPSummon     = actionData.Summon.HPDepleter && (actionData.Summon.DamagePerSecond > 0) && m_OpponentHealthHandler.CurrentHealth > 1f;
                        bool UnitySummon = actionData.Summon.UnityDepleter && (actionData.Summon.UnityPointsReducedPerSecond > 0) &&
                            (m_OpponentUnityHandler.m_CurrentPoints > 0 || ((actionData.Summon.HPRemovedWhenUnityDepleted > 0) && m_OpponentHealthHandler.CurrentHealth > 1f));

                        if (!HPSummon && !UnitySummon)
                        {
                            // An unusable summon is skipped at once by starting the next action
                            // from inside this call.
                            DoNextAction();
                            break;
                        }

                        // The opponent's movement is frozen and any QTE of theirs is ended before
                        // the summon starts.
                        MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<CombatPositionHandler>().DisableMovement = true;
                        MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<QTEWindowHandler>().EndQTE();

                        m_Animator.SetTrigger("SummonAction");
                        m_SummonHandler.StartSummon(actionData.Summon);
                    }
                    else
                    {
                        m_WaitToBeInRange = true;
                    }
                    break;
                }

                case AI_Action.ComboBreaker:
                    // The combo breaker takes its id from the action's Attack, not from the
                    // ComboBreaker data, and stays armed for Duration seconds.
                    m_WaitForOpponentAttack = true;
                    m_RemainingWaitForOpponentAttack = actionData.ComboBreaker.Duration;
                    m_ComboBreakerHandler.ComboBreakerId = actionData.Attack.id_Attack;
                    m_ComboBreakerHandler.ComboBreakerActive = true;
                    break;
            }

            // Only an attack that actually started updates the blockable flag, so a deferred
            // attack keeps the previous value.
            if (lIsAttack)
            {
                m_CurrentAttackIsBlockable = actionData.Attack.m_IsBlockable;
            }
        }
    }

    /// <summary>
    /// Layer of a state entry received while disabled, which OnEnable replays. -1 means nothing is
    /// pending, and only the latest entry is kept.
    /// </summary>
    int m_LastLayerIndex = -1;
    void OnEnable()
    {
        if(m_LastLayerIndex != -1)
        {
            AnimatorStateEnter(m_LastLayerIndex);
            m_LastLayerIndex = -1;
        }
    }

    /// <summary>
    /// Every animator state entry clears the attack request and any wait, then reacts by tag. Hurt
    /// costs the current tactic its failure penalty, Ready starts the next action, Attack raises
    /// the start event, and Move marks movement. Tags are checked independently, so a state with
    /// several tags gets each reaction.
    /// </summary>
    public void AnimatorStateEnter(int layerIndex)
    {
        if(!enabled)
        {
            m_LastLayerIndex = layerIndex;
            return;
        }
        m_Animator.SetInteger(ID_Attack, 0);
        m_Animator.SetFloat(m_ParamAnimSpeedMultiplier, 1.0f);

        m_Waiting = false;
        m_WaitToBeInRange = false;
        // Any state not tagged TugOfWar cancels a pending tug-of-war wait.
        if (!m_Animator.RunningStateIsTag(layerIndex, "TugOfWar"))
        {
            MonoSingleton<TugOfWarHandler>.Instance.WaitForAttack = false;
        }

        if (m_Animator.RunningStateIsTag(layerIndex, "Hurt"))
        {
            if (m_CurrentTactic != null)
            {
                RemoveScorePoint(m_CurrentTactic, m_CurrentTactic.m_ScoreRemovedWhenFailed);
            }
        }
        if (m_Animator.RunningStateIsTag(layerIndex, "Ready"))
        {                        
            // Ready releases the opponent movement lock that ranged attacks and summons set.
            MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<CombatPositionHandler>().DisableMovement = false;

            m_IsDodging = false;
            // If the opponent is dodging, the next action is held back until OnDodgeEnded reports
            // that the player's dodge has finished; the end of the last attack is still handled
            // below.
            if (m_OpponentCounterHandler.IsDodging)
            {
                m_WasDeniedDoingNextAction = true;
            }
            else
            {
                DoNextAction();
            }
        }

        if (m_Animator.RunningStateIsTag(layerIndex, "Attack"))
        {
            OnEnemyStartAttacking(m_CurrentAttackIsBlockable);
            GetComponent<HurtHandler>().m_IsDoingPowerAttack = m_CurrentAttackIsBlockable;
            m_LastActionWasAttack = true;
        }
        else
        {            
            if (m_LastActionWasAttack)
            {
                OnEnemyStopAttacking();
                GetComponent<HurtHandler>().m_IsDoingPowerAttack = false;
                m_LastActionWasAttack = false;
            }
        }

        m_LastActionIsMovement = false;
        if (m_Animator.RunningStateIsTag(layerIndex, "Move"))
        {
            m_LastActionIsMovement = true;
        }
    }

    /// <summary>
    /// The index advances only when no new tactic was chosen and the last state was not Move, so an
    /// action interrupted by movement is issued again. For example, at index 1 of a four-action
    /// tactic the next call runs index 2, while at index 3 SelectNewTactic restarts at index 0.
    /// Past the end, nothing runs.
    /// </summary>
    void DoNextAction()
    {      
        if(!SelectNewTactic() && !m_LastActionIsMovement)
        {
            m_CurrentActionIndex++;           
        }
            
        ActionData actionData = GetCurrentActionData();   
        if (actionData != null)
        {
            DoAction(actionData);
        }           
    }

    /// <summary>
    /// Returns true only when it set the action index to 0 for a fresh start.
    /// </summary>
    bool SelectNewTactic()
    {
        if (m_Tactics.Count > 0)
        {
            // While the tutorial supplies an index, the tactic at that position is forced, and it
            // restarts when it changes or reaches its last action. Scores and order are left
            // untouched on this path.
            if (!MonoSingleton<TutorialManager>.Instance.IsTutorialCompleted && MonoSingleton<TutorialManager>.Instance.GetTutorialEnemyAction() != -1)
            {
                bool lTacticChanged = (m_CurrentTactic != m_Tactics[MonoSingleton<TutorialManager>.Instance.GetTutorialEnemyAction()]);
                m_CurrentTactic = m_Tactics[MonoSingleton<TutorialManager>.Instance.GetTutorialEnemyAction()];

                if (m_CurrentActionIndex == m_CurrentTactic.m_Tactic.Actions.Count - 1 || lTacticChanged)
                {
                    m_CurrentActionIndex = 0;
                    return true;
                }
                return lTacticChanged;
                
            }
            
            // Scores rise and the list is re-sorted on every call, even when the current tactic
            // continues.
            AddScoreForTacticChange();
            SortTactics();

            // A new tactic is chosen only when there is none or its last action has been reached.
            // Every tactic tied with m_Tactics[0] goes to GetOne, so scores 8, 8 and 6 leave a
            // choice between the two 8s.
            if (m_CurrentTactic == null || m_CurrentActionIndex == m_CurrentTactic.m_Tactic.Actions.Count - 1)
            {
                m_CurrentTactic = m_Tactics.FindAll(tactic => tactic.m_CurrentScore == m_Tactics[0].m_CurrentScore).GetOne();
                m_CurrentActionIndex = 0;
                return true;
            }        
        }


        return false;
    }

    ActionData GetCurrentActionData()
    {
        if (m_CurrentTactic != null && m_CurrentActionIndex < m_CurrentTactic.m_Tactic.Actions.Count)
        {
            return m_CurrentTactic.m_Tactic.Actions[m_CurrentActionIndex];
        }
        return null;
    }

    /// <summary>
    /// Set when a Ready state arrives while the opponent is dodging. OnDodgeEnded then starts the
    /// postponed action.
    /// </summary>
    bool m_WasDeniedDoingNextAction = false;

    /// <summary>
    /// Jumps to the next action if it is an attack and starts it with aForce, which skips the range
    /// and summon checks and tactic selection. It does nothing while the opponent cannot be hurt,
    /// is dodging, is in a non-tap QTE or is attacking, or when the current action is the tactic's
    /// last one.
    /// </summary>
    public void ChainAttack()
    {
        if (!m_OpponentHurtHandler.CanBeHurt)
        {
            return;
        }

        if(m_OpponentCounterHandler.IsDodging)
        {
            return;
        }

        if (m_OpponentQTEWindowHandler == null || (m_OpponentQTEWindowHandler.IsQTEStarted && QTEScreen.ActiveScreen.CurrentQTEType != QTE_Type.SimpleTap))
        {
            return;
        }

        if (m_OpponentComboHandler.IsAttacking)
        {
            return;
        }

        int lTryIndex = m_CurrentActionIndex + 1;
        if (lTryIndex > m_CurrentTactic.m_Tactic.Actions.Count - 1)
        {
            return;
        }

        ActionData actionData = m_CurrentTactic.m_Tactic.Actions[lTryIndex];
        if (actionData != null && actionData.ActionType == AI_Action.Attack)
        {
            m_CurrentActionIndex = lTryIndex;
            DoAction(actionData, true);
        }
    }

    public void Block()
    {
    }

    /// <summary>
    /// Clamping applies only with m_UseScoreRange. For example, 9 plus 3 with a range of 0 to 10
    /// gives 10, and gives 12 without a range. A null setup is ignored.
    /// </summary>
    void AddScorePoint(TacticSetup aTacticSetup, int aPoint)
    {
        if (aTacticSetup != null)
        {
            int lCurrentScore = aTacticSetup.m_CurrentScore + aPoint;
            if (aTacticSetup.m_UseScoreRange)
            {
                lCurrentScore = Mathf.Clamp(lCurrentScore, aTacticSetup.m_MinScore, aTacticSetup.m_MaxScore);
            }

            aTacticSetup.m_CurrentScore = lCurrentScore;
        }
    }

    void RemoveScorePoint(TacticSetup aTacticSetup, int aPoint)
    {        
        AddScorePoint(aTacticSetup, -aPoint);
    }

    /// <summary>
    /// Ends a Clash, CounterAttack or ComboBreaker wait. During a counter wait it plays the counter
    /// attack and returns false. During the other waits it returns true, and with no wait it
    /// returns false and changes nothing. The tug-of-war and breaker flags are cleared on Update's
    /// next pass.
    /// </summary>
    public bool Dodge()
    {       
        if (m_WaitForOpponentAttack)
        {            
            m_CounterHandler.WaitForDodgeableAttack = false;
            m_WaitForOpponentAttack = false;
            if (GetCurrentActionData().ActionType == AI_Action.CounterAttack)
            {
                m_IsDodging = true;
                m_Animator.SetInteger(ID_Attack, (int)GetCurrentActionData().CounterAttack.AttackData.id_Attack);
                return false;
            }
            else
            {
                return true;
            }            
        }
        return false;
    }

    /// <summary>
    /// Starts a QTE on the current opponent for the current action's attack, working on an
    /// instantiated copy of the attack data. Failing the QTE applies the hit through Hit, and
    /// succeeding sets the opponent's ID_Hurt parameter.
    /// </summary>
    public void HitRanged(int attackId)
    {
        var attackData = Instantiate(m_CurrentTactic.m_Tactic.Actions[m_CurrentActionIndex].Attack);

        var opponentQTEWindowHandler = MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<QTEWindowHandler>();
        var opponentAnimator = MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<Animator>();

        var qteParams = attackData.QTE_Params;
        var windowDuration = attackData.WindowDuration;
        var windowTimeScale = attackData.WindowTimeScale;

        // The DodgeRanged tutorial step stretches both the QTE and its window to 5 seconds.
        if (MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.DodgeRanged)
        {
            qteParams.Duration = 5f;
            windowDuration = 5f;
        }

        opponentQTEWindowHandler.StartQTE(qteParams, windowDuration, windowTimeScale);

        System.Action qteFailed = () =>
        {
            Hit(attackId);
        };
        System.Action qteSucceeded = () =>
        {
            opponentAnimator.SetInteger(ID_Hurt, 1000);
        };

        // Removes the failure and success handlers after either outcome, so a later QTE on the
        // same handler does not fire them again. endQte is added after each handler, so it runs
        // second.
        System.Action endQte = () =>
        {
            opponentQTEWindowHandler.QTEFailed    -= qteFailed;
            opponentQTEWindowHandler.QTESucceeded -= qteSucceeded;
        };

        opponentQTEWindowHandler.QTEFailed += qteFailed;
        opponentQTEWindowHandler.QTEFailed += endQte;

        opponentQTEWindowHandler.QTESucceeded += qteSucceeded;
        opponentQTEWindowHandler.QTESucceeded += endQte;

    }

    public void Hit(int attackId)
    {
        // Repeated calls with the same id step through that attack's hits, and a new id restarts
        // at the first hit. For a three-hit attack, same-id calls use hits 0, 1 and 2, then wrap
        // to 0, and only hit 2 may kill.
        if (currentAttackId != attackId)
        {
            currentAttackId = attackId;
            m_CurrentHitIndex = 0;
        }
        else
        {
            ++m_CurrentHitIndex;
        }

        // Every hit of a blockable attack raises the stop event.
        if(m_CurrentAttackIsBlockable)
        {
            OnEnemyStopAttacking();
        }

        // Ids missing from the tactics' attacks still move the hit counter but deal nothing.
        AttackData lAttackFound = m_AvailableAttack.Find(x => (int)x.id_Attack == attackId);

        if (lAttackFound != null)
        {
            if(m_CurrentHitIndex > lAttackFound.Hits.Count - 1)
            {
                m_CurrentHitIndex = 0;
            }
            bool lCanKill = m_CurrentHitIndex >= (lAttackFound.Hits.Count - 1);

            Hit lHit = new Hit
            {
                HitSourcePosition = transform.position,
                BaseHit = lAttackFound.Hits[m_CurrentHitIndex],
                CanKill = lCanKill
            };           

            EHitResult lResult = m_OpponentHurtHandler.ReceiveHit(lHit);

            // Only hits that were neither blocked nor ignored reward the current tactic.
            if (!lResult.HasFlag(EHitResult.BLOCKED) && !lResult.HasFlag(EHitResult.IGNORED))
            {
                AddScorePoint(m_CurrentTactic, m_CurrentTactic.m_ScoreAddedWhenSuccess);
            }
        }
    }

    public void WindowStart()
    {
    }

    /// <summary>
    /// Forwards to the opponent's counter handler, and does nothing when there is no opponent.
    /// </summary>
    public void OpponentDodgeOpportunityStart()
    {
        if (m_OpponentCounterHandler != null)
        {
            m_OpponentCounterHandler.DodgeOpportunityWithQTE();
        }
    }

    /// <summary>
    /// Deals TugOfWarWinHit as a hit that can kill, and rewards the current tactic unless the hit
    /// was blocked or ignored.
    /// </summary>
    void TugOfWarHit()
    {        
        Hit lHit = new Hit
        {
            HitSourcePosition = transform.position,
            BaseHit = TugOfWarWinHit,
            CanKill = true
        };

        EHitResult lResult = m_OpponentHurtHandler.ReceiveHit(lHit);

        if (!lResult.HasFlag(EHitResult.BLOCKED) && !lResult.HasFlag(EHitResult.IGNORED))
        {
            AddScorePoint(m_CurrentTactic, m_CurrentTactic.m_ScoreAddedWhenSuccess);
        }
    }

    /// <summary>
    /// Only the end of the player's dodge resumes a Ready state postponed in AnimatorStateEnter,
    /// and only while this enemy is alive.
    /// </summary>
    private void OnDodgeEnded(bool aIsPlayer)
    {
        if(aIsPlayer && m_WasDeniedDoingNextAction && m_HealthHandler.IsAlive)
        {
            m_WasDeniedDoingNextAction = false;
            DoNextAction();
        }
    }
}
