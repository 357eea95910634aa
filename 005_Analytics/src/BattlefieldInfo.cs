/*
 * Shows a popup for one selected battlefield and lets the player start it. Start reads the
 * BattlefieldInfoStruct passed in as InitInfo and points the scene changer at the progression
 * manager's fight selector scene. It then fills in the localized title and the three objective
 * rows from the battlefield's star states, and subscribes to the back button; OnDestroy removes
 * that subscription. ExecWithString starts the battlefield through the progression manager and
 * then runs the struct's quit callback, while LevelStart logs the level start and changes scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using BelmeZa;

public class BattlefieldInfo : UIScreenWithParams
{
    public BattlefieldInfoStruct m_ChoiceStruct;

    public Text m_Title;

    public SceneChangerAndScreenShower m_FightSelectorSceneChanger;
    
    public List<GameObject> m_CompletedObjectiveStars;
    public List<GameObject> m_UncompletedObjectiveStars;

    public List<GameObject> m_RewardPanels;
    public List<Text> m_RewardAmounts;

    public Text m_TextObjectiveThree;
    public string m_TutorialObjectiveThreeString;

    private void Start()
    {
        Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogFlowEvent(EScreen.BattlefieldInfo);

        // InitInfo must be a BattlefieldInfoStruct; any other type makes the cast null, and the
        // first use of m_ChoiceStruct below throws.
        m_ChoiceStruct = InitInfo as BattlefieldInfoStruct;

        m_FightSelectorSceneChanger.m_Scene = MonoSingleton<ProgressionManager>.Instance.FightSelectorScene;

        // Battlefields 1 and 2 replace the third objective text with the translation of
        // m_TutorialObjectiveThreeString; other ids keep the text set in the scene.
        if (m_ChoiceStruct.m_SelectedBattlefieldId == 1 || m_ChoiceStruct.m_SelectedBattlefieldId == 2)
            m_TextObjectiveThree.text = I2.Loc.LocalizationManager.GetTermTranslation(m_TutorialObjectiveThreeString, false);
    
        showGoodTitle();
        showGoodObjectivesGO(MonoSingleton<ProgressionManager>.Instance.GetBattlefieldStars(m_ChoiceStruct.m_SelectedBattlefieldId));
    
        MonoSingleton<InputManager>.Instance.OnBackButtonPressed += OnBackButtonPressed;
    }

    protected override void OnDestroy() {
        MonoSingleton<InputManager>.Instance.OnBackButtonPressed -= OnBackButtonPressed;
        base.OnDestroy();
    }

    public override void ExecWithString(string aTag)
    {
        MonoSingleton<ProgressionManager>.Instance.StartBattlefield(m_ChoiceStruct.m_SelectedBattlefieldId);
        m_ChoiceStruct.m_CallbackOnQuit();
    }

    private void showGoodTitle()
    {
        // The id is padded to two digits, so battlefield 3 looks up the term ending in "_03" and
        // battlefield 12 the one ending in "_12".
        m_Title.text = I2.Loc.LocalizationManager.GetTermTranslation("UI_Popup_BattlefieldInfo/Battlefield_Title_" + m_ChoiceStruct.m_SelectedBattlefieldId.ToString("00"), false);
    }

    /// <summary>
    /// Each of the three objective rows shows the completed star when its flag is true. Otherwise
    /// it shows the empty star and its reward panel, so rewards appear only for objectives not yet
    /// earned; the amount text is set either way. All four lists, the status list and the rewards
    /// list need at least three entries.
    /// </summary>
    private void showGoodObjectivesGO(List<bool> aObjectiveStatus)
    {
        List<int> rewards = MonoSingleton<ProgressionManager>.Instance.GetBattlefieldRewards(m_ChoiceStruct.m_SelectedBattlefieldId);
        for (int i = 0; i < 3; ++i)
        {
            m_CompletedObjectiveStars[i].SetActive(aObjectiveStatus[i]);
            m_UncompletedObjectiveStars[i].SetActive(!aObjectiveStatus[i]);
            m_RewardPanels[i].SetActive(!aObjectiveStatus[i]);
            m_RewardAmounts[i].text = rewards[i].ToString();
        }
    }

    public void LevelStart()
    {
        Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogStartLevel(m_ChoiceStruct.m_SelectedBattlefieldId);
        // Until the tutorial is completed, the scene change lands on the fight selector screen
        // instead of the screen configured on the changer.
        if (!MonoSingleton<TutorialManager>.Instance.IsTutorialCompleted)
        {
            m_FightSelectorSceneChanger.m_Screen = EScreen.FightSelector;
        }
        m_FightSelectorSceneChanger.ChangeSceneAndShowScreen();
    }

    private void OnBackButtonPressed() {
        // Back closes the popup through the first ScreenHider found among its children and plays
        // the first UIButtonSound, skipping either one that is absent.
        ScreenHider screenHider = GetComponentInChildren<ScreenHider>();

        if (screenHider != null)
            screenHider.HideScreen();

        UIButtonSound btnSound = GetComponentInChildren<UIButtonSound>();

        if (btnSound != null)
            btnSound.PlaySound();
    }
}
