/// <summary>
/// Pages of the cheat console, shown in this order.
/// </summary>
public enum ECheatSection
{
	Application,
	Fight,
	Fight2,
	Crystal,
	Progression,
	Sounds,
	CombatScene
}
