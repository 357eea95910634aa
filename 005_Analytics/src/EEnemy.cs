/// <summary>
/// List of all enemies prefab that can be briefed.
/// </summary>
public enum EEnemy {
	/// <summary>
	/// Values are implicit, so SUMMONER is 0 and UMARAK_DESTROYER is 7. Insert new enemies at the
	/// end to keep stored integers valid.
	/// </summary>
	SUMMONER,
	PUNCHINGBAG,
	SKULLBASHER,
	SKULLGRINDER,
	UMARAK,
	SUMMONER_TUTO,
	PUNCHINGBAG_TUTO,
	UMARAK_DESTROYER
}
