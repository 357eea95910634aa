/// <summary>
/// Attack ids as set on the animator's ID_Attack. Each name ends in its value, and each kind takes a
/// block of 100 (Combat_Util classifies ids by block).
/// </summary>
public enum AttackID
{
	Attack_None = 0,

	//Weak
	Attack_Weak_Ground_100 = 100,
	Attack_Weak_Ground_101 = 101,
	Attack_Weak_Ground_102 = 102,

	//Power
	Attack_Power_Ground_200 = 200,
	Attack_Power_Air_400 = 400,
	Attack_Power_Air_401 = 401,
	Attack_Power_Air_402 = 402,
	Attack_Power_Front_600 = 600,
	Attack_Power_Ranged_800 = 800,

	//Special
	Attack_Dodge_900 = 900
}
