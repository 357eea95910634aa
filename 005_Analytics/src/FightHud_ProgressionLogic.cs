using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fight HUD's own state: one head per enemy of the fight (current and dead ones marked), the
/// current hero's head, the drain warnings, and the block and power buttons that the tutorial
/// shows step by step. The block button's pressed icon follows the current hero's block requests.
/// </summary>
public class FightHud_ProgressionLogic : MonoBehaviour
{
	[System.Serializable]
	public class EnemyHead
	{
		public GameObject m_Root;
		public ImageIgloo m_Image;
		public GameObject m_Current;
		public GameObject m_Dead;
	}

	public Animator m_Animator;
	public FightPresentation fightPresentation;

	public List<EnemyHead> m_EnemyHeads;
	public ImageIgloo m_ToaHead;

	public GameObject m_HealthWarningFX;
	public GameObject m_GameUnityWarningFX;

	public GameObject m_BlockButton;
	public GameObject m_BlockButtonPressed;
	public GameObject m_BlockFeedback;
	public GameObject m_PowerButton;
	public GameObject m_PowerFeedback;

	private BlockHandler m_BlockHandler;
	private bool m_PreventBlockButtonUpdate;

	/// <summary>
	/// Heads past the fight's enemy count are hidden; the others start neither current nor dead.
	/// </summary>
	public void SetEnemyHeads(List<ProgressionStatsValues.EnemyAtDifficulty> aEnemies)
	{
		for (int i = 0; i < m_EnemyHeads.Count; i++)
		{
			m_EnemyHeads[i].m_Root.SetActive(i < aEnemies.Count);
			if (i < aEnemies.Count)
			{
				m_EnemyHeads[i].m_Image.ChangeSprite(EEnemyMap.GetValue(aEnemies[i].m_Enemy).m_SmallHeadImageName);
				m_EnemyHeads[i].m_Current.SetActive(false);
				m_EnemyHeads[i].m_Dead.SetActive(false);
			}
		}
	}

	public void SetEnemyHeadActive(int aIndex)
	{
		for (int i = 0; i < m_EnemyHeads.Count; i++)
		{
			m_EnemyHeads[i].m_Current.SetActive(i == aIndex);
		}
	}

	public void SetEnemyHeadDead(int aIndex)
	{
		m_EnemyHeads[aIndex].m_Current.SetActive(false);
		m_EnemyHeads[aIndex].m_Dead.SetActive(true);
	}

	/// <summary>
	/// Called whenever a hero enters the fight: shows its head and follows its block requests.
	/// </summary>
	public void UpdateToaHead(ETOA aToa)
	{
		m_ToaHead.ChangeSprite(EToaMapUtil.ToaConfig(aToa).SmallHeadImage);

		if (m_BlockHandler != null)
		{
			m_BlockHandler.OnBlockRequestingStarted -= onBlockRequestingStarted;
			m_BlockHandler.OnBlockRequestingEnded -= onBlockRequestingEnded;
		}
		GameObject toa = BattleLoaderTemp.Instance.CurrentToa;
		m_BlockHandler = (toa != null) ? toa.GetComponent<BlockHandler>() : null;
		if (m_BlockHandler != null)
		{
			m_BlockHandler.OnBlockRequestingStarted += onBlockRequestingStarted;
			m_BlockHandler.OnBlockRequestingEnded += onBlockRequestingEnded;
		}
		setBlockButtonPressed(false);
	}

	public void SetActiveHealthWarningFX(bool aActive)
	{
		m_HealthWarningFX.SetActive(aActive);
	}

	public void SetActiveGameUnityWarningFX(bool aActive)
	{
		m_GameUnityWarningFX.SetActive(aActive);
	}

	public void DisplayBlockButton(bool aDisplay)
	{
		m_BlockButton.SetActive(aDisplay);
	}

	public void DisplayPowerButton(bool aDisplay)
	{
		m_PowerButton.SetActive(aDisplay);
	}

	public void DisplayBlockFeedback(bool aDisplay)
	{
		m_BlockFeedback.SetActive(aDisplay);
	}

	public void DisplayPowerFeedback(bool aDisplay)
	{
		m_PowerFeedback.SetActive(aDisplay);
	}

	/// <summary>
	/// While set, block requests leave the pressed icon as it is (the tap that closes a tutorial
	/// window must not light it).
	/// </summary>
	public void PreventNextBlockButtonUpdate(bool aPrevent)
	{
		m_PreventBlockButtonUpdate = aPrevent;
	}

	private void OnDestroy()
	{
		if (m_BlockHandler != null)
		{
			m_BlockHandler.OnBlockRequestingStarted -= onBlockRequestingStarted;
			m_BlockHandler.OnBlockRequestingEnded -= onBlockRequestingEnded;
		}
	}

	private void onBlockRequestingStarted()
	{
		setBlockButtonPressed(true);
	}

	private void onBlockRequestingEnded()
	{
		setBlockButtonPressed(false);
	}

	private void setBlockButtonPressed(bool aPressed)
	{
		if (!m_PreventBlockButtonUpdate)
		{
			m_BlockButtonPressed.SetActive(aPressed);
		}
	}
}
