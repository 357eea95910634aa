/*
 * A quit confirmation screen that reads its callbacks from the screen's InitInfo and routes the
 * "yes" and "no" tags to them. Start subscribes to the input manager's back-button event and
 * OnDestroy unsubscribes, so the handler does not outlive the screen. A back press hides the
 * screen, plays a button sound and runs a tagged callback, using whichever of those child
 * components exist.
 */
using UnityEngine;

using BelmeZa;

public class QuitConfirmMenu : UIScreenWithParams
{
	public QuitConfirmMenuStruct m_ChoiceStruct;

	void Start()
	{
		InputManager.Instance.OnBackButtonPressed += OnBackButtonPressed;
		// Stays null if InitInfo is not a QuitConfirmMenuStruct, and confirm and cancel then do
		// nothing.
		m_ChoiceStruct = InitInfo as QuitConfirmMenuStruct;
	}

	protected override void OnDestroy()
	{
		InputManager.Instance.OnBackButtonPressed -= OnBackButtonPressed;
		base.OnDestroy();
	}

	public override void ExecWithString(string aTag)
	{
		if(aTag == "yes")
		{
			confirm();
		}
		else if(aTag == "no")
		{
			cancel();
		}
	}

	void confirm()
	{
		if(m_ChoiceStruct != null && m_ChoiceStruct.m_CallbackOnConfirm != null)
		{
			m_ChoiceStruct.m_CallbackOnConfirm();
		}
	}

	void cancel()
	{
        if (m_ChoiceStruct != null && m_ChoiceStruct.m_CallbackOnCancel != null)
        {
            m_ChoiceStruct.m_CallbackOnCancel();
        }
    }

	void OnBackButtonPressed()
	{
        // Hide Screen
        ScreenHider lHider = gameObject.GetComponentInChildren<ScreenHider>();
        if (lHider != null)
            lHider.HideScreen();

        // Play Button Sound
        UIButtonSound lButtonSound = gameObject.GetComponentInChildren<UIButtonSound>();
        if (lButtonSound != null)
            lButtonSound.PlaySound();

        // callback on Quit
        ScreenCallbackExecuter lCallbackExecuter = gameObject.GetComponentInChildren<ScreenCallbackExecuter>();
        if(lCallbackExecuter != null)
            lCallbackExecuter.ExecuteCallbackWithTag();
    }
}
