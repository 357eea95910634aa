using UnityEngine;

/// <summary>
/// Per-attack wrapper around a HitData. Its properties forward to BaseHit, so BaseHit must be set
/// before any of them is read.
/// </summary>
public class Hit
{
	public bool CanBeBlocked = true;

	public bool CanKill;

	public int DamageModifier;

	public HitData BaseHit;

	public Vector3 HitSourcePosition;

	public float HitRange
	{
		get
		{
			return this.BaseHit.HitRange;
		}
	}

	public HurtID id_Hurt
	{
		get
		{
			return this.BaseHit.id_Hurt;
		}
	}

	public bool IsDodgeable
	{
		get
		{
			return this.BaseHit.IsDodgeable;
		}
	}

	public bool IsKnockAttack
	{
		get
		{
			return this.BaseHit.IsKnockAttack;
		}
	}

	public float PushbackPower
	{
		get
		{
			return this.BaseHit.PushbackPower;
		}
	}

	public int Damage
	{
		get
		{
			return this.BaseHit.GetDamage() + this.DamageModifier;
		}
	}
}
