/// <summary>
/// Sound bank identifiers with explicit values 0 to 14, one for each UI, music, ambiance or combat
/// sound source.
/// </summary>
public enum SoundBank
{
	UISFX = 0,
	MainMusic = 1,
	MainAmbiance = 2,
	ToaCombatSFX = 3,
	ThugCombatSFX = 4,
	SummonerCombatSFX = 5,
	BasherCombatSFX = 6,
	GrinderCombatSFX = 7,
	HunterCombatSFX = 8,
	BehemothCombatSFX = 9,
	SpiderSwarmCombatSFX = 10,
	ShadowTrapSFX = 11,
	SpiritCombatSFX = 12,
	UnitySFX = 13,
	PlaceholderSFX = 14
}

/// <summary>
/// NONE is 0, so an unset SoundCategory field defaults to it.
/// </summary>
public enum SoundCategory
{
	NONE = 0,
	Music = 1,
	UISFX = 2,
	CombatSFX = 3,
	AmbianceSFX = 4,
};
