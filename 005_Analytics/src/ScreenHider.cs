/*
 * Hides the assigned screen through the ScreenManager, at once when it has no popup animator,
 * otherwise after its popup-out animation completes; logs and stops when unassigned.
 */
using UnityEngine;
using BelmeZa;
using IxvaliaUI;

public class ScreenHider : MonoBehaviour
{
	/*Public members*/
	public UIScreenWithParams m_ScreenToHide;
	
	/*Unity functions*/
	/*Public methods*/
	public void HideScreen()
	{
		if(m_ScreenToHide == null)
		{
			Debug.Log("No UIScreen found to hide @" + gameObject.name);
			return;
		}

		if(m_ScreenToHide.m_PopupAnimator == null)
		{
			ScreenManager.Instance.HideScreen(m_ScreenToHide);
		}
		else
		{
			m_ScreenToHide.PopupOut(()=>{
				ScreenManager.Instance.HideScreen(m_ScreenToHide);
			});
		}
	}
}
