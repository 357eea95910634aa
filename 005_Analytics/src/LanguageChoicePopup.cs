/*
 * Popup that gathers its LanguageButton children, sets the localization language when one of them
 * is picked, and disables the button of the active language.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using I2.Loc;
using UnityEngine;

public class LanguageChoicePopup : UIScreenWithParams
{
	private List<LanguageButton> m_LanguageButton;

	public Color m_SelectedTextColor;

	private IEnumerator Start()
	{
		LanguageButton[] buttonList = GetComponentsInChildren<LanguageButton>();
		m_LanguageButton = new List<LanguageButton>(buttonList);

		foreach (LanguageButton languageButton in m_LanguageButton)
		{
			languageButton.OnLanguageSelectedEvent += OnLanguageSelected;
		}

		// The wait lets each LanguageButton's Start fetch its button first; until then Select and
		// Unselect do nothing, because that button is still null.
		yield return new WaitForSeconds(0.2f);

		SelectButton(LocalizationManager.CurrentLanguageCode);
	}

	protected override void OnDestroy()
	{
		foreach (LanguageButton languageButton in m_LanguageButton)
		{
			languageButton.OnLanguageSelectedEvent -= OnLanguageSelected;
		}
		base.OnDestroy();
	}

	public void OnCloseClick()
	{
		ClosePopup();
	}

	private void OnLanguageSelected(string aLanguageCode)
	{
		LocalizationManager.CurrentLanguageCode = aLanguageCode;
		SelectButton(aLanguageCode);
	}

	/// <summary>
	/// Only a button whose code matches is disabled; if none matches, all are enabled.
	/// </summary>
	private void SelectButton(string aLanguageCode)
	{
		foreach (LanguageButton languageButton in m_LanguageButton)
		{
			if (languageButton.LanguageCode == aLanguageCode)
			{
				languageButton.Select();
			}
			else
			{
				languageButton.Unselect();
			}
		}
	}

	/// <summary>
	/// Plays the popup's out animation, then hides the screen.
	/// </summary>
	private void ClosePopup()
	{
		PopupOut(new System.Action(Hide));
	}

	private void Hide()
	{
		ScreenManager.Instance.HideScreen(this);
	}
}
