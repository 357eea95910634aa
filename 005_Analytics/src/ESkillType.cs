/// <summary>
/// Define the 6 skill you can unlock
/// </summary>
public enum ESkillType {

	/// <summary>
	/// Six values in the order ESkill lists its groups.
	/// </summary>
	COMBO_MOVE,
	RETRIBUTION_MOVE,
	IMPROVED_HP,
	SECOND_BREATH,
	SUMMONING,
	UNITY_METER
}
