/*
 * Battlefield selection screen. On Start it becomes the static instance, logs a flow event,
 * listens for the back button and moves the shared battlefield content under its own transform.
 * Buttons on that content get init data from GenerateInitInfos: a numeric string opens battlefield
 * info whose quit hides this screen, and any other string opens the upgrade menu whose return
 * shows this screen again. The back button opens a quit confirmation that exits the application.
 */
using UnityEngine;
using BelmeZa;

public class BattlefieldSelector : UIScreenWithParams
{
	#region Public_Members
	
	private static BattlefieldSelector s_Instance = null;
	public static BattlefieldSelector Instance {
		get
		{
			return s_Instance;
		}
	}
	#endregion
	
	#region Unity_Functions
	private void Start()
	{
		if (s_Instance != null) 
		{
			Debug.LogWarning("BattefieldSelector is already instantiated");
		}

		// A second instance only logs a warning, and the latest one started replaces the
		// reference.
		s_Instance = this;

		Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogFlowEvent (EScreen.BattlefieldSelector);

		MonoSingleton<InputManager>.Instance.OnBackButtonPressed += OnBackButtonPressed;

		attachContent();
    }
	protected override void OnDestroy()
	{
		MonoSingleton<InputManager>.Instance.OnBackButtonPressed -= OnBackButtonPressed;
		// Cleared only by the instance it holds, so destroying an older duplicate leaves the newer
		// instance reachable.
		if (s_Instance == this)
		{
			s_Instance = null;
		}
		base.OnDestroy();
	}
    #endregion
    #region Public_Methods

    /// <summary>
    /// Reverses attachContent. The content loses its parent, so it outlives this screen if the
    /// screen is destroyed, and it is left inactive.
    /// </summary>
    public void UnattachContent()
    {
        GameObject bfSelectorContent = CustomScreenManager.Instance.GetScreenContent(EScreen.BattlefieldSelector);
        bfSelectorContent.transform.SetParent(null);
        bfSelectorContent.SetActive(false);
    }
    
	#endregion
	#region Private_Methods
	
	/// <summary>
	/// Expects at least one camera in m_ScreenCameras and a BattlefieldSelector_ProgressionLogic on
	/// the content. The canvas draws and takes raycasts through the first camera, and the logic
	/// gets this screen as a back reference.
	/// </summary>
	private void attachContent()
	{
		GameObject bfSelectorContent = CustomScreenManager.Instance.GetScreenContent(EScreen.BattlefieldSelector);
		bfSelectorContent.transform.SetParent(this.transform);
		bfSelectorContent.SetActive(true);
		BattlefieldSelector_ProgressionLogic BFSelectorLogicComponent = bfSelectorContent.GetComponent<BattlefieldSelector_ProgressionLogic>();
		BFSelectorLogicComponent.m_Canvas.worldCamera = m_ScreenCameras[0];
        BFSelectorLogicComponent.m_Screen = this;
		
		BFSelectorLogicComponent.m_Canvas.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
	}
	
	#endregion // Private_Methods


	/// <summary>
	/// Example: "3" yields a BattlefieldInfoStruct with id 3, while "upgrade" fails TryParse and
	/// yields an UpgradeMenuStruct.
	/// </summary>
	public override object GenerateInitInfos (string aStr)
	{
		object returnedInstance;
		int selectBattlefieldId = -1;
		if(int.TryParse(aStr, out selectBattlefieldId))
		{
			returnedInstance= new BattlefieldInfoStruct();
			((BattlefieldInfoStruct)returnedInstance).m_CallbackOnQuit = hideBFSelectorScreen;
			((BattlefieldInfoStruct)returnedInstance).m_SelectedBattlefieldId = int.Parse(aStr);
		}
		else
		{
			returnedInstance = new UpgradeMenuStruct();
			((UpgradeMenuStruct)returnedInstance).m_CallbackOnReturn = showBFSelectorScreen;
		}

		return returnedInstance;
	}

	private void hideBFSelectorScreen()
	{
		ScreenManager.Instance.HideScreen (this);
	}

	private void showBFSelectorScreen()
	{
		Debug.Log("showBFSelectorScreen");
		ScreenManager.Instance.ShowScreen(EScreenMap.Value[EScreen.BattlefieldSelector].m_Screen, EScreenMap.Value[EScreen.BattlefieldSelector].m_Layer);
	}

	private void OnBackButtonPressed()
	{
		MonoSingleton<AudioManager>.Instance.PlaySound(ESounds.ButtonNavigation_SFX.ToString());
		QuitConfirmMenuStruct quitConfirmMenu = new QuitConfirmMenuStruct();
		quitConfirmMenu.m_CallbackOnConfirm = ApplicationQuit;
		ScreenManager.Instance.ShowScreen(EScreenMap.Value[EScreen.QuitConfirm].m_Screen, quitConfirmMenu, EScreenMap.Value[EScreen.QuitConfirm].m_Layer);
	}

    void ApplicationQuit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Hide and show only toggle the first camera's object, so the screen stays open but stops
    /// rendering; CreditPopup calls ShowBFSelector when credits close.
    /// </summary>
    public void HideBFSelector()
    {
        m_ScreenCameras[0].gameObject.SetActive(false);
    }

    public void ShowBFSelector()
    {
        m_ScreenCameras[0].gameObject.SetActive(true);
    }
}
