/// <summary>
/// Enum used as bits mask
/// </summary>
public enum EHitResult {
	/// <summary>
	/// Each member is one bit, so results combine with | and are tested with &amp;. For example,
	/// SUFFERED_DAMAGE | CAUSED_DEATH gives 4 | 8 = 12. NONE is 0 and cannot be tested with &amp;.
	/// </summary>
	NONE					= 0,
	BLOCKED 				= 1 << 0,
	IGNORED					= 1 << 1,
	SUFFERED_DAMAGE			= 1 << 2,
	CAUSED_DEATH			= 1 << 3,
	DEATH_PREVENTED			= 1 << 4
}
