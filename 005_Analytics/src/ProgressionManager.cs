/*
 * Keeps campaign progress for 30 battlefields of three objectives each: which objective stars are
 * earned, a running star total, the current battlefield and fight ids, which fights are won, and
 * the health and second-breath state of the TOAs picked for the current battlefield. Battlefield
 * and fight ids are 1-based, so every lookup into the star lists or into
 * m_ProgressionStatsValues.m_BattlefieldFights subtracts 1. Init registers with SaveProgression,
 * and Start then rebuilds the star lists and overlays saved data. SetFightToa or
 * SetTutorialFightToa must fill the TOA dictionary before any per-TOA call, because those calls
 * index it directly. Star and cheat changes raise OnProgressionChanged.
 */
using UnityEngine;
using BelmeZa;
using System.Collections.Generic;

[FrimaManager]
public class ProgressionManager : MonoSingleton<ProgressionManager>
{
    public const int NUMBER_OF_BATTLEFIELDS = 30;
    public const int OBJECTIVE_PER_BATTLEFIELD = 3;
    public const int FIGHT_PER_BATTLEFIELD = 3;
    /// <summary>
    /// Zero marks "none" because real ids start at 1.
    /// </summary>
    public const int NO_BATTLEFIELD_ID = 0;
    public const int NO_FIGHT_ID = 0;
    public const int AMOUNT_TOA_PER_FIGHT = 3;

    /*********************/

    public ProgressionStatsValues m_ProgressionStatsValues;
    /// <summary>
    /// One inner list per battlefield at index id - 1, each holding three objective flags;
    /// createList builds it and saved lists may replace entries.
    /// </summary>
    private List<List<bool>> m_AcquiredStars;
    /// <summary>
    /// Kept apart from the flag lists: it grows only when a flag turns from false to true, and the
    /// cheats can set it to any value.
    /// </summary>
    private int m_AcquiredStarsCount;
    private int m_CurrentBattlefieldId;
    private int m_CurrentFightId;
    private int m_LastReachedBattlefieldId;
    private int m_LastUnlockedBattlefieldId;
    private bool m_HasEnteredInAFight;
    /// <summary>
    /// Holds only the TOAs of the current selection; looking up any other TOA throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<ETOA, ActiveToaStats> ActiveToasStats = new Dictionary<ETOA, ActiveToaStats>(AMOUNT_TOA_PER_FIGHT);
    private List<ETOA> m_SelectedTOA = new List<ETOA>();
    private int m_RemainingAliveTOAAmount;
    private int m_RemainingEnemiesToKillInUnityForm;
    private int m_WonCrystalsFromEnemyInFight = 0;

    /// <summary>
    /// One flag per fight of the current battlefield, indexed by fight id - 1; its size comes from
    /// AMOUNT_TOA_PER_FIGHT, which equals FIGHT_PER_BATTLEFIELD (3).
    /// </summary>
    private bool[] m_HasCompletedFight = new bool[AMOUNT_TOA_PER_FIGHT];

    // information useful for progression
    public EScene BattlefieldScene = EScene.Battlefield_Center_1;
    public EScene FightSelectorScene = EScene.FightSelector_Inner;

    /*********************/
    public delegate void ProgressionChanged(GameObject aGONotifier);
    public event ProgressionChanged OnProgressionChanged;
    // public accessors

    public int AcquiredStarsCount { get { return m_AcquiredStarsCount; } }
    public int CurrentBattlefieldId { get { return m_CurrentBattlefieldId; } }
    public bool UserJustCompletedGame { get; set; }

    /*********************/
    // progressing methods
    public void StartBattlefield(int aBattlefieldId)
    {
        // Runs before the id is stored; it indexes the stats with aBattlefieldId - 1, so an id of
        // 0 throws here.
        SetFightSelectorAndBattlefieldScene(aBattlefieldId);
        m_CurrentBattlefieldId = aBattlefieldId;

		if (aBattlefieldId == 1)
		{
			TutorialManager.Instance.BeginTutorial1();
		}
        if (aBattlefieldId == 2)
        {
            TutorialManager.Instance.BeginTutorial2();
        }
    }

