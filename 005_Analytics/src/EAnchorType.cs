/// <summary>
/// Points on a character where effects are placed; each RegisterAnchor child names one.
/// </summary>
public enum EAnchorType
{
	Root,
	Head,
	Chest,
	LeftHand,
	RightHand,
	LeftFoot,
	RightFoot,
	Weapon
}
