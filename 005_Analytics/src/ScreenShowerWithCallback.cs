/*
 * Shows the mapped screen with init info that the caller screen builds from a configured string,
 * so the caller decides the callbacks of the screen shown.
 */
using UnityEngine;
using BelmeZa;

public class ScreenShowerWithCallback: MonoBehaviour
{
	/*Public members*/
	public string m_StringToGetCallback;
	public EScreen m_Screen;
	public UIScreenWithParams m_CallerScreen;

	/*Unity functions*/
	/*Public methods*/
	/*Private methods*/
	public void ShowScreen ()
	{
		object initInfo = m_CallerScreen.GenerateInitInfos(m_StringToGetCallback);
		ScreenManager.Instance.ShowScreen(EScreenMap.Value[m_Screen].m_Screen, initInfo, EScreenMap.Value[m_Screen].m_Layer);
	}
}