    public void SetFightToa(List<ETOA> aToas)
    {
        // The caller's list object is stored, not copied, so ClearCurrentBattlefield's Clear also
        // empties that list.
        m_SelectedTOA = aToas;
        ActiveToasStats.Clear();

        foreach (ETOA toaId in m_SelectedTOA)
        {
            // A TOA repeated in the selection makes Add throw. With health not yet initialized,
            // IsToaAlive counts every new entry as alive.
            ActiveToasStats.Add(toaId, new ActiveToaStats { HealthInitialized = false, SecondBreathUsed = false, ToaHealth = 0 });
        }

        m_RemainingAliveTOAAmount = ActiveToasStats.Count;
    }

    public void SetTutorialFightToa()
    {
        // Copies the current battlefield's default team, so m_CurrentBattlefieldId must already be
        // 1 or more.
        m_SelectedTOA = new List<ETOA>(m_ProgressionStatsValues.m_BattlefieldFights[m_CurrentBattlefieldId - 1].m_DefaultTOA);
        ActiveToasStats.Clear();

        foreach (ETOA toaId in m_SelectedTOA)
        {
            ActiveToasStats.Add(toaId, new ActiveToaStats { HealthInitialized = false, SecondBreathUsed = false, ToaHealth = 0 });
        }

        m_RemainingAliveTOAAmount = ActiveToasStats.Count;
    }

    public int CurrentFightId
    {
        get { return m_CurrentFightId; }
        set { m_CurrentFightId = value; }
    }
    public int LastReachedBattlefieldId
    {
        get { return m_LastReachedBattlefieldId; }
        set { m_LastReachedBattlefieldId = value; }
    }
    public int LastUnlockedBattlefieldId
    {
        get { return m_LastUnlockedBattlefieldId; }
        set { m_LastUnlockedBattlefieldId = value; }
    }

    public int RemainingAliveTOAAmount
    {
        get { return m_RemainingAliveTOAAmount; }
    }

    public int RemainingEnemiesToKillInUnityForm
    {
        get { return m_RemainingEnemiesToKillInUnityForm; }
        set { m_RemainingEnemiesToKillInUnityForm = value; }
    }

    public int WonCrystalsFromEnemyInFight
    {
        get { return m_WonCrystalsFromEnemyInFight; }
        set { m_WonCrystalsFromEnemyInFight = value; }
    }

    // Stars
    public List<bool> GetCurrentBattlefieldStars()
    {
        return GetBattlefieldStars(m_CurrentBattlefieldId);
    }

    public List<bool> GetBattlefieldStars(int aBattlefieldId)
    {
        // Only the upper bound is checked: id 31 returns null, while id 0 indexes -1 and throws.
        if(aBattlefieldId > NUMBER_OF_BATTLEFIELDS)
            return null;

        // Returns the live inner list, so edits by a caller change the stored stars.
        return m_AcquiredStars[aBattlefieldId - 1];
    }

    public List<List<bool>> GetAllBattlefieldStars()
    {
        return m_AcquiredStars;
    }

    public void SetNewStarsForBattlefield(int aBattlefieldId, List<bool> aObjectiveList)
    {
        // Only warns. A shorter list throws in the loop below, and entries past the third are
        // ignored.
        if (aObjectiveList.Count != OBJECTIVE_PER_BATTLEFIELD)
            Debug.LogWarning("Received a list of objective of size " + aObjectiveList.Count + " instead of " + OBJECTIVE_PER_BATTLEFIELD);

        List<bool> currentBattlefieldStars = m_AcquiredStars[aBattlefieldId - 1];

        // Stars are only ever added, never cleared. Example: stored [T,F,F] with new [F,T,T]
        // becomes [T,T,T] and the count rises by 2.
        for (int iii = OBJECTIVE_PER_BATTLEFIELD - 1; iii >= 0; --iii)
        {
            if (!currentBattlefieldStars[iii] && aObjectiveList[iii])
            {
                currentBattlefieldStars[iii] = true;
                m_AcquiredStarsCount++;
            }
        }

        // Listeners are notified even when no flag changed.
        NotifyProgressionChanged(gameObject);
    }

