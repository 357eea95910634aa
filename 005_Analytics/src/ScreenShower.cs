using UnityEngine;
using BelmeZa;

public class ScreenShower: MonoBehaviour
{
	/*Public members*/
	public EScreen m_Screen;
	
	/*Private members*/
	/*Unity functions*/
	/*Public methods*/
	/*Private methods*/
	public void ShowScreen()
	{
		// Shows the screen without init info, using the layer mapped for it.
		ScreenManager.Instance.ShowScreen(EScreenMap.Value[m_Screen].m_Screen, EScreenMap.Value[m_Screen].m_Layer);
	}
}
