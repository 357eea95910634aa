/*
 * Holds the crystals spent per upgrade category, turns them into upgrade levels through the
 * UpgradeStatsValues asset, and answers which skills and skill types the player owns. At Start it
 * loads saved spending, builds a map from each skill to its required level and a map from each
 * skill type to its skills, then computes levels. Those maps must exist before any skill query.
 * SetSpentCrystalForUpgrade recomputes one level and raises OnSpentCrystalValuesChanged. The
 * arrays are indexed by the integer value of EUpgrade and hold three entries.
 */
using UnityEngine;
using System.Collections.Generic;

[FrimaManager()]
public class SkillManager : BelmeZa.MonoSingleton<SkillManager> 
{
	#region Public Variables
	public UpgradeStatsValues m_UpgradeStatsValues;
	#endregion

	#region Private Variables
	private Dictionary<ESkill, UpgradeLevel> m_SkillToRequirementForSkillDictionary;
	private Dictionary<ESkillType, List<ESkill>> m_SkillTypeToSkillListDictionary;
	/// <summary>
	/// One slot per upgrade category; CurrencyManager adds these to its unspent count to get its
	/// total.
	/// </summary>
	private int[] m_CrystalSpentPerUpgradeCategory = new int[3];
	private int[] m_UpgradeLevel = new int[3];
	#endregion

	#region Public Functions
	/// <summary>
	/// Starts as an empty delegate, so it can be called without a null check.
	/// </summary>
	public System.Action OnSpentCrystalValuesChanged = () => {};

	public int GetSpentCrystalForUpgrade(EUpgrade aUpgrade)
	{
		return m_CrystalSpentPerUpgradeCategory[(int)aUpgrade];
	}

	public void SetSpentCrystalForUpgrade(EUpgrade aUpgrade, int aAmount)
	{
		m_CrystalSpentPerUpgradeCategory[(int)aUpgrade] = aAmount;
		m_UpgradeLevel[(int)aUpgrade] = m_UpgradeStatsValues.CalculatePlayerLevelWithCrystalAmountForUpgrade(aAmount, aUpgrade);
		OnSpentCrystalValuesChanged();
	}

	public int GetLevelSum()
	{
		int result = 0;
		for (int i = m_UpgradeLevel.Length - 1; i >= 0; i--)
		{
			result += m_UpgradeLevel[i];
		}

		return result;
	}

	/// <summary>
	/// Each entry of an upgrade's cost list counts as one reachable level, so the sum is the
	/// highest possible GetLevelSum.
	/// </summary>
	public int GetLevelSumMax()
	{
		int result = 0;
		for (EUpgrade currentUpgrade = EUpgrade.SPIRIT_ANIMAL; currentUpgrade >= EUpgrade.ATTACK; currentUpgrade--)
		{
			result += m_UpgradeStatsValues.GetListOfCostsOfUpgrade(currentUpgrade).Count;
		}

		return result;
	}

	public int GetLevelOfUpgrade(EUpgrade aUpgrade)
	{
		return m_UpgradeLevel[(int)aUpgrade];
	}

	public bool HasAtLeastLevelOfUpgrade(EUpgrade aUpgrade, int aLevel)
	{
		return m_UpgradeLevel[(int)aUpgrade] >= aLevel;
	}

	#endregion

	#region Public Functions - Skill Management

	public bool HasSkill(ESkill aSkill)
	{
		// Throws KeyNotFoundException for a skill absent from the asset's skill lists, or if
		// called before Start builds the map.
		UpgradeLevel ul = m_SkillToRequirementForSkillDictionary[aSkill];
		return HasAtLeastLevelOfUpgrade(ul.m_Upgrade, ul.m_Level);
	}

	public int GetSkillLevelOfSkillType(ESkillType aSkillType)
	{
		int result = 0;
		List<ESkill> skillsOfSkillTypeList = m_SkillTypeToSkillListDictionary[aSkillType];
		foreach (var skill in skillsOfSkillTypeList)
		{
			if (HasSkill(skill))
			{
				result++;
			}
		}

		return result;
	}

	public int GetMaxLevelOfSkillType(ESkillType aSkillType)
	{
		return m_SkillTypeToSkillListDictionary[aSkillType].Count;
	}

	public bool HasSkillType(ESkillType aSkillType)
	{
		return GetSkillLevelOfSkillType(aSkillType) > 0;
	}

	public int GetAllSpentCrystal()
	{
		int result = 0;
		for (int i = m_CrystalSpentPerUpgradeCategory.Length - 1; i >= 0; i--)
		{
			result += m_CrystalSpentPerUpgradeCategory[i];
		}

		return result;
	}

	public bool HasEnoughToBuyASkill()
	{
		bool result = false;
		for (EUpgrade currentUpgrade = EUpgrade.SPIRIT_ANIMAL; currentUpgrade >= EUpgrade.ATTACK; currentUpgrade--)
		{
			// An upgrade already at or past the length of its cost list has nothing left to buy
			// and is skipped.
			if (m_UpgradeLevel[(int)currentUpgrade] >= m_UpgradeStatsValues.GetListOfCostsOfUpgrade(currentUpgrade).Count)
				continue;
	
			// The cost is looked up with the current level, and the first affordable upgrade ends
			// the search.
			if (CurrencyManager.Instance.UnspentCrystal >= m_UpgradeStatsValues.GetCostOfUpgrade(currentUpgrade, m_UpgradeLevel[(int)currentUpgrade]))
			{
				result = true;
				break;
			}
		}

		return result;
	}
	#endregion

