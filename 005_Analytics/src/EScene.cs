/// <summary>
/// Lists every scene the game can load, and tags each one with a BattleFieldType attribute that
/// pairs an EBattleFieldType region with an EBattleType. The framework scenes take values 0 to 3
/// and carry None for both. The selector scenes sit at 50 to 53 with a region but no battle type.
/// The battlefields are grouped by hundreds: inner rim from 100, outer from 200, center from 300
/// and core at 400.
/// </summary>
public enum EScene {

// FRAMEWORK SCENES
	[BattleFieldType(EBattleFieldType.None, EBattleType.None)]
	ApplicationLauncher,
	
	[BattleFieldType(EBattleFieldType.None, EBattleType.None)]
	EmptyScene,

	[BattleFieldType(EBattleFieldType.None, EBattleType.None)]
	FightScene,

	/// <summary>
	/// FightSelectorScene is 3, the last implicit value before the jump to 50.
	/// </summary>
	[BattleFieldType(EBattleFieldType.None, EBattleType.None)]
	FightSelectorScene,
	
//GAMING SCENES
	//	SELECTOR SCENE
	[BattleFieldType(EBattleFieldType.Center		, EBattleType.None)]
	FightSelector_Center		= 50,
	
	[BattleFieldType(EBattleFieldType.InnerRim		, EBattleType.None)]
	FightSelector_Inner			= 51,
	
	[BattleFieldType(EBattleFieldType.OuterRim		, EBattleType.None)]
	FightSelector_Outer			= 52,

	[BattleFieldType(EBattleFieldType.Core			, EBattleType.None)]
	FightSelector_Core			= 53,
	
// INNER RIM	
	[BattleFieldType(EBattleFieldType.InnerRim, EBattleType.Normal)]
	Battlefield_Inner_1 = 100,
	/// <summary>
	/// Members after an explicit value count up by one, so Battlefield_Inner_2 is 101 and
	/// Battlefield_Inner_5 is 104.
	/// </summary>
	[BattleFieldType(EBattleFieldType.InnerRim, EBattleType.Normal)]
	Battlefield_Inner_2,
	[BattleFieldType(EBattleFieldType.InnerRim, EBattleType.Normal)]
	Battlefield_Inner_3,
	[BattleFieldType(EBattleFieldType.InnerRim, EBattleType.Normal)]
	Battlefield_Inner_4,
	/// <summary>
	/// In the inner, outer and center rims only the fifth battlefield is tagged Boss, and the first
	/// four are Normal.
	/// </summary>
	[BattleFieldType(EBattleFieldType.InnerRim, EBattleType.Boss)]
	Battlefield_Inner_5,
// OUTER RIM
	[BattleFieldType(EBattleFieldType.OuterRim, EBattleType.Normal)]
	Battlefield_Outer_1 = 200,
	[BattleFieldType(EBattleFieldType.OuterRim, EBattleType.Normal)]
	Battlefield_Outer_2,
	[BattleFieldType(EBattleFieldType.OuterRim, EBattleType.Normal)]
	Battlefield_Outer_3,
	[BattleFieldType(EBattleFieldType.OuterRim, EBattleType.Normal)]
	Battlefield_Outer_4,
	[BattleFieldType(EBattleFieldType.OuterRim, EBattleType.Boss)]
	Battlefield_Outer_5,

// CENTER
	[BattleFieldType(EBattleFieldType.Center, EBattleType.Normal)]
	Battlefield_Center_1 = 300,
	[BattleFieldType(EBattleFieldType.Center, EBattleType.Normal)]
	Battlefield_Center_2,
	[BattleFieldType(EBattleFieldType.Center, EBattleType.Normal)]
	Battlefield_Center_3,
	[BattleFieldType(EBattleFieldType.Center, EBattleType.Normal)]
	Battlefield_Center_4,
	[BattleFieldType(EBattleFieldType.Center, EBattleType.Boss)]
	Battlefield_Center_5,

// CORE
	[BattleFieldType(EBattleFieldType.Core, EBattleType.Boss)]
	Battlefield_Core_1 = 400,


}