    public void SetNewStarsForCurrentBattlefield(List<bool> aObjectiveList)
    {
        SetNewStarsForBattlefield(m_CurrentBattlefieldId, aObjectiveList);
    }

    public bool HasReachedBattlefield(int aBattlefieldId)
    {
        // Battlefield n counts as reached once the first objective of battlefield n - 1 is earned.
        // For id 3 that is m_AcquiredStars[1][0]; id 1 is always reached.
        return (aBattlefieldId == 1) || ((aBattlefieldId > 1) && m_AcquiredStars[aBattlefieldId - 2][0]);
    }

    public bool HasEnoughStarsForBattlefield(int aBattlefieldId)
    {
        // Compares the total star count across all battlefields, not the stars of one battlefield,
        // against that battlefield's threshold.
        return m_AcquiredStarsCount >= m_ProgressionStatsValues.m_BattlefieldFights[aBattlefieldId - 1].m_StarAmountNeededToUnlock;
    }

    // Fights
    public List<ProgressionStatsValues.EnemyAtDifficulty> GetFightEnemies(int aFightId)
    {
        // Until the tutorial is completed, aFightId is ignored and the tutorial's current level
        // and fight pick the enemies.
        if (!TutorialManager.Instance.IsTutorialCompleted)
        {
            return GetCurrentTutorialFightEnemies();
        }

        return m_ProgressionStatsValues.m_BattlefieldFights[m_CurrentBattlefieldId - 1].GetFightWithId(aFightId).m_Enemies;
    }

    public List<ProgressionStatsValues.EnemyAtDifficulty> GetCurrentFightEnemies()
    {
        // Hands m_CurrentFightId - 1 to GetFightWithId.
        return GetFightEnemies(m_CurrentFightId - 1);
    }

    public List<ProgressionStatsValues.EnemyAtDifficulty> GetCurrentTutorialFightEnemies()
    {
        // The tutorial level is used as a 1-based battlefield id; the tutorial fight is passed to
        // GetFightWithId unchanged.
        return m_ProgressionStatsValues.m_BattlefieldFights[(int)TutorialManager.Instance.GetCurrentLevel() - 1].GetFightWithId((int)TutorialManager.Instance.GetCurrentFight()).m_Enemies;
    }

    public List<int> GetCurrentBattlefieldRewards()
    {
        return GetBattlefieldRewards(m_CurrentBattlefieldId);
    }

    public List<int> GetBattlefieldRewards(int aBattlefieldId)
    {
        return m_ProgressionStatsValues.m_BattlefieldFights[aBattlefieldId - 1].m_StarCrystalBonus;
    }

    public List<EComicStrip> GetCurrentBattlefieldComicStripsToShow()
    {
        return m_ProgressionStatsValues.m_BattlefieldFights[m_CurrentBattlefieldId - 1].m_ComicStripToShowAfter;
    }

    public List<EDifficulty> GetCurrentBattlefieldDifficulties()
    {
        return m_ProgressionStatsValues.m_BattlefieldFights[m_CurrentBattlefieldId - 1].m_Difficulties;
    }

    public bool[] GetCurrentBattlefieldWonFight()
    {
        // Returns the array itself, not a copy.
        return m_HasCompletedFight;
    }

    public void CompletedCurrentFight()
    {
        // Fight ids 1 to 3 map to indexes 0 to 2; NO_FIGHT_ID would index -1 and throw.
        m_HasCompletedFight[m_CurrentFightId - 1] = true;
    }

    public int GetCurrentBattlefieldWonFightsAmount()
    {
        int amountWon = 0;

        for (int iii = m_HasCompletedFight.Length - 1; iii >= 0; --iii)
        {
            if (m_HasCompletedFight[iii])
                ++amountWon;
        }

        return amountWon;
    }

    /***********************************/

    public bool HasEnteredInAFight
    {
        get { return m_HasEnteredInAFight; }
        set { m_HasEnteredInAFight = value; }
    }

    public void ToaSecondBreath(ETOA aToaId)
    {
        if (!ActiveToasStats[aToaId].SecondBreathUsed)
        {
            ActiveToasStats[aToaId].SecondBreathUsed = true;
        }
        else
        {
            // A repeat call only logs; the flag stays true.
            Debug.LogWarning("A Toa that Second Breathed... SB'ed once more : id=" + aToaId + " @ " + aToaId);
        }
    }

