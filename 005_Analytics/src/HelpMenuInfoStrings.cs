/*
 * Asset listing the title and description terms of each generic help page, indexed by page.
 */
using System.Collections.Generic;
using UnityEngine;

public class HelpMenuInfoStrings : ScriptableObject
{
	public List<HelpScreenInfo> m_HelpScreenInfos;
}
