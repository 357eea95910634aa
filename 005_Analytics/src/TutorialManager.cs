/*
 * Runs the scripted combat tutorial as a sequence of ETutorialStep values, each carrying its
 * settings in a TutorialStepAttribute. BeginTutorial1 or BeginTutorial2 sets the first step.
 * NextStep then moves forward one enum value at a time, either when the health watch sees the
 * enemy reach the step's cap or after StepFailed has hit the fail limit. Each advance waits the
 * step's delay, refreshes or hides the tutorial window, re-arms the health watch and toggles HUD
 * buttons. Combat code queries the permission methods to gate attacks, blocks and powers.
 */
using UnityEngine;
using BelmeZa;
using System.Collections;

public class TutorialManager : MonoSingleton<TutorialManager>
{
    public delegate void StepCompleted (ETutorialStep aStep);
    /// <summary>
    /// Raised with the step that is ending, before m_CurrentStep moves on.
    /// </summary>
    public event StepCompleted OnStepCompleted;

    /// <summary>
    /// Number of failures allowed per step. Reaching it advances the tutorial anyway, and NextStep
    /// resets the counter.
    /// </summary>
    private int          m_MaxFailByStep = 5;
    private ETutorialStep  m_CurrentStep;
    /// <summary>
    /// Holds the fight of the previous step. GoToNextStep compares it with the new step's fight to
    /// tell whether the fight changed.
    /// </summary>
    private ETutorialScreen  m_CurrentFight;

    private UIScreen     m_TutoScreen;
    private bool         m_GoingToNextStep;
    private int          m_FailCounter;
    /// <summary>
    /// Enemy health threshold for the current step, copied from the attribute. A value of -1 there
    /// means no watch.
    /// </summary>
    private int          m_HealthCap;

    protected override void Init()
    {
        // Level1Completed serves as the resting step outside the tutorial, and ExitTutorial
        // returns to it.
        m_CurrentStep = ETutorialStep.Level1Completed;
    }

    public ETutorialStep CurrentStep
    {
        get
        {
            return m_CurrentStep;
        }
    }

    public bool GoingToNextStep
    {
        get
        {
            return m_GoingToNextStep;
        }
    }

    public int CurrentStepNumber()
    {
        return (int)m_CurrentStep;
    }

    public int CurrentStepVisualNumber()
    {
        return Function_Util.GetAttribute<TutorialStepAttribute>(m_CurrentStep).mVisualNumber;
    }

    public ETutorialLevel GetCurrentLevel()
    {
        return Function_Util.GetAttribute<TutorialStepAttribute>(m_CurrentStep).mLevel;
    }

    public ETutorialScreen GetCurrentFight()
    {
        return Function_Util.GetAttribute<TutorialStepAttribute>(m_CurrentStep).mFight;
    }

    public bool EnemyCanDie()
    {
        // True when the next step in enum order belongs to a different fight. The enemy may
        // therefore die only on the last step of each fight.
        return (GetCurrentFight () != Function_Util.GetAttribute<TutorialStepAttribute> ((ETutorialStep)(CurrentStepNumber () + 1)).mFight);
    }

    public int GetTutorialEnemyAction()
    {
        return Function_Util.GetAttribute<TutorialStepAttribute>(m_CurrentStep).mEnemyAction;
    }

    public bool GetStepScreenAutoDisplay()
    {
        return Function_Util.GetAttribute<TutorialStepAttribute>(m_CurrentStep).mAutoDisplayVisual;
    }
    
    public bool IsPlayerEnableToAttack()
    {
        // Attacking is allowed for Attack, AttackAndBlock and All. Summon steps allow blocking and
        // powers but not attacks.
        return((Function_Util.GetAttribute<TutorialStepAttribute> (m_CurrentStep).mPlayerAction == EPlayerAction.Attack ||
              Function_Util.GetAttribute<TutorialStepAttribute> (m_CurrentStep).mPlayerAction == EPlayerAction.AttackAndBlock ||
              Function_Util.GetAttribute<TutorialStepAttribute> (m_CurrentStep).mPlayerAction == EPlayerAction.All)); 
    }

    public bool IsPlayerEnableToBlock()
    {
        return ((Function_Util.GetAttribute<TutorialStepAttribute> (m_CurrentStep).mPlayerAction == EPlayerAction.Block ||
               Function_Util.GetAttribute<TutorialStepAttribute> (m_CurrentStep).mPlayerAction == EPlayerAction.AttackAndBlock ||
               Function_Util.GetAttribute<TutorialStepAttribute> (m_CurrentStep).mPlayerAction == EPlayerAction.Summon ||
               Function_Util.GetAttribute<TutorialStepAttribute> (m_CurrentStep).mPlayerAction == EPlayerAction.All));
    }

