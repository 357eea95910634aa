/// <summary>
/// Tutorial levels are numbered from 1, so no member has value 0.
/// </summary>
public enum ETutorialLevel
{
	FirstLevel = 1,
	SecondLevel = 2
}