    public bool HasToaSecondBreathedCurrentBattlefield(ETOA aToaId)
    {
        return ActiveToasStats[aToaId].SecondBreathUsed;
    }

    public void ToaDied(ETOA aToaId)
    {
        if (IsToaAlive(aToaId))
        {
            // Only the health is zeroed. The alive count drops only when IsToaAlive held true
            // before the call.
            ActiveToasStats[aToaId].ToaHealth = 0f;

            --m_RemainingAliveTOAAmount;
        }
        else
        {
            Debug.LogWarning("A Toa that died... died once more : id=" + aToaId + " @ " + aToaId);
        }
    }

    public ETOA? GetAliveToaForFight(int aFightId)
    {
        // Starting at index aFightId, searches the selected TOAs in a circle for one that is
        // alive. With three TOAs and aFightId 2 it checks 2, 0, then 1, and returns null when none
        // is alive. aFightId must be a valid index into the selection.
        List<ETOA> toaToCheck = m_SelectedTOA;

        ETOA? returnValue = null;
        int loopCtrl = aFightId;
        do
        {
            if (IsToaAlive(toaToCheck[loopCtrl]))
            {
                returnValue = toaToCheck[loopCtrl];
                break;
            }

            loopCtrl = (loopCtrl + 1) % toaToCheck.Count;
        } while (loopCtrl != aFightId);

        return returnValue;
    }

    public bool IsToaAlive(ETOA aToaId)
    {
        // A TOA whose health was never set counts as alive; once set, it counts as alive only
        // while health is above 0.
        return (!ActiveToasStats[aToaId].HealthInitialized) || (ActiveToasStats[aToaId].ToaHealth > 0);
    }

    public bool HasToaHealthBeenGotten(ETOA aToaId)
    {
        return ActiveToasStats[aToaId].HealthInitialized;
    }
    public void SetToaHealth(ETOA aToaId, float aValue)
    {
        ActiveToasStats[aToaId].ToaHealth = aValue;
        // After this call, IsToaAlive goes by the stored value.
        ActiveToasStats[aToaId].HealthInitialized = true;
    }
    public float GetToaHealth(ETOA aToaId)
    {
        return ActiveToasStats[aToaId].ToaHealth;
    }

    public List<ETOA> GetBattlefieldToas()
    {
        return m_SelectedTOA;
    }

    public int GetStarAmountNeededToUnlock(int aBattlefieldId)
    {
        return m_ProgressionStatsValues.m_BattlefieldFights[aBattlefieldId - 1].m_StarAmountNeededToUnlock;
    }

    public void SetFightSelectorAndBattlefieldScene(int aBattlefieldId)
    {
        ProgressionStatsValues.BattlefieldWithFights currentBattlefieldWithFights =
            m_ProgressionStatsValues.m_BattlefieldFights[aBattlefieldId - 1];

        FightSelectorScene = currentBattlefieldWithFights.m_FightSelectorScene;
        BattlefieldScene = currentBattlefieldWithFights.m_BattlefieldScene;
    }

    /*******************/
    /*** Cheat mode ****/
    /*******************/

    // star

    public void SetStars_FOR_CHEAT(int aStarAmount)
    {
        // createList resets every objective flag to false, then the count is overwritten, so the
        // count no longer matches the flags.
        createList();
        m_AcquiredStarsCount = aStarAmount;
        NotifyProgressionChanged(gameObject);
    }

    public void AddStars_FOR_CHEAT(int aStarAmount)
    {
        // Changes only the total; the per-battlefield flags stay as they are.
        m_AcquiredStarsCount += aStarAmount;
        NotifyProgressionChanged(gameObject);
    }

    // fight
    public void CompleteNextFight_FOR_CHEAT()
    {
        for (int iii = 0; iii < m_HasCompletedFight.Length - 1; ++iii)
        {
            if (!m_HasCompletedFight[iii])
            {
                m_HasCompletedFight[iii] = true;
                break;
            }
        }

        NotifyProgressionChanged(gameObject);
    }


    /*******************/

