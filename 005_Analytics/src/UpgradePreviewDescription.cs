/*
 * Fills one upgrade preview panel with a skill name, cost, icon and buy action. Awake looks up
 * child components by the fixed child names, and UpdateDescription later writes into whichever of
 * them were found. Any part missing from the hierarchy is simply not updated.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class UpgradePreviewDescription : MonoBehaviour
{
	#region Public attributes
	
	public static readonly string	STR_SKILLNAME = "TXT_SkillName";
	public static readonly string	STR_BTN_HOLDER_BUY = "PNL_BtnBuy";
	public static readonly string	STR_TXT_COST = "TXT_Cost";
	
	public static readonly string	STR_BTN_BUY = "BTN_Buy";
	
	public static readonly string	STR_SKILL_ICON_HOLDER = "PNL_SkillIco";
	public static readonly string	STR_SKILL_ICON = "ICO_Skill";
	
	#endregion
	
	#region Private attributes
	
	Text m_SkillNameText;
	Text m_CostText;
	ButtonIgloo m_Button;
	ImageIgloo m_SkilIcon;
	
	List<GameObject> m_ListCategories;
	
	#endregion
	
    #region MonoBehaviour functions

    public void UpdateDescription(string aShortName, int aCost, EUpgrade aUpgrade, int aButtonIndex, string aIconName, UnityAction aBuyButtonCallback)
	{
		// Each target is null-checked because panel variants may lack some children.
		if (m_SkillNameText != null)
		{
			m_SkillNameText.text = aShortName;
		}
		
		if (m_CostText != null)
		{
			m_CostText.text = aCost.ToString();
		}
		
		if (m_Button != null)
		{
			// Clearing first leaves exactly one buy callback, so reused panels never keep the
			// previous skill's action.
			m_Button.onClick.RemoveAllListeners();
			m_Button.onClick.AddListener(aBuyButtonCallback);
		}
		// Change skill icon sprite
		if (m_SkilIcon != null)
		{
			m_SkilIcon.ChangeSprite(aIconName);
		}
    }

    void Awake()
    {
        findChildrenComponents();
    }

    void findChildrenComponents()
    {
        Transform t_transform = transform;

        m_SkillNameText = t_transform.FindChild(STR_SKILLNAME).GetComponent<Text>();
        
        Transform m_transform = t_transform.FindChild(STR_TXT_COST);
		if (m_transform != null)
		{
        	m_CostText = m_transform.GetComponent<Text>();
		}

		m_transform = t_transform.FindChild(STR_SKILL_ICON_HOLDER);
		if (m_transform != null)
		{
			// The icon is looked up under its holder, not directly under this object.
			m_SkilIcon = m_transform.FindChild(STR_SKILL_ICON).GetComponent<ImageIgloo>();
		}
        
        t_transform = t_transform.FindChild(STR_BTN_HOLDER_BUY);
		if (t_transform != null)
		{
			m_transform = t_transform.FindChild(STR_BTN_BUY);
			m_Button = m_transform.GetComponent<ButtonIgloo>();
			
	        // A cost text under the buy holder replaces any cost text found directly under this
	        // object, so the one inside the button wins.
	        m_transform = t_transform.FindChild(STR_TXT_COST);
	        m_CostText = m_transform.GetComponent<Text>();
		}
    }
    #endregion
}
