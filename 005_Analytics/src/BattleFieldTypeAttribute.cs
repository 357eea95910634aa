/*
 * Attribute that can tag any program element with a battlefield type and a battle type, both set
 * by the constructor.
 */
using System;
using UnityEngine;
using BelmeZa;

[AttributeUsage(AttributeTargets.All)]
public class BattleFieldTypeAttribute : Attribute
{
	public EBattleFieldType battlefieldType;
	public EBattleType battleType;

	public BattleFieldTypeAttribute(EBattleFieldType aType, EBattleType aBattleType)
	{
		this.battlefieldType = aType;
		this.battleType = aBattleType;
	}
}
