/*
 * Runs an upgrade screen where crystals are spent on three upgrade categories, each shown as a row
 * of level buttons. Each category's level is derived from the crystals recorded as spent on it.
 * Each refresh rates every button as bought, available or locked from that level and the unspent
 * crystals, then passes the result to the category rows. Choosing a button moves the selector and
 * fills the preview, whose buy callback records the spend and refreshes. A reset mode previews a
 * level-0 layout, blocks selection and can refund every category when exited.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using BelmeZa;

public class UpgradeMenu_UpgradeLogic : MonoBehaviour
{
	/// <summary>
	/// Indexed by (int)EUpgrade and by 0, 1 and 2 for attack, defend and spirit animal costs, so
	/// the order must follow the enum and hold at least three rows.
	/// </summary>
	public List<UpgradeCategory> m_CategorieGO;
	public GameObject m_SelectorGO;
	private GameObject m_LastSelectorPosition;

	public UpgradeSelectionPreview m_PreviewGO;
	public Text m_UnspentCrystalAmountText;
	public UpgradeResetOption m_ResetOption;
	public ButtonIgloo m_CloseButton;
    public Canvas m_Canvas;    

    public RData m_TutorialFeedbackData;
    public GameObject m_BuyButton;
    private GameObject m_BuyButtonTutorialFeedback;
    private GameObject m_BackButtonTutorialFeedback;
		
    public UpgradeStatsValues m_UpgradeStatsValues;

	/// <summary>
	/// Set by EnterResetMenu and cleared by ExitResetMenu; while true, UpdateSelection does
	/// nothing, and both OnDisable and the back button cancel the reset.
	/// </summary>
	private bool m_IsOnResetMenu = false;
    /// <summary>
    /// These two hold the last selection so the help screen can open on the matching page.
    /// </summary>
    private EUpgrade m_CurrentUpgradeType = EUpgrade.ATTACK;
    private int m_CurrentUpgradeLevel;

    void	Start()
	{
		// Subscribed once for the object's lifetime; OnDestroy removes both handlers, guarded by
		// IsInstantiated.
		SkillManager.Instance.OnSpentCrystalValuesChanged += onCrystalValuesChanged;
		CurrencyManager.Instance.OnUnspentCrystalValueChanged += onCrystalValuesChanged;
		// Costs are only pushed to the rows here, once per object.
		updateCosts();

    }

    void	OnDestroy()
	{
		if (SkillManager.IsInstantiated == true)
			SkillManager.Instance.OnSpentCrystalValuesChanged -= onCrystalValuesChanged;
		if (CurrencyManager.IsInstantiated == true)
			CurrencyManager.Instance.OnUnspentCrystalValueChanged -= onCrystalValuesChanged;
	}

	void	OnEnable()
    {
        // Added on every enable and removed in OnDisable, so the handler is never attached twice.
        InputManager.Instance.OnBackButtonPressed += OnBackButtonPressed;

        // The two hint objects are created from the tutorial prefab on the first enable only,
        // parented under the buy and close buttons and hidden until SetTutorialVisual turns them
        // on.
        if (m_BuyButtonTutorialFeedback == null)
        {
            m_BuyButtonTutorialFeedback = Instantiate(m_TutorialFeedbackData.target) as GameObject;
            m_BuyButtonTutorialFeedback.ChangeParent(m_BuyButton, false);
            m_BuyButtonTutorialFeedback.SetActive(false);
        }
        if (m_BackButtonTutorialFeedback == null)
        {
            m_BackButtonTutorialFeedback = Instantiate(m_TutorialFeedbackData.target) as GameObject;
            m_BackButtonTutorialFeedback.ChangeParent(m_CloseButton.gameObject, false);
            m_BackButtonTutorialFeedback.SetActive(false);
        }

        // Must run after the hint objects exist, because SetTutorialVisual calls SetActive on
        // both.
        RefreshUpgradeScreenMenu();
        doInitialPreview(calculatePlayerLevelForCategory(EUpgrade.ATTACK));
		m_ResetOption.Register_UpgradeLogic(this);

        // Clears purchase animations left over from an earlier visit.
        for (int i = m_CategorieGO.Count - 1; i >= 0; --i)
        {
            m_CategorieGO[i].StopAllAnimation();
        }
	}

	void	OnDisable()
    {
        if (m_IsOnResetMenu == true)
        {
            m_ResetOption.CancelReset();
        }

        // Leaving the screen after the tutorial purchase moves the tutorial on.
        if (TutorialManager.Instance.CurrentStep == ETutorialStep.BuySkillComplete)
        {
            TutorialManager.Instance.NextStep();
        }
        if (InputManager.IsInstantiated)
        {
            InputManager.Instance.OnBackButtonPressed -= OnBackButtonPressed;
        }
    }

	public void	UpdateExitButton(UpgradeMenuStruct aStruct, UIScreenWithParams aScreen, System.Action aUnattachCallback)
	{
		// Clearing first keeps repeated calls from stacking close handlers; on click the popup
		// animates out, then the unattach callback runs, then the screen is hidden.
		m_CloseButton.onClick.RemoveAllListeners();
        m_CloseButton.onClick.AddListener(	delegate { aScreen.PopupOut( delegate { 	aUnattachCallback();
		                                                                                ScreenManager.Instance.HideScreen(aScreen);
		                                              }); } );
    }

	public void	RefreshUpgradeScreenMenu()
	{
		// Read once so all three rows are rated against the same amount.
		int	playerCrystalAmount = CurrencyManager.Instance.UnspentCrystal;
		updateUnspentCrystalAmount(playerCrystalAmount);
		setStatButtonStates(EUpgrade.ATTACK, calculatePlayerLevelForCategory(EUpgrade.ATTACK), playerCrystalAmount);
		setStatButtonStates(EUpgrade.DEFENSE, calculatePlayerLevelForCategory(EUpgrade.DEFENSE), playerCrystalAmount);
		setStatButtonStates(EUpgrade.SPIRIT_ANIMAL, calculatePlayerLevelForCategory(EUpgrade.SPIRIT_ANIMAL), playerCrystalAmount);

        SetTutorialVisual();
	}

    private void SetTutorialVisual()
    {
        // On the buy-skill tutorial step with no attack level yet, everything is locked except the
        // first attack button and the buy hint is shown; if attack is already bought, the tutorial
        // advances and the back hint appears instead.
        if (TutorialManager.Instance.CurrentStep == ETutorialStep.BuySkill)
        {
            if (calculatePlayerLevelForCategory(EUpgrade.ATTACK) < 1)
            {
                m_CloseButton.interactable = false;
                m_CategorieGO[0].GetComponent<CanvasGroup>().interactable = false;
                m_CategorieGO[0].m_Buttons[0].interactable = true;
                m_CategorieGO[1].GetComponent<CanvasGroup>().interactable = false;
                m_CategorieGO[2].GetComponent<CanvasGroup>().interactable = false;

                m_BuyButtonTutorialFeedback.SetActive(true);
                m_ResetOption.SetResetButtonIsEnable(false);

                TutorialManager.Instance.StartTutorial();
            }
            else
            {
                TutorialManager.Instance.NextStep();
                m_BackButtonTutorialFeedback.SetActive(true);
            }
        }
        else
        {
            m_CloseButton.interactable = true;
            m_CategorieGO[0].GetComponent<CanvasGroup>().interactable = true;
            m_CategorieGO[1].GetComponent<CanvasGroup>().interactable = true;
            m_CategorieGO[2].GetComponent<CanvasGroup>().interactable = true;
            m_BuyButtonTutorialFeedback.SetActive(false);
            // The back hint stays visible only while the tutorial waits at BuySkillComplete.
            m_BackButtonTutorialFeedback.SetActive(TutorialManager.Instance.CurrentStep == ETutorialStep.BuySkillComplete);

            if (TutorialManager.Instance.IsTutorialCompleted == true)
            {
                int allCrystalSpent = SkillManager.Instance.GetAllSpentCrystal();
                // Reset is offered only after the tutorial is finished, only if something was
                // spent, and only if spent plus unspent crystals could pay for an upgrade; with
                // nothing spent it stays disabled.
                bool resetIsEnable = allCrystalSpent > 0 && m_UpgradeStatsValues.IsEnoughForAnUpgrade(allCrystalSpent + CurrencyManager.Instance.UnspentCrystal);
                m_ResetOption.SetResetButtonIsEnable(resetIsEnable);
            }
        }
    }

	/// <summary>
	/// Applies the same rule as setStatButtonStates to attack button 0 only: level 2 gives BOUGHT;
	/// level 0 with 5 unspent and a cost of 3 gives AVAILABLE; anything else stays LOCKED.
	/// </summary>
	private void	doInitialPreview(int aAttackLevel)
	{
		EUpgradeButtonStatus	upgradeButtonStatus = EUpgradeButtonStatus.LOCKED;
		if (aAttackLevel > 0) {
			upgradeButtonStatus = EUpgradeButtonStatus.BOUGHT;
		}
		else if (aAttackLevel == 0 && CurrencyManager.Instance.UnspentCrystal >= m_UpgradeStatsValues.GetCostOfUpgrade(EUpgrade.ATTACK, 0)) {
			upgradeButtonStatus = EUpgradeButtonStatus.AVAILABLE;
		}

		UpdateSelection(0, EUpgrade.ATTACK, upgradeButtonStatus);
	}

	private void	updateUnspentCrystalAmount(int aUnspentAmount)
	{
		m_UnspentCrystalAmountText.text = CurrencyManager.GetCrystalAmountAsString(aUnspentAmount);
	}

	private int		calculatePlayerLevelForCategory(EUpgrade aUpgrade)
	{
		// Levels are not stored here; each call converts the category's spent crystals into a
		// level.
		int	spentCrystalForUpgrade = SkillManager.Instance.GetSpentCrystalForUpgrade(aUpgrade);
		return m_UpgradeStatsValues.CalculatePlayerLevelWithCrystalAmountForUpgrade(spentCrystalForUpgrade, aUpgrade);
	}

	private void	updateCosts()
	{
		m_CategorieGO[0].UpdateCosts(m_UpgradeStatsValues.m_AttackCosts);
		m_CategorieGO[1].UpdateCosts(m_UpgradeStatsValues.m_DefendCosts);
		m_CategorieGO[2].UpdateCosts(m_UpgradeStatsValues.m_SpiritAnimalCosts);
	}

	private void	setStatButtonStates(EUpgrade aUpgrade, int aCurrentLevel, int aPlayerCrystalAmount)
	{
		// Only the button at the current level can be AVAILABLE. Example: level 2, five buttons,
		// 10 crystals, level-2 cost 8 gives BOUGHT, BOUGHT, AVAILABLE, LOCKED, LOCKED; with a cost
		// of 12 the third becomes LOCKED.
		UpgradeCategory	category = m_CategorieGO[(int)aUpgrade];
		List<EUpgradeButtonStatus> buttonCheckForSpecifiedSkill = new List<EUpgradeButtonStatus>(category.m_LevelButtons.Count);
		for (int i = 0; i < category.m_LevelButtons.Count; i++)
		{
			if (aCurrentLevel > i)
			{
				buttonCheckForSpecifiedSkill.Add(EUpgradeButtonStatus.BOUGHT);
			}
			else if(aCurrentLevel == i && aPlayerCrystalAmount >= m_UpgradeStatsValues.GetCostOfUpgrade(aUpgrade, i))
			{
				buttonCheckForSpecifiedSkill.Add(EUpgradeButtonStatus.AVAILABLE);
			}
			else
			{
				buttonCheckForSpecifiedSkill.Add(EUpgradeButtonStatus.LOCKED);
			}
		}

		category.UpdateButtons(buttonCheckForSpecifiedSkill, aUpgrade, this);
	}

	public void	UpdateSelection(int aWantedButtonIndex, EUpgrade aUpgrade, EUpgradeButtonStatus aUpgradeButtonStatus)
	{
		// Selection is frozen in reset mode, where the selector is also hidden.
		if (m_IsOnResetMenu == true)
			return;
        
        m_CurrentUpgradeType = aUpgrade;
        m_CurrentUpgradeLevel = aWantedButtonIndex;

		updateSelector(aWantedButtonIndex, aUpgrade);
		updatePreview(aWantedButtonIndex, aUpgrade, aUpgradeButtonStatus);
	}

	private void	updateSelector(int aWantedButtonIndex, EUpgrade aUpgrade)
	{
		// aWantedButtonIndex must be a valid index into the category's level buttons.
		Transform	buttonTransform = m_CategorieGO[(int)aUpgrade].m_LevelButtons[aWantedButtonIndex].transform;
		m_SelectorGO.transform.position = buttonTransform.position;
	}

	private void	updatePreview(int aWantedButtonIndex, EUpgrade aUpgrade, EUpgradeButtonStatus aUpgradeButtonStatus)
	{
        string shortName = m_UpgradeStatsValues.GetShortNameOfUpgrade(aUpgrade, aWantedButtonIndex);
		int cost = m_UpgradeStatsValues.GetCostOfUpgrade(aUpgrade, aWantedButtonIndex);
		string skillIconName = m_UpgradeStatsValues.GetSkillIconName(aUpgrade, aWantedButtonIndex);
		// The buy delegate captures upgrade, index and cost now, so a later purchase uses the cost
		// shown in this preview.
		m_PreviewGO.SetCorrectPreview(aUpgradeButtonStatus, aUpgrade, shortName, cost, aWantedButtonIndex, skillIconName, 
									  delegate { callback_Buy(aUpgrade, aWantedButtonIndex, cost); });
	}

	private void	callback_Buy(EUpgrade aUpgrade, int aButtonIndex, int aCost)
	{
        AudioManager.Instance.PlaySound(ESounds.SkillBar_Progress_SFX.ToString(), 1f, 0f, 0f);

        // Advancing the tutorial before the refresh lets SetTutorialVisual see the new step and
        // unlock the screen.
        if (TutorialManager.Instance.CurrentStep == ETutorialStep.BuySkill)
        {
            TutorialManager.Instance.NextStep();
        }
        // The cost is added to the category's spent total before it is taken from the unspent
        // crystals, which raises the derived level by one.
        int currentSpentAmount = SkillManager.Instance.GetSpentCrystalForUpgrade(aUpgrade);
		SkillManager.Instance.SetSpentCrystalForUpgrade(aUpgrade, currentSpentAmount + aCost);
		CurrencyManager.Instance.UnspentCrystal -= aCost;

        if (SkillManager.Instance.GetLevelSum() == SkillManager.Instance.GetLevelSumMax())
        {
            CurrencyManager.Instance.UnspentCrystal = CurrencyManager.Instance.UnspentCrystal;
        }
        RefreshUpgradeScreenMenu();
		// RefreshUpgradeScreenMenu leaves the preview untouched, so it is redrawn here as bought.
		updatePreview(aButtonIndex, aUpgrade, EUpgradeButtonStatus.BOUGHT);

        m_CategorieGO[(int)aUpgrade].PlayAnimation(aButtonIndex);
	}

	public void	OnHelpButtonPressed()
	{
		HelpMenu.HelpMenuInitInfo mainMenuButtonInfo = new HelpMenu.HelpMenuInitInfo();
        // The help page is chosen from the last selected category and level.
        mainMenuButtonInfo.mCurrentPage = m_UpgradeStatsValues.GetUpgradeOrder(m_CurrentUpgradeType, m_CurrentUpgradeLevel);
		mainMenuButtonInfo.mHelpType = HelpMenu.EHelpType.EHELP_SKILLS;
		ScreenManager.Instance.ShowScreen(EScreenMap.Value[EScreen.BFSelector_Help].m_Screen, mainMenuButtonInfo, EScreenMap.Value[EScreen.BFSelector_Help].m_Layer);
	}

	public void	EnterResetMenu()
	{
		m_SelectorGO.SetActive(false);
        // The preview shows the refundable total, added to a new PlayerStats amount. The current
        // unspent crystals are then added to it.
        PlayerStats	resetMenuPlayerStats = ScriptableObject.CreateInstance<PlayerStats>();
        // Nothing in the managers changes here; this only builds the display amounts. Example: 12
        // spent and 3 unspent show 12 in the preview and 15 in the counter.
        resetMenuPlayerStats.m_UnspentCrystalAmount += SkillManager.Instance.GetAllSpentCrystal();
		m_PreviewGO.SetResetPreview(resetMenuPlayerStats.m_UnspentCrystalAmount);
        resetMenuPlayerStats.m_UnspentCrystalAmount += CurrencyManager.Instance.UnspentCrystal;
		updateUnspentCrystalAmount(resetMenuPlayerStats.m_UnspentCrystalAmount);
		// All categories are shown at level 0 with the crystals the player would hold after the
		// reset: the refund plus the current unspent crystals.
		setStatButtonStates(EUpgrade.ATTACK, 0, resetMenuPlayerStats.m_UnspentCrystalAmount);
		setStatButtonStates(EUpgrade.DEFENSE, 0, resetMenuPlayerStats.m_UnspentCrystalAmount);
		setStatButtonStates(EUpgrade.SPIRIT_ANIMAL, 0, resetMenuPlayerStats.m_UnspentCrystalAmount);

        // Animations are stopped so none play over the level-0 layout.
        for (int i = m_CategorieGO.Count - 1; i >= 0; --i)
        {
            m_CategorieGO[i].StopAllAnimation();
        }

        // Set last, after the preview and rows are redrawn.
        m_IsOnResetMenu = true;
	}

	/// <summary>
	/// Turns reset mode off and shows the selector again. With aDoesReset false only the screen is
	/// redrawn from the real values; with true every category's crystals are refunded first.
	/// </summary>
	public void	ExitResetMenu(bool aDoesReset)
	{
		m_SelectorGO.SetActive(true);
		m_IsOnResetMenu = false;
		if (aDoesReset == true)
		{
			SkillManager	skillManager = SkillManager.Instance;
			CurrencyManager	currencyManager = CurrencyManager.Instance;

			EUpgrade	currentUpgradeCategory = EUpgrade.SPIRIT_ANIMAL;
			// Walks the enum from SPIRIT_ANIMAL down to the value 0, zeroing each category and
			// adding its spend back. Example: attack 3, defense 5, spirit 0 with 2 unspent ends
			// with 10 unspent and every level at 0.
			while (currentUpgradeCategory >= 0)
			{
				int	spentAmountInCategory = skillManager.GetSpentCrystalForUpgrade(currentUpgradeCategory);
				skillManager.SetSpentCrystalForUpgrade(currentUpgradeCategory, 0);
				currencyManager.UnspentCrystal += spentAmountInCategory;

				--currentUpgradeCategory;
			}
		}
		// Redraws from the managers and puts the preview back on attack button 0.
		RefreshUpgradeScreenMenu();
		doInitialPreview(calculatePlayerLevelForCategory(EUpgrade.ATTACK));
	}

	private void	onCrystalValuesChanged()
	{
		// Either manager's crystal event triggers a full redraw.
		RefreshUpgradeScreenMenu();
	}

	private void OnBackButtonPressed()
	{
        // Back cancels a pending reset, otherwise closes the screen unless the tutorial is at the
        // buy-skill step; the navigation sound plays in every case.
        if (m_IsOnResetMenu == true)
        {
            m_ResetOption.CancelReset();
        }
        else if (TutorialManager.Instance.CurrentStep != ETutorialStep.BuySkill)
        {
            m_CloseButton.onClick.Invoke();
        }

        AudioManager.Instance.PlaySound(ESounds.ButtonNavigation_SFX.ToString(), 1f, 0f, 0f);
    }
}
