/// <summary>
/// ETutorialStep : Enumeration of the different steps for tutorial level.
/// Each step is qualified by two values: <br/>
/// 		- the level on which it occurs <br/>
/// 		- the order it is presented on the level
/// </summary>
public enum ETutorialStep
{
	/// <summary>
	/// First-level steps take values 1 to 18 and second-level steps 50 to 64. Each attribute names
	/// the level and the screen, and its fifth argument gives the order on that screen. WeakAttack
	/// is the only step whose last argument is 1.
	/// </summary>
	[TutorialStepAttribute(0, true, ETutorialLevel.FirstLevel, ETutorialScreen.FirstBattle, 0, EPlayerAction.Attack, true, -1, 1)]
	WeakAttack = 1,
	/// <summary>
	/// Free-fight steps carry -1 as first argument and false as seventh. The first free fight of a
	/// battle sets the eighth argument to 150 or 200, a middle one sets it to 100, and the last one
	/// keeps -1.
	/// </summary>
	[TutorialStepAttribute(-1, true, ETutorialLevel.FirstLevel, ETutorialScreen.FirstBattle, 1, EPlayerAction.AttackAndBlock, false, 150, 0)]
	FreeFight1_1_1 = 2,
	[TutorialStepAttribute(1, true, ETutorialLevel.FirstLevel, ETutorialScreen.FirstBattle, 2, EPlayerAction.Block, true, -1, 0)]
	Block = 3,
	[TutorialStepAttribute(-1, true, ETutorialLevel.FirstLevel, ETutorialScreen.FirstBattle, 3, EPlayerAction.AttackAndBlock, false, -1, 0)]
	FreeFight1_1_2 = 4,

	[TutorialStepAttribute(-1, true, ETutorialLevel.FirstLevel, ETutorialScreen.SecondBattle, 0, EPlayerAction.AttackAndBlock, false, 150, 0)]
	FreeFight1_2_1 = 5,
	/// <summary>
	/// Non-negative first arguments, such as 8 here, are each used by a single step.
	/// </summary>
	[TutorialStepAttribute(8, true, ETutorialLevel.FirstLevel, ETutorialScreen.SecondBattle, 1, EPlayerAction.Summon, true, -1, 0)]
	SpiritAnimal = 6,
	/// <summary>
	/// IncreaseSpiritDmg shares its screen and order value 1 with SpiritAnimal, but it uses
	/// EPlayerAction.None and sets the second argument to false.
	/// </summary>
	[TutorialStepAttribute(23, false, ETutorialLevel.FirstLevel, ETutorialScreen.SecondBattle, 1, EPlayerAction.None, true, -1, 0)]
	IncreaseSpiritDmg = 7,
	[TutorialStepAttribute(-1, true, ETutorialLevel.FirstLevel, ETutorialScreen.SecondBattle, 0, EPlayerAction.All, false, -1, 0)]
	FreeFight1_2_3 = 8,

	[TutorialStepAttribute(-1, true, ETutorialLevel.FirstLevel, ETutorialScreen.ThirdBattle, 0, EPlayerAction.All, false, 200, 0)]
	FreeFight1_3_1 = 9,
	[TutorialStepAttribute(4, false, ETutorialLevel.FirstLevel, ETutorialScreen.ThirdBattle, 1, EPlayerAction.AttackAndBlock, true, -1, 0)]
	Clash = 10,
	[TutorialStepAttribute(-1, true, ETutorialLevel.FirstLevel, ETutorialScreen.ThirdBattle, 2, EPlayerAction.All, false, 100, 0)]
	FreeFight1_3_2 = 11,
	[TutorialStepAttribute(9, true, ETutorialLevel.FirstLevel, ETutorialScreen.ThirdBattle, 3, EPlayerAction.Summon, true, -1, 0)]
	UnityForm = 12,
	/// <summary>
	/// BoostUnityForm pairs with UnityForm in the same way, sharing order value 3.
	/// </summary>
	[TutorialStepAttribute(24, false, ETutorialLevel.FirstLevel, ETutorialScreen.ThirdBattle, 3, EPlayerAction.None, true, -1, 0)]
	BoostUnityForm = 13,
	[TutorialStepAttribute(-1, true, ETutorialLevel.FirstLevel, ETutorialScreen.ThirdBattle, 2, EPlayerAction.All, false, -1, 0)]
	FreeFight1_3_3 = 14,

	/// <summary>
	/// Steps on the result, upgrade and Over screens use -1 as their order value.
	/// </summary>
	[TutorialStepAttribute(-1, true, ETutorialLevel.FirstLevel, ETutorialScreen.ResultScreen, -1, EPlayerAction.All, true, -1, 0)]
	CollectShard = 15,

