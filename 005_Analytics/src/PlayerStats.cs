/*
 * Asset holding the crystals invested in each upgrade category and the crystals not yet spent.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerStats : ScriptableObject
{
    public List<int> m_CrystalInvestedPerUpgradeCategory;
    public int m_UnspentCrystalAmount;
}
