/// <summary>
/// Different kind of function curve power for easing/interpolation functions.
/// </summary>
public enum EEasingFunctionType
{
	/// <summary>
	/// Values are implicit, counted from LINEAR = 0, so inserting a member renumbers every later
	/// one and any stored integer.
	/// </summary>
	LINEAR,
	QUADRATIC,
	CUBIC,
	QUARTIC,
	QUINTIC,
	POWER,
	SIN,
	EXPONENTIAL,
	CUSTOM
}
