/*
 * Data carried to the result screen: win flag, per-objective completion, crystals won, comic
 * strips.
 */
using UnityEngine;
using System.Collections.Generic;
using BelmeZa;

public class ResultScreenStruct
{
	public bool m_HasWon;
	public List<bool> m_ObjectiveCompleted;
	public int m_CrystalAcquiredFromEnemy;
	public List<EComicStrip> m_ComicStripsToShow;
}
