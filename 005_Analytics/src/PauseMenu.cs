/*
 * Runs the pause screen shown during a fight. On start it logs a flow event, listens for the back
 * button, pauses combat sound effects and wires the reset and retreat buttons. Each button either
 * calls restartFight or quitToBattlefieldSelector directly, or first opens the confirm screen with
 * a struct that carries the matching callback. Both actions log analytics and move to another
 * scene and screen, then hide this menu and run the caller's callbacks from the passed
 * PauseMenuStruct. OnDestroy undoes the sound pause and the back-button subscription made in
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;
using BelmeZa;
public class PauseMenu: UIScreenWithParams
{
	/// <summary>
	/// Keys that Manual_GenerateInitInfos compares against to choose a confirm callback.
	/// </summary>
	public static readonly string QUIT_TO_BATTLEFIELD_SELECTOR = "QuitToBattlefieldSelector";
	public static readonly string RESET_BATTLEFIELD = "ResetBattlefield";
	
	// Custom "InitInfos" object for this UI
	public PauseMenuStruct m_ChoiceStruct;
	
	// Confirmation screen handling
	public EScreen m_ConfirmScreen;
	
	// Actions
	public EScreen m_ResetDestination; 
	public EScreen m_QuitDestination;
	public EScene m_QuitDestinationScene;
	
	public ButtonIgloo m_ResetButton;
	public ButtonIgloo m_RetreatButton;

	private void Start()
	{
		Analytics.Flurry.Instance.LogFlowEvent( EScreen.Fight_Pause );

		InputManager.Instance.OnBackButtonPressed += OnBackButtonPressed;
		
		// read the passed param
		m_ChoiceStruct = InitInfo as PauseMenuStruct;
		// Must run after m_ChoiceStruct is read, because the wiring depends on its m_NeedConfirm
		// flag.
		setRequireConfirmation();
		
		// Reset stays non-interactable until a fight has been entered, even though
		// setRequireConfirmation has already attached its listener.
		m_ResetButton.GetComponent<ButtonIgloo>().interactable = ProgressionManager.Instance.HasEnteredInAFight;

		AudioController.PauseCategory(SoundCategory.CombatSFX.ToString(), 0f);
	}
	
	protected override void OnDestroy ()
	{
		AudioController.UnpauseCategory(SoundCategory.CombatSFX.ToString(), 0f);

		InputManager.Instance.OnBackButtonPressed -= OnBackButtonPressed;
		base.OnDestroy ();
	}

	/// <summary>
	/// Any string other than the two keys returns a struct with no confirm callback set.
	/// </summary>
	public object Manual_GenerateInitInfos(string aStr)
	{
		RetreatConfirmMenuStruct returnedStruct = new RetreatConfirmMenuStruct();
		
		if(aStr == PauseMenu.RESET_BATTLEFIELD)
		{
			returnedStruct.m_CallbackOnConfirm = restartFight;
		}
		else if(aStr == PauseMenu.QUIT_TO_BATTLEFIELD_SELECTOR)
		{
			returnedStruct.m_CallbackOnConfirm = quitToBattlefieldSelector;
		}
		
		return returnedStruct;
	}
	
	void setRequireConfirmation()
	{
		// Clearing first means calling this again replaces the handlers instead of stacking them.
		m_ResetButton.onClick.RemoveAllListeners();
		m_RetreatButton.onClick.RemoveAllListeners();
		
		// Buttons act directly only when no fight on this battlefield is won yet and the caller
		// didn't ask for confirmation (a menu shown without its struct asks for none). Otherwise
		// each opens the confirm screen first.
		if(ProgressionManager.Instance.GetCurrentBattlefieldWonFightsAmount() == 0 && (m_ChoiceStruct == null || !m_ChoiceStruct.m_NeedConfirm))
		{
			m_ResetButton.onClick.AddListener(restartFight);
			m_RetreatButton.onClick.AddListener(quitToBattlefieldSelector);
		}
		else
		{
			// Each button gets its own struct, captured by its lambda, so the confirm screen
			// receives the callback for the button that opened it.
			RetreatConfirmMenuStruct tmpResetStruct = new RetreatConfirmMenuStruct();
			tmpResetStruct.m_CallbackOnConfirm = restartFight;
			m_ResetButton.onClick.AddListener(() =>
			{
				ScreenManager.Instance.ShowScreen
				(
					EScreenMap.Value[this.m_ConfirmScreen].m_Screen,
					tmpResetStruct,
					EScreenMap.Value[this.m_ConfirmScreen].m_Layer
				);
			});
			
			RetreatConfirmMenuStruct tmpQuitStruct = new RetreatConfirmMenuStruct();
			tmpQuitStruct.m_CallbackOnConfirm = quitToBattlefieldSelector;
			m_RetreatButton.onClick.AddListener(() =>
			{
				ScreenManager.Instance.ShowScreen
				(
					EScreenMap.Value[this.m_ConfirmScreen].m_Screen,
					tmpQuitStruct,
					EScreenMap.Value[this.m_ConfirmScreen].m_Layer
				);
			});
		}
	}
	
	void restartFight()
	{
		// The id is read before ClearCurrentBattlefield, so StartBattlefield re-enters the same
		// battlefield.
		int currentBattlefield = ProgressionManager.Instance.CurrentBattlefieldId;

		Analytics.Flurry.Instance.LogCompleteFight(currentBattlefield, ProgressionManager.Instance.CurrentFightId, true, true);
					
		// Clear our battlemap, scene is going to be reloaded anyway
		ProgressionManager.Instance.ClearCurrentBattlefield();
		
		// This will restart at fight 0, so current = Battlefield, next=fight 0 :)
		ProgressionManager.Instance.StartBattlefield(currentBattlefield);
		
		// When in tutorial, it takes precedence because it's the only way out
		if(!TutorialManager.Instance.IsTutorialCompleted)
		{
			// This overwrites the inspector value, so any later reset from this instance also goes
			// to FightSelector.
			m_ResetDestination = EScreen.FightSelector;
		}
		
		TransitionManager.Instance.DoTransitionToSceneWithScreen(
			ProgressionManager.Instance.FightSelectorScene,
			m_ResetDestination,
			delegate ()
			{
				// These callbacks run only once the transition completes. The reset-specific
				// callback fires before the shared confirmed callback.
				ScreenManager.Instance.HideScreen(this);
				if(m_ChoiceStruct != null && m_ChoiceStruct.m_CallbackReset != null)
				{
					m_ChoiceStruct.m_CallbackReset();
				}
				if(m_ChoiceStruct != null && m_ChoiceStruct.m_CallbackOnConfirmed != null)
				{			
					m_ChoiceStruct.m_CallbackOnConfirmed();
				}
			});
	}

	void quitToBattlefieldSelector()
	{
		Analytics.Flurry.Instance.LogCompleteLevel(ProgressionManager.Instance.CurrentBattlefieldId, true, true);

		// Unlike restartFight, which always logs the fight, a fight is logged here only for a
		// nonzero fight id; the level completion is logged in every case.
		if(ProgressionManager.Instance.CurrentFightId != 0)
			Analytics.Flurry.Instance.LogCompleteFight(ProgressionManager.Instance.CurrentBattlefieldId, ProgressionManager.Instance.CurrentFightId, true, true);

		if(!TutorialManager.Instance.IsTutorialCompleted)
		{
			// The tutorial is exited before the transition starts, not in its completion callback.
			TutorialManager.Instance.ExitTutorial();
		}
	
		TransitionManager.Instance.DoTransitionToSceneWithScreen(
			m_QuitDestinationScene,
			m_QuitDestination,
			delegate ()
			{
				// Same order as in restartFight: hide, then the quit-specific callback, then the
				// shared confirmed callback.
				ScreenManager.Instance.HideScreen(this);
				if(m_ChoiceStruct != null && m_ChoiceStruct.m_CallbackQuit != null)
				{
					m_ChoiceStruct.m_CallbackQuit();
				}
				if(m_ChoiceStruct != null && m_ChoiceStruct.m_CallbackOnConfirmed != null)
				{			
					m_ChoiceStruct.m_CallbackOnConfirmed();
				}
			});
	}
	
	public void HideThisScreen()
	{
		ScreenManager.Instance.HideScreen(this);
	}
	
	public override void ExecWithString(string aStr)
	{
		// Only the "UI_Button_Default" string has an effect; any other string, or a missing struct
		// or action, is ignored.
		if(aStr == "UI_Button_Default" && m_ChoiceStruct != null && m_ChoiceStruct.m_DefaultAction != null)
		{
			m_ChoiceStruct.m_DefaultAction();
		}
	}

	private void OnBackButtonPressed()
	{
		// The back button triggers the screen's own child components in turn: hiding, click sound,
		// tagged callback. Each one that is not found is skipped.
		var hider = GetComponentInChildren<ScreenHider>();
		if(hider != null)
		{
			hider.HideScreen();
		}
		
		var buttonSound = GetComponentInChildren<UIButtonSound>();
		if(buttonSound != null)
		{
			buttonSound.PlaySound();
		}
		
		var execCallback = GetComponentInChildren<ScreenCallbackExecuter>();
		if(execCallback != null)
		{
			execCallback.ExecuteCallbackWithTag();
		}

		// Unlike the lookups above, this one searches only this object, not its children.
		var option = GetComponent<AudioSettingsController>();
		if(option != null)
		{
			option.SaveSettings();
		}
	}
}
