/*
 * Checks that game values follow the state they are computed from. Crystals spent on each upgrade
 * path choose which skills are owned, and the static skill modifiers then scale values from them.
 * Health clamps between zero and its maximum and reports only the hit that kills. A hit's damage
 * adds its modifier to its hit data, and enemy hit data changes once a difficulty is set for the
 * fight.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using Xunit;

public class ProgressionValueTests : CoreTest
{
	/// <summary>
	/// Attack levels cost 10 then 20 and give IMPROVED_HP_1 then IMPROVED_HP_2; defense gives
	/// SECOND_BREATH_1 and spirit animal SUMMONING_1, each for 10.
	/// </summary>
	private static SkillManager NewSkillManager()
	{
		UpgradeStatsValues lStats = ScriptableObject.CreateInstance<UpgradeStatsValues>();
		lStats.m_AttackCosts = new List<int> { 10, 20 };
		lStats.m_DefendCosts = new List<int> { 10 };
		lStats.m_SpiritAnimalCosts = new List<int> { 10 };
		lStats.m_AttackSkills = new List<ESkill> { ESkill.IMPROVED_HP_1, ESkill.IMPROVED_HP_2 };
		lStats.m_AttackSkillTypes = new List<ESkillType> { ESkillType.IMPROVED_HP, ESkillType.IMPROVED_HP };
		lStats.m_DefendSkills = new List<ESkill> { ESkill.SECOND_BREATH_1 };
		lStats.m_DefendSkillTypes = new List<ESkillType> { ESkillType.SECOND_BREATH };
		lStats.m_SpiritAnimalSkills = new List<ESkill> { ESkill.SUMMONING_1 };
		lStats.m_SpiritAnimalSkillTypes = new List<ESkillType> { ESkillType.SUMMONING };
		SkillManager lSkills = new GameObject("Skills").AddComponent<SkillManager>();
		lSkills.m_UpgradeStatsValues = lStats;
		EngineHost.Step();
		return lSkills;
	}

	/// <summary>
	/// Data/SkillModifiers.json: HP 1.5 for IMPROVED_HP_1 then 2 for IMPROVED_HP_2; second breath
	/// 0.5 for SUMMONING_1 then 0.25 for SECOND_BREATH_1; summon cooldown 0.5 for
	/// SECOND_BREATH_1; unity form 1.5 for IMPROVED_HP_2.
	/// </summary>
	[Fact]
	public void SkillModifiers_ApplyTheLastOwnedSkillOfTheirList()
	{
		SkillManager lSkills = NewSkillManager();
		// 30 crystals pay both attack levels (10 + 20), so both HP skills are owned; 10 on spirit
		// animal owns SUMMONING_1 only.
		lSkills.SetSpentCrystalForUpgrade(EUpgrade.ATTACK, 30);
		lSkills.SetSpentCrystalForUpgrade(EUpgrade.SPIRIT_ANIMAL, 10);
		Assert.Equal(200f, SkillModifierSO.GetImprovedHP(100f));
		// Only SUMMONING_1 of the second-breath list is owned, so 0.5 applies; the cooldown skill
		// SECOND_BREATH_1 is not owned, leaving 10 unchanged.
		Assert.Equal(50f, SkillModifierSO.GetSecondBreathHP(100f));
		Assert.Equal(10f, SkillModifierSO.GetSummonCooldown(10f));
		Assert.Equal(15f, SkillModifierSO.GetUnityFormTime(10f));

		// The amount replaces the earlier one, so only the first attack level stays: IMPROVED_HP_1
		// gives 1.5 and unity form loses its bonus.
		lSkills.SetSpentCrystalForUpgrade(EUpgrade.ATTACK, 10);
		Assert.Equal(150f, SkillModifierSO.GetImprovedHP(100f));
		Assert.Equal(10f, SkillModifierSO.GetUnityFormTime(10f));
	}

	[Fact]
	public void HealthHandler_FallsByTheDamageAndDiesAtZero()
	{
		HealthHandler lHealth = new GameObject("Fighter").AddComponent<HealthHandler>();
		// Maximum 500 and current 450; 120 damage leaves 330 and returns false because the fighter
		// survives.
		lHealth.SetInitialLife_Partially(500f, 450f);
		Assert.False(lHealth.TakeDamage(120f));
		Assert.Equal(330f, lHealth.CurrentHealth);
		lHealth.HealDamage(1000f);
		Assert.Equal(500f, lHealth.CurrentHealth);
		// 600 clamps to zero and returns true; damage to a fighter already dead returns false.
		Assert.True(lHealth.TakeDamage(600f));
		Assert.Equal(0f, lHealth.CurrentHealth);
		Assert.False(lHealth.IsAlive);
		Assert.False(lHealth.TakeDamage(10f));
	}

	[Fact]
	public void Hit_TakesDamageAndRangeFromItsHitData()
	{
		HitData lData = ScriptableObject.CreateInstance<HitData>();
		lData.Damage = 40;
		lData.HitRange = 2.5f;
		Hit lHit = new Hit { BaseHit = lData, DamageModifier = 5 };
		Assert.Equal(45, lHit.Damage);
		Assert.Equal(2.5f, lHit.HitRange);

		EnemyHitData lEnemy = ScriptableObject.CreateInstance<EnemyHitData>();
		lEnemy.Damage = 40;
		lEnemy.m_DamagePerDifficulty = new[] { 10, 20, 30 };
		lHit.BaseHit = lEnemy;
		// Without a fight difficulty the enemy data gives the same 40 + 5.
		Assert.Equal(45, lHit.Damage);

		// What a fight's start fills in from the progression: one enemy, at HARD.
		Assert.NotNull(ProgressionManager.Instance);
		TestSetup.Set(BattleLoaderTemp.Instance, "m_EnemyDifficulties", new List<EDifficulty> { EDifficulty.HARD });
		Assert.Equal(35, lHit.Damage);
	}
}
