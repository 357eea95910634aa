/*
 * Asset holding tactic setups; each pairs a TacticData with score changes for success, failure and
 * tactic change, an optional min-max score range, and a runtime current score.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class TacticSetupHolder : ScriptableObject
{
	public List<TacticSetup> m_TacticSetups;
}

[Serializable]
public class TacticSetup
{
	public TacticData m_Tactic;

	// this is mainly used for easier tracking in the inspector
	public string Name;

	public int m_DefaultScore;
	public int m_ScoreAddedWhenSuccess;
	public int m_ScoreAddedOnTacticChange;
	public int m_ScoreRemovedWhenFailed;

	public bool m_UseScoreRange;
	public int m_MaxScore;
	public int m_MinScore;

	[HideInInspector]
	public int m_CurrentScore;
}
