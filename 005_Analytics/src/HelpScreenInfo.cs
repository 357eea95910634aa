/*
 * Title and description localization terms for one help page; HelpMenu translates them.
 */
using System;

[Serializable]
public class HelpScreenInfo
{
	public string m_Title;

	public string m_Description;
}
