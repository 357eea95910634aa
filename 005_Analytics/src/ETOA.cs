/// <summary>
/// The six named characters take values 0 to 5, and None is 6.
/// </summary>
public enum ETOA {
	Tahu,
	Lewa,
	Pohatu,
	Kopaka,
	Onua,
	Gali,
	None
}
