/*
 * Confirmation popup for retreating. Start logs the screen to analytics, subscribes to the device
 * back button and reads its callbacks from InitInfo. The "yes" and "no" button tags route to the
 * confirm or cancel callback. The back button replays a button press through child components.
 * OnDestroy removes the subscription added in Start.
 */
using UnityEngine;
using BelmeZa;

public class RetreatConfirmMenu : UIScreenWithParams
{
	public RetreatConfirmMenuStruct m_ChoiceStruct;



	void Start ()
	{			
		Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogFlowEvent (EScreen.RetreatConfirm);

		MonoSingleton<InputManager>.Instance.OnBackButtonPressed += OnBackButtonPressed;
		// An `as` cast leaves this null when InitInfo is missing or of another type. confirm and
		// cancel check for that before invoking.
		m_ChoiceStruct = InitInfo as RetreatConfirmMenuStruct;
	}

	protected override void OnDestroy ()
	{
		MonoSingleton<InputManager>.Instance.OnBackButtonPressed -= OnBackButtonPressed;

		base.OnDestroy ();
	}

    public override void ExecWithString(string aTag)
    {
        if( aTag == "yes" )
        {
			confirm();
        }
        else if( aTag == "no" )
        {
			cancel();
        }        
    }

	private void confirm()
	{
		if (m_ChoiceStruct != null && m_ChoiceStruct.m_CallbackOnConfirm != null) {
			m_ChoiceStruct.m_CallbackOnConfirm.Invoke ();
		}
	}
	private void cancel()
	{
		if (m_ChoiceStruct != null && m_ChoiceStruct.m_CallbackOnCancel != null) {
			m_ChoiceStruct.m_CallbackOnCancel.Invoke ();
		}
	}

	/// <summary>
	/// Acts like a tapped button: it hides the screen, plays the click sound and runs the tagged
	/// callback. Each step runs only if a child has that component.
	/// </summary>
	void OnBackButtonPressed ()
	{
		ScreenHider sh = GetComponentInChildren<ScreenHider> ();
		if (sh != null)
		{
			sh.HideScreen ();
		}

		UIButtonSound soundButton = GetComponentInChildren<UIButtonSound> ();
		if (soundButton != null)
		{
			soundButton.PlaySound ();
		}

		ScreenCallbackExecuter callback = GetComponentInChildren<ScreenCallbackExecuter> ();
		if (callback != null)
		{
			callback.ExecuteCallbackWithTag ();
		}
	}
}
