/// <summary>
/// Unity cutscenes take values 0 to 5, and summon cutscenes restart at 10.
/// </summary>
public enum ECutsceneId {
	UNITY_TAHU,
	UNITY_LEWA,
	UNITY_POHATU,
	UNITY_KOPAKA,
	UNITY_ONUA,
	UNITY_GALI,
	SUMMON_IKIR = 10,
	SUMMON_UXAR,
	SUMMON_KETAR,
	SUMMON_MELUM,
	SUMMON_TERAK,
	SUMMON_AKIDA
}
