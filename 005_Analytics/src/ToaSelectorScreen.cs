using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BelmeZa;

/// <summary>
/// class for toa selector
/// </summary>
public class ToaSelectorScreen : UIScreenWithParams 
{
	public List<ToaButton> m_ListToaButton;
	public Text m_ToaCounter;
	public GameObject m_ContinueButton;
	
	private static int MAX_TOA = 3;
	private List<ETOA> mListSelectedToa;
	private int mToaSelectedCounter;

	private void Start()
	{
        //LogFlow
        Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogFlowEvent(EScreen.ToaSelector);

		//add back the onBackButtonPressed Message
        MonoSingleton<InputManager>.Instance.OnBackButtonPressed += OnBackButtonPressed;
		
		//add listener for button click
		foreach (ToaButton tButton in m_ListToaButton)
		{
			tButton.OnToaClick += OnToaButtonClicked;
		}
		
		//init index for list
		mListSelectedToa = new List<ETOA>();
		// Three None slots hold the picks by position; a slot's index plus one is the number shown
		// on its button.
		for (int i = 0; i < MAX_TOA; i++)
		{
			mListSelectedToa.Add(ETOA.None);
		}
		
		//display eventual initial value
		UpdateScreenInfo();
		
		//init screen
		List<ETOA> listToa = MonoSingleton<ProgressionManager>.Instance.GetBattlefieldToas();
		// Restored picks go through SelectToa without the limit check, so a saved list longer than
		// three would make IndexOf return -1 and throw.
		if (listToa.Count > 0)
		{
			foreach (ETOA tToa in listToa)
			{
				//get good button
				ETOA toa = tToa;
				// Find returns null when no button carries a saved toa, and SelectToa would then
				// fail on aButton.toa; saved toas must each match a button.
				ToaButton button = m_ListToaButton.Find(x => x.toa == toa);
				
				//select toa = virtual click
				SelectToa(button);
			}
		}
	}

	public override object GenerateInitInfos(string aStr)
	{
		// Both reset and quit only hide this screen, with no confirmation asked.
		PauseMenuStruct tInitInfos = new PauseMenuStruct();
		tInitInfos.m_NeedConfirm = false;
		tInitInfos.m_CallbackReset = HideThisScreen;  
		tInitInfos.m_CallbackQuit = HideThisScreen;
		return tInitInfos;
	}

	public void HideThisScreen()
	{
		ScreenManager.Instance.HideScreen(this);
	}

    protected override void OnDestroy()
    {
        foreach (ToaButton tButton in m_ListToaButton)
        {
            tButton.OnToaClick -= OnToaButtonClicked;
        }
        
        //remove the onBackButtonPressed Message
		MonoSingleton<InputManager>.Instance.OnBackButtonPressed -= OnBackButtonPressed;
		base.OnDestroy();
    }
    
    /// <summary>
    /// Called when the user request to back
    /// </summary>
    private void OnBackButtonPressed()
    {
    	UIButtonSound btnSound = GetComponentInChildren<UIButtonSound>();
		if (btnSound != null)
			btnSound.PlaySound();
			
		ScreenShowerWithCallback screenShower = GetComponentInChildren<ScreenShowerWithCallback>();
		if (screenShower != null)
			screenShower.ShowScreen();
    }
    
    private void OnToaButtonClicked(ToaButton aButton)
    {
    	//first check if this button isn't already selected
    	if(!mListSelectedToa.Contains(aButton.toa))
    	{
    		//time to test if we can select..
    		if(mToaSelectedCounter < MAX_TOA)
    		{
    			//ok so select this toa
    			SelectToa(aButton);
    			MonoSingleton<AudioManager>.Instance.PlaySound(ESounds.ButtonNavigation_SFX.ToString());
    		}
    		else
    		{
    			//return audio message to say you can't
    			MonoSingleton<AudioManager>.Instance.PlaySound(ESounds.ButtonNegation_SFX.ToString());
    		}
    	}
    	else if (mToaSelectedCounter > 0)
    	{
    		//first unselect this toa
    		UnselectToa(aButton);
    		MonoSingleton<AudioManager>.Instance.PlaySound(ESounds.ButtonNavigation_SFX.ToString()); 		
    	}
    }

	/// <summary>
	/// Select a toa button
	/// </summary>
	/// <param name="aButton">A button.</param>
	private void SelectToa(ToaButton aButton)
	{
		mToaSelectedCounter++;
		
		int indexToSelect = mListSelectedToa.IndexOf(ETOA.None);
		// Picks fill the lowest free slot, so after unselecting slot 2 of three, the next pick
		// takes number 2 again rather than 4.
		mListSelectedToa[indexToSelect] = aButton.toa;
		
		aButton.SetButtonActive(true);
		aButton.SetToaNumber(indexToSelect + 1);
		
		UpdateScreenInfo();
	}
	
	/// <summary>
	/// Unselect a toa button
	/// </summary>
	/// <param name="aButton">A button.</param>
	private void UnselectToa(ToaButton aButton)
	{
		// Counter and slot list must change together; the counter drives the "n/3" text and the
		// continue button.
		mToaSelectedCounter--;
		
		int indexToUnselect = mListSelectedToa.IndexOf(aButton.toa);
		mListSelectedToa[indexToUnselect] = ETOA.None; //reset value
		
		aButton.SetButtonActive(false);
		aButton.SetToaNumber(0);
		
		UpdateScreenInfo();
	}
	
	private void UpdateScreenInfo()
	{
		// The text uses a literal 3 while the continue check uses MAX_TOA; changing one alone
		// makes them disagree.
		m_ToaCounter.text = mToaSelectedCounter + "/3";
		
		if(mToaSelectedCounter == MAX_TOA)
		{
			m_ContinueButton.SetActive(true);
		}
		else
		{
			m_ContinueButton.SetActive(false);
		}	
	}

	/// <summary>
	/// Sends the slot list itself, still in slot order, which is full whenever the continue button
	/// is shown.
	/// </summary>
	public void ConfirmToa()
	{
		//set toas for the fight
		MonoSingleton<ProgressionManager>.Instance.SetFightToa(mListSelectedToa);

        //LogFlow;
        Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogToaChoosed(mListSelectedToa);
	}

}
