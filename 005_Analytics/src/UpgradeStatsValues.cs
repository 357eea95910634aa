/*
 * Holds designer-edited upgrade data as parallel lists per upgrade track: costs, short and long
 * names, skills and skill types. It also holds per-track lists for icon, localised type name and
 * icon base name. Lookups pick the list by a switch on the track or by using the track as an
 * index. They then index it by level and pass name keys through I2 localisation. The cost helpers
 * walk the cost list to convert between a crystal total and a level.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeStatsValues : ScriptableObject
{
	#region Public attributes
	
	public List<int>		m_AttackCosts;
	public List<int>		m_DefendCosts;
	public List<int>		m_SpiritAnimalCosts;
	
	public List<string>		m_AttackShortNames;
	public List<string>		m_DefendShortNames;
	public List<string>		m_SpiritAnimalShortNames;

	public List<string>		m_AttackLongNames;
	public List<string>		m_DefendLongNames;
	public List<string>		m_SpiritAnimalLongNames;

	public List<ESkill>		m_AttackSkills;
	public List<ESkillType>	m_AttackSkillTypes;
	public List<ESkill>		m_DefendSkills;
	public List<ESkillType>	m_DefendSkillTypes;
	public List<ESkill>		m_SpiritAnimalSkills;
	public List<ESkillType>	m_SpiritAnimalSkillTypes;
	
	public List<string>		m_IconPerSkillType;
	public List<string>		m_SkillTypeLocalisedName;

	public List<string>		m_SkillIconBaseName;
	#endregion
	
    #region MonoBehaviour functions

	public string GetSkillTypeLocalisedName(EUpgrade aUpgrade)
	{
		// The track's integer value indexes the list, so entries must follow the enum order.
		return I2.Loc.LocalizationManager.GetTermTranslation(m_SkillTypeLocalisedName[(int)aUpgrade]);
	}

	// Icon name starts by 1 for player viewing purposes, so a +1 is needed
	public string GetSkillIconName(EUpgrade aUpgrade, int aLevel)
	{
		// For example, level 0 replaces "{0}" in the base name with "1".
		return m_SkillIconBaseName[(int)aUpgrade].Replace("{0}", (aLevel + 1).ToString());
	}

	public string GetSkillTypeIconName(EUpgrade aUpgrade)
	{
		return m_IconPerSkillType[(int)aUpgrade];
	}

	public int GetCostOfUpgrade(EUpgrade aUpgrade, int aLevel)
	{
		// Stays -1 for a track the switch does not handle.
		int t_upgradeCost = -1;
		
		switch(aUpgrade)
		{
		case EUpgrade.ATTACK:
			t_upgradeCost = m_AttackCosts[aLevel];
			break;
		case EUpgrade.DEFENSE:
			t_upgradeCost = m_DefendCosts[aLevel];
			break;
		case EUpgrade.SPIRIT_ANIMAL:
			t_upgradeCost = m_SpiritAnimalCosts[aLevel];
			break;
		}
		
		return t_upgradeCost;
	}
	
	public List<int> GetListOfCostsOfUpgrade(EUpgrade aUpgrade)
	{
		// Returns the stored list itself, so callers that modify it change the asset data.
		List<int> t_upgradeCosts = null;
		
		switch(aUpgrade)
		{
		case EUpgrade.ATTACK:
			t_upgradeCosts = m_AttackCosts;
			break;
		case EUpgrade.DEFENSE:
			t_upgradeCosts = m_DefendCosts;
			break;
		case EUpgrade.SPIRIT_ANIMAL:
			t_upgradeCosts = m_SpiritAnimalCosts;
			break;
		}
		
		return t_upgradeCosts;
	}
	
	public string GetShortNameOfUpgrade(EUpgrade aUpgrade, int aLevel)
	{
		// A track outside the switch still produces a lookup, of the "UNKNOWN" key.
		string t_nameSkill = "UNKNOWN";
		
		switch(aUpgrade)
		{
		case EUpgrade.ATTACK:
			t_nameSkill = m_AttackShortNames[aLevel];
			break;
		case EUpgrade.DEFENSE:
			t_nameSkill = m_DefendShortNames[aLevel];
			break;
		case EUpgrade.SPIRIT_ANIMAL:
			t_nameSkill = m_SpiritAnimalShortNames[aLevel];
			break;
		}
		
		return I2.Loc.LocalizationManager.GetTermTranslation("UI_Popup_SkillsDetails/Skill/" + t_nameSkill);
	}
	
	public string GetLongNameOfUpgrade(EUpgrade aUpgrade, int aLevel)
	{
		string t_nameSkill = "UNKNOWN";
		
		switch(aUpgrade)
		{
		case EUpgrade.ATTACK:
			t_nameSkill = m_AttackLongNames[aLevel];
			break;
		case EUpgrade.DEFENSE:
			t_nameSkill = m_DefendLongNames[aLevel];
			break;
		case EUpgrade.SPIRIT_ANIMAL:
			t_nameSkill = m_SpiritAnimalLongNames[aLevel];
			break;
		}
		
		return I2.Loc.LocalizationManager.GetTermTranslation("UI_Popup_SkillsDetails/Skill/" + t_nameSkill);
	}
	
	/// <summary>
	/// Only the first-level cost of each track is compared, so it is true if any track's first
	/// upgrade is affordable; each cost list must be non-empty.
	/// </summary>
	public bool IsEnoughForAnUpgrade(int aAmount)
	{
		return 	(m_AttackCosts[0] <= aAmount || 
				m_DefendCosts[0] <= aAmount ||
				m_SpiritAnimalCosts[0] <= aAmount);
	}
	
	/// <summary>
	/// Buys levels in order while the remaining amount covers the next cost. For example, costs
	/// [10, 20, 30] with 35 crystals give 35-10=25, then 25-20=5, then 5&lt;30 stops, so the level
	/// is 2.
	/// </summary>
	public int CalculatePlayerLevelWithCrystalAmountForUpgrade(int aAmount, EUpgrade aUpgrade)
	{
		List<int> t_costs = GetListOfCostsOfUpgrade(aUpgrade);

		int t_playerLevel = 0;
		
		for (int t_upgradeIndex = 0 ; t_upgradeIndex < t_costs.Count && aAmount >= t_costs[t_upgradeIndex]; t_upgradeIndex++)
		{
			aAmount -= t_costs[t_upgradeIndex];
			++t_playerLevel;
		}

		return t_playerLevel;
	}

	/// <summary>
	/// Sums the costs of the first aLevel levels. With costs [10, 20, 30], level 2 needs 30 and
	/// level 3 needs 60, while level 4 logs a warning and returns -1.
	/// </summary>
	public int CalculateNeededCrystalAmountForLevelOfUpgrade(int aLevel, EUpgrade aUpgrade)
	{
		List<int> t_costs = GetListOfCostsOfUpgrade(aUpgrade);
		
		// Levels 0 to Count can be reached; any level past Count is an error.
		if (aLevel > t_costs.Count)
		{
			Debug.LogWarning("Trying to get price of an ungettable level");
			return -1;
		}

		int t_neededCrystalAmount = 0;

		for (int t_upgradeIndex = 0 ; t_upgradeIndex < t_costs.Count && t_upgradeIndex < aLevel; t_upgradeIndex++)
		{
			t_neededCrystalAmount += t_costs[t_upgradeIndex];
		}

		return t_neededCrystalAmount;
	}

	/// <summary>
	/// Get the language ordered index of the upgrade, so it can be used for the tutorial
	/// </summary>
	/// <returns>the language ordered index of the upgrade (tutorial vision ordered)</returns>
	/// <param name="aType">A type.</param>
	/// <param name="aLevel">A level.</param>
	public int GetUpgradeOrder(EUpgrade aType, int aLevel)
	{

		int t_upgradeOrder = 0;

		// Relies on enum order: later tracks are offset by the sizes of earlier tracks' skill
		// lists. With 3 attack and 4 defense skills, DEFENSE level 1 gives 4 and SPIRIT_ANIMAL
		// level 0 gives 7.
		if(aType > EUpgrade.ATTACK)
		{
			t_upgradeOrder += m_AttackSkills.Count;
		}
		if(aType > EUpgrade.DEFENSE)
		{
			t_upgradeOrder += m_DefendSkills.Count;
		}

		return t_upgradeOrder + aLevel;

	}
	#endregion
}
