/*
 * Shows or hides a notification object depending on whether the player can afford any skill. It
 * re-checks each time the unspent crystal value changes.
 */
using UnityEngine;

public class UpgradeNotifEnabler : MonoBehaviour
{
    #region Public attributes

    public GameObject m_Notif;
    
    #endregion
    
    #region MonoBehaviour functions

    void Start()
    {
        // Sets the initial state once, because the event only fires on later changes.
        onUnspentCrystalValueChanged();
        CurrencyManager.Instance.OnUnspentCrystalValueChanged += onUnspentCrystalValueChanged;
    }
    
    void OnDestroy()
    {
        // Unsubscribes only if the currency manager still exists.
        if (CurrencyManager.IsInstantiated)
            CurrencyManager.Instance.OnUnspentCrystalValueChanged -= onUnspentCrystalValueChanged;
    }
    
    void onUnspentCrystalValueChanged()
    {
        m_Notif.SetActive(SkillManager.Instance.HasEnoughToBuyASkill());
    }

    #endregion
}
