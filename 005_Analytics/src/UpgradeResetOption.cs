/*
 * Drives the reset-upgrades option. Pressing the reset button hides it, shows a confirmation panel
 * and puts the upgrade logic into reset mode. Confirming or cancelling restores the button and
 * reports the choice. Register_UpgradeLogic must be called before any of these buttons are used.
 */
using UnityEngine;

public class UpgradeResetOption : MonoBehaviour
{
    #region Public attributes

    public ButtonIgloo m_ResetButton;
    public GameObject m_ConfirmPanel;
    
    #endregion
	
	#region Private attributes

	UpgradeMenu_UpgradeLogic m_UpgradeLogic;
    
    #endregion

    #region MonoBehaviour functions
    
    public void Register_UpgradeLogic(UpgradeMenu_UpgradeLogic aUpgradeLogic)
    {
    	m_UpgradeLogic = aUpgradeLogic;
    }
    
    public void SetResetButtonIsEnable(bool aCanReset)
    {
		// Disabling only greys out the button; it stays visible.
		m_ResetButton.interactable = aCanReset;
	}
    
    public void OnResetButtonPressed()
    {
    	m_ResetButton.gameObject.SetActive(false);
    	m_ConfirmPanel.gameObject.SetActive(true);
    	
        m_UpgradeLogic.EnterResetMenu();
    }
    
    public void ConfirmReset()
    {
    	closeConfirmation();
    	// Passes true to apply the reset, while CancelReset passes false to leave upgrades
    	// unchanged.
    	m_UpgradeLogic.ExitResetMenu(true);
    }
    
    public void CancelReset()
    {
    	closeConfirmation();
    	m_UpgradeLogic.ExitResetMenu(false);
    }

    private void closeConfirmation()
    {
    	m_ResetButton.gameObject.SetActive(true);
    	m_ConfirmPanel.gameObject.SetActive(false);
    }
    #endregion
}
