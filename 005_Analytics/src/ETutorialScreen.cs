/// <summary>
/// Stages of a tutorial level: three battles, results, upgrade, then Over.
/// </summary>
public enum ETutorialScreen
{
	FirstBattle,
	SecondBattle,
	ThirdBattle,
	ResultScreen,
	UpgradeScreen,
	Over
}