	#region Private Functions
	void Start()
	{
		loadFromDisk();

		createSkillDictionary();
		createSkillTypeDictionary();

		updateSkillsLevel();
	}
	
	protected override void Init()
	{
		SaveSkillUpgrade.Instance.RegisterSkillManager();
	}
	
	void loadFromDisk()
	{
		if (SaveSkillUpgrade.Instance.m_SaveLoaded)
		{
			var list = SaveSkillUpgrade.Instance.GetSpentCrytalPerUpgradeCategory();
			for (int i = 0; i < list.Count; i++)
			{
				// Saved entries beyond the three categories are ignored; missing ones keep the
				// value already in the array.
				if (i < m_CrystalSpentPerUpgradeCategory.Length)
				{
					m_CrystalSpentPerUpgradeCategory[i] = list[i];
				}
			}
		}
	}

	void createSkillDictionary()
	{
		m_SkillToRequirementForSkillDictionary = new Dictionary<ESkill, UpgradeLevel>(18);
		
		addSkillsToDict(m_SkillToRequirementForSkillDictionary, m_UpgradeStatsValues.m_AttackSkills, EUpgrade.ATTACK);
		addSkillsToDict(m_SkillToRequirementForSkillDictionary, m_UpgradeStatsValues.m_DefendSkills, EUpgrade.DEFENSE);
		addSkillsToDict(m_SkillToRequirementForSkillDictionary, m_UpgradeStatsValues.m_SpiritAnimalSkills, EUpgrade.SPIRIT_ANIMAL);
	}

	void addSkillsToDict(Dictionary<ESkill, UpgradeLevel> aSkillDictionary, List<ESkill> aSkillList, EUpgrade aUpgrade)
	{
		for (int i = aSkillList.Count - 1; i >= 0; i--)
		{
			// The skill at index i requires level i + 1 of its upgrade, so the third attack skill
			// needs ATTACK level 3; Add throws if the same skill appears twice across the lists.
			m_SkillToRequirementForSkillDictionary.Add(aSkillList[i], new UpgradeLevel(i + 1, aUpgrade));
		}
	}

	void updateSkillsLevel()
	{
		for (int i = 0; i < 3; i++)
		{
			m_UpgradeLevel[i] = m_UpgradeStatsValues.CalculatePlayerLevelWithCrystalAmountForUpgrade(m_CrystalSpentPerUpgradeCategory[i], (EUpgrade)i);
		}
	}

	void createSkillTypeDictionary()
	{
		m_SkillTypeToSkillListDictionary = new Dictionary<ESkillType, List<ESkill>>();

		addSkillTypesToSkillAndSkillTypesDictionary(m_UpgradeStatsValues.m_AttackSkills, m_UpgradeStatsValues.m_AttackSkillTypes, EUpgrade.ATTACK);
		addSkillTypesToSkillAndSkillTypesDictionary(m_UpgradeStatsValues.m_DefendSkills, m_UpgradeStatsValues.m_DefendSkillTypes, EUpgrade.DEFENSE);
		addSkillTypesToSkillAndSkillTypesDictionary(m_UpgradeStatsValues.m_SpiritAnimalSkills, m_UpgradeStatsValues.m_SpiritAnimalSkillTypes, EUpgrade.SPIRIT_ANIMAL);
	}

	void addSkillTypesToSkillAndSkillTypesDictionary(List<ESkill> aSkillsList, List<ESkillType> aSkillTypesList, EUpgrade aUpgradeForErrorReport)
	{
		// Lists are matched by index, so a size mismatch leaves this upgrade's skills out of the
		// type map entirely.
		if (aSkillsList.Count != aSkillTypesList.Count)
		{
			Debug.LogError("The skill list of " + aUpgradeForErrorReport.ToString() + " has size of " + aSkillsList.Count + " while its skill type list has a size of " + aSkillTypesList.Count);
			return;
		}

		for (int i = aSkillTypesList.Count - 1; i >= 0; i--)
		{
			if (!m_SkillTypeToSkillListDictionary.ContainsKey(aSkillTypesList[i]))
			{
				m_SkillTypeToSkillListDictionary.Add(aSkillTypesList[i], new List<ESkill>());
			}
		}

		// Walking backwards stores each type's skills from the highest index down: types [X, Y, X]
		// with skills [a, b, c] give X = [c, a] and Y = [b].
		for (int j = aSkillTypesList.Count - 1; j >= 0; j--)
		{
			m_SkillTypeToSkillListDictionary[aSkillTypesList[j]].Add(aSkillsList[j]);
		}
	}
	
	#endregion

}
/// <summary>
/// Pairs an upgrade with the level of it that a skill requires.
/// </summary>
public struct UpgradeLevel
{
	public int m_Level;
	public EUpgrade m_Upgrade;

	public UpgradeLevel(int aLevel, EUpgrade aUpgrade)
	{
		m_Level = aLevel;
		m_Upgrade = aUpgrade;
	}
}
