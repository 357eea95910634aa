/*
 * Play handler that logs the click and changes to the screen mapped to m_PlayTargetScreen, which
 * is set in the inspector.
 */
using BelmeZa;

public class MainMenu : UnityBehaviour
{
	private LogWrapper m_Log;

	public EScreen m_PlayTargetScreen;

	private void Awake()
	{
		m_Log = Debug.GetLogger(typeof(MainMenu));
	}

	public void PlayButton_OnClick()
	{
		m_Log.Debug("Play clicked!");
		ScreenManager.Instance.ChangeScreen(EScreenMap.Value[m_PlayTargetScreen].m_Screen);
	}

	private void OnTransitionInDone(RData aTriggeringScreenRData, UIScreen aTriggeringScreen)
	{
	}
}
