/// <summary>
/// Different kind of easing/interpolation co-domains.
/// </summary>
public enum EEasingMode
{
	/// <summary>
	/// COUNT equals 3, the number of real modes, and can size arrays indexed by mode. Keep it last.
	/// </summary>
	EASE_IN,
	EASE_OUT,
	EASE_IN_OUT,
	COUNT
}
