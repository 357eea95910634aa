/// <summary>
/// Unlockable skill levels; NONE is -1, so COMBO_MOVE_1 is 0 and UNITY_METER_3 is 17.
/// </summary>
public enum ESkill {
	NONE = -1,
	COMBO_MOVE_1,
	COMBO_MOVE_2,
	COMBO_MOVE_3,
	COMBO_MOVE_4,
	RETRIBUTION_MOVE_1,
	RETRIBUTION_MOVE_2,
	IMPROVED_HP_1,
	IMPROVED_HP_2,
	IMPROVED_HP_3,
	SECOND_BREATH_1,
	SECOND_BREATH_2,
	SECOND_BREATH_3,
	SUMMONING_1,
	SUMMONING_2,
	SUMMONING_3,
	UNITY_METER_1,
	UNITY_METER_2,
	UNITY_METER_3
}
