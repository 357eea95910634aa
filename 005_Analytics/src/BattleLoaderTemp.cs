/*
 * Runs one battle scene as a singleton. It loads the battlefield's Toa that are still alive and
 * the fight's enemies off-screen, shows the HUD and pools reward crystals, then drives the fight
 * through a state machine stepped every frame. Start builds the state machine and enters
 * LoadingBattle, whose coroutine spawns everything in order and waits for the scene transition
 * before the intro presentations play and InCombat begins. Gameplay components report back through
 * UnitDied, UnitDisabled, StartSpawnNextEnemyTimer and the other public methods, which bring in
 * the next enemy, open the Toa tag-team screen or move to CombatEnd. CombatEnd and FakeCombatLoss
 * play the winner animation, then LeavingCombat either returns to the fight selector or shows
 * comic strips and the result screen.
 */
using BelmeZa;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The battle state lives in this one scene singleton; the public methods below read CurrentToa and
/// CurrentEnemy and so assume Start and loading have already run.
/// </summary>
public class BattleLoaderTemp : MonoSingleton<BattleLoaderTemp>
{
    /// <summary>
    /// Resource for the fight HUD screen; InstantiateHUD creates no HUD when it is empty.
    /// </summary>
    public RData		m_HUD;
    /// <summary>
    /// Enemy prefab resources in fight order. Start replaces the serialized defaults through
    /// retrieveEnemiesAndRewards when a ProgressionManager exists. Index i here matches
    /// m_EnemiesGO, m_EnemyDifficulties and m_EnemyStats.
    /// </summary>
    public List<RData>	m_Enemies = new List<RData>();
    /// <summary>
    /// Where each active Toa is placed; before any Toa spawns, Start also uses it as the first
    /// camera target.
    /// </summary>
    public Transform	m_PlayerStartPos;
    public Transform	m_EnemyStartPos;

    /// <summary>
    /// Camera templates whose follow and look-at targets are rewired at runtime: SetupCamera points
    /// seven of them at the current Toa, setupCamera_TugOfWar uses the two anchor objects below,
    /// and setupCamera_Enemy aims the lose and change-Toa cameras at the current enemy.
    /// </summary>
    public CameraController m_CombatCameraTemplate;
    public CameraController	m_TugOfWarCameraTemplate;
    public CameraController m_AerialCameraTemplate;
    public CameraController m_SpiderCameraTemplate;
    public CameraController m_ShadowTrapCameraTemplate;
    public CameraController m_WinFightCameraTemplate;
    public CameraController m_LoseFightCameraTemplate;
    public CameraController m_EnemyRangedAttackCameraTemplate;
    public CameraController m_PlayerRangedAttackCameraTemplate;
    
    public CameraController m_ChangeToaCameraTemplate;

    /// <summary>
    /// Fixed anchors for the tug-of-war camera: one sets its position, the other where it looks.
    /// </summary>
    public GameObject       m_TugOfWarCameraPosition;
    public GameObject       m_TugOfWarCameraLookAt;

    /// <summary>
    /// Blends queued on the CameraBlender once the winner animation starts; the lose transition is
    /// also reused by the fake loss and by an enemy death on the last fight of the game.
    /// </summary>
    public CameraControllerTransitionSO m_WinFightCameraTransition;
    public CameraControllerTransitionSO m_LoseFightCameraTransition;
    
    /// <summary>
    /// Blended in when the active Toa is disabled in combat, and out once a replacement is picked
    /// on the tag-team screen.
    /// </summary>
    public CameraControllerTransitionSO m_ChangeToaCameraTransitionIn;
    public CameraControllerTransitionSO m_ChangeToaCameraTransitionOut;

    public CutsceneManager m_CutsceneManager;

    /// <summary>
    /// Set only by the ProgressionManager branch of setNextToa; GetOpponentOf still treats this
    /// object as a player character.
    /// </summary>
    public GameObject PreviousToa   { get; private set; }
    /// <summary>
    /// Looks the current id up in the spawned-Toa table. Returns null before SetupFight picks an
    /// id, or when that id has no object because InstantiateToas skipped a Toa that was not alive.
    /// </summary>
    public GameObject CurrentToa
    {
        get
        {
            if (m_CurrentToaId.HasValue && m_GameObjectPerToa.ContainsKey(m_CurrentToaId.Value))
            {
                return m_GameObjectPerToa[m_CurrentToaId.Value];
            }
            return null;
        }
    }
    
    /// <summary>
    /// Spawned Toa objects keyed by id, filled once in InstantiateToas; nothing in this class
    /// removes entries, so inactive Toa stay here for the whole scene.
    /// </summary>
    private Dictionary<ETOA, GameObject>  m_GameObjectPerToa    = new Dictionary<ETOA, GameObject>(6);
    /// <summary>
    /// Null until SetupFight chooses the first Toa; many methods read .Value and must run only
    /// after that.
    /// </summary>
    private ETOA? m_CurrentToaId                                = null;

    /// <summary>
    /// Spawned enemies in fight order, sized for five; a fight must have at most five enemies,
    /// since InstantiateEnemies writes slot i for every entry of m_Enemies.
    /// </summary>
    private GameObject[] m_EnemiesGO = new GameObject[5];
    /// <summary>
    /// Index of the enemy being fought; SetupFight resets it to 0 and spawnNextEnemy advances it by
    /// one.
    /// </summary>
    private int m_CurrentEnemyId = 0;

    /// <summary>
    /// Enemy before the current one, or null at index 0. With m_CurrentEnemyId at 2 it returns slot
    /// 1.
    /// </summary>
    public GameObject PreviousEnemy
    {
        get { return m_EnemiesGO.Length >= m_CurrentEnemyId && m_CurrentEnemyId > 0 ? m_EnemiesGO[m_CurrentEnemyId - 1] : null; }
    }
    /// <summary>
    /// Null when the index falls outside the five slots; a slot inside that range can still hold
    /// null if fewer enemies were spawned.
    /// </summary>
    public GameObject CurrentEnemy
    {
        get { return (m_EnemiesGO.Length > m_CurrentEnemyId && m_CurrentEnemyId >= 0) ? m_EnemiesGO[m_CurrentEnemyId] : null; }
    }
    /// <summary>
    /// Same bounds rule one slot ahead: with index 4 and five slots, 5 &gt; 5 fails and the result
    /// is null.
    /// </summary>
    public GameObject NextEnemy
    {
        get { return (m_EnemiesGO.Length > m_CurrentEnemyId + 1 && m_CurrentEnemyId + 1 >= 0) ? m_EnemiesGO[m_CurrentEnemyId + 1] : null; }
    }
    /// <summary>
    /// Indexes the difficulty list with no bounds check, so retrieveEnemiesAndRewards must have
    /// run; without a ProgressionManager the list is null.
    /// </summary>
    public EDifficulty CurrentEnemyDifficulty
    {
        get { return m_EnemyDifficulties[m_CurrentEnemyId]; }
    }

    /// <summary>
    /// Root of the HUD screen set by InstantiateHUD; stays null when m_HUD is empty.
    /// </summary>
    public GameObject GameHUD { get; private set; }
    /// <summary>
    /// Head logic on the HUD, used for enemy and Toa heads, the In and Out animator and the fight
    /// presentations. WaitForEnemyFightAnim polls until it is set.
    /// </summary>
    public FightHud_ProgressionLogic m_HUDHeads;

    // Delay for changing of Toas
    public float m_TimeScaleWhenChangingToa = 0.5f;
    public float m_DelayBeforeNextToa = 0.5f;
    /// <summary>
    /// SetupFight waits this long before activating the first Toa; with the values in code the
    /// first enemy appears at 0.55 s and the Toa at 0.78 s.
    /// </summary>
    public float m_DelayBeforeFirstToa = 0.78f;
    /// <summary>
    /// Countdowns run in OnUpdateInCombat: a value above zero means the step is pending, and
    /// crossing zero fires it once.
    /// </summary>
    private float m_CurrentDelayBeforeNextToa = 0;
    private float m_CurrentDelayBeforeFightPresentation = 0;
    /// <summary>
    /// Set at the end of spawnFirstToa, after the Toa has been moved to its start point and the
    /// cameras retargeted.
    /// </summary>
    private bool m_FirstToaFullySpawned = false;

    /// <summary>
    /// True only while the next-Toa countdown is still positive.
    /// </summary>
    public bool IsChangingToa
    {
        get
        {
            return m_CurrentDelayBeforeNextToa > 0;
        }
    }
    public bool FirstToaFullySpawned
    {
        get
        {
            return m_FirstToaFullySpawned;
        }
    }

