/*
 * Paged help screen that shows one instantiated sub-screen prefab at a time, taken from the list
 * for the help type passed to InitInfos. The starting page is created at once. Its neighbours are
 * instantiated one frame later in coroutines and kept inactive, so paging is usually instant. Next
 * and Previous change the wanted page, refresh the texts and fire an out animation.
 * HelpTransitionReporter relays the transition ends back here: OnSubScreenFullyOut swaps the
 * active prefab and fires the in animation, and OnSubScreenFullyIn preloads the pages around the
 * new one. InitInfos must run before any paging, because it allocates the per-page arrays.
 */
using System.Collections;
using System.Collections.Generic;
using Analytics;
using BelmeZa;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HelpMenu : UIScreenWithParams
{
	public enum EHelpType
	{
		EHELP_GENERIC,
		EHELP_SKILLS
	}

	public struct HelpMenuInitInfo
	{
		public int mCurrentPage;

		public EHelpType mHelpType;
	}

	/// <summary>
	/// Indexed first by the int value of EHelpType, then by page; the inner count is the number of
	/// pages for that help type.
	/// </summary>
	public List<RDataListWrapper> m_HelpSubScreenRDatas;

	public Text m_SlideCount;

	public Transform m_ContentParent;

	public HelpTransitionReporter m_HelpTransitionReporter;

	public ButtonIgloo m_PreviousSubScreen;

	public ButtonIgloo m_NextSubScreen;

	public HelpMenuInfoStrings m_HelpMenuInfoString;

	public Text m_AboveText;

	public Text m_BelowText;

	public Text m_CrystalCounterText;

	public Text m_SkillTypeText;

	public ImageIgloo m_SkillPicture;

	public ImageIgloo m_SkillTypePicture;

	public GameObject m_CostPanel;

	public GameObject m_CategoryPanel;

	public GameObject m_SkillFrame;

	public UpgradeStatsValues m_UpgradeStatsValues;

	/// <summary>
	/// One slot per page of the current help type; a slot stays null until that page's prefab has
	/// been instantiated.
	/// </summary>
	private GameObject[] m_InstantiatedRDatas;

	/// <summary>
	/// Set as soon as an instantiation is requested, before the coroutine creates the object, so a
	/// page is never queued twice.
	/// </summary>
	private bool[] m_HaveInstantiationOrderBeenStarted;

	/// <summary>
	/// EHelpType value stored as an int, used to index m_HelpSubScreenRDatas.
	/// </summary>
	private int mType;

	private int m_LastSubScreenId;

	/// <summary>
	/// Page whose in-transition last finished; m_WantedSubScreenId is the page the user asked for
	/// and can run ahead of it during animations.
	/// </summary>
	private int m_CurrentSubScreenId;

	private int m_WantedSubScreenId;

	/// <summary>
	/// Page whose prefab is currently active; used to deactivate it and to pick the direction of
	/// the in animation.
	/// </summary>
	private int m_LastShownScreenId;

	public override void InitInfos(object initInfo)
	{
		// initInfo must be a boxed HelpMenuInitInfo, or the cast throws; mCurrentPage must be a
		// valid index into the chosen list.
		HelpMenuInitInfo helpMenuInitInfo = (HelpMenuInitInfo)initInfo;
		mType = (int)helpMenuInitInfo.mHelpType;
		m_WantedSubScreenId = helpMenuInitInfo.mCurrentPage;
		m_CurrentSubScreenId = helpMenuInitInfo.mCurrentPage;
		// The skill-only panels are shown only for EHELP_SKILLS.
		m_CostPanel.SetActive(helpMenuInitInfo.mHelpType == EHelpType.EHELP_SKILLS);
		m_CategoryPanel.SetActive(helpMenuInitInfo.mHelpType == EHelpType.EHELP_SKILLS);
		m_SkillFrame.SetActive(helpMenuInitInfo.mHelpType == EHelpType.EHELP_SKILLS);
		m_SkillPicture.enabled = helpMenuInitInfo.mHelpType == EHelpType.EHELP_SKILLS;
		checkAllPrefabs();
		m_HaveInstantiationOrderBeenStarted = new bool[m_HelpSubScreenRDatas[mType].Count];
		m_InstantiatedRDatas = new GameObject[m_HelpSubScreenRDatas[mType].Count];
		// The starting page is instantiated synchronously and made active, so it shows on the
		// first frame.
		m_InstantiatedRDatas[m_CurrentSubScreenId] = (GameObject)Object.Instantiate(m_HelpSubScreenRDatas[mType][m_CurrentSubScreenId].target);
		m_InstantiatedRDatas[m_CurrentSubScreenId].SetActive(true);
		m_LastShownScreenId = m_CurrentSubScreenId;
		m_InstantiatedRDatas[m_CurrentSubScreenId].transform.SetParent(m_ContentParent, false);
		m_HaveInstantiationOrderBeenStarted[m_CurrentSubScreenId] = true;
		m_HelpTransitionReporter.HelpMenu = this;
		UpdatePage();
		CheckButtonsState();
		// Queues both neighbours; out-of-range ids, such as -1 on page 0 or Count on the last
		// page, are ignored by preloadIfNeeded.
		preloadIfNeeded(m_CurrentSubScreenId - 1);
		preloadIfNeeded(m_CurrentSubScreenId + 1);
		// The paging arrows and the slide counter are hidden for skill help.
		bool active = helpMenuInitInfo.mHelpType == EHelpType.EHELP_GENERIC;
		m_PreviousSubScreen.transform.parent.gameObject.SetActive(active);
		m_NextSubScreen.transform.parent.gameObject.SetActive(active);
		m_SlideCount.gameObject.SetActive(active);
	}

	private void checkAllPrefabs()
	{
		for (int i = 0; i < m_HelpSubScreenRDatas[mType].Count; i++)
		{
			if (RData.IsNullOrEmpty(m_HelpSubScreenRDatas[mType][i]))
			{
				Debug.LogWarning("Couldn't find RData in help screen #" + i);
			}
		}
	}

	private void Start()
	{
		// Subscribes to the back button; OnDestroy removes the subscription so the input manager
		// never calls a destroyed screen.
		Analytics.MonoSingleton<Flurry>.Instance.LogFlowEvent(EScreen.BFSelector_Help);
		BelmeZa.MonoSingleton<InputManager>.Instance.OnBackButtonPressed += OnBackButtonPressed;
	}

	protected override void OnDestroy()
	{
		BelmeZa.MonoSingleton<InputManager>.Instance.OnBackButtonPressed -= OnBackButtonPressed;
		base.OnDestroy();
	}

	private void preloadIfNeeded(int aSubScreenId)
	{
		if (0 <= aSubScreenId && aSubScreenId < m_HelpSubScreenRDatas[mType].Count && !m_HaveInstantiationOrderBeenStarted[aSubScreenId])
		{
			m_HaveInstantiationOrderBeenStarted[aSubScreenId] = true;
			StartCoroutine(preloadSubScreen(aSubScreenId));
		}
	}

	/// <summary>
	/// Waits one frame before instantiating, keeping the work off the frame that asked for it; the
	/// object is parented but stays inactive until OnSubScreenFullyOut or setActiveWhenLoaded shows
	/// it.
	/// </summary>
	private IEnumerator preloadSubScreen(int aScreenIdToPreload)
	{
		yield return null;
		m_InstantiatedRDatas[aScreenIdToPreload] = (GameObject)Object.Instantiate(m_HelpSubScreenRDatas[mType][aScreenIdToPreload].target);
		m_InstantiatedRDatas[aScreenIdToPreload].SetActive(false);
		m_InstantiatedRDatas[aScreenIdToPreload].transform.SetParent(m_ContentParent, false);
	}

	/// <summary>
	/// Called by the reporter when the in animation ends; it preloads the pages around the new page
	/// and clears the UI selection.
	/// </summary>
	public void OnSubScreenFullyIn()
	{
		preloadIfNeeded(m_WantedSubScreenId + 1);
		preloadIfNeeded(m_WantedSubScreenId - 1);
		EventSystem.current.SetSelectedGameObject(null, null);
		m_CurrentSubScreenId = m_WantedSubScreenId;
	}

	/// <summary>
	/// Called when the out animation ends. If the wanted page already exists it is swapped in at
	/// once; otherwise instantiation is requested (a no-op if already queued) and
	/// setActiveWhenLoaded waits for it.
	/// </summary>
	public void OnSubScreenFullyOut()
	{
		if (m_InstantiatedRDatas[m_WantedSubScreenId] != null)
		{
			m_InstantiatedRDatas[m_LastShownScreenId].SetActive(false);
			m_InstantiatedRDatas[m_WantedSubScreenId].SetActive(true);
			// Moving forward, e.g. from page 2 to page 3, gives LeftToRight_In; moving back gives
			// RightToLeft_In.
			m_HelpTransitionReporter.Animator.SetTrigger((m_LastShownScreenId < m_WantedSubScreenId) ? "LeftToRight_In" : "RightToLeft_In");
			m_LastShownScreenId = m_WantedSubScreenId;
		}
		else
		{
			preloadIfNeeded(m_WantedSubScreenId);
			StartCoroutine(setActiveWhenLoaded(m_WantedSubScreenId));
		}
	}

	/// <summary>
	/// Polls every frame until the page exists. If the user has paged elsewhere meanwhile,
	/// aScreenId no longer matches m_WantedSubScreenId and nothing is shown, which leaves the swap
	/// to the later transition.
	/// </summary>
	private IEnumerator setActiveWhenLoaded(int aScreenId)
	{
		while (m_InstantiatedRDatas[aScreenId] == null)
		{
			yield return null;
		}
		if (aScreenId == m_WantedSubScreenId)
		{
			m_InstantiatedRDatas[m_LastShownScreenId].SetActive(false);
			m_InstantiatedRDatas[m_WantedSubScreenId].SetActive(true);
			m_HelpTransitionReporter.Animator.SetTrigger((m_LastShownScreenId < m_WantedSubScreenId) ? "LeftToRight_In" : "RightToLeft_In");
			m_LastShownScreenId = m_WantedSubScreenId;
		}
	}

	/// <summary>
	/// Does nothing on the last page. The wanted id moves at once, so rapid clicks can run ahead of
	/// the animations; the prefab swap happens later, in OnSubScreenFullyOut.
	/// </summary>
	public void NextSubScreen()
	{
		if (m_WantedSubScreenId < m_HelpSubScreenRDatas[mType].Count - 1)
		{
			m_WantedSubScreenId++;
			UpdatePage();
			m_HelpTransitionReporter.Animator.SetTrigger("RightToLeft_Out");
			CheckButtonsState();
		}
	}

	public void PreviousSubScreen()
	{
		if (m_WantedSubScreenId > 0)
		{
			m_WantedSubScreenId--;
			UpdatePage();
			m_HelpTransitionReporter.Animator.SetTrigger("LeftToRight_Out");
			CheckButtonsState();
		}
	}

	private void CheckButtonsState()
	{
		// The buttons follow the wanted page, not the page currently on screen.
		m_PreviousSubScreen.interactable = m_WantedSubScreenId > 0;
		m_NextSubScreen.interactable = m_WantedSubScreenId < m_HelpSubScreenRDatas[mType].Count - 1;
	}

	private void UpdatePage()
	{
		switch ((EHelpType)mType)
		{
		case EHelpType.EHELP_GENERIC:
			UpdateGenericPage();
			break;
		case EHelpType.EHELP_SKILLS:
			UpdateSkillPage();
			break;
		default:
			Debug.LogError("Wrong HelpMenu Type");
			break;
		}
	}

	private void UpdateGenericPage()
	{
		UpdateTexts(LocalizationManager.GetTermTranslation(m_HelpMenuInfoString.m_HelpScreenInfos[m_WantedSubScreenId].m_Title), LocalizationManager.GetTermTranslation(m_HelpMenuInfoString.m_HelpScreenInfos[m_WantedSubScreenId].m_Description));
	}

	/// <summary>
	/// Skill pages run through all attack skills, then the defend skills, then the rest under
	/// SPIRIT_ANIMAL, and each page id becomes a type plus an index within that type. For example,
	/// with 4 attack and 3 defend skills, page 5 gives DEFENSE index 1 and page 8 gives
	/// SPIRIT_ANIMAL index 1.
	/// </summary>
	private void UpdateSkillPage()
	{
		EUpgrade eUpgrade;
		int num;
		if (m_WantedSubScreenId < m_UpgradeStatsValues.m_AttackSkills.Count)
		{
			eUpgrade = EUpgrade.ATTACK;
			num = m_WantedSubScreenId;
		}
		else if (m_WantedSubScreenId < m_UpgradeStatsValues.m_AttackSkills.Count + m_UpgradeStatsValues.m_DefendSkills.Count)
		{
			eUpgrade = EUpgrade.DEFENSE;
			num = m_WantedSubScreenId - m_UpgradeStatsValues.m_AttackSkills.Count;
		}
		else
		{
			eUpgrade = EUpgrade.SPIRIT_ANIMAL;
			num = m_WantedSubScreenId - m_UpgradeStatsValues.m_AttackSkills.Count - m_UpgradeStatsValues.m_DefendSkills.Count;
		}
		UpdateTexts(m_UpgradeStatsValues.GetShortNameOfUpgrade(eUpgrade, num), m_UpgradeStatsValues.GetLongNameOfUpgrade(eUpgrade, num));
		m_SkillTypeText.text = m_UpgradeStatsValues.GetSkillTypeLocalisedName(eUpgrade);
		m_CrystalCounterText.text = m_UpgradeStatsValues.GetCostOfUpgrade(eUpgrade, num).ToString();
		m_SkillPicture.ChangeSprite(m_UpgradeStatsValues.GetSkillIconName(eUpgrade, num));
		m_SkillTypePicture.ChangeSprite(m_UpgradeStatsValues.GetSkillTypeIconName(eUpgrade));
	}

	/// <summary>
	/// The title and description are written only when the strings asset is assigned, even though
	/// they arrive as arguments; the slide counter is written regardless. The counter is 1-based,
	/// so page id 0 of 5 shows "1 / 5".
	/// </summary>
	public void UpdateTexts(string aTitle, string aDescription)
	{
		if (m_HelpMenuInfoString == null)
		{
			Debug.LogError("No help menu SO findable");
		}
		else
		{
			if (m_AboveText == null)
			{
				Debug.LogError("Couldn't retrieve title text GO");
			}
			else
			{
				m_AboveText.text = aTitle;
			}
			if (m_BelowText == null)
			{
				Debug.LogError("Couldn't retrieve description text GO");
			}
			else
			{
				m_BelowText.text = aDescription;
			}
		}
		if (m_SlideCount == null)
		{
			Debug.LogError("Couldn't retrieve text GO numbering the slides");
		}
		else
		{
			m_SlideCount.text = (m_WantedSubScreenId + 1) + " / " + m_HelpSubScreenRDatas[mType].Count;
		}
	}

	/// <summary>
	/// The back button acts like the hide button: it hides through the first ScreenHider in the
	/// children and plays the first UIButtonSound found.
	/// </summary>
	private void OnBackButtonPressed()
	{
		ScreenHider componentInChildren = GetComponentInChildren<ScreenHider>();
		if (componentInChildren != null)
		{
			componentInChildren.HideScreen();
		}
		UIButtonSound componentInChildren2 = GetComponentInChildren<UIButtonSound>();
		if (componentInChildren2 != null)
		{
			componentInChildren2.PlaySound();
		}
	}
}
