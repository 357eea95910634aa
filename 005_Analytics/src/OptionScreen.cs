/*
 * Options screen that logs an analytics flow event and opens the language and credits screens. It
 * also presents the legal pages through the SDK facade in the current app language and handles the
 * back button.
 */
using System.Collections;
using Analytics;
using BelmeZa;
using I2.Loc;
using UnityEngine;

public class OptionScreen : MonoBehaviour
{
	private void Start()
	{
		Analytics.MonoSingleton<Flurry>.Instance.LogFlowEvent(EScreen.BFSelector_Options);
		BelmeZa.MonoSingleton<InputManager>.Instance.OnBackButtonPressed += OnBackButtonPressed;
	}

	private void OnDestroy()
	{
		BelmeZa.MonoSingleton<InputManager>.Instance.OnBackButtonPressed -= OnBackButtonPressed;
	}

	public void ShowLanguageChoice()
	{
        // The language popup is shown on the credits screen's layer.
        BelmeZa.ScreenManager.Instance.ShowScreen(EScreenMap.Value[EScreen.LanguageChoicePopup].m_Screen, this, EScreenMap.Value[EScreen.Credits].m_Layer);
	}

	public void ShowCredits()
	{
        BelmeZa.ScreenManager.Instance.ShowScreen(EScreenMap.Value[EScreen.Credits].m_Screen, hideBFSelector, EScreenMap.Value[EScreen.Credits].m_Layer);
	}

	private void hideBFSelector(UIScreen aScreen)
	{
		StartCoroutine(delayHideBFSelector(aScreen));
	}

	/// <summary>
	/// Waits one frame, then hides the battlefield selector only if a selector exists and the
	/// credits screen is still active.
	/// </summary>
	private IEnumerator delayHideBFSelector(UIScreen aScreen)
	{
		yield return null;
		if (BattlefieldSelector.Instance != null && aScreen != null && aScreen.gameObject.activeInHierarchy)
		{
			BattlefieldSelector.Instance.HideBFSelector();
		}
	}

	public void ShowToS()
	{
		// The current localization code is mapped to the SDK's legal language before the page is
		// presented.
		LEGOSDKLegalLanguages legoLanguage = Localization_Util.GetLegoLanguage(LocalizationManager.CurrentLanguageCode);
		LEGOSDKFacade.Instance.PresentTermsOfUseInLEGOApps(legoLanguage);
	}

	public void ShowPrivacy()
	{
		LEGOSDKLegalLanguages legoLanguage = Localization_Util.GetLegoLanguage(LocalizationManager.CurrentLanguageCode);
		LEGOSDKFacade.Instance.PresentPrivacyPolicy(legoLanguage);
	}

	public void ShowCookiePolicy()
	{
		LEGOSDKLegalLanguages legoLanguage = Localization_Util.GetLegoLanguage(LocalizationManager.CurrentLanguageCode);
		LEGOSDKFacade.Instance.PresentCookiePolicy(legoLanguage);
	}

	/// <summary>
	/// Android back button acts like this screen's hide button, including its saving of the volumes and its click sound.
	/// </summary>
	private void OnBackButtonPressed()
	{
		// The volumes are saved before hiding, and only if an AudioSettingsController sits on this
		// object.
		AudioSettingsController audioSettings = GetComponent<AudioSettingsController>();
		if (audioSettings != null)
		{
			audioSettings.SaveSettings();
		}
		ScreenHider componentInChildren = GetComponentInChildren<ScreenHider>();
		if (componentInChildren != null)
		{
			componentInChildren.HideScreen();
		}
		UIButtonSound componentInChildren2 = GetComponentInChildren<UIButtonSound>();
		if (componentInChildren2 != null)
		{
			componentInChildren2.PlaySound();
		}
	}
}
