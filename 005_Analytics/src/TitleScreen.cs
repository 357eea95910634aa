/*
 * Title screen that reveals the play button only after initial loading ends. If Starter has
 * already finished, it shows the button at once. Otherwise it waits for Starter's loading-complete
 * event. Analytics logging and the back-button hook run only when the button is shown. It also
 * supplies the comic strip data for the screen that opens from it.
 */
using UnityEngine;
using System.Collections.Generic;
using BelmeZa;

public class TitleScreen : UIScreenWithParams
{
	const string INITIAL_COMIC_STRIPS = "InitialComicStrips";
	public List<EComicStrip> m_InitialComicStrips;

	public GameObject m_PlayButton;
	public Animator m_ShowButtonAnimator;

	void Start ()
	{
        // Checking IsInstantiated first stops the Instance access from being reached when no
        // Starter exists.
        if( MonoSingleton<Starter>.IsInstantiated && MonoSingleton<Starter>.Instance.IsLoadingComplete )
        {
            DisplayPlayButton();
        }
        else
        {
            Starter.OnInitialLoadingComplete += DisplayPlayButton;
        }
	}

	void ManualStart()
	{
		Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogFlowEvent (EScreen.TitleScreen);

		MonoSingleton<InputManager>.Instance.OnBackButtonPressed += OnBackButtonPressed;	
	}

    protected override void OnDestroy()
    {
        // Starter.OnInitialLoadingComplete is static, so this handler must be removed here or the
        // event would keep calling a destroyed screen.
        Starter.OnInitialLoadingComplete -= DisplayPlayButton;
		if (MonoSingleton<InputManager>.IsInstantiated)
		{
			MonoSingleton<InputManager>.Instance.OnBackButtonPressed -= OnBackButtonPressed;
		}
		base.OnDestroy ();
    }

	public override object GenerateInitInfos (string aStr)
	{
		ComicStripStruct aStruct = new ComicStripStruct();

		// Only the "InitialComicStrips" tag fills the strip list. Any other tag returns a struct
		// with the list unset, but its index is still 0.
		if (aStr == INITIAL_COMIC_STRIPS)
		{
			aStruct.m_ComicStripToShow = m_InitialComicStrips;
		}

		aStruct.m_IndexToShow = 0;
		
		return aStruct;
	}

	void DisplayPlayButton()
	{
		ManualStart ();

		m_ShowButtonAnimator.SetBool("In",true);
	}

	/// <summary>
	/// On the title screen, the back button quits the application.
	/// </summary>
	void OnBackButtonPressed()
	{
		Application.Quit();
	}
}