    public bool IsPlayerEnableToPower()
    {
        return ((Function_Util.GetAttribute<TutorialStepAttribute> (m_CurrentStep).mPlayerAction == EPlayerAction.Summon ||
               Function_Util.GetAttribute<TutorialStepAttribute> (m_CurrentStep).mPlayerAction == EPlayerAction.All));
    }

    public bool IsRequiredAnalytic()
    {
        return Function_Util.GetAttribute<TutorialStepAttribute>(m_CurrentStep).mTrackAnalytics;
    }

    public bool IsTutorialCompleted
    {
        get
        {
            return GetCurrentFight() == ETutorialScreen.Over;
        }
    }

    public void BeginTutorial1()
    {
        ScreenManager.Instance.HideScreen(EScreenMap.Value[EScreen.TutorialBattleWindow].m_Screen);
        m_CurrentStep   = ETutorialStep.WeakAttack;
        // Stored so that GoToNextStep can detect when a later step moves to another fight.
        m_CurrentFight  = GetCurrentFight();
        Analytics.Flurry.Instance.LogReachTutorial(CurrentStep);
    }

    public void BeginTutorial2()
    {
        ScreenManager.Instance.HideScreen(EScreenMap.Value[EScreen.TutorialBattleWindow].m_Screen);
        m_CurrentStep = ETutorialStep.PowerAttack;
        m_CurrentFight = GetCurrentFight();
        Analytics.Flurry.Instance.LogReachTutorial(CurrentStep);
    }

    public void ExitTutorial()
    {
        ScreenManager.Instance.HideScreen(EScreenMap.Value[EScreen.TutorialBattleWindow].m_Screen);
        m_CurrentStep   = ETutorialStep.Level1Completed;
        m_CurrentFight  = GetCurrentFight();
    }
    
    public void ShowTuturialScreen()
    {
        StartCoroutine(ShowTutorialScreen());
    }

    public void VerifyHUDElement()
    {
        // Relies on enum order: every step before Block hides the block button, and every step
        // before SpiritAnimal hides the power button.
        if(CurrentStep < ETutorialStep.Block)
        {
            BattleLoaderTemp.Instance.m_HUDHeads.DisplayBlockButton(false);
        }
           
        if(CurrentStep < ETutorialStep.SpiritAnimal)
        {
            BattleLoaderTemp.Instance.m_HUDHeads.DisplayPowerButton(false);
        }
    }

    public void StartTutorial()
    {
        if (GetStepScreenAutoDisplay())
        {
            StartCoroutine(ShowTutorialScreen());
        }
        StartVerifyingEnemyHealth();
    }
    
    public void NextStep()
    {
        m_FailCounter = 0;
        StartCoroutine(GoToNextStep());
    }

    public void DisplayNumber(int aNumber)
    {
        if(m_TutoScreen != null)
            ((TutoMenu)m_TutoScreen.GetComponent<TutoMenu>()).UpdateNumber(aNumber);
    }

    IEnumerator GoToNextStep()
    {
        // GoingToNextStep is true only while the step's delay is being waited out. The step itself
        // changes after the flag turns false.
        m_GoingToNextStep = true;
        
        if (Function_Util.GetAttribute<TutorialStepAttribute>(m_CurrentStep).mDelay > 0)
        {
            yield return new WaitForSeconds(Function_Util.GetAttribute<TutorialStepAttribute> (m_CurrentStep).mDelay);
        }
        m_GoingToNextStep = false;

        if(OnStepCompleted != null)
        {
            OnStepCompleted(CurrentStep);
        }

        // Steps advance by enum value plus one, so the order in which the enum is declared is the
        // tutorial's order.
        int currentStep = CurrentStepNumber() + 1;

        m_CurrentStep   = (ETutorialStep)currentStep; 
        if (IsRequiredAnalytic())
        {
            Analytics.Flurry.Instance.LogReachTutorial(CurrentStep);
        }

        //Prevent the HUD from activating the icon when closing the tutorial window.
        BattleLoaderTemp.Instance.m_HUDHeads.PreventNextBlockButtonUpdate(true);
        
        // The window stays up only when the fight is unchanged and the new step has a visual page
        // set to auto-display. Otherwise it is hidden, for example when the new step starts
        // another fight.
        if (m_CurrentFight == GetCurrentFight () && CurrentStepVisualNumber() != -1 && GetStepScreenAutoDisplay())
        {
            yield return StartCoroutine(ShowTutorialScreen());
        }
        else
        {
            yield return ScreenManager.Instance.HideScreen(EScreenMap.Value[EScreen.TutorialBattleWindow].m_Screen);
        }
        
        BattleLoaderTemp.Instance.m_HUDHeads.PreventNextBlockButtonUpdate(false);
        
        // The health watch is re-armed here only within the same fight. m_CurrentFight is updated
        // afterwards, so this comparison still sees the previous fight.
        if (m_CurrentFight == GetCurrentFight ())
        {
            StartVerifyingEnemyHealth();
        }

        m_CurrentFight = GetCurrentFight();
        VerifyStepSpecialActions();
        yield return null;
    }

