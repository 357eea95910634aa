/*
 * Lazily loads and caches one EEnemyMap asset, which maps each EEnemy to its EnemyStats; GetValue
 * reads through that cached instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BelmeZa;

public class EEnemyMap : EnumMapper<EEnemy, EnemyStats>
{
	private static EEnemyMap m_Mapper = null;
	public static EEnemyMap Value
	{
		get
		{
			if (m_Mapper == null)
			{
				// If the loaded target is not an EEnemyMap, the cast yields null and the next
				// access tries loading again.
				m_Mapper = (new RData("7accec99889452749a916de4c22471ab")).target as EEnemyMap;
			}
			return m_Mapper;
		}
	}

	public static EnemyStats GetValue(EEnemy aKey)
	{
		return Value[aKey];
	}
}

[Serializable]
public class EnemyStats
{
	public RData			m_Prefab;
	[Serializable]
	public class EnemyStatsForDifficulty
	{
		public int				m_CrystalReward;
		public int				m_Health;
		public RData            m_MaterialPerDifficulty;
	}
	/// <summary>
	/// One entry per difficulty, three slots by default.
	/// </summary>
	public EnemyStatsForDifficulty[] m_EnemyStatsPerDifficulty = new EnemyStatsForDifficulty[3];
	public string			m_SmallHeadImageName;
	public string			m_BigHeadImageName;
	public string			m_LocalisedName;

	public List<PoolUtil.EPoolGroup> FXPoolGroups;
}
