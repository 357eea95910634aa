/// <summary>
/// Describe importance order of summoned spirit animal
/// </summary>
public enum ESummonElement {
	/// <summary>
	/// Values are explicit and alphabetical, so they stay fixed if the lines are reordered.
	/// </summary>
	EARTH	= 0,
	FIRE	= 1,
	ICE		= 2,
	JUNGLE	= 3,
	STONE	= 4,
	WATER	= 5,
}
