// The game namespace that UpgradeMenu and UpgradeMenuStruct import and use nothing from.
namespace UI.BattleImpl { }
