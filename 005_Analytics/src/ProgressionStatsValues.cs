/*
 * ScriptableObject holding the list of battlefields, each with its scenes, difficulties, default
 * TOA values, star requirement, star crystal bonuses, three fights of enemies and the comic strips
 * shown after it. The battlefield selector compares 1-based battlefield ids with
 * m_BattlefieldFights.Count.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ProgressionStatsValues : UnityEngine.ScriptableObject
{
  [Serializable]
  public class BattlefieldWithFights
  {
    public EScene            m_FightSelectorScene;
    public EScene            m_BattlefieldScene;
    public List<EDifficulty> m_Difficulties;
    public List<ETOA>        m_DefaultTOA;
    public int               m_StarAmountNeededToUnlock;
    public List<int>         m_StarCrystalBonus;
    public FightWithEnemies  m_Fight1Enemies;
    public FightWithEnemies  m_Fight2Enemies;
    public FightWithEnemies  m_Fight3Enemies;
    public List<EComicStrip> m_ComicStripToShowAfter;

    /// <summary>
    /// Takes a 0-based fight index; outside 0 to 2 it logs an error and returns null.
    /// </summary>
    public FightWithEnemies GetFightWithId( int aFightId )
    {
      if( aFightId < 0 || aFightId > 2 )
      {
        Debug.LogError( "Trying to get the enemies of fight id=" + aFightId + ", needs to be from range 0-2" );
      }
    
      switch( aFightId )
      {
        case 0:  return m_Fight1Enemies;
        case 1:  return m_Fight2Enemies;
        case 2:  return m_Fight3Enemies;
        default: return null;
      }
    }

    /// <summary>
    /// Totals the three fights, so each fight and its m_Enemies list must be non-null.
    /// </summary>
    public int GetNumberOfEnemies()
    {
      int result = 0;
      result += m_Fight1Enemies.m_Enemies.Count;
      result += m_Fight2Enemies.m_Enemies.Count;
      result += m_Fight3Enemies.m_Enemies.Count;
      return result;
    }
  }

  [Serializable]
  public class FightWithEnemies
  {
    public List<EnemyAtDifficulty> m_Enemies;
  }

  [Serializable]
  public class EnemyAtDifficulty
  {
    public EEnemy            m_Enemy;
    public EDifficulty       m_Difficulty;
    public TacticSetupHolder m_TacticSetupHolder;
  }

  public List<BattlefieldWithFights> m_BattlefieldFights;
}
