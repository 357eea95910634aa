/*
 * Shows the outcome of a finished fight and pays out its rewards. Start reads the
 * ResultScreenStruct given as InitInfo and applies tutorial adjustments first, so they can change
 * which objectives count. It then shows the win or lose title, credits crystals for newly earned
 * objectives plus enemy crystals to CurrencyManager, and records the stars in ProgressionManager.
 * Update then runs two timed sequences: the reward and bonus crystal counters ease up one after
 * the other, and newly earned stars are revealed one by one. Back button and tutorial step
 * handlers are subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;

using I2.Loc;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

using BelmeZa;

using Analytics;

/// <summary>
/// Every star loop is hard-coded to three objectives, so the star lists, m_BonusForObjectiveText
/// and the objective status list must each hold at least three entries.
/// </summary>
public class ResultScreen : UIScreenWithParams
{
    #region ANIMATORS
    private const string ANIMATOR_IDLE= "Idle";
    #endregion

    #region VARIABLES

    //PUBLIC
    public ResultScreenStruct   m_ResultStruct;

    //SCREEN PARAMS
    public GameObject           m_WinGO;
    public GameObject           m_LoseGO;
    public List<GameObject>     m_CompletedObjectiveStars;
    public List<GameObject>     m_UncompletedObjectiveStars;
    public Text                 m_RewardAmountGO;
    public Text                 m_BonusAmountGO;
    public GameObject           m_RewardGO;
    public GameObject           m_NoRewardGO;
    public GameObject           m_BonusGO;
    public GameObject           m_NoBonusGO;
    public List<Text>           m_BonusForObjectiveText;

    //COMPONENT
    private List<Animator>      m_CompletedObjectiveAnimator;

    //Buttons
    public ButtonIgloo          m_ReplayButton;
    public ButtonIgloo          m_NextButton;

    //Tutorial
    public Text                 m_TextObjectiveThree;
    public string               m_TutorialObjectiveThreeString;
    public GameObject           m_UpgradeButton;
    public RData                m_TutorialFeedbackData;
    private GameObject          m_UpgradeButtonTutorialFeedback;
    private GameObject          m_QuitButtonTutorialFeedback;

    //Showing Crystal
    public bool                 m_ResetCrystalDistribution;
    [Range(0.0f, 90.0f)]
    public float                m_CosStartDegree                = 90.0f;
    [Range(0.0f, 90.0f)]
    public float                m_CosEndDegree;
    public float                m_WaitingBeforeLerpsTime        = 0.5f;
    public float                m_CosLerpRewardBaseTime         = 1.0f;
    public float                m_CosLerpBonusBaseTime          = 1.0f;
    /// <summary>
    /// Divided as an integer in getTotalRewardTime and getTotalBonusTime, so it must not be zero.
    /// </summary>
    public int                  m_CrystalPerInterval            = 20;
    public float                m_AdditionalLerpTimePerInterval = 0.5f;
    public float                m_WaitingBetweenLerpsTime       = 0.5f;

    /// <summary>
    /// Countdown timers for the crystal sequence; doCrystalIncreaseLogic arms each one when the
    /// previous phase reaches zero.
    /// </summary>
    private float               m_WaitingBeforeLerpsTimeRemaining;

    private float               m_CosLerpRewardTimeRemaining;
    private float               m_CosLerpBonusTimeRemaining;
    private float               m_WaitingBetweenLerpsTimeRemaining;

    /// <summary>
    /// Final amounts the counters ease toward; they are shown only and are already credited to
    /// CurrencyManager by then.
    /// </summary>
    public int                  m_WantedShownRewardAmount;
    public int                  m_WantedShownBonusAmount;

    //Showing Stars
    public float                m_WaitingBeforeFirstStarsTime   = 0.5f;
    public float                m_WaitingBetweenStarsTime       = 0.5f;

    private float               m_WaitingStarsTimeRemaining;

    /// <summary>
    /// Marks the objectives earned for the first time in this fight; these stars start hidden and
    /// are revealed later by doStarShowingLogic.
    /// </summary>
    private bool[]              m_StarsToActivateDelayed = new bool[3];

    /// <summary>
    /// Index of the next star doStarShowingLogic visits; it stops advancing at three.
    /// </summary>
    private int                 m_StarToShowCounter;
    #endregion

    #region MONOCALLBACK

    /// <summary>
    /// Caches one Animator per completed-star object, index-aligned with m_CompletedObjectiveStars.
    /// It also creates two hidden copies of the tutorial feedback prefab, one under the upgrade
    /// button and one under the next button.
    /// </summary>
    private void Awake()
    {
        //COMPONENT

        m_CompletedObjectiveAnimator = new List<Animator>(m_CompletedObjectiveStars.Count);

        for (int i = 0, count = m_CompletedObjectiveStars.Count; i < count; ++i)
        {
            m_CompletedObjectiveAnimator.Add(m_CompletedObjectiveStars[i].GetComponent<Animator>());
        }

        if (m_UpgradeButtonTutorialFeedback == null)
        {
            m_UpgradeButtonTutorialFeedback                  = GameObject.Instantiate(m_TutorialFeedbackData.target) as GameObject;
            m_UpgradeButtonTutorialFeedback.ChangeParent(m_UpgradeButton, false);
            m_UpgradeButtonTutorialFeedback.SetActive(false);
        }

        if (m_QuitButtonTutorialFeedback == null)
        {
            m_QuitButtonTutorialFeedback                        = GameObject.Instantiate(m_TutorialFeedbackData.target) as GameObject;
            m_QuitButtonTutorialFeedback.ChangeParent(m_NextButton.gameObject, false);
            m_QuitButtonTutorialFeedback.SetActive(false);
        }
    }

    // Use this for initialization
    private void Start()
    {
        Flurry.Instance.LogFlowEvent(EScreen.ResultScreen);

        AudioManager.Instance.PlayMusic(ESounds.Celebration01.ToString(), Vector3.zero, AudioManager.Instance.gameObject.transform, 1, 0, 0);

        InputManager.Instance.OnBackButtonPressed += OnBackButtonPressed;

        TutorialManager.Instance.OnStepCompleted += onStepCompleted;

        // InitInfo must be a ResultScreenStruct; setTutorialResult and every later step read this
        // field.
        m_ResultStruct = InitInfo as ResultScreenStruct;
        
        // Must run before doProgressionLogic because it can mark objective three as completed in
        // the struct.
        setTutorialResult();
        showGoodTitleGO(m_ResultStruct.m_HasWon);
        
        if(!m_ResultStruct.m_HasWon)
        {
            AudioManager.Instance.PlaySound(ESounds.ResultScreen_Defeated_SFX.ToString(), 1, 0, 0);
        }
        else
        {
            AudioManager.Instance.PlaySound(ESounds.ResultScreen_Win_SFX.ToString(), 1, 0, 0);

            // A win while the current battlefield id equals the number of configured battlefield
            // fights flags the whole game as just completed.
            if(ProgressionManager.Instance.CurrentBattlefieldId == ProgressionManager.Instance.m_ProgressionStatsValues.m_BattlefieldFights.Count)
            {
                ProgressionManager.Instance.UserJustCompletedGame = true;
            }
        }

        doProgressionLogic(m_ResultStruct.m_ObjectiveCompleted, m_ResultStruct.m_CrystalAcquiredFromEnemy, m_ResultStruct.m_HasWon);

        // Runs after doProgressionLogic, which fills m_StarsToActivateDelayed, so newly earned
        // stars stay hidden here.
        showInitialGoodObjectiveGO();
        startDelayedShowGoodObjectiveGO();

        setPlayButtonTarget();
    }

    protected override void OnDestroy()
    {
        InputManager.Instance.OnBackButtonPressed -= OnBackButtonPressed;
        
        TutorialManager.Instance.OnStepCompleted -= onStepCompleted;
        
        base.OnDestroy();
    }

    // Update is called once per frame
    private void Update()
    {
        doCrystalIncreaseLogic();
        doStarShowingLogic();
    }
    #endregion

    #region SCREEN CALLBACKS

    /// <summary>
    /// The string "gotobfselector" yields no init info; any other string yields comic strip init
    /// info built from the result struct.
    /// </summary>
    public override object GenerateInitInfos(string aStr)
    {
        object  toReturn        = null;

        if(aStr == "gotobfselector")
        {
            toReturn            = null;
        }
        else
        {
            toReturn            = generateGoToComicStripsInitInfo();
        }

        return toReturn;
    }

    #endregion

    #region PRIVATE_METHODS

    #region COMPOTE INIT INFO

    private void generateGoToUpgradeScreen()
    {
        
    }

    private ComicStripStruct generateGoToComicStripsInitInfo()
    {
        return new ComicStripStruct()
        {
            m_ComicStripToShow          = m_ResultStruct.m_ComicStripsToShow
        };
    }

    #endregion

    #region DISPLAY GO

    private void showGoodTitleGO(bool aHasWon)
    {
        m_WinGO.SetActive(aHasWon);
        m_LoseGO.SetActive(!aHasWon);
    }

    #endregion

    #region ProgressionLogic

    /// <summary>
    /// For each of the three objectives, an objective counts as new when it was completed in this
    /// fight and was not already starred. Example: rewards [10,20,30], status [true,true,false] and
    /// stored stars [true,false,false] make only index 1 new, for 20. With 15 enemy crystals, 35 is
    /// added to UnspentCrystal, the reward counter targets 20 and the bonus counter targets 15.
    /// </summary>
    private void doProgressionLogic(List<bool> aFightObjectiveStatus, int aCrystalAcquiredFromEnemy, bool aHasWon)
    {
        ProgressionManager  progressionManager      = ProgressionManager.Instance;
        CurrencyManager     currencyManager         = CurrencyManager.Instance;

        List<int>           rewardForObjectives     = progressionManager.GetCurrentBattlefieldRewards();
        int                 rewardReceived          = 0;

        bool                hasGotNewObjective;
        for (int i = 0; i < 3; i++)
        {
            hasGotNewObjective = false;

            // Stored stars are read before SetNewStarsForCurrentBattlefield runs, so they reflect
            // the state before this fight.
            if(aFightObjectiveStatus[i] && !(progressionManager.GetCurrentBattlefieldStars()[i]))
            {
                if(i == 0)
                {
                    // Earning the first objective for the first time unlocks the battlefield after
                    // the current one.
                    progressionManager.LastReachedBattlefieldId = progressionManager.CurrentBattlefieldId + 1;
                }

                rewardReceived                      += rewardForObjectives[i];

                m_BonusForObjectiveText[i].text     = "+" + rewardForObjectives[i].ToString();
                hasGotNewObjective                  = true;
            }

            if(!hasGotNewObjective)
            {
                // Stars that are not new skip the reveal animation and go straight to idle.
                m_CompletedObjectiveAnimator[i].SetTrigger(ANIMATOR_IDLE);
            }

            m_StarsToActivateDelayed[i] = hasGotNewObjective;
        }

        progressionManager.SetNewStarsForCurrentBattlefield(aFightObjectiveStatus);

        //Crystals
        setRewardAmount(0);
        setBonusAmount(0);

        m_WantedShownRewardAmount                   = rewardReceived;
        m_WantedShownBonusAmount                    = aCrystalAcquiredFromEnemy;

        rewardReceived                              += aCrystalAcquiredFromEnemy;

        currencyManager.UnspentCrystal              += rewardReceived;

        // Arms the first phase of the crystal sequence in doCrystalIncreaseLogic.
        m_WaitingBeforeLerpsTimeRemaining           = m_WaitingBeforeLerpsTime;
    }

    #endregion

    #region BUTTONS CALLBACKS

    /// <summary>
    /// When the buy-skill step completes, the tutorial state is reapplied so the next button is
    /// re-enabled and highlighted.
    /// </summary>
    private void onStepCompleted(ETutorialStep aStep)
    {
        if(aStep == ETutorialStep.BuySkillComplete)
        {
            setTutorialResult();
        }
    }

    private void setTutorialResult()
    {
        // On battlefields up to id 2, the third objective shows a localized tutorial text and
        // counts as completed whenever the first one is.
        if(ProgressionManager.Instance.CurrentBattlefieldId <= 2)
        {
            m_TextObjectiveThree.text                   = LocalizationManager.GetTermTranslation(m_TutorialObjectiveThreeString, false);

            if(m_ResultStruct.m_ObjectiveCompleted[0])
            {
                m_ResultStruct.m_ObjectiveCompleted[2]  = true;
            }
        }

        // During the collect-shard step, both navigation buttons are locked and only the upgrade
        // button is highlighted. The BuySkillComplete branch re-enables only the next button, so
        // replay stays disabled.
        if(TutorialManager.Instance.CurrentStep == ETutorialStep.CollectShard)
        {
            m_NextButton.interactable                   = false;
            m_ReplayButton.interactable                 = false;

            m_UpgradeButtonTutorialFeedback.SetActive(true);

            TutorialManager.Instance.StartTutorial();
        }
        else if(TutorialManager.Instance.CurrentStep == ETutorialStep.BuySkillComplete)
        {
            m_NextButton.interactable                   = true;

            m_UpgradeButtonTutorialFeedback.SetActive(false);
            m_QuitButtonTutorialFeedback.SetActive(true);
        }
    }

    #endregion

    #region GOOD STAR

    private void showInitialGoodObjectiveGO()
    {
        ProgressionManager  progressionManager      = ProgressionManager.Instance;

        for (int i = 0; i < 3; i++)
        {
            // Shows a star immediately only when the battlefield reports it and it is not queued
            // for the delayed reveal.
            setActiveStar(i, progressionManager.GetCurrentBattlefieldStars()[i] && !m_StarsToActivateDelayed[i]);
        }
    }

    private void startDelayedShowGoodObjectiveGO()
    {
        m_WaitingStarsTimeRemaining                 = m_WaitingBeforeFirstStarsTime;
        m_StarToShowCounter                         = 0;
    }

    private void setActiveStar(int aStarIndex, bool aShow)
    {
        m_CompletedObjectiveStars[aStarIndex].SetActive(aShow);
        m_UncompletedObjectiveStars[aStarIndex].SetActive(!aShow);
    }

    #endregion

    #region PLAY BUTTON

    private void setPlayButtonTarget()
    {
        // When every entry is true, the next button's callback string becomes "comicstrips";
        // otherwise the component keeps whatever string it already holds. The target screen is
        // always ComicStrips.
        bool[]                      objectiveCompleted      = ProgressionManager.Instance.GetCurrentBattlefieldWonFight();

        bool                        doesUserCompletedAllObjectives  = true;
        foreach (bool objective in objectiveCompleted)
        {
            if(!objective)
            {
                doesUserCompletedAllObjectives  = false;
                break;
            }
        }


        ScreenShowerWithCallback    scwc                    = m_NextButton.GetComponent<ScreenShowerWithCallback>();
        scwc.m_Screen                                       = EScreen.ComicStrips;
        if(doesUserCompletedAllObjectives)
        {
            scwc.m_StringToGetCallback                      = "comicstrips";
        }
    }
    #endregion

    #region PUBLIC METHODS

    public void RestartFight()
    {
        // The id is captured before ClearCurrentBattlefield so the same battlefield can be
        // restarted.
        int                             currentBattlefieldId        = ProgressionManager.Instance.CurrentBattlefieldId;
        ProgressionManager.Instance.ClearCurrentBattlefield();
        ProgressionManager.Instance.StartBattlefield(currentBattlefieldId);

        Flurry.Instance.LogStartLevel(ProgressionManager.Instance.CurrentBattlefieldId);

        EScreen aScreenToPop                                    = TutorialManager.Instance.IsTutorialCompleted ? EScreen.FightScreen : EScreen.TutorialFightScreen;

        // This screen is hidden by the transition callback rather than right away.
        TransitionManager.Instance.DoTransitionToSceneWithScreen(ProgressionManager.Instance.FightSelectorScene, aScreenToPop, () => ScreenManager.Instance.HideScreen(this), null, false);
    }

    public void OpenEmptySceneAndShowBackground()
    {
        ScreenManager.Instance.ChangeLevel(ESceneMap.Value[EScene.EmptyScene]);
    }

    public void HideResultScreen()
    {
        ScreenManager.Instance.HideScreen(this);
    }

    /// <summary>
    /// Advances the tutorial if it is waiting after the skill purchase, then always transitions to
    /// the battlefield selector in the empty scene.
    /// </summary>
    public void GoToBFSelectorOrToComicStrips()
    {
        if(TutorialManager.Instance.CurrentStep == ETutorialStep.BuySkillComplete)
        {
            TutorialManager.Instance.NextStep();
        }

        TransitionManager.Instance.DoTransitionToSceneWithScreen(EScene.EmptyScene, EScreen.BattlefieldSelector, () => ScreenManager.Instance.HideScreen(this), null, false);
    }

    public void GoToUpgradeScreen()
    {
        // Acts only during the collect-shard tutorial step; otherwise it does nothing.
        if(TutorialManager.Instance.CurrentStep == ETutorialStep.CollectShard)
        {
            m_UpgradeButtonTutorialFeedback.SetActive(false);

            TutorialManager.Instance.NextStep();
        }
    }
    #endregion

    #region LOGIC CRYSTALS

    /// <summary>
    /// A state machine that runs one phase per frame through the else-if chain: optional reset,
    /// initial wait, reward easing, wait between counters, bonus easing, then stopping the collect
    /// sound. Setting m_ResetCrystalDistribution restarts it from zero.
    /// </summary>
    private void doCrystalIncreaseLogic()
    {
        if(m_ResetCrystalDistribution)
        {
            m_ResetCrystalDistribution              = false;           
            setRewardAmount(0);
            setBonusAmount(0);

            m_WaitingBeforeLerpsTimeRemaining       = m_WaitingBeforeLerpsTime;
        }
        else if(m_WaitingBeforeLerpsTimeRemaining > 0.0f)
        {
            m_WaitingBeforeLerpsTimeRemaining       -= Time.deltaTime;
            if(m_WaitingBeforeLerpsTimeRemaining <= 0.0f)
            {
                m_CosLerpRewardTimeRemaining        = getTotalRewardTime();
            }
        }
        else if(m_CosLerpRewardTimeRemaining > 0.0f)
        {
            // The collect sound is restarted whenever it has finished, but only while there is
            // something to count.
            if(m_WantedShownRewardAmount > 0 && !AudioController.IsPlaying(ESounds.CollectShard_ResultScreen_SFX.ToString()))
            {
                AudioManager.Instance.PlaySound(ESounds.CollectShard_ResultScreen_SFX.ToString(), 1, 0, 0);
            }

            m_CosLerpRewardTimeRemaining                -= Time.deltaTime;

            // The factor falls from 1 to 0 as time runs out, so the shown value rises from 0 to
            // the wanted amount. On the last frame the factor clamps to 0 and the exact amount is
            // shown.
            int                     rewardAmount        = lerpCos(m_WantedShownRewardAmount, 0.0f, m_CosLerpRewardTimeRemaining / getTotalRewardTime());
            setRewardAmount(rewardAmount);

            if(m_CosLerpRewardTimeRemaining <= 0.0f)
            {
                // Arms the pause before the bonus counter starts.
                m_WaitingBetweenLerpsTimeRemaining  = m_WaitingBetweenLerpsTime;
            }
        }
        else if(m_WaitingBetweenLerpsTimeRemaining > 0.0f)
        {
            m_WaitingBetweenLerpsTimeRemaining      -= Time.deltaTime;
            if(m_WaitingBetweenLerpsTimeRemaining <= 0.0f)
            {
                m_CosLerpBonusTimeRemaining         = getTotalBonusTime();
            }
        }
        else if(m_CosLerpBonusTimeRemaining > 0.0f)
        {
            if(m_WantedShownBonusAmount > 0 && !AudioController.IsPlaying(ESounds.CollectShard_ResultScreen_SFX.ToString()))
            {
                AudioManager.Instance.PlaySound(ESounds.CollectShard_ResultScreen_SFX.ToString(), 1, 0, 0);
            }
            m_CosLerpBonusTimeRemaining                -= Time.deltaTime;
            
            int                     bonusAmount         = lerpCos(m_WantedShownBonusAmount, 0.0f, m_CosLerpBonusTimeRemaining / getTotalBonusTime());
            setBonusAmount(bonusAmount);
        }
        else if(AudioController.IsPlaying(ESounds.CollectShard_ResultScreen_SFX.ToString()))
        {
            AudioManager.Instance.StopSound(ESounds.CollectShard_ResultScreen_SFX.ToString());
        }
    }

    #region UTILITY MATH

    private float getTotalRewardTime()
    {
        // The division is integer. Example: 45 crystals at 20 per interval gives 2 intervals, so
        // 1.0 + 2 × 0.5 = 2.0 seconds.
        return m_CosLerpRewardBaseTime + (m_WantedShownRewardAmount / m_CrystalPerInterval) * m_AdditionalLerpTimePerInterval;
    }

    private float getTotalBonusTime()
    {
        return m_CosLerpBonusBaseTime + (m_WantedShownBonusAmount / m_CrystalPerInterval) * m_AdditionalLerpTimePerInterval;
    }

    #region COS LERP

    /// <summary>
    /// Maps the factor onto the angle range and normalises the cosine so that factor 0 returns
    /// aValueFrom and factor 1 returns aValueTo. Example with 90 to 0 degrees, from 100 and to 0:
    /// factor 0.5 gives 45 degrees and cos 0.707, so Lerp(100, 0, 0.707) rounds to 29.
    /// </summary>
    private int lerpCos(float aValueFrom, float aValueTo, float aFactor)
    {
        aFactor                 = Mathf.Clamp01(aFactor);

        float aStartingDegree   = m_CosStartDegree;
        float aEndingDegree     = m_CosEndDegree;

        float cosValueFrom      = Mathf.Cos(aStartingDegree * Mathf.Deg2Rad);
        float cosValueTo        = Mathf.Cos(aEndingDegree * Mathf.Deg2Rad);

        float cosTotalDiff      = (cosValueTo - cosValueFrom) / 1.0f;     //The 1.0f is the interval between 0 and 90 degree. Always the same.
        float cosValueOffset    = cosValueFrom;

        float lerpedDegree      = Mathf.Lerp(aStartingDegree, aEndingDegree, aFactor);
        float lerpedCosValue    = Mathf.Cos(lerpedDegree * Mathf.Deg2Rad);
        float cosCurrentDiff    = (lerpedCosValue - cosValueOffset) / cosTotalDiff;   //The amount of cos interval done.

        return Mathf.RoundToInt(Mathf.Lerp(aValueFrom, aValueTo, cosCurrentDiff));
    }

    #endregion

    #endregion

    #region AMOUNT CHANGERS

    /// <summary>
    /// A nonzero amount shows the reward object; zero shows the no-reward object instead.
    /// </summary>
    private void setRewardAmount(int aAmount)
    {
        m_RewardAmountGO.text           = aAmount.ToString();
        m_RewardGO.SetActive(aAmount != 0);
        m_NoRewardGO.SetActive(aAmount == 0);
    }

    private void setBonusAmount(int aAmount)
    {
        m_BonusAmountGO.text            = aAmount.ToString();
        m_BonusGO.SetActive(aAmount != 0);
        m_NoBonusGO.SetActive(aAmount == 0);
    }

    #endregion

    #endregion

    #region LOGIC STARS

    /// <summary>
    /// After the first delay, each timer expiry visits the next star index, revealing the star with
    /// a sound only if it is new. Example with 0.5-second delays: indices 0, 1 and 2 are visited at
    /// 0.5, 1.0 and 1.5 seconds, and stars that are not new still use up their slot. After the
    /// third visit the timer is not rearmed, so this method stays idle.
    /// </summary>
    private void doStarShowingLogic()
    {
        if(m_WaitingStarsTimeRemaining > 0.0f)
        {
            m_WaitingStarsTimeRemaining             -= Time.deltaTime;
            if(m_WaitingStarsTimeRemaining <= 0.0f)
            {
                if(m_StarsToActivateDelayed[m_StarToShowCounter])
                {
                    setActiveStar(m_StarToShowCounter, true);

                    AudioManager.Instance.PlaySound(ESounds.Result_Star_SFX.ToString(), 1, 0, 0);
                }

                ++m_StarToShowCounter;
                if(m_StarToShowCounter < 3)
                {
                    m_WaitingStarsTimeRemaining     = m_WaitingBetweenStarsTime;
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Back is ignored during the collect-shard step, but the navigation sound plays either way.
    /// </summary>
    private void OnBackButtonPressed()
    {
        if(TutorialManager.Instance.CurrentStep != ETutorialStep.CollectShard)
        {
            GoToBFSelectorOrToComicStrips();
        }

        AudioManager.Instance.PlaySound(ESounds.ButtonNavigation_SFX.ToString(), 1, 0, 0);
    }

    #endregion
}
