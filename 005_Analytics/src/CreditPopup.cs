/*
 * Credit roll popup. Start adds one pooled instance per credit prefab to the generic pool group,
 * and the credits start once the group has loaded. StartCredits runs two coroutines that share
 * m_YOffset. spawnStuff stacks one entry per CreditsList item downward and subtracts each entry's
 * height from m_YOffset. ScrollCredits moves the parent up and adds the distance moved back to
 * m_YOffset. When m_YOffset reaches zero, it waits a delay and closes through the back-button
 * path.
 */
using UnityEngine;
using System.Collections.Generic;
using BelmeZa;
using I2.Loc;

public class CreditPopup : UIScreenWithParams
{
	/*Public members*/
	public RData[] 		m_CreditsParts;
	/// <summary>
	/// Local units per second; at 60 frames per second each step moves about 3.3 units.
	/// </summary>
	public const int	CREDIT_SCROLL_SPEED = 200;
	/// <summary>
	/// Seconds waited after scrolling ends before the popup closes itself.
	/// </summary>
	public float		m_DelayBeforeClosingCredits = 3.0f;
	public RectTransform m_CreditsScrollParent;
	public CreditsList 	m_CreditsListSO;

	/*Private members*/
	private float m_YOffset;
	/// <summary>
	/// Local y of the next entry's top edge. It only moves down, unlike m_YOffset, which the scroll
	/// also raises.
	/// </summary>
	private float m_SpawnYOffset;

	/// <summary>
	/// Entries in spawn order. Released slots become null, and m_IndexToCheckForDespawn points at
	/// the oldest entry not yet released.
	/// </summary>
	private List<RectTransform> 	m_ScrolllistSpawnedItems;
	private int					m_IndexToCheckForDespawn;

	private RectTransform			m_ContentRectTransform;
	/// <summary>
	/// World-space top and bottom of the viewport, measured once when credits start.
	/// </summary>
	private float 					m_ContentHigherY;
	private float					m_ContentLowerY;
	private float					m_ContentHeight;

	private PoolGroup				m_PoolGroup;

	//Constants
	public const string	GENERIC_POOL_NAME = "GenericPool";

	/*Unity functions*/
	/*Public methods*/
	// Use this for initialization
	private void Start()
	{
		preload();
	}

	private void preload()
	{
		m_PoolGroup = MonoSingleton<PoolManager>.Instance.GetPoolGroup(GENERIC_POOL_NAME);

		foreach(var credit in m_CreditsParts)
		{
			if(!m_PoolGroup.HasPool(credit))
			{
				m_PoolGroup.AddPool(credit, 1);
			}
		}
		
		// OnPoolLoad starts the credits, so no entry is taken from the pool before it is ready.
		m_PoolGroup.Load(OnPoolLoad);
	}

	private void OnPoolLoad(PoolGroup aPoolGroup)
	{
		StartCredits ();
	}

	private void StartCredits()
	{
		Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogFlowEvent (EScreen.Credits);
		MonoSingleton<InputManager>.Instance.OnBackButtonPressed += OnBackButtonPressed;
		// Together with the subtraction at the end, this adds the full parent height to the
		// distance scrolled. Example: parent height 400 and entries 3×50 give m_YOffset -550, so
		// scrolling stops after 550 units.
		m_YOffset -= m_CreditsScrollParent.rect.height / 2;
		m_SpawnYOffset = m_YOffset;
		StartCoroutine("ScrollCredits");
		m_ScrolllistSpawnedItems = new List<RectTransform>(m_CreditsListSO.m_CreditsList.Count);
		m_IndexToCheckForDespawn = 0;

		m_ContentRectTransform = m_CreditsScrollParent.parent.GetComponent<RectTransform>();
		m_ContentHigherY 	   = getRectHigherY(m_ContentRectTransform);
		m_ContentLowerY 	   = getRectLowerY(m_ContentRectTransform);
		m_ContentHeight 	   = m_ContentHigherY - m_ContentLowerY;

		// Runs at once until the first entry that lands far enough below the viewport, then
		// resumes frame by frame.
		StartCoroutine(spawnStuff());
		m_YOffset -= m_CreditsScrollParent.rect.height / 2;
	}

