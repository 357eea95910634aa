/*
 * Switches to the screen mapped from m_Screen. The change callback disables the first child
 * animator of the screen it receives and enables that animator's canvas, skipping the transition.
 */
using UnityEngine;
using BelmeZa;

public class ScreenChanger : MonoBehaviour
{
	public EScreen m_Screen;

	public void ChangeScreen()
	{
		ScreenManager.Instance.ChangeScreen(EScreenMap.Value[m_Screen].m_Screen, null, hideTransition);
	}
	
	private void hideTransition(UIScreen aScreen)
	{
		Animator transAnimator = aScreen.GetComponentInChildren<Animator>();
		
		if(transAnimator != null && transAnimator.enabled)
		{
			transAnimator.enabled = false;
			transAnimator.GetComponent<Canvas>().enabled = true;
		}
	}
}
