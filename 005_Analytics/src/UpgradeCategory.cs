/*
 * Draws one upgrade's row of level buttons from a list of per-level statuses. UpdateButtons sets
 * each button's sprite, colours, bought marker and cost panel. It moves the notification marker
 * onto an available button and rewires each click to pass the index, upgrade and status to the
 * calling menu, which it stores. UpdateCosts fills the price texts, and PlayAnimation and
 * StopAllAnimation show or hide the unlock effects. The parallel lists are read by the same index,
 * so each must have at least as many entries as the status or cost list passed in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BelmeZa;

public class UpgradeCategory : MonoBehaviour
{
    private const string STR_BOUGHT = "PNL_Bought";
    private const string STR_AVAILABLE = "PNL_Available";
    private const string STR_LOCKED = "PNL_Locked";
    private const string STR_FX_UNLOCK = "UIFX_SKillUpgrade";

    public List<GameObject> m_LevelButtons;
    public List<GameObject> m_BoughtStateButtons;
    public List<GameObject> m_UnlockSkillFXs;
    public Color m_DisabledColor;
    public Color m_EnabledColor;

    public List<UpgradeCostStruct> m_Costs; 
    public List<ImageIgloo> m_UpgradeImage; 
    public List<ButtonIgloo> m_Buttons;
    public GameObject m_Notif;
    public string m_LockedButtonSpriteName = "UI_BTN_BigRoundBlack_UI";
    public string m_AvailableButtonSpriteName = "UI_BTN_BigRoundBlue_UI";
    public string m_BoughtButtonSpriteName = "UI_BTN_BigRoundGreen_UI";

    private UpgradeMenu_UpgradeLogic m_UpdaterUpgradeMenu;

    /// <summary>
    /// Any status other than the three handled returns an empty sprite name.
    /// </summary>
    string getGoodStringForStatus(EUpgradeButtonStatus aStatus)
    {
        string spriteToPutBehind = string.Empty;
        switch (aStatus)
        {
            case EUpgradeButtonStatus.AVAILABLE:
                spriteToPutBehind = m_AvailableButtonSpriteName;
                break;
            case EUpgradeButtonStatus.BOUGHT:
                spriteToPutBehind = m_BoughtButtonSpriteName;
                break;
            case EUpgradeButtonStatus.LOCKED:
                spriteToPutBehind = m_LockedButtonSpriteName;
                break;
        }
        return spriteToPutBehind;
    }

	public void UpdateButtons(List<EUpgradeButtonStatus> aListOfButtonStatus, EUpgrade aUpgrade, UpgradeMenu_UpgradeLogic aCallerUpgradeMenu)
	{
        // The marker is hidden first; when several levels are AVAILABLE and pass the check, it
        // ends up on the last one.
        m_Notif.SetActive(false);
		for(int i = 0; i < aListOfButtonStatus.Count; i++)
		{
            // Per-iteration copies make each lambda keep its own index and status instead of
            // sharing the loop variable.
            int indexHolder = i;
            EUpgradeButtonStatus statusHolder = aListOfButtonStatus[i];

            m_BoughtStateButtons[i].SetActive(aListOfButtonStatus[i] == EUpgradeButtonStatus.BOUGHT);
            m_Buttons[i].GetComponent<ImageIgloo>().ChangeSprite(getGoodStringForStatus(aListOfButtonStatus[i]));

            // Locked levels tint the upgrade image, crystal icon and price with the disabled
            // colour; every other status uses the enabled colour.
            Color colorToUse = (aListOfButtonStatus[i] == EUpgradeButtonStatus.LOCKED) ? m_DisabledColor : m_EnabledColor;
            m_UpgradeImage[i].color = colorToUse;
            m_Costs[i].m_CrystalCostImage.color = colorToUse;
            m_Costs[i].m_PriceText.color = colorToUse;
            // The cost panel is shown for every status except BOUGHT.
            m_Costs[i].m_Panel.gameObject.SetActive(aListOfButtonStatus[i] != EUpgradeButtonStatus.BOUGHT);

            // On battlefield 1 the marker stays hidden until the tutorial is past
            // BuySkillComplete.
            if (aListOfButtonStatus[i] == EUpgradeButtonStatus.AVAILABLE)
                if (MonoSingleton<ProgressionManager>.Instance.CurrentBattlefieldId != 1 || MonoSingleton<TutorialManager>.Instance.CurrentStep > ETutorialStep.BuySkillComplete)
                {
                    m_Notif.SetActive(true);
                    m_Notif.transform.position = m_Buttons[i].transform.position;
			}

            
            // Old listeners are cleared so repeated refreshes don't stack callbacks on one button.
            m_Buttons[i].onClick.RemoveAllListeners();
            m_Buttons[i].onClick.AddListener(() => clickButtonCallback(indexHolder, aUpgrade, statusHolder));
        }
        // Stored after the loop; clicks only run once listeners exist, and those are added only
        // here.
        m_UpdaterUpgradeMenu = aCallerUpgradeMenu;
	}
	
	private void clickButtonCallback(int aButtonIndex, EUpgrade aUpgrade, EUpgradeButtonStatus aUpgradeButtonStatus)
	{
        m_UpdaterUpgradeMenu.UpdateSelection(aButtonIndex, aUpgrade, aUpgradeButtonStatus);
	}
	
	public void UpdateCosts(List<int> aListOfCosts)
	{
		// Costs are matched to m_Costs by index.
		for(int i = 0; i < aListOfCosts.Count; i++)
		{
			m_Costs[i].m_PriceText.text = aListOfCosts[i].ToString();
		}
	}

    public void PlayAnimation(int aButtonIndex)
    {
        // Passing true includes particle systems on inactive children, since the effect object may
        // still be disabled.
        ParticleSystem[] particles = m_UnlockSkillFXs[aButtonIndex].GetComponentsInChildren<ParticleSystem>(true);

        foreach (var particle in particles)
        {
            // Clearing before playing restarts the effect from the beginning instead of continuing
            // a previous run.
            particle.Clear();
            particle.Play();
        }

        m_UnlockSkillFXs[aButtonIndex].SetActive(true);
    }

    public void StopAllAnimation()
    {
        // The count comes from m_LevelButtons but indexes m_UnlockSkillFXs, so the effect list
        // needs at least that many entries.
        for (int i = m_LevelButtons.Count - 1; i >= 0; --i)
        {
            m_UnlockSkillFXs[i].SetActive(false);
        }
    }
}
