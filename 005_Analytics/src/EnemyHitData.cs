/*
 * Picks damage from a per-difficulty table indexed by the current enemy's difficulty, or base
 * damage when ProgressionManager isn't instantiated.
 */
using UnityEngine;
using UnityEngine.Serialization;
using BelmeZa;

[System.Serializable]
public class EnemyHitData : HitData
{
	public int[] m_DamagePerDifficulty = new int[3];

	public override int GetDamage ()
	{
		int curDifficulty = (!MonoSingleton<ProgressionManager>.IsInstantiated) ? base.GetDamage() : m_DamagePerDifficulty[(int)BattleLoaderTemp.Instance.CurrentEnemyDifficulty];

		return curDifficulty;
	}
}