    // Delay for changing of enemies
    public float m_TimeScaleWhenChangingEnemy = 0.5f;
    public float m_DelayBeforeNextEnemy = 0.5f;
    public float m_DelayBeforeFirstEnemy = 0.55f;
    /// <summary>
    /// Wait before each fight presentation: before the enemy introduction, between it and the fight
    /// presentation, and after a Toa swap.
    /// </summary>
    public float m_DelayBeforeFightAnim = 0.75f;
    private float m_CurrentDelayBeforeNextEnemy = 0;

    /// <summary>
    /// True while the next-enemy countdown armed by StartSpawnNextEnemyTimer is positive.
    /// </summary>
    public bool IsChangingEnemy
    {
        get
        {
            return m_CurrentDelayBeforeNextEnemy > 0;
        }
    }

    /// <summary>
    /// Reads the crystal reward from the stats list; aEnemyId must be a valid fight index and the
    /// stats must have been retrieved.
    /// </summary>
    public int GetEnemyReward (int aEnemyId) 
    {
        return m_EnemyStats[aEnemyId].m_CrystalReward;
    }

    /// <summary>
    /// Created in SetupStateMachine and stepped from Update.
    /// </summary>
    private StateMachine m_SM;
    /// <summary>
    /// Seconds the winner animation stays on screen before CombatEnd or FakeCombatLoss moves on to
    /// LeavingCombat.
    /// </summary>
    public float m_ShowWinnerDuration = 5;
    /// <summary>
    /// Counted down by OnUpdateCombatEnd. OnEnterCombatEnd parks it at 15 until winWhenReady resets
    /// it to m_ShowWinnerDuration.
    /// </summary>
    private float m_ShowWinnerTimer = 0.0f;
    
    /// <summary>
    /// Outcome flag read by CombatEnd, LeavingCombat and the result screen; it must be set before
    /// CombatEnd is entered.
    /// </summary>
    private bool m_HasWonFight = false;

    /// <summary>
    /// Battle phases. SetupStateMachine gives handlers to LoadingBattle, ShowFightAnimation,
    /// InCombat, FakeCombatLoss, CombatEnd, LeavingCombat and ShowingResult; Invalid is registered
    /// without any.
    /// </summary>
    public enum States
    {
        Invalid,
        LoadingBattle,
        ShowTutorial,
        ShowFightAnimation,
        InCombat,
        CombatEnd,
        LeavingCombat,
        ShowingResult,
        FakeCombatLoss,
        Count
    }

    /// <summary>
    /// Raised with the new Toa and the one it replaced; the old one is null for the first spawn.
    /// </summary>
    public delegate void ToaChange(GameObject aNewToa, GameObject aOldToa);
    public event ToaChange OnToaChange;

    /// <summary>
    /// Same pattern for enemies: a null old enemy on the first spawn, the previous slot afterwards.
    /// </summary>
    public delegate void EnemyChange(GameObject aNewEnemy, GameObject aOldEnemy);
    public event EnemyChange OnEnemyChange;

    /// <summary>
    /// Raised from currentToaDied after progression, when present, has recorded the death.
    /// </summary>
    public delegate void ToaDied(GameObject aToa, ETOA aToaId);
    public event ToaDied OnToaDied;

    public delegate void EnemyDied(GameObject aEnemy, int aEnemyId);
    public event EnemyDied OnEnemyDied;

    /// <summary>
    /// Raised when the Toa is disabled while InCombat and the fight continues, just before the
    /// tag-team screen opens.
    /// </summary>
    public delegate void ToaDisabled(GameObject aToa, ETOA aToaId);
    public event ToaDisabled OnToaDisabled;

    /// <summary>
    /// Raised for every disabled enemy, before the last one ends the fight as a win.
    /// </summary>
    public delegate void EnemyDisabled(GameObject aEnemy, int aEnemyId);
    public event EnemyDisabled OnEnemyDisabled;

    /// <summary>
    /// Invoked on entering CombatEnd or FakeCombatLoss.
    /// </summary>
    public delegate void CombatEnd();
    public event CombatEnd OnCombatEnd;

    /// <summary>
    /// Mirrors the flag that ToggleFighting sets together with enemy AI and tap input.
    /// </summary>
    public bool IsFightingCurrentlyAllowed { get { return m_IsFightingCurrentlyAllowed; } }

    /// <summary>
    /// Parallel to m_Enemies by index; both lists stay null when there is no ProgressionManager.
    /// </summary>
    private List<EDifficulty> m_EnemyDifficulties;
    private List<EnemyStats.EnemyStatsForDifficulty> m_EnemyStats;

    /// <summary>
    /// Pooled crystal objects created inactive by InstantiateRewards, up to m_MaximumCrystalShown
    /// of them.
    /// </summary>
    public List<GameObject> m_CrystalGOList;

    public RData m_Crystal;
    
    public List<GameObject> m_CrystalFXGOList;
    public RData m_AcquireCrystalFX;
    /// <summary>
    /// Number of crystal and crystal-FX objects pre-instantiated; with 5, each list holds five
    /// inactive objects.
    /// </summary>
    public int   m_MaximumCrystalShown = 5;
    public RewardPhysicsConfig m_RewardPhysicsConfig;

    /// <summary>
    /// Left empty: all setup happens in Start.
    /// </summary>
    protected override void Init()
    {
    }