    IEnumerator ShowTutorialScreen()
    {
        Coroutine <UIScreen> cor = null;
        System.Action action = OnTutorialClosed;

        // BuySkill always opens the popup. Other steps open the battle window once and afterwards
        // only turn its page, because the opened screen is cached in m_TutoScreen.
        if (CurrentStep == ETutorialStep.BuySkill)
        {
            cor = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[EScreen.TutorialPopup].m_Screen, action);
        }
        else if(m_TutoScreen == null && CurrentStepVisualNumber() != -1 )
        {
            cor = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[EScreen.TutorialBattleWindow].m_Screen, action);
        }
        else if(m_TutoScreen != null )
        {
            ((TutoMenu)m_TutoScreen.GetComponent<TutoMenu>()).UpdatePage();
        }

        if(cor != null)
        {
            // Waits for the screen to finish opening before caching it. Until then m_TutoScreen
            // stays null.
            yield return cor.coroutine;
            m_TutoScreen = cor.Value;
        }


    }

   void VerifyStepSpecialActions()
   {
        if(CurrentStep == ETutorialStep.SpiritAnimal)
        {
            BattleLoaderTemp.Instance.CurrentToa.GetComponent<UnityHandler>().ForceSummonReady();
        }
        
        if(CurrentStep == ETutorialStep.UnityForm)
        {
            BattleLoaderTemp.Instance.CurrentToa.GetComponent<UnityHandler>().ForceUnityReady();
        }
       
        if(CurrentStep == ETutorialStep.FreeSpirit)
        {
            BattleLoaderTemp.Instance.CurrentToa.GetComponent<UnityHandler>().ForceUnityReady();
        }
        
        // Feedback highlights are switched on at Block, SpiritAnimal and UnityForm. They are
        // switched off again when the step number reaches 4, 7 or 13.
        if (CurrentStep == ETutorialStep.Block)
        {
            BattleLoaderTemp.Instance.m_HUDHeads.DisplayBlockButton(true);
            BattleLoaderTemp.Instance.m_HUDHeads.DisplayBlockFeedback(true);
        }
        else if(CurrentStepNumber() == 4)
        {
            BattleLoaderTemp.Instance.m_HUDHeads.DisplayBlockFeedback(false);
        }
        
        if (CurrentStep == ETutorialStep.SpiritAnimal || CurrentStep == ETutorialStep.UnityForm)
        {
            BattleLoaderTemp.Instance.m_HUDHeads.DisplayPowerButton(true);
            BattleLoaderTemp.Instance.m_HUDHeads.DisplayPowerFeedback(true);
        }
        else if(CurrentStepNumber() == 7 || CurrentStepNumber() == 13)
        {
            BattleLoaderTemp.Instance.m_HUDHeads.DisplayPowerFeedback(false);
        }
        
        if(CurrentStep == ETutorialStep.WeakAttack)
        {
            ((TutoMenu)m_TutoScreen.GetComponent<TutoMenu>()).UpdateNumber(0);
        }
    }

    public void StepFailed()
   {
        m_FailCounter++;
        
        // Example: with the limit of 5, the fifth failed attempt on one step moves on as if the
        // step had been passed.
        if(m_FailCounter >= m_MaxFailByStep)
        {
            NextStep();
        }
   }
    
    void OnTutorialClosed()
    {
    }

    void StartVerifyingEnemyHealth()
    {
        // An attribute cap of -1 or lower leaves the enemy's health unwatched for this step.
        if (Function_Util.GetAttribute<TutorialStepAttribute> (m_CurrentStep).mHealthCap > -1)
        {
            m_HealthCap = Function_Util.GetAttribute<TutorialStepAttribute> (m_CurrentStep).mHealthCap;
            // Dropped first, so a watch left by a step skipped before its cap is not doubled.
            BattleLoaderTemp.Instance.CurrentEnemy.GetComponent<HealthHandler>().OnHealthUpdate -= CheckEnemyHealth;
            BattleLoaderTemp.Instance.CurrentEnemy.GetComponent<HealthHandler>().OnHealthUpdate += CheckEnemyHealth;
        }
    }

    void CheckEnemyHealth(float aHealth, bool aIsBackInstant)
    {
        // Health is compared as a float against the integer cap. The handler removes itself before
        // advancing, so each armed watch triggers only one step.
        if (aHealth <= m_HealthCap)
        {
            BattleLoaderTemp.Instance.CurrentEnemy.GetComponent<HealthHandler>().OnHealthUpdate -= CheckEnemyHealth;
            NextStep();
        }
    }
}