	[TutorialStepAttribute(10, true, ETutorialLevel.FirstLevel, ETutorialScreen.UpgradeScreen, -1, EPlayerAction.All, true, -1, 0)]
	BuySkill = 16,
	/// <summary>
	/// BuySkillComplete differs from BuySkill only by -1 as first argument and false as seventh.
	/// </summary>
	[TutorialStepAttribute(-1, true, ETutorialLevel.FirstLevel, ETutorialScreen.UpgradeScreen, -1, EPlayerAction.All, false, -1, 0)]
	BuySkillComplete = 17,

	[TutorialStepAttribute(-1, true, ETutorialLevel.FirstLevel, ETutorialScreen.Over, -1, EPlayerAction.All, false, -1, 0)]
	Level1Completed = 18,

	/// <summary>
	/// PowerAttack, DodgeRanged, BackToFight, CounterAttack, FreeSpider and FreeSpirit all set the
	/// second argument to false, which in the first level only Clash, IncreaseSpiritDmg and
	/// BoostUnityForm do.
	/// </summary>
	[TutorialStepAttribute(11, false, ETutorialLevel.SecondLevel, ETutorialScreen.FirstBattle, 0, EPlayerAction.AttackAndBlock, true, -1, 0)]
	PowerAttack = 50,
	[TutorialStepAttribute(-1, true, ETutorialLevel.SecondLevel, ETutorialScreen.FirstBattle, 1, EPlayerAction.All, false, 150, 0)]
	FreeFight2_1_1 = 51,
	[TutorialStepAttribute(2, false, ETutorialLevel.SecondLevel, ETutorialScreen.FirstBattle, 2, EPlayerAction.None, true, -1, 0)]
	DodgeRanged = 52,
	[TutorialStepAttribute(-1, true, ETutorialLevel.SecondLevel, ETutorialScreen.FirstBattle, 3, EPlayerAction.All, false, -1, 0)]
	FreeFight2_1_2 = 53,

	[TutorialStepAttribute(-1, true, ETutorialLevel.SecondLevel, ETutorialScreen.SecondBattle, 0, EPlayerAction.All, false, 200, 0)]
	FreeFight2_2_1 = 54,
	/// <summary>
	/// In this battle the declaration order and enum values do not follow the order argument:
	/// BackToFight (55) has order 3, FreeFight2_2_2 (56) has 2 and CounterAttack (57) has 1.
	/// </summary>
	[TutorialStepAttribute(7, false, ETutorialLevel.SecondLevel, ETutorialScreen.SecondBattle, 3, EPlayerAction.AttackAndBlock, true, -1, 0)]
	BackToFight = 55,
	[TutorialStepAttribute(-1, true, ETutorialLevel.SecondLevel, ETutorialScreen.SecondBattle, 2, EPlayerAction.All, false, 100, 0)]
	FreeFight2_2_2 = 56,
	[TutorialStepAttribute(3, false, ETutorialLevel.SecondLevel, ETutorialScreen.SecondBattle, 1, EPlayerAction.AttackAndBlock, true, -1, 0)]
	CounterAttack = 57,
	[TutorialStepAttribute(-1, true, ETutorialLevel.SecondLevel, ETutorialScreen.SecondBattle, 4, EPlayerAction.All, false, -1, 0)]
	FreeFight2_2_3 = 58,

	[TutorialStepAttribute(-1, true, ETutorialLevel.SecondLevel, ETutorialScreen.ThirdBattle, 0, EPlayerAction.All, false, 200, 0)]
	FreeFight2_3_1 = 59,
	[TutorialStepAttribute(5, false, ETutorialLevel.SecondLevel, ETutorialScreen.ThirdBattle, 1, EPlayerAction.None, true, -1, 0)]
	FreeSpider = 60,
	[TutorialStepAttribute(-1, true, ETutorialLevel.SecondLevel, ETutorialScreen.ThirdBattle, 2, EPlayerAction.All, false, 100, 0)]
	FreeFight2_3_2 = 61,
	[TutorialStepAttribute(6, false, ETutorialLevel.SecondLevel, ETutorialScreen.ThirdBattle, 3, EPlayerAction.None, true, -1, 0)]
	FreeSpirit = 62,
	[TutorialStepAttribute(-1, true, ETutorialLevel.SecondLevel, ETutorialScreen.ThirdBattle, 4, EPlayerAction.All, false, -1, 0)]
	FreeFight2_3_3 = 63,

	/// <summary>
	/// Like Level1Completed, the closing step sits on the Over screen with order -1 and
	/// EPlayerAction.All.
	/// </summary>
	[TutorialStepAttribute(-1, true, ETutorialLevel.SecondLevel, ETutorialScreen.Over, -1, EPlayerAction.All, false, -1, 0)]
	Level2Completed = 64
}
