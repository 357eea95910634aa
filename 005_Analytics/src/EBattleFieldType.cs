/// <summary>
/// Ring of the map a scene belongs to (BattleFieldTypeAttribute on EScene); MatCapConfigSO keys its
/// textures by it.
/// </summary>
public enum EBattleFieldType
{
	None,
	InnerRim,
	OuterRim,
	Center,
	Core
}
