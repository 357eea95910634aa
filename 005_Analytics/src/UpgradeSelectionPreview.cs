/*
 * Picks which of four preview panels to show for the selected upgrade button. The four are bought,
 * available, locked and reset. updateGameObjectStatus activates only the panel matching the
 * status. SetCorrectPreview then finds the active one and fills it through
 * UpgradePreviewDescription. SetResetPreview shows the reset panel with the crystal amount the
 * player would get back.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UpgradeSelectionPreview : MonoBehaviour
{
    #region Public attributes
    
	public UpgradePreviewDescription 	m_BoughtSelected;
	public UpgradePreviewDescription	m_AvailableSelected;
	public UpgradePreviewDescription	m_LockedSelected;
	public GameObject					m_ResetSelected;
	public Text							m_ResetYouGetText;
    
    #endregion

    #region MonoBehaviour functions

    public void SetResetPreview(int aCrystalAmountToGet)
    {
    	updateGameObjectStatus(EUpgradeButtonStatus.RESET);

    	m_ResetYouGetText.text = aCrystalAmountToGet.ToString();
    }

    public void SetCorrectPreview(
    		EUpgradeButtonStatus 	aUpgradeButtonStatus,
    		EUpgrade 				aUpgrade,
    		string 					aShortName,
    		int 					aCost,
    		int						aButtonIndex,
    		string 					aIconName,
    		UnityAction 			aBuyButtonCallback
    	)
	{
		updateGameObjectStatus(aUpgradeButtonStatus);

		// activeSelf reflects SetActive at once, so the panel chosen here is the one just
		// activated. Since at most one is active, the order of checks does not matter.
		UpgradePreviewDescription t_currentSelectionPreview = null;

		if (m_BoughtSelected.gameObject.activeSelf)
			t_currentSelectionPreview = m_BoughtSelected;

		if (m_AvailableSelected.gameObject.activeSelf)
			t_currentSelectionPreview = m_AvailableSelected;

		if (m_LockedSelected.gameObject.activeSelf)
			t_currentSelectionPreview = m_LockedSelected;

		t_currentSelectionPreview.UpdateDescription(aShortName, aCost, aUpgrade, aButtonIndex, aIconName, aBuyButtonCallback);
    }
    
    /// <summary>
    /// Each panel is set from its own comparison, so every status except the one matched is hidden.
    /// </summary>
    private void updateGameObjectStatus(EUpgradeButtonStatus aUpgradeButtonStatus)
    {
    	m_BoughtSelected.gameObject.SetActive(aUpgradeButtonStatus == EUpgradeButtonStatus.BOUGHT);
    	m_AvailableSelected.gameObject.SetActive(aUpgradeButtonStatus == EUpgradeButtonStatus.AVAILABLE);
    	m_LockedSelected.gameObject.SetActive(aUpgradeButtonStatus == EUpgradeButtonStatus.LOCKED);
    	m_ResetSelected.SetActive(aUpgradeButtonStatus == EUpgradeButtonStatus.RESET);
    }
    #endregion
}
