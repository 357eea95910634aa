/// <summary>
/// List of possible action by auto resume Time and phase management
/// </summary>
public enum EPlayerAction
{
	/// <summary>
	/// These are plain ordinals from 0 to 5, not bits. AttackAndBlock (3) happens to equal Attack |
	/// Block, but All is 5, not 1 | 2 | 4 = 7.
	/// </summary>
	None,
	Attack,
	Block,
	AttackAndBlock,
	Summon,
	All
}
