/*
 * Fills the popup's five Text fields from the WhatNewScreenStruct passed as init info. Each field
 * of that struct holds a localization term, and LocalizationManager.GetTermTranslation turns it
 * into text before it is shown.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "What's new" popup: a title, a subtitle and three bullet points, all given as localization terms.
/// </summary>
public class WhatNewScreen : UIScreenWithParams
{
	/// <summary>
	/// Holds term names, not the shown text; each member feeds the Text field of the matching name.
	/// </summary>
	public class WhatNewScreenStruct
	{
		public string m_WantedTitle;
		public string m_WantedSubtitle;
		public string m_BulletPoint1;
		public string m_BulletPoint2;
		public string m_BulletPoint3;
	}

	public Text m_TitleText;
	public Text m_SubtitleText;
	public Text m_BulletPoint1Text;
	public Text m_BulletPoint2Text;
	public Text m_BulletPoint3Text;

	public override void InitInfos(object initInfo)
	{
		// The base gets the init info first; the five texts are then set in the order of the
		// struct's fields.
		base.InitInfos(initInfo);
		WhatNewScreenStruct t_Struct = initInfo as WhatNewScreenStruct;
		m_TitleText.text = LocalizationManager.GetTermTranslation(t_Struct.m_WantedTitle);
		m_SubtitleText.text = LocalizationManager.GetTermTranslation(t_Struct.m_WantedSubtitle);
		m_BulletPoint1Text.text = LocalizationManager.GetTermTranslation(t_Struct.m_BulletPoint1);
		m_BulletPoint2Text.text = LocalizationManager.GetTermTranslation(t_Struct.m_BulletPoint2);
		m_BulletPoint3Text.text = LocalizationManager.GetTermTranslation(t_Struct.m_BulletPoint3);
	}
}