    public void NotifyProgressionChanged(GameObject aNotifier)
    {
        // The event is null when it has no subscribers.
        if (OnProgressionChanged != null)
        {
            OnProgressionChanged(aNotifier);
        }
    }

    private void Start()
    {
        LoadFromDisk();
    }

    // Battlefield
    public void ClearCurrentBattlefield()
    {
        m_CurrentFightId = NO_FIGHT_ID;
        // The enemy counter is reset to OBJECTIVE_PER_BATTLEFIELD (3).
        m_RemainingEnemiesToKillInUnityForm = OBJECTIVE_PER_BATTLEFIELD;
        m_WonCrystalsFromEnemyInFight = 0;

        for (int iii = m_HasCompletedFight.Length - 1; iii >= 0; --iii)
            m_HasCompletedFight[iii] = false;

        m_HasEnteredInAFight = false;

        // The count is read before the dictionary is cleared, so it keeps the old team size.
        // Per-TOA calls then throw until a new team is set.
        m_RemainingAliveTOAAmount = ActiveToasStats.Count;
        ActiveToasStats.Clear();
        m_SelectedTOA.Clear();

        m_CurrentBattlefieldId = NO_BATTLEFIELD_ID;
    }

    protected override void Init()
	{
		// Makes the save system aware of this manager; SetProgressionFromSave later reads from
		// that same SaveProgression instance.
		SaveProgression.Instance.RegisterProgressionManager();
	}

    private void LoadFromDisk()
    {
        // Builds the 30 all-false lists first, so battlefields with no saved data still have
        // entries.
        createList();

		if (SaveProgression.Instance.m_SaveLoaded)
		{
			SetProgressionFromSave();
		}

        // A forced start scene sets battlefield 1, fight 1, so id-based lookups hit valid entries.
        if (!string.IsNullOrEmpty(ForceStarterScene.Instance.m_ForceSceneToLoad))
        {
            m_CurrentBattlefieldId = 1;
            m_CurrentFightId = 1;
        }
    }

    private void SetProgressionFromSave()
    {
		// Star's acquired
		m_AcquiredStarsCount = (int)SaveProgression.Instance.GetTotalStarsAcquired();
		for (int iii = 0; iii < NUMBER_OF_BATTLEFIELDS; ++iii)
		{
			List<bool> battleFieldStars = SaveProgression.Instance.GetBattleFieldProgression(iii);
			
			// A null entry keeps the all-false list from createList.
			if (battleFieldStars == null)
				continue;

			m_AcquiredStars[iii] = battleFieldStars;
		}

		// battlefield id
		m_LastReachedBattlefieldId = SaveProgression.Instance.GetLastReachedBattlefieldId();
		m_LastUnlockedBattlefieldId = SaveProgression.Instance.GetLastUnlockedBattlefieldId();
		
    }

    private void createList()
    {
        m_AcquiredStarsCount = 0;
        m_AcquiredStars = new List<List<bool>>(NUMBER_OF_BATTLEFIELDS);
        // Capacity is the 30 passed to the constructor, so 30 inner lists are added, each with
        // exactly three false flags.
        for( int iii = 0; iii < m_AcquiredStars.Capacity; ++iii )
        {
            m_AcquiredStars.Add(new List<bool>(OBJECTIVE_PER_BATTLEFIELD));
            m_AcquiredStars[iii].Add(false);
            m_AcquiredStars[iii].Add(false);
            m_AcquiredStars[iii].Add(false);
        }
    }

    /// <summary>
    /// Returns the highest reached battlefield id minus 1. If battlefields 1 to 4 are reached the
    /// result is 3; if only battlefield 1 is reached it is 0.
    /// </summary>
    public int GetHighestBattleField()
    {
        int result = 1;
        for (int iii = 1; iii <= NUMBER_OF_BATTLEFIELDS; ++iii)
        {
            if (HasReachedBattlefield(iii))
            {
                result = iii;
            }
        }

        return result - 1;

    }
}



/// <summary>
/// Holds one TOA's state for the current battlefield. It is a class, so the values read from the
/// dictionary can be changed in place.
/// </summary>
public class ActiveToaStats
{
    public float ToaHealth;
    public bool HealthInitialized;
    public bool SecondBreathUsed;
}
