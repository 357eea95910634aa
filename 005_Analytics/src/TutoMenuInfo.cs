/*
 * Lists localization term keys for tutorial page titles and descriptions. TutoMenu indexes the
 * list by step visual number.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;

[System.Serializable]
public class TutoScreenInfo
{
    public string m_Title;
    public string m_Description;
}

public class TutoMenuInfo : ScriptableObject
{
    public List<TutoScreenInfo> m_TutoScreenInfos;
}
