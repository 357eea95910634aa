/*
 * Runs an enemy's summon attack on its opponent, BattleLoaderTemp's CurrentToa. StartSummon picks
 * a SummonAI entry for the data's id, places it on the opponent, hooks its state callbacks and
 * fires its Start trigger. Entering SummonAttack delivers the hit and, by the result, adds a
 * camera transition or stops at once. StartQTE opens a freeing QTE on the opponent, and while it
 * runs Update drains the opponent's unity points and health. Success, failure, a full drain or the
 * enemy's death all end in StopSummon; leaving SummonAttackDone then hides the summon.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySummonHandler : MonoBehaviour 
{
    /// <summary>
    /// One summonable object with its animator and the dispatcher relaying its state changes;
    /// element-specific entries are chosen only when their element equals the opponent's summon
    /// element.
    /// </summary>
    [System.Serializable]
    public class SummonAI
    {
        public AI_Summon_ID m_SummonId;
        public GameObject m_Summon;
        public Animator m_SummonAnimator;

        public AnimatorStateChangeDispatcher m_StateEventDispatcher;

        public bool m_SummonElementSpecific;
        public ESummonElement m_SummonElement;
    }

    /// <summary>
    /// Entries may share an id: the first entry with that id is used, and only when that one is
    /// element-specific is a second search made for one matching the opponent's element.
    /// </summary>
    public List<SummonAI> m_Summons = new List<SummonAI>();

    // Summon cameras
    public CameraControllerTransitionSO m_SpiderCameraIn;
    public CameraControllerTransitionSO m_SpiderCameraOut;

    public CameraControllerTransitionSO m_ShadowTrapCameraIn;
    public CameraControllerTransitionSO m_ShadowTrapCameraOut;

    /// <summary>
    /// Data of the latest StartSummon; it stays set after the summon stops, so later calls still
    /// read its id.
    /// </summary>
    private EnemySummonData m_SummonData = null;
    private SummonAI m_CurrentSummon = null;

    // PRIVATE Variables
    private int ID_Hurt = Animator.StringToHash("ID_Hurt");
    private int ReleaseTrap = Animator.StringToHash("ReleaseTrap");

    private HitData m_Hit;

    private QTEWindowHandler m_OpponentQTEHandler;

    /// <summary>
    /// Lets UnregisterSummonCamera add an Out transition only after an In transition was added.
    /// </summary>
    private bool m_IsSummonCameraRegistered = false;

    private UnityHandler m_OpponentUnityHandler;
    /// <summary>
    /// True from StartQTE until StopSummon; Update applies both drains only while it is set.
    /// </summary>
    private bool m_ApplyDepleter = false;

    private FightHud_ProgressionLogic m_HUDLogic;

    /// <summary>
    /// Set once any unity points are removed in this summon; decides whether an empty unity bar
    /// changes the QTE or ends the summon.
    /// </summary>
    private bool m_HasLeechedAtLeastOnce = false;

    /// <summary>
    /// Parameters of a running Shadow_Trap_Fire QTE and null for other summons; the unity drain
    /// reads ForceToReach from them.
    /// </summary>
    BaseQTEParams m_CurrentShadowTrapsQTEParams = null;

    void Start()
    {
        // Caches the opponent's QTE and unity handlers and the HUD logic; several methods fetch
        // the handlers again from BattleLoaderTemp before use.
        m_OpponentQTEHandler = BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<QTEWindowHandler>();
        m_OpponentUnityHandler = BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<UnityHandler>();

        m_HUDLogic = BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.GameHUD.GetComponent<FightHud_ProgressionLogic>();
    }

    public void StartSummon(EnemySummonData aSummonData)
    {
        m_SummonData = aSummonData;

        // A new summon first hides the previous one and unhooks its callbacks, so only the current
        // summon's animator reaches the handlers.
        if (m_CurrentSummon != null)
        {
            m_CurrentSummon.m_Summon.SetActive(false);
            m_CurrentSummon.m_StateEventDispatcher.OnAnimatorStateEnter -= OnAnimatorStateEnter;
            m_CurrentSummon.m_StateEventDispatcher.OnAnimatorStateExit -= OnAnimatorStateExit;
            m_CurrentSummon = null;
        }

        // set the summon
        m_CurrentSummon = m_Summons.Find(x => x.m_SummonId == aSummonData.SummonId);

        if (m_CurrentSummon.m_SummonElementSpecific)
        {
            // check if there is specific element summoner for this element
            SummonHandler opponentSummonHandler = BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<SummonHandler>();
            SummonAI elementSpecific = m_Summons.Find(x => x.m_SummonId == aSummonData.SummonId && x.m_SummonElementSpecific && x.m_SummonElement == opponentSummonHandler.m_SummonElement);
            if (elementSpecific != null)
            {
                m_CurrentSummon = elementSpecific;
            }
        }

        // Clears triggers left from an earlier run so the animator sees only the Start set below.
        m_CurrentSummon.m_SummonAnimator.ResetTrigger("Start");
        m_CurrentSummon.m_SummonAnimator.ResetTrigger("Stop");

        m_CurrentSummon.m_StateEventDispatcher.OnAnimatorStateEnter += OnAnimatorStateEnter;
        m_CurrentSummon.m_StateEventDispatcher.OnAnimatorStateExit += OnAnimatorStateExit;

        
        // reset depletion flags
        m_ApplyDepleter = false;

        // set the hits that happen
        m_Hit = aSummonData.Hit;

        // position summon
        if (m_CurrentSummon != null)
        {
            GameObject opponent = BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa;

            if (opponent != null)
            {
                // Detached from any parent so it can sit at the opponent's position, which Update
                // copies every frame while the summon is active.
                m_CurrentSummon.m_Summon.transform.parent = null;

                m_CurrentSummon.m_Summon.transform.position = opponent.transform.position;
                m_CurrentSummon.m_Summon.transform.rotation = opponent.transform.rotation;
                m_CurrentSummon.m_Summon.SetActive(true);

                // The animator is switched off when SummonAttackDone exits, so it is enabled again
                // before the Start trigger.
                m_CurrentSummon.m_SummonAnimator.enabled = true;

                // start summon 
                StartSummon();
            }
        }
    }

    /// <summary>
    /// Marks the summon active, which Update and StartQTE require, and resets the leech flag for
    /// this summon.
    /// </summary>
    private void StartSummon()
    {
        SummonActive = true;
        m_CurrentSummon.m_SummonAnimator.SetTrigger("Start");

        m_HasLeechedAtLeastOnce = false;
    }

    /// <summary>
    /// Common end path: deactivates, stops the drains, fires Stop and adds the Out camera
    /// transition if an In was added. The summon object stays visible until its animator leaves
    /// SummonAttackDone.
    /// </summary>
    private void StopSummon()
    {
        SummonActive = false;
        m_ApplyDepleter = false;
        // The unity drain stops the opponent's unity generation; however the summon ends, it comes back.
        m_OpponentUnityHandler.CanGenerateUnity = true;

        m_CurrentSummon.m_SummonAnimator.SetTrigger("Stop");

        UnregisterSummonCamera();
    }

    /// <summary>
    /// Only Spider and Shadow_Trap_Fire have transitions; any other id leaves the registered flag
    /// false, so UnregisterSummonCamera returns at once.
    /// </summary>
    private void RegisterSummonCamera()
    {
        CameraBlender camBlender_Cam = Camera.main.GetComponent<CameraBlender>();

        if (m_SummonData.SummonId == AI_Summon_ID.Spider)
        {
            if (m_SpiderCameraIn != null && m_SpiderCameraOut != null)
            {
                camBlender_Cam.AddCameraTransition(m_SpiderCameraIn.m_Transition);
                m_IsSummonCameraRegistered = true;
            }
        }
        else if (m_SummonData.SummonId == AI_Summon_ID.Shadow_Trap_Fire)
        {
            if (m_ShadowTrapCameraIn != null && m_ShadowTrapCameraOut != null)
            {
                camBlender_Cam.AddCameraTransition(m_ShadowTrapCameraIn.m_Transition);
                m_IsSummonCameraRegistered = true;
            }
        }
    }

    private void UnregisterSummonCamera()
    {
        if (!m_IsSummonCameraRegistered)
        {
            return;
        }

        CameraBlender camBlender_Cam = Camera.main.GetComponent<CameraBlender>();

        if (m_SummonData.SummonId == AI_Summon_ID.Spider)
        {
            if (m_SpiderCameraIn != null && m_SpiderCameraOut != null)
            {
                camBlender_Cam.AddCameraTransition(m_SpiderCameraOut.m_Transition);
                m_IsSummonCameraRegistered = false;
            }
        }
        else if (m_SummonData.SummonId == AI_Summon_ID.Shadow_Trap_Fire)
        {
            if (m_ShadowTrapCameraIn != null && m_ShadowTrapCameraOut != null)
            {
                camBlender_Cam.AddCameraTransition(m_ShadowTrapCameraOut.m_Transition);
                m_IsSummonCameraRegistered = false;
            }
        }
    }

    /// <summary>
    /// Set only by the private StartSummon and StopSummon; other classes can read it.
    /// </summary>
    public bool SummonActive { get; private set; }

    #region Animator State Changed CallBacks

    /// <summary>
    /// When RunningStateIsTag reports SummonAttackDone, the opponent may move again and the summon
    /// object and animator are switched off.
    /// </summary>
    public void OnAnimatorStateExit(int layerIndex)
    {
        if (m_CurrentSummon == null)
            return;

        if (Function_Util.RunningStateIsTag(m_CurrentSummon.m_SummonAnimator, layerIndex, "SummonAttackDone"))
        {
            BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<CombatPositionHandler>().DisableMovement = false;

            m_CurrentSummon.m_Summon.SetActive(false);
            m_CurrentSummon.m_SummonAnimator.enabled = false;
        }
    }

    /// <summary>
    /// On SummonAttack the summon's hit is sent to the opponent's HurtHandler with CanKill false.
    /// </summary>
    public void OnAnimatorStateEnter(int layerIndex)
    {
        if (m_CurrentSummon == null)
            return;

        if (Function_Util.RunningStateIsTag(m_CurrentSummon.m_SummonAnimator, layerIndex, "SummonAttack"))
        {
            HurtHandler opponentHurtHandler = BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<HurtHandler>();
            m_OpponentQTEHandler = BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<QTEWindowHandler>();

            Hit hit = new Hit
            {
                HitSourcePosition = gameObject.transform.position,
                BaseHit = m_Hit,
                CanKill = false
            };

            EHitResult resultHit = opponentHurtHandler.ReceiveHit(hit);

            // A normal hit adds the In camera and waits for StartQTE; an ignored hit stops the
            // summon. A death-prevented hit continues only for a unity-draining summon with a
            // positive drain rate: with rate 5 the camera is added, with rate 0 the summon stops.
            if (Function_Util.HasFlag(resultHit, EHitResult.IGNORED) || Function_Util.HasFlag(resultHit, EHitResult.DEATH_PREVENTED))
            {
                if (Function_Util.HasFlag(resultHit, EHitResult.DEATH_PREVENTED) && m_SummonData.UnityDepleter && (m_SummonData.UnityPointsReducedPerSecond > 0))
                {
                    RegisterSummonCamera();
                }
                else
                {
                    // Resets the opponent's ID_Hurt to 0 before stopping, as ToaRelease also does.
                    opponentHurtHandler.GetComponent<Animator>().SetInteger(ID_Hurt, 0);
                    StopSummon();
                }
            }
            else
            {
                RegisterSummonCamera();
            }
        }
    }

    #endregion

    #region Minigames Handling

    /// <summary>
    /// Returns early once StopSummon has run. Parameters depend on the summon id: FreeingSpirit
    /// with force settings for Shadow_Trap_Fire, FreeingSpider with a swipe count for Spider, and
    /// defaults for any other id.
    /// </summary>
    public void StartQTE()
    {
        // validate this summon is still "active"
        if (!SummonActive)
        {
            return;
        }

        BaseQTEParams qteParams = new BaseQTEParams();

        m_CurrentShadowTrapsQTEParams = null;

        if (m_SummonData.SummonId == AI_Summon_ID.Shadow_Trap_Fire)
        {
            qteParams.QTEType = QTE_Type.FreeingSpirit;
            qteParams.ForceToReach = m_SummonData.QTE_ForceToReach;
            qteParams.PlayerForcePerTap = m_SummonData.QTE_PlayerForcePerTap;
            qteParams.OpposedForceSpeed = m_SummonData.QTE_OpposedForceSpeed;

            m_CurrentShadowTrapsQTEParams = qteParams;
        }
        else if (m_SummonData.SummonId == AI_Summon_ID.Spider)
        {
            qteParams.QTEType = QTE_Type.FreeingSpider;
            qteParams.Amount = m_SummonData.QTE_NumberOfSwipe;
        }

        m_OpponentQTEHandler.StartQTE(qteParams, -1.0f, 1.0f);

        // Hooked here and unhooked first in both result handlers, so a later QTE of the opponent
        // does not reach this summon.
        m_OpponentQTEHandler.QTEFailed += QTEFailed;
        m_OpponentQTEHandler.QTESucceeded += QTESuccess;

        // Drains begin on the next Update.
        m_ApplyDepleter = true;

        // Warnings show only for the drains this summon uses; ToaRelease turns both off.
        m_HUDLogic.SetActiveHealthWarningFX(SummonActive && m_ApplyDepleter && m_SummonData.HPDepleter);
        m_HUDLogic.SetActiveGameUnityWarningFX(SummonActive && m_ApplyDepleter && m_SummonData.UnityDepleter);
    }

    /// <summary>
    /// Failure and success end the same way: unhook, release the opponent from the trap, stop the
    /// summon.
    /// </summary>
    private void QTEFailed()
    {
        UnregisterQTE();
        ToaRelease();

        // end summon
        StopSummon();
    }

    private void QTESuccess()
    {
        UnregisterQTE();
        ToaRelease();

        // end summon
        StopSummon();
    }

    /// <summary>
    /// Frees the opponent's animator with ReleaseTrap and a reset ID_Hurt, and clears both HUD
    /// warnings.
    /// </summary>
    private void ToaRelease()
    {
        Animator opponentAnimator = BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<Animator>();

        opponentAnimator.SetTrigger(ReleaseTrap);
        opponentAnimator.SetInteger(ID_Hurt, 0);

        m_HUDLogic.SetActiveHealthWarningFX(false);
        m_HUDLogic.SetActiveGameUnityWarningFX(false);
    }

    private void UnregisterQTE()
    {
        if (m_OpponentQTEHandler != null)
        {
            m_OpponentQTEHandler.QTEFailed -= QTEFailed;
            m_OpponentQTEHandler.QTESucceeded -= QTESuccess;
        }

    }

    #endregion

    #region Spider Epic Ally Logic

    // Update is called once per frame
    void Update()
    {
        // Only an active summon with data acts: it keeps the visible summon on the opponent,
        // applies drains after StartQTE, and stops the summon and ends the QTE once the enemy is
        // no longer alive.
        if (SummonActive)
        {
            if (m_SummonData != null)
            {
                if (m_CurrentSummon != null && m_CurrentSummon.m_Summon != null && m_CurrentSummon.m_Summon.activeSelf)
                {
                    // update the position and rotation of the summon
                    Transform opponentPos = BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.transform;
                    m_CurrentSummon.m_Summon.transform.position = opponentPos.position;
                    m_CurrentSummon.m_Summon.transform.rotation = opponentPos.rotation;
                }

                if (m_ApplyDepleter)
                {
                    ApplyUnityDepleter();
                    ApplyHPDepleter();
                }
                
                // dirty fix
                if (!BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.CurrentEnemy.GetComponent<HealthHandler>().IsAlive)
                {
                    m_OpponentQTEHandler = BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<QTEWindowHandler>();
                    StopSummon();

                    m_OpponentQTEHandler.EndQTE();
                }
            }
        }
    }

    /// <summary>
    /// Each frame while draining, stops the opponent's unity generation and removes
    /// UnityPointsReducedPerSecond times deltaTime points; at 20 per second and 0.05 s that is 1
    /// point. At 0 points before any removal, the FreeingSpirit force per tap is set to one below
    /// ForceToReach; after a removal, reaching 0 ends the QTE, stops the summon and deals
    /// HPRemovedWhenUnityDepleted.
    /// </summary>
    private void ApplyUnityDepleter()
    {
        if (m_SummonData.UnityDepleter && m_ApplyDepleter)
        {
            // reset unity points
            m_OpponentUnityHandler = BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<UnityHandler>();
            m_OpponentUnityHandler.CanGenerateUnity = false;

            if (m_OpponentUnityHandler.m_CurrentPoints <= 0.0f)
            {
                if (!m_HasLeechedAtLeastOnce)
                {
                    // Reads the ForceToReach that StartQTE stored for a Shadow_Trap_Fire summon.
                    QTEScreen.ActiveScreen.FreeingSpirit.PlayerForcePerTap = m_CurrentShadowTrapsQTEParams.ForceToReach - 1.0f;
                }
                else
                {
                    // end ShadowTrap QTE
                    m_OpponentQTEHandler = BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<QTEWindowHandler>();
                    m_OpponentQTEHandler.EndQTE();

                    // stop summon
                    StopSummon();
                    m_OpponentUnityHandler.CanGenerateUnity = true;

                    HealthHandler healthHandler = BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<HealthHandler>();

                    float lastingHealth = healthHandler.CurrentHealth - m_SummonData.HPRemovedWhenUnityDepleted;

                    float damageToTake = m_SummonData.HPRemovedWhenUnityDepleted;

                    // if the damage dealt inflicts deathblow prevention to opponent
                    float healthBeforeHit = healthHandler.CurrentHealth;
                    // Health of at least 1 stops at exactly 1: from 10 health with 15 to remove,
                    // lasting is -5 so damage becomes 9; from 0.5 health the full amount is dealt.
                    if (healthBeforeHit >= 1.0f && lastingHealth <= 1.0f)
                    {
                        // dirty fix for now
                        damageToTake = healthBeforeHit - 1.0f;
                    }

                    healthHandler.TakeDamage(damageToTake);
                }
            }
            else
            {
                m_OpponentUnityHandler.RemovePoints(m_SummonData.UnityPointsReducedPerSecond * Time.deltaTime);
                m_HasLeechedAtLeastOnce = true;
            }
        }
    }

    /// <summary>
    /// Deals DamagePerSecond times deltaTime each frame, capped like the unity drain so health of 1
    /// or more stops at 1, and stops the summon once the computed remaining health is 1 or less.
    /// Example: 30 per second at 0.02 s is 0.6; from 1.4 health lasting would be 0.8, so only 0.4
    /// is dealt and the summon stops.
    /// </summary>
    private void ApplyHPDepleter()
    {
        if (m_SummonData.HPDepleter && m_ApplyDepleter)
        {
            // reduce hp over time
            HealthHandler opponentHealthHandler = BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<HealthHandler>();

            float lastingHealth = opponentHealthHandler.CurrentHealth - (m_SummonData.DamagePerSecond * Time.deltaTime);

            float damageToTake = m_SummonData.DamagePerSecond * Time.deltaTime;

            // if the damage dealt inflicts deathblow prevention to opponent
            float healthBeforeHit = opponentHealthHandler.CurrentHealth;
            if (healthBeforeHit >= 1.0f && lastingHealth <= 1.0f)
            {
                // dirty fix for now
                damageToTake = healthBeforeHit - 1.0f;
            }

            opponentHealthHandler.TakeDamage(damageToTake);

            if (lastingHealth <= 1.0f)
            {
                //kill minigame
                m_OpponentQTEHandler = BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<QTEWindowHandler>();
                StopSummon();

                m_OpponentQTEHandler.EndQTE();
            }
        }
    }

    #endregion
}