	private System.Collections.IEnumerator spawnStuff()
	{
		for(int i = 0; i < m_CreditsListSO.m_CreditsList.Count; i++)
		{
			// The enum value picks the prefab (TITLE 0, SUB_TITLE 1, NAME 2), so m_CreditsParts
			// must follow the enum order.
			GameObject tPart = m_PoolGroup.GetInstance(m_CreditsParts[(int)m_CreditsListSO.m_CreditsList[i].CreditPartType], null);

			RectTransform tTransform = tPart.GetComponent<RectTransform>();

			m_ScrolllistSpawnedItems.Add(tTransform);

			tTransform.SetParent(m_CreditsScrollParent);
			tTransform.localScale = Vector3.one;
			// With a centred pivot, placing the centre half a height below the offset makes this
			// entry's top meet the previous entry's bottom.
			tTransform.localPosition = new Vector3(0, m_SpawnYOffset - tTransform.rect.height / 2, 0);
			m_YOffset -= tTransform.rect.height;
			m_SpawnYOffset -= tTransform.rect.height;

			UnityEngine.UI.Text tText = tPart.GetComponentInChildren<UnityEngine.UI.Text>();

			string tTranslation = LocalizationManager.GetTermTranslation(m_CreditsListSO.m_CreditsList[i].LocalisationString);

			// An empty translation falls back to the raw term, so untranslated names still show.
			tText.text = (tTranslation == string.Empty) ? m_CreditsListSO.m_CreditsList[i].LocalisationString : tTranslation;

			// Pauses spawning while the entry's bottom is more than an eighth of the viewport
			// height below it. Example: viewport bottom 0 and height 800 pause while the bottom is
			// under -100.
			while(getRectLowerY(tTransform) < m_ContentLowerY - m_ContentHeight / 8)
			{
				yield return null;
			}
		}
	}

	protected override void OnDestroy()
	{
		if(MonoSingleton<InputManager>.IsInstantiated)
		{
			MonoSingleton<InputManager>.Instance.OnBackButtonPressed -= OnBackButtonPressed;
		}

		// Null slots were already returned by doUnloadLogic and are skipped.
		for(int i = 0; i < m_ScrolllistSpawnedItems.Count; i++)
		{
			if(m_ScrolllistSpawnedItems[i] == null)
				continue;

			m_PoolGroup.ReleaseInstance(m_ScrolllistSpawnedItems[i].gameObject);
		}
		base.OnDestroy();
	}

	#region CreditRoll enum / struct
	public enum ECreditsPart
	{
		TITLE,
		SUB_TITLE,
		NAME
	}
	
	[System.Serializable]
	public struct CreditPart
	{
		public ECreditsPart		CreditPartType;
		public string 			LocalisationString;
	}
	#endregion

	/// <summary>
	/// doUnloadLogic runs after each yield, so at most one entry is released per frame.
	/// </summary>
	System.Collections.IEnumerator ScrollCredits()
	{
		while (m_YOffset < 0)
		{
			Vector3 newPosition = m_CreditsScrollParent.localPosition;

			newPosition.y += CREDIT_SCROLL_SPEED * Time.deltaTime;
			m_YOffset += CREDIT_SCROLL_SPEED * Time.deltaTime;

			m_CreditsScrollParent.localPosition = newPosition;

			yield return null;

			doUnloadLogic();
		}

		yield return new WaitForSeconds(m_DelayBeforeClosingCredits);

		OnBackButtonPressed();
	}

	/// <summary>
	/// Only the oldest unreleased entry is checked, and it is released once its lowest corner rises
	/// above the viewport top.
	/// </summary>
	private void doUnloadLogic()
	{
		if(m_IndexToCheckForDespawn < m_ScrolllistSpawnedItems.Count && getRectLowerY(m_ScrolllistSpawnedItems[m_IndexToCheckForDespawn]) > m_ContentHigherY)
		{
			m_PoolGroup.ReleaseInstance(m_ScrolllistSpawnedItems[m_IndexToCheckForDespawn].gameObject);
			m_ScrolllistSpawnedItems[m_IndexToCheckForDespawn] = null;
			++m_IndexToCheckForDespawn;
		}
	}

	/// <summary>
	/// Takes the minimum y of the four world corners, so rotated or scaled rects are measured
	/// correctly.
	/// </summary>
	private float getRectLowerY(RectTransform aRectTransform)
	{
		float returnValue = float.MaxValue;
		Vector3[] rectCorners = new Vector3[4];
		
		aRectTransform.GetWorldCorners(rectCorners);
		
		foreach ( Vector3 edge in rectCorners )
		{
			if(edge.y < returnValue)
			{
				returnValue = edge.y;
			}
		}
		
		return returnValue;
	}
	
	private float getRectHigherY(RectTransform aRectTransform)
	{
		float returnValue = float.MinValue;
		Vector3[] rectCorners = new Vector3[4];
		
		aRectTransform.GetWorldCorners(rectCorners);
		
		foreach ( Vector3 edge in rectCorners )
		{
			if(edge.y > returnValue)
			{
				returnValue = edge.y;
			}
		}
		
		return returnValue;
	}

	/// <summary>
	/// Also called by ScrollCredits when the roll ends, so a manual back and the automatic end
	/// close the popup the same way.
	/// </summary>
	private void OnBackButtonPressed()
	{
		ShowBFSelector();
		ScreenHider scHider = GetComponentInChildren<ScreenHider>();
		if(scHider != null)
		{
			scHider.HideScreen();
		}
		UIButtonSound btnSound = GetComponentInChildren<UIButtonSound>();
		if(btnSound != null)
		{
			btnSound.PlaySound();
		}
	}

	public void ShowBFSelector(){
		BattlefieldSelector.Instance.ShowBFSelector();
	}
}
