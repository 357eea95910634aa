/*
 * Popup for picking a replacement Toa. Start reads the Toa list and per-button enabled flags from
 * InitInfo, fills the head images and enables the buttons. ToaSelect passes the chosen Toa to the
 * callback and then closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using BelmeZa;

public class ToaTagTeamScreen : UIScreenWithParams
{
	private const int TOA_TAGTEAM_COUNT = 3;

	public List<ButtonIgloo> ToaButtons;
	public List<LinkImageIgloo> ToaImages;
	
	public ToaTagTeamStruct m_ToaTagTeamStruct;

	void Start()
	{
	    m_ToaTagTeamStruct = InitInfo as ToaTagTeamStruct;
		// InitInfo must be a ToaTagTeamStruct here; unlike other screens, there is no null check
		// before use.
		RefreshToaHeads( m_ToaTagTeamStruct.m_Toa );
		setActiveButtons( m_ToaTagTeamStruct.m_ToaStatus );

        MonoSingleton<AudioManager>.Instance.PlaySound(ESounds.ResultScreen_Defeated_SFX.ToString(), 1f,0,0);

        MonoSingleton<InputManager>.Instance.OnBackButtonPressed += onBackButtonPressed;
	}

	protected override void OnDestroy ()
	{
		if (MonoSingleton<InputManager>.IsInstantiated)
		{
			MonoSingleton<InputManager>.Instance.OnBackButtonPressed -= onBackButtonPressed;
		}

		base.OnDestroy ();

	}

	/// <summary>
	/// An empty handler, so back presses do nothing while this popup is open.
	/// </summary>
	void onBackButtonPressed ()
	{
	}
	
	void RefreshToaHeads(List<ETOA> aToas)
	{
		// Driven by the image count, so aToas needs at least as many entries as ToaImages.
		for (int i = 0; i < ToaImages.Count; i++) 
		{
			ToaImages[i].ChangeSprite (EToaMapUtil.ToaConfig (aToas [i]).BigHeadImage);
		}
	}

	void setActiveButtons(List<bool> aButtonStatus)
	{
		// Driven by the status count, so ToaButtons needs at least that many buttons.
		for (int i = aButtonStatus.Count - 1; i >= 0; i--) 
		{
			ToaButtons [i].interactable = aButtonStatus [i];
		}
	}
	
	public void ToaSelect(int aToaIndex)
	{
		// aToaIndex indexes m_Toa, so each button's index must match its position in that list.
		m_ToaTagTeamStruct.m_CallbackOnToaSelected(m_ToaTagTeamStruct.m_Toa[aToaIndex]);
		PopupOut( () => ScreenManager.Instance.HideScreen( this ));
	}
}
