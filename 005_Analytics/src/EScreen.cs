/// <summary>
/// List of available screen in the game
/// </summary>
public enum EScreen {

	/// <summary>
	/// Screens are implicit ordinals from Background = 0, so inserting or moving a line renumbers
	/// every screen below it.
	/// </summary>
	Background,
// MENU 
	MainScreenA,
	MainScreenB,
	DefaultTransition,
// PLAY - BATTLEFIELD SELECTOR
	HUDScreen,
	/// <summary>
	/// The section headers are only comments. Numbering runs on unbroken through every group, so
	/// BattlefieldSelector is 5.
	/// </summary>
	BattlefieldSelector,
	BFSelector_Help,
	BFSelector_Options,
	BFSelector_Upgrade,
	BattlefieldInfo,

// LOCAL FIGHT
	FightSelector,
	FSelector_Pause_Options,
	Fight_Pause,
	RetreatConfirm,
// MEMORY
	TitleScreen,
	ResultScreen,
	ComicStrips,

// OPTIONS
	ToaTagTeam,
	Credits,

// DEBUG
	DebugScreen,
	Fight,
	TutorialBattleWindow,
	TutorialPopup,
	QuitConfirm,
	PopupInfo,
	LanguageChoicePopup,
	ToaSelector,
	CompleteGamePopup,
	WhatNewPopup,
	FightScreen,
	TutorialFightScreen,
}