    /// <summary>
    /// Enemy data is read before the state machine is built and entered, since LoadingBattle spawns
    /// from m_Enemies.
    /// </summary>
    private void Start()
    {
        // The cheat module's flag is consumed here and reset there, so a later normal load does
        // not skip the scene transition; LoadBattle reads this local copy.
        m_UsedCheatsToLoadScene = MonoSingleton<CheatModule>.IsInstantiated && MonoSingleton<CheatModule>.Instance.UsedLoadFightCheat == true;
        if ( m_UsedCheatsToLoadScene ) {
            MonoSingleton<CheatModule>.Instance.UsedLoadFightCheat = false;
        }

        // Flow and fight-start analytics are logged first, reading the battlefield and fight ids
        // from ProgressionManager.
        Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogFlowEvent(EScreen.Fight);
        Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogStartFight(MonoSingleton<ProgressionManager>.Instance.CurrentBattlefieldId, MonoSingleton<ProgressionManager>.Instance.CurrentFightId);

        if(!ProgressionManager.IsInstantiated)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("No ProgressionManager found, fight will be using default enemy RData");
            }
        }
        else
        {            
            retrieveEnemiesAndRewards();
        }

        CreateCheat();

        // No Toa exists yet, so the cameras follow the empty player start point until
        // spawnFirstToa retargets them.
        SetupCamera(m_PlayerStartPos.gameObject);
        m_CameraBlender.AddCameraTransition("CombatCamera", EBlendType.CROSSFADE, 0.2f);

        SetupStateMachine();

        m_SM.SetState(States.LoadingBattle);
    }

    /// <summary>
    /// Undoes what Start and loading created: the cheat toggles, the HUD screen (only if it was
    /// created) and every preloaded pool.
    /// </summary>
    protected override void OnDestroy()
    {
        RemoveCheat();
        if (GameHUD != null && ScreenManager.IsInstantiated)
        {
            ScreenManager.Instance.HideScreen(m_HUD);
        }
        
        PoolUtil.Preloader.UnloadAll();

        base.OnDestroy();
    }

    #region cheat
    #region fields
    AbstractCheat FogCheat;
    AbstractCheat SkyboxCheat;
    #endregion
    
    #region method
    /// <summary>
    /// Registers fog and skybox toggles in the cheat menu, each starting from the scene's current
    /// setting; without a cheat module it returns early and both fields stay null.
    /// </summary>
    void CreateCheat()
    {
        if ( MonoSingleton<CheatModule>.IsInstantiated == false ) {
            return;
        }
        
        // Graphic settings
        //
        FogCheat = MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.CombatScene, CheatToggle.Create("Toggle Fog", OnToggleFog, RenderSettings.fog));
        SkyboxCheat = MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.CombatScene, CheatToggle.Create("Toggle Skybox", OnToggleSkybox, Camera.main.clearFlags == CameraClearFlags.Skybox));
    }
    void RemoveCheat()
    {
        if ( MonoSingleton<CheatModule>.IsInstantiated == false ) {
            return;
        }
        MonoSingleton<CheatModule>.Instance.RemoveCheat(FogCheat);
        MonoSingleton<CheatModule>.Instance.RemoveCheat(SkyboxCheat);
    }
    /// <summary>
    /// Switches the main camera between skybox and solid-color clearing.
    /// </summary>
    void OnToggleSkybox(bool aIsActive)
    {
        if ( aIsActive == true ) {
            Camera.main.clearFlags = CameraClearFlags.Skybox;
        }
        else {
            Camera.main.clearFlags = CameraClearFlags.SolidColor;
        }
    }
    void OnToggleFog(bool aIsActive)
    {
        RenderSettings.fog = aIsActive;
    }

    #endregion cheat
    #endregion

    /// <summary>
    /// Builds three lists in the fight's enemy order: prefab, difficulty, and the stats entry
    /// picked by using the difficulty's integer value as the index into that enemy's per-difficulty
    /// array, so the first enum value selects element 0.
    /// </summary>
    private void retrieveEnemiesAndRewards()
    {
        List<ProgressionStatsValues.EnemyAtDifficulty> tmpList = MonoSingleton<ProgressionManager>.Instance.GetCurrentFightEnemies();
        m_Enemies               = new List<RData>(tmpList.Count);
        m_EnemyDifficulties     = new List<EDifficulty>(tmpList.Count);
        m_EnemyStats            = new List<EnemyStats.EnemyStatsForDifficulty>(tmpList.Count);

        for (int i = 0; i < tmpList.Count; i++)
        {
            m_Enemies.Add(EEnemyMap.Value[tmpList[i].m_Enemy].m_Prefab);
            m_EnemyDifficulties.Add(tmpList[i].m_Difficulty);
            m_EnemyStats.Add(EEnemyMap.Value[tmpList[i].m_Enemy].m_EnemyStatsPerDifficulty[(int)tmpList[i].m_Difficulty]);
        }
    }

    private bool m_UsedCheatsToLoadScene = false;

    /// <summary>
    /// Each state can have enter, update and exit handlers. ShowFightAnimation has only an enter
    /// handler and advances through presentation callbacks. FakeCombatLoss and CombatEnd share the
    /// same update, so both leave for LeavingCombat when m_ShowWinnerTimer runs out.
    /// </summary>
    private void SetupStateMachine()
    {
        m_SM = new StateMachine();

        m_SM.AddStates(new System.Enum[] { States.Invalid });

        m_SM.AddState(States.LoadingBattle,     StateMachine.TypeActionState.OnEnter,   OnEnterLoadingBattle);
        m_SM.AddState(States.LoadingBattle,     StateMachine.TypeActionState.Update,    OnUpdateLoadingBattle);
        m_SM.AddState(States.LoadingBattle,     StateMachine.TypeActionState.OnExit,    OnExitLoadingBattle);

        m_SM.AddState(States.ShowFightAnimation, StateMachine.TypeActionState.OnEnter, OnEnterShowFightAnim);

        m_SM.AddState(States.InCombat,          StateMachine.TypeActionState.OnEnter,   OnEnterInCombat);
        m_SM.AddState(States.InCombat,          StateMachine.TypeActionState.Update,    OnUpdateInCombat);
        m_SM.AddState(States.InCombat,          StateMachine.TypeActionState.OnExit,    OnExitInCombat);

        m_SM.AddState(States.FakeCombatLoss,    StateMachine.TypeActionState.OnEnter,   OnStartUmarakFakeWin);
        m_SM.AddState(States.FakeCombatLoss,    StateMachine.TypeActionState.Update,    OnUpdateCombatEnd);
        m_SM.AddState(States.FakeCombatLoss,    StateMachine.TypeActionState.OnExit,    OnExitCombatEnd);

        m_SM.AddState(States.CombatEnd,         StateMachine.TypeActionState.OnEnter,   OnEnterCombatEnd);
        m_SM.AddState(States.CombatEnd,         StateMachine.TypeActionState.Update,    OnUpdateCombatEnd);
        m_SM.AddState(States.CombatEnd,         StateMachine.TypeActionState.OnExit,    OnExitCombatEnd);

        m_SM.AddState(States.LeavingCombat,     StateMachine.TypeActionState.OnEnter,   OnEnterLeavingCombat);

        m_SM.AddState(States.ShowingResult,     StateMachine.TypeActionState.OnEnter,   OnEnterShowingResult);
        m_SM.AddState(States.ShowingResult,     StateMachine.TypeActionState.Update,    OnUpdateShowingResult);
        m_SM.AddState(States.ShowingResult,     StateMachine.TypeActionState.OnExit,    OnExitShowingResult);

        // Starts in Invalid; Start moves on to LoadingBattle right after this returns.
        SetState(States.Invalid);
    }

    /// <summary>
    /// For each battlefield Toa still alive in progression, loads its prefab, clones it far from
    /// the arena, releases the resource, hides the clone and stores it by id. Dead Toa get no
    /// object, so CurrentToa is null for their ids.
    /// </summary>
    private IEnumerator InstantiateToas()
    {
        List<ETOA> tmpList = MonoSingleton<ProgressionManager>.Instance.GetBattlefieldToas();

        for (int i = 0; i < tmpList.Count; i++)
        {
            ETOA currentToaId = tmpList[i];
            if (MonoSingleton<ProgressionManager>.Instance.IsToaAlive(currentToaId))
            {
                yield return EToaMap.GetValue(currentToaId).ToaPrefab.Load();

                Vector3 spawnPosition = m_PlayerStartPos.position;
                // The 1,000,000 offset on x and y keeps the clone away from the arena: a start
                // point at (0, 0, 0) puts it at (1000000, 1000000, 0) until it is moved back on
                // activation.
                spawnPosition.x += 1000000f;
                spawnPosition.y += 1000000f;

                GameObject toa = (GameObject)Instantiate(EToaMap.GetValue(currentToaId).ToaPrefab.target, spawnPosition, m_PlayerStartPos.rotation);
                EToaMap.GetValue(currentToaId).ToaPrefab.Dispose();
                toa.SetActive(false);
                // Dictionary.Add throws if the battlefield list repeats an id.
                m_GameObjectPerToa.Add(currentToaId, toa);

                initToa(toa, currentToaId);
            }
        }
    }

    /// <summary>
    /// Applies persistent and skill-modified values to the cloned components: health, whether this
    /// Toa already used its second breath on this battlefield, and the summon cooldown and
    /// unity-form duration passed through SkillModifierSO. Because it edits the clone, each call
    /// starts from the prefab's base values.
    /// </summary>
    private void initToa(GameObject aToa, ETOA aToaId)
    {
        // Init Toa starting life
        HealthHandler lHealthHandler = aToa.GetComponent<HealthHandler>();
        setToaHealth(aToaId, lHealthHandler);

        // Init Toa second breath
        SecondBreathHandler lSecondBreathHandler = aToa.GetComponent<SecondBreathHandler>();
        lSecondBreathHandler.HasToaSecondBreathedThisBattlefield = MonoSingleton<ProgressionManager>.Instance.HasToaSecondBreathedCurrentBattlefield(aToaId);

        //Init Toa unity form cooldown
        UnityHandler lUnityHandler = aToa.GetComponent<UnityHandler>();

        float lSummonCooldownTime = lUnityHandler.m_SummonCooldownTime;
        lSummonCooldownTime = SkillModifierSO.GetSummonCooldown(lSummonCooldownTime);

        lUnityHandler.m_SummonCooldownTime = lSummonCooldownTime;

        //Init the Toa unity form duration
        float lUnityFormDuration = lUnityHandler.m_UnityFormDuration;
        lUnityFormDuration = SkillModifierSO.GetUnityFormTime(lUnityFormDuration);
        lUnityHandler.m_UnityFormDuration = lUnityFormDuration;
    }

    /// <summary>
    /// Max health is the skill-modified start health. The first time progression has no stored
    /// health for this Toa, it starts full and the value is stored; afterwards the stored value
    /// carries damage between fights. If the modifier turns 100 into 120, the first fight starts at
    /// 120 of 120 and a later fight with 45 stored starts at 45 of 120.
    /// </summary>
    private void setToaHealth(ETOA aToaId, HealthHandler aToaHealthHandler)
    {
        //Apply skill modifier to calculate the max health
        float lModifiedToaHealth = SkillModifierSO.GetImprovedHP(aToaHealthHandler.m_StartHealth);

        //Initialize the health of the Toa to its max health if the Toa has not been souched
        float lStartHealth;
        if (!MonoSingleton<ProgressionManager>.Instance.HasToaHealthBeenGotten(aToaId))
        {
            lStartHealth = lModifiedToaHealth;
            MonoSingleton<ProgressionManager>.Instance.SetToaHealth(aToaId, lStartHealth);
        }
        else
        {
            lStartHealth = MonoSingleton<ProgressionManager>.Instance.GetToaHealth(aToaId);
        }
        aToaHealthHandler.SetInitialLife_Partially(lModifiedToaHealth, lStartHealth);
    }

    /// <summary>
    /// Spawns enemies one at a time: load, clone far off and hide, configure, release the prefab,
    /// then preload the enemy's FX pools. Enemy i's FX come from enemiesInfo[i], so m_Enemies and
    /// the progression list must share one order, as retrieveEnemiesAndRewards builds it.
    /// </summary>
    private IEnumerator InstantiateEnemies()
    {
        List<ProgressionStatsValues.EnemyAtDifficulty> enemiesInfo = MonoSingleton<ProgressionManager>.Instance.GetCurrentFightEnemies();

        for (int i = 0; i < m_Enemies.Count; i++)
        {
            yield return m_Enemies[i].Load();

            Vector3 spawnPosition = m_EnemyStartPos.position;
            spawnPosition.x += 1000000f;
            spawnPosition.y += 1000000f;

            m_EnemiesGO[i] = (GameObject)Instantiate(m_Enemies[i].target, spawnPosition, m_EnemyStartPos.rotation);
            m_EnemiesGO[i].SetActive(false);
            // Waits for initEnemy, which loads a material asynchronously before it finishes.
            yield return StartCoroutine(initEnemy(i));
            m_Enemies[i].Dispose();

            yield return PoolUtil.Preloader.PreloadMultiple(EEnemyMap.GetValue(enemiesInfo[i].m_Enemy).FXPoolGroups);
        }
    }

    /// <summary>
    /// Configures one spawned enemy from its stats: health, a copied tactic list, AI start, then
    /// the difficulty material. Stops at once when no stats exist for this index, as happens
    /// without a ProgressionManager.
    /// </summary>
    private IEnumerator initEnemy(int aEnemyId)
    {
        if(m_EnemyStats == null || aEnemyId >= m_EnemyStats.Count)
        {
            yield break;
        }
        //all enemies need an asset first
        
        HealthHandler healthHandler = m_EnemiesGO[aEnemyId].GetComponent<HealthHandler>();
        healthHandler.SetInitialLife(m_EnemyStats[aEnemyId].m_Health);

        AIController aiController = m_EnemiesGO[aEnemyId].GetComponent<AIController>();

        // A new list of new TacticSetup entries copied field by field, so score changes made
        // during the fight land on these copies and not on the setups held by progression data.
        aiController.m_Tactics = new List<TacticSetup>();
        foreach (TacticSetup tacticSetup in MonoSingleton<ProgressionManager>.Instance.GetCurrentFightEnemies()[aEnemyId].m_TacticSetupHolder.m_TacticSetups)
        {
            aiController.m_Tactics.Add(new TacticSetup
                                        {
                                            m_Tactic = tacticSetup.m_Tactic, 
                                            Name = tacticSetup.Name,
                                            m_DefaultScore = tacticSetup.m_DefaultScore,
                                            m_ScoreAddedWhenSuccess = tacticSetup.m_ScoreAddedWhenSuccess,
                                            m_ScoreAddedOnTacticChange = tacticSetup.m_ScoreAddedOnTacticChange,
                                            m_ScoreRemovedWhenFailed = tacticSetup.m_ScoreRemovedWhenFailed,
                                            m_UseScoreRange = tacticSetup.m_UseScoreRange,
                                            m_MaxScore = tacticSetup.m_MaxScore,
                                            m_MinScore = tacticSetup.m_MinScore
                                       });
        }

        // Called after the tactics list has been rebuilt.
        aiController.ManualStart();

        Character tCharacter = m_EnemiesGO[aEnemyId].GetComponent<Character>();

        RData materialRData = m_EnemyStats[aEnemyId].m_MaterialPerDifficulty;
        yield return materialRData.Load();

        // Assigns the loaded material to the character's skinned mesh, then releases the resource.
        tCharacter.m_SkinnedMeshRenderer.material = materialRData.target as Material;

        materialRData.Dispose();
    }

    /// <summary>
    /// Resets to the first enemy and picks the first Toa: Tahu when there is no ProgressionManager
    /// or a forced scene name is set, otherwise the one progression returns for this fight. Both
    /// spawns then run as independent delayed coroutines.
    /// </summary>
    private void SetupFight()
    {
        m_CurrentEnemyId = 0;

        if (!ProgressionManager.IsInstantiated || !string.IsNullOrEmpty(ForceStarterScene.Instance.m_ForceSceneToLoad))
        {
            m_CurrentToaId = ETOA.Tahu;
        }
        else
        {
            m_CurrentToaId = getCurrentFightFirstToaId();
        }

        StartCoroutine(spawnFirstToa(m_DelayBeforeFirstToa));
        StartCoroutine(spawnFirstEnemy(m_DelayBeforeFirstEnemy));
    }

    private bool m_IsFightingCurrentlyAllowed = false;
    /// <summary>
    /// The only place fighting is switched: stores the flag, enables or disables the current
    /// enemy's AI and toggles tap input, so m_CurrentEnemyId must point at a spawned enemy.
    /// </summary>
    private void ToggleFighting(bool aIsFightingAllowed)
    {
        m_IsFightingCurrentlyAllowed = aIsFightingAllowed;

        m_EnemiesGO[m_CurrentEnemyId].GetComponent<AIController>().enabled = aIsFightingAllowed;
        TapDetector.ToggleFightInput(aIsFightingAllowed);
    }

    /// <summary>
    /// Waits, activates the first Toa and announces it, then waits one frame before moving it to
    /// the start point and retargeting the cameras; the spawned flag is set last.
    /// </summary>
    private IEnumerator spawnFirstToa(float aDelay)
    {
        yield return new WaitForSeconds(aDelay);

        CurrentToa.SetActive(true);

        if (OnToaChange != null)
        {
            OnToaChange(CurrentToa, null);
        }

        yield return null;

        CurrentToa.transform.position = m_PlayerStartPos.position;
        SetupCamera(CurrentToa);
        m_CameraBlender.AddCameraTransition("CombatCamera", EBlendType.CROSSFADE, 0.2f);

        m_FirstToaFullySpawned = true;
    }

    /// <summary>
    /// Same pattern for the first enemy, without any camera work.
    /// </summary>
    private IEnumerator spawnFirstEnemy(float aDelay)
    {
        yield return new WaitForSeconds(aDelay);

        CurrentEnemy.SetActive(true);

        if (OnEnemyChange != null)
        {
            OnEnemyChange(CurrentEnemy, null);
        }

        yield return null;

        CurrentEnemy.transform.position = m_EnemyStartPos.position;
    }

    /// <summary>
    /// Asks progression for the alive Toa of the current fight, passing CurrentFightId minus one;
    /// the result may be null.
    /// </summary>
    private ETOA? getCurrentFightFirstToaId()
    {
        ETOA? result;
        List<ETOA> tmpList = MonoSingleton<ProgressionManager>.Instance.GetBattlefieldToas();
        result = MonoSingleton<ProgressionManager>.Instance.GetAliveToaForFight(MonoSingleton<ProgressionManager>.Instance.CurrentFightId - 1);

        return result;
    }

    private CameraBlender   m_CameraBlender;
    private Shaker          m_CameraShaker;

    /// <summary>
    /// Refreshes the blender and shaker references from the main camera on each call, then points
    /// the seven player-side templates at aTarget. The tug-of-war, lose and change-Toa templates
    /// are set by the two helpers below.
    /// </summary>
    private void SetupCamera(GameObject aTarget)
    {
        m_CameraBlender = Camera.main.GetComponent<CameraBlender>();
        m_CameraShaker = Camera.main.GetComponent<Shaker>();

        m_CombatCameraTemplate.GetComponent<FollowTargetPosition>().m_Target        = aTarget;
        m_CombatCameraTemplate.GetComponent<LookAtTargetOrienter>().m_Target        = aTarget;

        m_AerialCameraTemplate.GetComponent<FollowTargetPosition>().m_Target        = aTarget;
        m_AerialCameraTemplate.GetComponent<LookAtTargetOrienter>().m_Target        = aTarget;

        m_SpiderCameraTemplate.GetComponent<FollowTargetPosition>().m_Target        = aTarget;
        m_SpiderCameraTemplate.GetComponent<LookAtTargetOrienter>().m_Target        = aTarget;

        m_ShadowTrapCameraTemplate.GetComponent<FollowTargetPosition>().m_Target    = aTarget;
        m_ShadowTrapCameraTemplate.GetComponent<LookAtTargetOrienter>().m_Target    = aTarget;
        
        m_WinFightCameraTemplate.GetComponent<FollowTargetPosition>().m_Target      = aTarget;
        m_WinFightCameraTemplate.GetComponent<LookAtTargetOrienter>().m_Target      = aTarget;
        
        m_EnemyRangedAttackCameraTemplate.GetComponent<FollowTargetPosition>().m_Target      = aTarget;
        m_EnemyRangedAttackCameraTemplate.GetComponent<LookAtTargetOrienter>().m_Target      = aTarget;

        m_PlayerRangedAttackCameraTemplate.GetComponent<FollowTargetPosition>().m_Target     = aTarget;
        m_PlayerRangedAttackCameraTemplate.GetComponent<LookAtTargetOrienter>().m_Target     = aTarget;
    }

    private void setupCamera_TugOfWar()
    {
        m_TugOfWarCameraTemplate.GetComponent<FollowTargetPosition>().m_Target      = m_TugOfWarCameraPosition;
        m_TugOfWarCameraTemplate.GetComponent<LookAtTargetOrienter>().m_Target      = m_TugOfWarCameraLookAt;
    }

    /// <summary>
    /// Aims the lose camera and the change-Toa camera at the current enemy. For UMARAK_DESTROYER
    /// the lose camera also takes the Umarak offsets on both its components.
    /// </summary>
    private void setupCamera_Enemy()
    {
        FollowTargetPosition ftp = m_LoseFightCameraTemplate.GetComponent<FollowTargetPosition>();
        LookAtTargetOrienter latp = m_LoseFightCameraTemplate.GetComponent<LookAtTargetOrienter>();

        ftp.m_Target = CurrentEnemy.gameObject;
        latp.m_Target = CurrentEnemy.gameObject;

        if(MonoSingleton<ProgressionManager>.Instance.GetCurrentFightEnemies()[m_CurrentEnemyId].m_Enemy == EEnemy.UMARAK_DESTROYER)
        {
            ftp.m_OffsetFromTarget = ftp.m_UmarakTargetOffset;
            latp.m_TargetOffset = latp.m_UmarakRTargetOffset;
        }

        m_ChangeToaCameraTemplate.GetComponent<FollowTargetPosition>().m_Target     = CurrentEnemy.gameObject;
        m_ChangeToaCameraTemplate.GetComponent<LookAtTargetOrienter>().m_Target     = CurrentEnemy.gameObject;
    }

    /// <summary>
    /// Shows the HUD screen and waits for it, then keeps its root and head logic and fills the
    /// enemy heads from the fight list. Does nothing when m_HUD is empty.
    /// </summary>
    private IEnumerator InstantiateHUD()
    {
		if( !RData.IsNullOrEmpty(m_HUD) )
		{			
			Coroutine<UIScreen> cor = ScreenManager.Instance.ShowAndGetScreen(m_HUD);
			
			yield return cor;
			
			GameHUD = cor.Value.gameObject;
			m_HUDHeads = GameHUD.GetComponent<FightHud_ProgressionLogic>();
			m_HUDHeads.SetEnemyHeads(MonoSingleton<ProgressionManager>.Instance.GetCurrentFightEnemies());

			// This is needed so the enemy heads are not all turned off.
			if (MonoSingleton<ProgressionManager>.Instance.GetCurrentFightEnemies().Count > 1)
			{
				m_HUDHeads.SetEnemyHeadActive(0);
			}
		}
    }
    
    /// <summary>
    /// Pre-instantiates up to m_MaximumCrystalShown crystals and acquire FX, all inactive. An empty
    /// resource leaves its list empty; only a missing FX is reported, and only in debug builds.
    /// </summary>
    private IEnumerator InstantiateRewards()
    {
        m_CrystalGOList = new List<GameObject>(m_MaximumCrystalShown);
        if( !RData.IsNullOrEmpty(m_Crystal) )
        {			
            yield return m_Crystal.Load();
            for (int i = 0; i < m_MaximumCrystalShown; i++)
            {
                GameObject crystal = GameObject.Instantiate(m_Crystal.target) as GameObject;
                m_CrystalGOList.Add(crystal);
                crystal.SetActive(false);
            }
            m_Crystal.Dispose();
        }

        m_CrystalFXGOList = new List<GameObject>(m_MaximumCrystalShown);
        if( !RData.IsNullOrEmpty(m_AcquireCrystalFX) )
        {			
            yield return m_AcquireCrystalFX.Load();
            for (int i = 0; i < m_MaximumCrystalShown; i++)
            {
                GameObject fxGO = GameObject.Instantiate(m_AcquireCrystalFX.target) as GameObject;
                m_CrystalFXGOList.Add(fxGO);
                fxGO.SetActive(false);
            }
            m_AcquireCrystalFX.Dispose();
        }
        else if (Debug.isDebugBuild) {
            Debug.LogWarning("Didn't find Crystal FXs");
        }
    }

    /// <summary>
    /// Steps the state machine once per frame; the current state's update handler runs from here.
    /// </summary>
    private void Update()
    {
        m_SM.SMUpdate();
    }

    #region state machine
    private void OnEnterLoadingBattle()
    {
        StartCoroutine(LoadBattle());
    }

    /// <summary>
    /// Loads strictly in sequence: Toa, enemies, HUD, rewards. Camera wiring and disabling fighting
    /// need the spawned objects, so they come after. A cheat-loaded scene goes straight on;
    /// otherwise the transition manager is told loading is done and the fight starts when its
    /// transition finishes.
    /// </summary>
    private IEnumerator LoadBattle()
    {
        yield return StartCoroutine(InstantiateToas());

        yield return StartCoroutine(InstantiateEnemies());

        yield return StartCoroutine(InstantiateHUD());

        yield return StartCoroutine(InstantiateRewards());
        
        setupCamera_TugOfWar();
        setupCamera_Enemy();

        // Enemy AI and tap input stay off through the intro presentations.
        ToggleFighting(false);

        if(m_UsedCheatsToLoadScene)
        {
            m_UsedCheatsToLoadScene = false;
            onTransitionToFightFinished();
        }
        else
        {
        TransitionManager.Instance.OnTransitionFinished += onTransitionToFightFinished;          
        TransitionManager.Instance.ManualLoadCompletedNotification();
        }
    }

    /// <summary>
    /// Unsubscribes first so the handler runs once per load, then sets up the fight, brings in the
    /// HUD and starts the presentations.
    /// </summary>
    private void onTransitionToFightFinished()
    {
        TransitionManager.Instance.OnTransitionFinished -= onTransitionToFightFinished;          

        SetupFight();
        StartCoroutine(showInitialHud());
        SetState(States.ShowFightAnimation);
    }

    /// <summary>
    /// Runs the tutorial HUD check while the tutorial is unfinished, plays the HUD In trigger and
    /// shows the first Toa's head. The first HUD screen camera is disabled for one frame and then
    /// enabled again.
    /// </summary>
    private IEnumerator showInitialHud()
    {
        if (!MonoSingleton<TutorialManager>.Instance.IsTutorialCompleted)
        {
            MonoSingleton<TutorialManager>.Instance.VerifyHUDElement();
        }

        HUDIn();
		
		m_HUDHeads.UpdateToaHead(m_CurrentToaId.Value);
        GameHUD.GetComponent<FightHUD>().m_ScreenCameras[0].enabled = false;
        yield return null;
        GameHUD.GetComponent<FightHUD>().m_ScreenCameras[0].enabled = true;
    }

    private void OnUpdateLoadingBattle()
    {
    }

    private void OnExitLoadingBattle()
    {
    }

    private void OnEnterShowFightAnim()
    {
        StartCoroutine("WaitForEnemyFightAnim");
    }

    /// <summary>
    /// After the delay, waits for the HUD head logic to exist, then plays the introduction for the
    /// current enemy. Its callback chains to the fight presentation and then to InCombat, so
    /// fighting is enabled only after both finish.
    /// </summary>
    private IEnumerator WaitForEnemyFightAnim()
    {
        yield return new WaitForSeconds(m_DelayBeforeFightAnim);
        
        List<ProgressionStatsValues.EnemyAtDifficulty> tmpList = MonoSingleton<ProgressionManager>.Instance.GetCurrentFightEnemies();

        while (m_HUDHeads == null)
        {
            yield return null;
        }

        m_HUDHeads.fightPresentation.PlayAnim(FightPresentation.EPresentationType.EPRESENTATION_ENNEMY, new System.Action(OnEnemyFightAnimFinished), tmpList[m_CurrentEnemyId].m_Enemy);
    }

    void OnEnemyFightAnimFinished()
    {
        StartCoroutine("WaitForFightAnim");
    }

    /// <summary>
    /// Second presentation step after the enemy introduction, after the same delay.
    /// </summary>
    private IEnumerator WaitForFightAnim()
    {
        yield return new WaitForSeconds(m_DelayBeforeFightAnim);
        m_HUDHeads.fightPresentation.PlayAnim(FightPresentation.EPresentationType.EPRESENTATION_FIGHT, new System.Action(OnFightAnimFinished), EEnemy.PUNCHINGBAG);
    }

    /// <summary>
    /// Ends the intro chain: fighting on, then InCombat.
    /// </summary>
    void OnFightAnimFinished()
    {
        ToggleFighting(true);
        SetState(States.InCombat);
    }

    /// <summary>
    /// Starts the tutorial on entering combat while it is incomplete; OnExitInCombat advances it
    /// when combat ends.
    /// </summary>
    private void OnEnterInCombat()
    {
        if (!MonoSingleton<TutorialManager>.Instance.IsTutorialCompleted)
        {
            MonoSingleton<TutorialManager>.Instance.StartTutorial();
        }
    }
    /// <summary>
    /// Runs three independent countdowns on scaled game time. A Toa swap arms the presentation
    /// countdown, which replays the fight presentation and re-enables fighting through
    /// OnNextToaFightAnimDone. The next-enemy countdown spawns the next enemy, turns fighting off
    /// and returns to ShowFightAnimation so the intro chain plays again for that enemy.
    /// </summary>
    private void OnUpdateInCombat()
    {
        if (m_CurrentDelayBeforeNextToa > 0)
        {
            m_CurrentDelayBeforeNextToa -= Time.deltaTime;

            if (m_CurrentDelayBeforeNextToa <= 0)
            {
                spawnNextToa();

                // Arms the presentation countdown that the next block runs down.
                m_CurrentDelayBeforeFightPresentation = m_DelayBeforeFightAnim;
            }
        }

        if (m_CurrentDelayBeforeFightPresentation > 0)
        {
            m_CurrentDelayBeforeFightPresentation -= Time.deltaTime;

            if (m_CurrentDelayBeforeFightPresentation <= 0)
            {
                m_HUDHeads.fightPresentation.PlayAnim(FightPresentation.EPresentationType.EPRESENTATION_FIGHT, new System.Action(OnNextToaFightAnimDone), EEnemy.PUNCHINGBAG);
            }
        }

        if (m_CurrentDelayBeforeNextEnemy > 0)
        {
            m_CurrentDelayBeforeNextEnemy -= Time.deltaTime;


            if (m_CurrentDelayBeforeNextEnemy <= 0)
            {
                // The spawn runs as a coroutine; the state change below happens in the same frame,
                // before the new enemy is moved into place.
                StartCoroutine(spawnNextEnemy());

                ToggleFighting(false);
                SetState(States.ShowFightAnimation);
            }   
        }
    }

    /// <summary>
    /// Callback of the fight presentation played after a Toa swap.
    /// </summary>
    void OnNextToaFightAnimDone()
    {
        ToggleFighting(true);
    }

    private void OnExitInCombat()
    {
        if (!MonoSingleton<TutorialManager>.Instance.IsTutorialCompleted)
        {
            MonoSingleton<TutorialManager>.Instance.NextStep();
        }
    }

    /// <summary>
    /// Marks the fight as won before switching state, so LeavingCombat records it as completed.
    /// </summary>
    public void StartUmarakFakeWin()
    {
        m_HasWonFight = true;
        m_SM.SetState(States.FakeCombatLoss);
    }

    /// <summary>
    /// Like a win it ends combat, hides the HUD, logs the fight with the same arguments as a win
    /// and stores the Toa's current health, but it plays the fake-loss presentation with the lose
    /// camera. The timer is set straight to m_ShowWinnerDuration, with no wait for an animation.
    /// </summary>
    private void OnStartUmarakFakeWin()
    {
        OnCombatEnd();
        HUDOut();

        Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogCompleteFight(MonoSingleton<ProgressionManager>.Instance.CurrentBattlefieldId, MonoSingleton<ProgressionManager>.Instance.CurrentFightId, false, true);

        CameraControllerTransitionSO tmpCameraTransition = m_LoseFightCameraTransition;
        MonoSingleton<ProgressionManager>.Instance.SetToaHealth(m_CurrentToaId.Value, CurrentToa.GetComponent<HealthHandler>().CurrentHealth);
        m_HUDHeads.fightPresentation.PlayAnim(FightPresentation.EPresentationType.EPRESENTATION_FAKE_LOSS, null, EEnemy.PUNCHINGBAG);

        if (tmpCameraTransition != null && m_CameraBlender != null)
        {
            m_CameraBlender.AddCameraTransition(tmpCameraTransition.m_Transition);
        }

        m_ShowWinnerTimer = m_ShowWinnerDuration;
    }

    /// <summary>
    /// Ends combat, hides the HUD and plays celebration music, then splits on the outcome: a win
    /// logs success, stores the Toa's health and animates the Toa; a loss logs failure and animates
    /// the enemy. The timer is parked at 15 so the shared update does not leave before winWhenReady
    /// resets it.
    /// </summary>
    private void OnEnterCombatEnd()
    {
        OnCombatEnd();
        HUDOut();

        MonoSingleton<AudioManager>.Instance.PlayMusic(ESounds.Celebration03.ToString(), Vector3.zero, MonoSingleton<AudioManager>.Instance.gameObject.transform);

        CameraControllerTransitionSO tmpCameraTransition;
        Animator targetAnimator = null;

        if (m_HasWonFight)
        {
            Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogCompleteFight(MonoSingleton<ProgressionManager>.Instance.CurrentBattlefieldId, MonoSingleton<ProgressionManager>.Instance.CurrentFightId, false, true);

            tmpCameraTransition = m_WinFightCameraTransition;
            targetAnimator = CurrentToa.GetComponent<Animator>();
            MonoSingleton<ProgressionManager>.Instance.SetToaHealth(m_CurrentToaId.Value, CurrentToa.GetComponent<HealthHandler>().CurrentHealth);
            m_HUDHeads.fightPresentation.PlayAnim(FightPresentation.EPresentationType.EPRESENTATION_WIN, null, EEnemy.PUNCHINGBAG);
        }
        else 
        {
            Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogCompleteFight(MonoSingleton<ProgressionManager>.Instance.CurrentBattlefieldId, MonoSingleton<ProgressionManager>.Instance.CurrentFightId, false, false);

            tmpCameraTransition = m_LoseFightCameraTransition;
            targetAnimator = CurrentEnemy.GetComponent<Animator>();
            m_HUDHeads.fightPresentation.PlayAnim(FightPresentation.EPresentationType.EPRESENTATION_LOSE, null, EEnemy.PUNCHINGBAG);
        }
        
        m_ShowWinnerTimer = 15;
        StartCoroutine(winWhenReady(targetAnimator, tmpCameraTransition));
    }

    /// <summary>
    /// Polls each frame until the winner's Animator reports layer 0 in a state tagged Ready, adds
    /// two seconds on the last fight of the game, triggers Win, disables its CombatPositionHandler
    /// and starts the camera blend. Resetting the timer here makes LeavingCombat come
    /// m_ShowWinnerDuration seconds after the Win trigger, 5 by default.
    /// </summary>
    private IEnumerator winWhenReady(Animator aAnimator, CameraControllerTransitionSO aCamTrans)
    {
        while (!Function_Util.RunningStateIsTag(aAnimator, 0, "Ready")) {
            yield return null;
        }
        if(IsLastFightOfTheGame())
        {
            yield return new WaitForSeconds(2.0f);
        }
        aAnimator.SetTrigger("Win");

        aAnimator.GetComponent<CombatPositionHandler>().enabled = false;

        if (aCamTrans != null && m_CameraBlender != null)
        {
            m_CameraBlender.AddCameraTransition(aCamTrans.m_Transition);
        }

        if (Debug.isDebugBuild)
        {
            Debug.Log("Winning in " + m_ShowWinnerDuration + " seconds");
        }

        m_ShowWinnerTimer = m_ShowWinnerDuration;
    }

    /// <summary>
    /// Shared by CombatEnd and FakeCombatLoss; counts down with scaled Time.deltaTime.
    /// </summary>
    private void OnUpdateCombatEnd()
    {
        m_ShowWinnerTimer -= Time.deltaTime;

        if (m_ShowWinnerTimer <= 0)
        {
            SetState(States.LeavingCombat);
        }
    }

    private void OnExitCombatEnd()
    {
    }
 
    /// <summary>
    /// Without a ProgressionManager it goes straight to the result state. A win first marks the
    /// fight completed. A loss shows the result; a win shows it only when every fight on the
    /// battlefield is won, otherwise the scene returns to the fight selector.
    /// </summary>
    private void OnEnterLeavingCombat()
    {
        if (!ProgressionManager.IsInstantiated)
        {
            SetState(States.ShowingResult);
            return;
        }

        if (m_HasWonFight)
        {
            MonoSingleton<ProgressionManager>.Instance.CompletedCurrentFight();
        }

        // Starts true on a loss. On a win it is recomputed: won flags [true, false, true] give
        // false and lead back to the fight selector, while [true, true, true] give true.
        bool isAllFightsWon = !m_HasWonFight;
        if (m_HasWonFight)
        {
            isAllFightsWon = true;
            bool[] tmpBFIsFightWon = MonoSingleton<ProgressionManager>.Instance.GetCurrentBattlefieldWonFight();
            foreach (bool fightIsWon in tmpBFIsFightWon)
            {
                if (!fightIsWon)
                {
                    isAllFightsWon = false;
                    break;
                }
            }
        }

        if (isAllFightsWon)
        {
            SetState(States.ShowingResult);
        }
        else
        {
            goBackToFightSelector();
        }
    }

    private void OnEnterShowingResult()
    {
        endGame();
    }

    private void OnUpdateShowingResult()
    {

    }

    private void OnExitShowingResult()
    {

    }
    #endregion


    #region public methods
    /// <summary>
    /// Maps either Toa, current or previous, to the current enemy's Character, and either enemy,
    /// current or previous, to the current Toa's. Returns null for any other object or when the
    /// opposing side has no current object. A previous Toa maps to whichever enemy is current now.
    /// </summary>
    public Character GetOpponentOf(GameObject aCharacter)
    {
        if ((CurrentToa != null && CurrentToa == aCharacter) || (PreviousToa != null && PreviousToa == aCharacter))
        {
            if (CurrentEnemy != null)
            {
                return CurrentEnemy.GetComponent(typeof(Character)) as Character;
            }
        }

        if ((CurrentEnemy != null && CurrentEnemy == aCharacter) || (PreviousEnemy != null && PreviousEnemy == aCharacter))
        {
            if (CurrentToa != null)
            {
                return CurrentToa.GetComponent(typeof(Character)) as Character;
            }
        }
        return null;
    }

    /// <summary>
    /// Records a second breath in progression only for the current Toa; other objects are ignored.
    /// </summary>
    public void UnitSecondBreath(GameObject aGameObject)
    {
        if (aGameObject == CurrentToa)
        {
            currentToaSecondBreath();
        }
    }

    private void currentToaSecondBreath()
    {
        MonoSingleton<ProgressionManager>.Instance.ToaSecondBreath(m_CurrentToaId.Value);
    }

    /// <summary>
    /// Any object that is not the current Toa is treated as the current enemy.
    /// </summary>
    public void UnitDied(GameObject aGameObject)
    {
        if (aGameObject == CurrentToa)
        {
            currentToaDied();
        }
        else
        {
            currentEnemyDied();
        }
    }

    /// <summary>
    /// Ends the Toa's QTE, records the death in progression when it exists and raises OnToaDied. It
    /// neither switches Toa nor ends the fight; currentToaDisabled handles that.
    /// </summary>
    private void currentToaDied()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("currentToaDied");
        }

        CurrentToa.GetComponent<QTEWindowHandler>().EndQTE();

        if (ProgressionManager.IsInstantiated)
        {
            MonoSingleton<ProgressionManager>.Instance.ToaDied(m_CurrentToaId.Value);
        }

        if (OnToaDied != null)
        {
            OnToaDied(CurrentToa, m_CurrentToaId.Value);
        }
    }

    /// <summary>
    /// Ends the Toa's QTE, disables fighting and adds this enemy's crystal reward to progression's
    /// running total. Killing the last enemy while the Toa is in unity form decrements the
    /// unity-form objective counter. With aBroadcast false, as BossFakeDied passes, the HUD head is
    /// not marked dead; the event is raised either way.
    /// </summary>
    private void currentEnemyDied(bool aBroadcast = true)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("currentEnemyDied w/ broadcast = "+aBroadcast);
        }

        CurrentToa.GetComponent<QTEWindowHandler>().EndQTE();
        ToggleFighting(false);

        if (ProgressionManager.IsInstantiated)
        {
            MonoSingleton<ProgressionManager>.Instance.WonCrystalsFromEnemyInFight += m_EnemyStats[m_CurrentEnemyId].m_CrystalReward;
        }
        
        if (m_CurrentEnemyId == m_Enemies.Count - 1)
        {
            UnityHandler unityHandler = CurrentToa.GetComponent<UnityHandler>();
            if (unityHandler.IsInUnityForm)
            {
                MonoSingleton<ProgressionManager>.Instance.RemainingEnemiesToKillInUnityForm--;
            }
        }

        if (OnEnemyDied != null)
        {
            OnEnemyDied(CurrentEnemy, m_CurrentEnemyId);
        }

		if(aBroadcast)
        	m_HUDHeads.SetEnemyHeadDead(m_CurrentEnemyId);

        // On the final fight of the game the lose-fight camera blend starts at once.
        if(IsLastFightOfTheGame())
        {
            if(m_CameraBlender != null)
            {
                m_CameraBlender.AddCameraTransition(m_LoseFightCameraTransition.m_Transition);
            }
        }
    }

    /// <summary>
    /// Runs the enemy death without marking its HUD head dead.
    /// </summary>
    public void BossFakeDied()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("BossFakeDied");
        }

        currentEnemyDied(false);
    }

    /// <summary>
    /// True only when all three hold: the current battlefield id equals the number of
    /// battlefield-fight entries (with four entries, battlefield 4), the current enemy is
    /// UMARAK_DESTROYER, and at least two fights of this battlefield are won.
    /// </summary>
    private bool IsLastFightOfTheGame()
    {
        if (MonoSingleton<ProgressionManager>.Instance.CurrentBattlefieldId == MonoSingleton<ProgressionManager>.Instance.m_ProgressionStatsValues.m_BattlefieldFights.Count &&
                MonoSingleton<ProgressionManager>.Instance.GetCurrentFightEnemies()[m_CurrentEnemyId].m_Enemy == EEnemy.UMARAK_DESTROYER &&
                MonoSingleton<ProgressionManager>.Instance.GetCurrentBattlefieldWonFightsAmount() >= 2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Callback from the tag-team screen: installs the chosen Toa, moves it in, stops fighting and
    /// arms the presentation countdown that OnUpdateInCombat runs down to re-enable fighting.
    /// Listeners hear of the swap before the change-Toa camera blends out.
    /// </summary>
    private void onTagTeamToaSelected(ETOA aToaId)
    {
        setNextToa(aToaId);
        doToaTransition();
        ToggleFighting(false);

        m_CurrentDelayBeforeFightPresentation = m_DelayBeforeFightAnim;

        if (OnToaChange != null)
        {
            OnToaChange(CurrentToa, PreviousToa);
        }

        m_CameraBlender.AddCameraTransition(m_ChangeToaCameraTransitionOut.m_Transition);
    }

    /// <summary>
    /// Decides what a disabled Toa means. Without a ProgressionManager the fight is lost only when
    /// the disabled Toa is Pohatu; with one, only when no Toa is left alive. Otherwise, and only
    /// while InCombat, it blends to the change-Toa camera, raises OnToaDisabled and opens the
    /// tag-team screen listing every battlefield Toa with its alive flag, in battlefield order.
    /// </summary>
    private void currentToaDisabled()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("ToaDisabled");
        }

        // && binds before ||, so this reads as (no manager and Pohatu) or (manager and none
        // alive).
        if (!ProgressionManager.IsInstantiated && (m_CurrentToaId == ETOA.Pohatu) ||
            (ProgressionManager.IsInstantiated && MonoSingleton<ProgressionManager>.Instance.RemainingAliveTOAAmount == 0))
        {
            EndGame_Lose();
        }
        else if (IsCurrentState(States.InCombat))
        {
            m_CameraBlender.AddCameraTransition(m_ChangeToaCameraTransitionIn.m_Transition);

            if (OnToaDisabled != null)
            {
                OnToaDisabled(CurrentToa, m_CurrentToaId.Value);
            }

            // Built only for the tag-team screen; m_ToaStatus[i] is the alive flag for m_Toa[i].
            ToaTagTeamStruct lToaTagTeamStruct = new ToaTagTeamStruct();

            lToaTagTeamStruct.m_ToaStatus = new List<bool>(3);

            List<ETOA> tmpList = MonoSingleton<ProgressionManager>.Instance.GetBattlefieldToas();

            foreach (ETOA toa in tmpList)
            {
                lToaTagTeamStruct.m_ToaStatus.Add( MonoSingleton<ProgressionManager>.Instance.IsToaAlive(toa));
            }

            lToaTagTeamStruct.m_Toa = tmpList;

            lToaTagTeamStruct.m_CallbackOnToaSelected = onTagTeamToaSelected;
            ScreenManager.Instance.ShowScreen(EScreenMap.Value[EScreen.ToaTagTeam].m_Screen, lToaTagTeamStruct, EScreenMap.Value[EScreen.ToaTagTeam].m_Layer);

        }
    }

    /// <summary>
    /// Swaps to the next Toa without a chosen id and announces it; it is called from the Toa
    /// countdown in OnUpdateInCombat.
    /// </summary>
    private void spawnNextToa()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("OLD::spawnNextToa");
        }

        setNextToa();
        doToaTransition();

        if (OnToaChange != null)
        {
            OnToaChange(CurrentToa, PreviousToa);
        }
    }

    /// <summary>
    /// Without a ProgressionManager the id advances to the next enum value and PreviousToa is not
    /// updated. With one, PreviousToa takes the old object and the argument replaces the id; a null
    /// argument leaves no current Toa and logs an error.
    /// </summary>
    private void setNextToa(ETOA? aNewCurrentToaId = null)
    {
        if (!ProgressionManager.IsInstantiated)
        {
            if (m_CurrentToaId.HasValue)
            {
                m_CurrentToaId = (ETOA)((int)m_CurrentToaId.Value + 1);
            }
        }
        else
        {
            PreviousToa = CurrentToa;
            m_CurrentToaId = aNewCurrentToaId;
            if (!m_CurrentToaId.HasValue)
            {
                Debug.LogError("We are spawning an unexisting TOA");
            }
        }
    }

    /// <summary>
    /// Updates the HUD head for the new id, then, if that Toa was spawned, activates it, moves it
    /// to the start point with y forced to 0, so a start at (3, 1.2, -5) gives (3, 0, -5), and
    /// retargets the cameras. The old Toa is not deactivated here.
    /// </summary>
    private void doToaTransition()
    {
        m_HUDHeads.UpdateToaHead(m_CurrentToaId.Value);	

        if (CurrentToa != null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("doToaTransition");
            }

            CurrentToa.SetActive(true);

            CurrentToa.transform.position = m_PlayerStartPos.transform.position;
            Vector3 toaPosition = CurrentToa.transform.position;
            toaPosition.y = 0.0f;
            CurrentToa.transform.position = toaPosition;

            SetupCamera(CurrentToa);
            m_CameraBlender.AddCameraTransition("CombatCamera", EBlendType.CROSSFADE, 0.2f);
        }
    }

    /// <summary>
    /// Same routing as UnitDied: anything but the current Toa counts as the current enemy.
    /// </summary>
    public void UnitDisabled(GameObject aGameObject)
    {
        if (aGameObject == CurrentToa)
        {
            currentToaDisabled();
        }
        else
        {
            currentEnemyDisabled();
        }
    }

    /// <summary>
    /// Raises the event for every disabled enemy; only the last enemy's disable ends the fight as a
    /// win.
    /// </summary>
    public void currentEnemyDisabled()
    {
        if (OnEnemyDisabled != null)
        {
            OnEnemyDisabled(CurrentEnemy, m_CurrentEnemyId);
        }

        if (m_CurrentEnemyId == m_Enemies.Count - 1)
        {
            EndGame_Win();
        }
    }

    /// <summary>
    /// Arms the next-enemy countdown read by OnUpdateInCombat and changes the time scale for the
    /// switch; the countdown itself runs on scaled time.
    /// </summary>
    public void StartSpawnNextEnemyTimer()
    {
        m_CurrentDelayBeforeNextEnemy = m_DelayBeforeNextEnemy;

        if (Debug.isDebugBuild)
        {
            Debug.Log("StartSpawnNextEnemyTimer : setting delay to " + m_CurrentDelayBeforeNextEnemy + " before next spawn");
        }

        TimeScaleManager.SetTimeScale(m_TimeScaleWhenChangingEnemy);
    }

    /// <summary>
    /// Advances to the next slot, retargets the enemy cameras and HUD head, and if a spawned enemy
    /// is there activates it and moves it into place a frame later. OnEnemyChange receives the
    /// previous slot as the old enemy.
    /// </summary>
    private IEnumerator spawnNextEnemy()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("spawnNextEnemy");
        }

        m_CurrentEnemyId++;

        setupCamera_Enemy();
        m_HUDHeads.SetEnemyHeadActive(m_CurrentEnemyId);

        if(CurrentEnemy != null)
        {
            CurrentEnemy.SetActive(true);
            yield return null; // This waits one frame before spawn transition is applied (to prevent its failure).
            CurrentEnemy.transform.position = m_EnemyStartPos.position;
        }

        if (OnEnemyChange != null)
        {
            OnEnemyChange(CurrentEnemy, m_EnemiesGO[m_CurrentEnemyId - 1]);
        }
    }
    #endregion

    #region HUD
    /// <summary>
    /// Plays the HUD's Out animation through its animator trigger.
    /// </summary>
    public void HUDOut()
    {
        m_HUDHeads.m_Animator.SetTrigger("Out");
    }

    /// <summary>
    /// Plays the HUD's In animation through its animator trigger.
    /// </summary>
    public void HUDIn()
    {
        m_HUDHeads.m_Animator.SetTrigger("In");
    }
	#endregion

	#region pause 
    /// <summary>
    /// The camera shaker is paused and resumed together with game time; it stays null until
    /// SetupCamera has run.
    /// </summary>
    public void PauseGame()
    {
        if (m_CameraShaker != null)
        {
            m_CameraShaker.Pause();
        }

        TimeScaleManager.PauseGame();
    }

    public void ResumeGame()
    {
        if (m_CameraShaker != null)
        {
            m_CameraShaker.Resume();
        }

        TimeScaleManager.UnpauseGame();
    }

    /// <summary>
    /// The outcome flag is set before the state change because OnEnterCombatEnd reads it on entry.
    /// </summary>
    public void EndGame_Win()
    {
        m_HasWonFight = true;
        SetState(States.CombatEnd);
    }

    public void EndGame_Lose()
    {
        m_HasWonFight = false;
        SetState(States.CombatEnd);
    }

    /// <summary>
    /// Transitions back to the progression's fight-selector scene with its screen.
    /// </summary>
    private void goBackToFightSelector()
    {
        EScene sceneToLoad = MonoSingleton<ProgressionManager>.Instance.FightSelectorScene;

        TransitionManager.Instance.DoTransitionToSceneWithScreen(sceneToLoad, EScreen.FightSelector);
    }

    /// <summary>
    /// Needs both managers, else does nothing. Logs the battlefield result, shows comic strips only
    /// on a win with at least one strip (the strips then call showResultScreen), otherwise shows
    /// the result screen directly, and finally hides the HUD.
    /// </summary>
    private void endGame()
    {
        if (!ScreenManager.IsInstantiated || !ProgressionManager.IsInstantiated)
        {
            return;
        }

        if (m_HasWonFight)
        {
            Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogCompleteLevel(MonoSingleton<ProgressionManager>.Instance.CurrentBattlefieldId, false, true); 
        }
        else
        {
            Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogCompleteLevel(MonoSingleton<ProgressionManager>.Instance.CurrentBattlefieldId, false, false); 
        }


        List<EComicStrip> comicStripsToShow = MonoSingleton<ProgressionManager>.Instance.GetCurrentBattlefieldComicStripsToShow();

        if (m_HasWonFight && comicStripsToShow != null && comicStripsToShow.Count > 0)
        {
            showComicStrips(comicStripsToShow);
        }
        else
        {
            showResultScreen();
        }

        GameHUD.SetActive(false);
    }

    /// <summary>
    /// Opens the comic-strip screen through the transition manager with no scene to load;
    /// showResultScreen runs when the strips end.
    /// </summary>
    private void showComicStrips(List<EComicStrip> aCcomicStripsToShow)
    {
        Debug.Log("showComicStrips");
        ComicStripStruct comicStripStruct   = new ComicStripStruct();
        comicStripStruct.m_ComicStripToShow = aCcomicStripsToShow;
        comicStripStruct.m_ComicStripsEnded = showResultScreen;

        TransitionManager.Instance.DoTransitionToSceneWithScreen(null, EScreen.ComicStrips, null, comicStripStruct, false);
    }

    /// <summary>
    /// Builds the result data: outcome, three objective flags in fixed order (fight won, all three
    /// Toa alive, no enemies left to kill in unity form), and the crystals earned from enemies in
    /// this fight.
    /// </summary>
    private void showResultScreen()
    {
        Debug.Log("showResultScreen");
        ResultScreenStruct resultScreenStruct = new ResultScreenStruct();
        resultScreenStruct.m_HasWon = m_HasWonFight;

        List<bool> objectiveCompleted = new List<bool>(3);
        objectiveCompleted.Add(m_HasWonFight);
        objectiveCompleted.Add(MonoSingleton<ProgressionManager>.Instance.RemainingAliveTOAAmount == 3);
        objectiveCompleted.Add(MonoSingleton<ProgressionManager>.Instance.RemainingEnemiesToKillInUnityForm == 0);
        resultScreenStruct.m_ObjectiveCompleted = objectiveCompleted;

        resultScreenStruct.m_CrystalAcquiredFromEnemy = MonoSingleton<ProgressionManager>.Instance.WonCrystalsFromEnemyInFight;
        resultScreenStruct.m_ComicStripsToShow = null;
        ScreenManager.Instance.ShowScreen(EScreenMap.Value[EScreen.ResultScreen].m_Screen, resultScreenStruct);
    }
    #endregion
	#region state
    /// <summary>
    /// Thin wrappers over the state machine, which stores states as System.Enum; CurrentState casts
    /// back to States.
    /// </summary>
    private void SetState(States aState)
    {
        m_SM.SetState(aState);
    }    

    private bool IsCurrentState(States aState)
    {
        return aState == CurrentState();
    }    

    private States CurrentState()
    {
        return (States)m_SM.CurrentState;
    }
    #endregion
}
