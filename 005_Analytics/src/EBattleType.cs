/// <summary>
/// Kind of battle a scene holds (BattleFieldTypeAttribute on EScene): the fifth level of each ring
/// is a boss battle.
/// </summary>
public enum EBattleType
{
	None,
	Normal,
	Boss
}
