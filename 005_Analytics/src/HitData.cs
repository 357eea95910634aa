using UnityEngine;

/// <summary>
/// Per-attack settings asset. Hit reads HitRange, id_Hurt, IsDodgeable, IsKnockAttack, PushbackPower
/// and GetDamage from it.
/// </summary>
public class HitData : ScriptableObject
{
	public float HitRange;

	[Tooltip("Default damage (i.e. not normal flow)")]
	public int Damage;

	public HurtID id_Hurt;

	public bool IsDodgeable;

	public bool IsKnockAttack;

	public float PushbackPower = 1f;

	public virtual int GetDamage()
	{
		return Damage;
	}
}
