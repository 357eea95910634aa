/*
 * Quit handler for the HUD: on click it changes to the screen mapped to MainScreenA, and once that
 * screen reports it has loaded, it hides the screen mapped to MainScreenB on its layer.
 */
using BelmeZa;

public class HUD : UnityBehaviour
{
	private LogWrapper m_Log;

	private void Awake()
	{
		m_Log = Debug.GetLogger(typeof(HUD));
	}

	public void QuitButton_OnClick()
	{
		m_Log.Debug("Quit clicked!");
		RDataAndLayer mainScreenA = EScreenMap.Value[EScreen.MainScreenA];
		ScreenManager.Instance.ChangeScreen(mainScreenA.m_Screen, mainScreenA.m_Layer, OnMainMenuLoaded);
	}

	private void OnMainMenuLoaded(UIScreen aScreen)
	{
		m_Log.DebugFormat("aScreen = {0}", aScreen);
		RDataAndLayer mainScreenB = EScreenMap.Value[EScreen.MainScreenB];
		ScreenManager.Instance.HideScreen(mainScreenB.m_Screen, mainScreenB.m_Layer);
	}
}
