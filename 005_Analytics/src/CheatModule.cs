/*
 * Hosts the in-game debug cheat menu: Init builds one CheatSection per ECheatSection value, and
 * AddDefaultCheats fills those sections with callback, toggle and input cheats. Their handlers
 * jump to battlefields, change health, crystals, stars, skill levels and sound volume. Other
 * components add and remove cheats at run time through AddCheat and RemoveCheat, and account-bound
 * cheats are tracked so ClearAccountBoundCheats can strip them together. The console prefab is
 * instantiated from m_CheatScreenRData and browses one section at a time through
 * mCheatSectionIndex. In debug builds OnGUI draws a button that opens or closes that console.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using I2.Loc;
using UnityEngine;

public partial class CheatModule : MonoSingleton<CheatModule> {
    /// <summary>
    /// Resource reference for the console prefab; ShowConsole loads it and instantiates its target,
    /// and refuses to open when it is null or empty.
    /// </summary>
    public RData m_CheatScreenRData;
    /// <summary>
    /// Shows the on-screen Cheats button in OnGUI, which also requires a debug build.
    /// </summary>
    public bool m_DisplayButtonCheatConsole;

    /// <summary>
    /// One section per ECheatSection value, in enum order; that order is the order the next and
    /// previous section methods cycle through.
    /// </summary>
    List<CheatSection> mCheatSectionList;

    /// <summary>
    /// Live console instance, null while the console is closed; ToggleCheatConsole uses this to
    /// decide whether to open or close.
    /// </summary>
    GameObject mCheatConsole;
    /// <summary>
    /// Index into mCheatSectionList of the section returned by ActiveCheatSection; the navigation
    /// methods wrap it at both ends.
    /// </summary>
    int mCheatSectionIndex;

    /// <summary>
    /// Cheats added through AddAccountBoundCheat, remembered so ClearAccountBoundCheats can take
    /// each one back out of its section.
    /// </summary>
    private List<AbstractCheat> mAccountBoundCheatList = new List<AbstractCheat>();
    private bool mIsAccountCheatAdded = false;

    public static bool m_IsDisplayAiMoodChange = false;
    public static bool m_IsDisplayAiOdds = false;

    /// <summary>
    /// Animator parameter hashes computed once and used by the dash cheats.
    /// </summary>
    private int ID_Step = Animator.StringToHash("ID_Step");
    private int MoveCurve = Animator.StringToHash("MoveCurve");

    /// <summary>
    /// Set to true by each of the three battlefield jump cheats; only the public property can reset
    /// it.
    /// </summary>
    private bool m_UsedLoadFightCheat;
    public bool UsedLoadFightCheat {
        get { return m_UsedLoadFightCheat; }
        set { m_UsedLoadFightCheat = value; }
    }

    /// <summary>
    /// Reflects the FX toggle; AddDefaultCheats sets it true to match the toggle's starting state.
    /// </summary>
    public bool AreFXEnabled { get; private set; }

    /// <summary>
    /// Sections must exist before any cheat is added, because AddCheat finds its target by
    /// searching mCheatSectionList.
    /// </summary>
    protected override void Init() {
        // CHEAT SECTION
        mCheatSectionList = new List<CheatSection>();
        foreach (ECheatSection section in System.Enum.GetValues(typeof(ECheatSection))) {
            mCheatSectionList.Add(new CheatSection(section));
        }

        AddDefaultCheats();
    }

    /// <summary>
    /// Toggles are created with an initial state of true and the language input with an empty
    /// string. The FX handler, and in debug builds the FPS handler, are then run once so the game
    /// starts in that state.
    /// </summary>
    void AddDefaultCheats() {
        // APPLICATION
        {
            AddCheat(ECheatSection.Application, CheatCallback.Create("Reset BF & Go to BF3F1", OnGoToBF3F1));
            AddCheat(ECheatSection.Application, CheatCallback.Create("Complete BF3F1&2 & Go to BF3F3", OnGoToBF3F3));
            AddCheat(ECheatSection.Application, CheatCallback.Create("GOTO BF5F3", OnGoToBF5F3));

            AddCheat(ECheatSection.Application, CheatToggle.Create("Toggle log", OnToggleLog, true));
            AddCheat(ECheatSection.Application, CheatToggle.Create("Toggle FPS", OnToggleFPS, true));
            AddCheat(ECheatSection.Application, CheatToggle.Create("Toggle FX", OnToggleFX, true));
            AddCheat(ECheatSection.Application, CheatInput.Create("Change Language", OnChangeLanguage, string.Empty));

            if (Debug.isDebugBuild) {
                OnToggleFPS(true);
            }

            OnToggleFX(true);
        }

        // FIGHT
        {
            AddCheat(ECheatSection.Fight, CheatCallback.Create("Win fight", OnWinFight));
            AddCheat(ECheatSection.Fight, CheatCallback.Create("Lose fight", OnLoseFight));
            AddCheat(ECheatSection.Fight, CheatCallback.Create("FullHealth enemy", OnDealDamage));
            AddCheat(ECheatSection.Fight, CheatCallback.Create("Set enemy to 1 HP", OnDealDamage2));
            AddCheat(ECheatSection.Fight, CheatCallback.Create("FullHealth player", OnDealDamage3));
            AddCheat(ECheatSection.Fight, CheatCallback.Create("Set player to 1 HP", OnDealDamage4));
            AddCheat(ECheatSection.Fight, CheatCallback.Create("Rem. Enemy To Kill In UnityF = 0", NoMoreToKillInUnityForm));
            AddCheat(ECheatSection.Fight, CheatCallback.Create("+90% Unity", UnityMomentPlusPlus));
        }

        // FIGHT 2
        {
            AddCheat(ECheatSection.Fight2, CheatCallback.Create("Dash player to spawn", Dash1));
            AddCheat(ECheatSection.Fight2, CheatCallback.Create("Dash enemy to spawn", Dash2));

            AddCheat(ECheatSection.Fight2, CheatCallback.Create("ResetToIdle Player", ResetToIdlePlayer));
            AddCheat(ECheatSection.Fight2, CheatCallback.Create("ResetToIdle Enemy", ResetToIdleEnemy));
        }

        // CRYSTAL
        {
            AddCheat(ECheatSection.Crystal, CheatCallback.Create("Set 0 crystals", OnSetCrystal));
            AddCheat(ECheatSection.Crystal, CheatCallback.Create("Add 500 crystals", OnAddCrystal));
            AddCheat(ECheatSection.Crystal, CheatCallback.Create("Get All Skills (lvl6)", OnGetAllSkills));
            AddCheat(ECheatSection.Crystal, CheatCallback.Create("Lose All Skills (lvl0)", OnGet0Skills));
            AddCheat(ECheatSection.Crystal, CheatCallback.Create("All upgrades lvl3", OnGetAllSkillsLv3));
            AddCheat(ECheatSection.Crystal, CheatCallback.Create("DebugLogCrystals", OnDebugLogCrystal));
        }

        // PROGRESSION
        {
            AddCheat(ECheatSection.Progression, CheatCallback.Create("Add 10 unspecific stars", OnAddStars));
            AddCheat(ECheatSection.Progression, CheatCallback.Create("Reset to 0 stars", OnSetStars));
            AddCheat(ECheatSection.Progression, CheatCallback.Create("Set 3-2-1 stars", OnSetStars2));
            AddCheat(ECheatSection.Progression, CheatCallback.Create("Set next first star", OnSetStars3));
            AddCheat(ECheatSection.Progression, CheatCallback.Create("Set next all star", OnSetStars4));
            AddCheat(ECheatSection.Progression, CheatCallback.Create("Complete next non-last fight", OnCompleteNextFight));
            AddCheat(ECheatSection.Progression, CheatCallback.Create("Reset last-reached and last-unlocked", ResetLastStuff));
        }

        // SOUNDS
        {
            AddCheat(ECheatSection.Sounds, CheatCallback.Create("Mute character", MuteToaSoundBank));
            AddCheat(ECheatSection.Sounds, CheatCallback.Create("Unmute character", UnMuteToaSoundBank));

            AddCheat(ECheatSection.Sounds, CheatCallback.Create("Mute enemy", MuteEnemiesSoundBank));
            AddCheat(ECheatSection.Sounds, CheatCallback.Create("Unmute enemy", UnMuteEnemiesSoundBank));
        }
    }

    //------------------------------------------
    #region APPLICATION
    void OnGoToBF3F1() {
        // Starts battlefield 3 at fight 1 from a cleared state and flags that a fight was entered,
        // then reloads the battlefield scene.
        m_UsedLoadFightCheat = true;

        ProgressionManager.Instance.ClearCurrentBattlefield();
        ProgressionManager.Instance.StartBattlefield(3);
        ProgressionManager.Instance.CurrentFightId = 1;
        ProgressionManager.Instance.HasEnteredInAFight = true;
        
        // hide every screens...
        for (EScreen screen = EScreen.Background; (int) screen < Enum.GetNames(typeof(EScreen)).Length; screen++) {
            // Every screen is hidden except DebugScreen, which the FPS toggle shows, so that
            // overlay survives the jump; the loop walks enum values upward from Background while
            // the numeric value is below the count of names.
            if (screen != EScreen.DebugScreen) {
                ScreenManager.Instance.HideScreen(EScreenMap.Value[screen].m_Screen);
            }
        }

        ScreenManager.Instance.ChangeLevelWithoutTransition(ESceneMap.Value[EScene.EmptyScene]);
        ScreenManager.Instance.ChangeLevel(ESceneMap.Value[EScene.Battlefield_Outer_2]);
    }

    void OnGoToBF3F3() {
        m_UsedLoadFightCheat = true;

        ProgressionManager.Instance.ClearCurrentBattlefield();
        ProgressionManager.Instance.StartBattlefield(3);
        ProgressionManager.Instance.CurrentFightId = 1;
        ProgressionManager.Instance.HasEnteredInAFight = true;
        
        // Fights 1 and 2 are marked complete by pointing CurrentFightId at each in turn before
        // calling CompletedCurrentFight, which leaves fight 3 current with 4 enemies left to kill
        // in unity form.
        ProgressionManager.Instance.CompletedCurrentFight();
        ProgressionManager.Instance.CurrentFightId = 2;
        ProgressionManager.Instance.CompletedCurrentFight();
        ProgressionManager.Instance.CurrentFightId = 3;
        ProgressionManager.Instance.RemainingEnemiesToKillInUnityForm = 4;
        
        // hide every screens...
        for (EScreen screen = EScreen.Background; (int) screen < Enum.GetNames(typeof(EScreen)).Length; screen++) {
            if (screen != EScreen.DebugScreen) {
                ScreenManager.Instance.HideScreen(EScreenMap.Value[screen].m_Screen);
            }
        }

        ScreenManager.Instance.ChangeLevelWithoutTransition(ESceneMap.Value[EScene.EmptyScene]);
        ScreenManager.Instance.ChangeLevel(ESceneMap.Value[EScene.Battlefield_Outer_2]);
    }

    void OnGoToBF5F3() {
        m_UsedLoadFightCheat = true;

        ProgressionManager.Instance.ClearCurrentBattlefield();

        // Unlike the battlefield 3 jumps, no earlier fight is completed here: fight 3 of
        // battlefield 5 becomes current directly, with one enemy left in unity form.
        ProgressionManager.Instance.StartBattlefield(5);
        ProgressionManager.Instance.CurrentFightId = 3;
        ProgressionManager.Instance.HasEnteredInAFight = true;
        ProgressionManager.Instance.RemainingEnemiesToKillInUnityForm = 1;
        
        // hide every screens...
        for (EScreen screen = EScreen.Background; (int) screen < Enum.GetNames(typeof(EScreen)).Length; screen++) {
            if (screen != EScreen.DebugScreen) {
                ScreenManager.Instance.HideScreen(EScreenMap.Value[screen].m_Screen);
            }
        }

        ScreenManager.Instance.ChangeLevelWithoutTransition(ESceneMap.Value[EScene.EmptyScene]);
        ScreenManager.Instance.ChangeLevel(ESceneMap.Value[EScene.Battlefield_Outer_2]);
    }

    /// <summary>
    /// Desired FPS screen state, read again when the asynchronous load finishes; m_FPSDebugScreen
    /// holds the loaded screen, or null when none is shown.
    /// </summary>
    bool m_ShouldShowFPSDebugScreen = false;
    UIScreen m_FPSDebugScreen;
    void OnToggleFPS(bool aIsActive) {
        m_ShouldShowFPSDebugScreen = aIsActive;
        // Showing the screen is asynchronous: it arrives later in OnFPSDebugScreenLoaded.
        if (aIsActive) {
            ScreenManager.Instance.ShowScreen(EScreenMap.Value[EScreen.DebugScreen].m_Screen,
                                              OnFPSDebugScreenLoaded,
                                              EScreenMap.Value[EScreen.DebugScreen].m_Layer);
        } else {
            ScreenManager.Instance.HideScreen(m_FPSDebugScreen);
            m_FPSDebugScreen = null;
        }
    }

    /// <summary>
    /// Load callback for the FPS screen; it keeps the screen only if the toggle is still on.
    /// </summary>
    void OnFPSDebugScreenLoaded(UIScreen aScreen) {
        if (!m_ShouldShowFPSDebugScreen) { // in case we toggled fps while loading screen
            ScreenManager.Instance.HideScreen(aScreen);
            m_FPSDebugScreen = null;
        } else {
            m_FPSDebugScreen = aScreen;
        }
    }

    private void OnToggleFX(bool aIsActive) {
        AreFXEnabled = aIsActive;
    }

    private void OnChangeLanguage(string aLanguage) {
        // Names without a matching language are ignored, so an empty or misspelled entry leaves
        // the current language unchanged.
        if (LocalizationManager.HasLanguage(aLanguage)) {
            LocalizationManager.CurrentLanguage = aLanguage;
        }
    }
    #endregion APPLICATION

    //------------------------------------------
    #region FIGHT
    void OnWinFight() {
        // Ends the current battle as a win through BattleLoaderTemp; the fight cheats assume a
        // battle is loaded with CurrentEnemy and CurrentToa set.
        MonoSingleton<BattleLoaderTemp>.Instance.EndGame_Win();
    }

    void OnLoseFight() {
        MonoSingleton<BattleLoaderTemp>.Instance.EndGame_Lose();
    }

    void OnDealDamage() {
        HealthHandler healthHandler = MonoSingleton<BattleLoaderTemp>.Instance.CurrentEnemy.GetComponent<HealthHandler>();
        // Heals by a flat 9999 instead of a value read from the handler.
        healthHandler.HealDamage(9999);
    }

    void OnDealDamage2() {
        HealthHandler healthHandler = MonoSingleton<BattleLoaderTemp>.Instance.CurrentEnemy.GetComponent<HealthHandler>();
        // Deals current health minus one as damage; for example, 120 HP gives 119 damage and
        // leaves 1 when the damage is applied in full. At 1 HP the damage is 0.
        healthHandler.TakeDamage(healthHandler.CurrentHealth - 1);
    }

    void OnDealDamage3() {
        HealthHandler healthHandler = MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<HealthHandler>();
        healthHandler.HealDamage(9999);
    }

    void OnDealDamage4() {
        HealthHandler healthHandler = MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<HealthHandler>();
        // Same as the enemy version, applied to the player character taken from CurrentToa.
        healthHandler.TakeDamage(healthHandler.CurrentHealth - 1);
    }

    void NoMoreToKillInUnityForm() {
        // Zeroes the remaining unity-form kill counter, the same counter the battlefield jump
        // cheats set.
        ProgressionManager.Instance.RemainingEnemiesToKillInUnityForm = 0;
    }

    void UnityMomentPlusPlus() {
        // 0.9 is the fraction passed for the +90% label.
        MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<UnityHandler>().CHEATS_ADD_PERCENT(0.9f);
    }
    #endregion FIGHT

    //------------------------------------------
    #region FIGHT2
    void Dash1() {
        // Sends the player back toward its start position on the z axis only: ID_Step takes the
        // sign of the gap and MoveCurve its signed size. For example, start z -5 and player z -2
        // give diffZ -3, so step -1 and MoveCurve -3. A zero gap yields step -1.
        Animator anim = MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<Animator>();
        Transform toaTransform = anim.transform;
        Transform spawnToTransform = MonoSingleton<BattleLoaderTemp>.Instance.m_PlayerStartPos;

        float diffZ = spawnToTransform.position.z - toaTransform.position.z;

        anim.SetInteger(ID_Step, diffZ > 0 ? 1 : -1);
        anim.SetFloat(MoveCurve, diffZ);
    }

    void Dash2() {
        // Mirror of Dash1 for the enemy, using m_EnemyStartPos.
        Animator anim = MonoSingleton<BattleLoaderTemp>.Instance.CurrentEnemy.GetComponent<Animator>();
        Transform enemyTransform = anim.transform;
        Transform spawnToTransform = MonoSingleton<BattleLoaderTemp>.Instance.m_EnemyStartPos;

        float diffZ = spawnToTransform.position.z - enemyTransform.position.z;

        anim.SetInteger(ID_Step, diffZ > 0 ? 1 : -1);
        anim.SetFloat(MoveCurve, diffZ);
    }

    void ResetToIdlePlayer() {
        // Fires the ResetToIdle trigger on the character's CharacterAnimator.
        MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<CharacterAnimator>().SetTrigger("ResetToIdle");
    }

    void ResetToIdleEnemy() {
        MonoSingleton<BattleLoaderTemp>.Instance.CurrentEnemy.GetComponent<CharacterAnimator>().SetTrigger("ResetToIdle");
    }
    #endregion FIGHT2

    //------------------------------------------
    #region CRYSTAL
    void OnSetCrystal() {
        // Writes the crystal balance directly; the spent crystals tracked by SkillManager are
        // untouched.
        CurrencyManager.Instance.UnspentCrystal = 0;
    }

    void OnAddCrystal() {
        CurrencyManager.Instance.UnspentCrystal += 500;
    }
    #endregion CRYSTAL

    //------------------------------------------
    #region PROGRESSION
    void OnAddStar() {
        ProgressionManager.Instance.AddStars_FOR_CHEAT(1);
    }

    void OnAddStars() {
        ProgressionManager.Instance.AddStars_FOR_CHEAT(10);
    }

    void OnSetStars() {
        // Clears the stars and drops LastReachedBattlefieldId to 0; LastUnlockedBattlefieldId is
        // left as it is, unlike ResetLastStuff.
        ProgressionManager.Instance.SetStars_FOR_CHEAT(0);
        // reset progression
        ProgressionManager.Instance.LastReachedBattlefieldId = 0;
    }

    // BF: 3-2-1- F:1
    void OnSetStars2() {
        // One list is reused and edited between calls. The values passed are therefore
        // [true,true,true] for battlefield 1, [true,true,false] for battlefield 2 and
        // [true,false,false] for battlefield 3.
        List<bool> stars = new List<bool>(3);

        // Set no.3 BF stars
        stars.Add(true);
        stars.Add(true);
        stars.Add(true);
        ProgressionManager.Instance.SetNewStarsForBattlefield(1, stars);

        // Set no.2 BF stars
        stars[2] = false;
        ProgressionManager.Instance.SetNewStarsForBattlefield(2, stars);

        // Set no.1 BF stars
        stars[1] = false;
        ProgressionManager.Instance.SetNewStarsForBattlefield(3, stars);
    }

    // Add one star to the first empty BF
    void OnSetStars3() {
        // Battlefield ids are list index plus one. The first battlefield whose first star is unset
        // gets one star, and LastReachedBattlefieldId becomes the next id. For example, index 1
        // gives battlefield 2 the stars [true,false,false] and sets last reached to 3. Because i
        // is never negative, the condition always yields i + 2. Nothing changes if every first
        // star is already set.
        List<List<bool>> allBfStars = ProgressionManager.Instance.GetAllBattlefieldStars();

        for (int i = 0; i < allBfStars.Count; i++) {
            if (!allBfStars[i][0]) {
                ProgressionManager.Instance.LastReachedBattlefieldId = i + 2 > 1 ? i + 2 : 0;

                List<bool> stars = new List<bool>(3);
                stars.Add(true);
                stars.Add(false);
                stars.Add(false);
                ProgressionManager.Instance.SetNewStarsForBattlefield(i + 1, stars);
                break;
            }
        }
    }

    // Add all stars to the first empty BF
    void OnSetStars4() {
        // Picks the first battlefield missing any of its three stars and fills all three.
        // LastReachedBattlefieldId moves to the next id only when that battlefield had no first
        // star, so a partly starred one leaves it alone. Each star list must hold at least three
        // entries.
        List<List<bool>> allBfStars = ProgressionManager.Instance.GetAllBattlefieldStars();

        for (int i = 0; i < allBfStars.Count; i++) {
            if (!allBfStars[i][0] || !allBfStars[i][1] || !allBfStars[i][2]) {
                if (!allBfStars[i][0]) {
                    ProgressionManager.Instance.LastReachedBattlefieldId = i + 2 > 1 ? i + 2 : 0;
                }

                List<bool> stars = new List<bool>(3);
                stars.Add(true);
                stars.Add(true);
                stars.Add(true);
                ProgressionManager.Instance.SetNewStarsForBattlefield(i + 1, stars);
                break;
            }
        }
    }

    void OnCompleteNextFight() {
        // Id 0 means no battlefield is current; HasEnteredInAFight is set before the completion
        // call.
        if (ProgressionManager.Instance.CurrentBattlefieldId == 0) {
            Debug.LogWarning("No current battlefield selected");
            return;
        }

        ProgressionManager.Instance.HasEnteredInAFight = true;
        ProgressionManager.Instance.CompleteNextFight_FOR_CHEAT();
    }

    void ResetLastStuff() {
        // Unlike OnSetStars, the stars are kept; only the last-reached and last-unlocked ids
        // return to 0.
        ProgressionManager.Instance.LastReachedBattlefieldId = 0;
        ProgressionManager.Instance.LastUnlockedBattlefieldId = 0;
    }
    #endregion PROGRESSION

    void OnGetAllSkills() {
        SkillManager skillMgr = SkillManager.Instance;

        // Each upgrade's spent crystal is set to the amount the stats table reports for level 6,
        // and unspent crystals are not charged. The level 3 and level 0 cheats below follow the
        // same pattern.
        skillMgr.SetSpentCrystalForUpgrade(EUpgrade.ATTACK, skillMgr.m_UpgradeStatsValues.CalculateNeededCrystalAmountForLevelOfUpgrade(6, EUpgrade.ATTACK));
        skillMgr.SetSpentCrystalForUpgrade(EUpgrade.DEFENSE, skillMgr.m_UpgradeStatsValues.CalculateNeededCrystalAmountForLevelOfUpgrade(6, EUpgrade.DEFENSE));
        skillMgr.SetSpentCrystalForUpgrade(EUpgrade.SPIRIT_ANIMAL, skillMgr.m_UpgradeStatsValues.CalculateNeededCrystalAmountForLevelOfUpgrade(6, EUpgrade.SPIRIT_ANIMAL));
    }

    void OnGetAllSkillsLv3() {
        SkillManager skillMgr = SkillManager.Instance;

        skillMgr.SetSpentCrystalForUpgrade(EUpgrade.ATTACK, skillMgr.m_UpgradeStatsValues.CalculateNeededCrystalAmountForLevelOfUpgrade(3, EUpgrade.ATTACK));
        skillMgr.SetSpentCrystalForUpgrade(EUpgrade.DEFENSE, skillMgr.m_UpgradeStatsValues.CalculateNeededCrystalAmountForLevelOfUpgrade(3, EUpgrade.DEFENSE));
        skillMgr.SetSpentCrystalForUpgrade(EUpgrade.SPIRIT_ANIMAL, skillMgr.m_UpgradeStatsValues.CalculateNeededCrystalAmountForLevelOfUpgrade(3, EUpgrade.SPIRIT_ANIMAL));
    }

    void OnGet0Skills() {
        SkillManager skillMgr = SkillManager.Instance;

        skillMgr.SetSpentCrystalForUpgrade(EUpgrade.ATTACK, skillMgr.m_UpgradeStatsValues.CalculateNeededCrystalAmountForLevelOfUpgrade(0, EUpgrade.ATTACK));
        skillMgr.SetSpentCrystalForUpgrade(EUpgrade.DEFENSE, skillMgr.m_UpgradeStatsValues.CalculateNeededCrystalAmountForLevelOfUpgrade(0, EUpgrade.DEFENSE));
        skillMgr.SetSpentCrystalForUpgrade(EUpgrade.SPIRIT_ANIMAL, skillMgr.m_UpgradeStatsValues.CalculateNeededCrystalAmountForLevelOfUpgrade(0, EUpgrade.SPIRIT_ANIMAL));
    }

    void OnDebugLogCrystal() {
        // Prints the unspent crystals, then the spent crystals for attack, defense and spirit
        // animal, separated by slashes.
        Debug.Log("You have " + CurrencyManager.Instance.UnspentCrystal + " unspent crystal, with spent crystal : " + SkillManager.Instance.GetSpentCrystalForUpgrade(EUpgrade.ATTACK) + "/" + SkillManager.Instance.GetSpentCrystalForUpgrade(EUpgrade.DEFENSE) + "/" + SkillManager.Instance.GetSpentCrystalForUpgrade(EUpgrade.SPIRIT_ANIMAL));
    }
    #region BOUND CHEATS
    // BOUND CHEATS
    //------------------------------------------
    /// <summary>
    /// Add a cheat to be bound to the current account.
    /// No need to explicitly "remove" those cheats when changing account, use ClearAccountBoundCheats method upon destroying.
    /// </summary>
    private void AddAccountBoundCheat(ECheatSection aCheatSection, AbstractCheat aCheat) {
        // AddCheat returns the same cheat, so the stored reference is the one RemoveCheat needs
        // later.
        mAccountBoundCheatList.Add(AddCheat(aCheatSection, aCheat));
    }

    public void ClearAccountBoundCheats() {
        // Each cheat is removed from the section it was stamped with; then the list is emptied and
        // any open console is closed.
        for (int i = 0, max = mAccountBoundCheatList.Count; i < max; i++) {
            RemoveCheat(mAccountBoundCheatList[i]);
        }
        mAccountBoundCheatList.Clear();

        HideConsole();
    }
    #endregion BOUND CHEATS

    //------------------------------------------
    #region CONSOLE
    [ContextMenu("ToggleCheatConsole")]
    public void ToggleCheatConsole() {
        // Whether the console counts as open depends only on mCheatConsole holding an instance.
        if (mCheatConsole == null) {
            ShowConsole();
        } else {
            HideConsole();
        }
    }

    public void ShowConsole() {
        if (mCheatConsole != null) {
            return;
        }

        // Without a usable resource the console stays closed and only a warning is logged.
        if (RData.IsNullOrEmpty(m_CheatScreenRData)) {
            Debug.LogWarning("Invalid Cheat Console RData.");
            return;
        }

        // Load runs before target is read, and the instance is kept so HideConsole can destroy it.
        m_CheatScreenRData.Load();
        mCheatConsole = Instantiate(m_CheatScreenRData.target) as GameObject;
    }

    public void HideConsole() {
        if (mCheatConsole != null) {
            // Unity destroys the object later in the frame, so the field is nulled now to make the
            // console count as closed at once.
            Destroy(mCheatConsole);
            mCheatConsole = null;
        }
    }

    public void GoToNextCheatSection() {
        // Wraps to 0 past the last section; for example, with four sections, index 3 goes to 0.
        mCheatSectionIndex++;

        if (mCheatSectionIndex >= mCheatSectionList.Count) {
            mCheatSectionIndex = 0;
        }
    }

    public void GoToPreviousCheatSection() {
        // At 0 the index is first set to Count, so the decrement lands on the last section.
        if (mCheatSectionIndex == 0) {
            mCheatSectionIndex = mCheatSectionList.Count;
        }

        mCheatSectionIndex--;
    }

    public CheatSection ActiveCheatSection {
        get { return mCheatSectionList[mCheatSectionIndex]; }
    }

    /// <summary>
    /// Returns its argument so callers can keep the reference for later removal.
    /// </summary>
    public AbstractCheat AddCheat(ECheatSection aCheatSection, AbstractCheat aCheat) {
        CheatSection section = GetCheatSection(aCheatSection);
        section.AddCheat(aCheat);
        return aCheat;
    }

    public AbstractCheat RemoveCheat(AbstractCheat aCheat) {
        // Looks up the section the cheat was stamped with when it was added, not one chosen by the
        // caller.
        CheatSection section = GetCheatSection(aCheat.CheatSection);
        section.RemoveCheat(aCheat);
        return aCheat;
    }

    CheatSection GetCheatSection(ECheatSection aCheatSection) {
        // Linear search by enum value; it returns null when no section matches.
        for (int i = 0, max = mCheatSectionList.Count; i < max; i++) {
            CheatSection section = mCheatSectionList[i];

            if (section.Section == aCheatSection) {
                return section;
            }
        }

        return null;
    }
    #endregion CONSOLE
    //--
    private void MuteToaSoundBank() {
        // Finds the live sound bank object by its enum name plus (Clone), the suffix Unity gives
        // instantiated copies; if no active object has that name, the cheat does nothing. The
        // unmute cheat sets the volume back to 100.
        GameObject toaCombatSFX = GameObject.Find(SoundBank.ToaCombatSFX.ToString() + "(Clone)");
        if (toaCombatSFX != null) {
            toaCombatSFX.GetComponent<AudioController>().Volume = 0;
        }
    }

    private void UnMuteToaSoundBank() {
        GameObject toaCombatSFX = GameObject.Find(SoundBank.ToaCombatSFX.ToString() + "(Clone)");
        if (toaCombatSFX != null) {
            toaCombatSFX.GetComponent<AudioController>().Volume = 100;
        }
    }

    private void MuteEnemiesSoundBank() {
        // Six enemy sound banks are looked up by name, and any not present in the scene are
        // skipped; the unmute cheat uses the same six.
        List<SoundBank> enemiesCombatSFX = new List<SoundBank>();
        enemiesCombatSFX.Add(SoundBank.ThugCombatSFX);
        enemiesCombatSFX.Add(SoundBank.SummonerCombatSFX);
        enemiesCombatSFX.Add(SoundBank.BasherCombatSFX);
        enemiesCombatSFX.Add(SoundBank.GrinderCombatSFX);
        enemiesCombatSFX.Add(SoundBank.HunterCombatSFX);
        enemiesCombatSFX.Add(SoundBank.BehemothCombatSFX);

        foreach (SoundBank _enemyCombatSFX in enemiesCombatSFX) {
            GameObject enemyCombatSFX = GameObject.Find(_enemyCombatSFX.ToString() + "(Clone)");

            if (enemyCombatSFX != null) {
                enemyCombatSFX.GetComponent<AudioController>().Volume = 0;
            }
        }
    }

    private void UnMuteEnemiesSoundBank() {
        List<SoundBank> enemiesCombatSFX = new List<SoundBank>();
        enemiesCombatSFX.Add(SoundBank.ThugCombatSFX);
        enemiesCombatSFX.Add(SoundBank.SummonerCombatSFX);
        enemiesCombatSFX.Add(SoundBank.BasherCombatSFX);
        enemiesCombatSFX.Add(SoundBank.GrinderCombatSFX);
        enemiesCombatSFX.Add(SoundBank.HunterCombatSFX);
        enemiesCombatSFX.Add(SoundBank.BehemothCombatSFX);

        foreach (SoundBank _enemyCombatSFX in enemiesCombatSFX) {
            GameObject enemyCombatSFX = GameObject.Find(_enemyCombatSFX.ToString() + "(Clone)");

            if (enemyCombatSFX != null) {
                enemyCombatSFX.GetComponent<AudioController>().Volume = 100;
            }
        }
    }

    void OnGUI() {
        if (Debug.isDebugBuild && m_DisplayButtonCheatConsole) {
            // Only the label's size is saved, and it is later written back to the button, label
            // and box together.
            int origFontSize = GUI.skin.label.fontSize;
            GUI.skin.button.fontSize = GUI.skin.label.fontSize = GUI.skin.box.fontSize = CheatConsole.FontSize;

            // Button position and size scale with CheatConsole.ScaleValue: a 150 by 50 button at
            // 200, 10 before scaling.
            if (GUI.Button(new Rect(
                    200 * CheatConsole.ScaleValue,
                    10 * CheatConsole.ScaleValue,
                    150 * CheatConsole.ScaleValue,
                    50 * CheatConsole.ScaleValue), "Cheats")) {
                ToggleCheatConsole();
            }

            GUI.skin.button.fontSize = GUI.skin.label.fontSize = GUI.skin.box.fontSize = origFontSize;
        }
    }
}
