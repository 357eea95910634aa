/*
 * Kinds of quick-time event, returned by IQTE.Type to tell implementations apart.
 */
using UnityEngine;

public enum QTE_Type
{
	SimpleSwipe,
	TimedTap,
	SimpleTap,
	ChoiceSwipe,
	TugOfWar,
	FreeingSpirit,
	FreeingSpider,
	SummonBoost,
	UnityBoost
}
