/*
 * Drives a map of 30 battlefield buttons. Awake looks up each button's child objects by name into
 * holder objects. Each enable reads ProgressionManager to set every button's lock state, stars,
 * star requirement text and animator trigger, then snaps the scroll view to the highest reached
 * battlefield one frame later. Progression changes from other notifiers rebuild all buttons.
 * Changes sent by the ProgressionManager itself, and finished transitions, play the entry
 * animation of the last reached battlefield, which resets that id to 0 and notifies with this
 * object so the rebuild is not repeated here.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

using BelmeZa;

public class BattlefieldSelector_ProgressionLogic : MonoBehaviour
{
  #region MemberVariables

  /// <summary>
  /// Joined with a two-digit index to make panel names such as PNL_BtnFight01 through
  /// PNL_BtnFight30.
  /// </summary>
  private const string PANEL_BATTLEFIELD_PREFIX = "PNL_BtnFight";
  private const string BTN_BATTLEFIELD_FIGHT          = "BTN_Fight";
  private const string ICO_FIGHT                      = "ICO_Fight";
  private const string ICO_LOCK                       = "ICO_Lock";
  private const string PNL_STARS                      = "PNL_Stars";
  private const string IMG_STARS_PREFIX               = "IMG_Stars";
  private const string IMG_STARS_ENABLE_SUFFIX        = "_enabled";
  private const string IMG_STARS_DISABLE_SUFFIX       = "_disabled";
  private const string PNL_StarsRequired              = "PNL_StarsRequired";
  private const string TXT_STAR_COUNT_REQUIREMENT     = "TXT_NumStarsRequired";
  private const string IMG_NODE_PULSE                 = "IMG_Nodepulse";
  private const string SMALL_DOTS                     = "BG_Path";
  private const string TRIGGER_PATH_IN            = "Path_In";
  private const string TRIGGER_PATH_IDLE_IN       = "Path_IdleIn";
  /// <summary>
  /// Number of panels expected under m_ButtonMap; findChildrenComponents needs every one of them to
  /// exist.
  /// </summary>
  private readonly int NB_BUTTONS = 30;

  public GameObject       m_ButtonMap;
  public Text             m_UnspentCrystalAmountText;

  public Canvas            m_Canvas;
  public BattlefieldSelector    m_Screen;
  public ScrollRect         m_ScrollRect;
  public RectTransform      m_MapRectTrans;

  /// <summary>
  /// Index i-1 holds the widgets of battlefield id i, so ids are 1-based and list indices 0-based.
  /// </summary>
  private List<BattlefieldSelector_ButtonStuffHolder> m_BattlefieldSelectorButtons;
  /// <summary>
  /// Highest 1-based battlefield id found reached in the last rebuild, or 0 when none is reached;
  /// read by waitOneFrameThenSnap.
  /// </summary>
  private int m_HighestReachedBF;

  #endregion // MemberVariables

  #region UnityCalls

  /// <summary>
  /// Awake runs before the first OnEnable, so the holder list is ready when OnEnable rebuilds the
  /// buttons.
  /// </summary>
  private void Awake()
  {
    findChildrenComponents();
  }

  #endregion // UnityCalls

  #region Init

  /// <summary>
  /// Builds one holder per battlefield id from 1 to NB_BUTTONS. FindChild results for the panel,
  /// fight button, icons, node pulse, star panel and star images are used directly, so each of
  /// those children must exist; only BG_Path and PNL_StarsRequired may be missing.
  /// </summary>
  private void findChildrenComponents()
  {
    m_BattlefieldSelectorButtons = new List<BattlefieldSelector_ButtonStuffHolder>( NB_BUTTONS );
    Transform parent = m_ButtonMap.transform;
    for( int i = 1; i <= NB_BUTTONS; ++i )
    {
      BattlefieldSelector_ButtonStuffHolder stuffHold = new BattlefieldSelector_ButtonStuffHolder();

      // For i = 7 this looks for the child named PNL_BtnFight07.
      Transform aPanelBattlefieldSelectButton = parent.FindChild( PANEL_BATTLEFIELD_PREFIX + getIntAsTwoDigit( i )  );
      stuffHold.m_PanelAnimator = aPanelBattlefieldSelectButton.GetComponent<Animator>();

      // The dots sit under the panel itself, so they are found before the variable is switched to
      // the fight button.
      Transform aStuff = aPanelBattlefieldSelectButton.FindChild( SMALL_DOTS );
      // The variable now points at the fight button; every later lookup in this pass is a child of
      // that button.
      aPanelBattlefieldSelectButton = aPanelBattlefieldSelectButton.FindChild( BTN_BATTLEFIELD_FIGHT );

      stuffHold.m_Button     = aPanelBattlefieldSelectButton.GetComponent<ButtonIgloo>();
      stuffHold.m_FightIcon  = aPanelBattlefieldSelectButton.FindChild( ICO_FIGHT ).gameObject;
      stuffHold.m_LockIcon   = aPanelBattlefieldSelectButton.FindChild( ICO_LOCK ).gameObject;
      stuffHold.m_NodeGlowPulse = aPanelBattlefieldSelectButton.FindChild( IMG_NODE_PULSE ).gameObject;

      // Stars
      Transform aPanelStars  = aPanelBattlefieldSelectButton.FindChild( PNL_STARS );
      stuffHold.m_Stars      = aPanelStars.gameObject;

      stuffHold.m_EnabledStarList = new List<GameObject>( 3 );
      stuffHold.m_DisabledStarList = new List<GameObject>( 3 );

      // Three star slots: for j = 2 it finds IMG_Stars02_enabled and IMG_Stars02_disabled, stored
      // at index 1 of their lists.
      for( int j = 1; j <= 3; ++j )
      {
        Transform aPanelStartEnable    = aPanelStars.FindChild( IMG_STARS_PREFIX + getIntAsTwoDigit( j ) + IMG_STARS_ENABLE_SUFFIX  );
        stuffHold.m_EnabledStarList.Add( aPanelStartEnable.gameObject );

        Transform aPanelStartDisable    = aPanelStars.FindChild( IMG_STARS_PREFIX + getIntAsTwoDigit( j ) + IMG_STARS_DISABLE_SUFFIX  );
        stuffHold.m_DisabledStarList.Add( aPanelStartDisable.gameObject );
      }
      // Stars

      // Star Count
      Transform aPanelStarCount = aPanelBattlefieldSelectButton.FindChild( PNL_StarsRequired );
      // When absent, m_StarCount and m_StarCountText stay null, and later code checks m_StarCount
      // before touching either.
      if( aPanelStarCount != null )
      {
        stuffHold.m_StarCount = aPanelStarCount.gameObject;

        Transform aPanelCountText = aPanelStarCount.FindChild( TXT_STAR_COUNT_REQUIREMENT );
        stuffHold.m_StarCountText = aPanelCountText.GetComponent<Text>();
      }
      // Star Count

      stuffHold.m_Dots = (aStuff != null) ? aStuff.GetComponent<ImageIgloo>() : null;

      m_BattlefieldSelectorButtons.Add( stuffHold );
    }
  }

  /// <summary>
  /// Pads single digits with a leading zero: 7 gives "07", 12 gives "12".
  /// </summary>
  private static string getIntAsTwoDigit( int aInt )
  {
    return ( aInt < 10 ? "0" : string.Empty ) + aInt.ToString();
  }

  /// <summary>
  /// Builds the "acquired/needed" label with acquired capped at needed: 9 acquired and 6 needed
  /// gives "6/6", 4 acquired gives "4/6".
  /// </summary>
  private string getStarsRequirementDescription( int aBattlefieldId )
  {
    int StarAmountNeeded = MonoSingleton<ProgressionManager>.Instance.GetStarAmountNeededToUnlock( aBattlefieldId );
    int StarAmountAcquired = MonoSingleton<ProgressionManager>.Instance.AcquiredStarsCount;
    if( StarAmountAcquired > StarAmountNeeded )
    {
      StarAmountAcquired = StarAmountNeeded;
    }

    return StarAmountAcquired + "/" + StarAmountNeeded;
  }

  /// <summary>
  /// Unity calls Start after the first OnEnable, so these handlers are not yet attached during that
  /// first enable.
  /// </summary>
  private void Start()
  {
    MonoSingleton<ProgressionManager>.Instance.OnProgressionChanged += onProgressionChanged;
    MonoSingleton<CurrencyManager>.Instance.OnUnspentCrystalValueChanged += onCrystalValuesChanged;
    MonoSingleton<TransitionManager>.Instance.OnTransitionFinished += onTransitionFinished;
  }

  #endregion // Init

  #region UnityCallback
  /// <summary>
  /// Unsubscribes only from managers whose IsInstantiated is true.
  /// </summary>
  private void OnDestroy()
  {
    if( MonoSingleton<ProgressionManager>.IsInstantiated )
    {
      MonoSingleton<ProgressionManager>.Instance.OnProgressionChanged -= onProgressionChanged;
    }

    if( MonoSingleton<CurrencyManager>.IsInstantiated )
    {
      MonoSingleton<CurrencyManager>.Instance.OnUnspentCrystalValueChanged -= onCrystalValuesChanged;
    }

    if( MonoSingleton<TransitionManager>.IsInstantiated )
    {
      MonoSingleton<TransitionManager>.Instance.OnTransitionFinished -= onTransitionFinished;
    }
  }

  /// <summary>
  /// Runs on every activation: clears the current battlefield, rebuilds the buttons and the crystal
  /// text, and starts menu music and the ambience only when each is not already playing.
  /// </summary>
  private void OnEnable()
  {
    MonoSingleton<ProgressionManager>.Instance.ClearCurrentBattlefield();

    updateProgressionLocksAndUnlocks();
    updateUnspentCrystalAmount( MonoSingleton<CurrencyManager>.Instance.UnspentCrystal );

    if(!AudioController.IsPlaying(ESounds.Menu_Music.ToString()))
    {
      MonoSingleton<AudioManager>.Instance.PlayMusic(ESounds.Menu_Music.ToString(), Vector3.zero, MonoSingleton<AudioManager>.Instance.gameObject.transform, 1, 0, 0);
    }

    if(!AudioController.IsPlaying(ESounds.Comic1_Ambience.ToString()))
    {
       // The whole ambiance category is stopped before the ambience starts, so only this ambience
       // keeps playing in that category.
       AudioController.StopCategory(SoundCategory.AmbianceSFX.ToString(), 0.0f);
      MonoSingleton<AudioManager>.Instance.PlaySound(ESounds.Comic1_Ambience.ToString(), Vector3.zero, MonoSingleton<AudioManager>.Instance.gameObject.transform, 1, 0, 0);
    }
    
    // One-shot subscription: OnScreenDisplayed removes itself the first time a transition
    // finishes.
    MonoSingleton<TransitionManager>.Instance.OnTransitionFinished += OnScreenDisplayed;
  }

  /// <summary>
  /// Runs once after the transition that follows an enable. It shows the end-of-game popup and
  /// clears UserJustCompletedGame, then handles the What's New popup.
  /// </summary>
  private void OnScreenDisplayed()
  {
    MonoSingleton<TransitionManager>.Instance.OnTransitionFinished -= OnScreenDisplayed;

    if(ProgressionManager.Instance.UserJustCompletedGame)
    {
      InformationScreen.InformationScreenStruct sInformationScreenStruct = new InformationScreen.InformationScreenStruct();
      sInformationScreenStruct.m_WantedTitle   = "UI_Screen_EndPopUp/Story/LastWord_Title";
      sInformationScreenStruct.m_WantedMessage = "UI_Screen_EndPopUp/Story/LastWord_Txt";

      ScreenManager.Instance.ShowScreen(EScreenMap.Value[EScreen.CompleteGamePopup].m_Screen, sInformationScreenStruct, EScreenMap.Value[EScreen.CompleteGamePopup].m_Layer);

      MonoSingleton<ProgressionManager>.Instance.UserJustCompletedGame = false;  
    }

    // Starting Panel For WHAT NEW
    if(UnityEngine.PlayerPrefs.GetInt("DisplayWhatNewPopup", 0) == 0)
    {
      if(SaveProgression.Instance.IsSaveExist())
      {
        WhatNewScreen.WhatNewScreenStruct sWhatNewScreenStruct = new WhatNewScreen.WhatNewScreenStruct();
        sWhatNewScreenStruct.m_WantedTitle = "UI_Screen_EndPopUp/WhatsNew_Title";
        sWhatNewScreenStruct.m_WantedSubtitle = "UI_Screen_EndPopUp/WhatsNew_BulletPoint_00";
        sWhatNewScreenStruct.m_BulletPoint1 = "UI_Screen_EndPopUp/WhatsNew_BulletPoint_01";
        sWhatNewScreenStruct.m_BulletPoint2 = "UI_Screen_EndPopUp/WhatsNew_BulletPoint_02";
        sWhatNewScreenStruct.m_BulletPoint3 = "UI_Screen_EndPopUp/WhatsNew_BulletPoint_03";
  
        ScreenManager.Instance.ShowScreen(EScreenMap.Value[EScreen.WhatNewPopup].m_Screen, sWhatNewScreenStruct, EScreenMap.Value[EScreen.WhatNewPopup].m_Layer);
      }
      UnityEngine.PlayerPrefs.SetInt("DisplayWhatNewPopup", 1);
      UnityEngine.PlayerPrefs.Save();
    }
  }

  #endregion // UnityCallback

  #region Utils

  /// <summary>
  /// For each id i, unlocked means reached and AcquiredStarsCount at least the stars needed, and a
  /// boss fight is any id needing more than 0 stars. Example: needed 6, acquired 4, reached gives a
  /// locked boss with the BossLockIdle trigger and a "4/6" label. The id in
  /// LastReachedBattlefieldId keeps its animator untouched here because updateRecentlyReached
  /// animates it instead.
  /// </summary>
  private void updateProgressionLocksAndUnlocks()
  {
    ProgressionManager progressMan = MonoSingleton<ProgressionManager>.Instance;
    int nbBattlefieldSelectorButtons = m_BattlefieldSelectorButtons.Count;
    // Reset first; since i only grows, the last reached id seen in the loop ends as the highest.
    m_HighestReachedBF = 0;

    for( int i = 1; i <= nbBattlefieldSelectorButtons; ++i )
    {
      BattlefieldSelector_ButtonStuffHolder aPair = m_BattlefieldSelectorButtons[i-1];

      bool aHasReachedBF = progressMan.HasReachedBattlefield( i );
      if( aHasReachedBF ) // Container in the m_ReachedBattlefields
      {
        m_HighestReachedBF = i;
      }

      int aStarAmountNeeded = progressMan.GetStarAmountNeededToUnlock( i );
      bool aIsBFunlocked = aHasReachedBF && ( ( ( progressMan.AcquiredStarsCount >= aStarAmountNeeded ) ) );
      bool aIsBossFight = aStarAmountNeeded > 0;

      // according to your progression this BF will be shown by default
      if( i != progressMan.LastReachedBattlefieldId)
      {
        // Deactivating and reactivating the panel resets its Animator before the idle trigger
        // below is set.
        aPair.m_PanelAnimator.gameObject.SetActive( false );

        if( aPair.m_StarCount != null )
        {
          aPair.m_StarCount.SetActive( MonoSingleton<ProgressionManager>.Instance.GetStarAmountNeededToUnlock( i ) > 0 );
        }

        aPair.m_PanelAnimator.gameObject.SetActive( true );
        // Battlefields not yet reached get no trigger and keep the Animator's default state.
        if( aIsBFunlocked )
        {
          aPair.m_PanelAnimator.SetTrigger( aIsBossFight ? "BossUnlockIdle" : TRIGGER_PATH_IDLE_IN );
        }
        else if( aHasReachedBF )
        {
          aPair.m_PanelAnimator.SetTrigger( aIsBossFight ? "BossLockIdle" : TRIGGER_PATH_IDLE_IN );
        }
      }

      // Every pulse is cleared here; waitOneFrameThenSnap turns on the one for the highest reached
      // battlefield.
      aPair.m_NodeGlowPulse.SetActive( false );

      List<bool> stars = progressMan.GetBattlefieldStars( i );
     
      aPair.m_Stars.SetActive( aIsBFunlocked );
      // Each flag in stars indexes both three-slot star lists, so the list must hold at most three
      // entries.
      if( stars != null && aIsBFunlocked  )
      {
        for( int j = stars.Count - 1; j >= 0; --j )
        {
          aPair.m_EnabledStarList[j].SetActive( stars[j] );
          aPair.m_DisabledStarList[j].SetActive( !stars[j] );
        }
      }

      if( aPair.m_StarCount != null )
      {
        aPair.m_StarCount.SetActive( !aIsBFunlocked && MonoSingleton<ProgressionManager>.Instance.GetStarAmountNeededToUnlock( i ) > 0 );
        aPair.m_StarCountText.text = this.getStarsRequirementDescription( i );
      }
    }

    // StartCoroutine needs an active object; while inactive the rebuild runs without the snap.
    if( gameObject.activeInHierarchy )
    {
      StartCoroutine( waitOneFrameThenSnap() );
    }
  }

  /// <summary>
  /// Plays the entry animation of LastReachedBattlefieldId once, only for ids 1 to NB_BUTTONS while
  /// the object is active.
  /// </summary>
  private void updateRecentlyReached()
  {
    ProgressionManager progressMan = MonoSingleton<ProgressionManager>.Instance;
    if( ( progressMan.LastReachedBattlefieldId == 0 ) 
        || ( progressMan.LastReachedBattlefieldId > NB_BUTTONS )
        || !gameObject.activeInHierarchy )
    {
      return;
    }

    BattlefieldSelector_ButtonStuffHolder s = m_BattlefieldSelectorButtons[ progressMan.LastReachedBattlefieldId - 1 ];
    bool isNewBattlefieldUnlocked = progressMan.HasEnoughStarsForBattlefield( progressMan.LastReachedBattlefieldId );
    bool isBossFight = MonoSingleton<ProgressionManager>.Instance.GetStarAmountNeededToUnlock( MonoSingleton<ProgressionManager>.Instance.LastReachedBattlefieldId ) > 0;

    if( isNewBattlefieldUnlocked )
    {
      if( isBossFight )
      {
        s.m_PanelAnimator.SetTrigger( "BossUnlockIn" );
        s.m_PanelAnimator.SetTrigger( "BossLockIn" );
      }
      else
      {
        s.m_PanelAnimator.SetTrigger( TRIGGER_PATH_IN );
      }
    }
    else
    {
      // A locked normal battlefield uses the same Path_In trigger as an unlocked one; only boss
      // fights differ.
      s.m_PanelAnimator.SetTrigger( isBossFight ? "BossLockIn" : TRIGGER_PATH_IN );
    }

    // Resetting the id stops the animation from replaying on the next transition. Notifying with
    // this object means onProgressionChanged here neither rebuilds nor calls this method again.
    MonoSingleton<ProgressionManager>.Instance.LastReachedBattlefieldId = 0;
    MonoSingleton<ProgressionManager>.Instance.NotifyProgressionChanged( this.gameObject );
  }

  /// <summary>
  /// Waits one frame after the rebuild, then scrolls to the highest reached battlefield; does
  /// nothing when none is reached.
  /// </summary>
  private IEnumerator waitOneFrameThenSnap()
  {
    yield return null;

    if( m_HighestReachedBF != 0 )
    {
      // SnapTo takes a 0-based index, hence the minus one.
      SnapTo( m_HighestReachedBF - 1 );

      // The pulse shows when the highest reached battlefield has enough stars and either its id
      // differs from the configured battlefield count or its first star is still unearned. With 30
      // configured, reaching id 30 with that star earned shows no pulse.
      if( (m_HighestReachedBF != 0) && MonoSingleton<ProgressionManager>.Instance.HasEnoughStarsForBattlefield( m_HighestReachedBF )
        && ( m_HighestReachedBF != MonoSingleton<ProgressionManager>.Instance.m_ProgressionStatsValues.m_BattlefieldFights.Count || !MonoSingleton<ProgressionManager>.Instance.GetBattlefieldStars( m_HighestReachedBF )[0] ) )
      {
        m_BattlefieldSelectorButtons[ m_HighestReachedBF - 1 ].m_NodeGlowPulse.SetActive( true );
      }
    }
  }

  private void updateUnspentCrystalAmount(int aUnspentAmount)
  {
    this.m_UnspentCrystalAmountText.text = CurrencyManager.GetCrystalAmountAsString(aUnspentAmount);
  }
  #endregion // Utils

  #region EventSystemCallback
  /// <summary>
  /// The two checks are independent: another sender rebuilds the buttons, and the
  /// ProgressionManager as sender also plays the entry animation.
  /// </summary>
  private void onProgressionChanged( GameObject aNotifier )
  {
    if( aNotifier != gameObject )
    {
      updateProgressionLocksAndUnlocks();
    }

    if( aNotifier == MonoSingleton<ProgressionManager>.Instance.gameObject )
    {
      updateRecentlyReached();
    }
  }

  private void onCrystalValuesChanged()
  {
    updateUnspentCrystalAmount( MonoSingleton<CurrencyManager>.Instance.UnspentCrystal );
  }

  /// <summary>
  /// Subscribed from Start for the object's lifetime; updateRecentlyReached returns at once while
  /// LastReachedBattlefieldId is 0.
  /// </summary>
  private void onTransitionFinished()
  {
    if( gameObject.activeInHierarchy )
    {
      updateRecentlyReached();
    }
  }
  #endregion // EventSystemCallback

  #region PublicCallback
  public void HideScreen()
  {
    // Detaches the screen's content before asking ScreenManager to hide it.
    m_Screen.UnattachContent();
    ScreenManager.Instance.HideScreen( m_Screen );
  }

  public void ShowUpgradeScreen()
  {
    ScreenManager.Instance.ShowScreen( EScreenMap.Value[EScreen.BFSelector_Upgrade].m_Screen, EScreenMap.Value[EScreen.BFSelector_Upgrade].m_Layer );
  }

  /// <summary>
  /// Sets the manager's fight selector and battlefield scene first, then opens the info screen;
  /// quitting that screen hides this one through HideScreen.
  /// </summary>
  public void OpenBattleflefieldInfo( int aBattlefieldId )
  {
    MonoSingleton<ProgressionManager>.Instance.SetFightSelectorAndBattlefieldScene( aBattlefieldId );

    BattlefieldInfoStruct battleInfo = new BattlefieldInfoStruct();
    battleInfo.m_CallbackOnQuit = () => { this.HideScreen(); };
    battleInfo.m_SelectedBattlefieldId = aBattlefieldId;

    ScreenManager.Instance.ShowScreen( EScreenMap.Value[EScreen.BattlefieldInfo].m_Screen, battleInfo, EScreenMap.Value[EScreen.BattlefieldInfo].m_Layer );
  }

  public void OnHelpButtonPressed()
  {
    HelpMenu.HelpMenuInitInfo help = new HelpMenu.HelpMenuInitInfo();
    help.mCurrentPage = 0 ;
    help.mHelpType    = HelpMenu.EHelpType.EHELP_GENERIC;
    ScreenManager.Instance.ShowScreen( EScreenMap.Value[EScreen.BFSelector_Help].m_Screen, help, EScreenMap.Value[EScreen.BFSelector_Help].m_Layer );
  }

  /// <summary>
  /// aButtonId is zero-based. The scroll rect is moved to centre the button, the map's position is
  /// taken there, and the scroll rect is put back, so only the map keeps the move.
  /// </summary>
  public void SnapTo( int aButtonId )
  {
    RectTransform panelRect           = m_BattlefieldSelectorButtons[ aButtonId ].m_Button.GetComponent<RectTransform>();

    // Forces layout so the world positions read below match the current layout.
    Canvas.ForceUpdateCanvases();

    RectTransform contentRect           = m_ScrollRect.GetComponent<RectTransform>();
    Vector2 contentpos                  = contentRect.anchoredPosition;

    // The offset is the scroll rect's own position minus the button's, both in the scroll rect's
    // local space.
    contentRect.anchoredPosition      =  (Vector2)m_ScrollRect.transform.InverseTransformPoint( m_ScrollRect.GetComponent<RectTransform>().position ) - (Vector2)m_ScrollRect.transform.InverseTransformPoint( panelRect.position );
    // Read while the temporary offset is still applied.
    Vector3 ContentStartPos1          = m_MapRectTrans.transform.position;

    contentRect.anchoredPosition      = contentpos;
    m_MapRectTrans.transform.position = ContentStartPos1;
  }

  /// <summary>
  /// Shows the info popup using the same localization key for both title and message.
  /// </summary>
  public void WaitingForSecondHYPopup()
  {
    InformationScreen.InformationScreenStruct something         = new InformationScreen.InformationScreenStruct();
    something.m_WantedTitle                                     = "UI_Screen_BattlefiedSelector/UpcomingContent_txt";
    something.m_WantedMessage                                   = "UI_Screen_BattlefiedSelector/UpcomingContent_txt";

    ScreenManager.Instance.ShowScreen( EScreenMap.Value[EScreen.PopupInfo].m_Screen, something, EScreenMap.Value[EScreen.PopupInfo].m_Layer );
  }

  #endregion // PublicCallback
}

/// <summary>
/// Holds one battlefield button's widgets, filled in findChildrenComponents. m_StarCount,
/// m_StarCountText and m_Dots may be null.
/// </summary>
public class BattlefieldSelector_ButtonStuffHolder
{
  public Animator            m_PanelAnimator;
  public ButtonIgloo         m_Button;
  public GameObject          m_FightIcon;
  public GameObject          m_LockIcon;
  public GameObject          m_Stars;
  /// <summary>
  /// Index j holds star j+1; it pairs with the same index of m_DisabledStarList, and exactly one of
  /// the two is shown.
  /// </summary>
  public List<GameObject>    m_EnabledStarList;
  public List<GameObject>    m_DisabledStarList;
  public GameObject          m_StarCount;
  public Text                m_StarCountText;
  public ImageIgloo          m_Dots;
  public GameObject          m_NodeGlowPulse;
}
