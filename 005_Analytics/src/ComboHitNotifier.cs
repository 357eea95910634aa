using UnityEngine;
using BelmeZa;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows localized hit words whose scale and colour depend on the combo position; m_HitScale and
/// m_HitColor need at least as many entries as m_HitTermsLocalization.
/// </summary>
public class ComboHitNotifier : MonoBehaviour
{
	/*Public members*/
	public List<string> 	m_HitTermsLocalization;
	public List<Vector3>	m_HitScale;
	public List<Color>		m_HitColor;
	public Animator 		m_ComboHitAnimator;
	public UnityEngine.UI.Text      m_TextField;
	public RectTransform	m_TextPanel;

	/*Private members*/
	private ComboHandler m_ComboHandler;
	private AttackID	 m_LastAttackId;
	private int			 m_CurrentNotificationIndex = -1;
	
	/*Unity functions*/
	/*Public methods*/
	private IEnumerator Start ()
	{
		// Waits for a first Toa before subscribing, then registers the handler of that first Toa.
		while(MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa == null)
		{
			yield return null;
		}

		MonoSingleton<BattleLoaderTemp>.Instance.OnToaChange += OnToaChange;
		RegisterComboHandler();
	}

	private void RegisterComboHandler ()
	{
		// Unregistered first, so the loader reporting the Toa already taken at Start adds nothing twice.
		UnregisterComboHandler();
		m_ComboHandler = MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.GetComponent<ComboHandler>();
		m_ComboHandler.OnHit 		+= OnHit;
		m_ComboHandler.OnReady 		+= OnReady;
		m_ComboHandler.OnWindowEnd 	+= OnWindowEnd;
	}
	
	private void UnregisterComboHandler ()
	{
		if(m_ComboHandler != null)
		{
			m_ComboHandler.OnHit 		-= OnHit;
			m_ComboHandler.OnReady 		-= OnReady;
			m_ComboHandler.OnWindowEnd 	-= OnWindowEnd;
		}
	}


	/// <summary>
	/// The previous word animates out before the new one is shown.
	/// </summary>
	private void OnHit (AttackData aAttack)
	{
		HideLastHitNotification();
		ShowHitNotification(aAttack);
	}

	private void OnReady ()
	{
		m_CurrentNotificationIndex = -1;
		m_LastAttackId = AttackID.Attack_None;
	}

	private void OnWindowEnd ()
	{
		HideLastHitNotification();
	}

	private void HideLastHitNotification ()
	{
		m_ComboHitAnimator.SetTrigger("Out");
	}

	private void ShowHitNotification (AttackData aAttack)
	{
		//If no terms, don't show notifications
		if (m_HitTermsLocalization != null)
		{
			if(Combat_Util.IsWeakMeleeAttack(aAttack.id_Attack))
			{// classic attack
				if(Combat_Util.IsWeakMeleeAttack(m_LastAttackId))
				{// Last attack was also a classic attack (POW(normal) POW POW BAM(color just changed))
					// Weak hits cycle indices 0, 1, 2, 0, ...; e.g. from 2 the next weak hit gives
					// 0.
					m_CurrentNotificationIndex = ++m_CurrentNotificationIndex % 3;
				}
				else if (Combat_Util.IsPowerAttack(m_LastAttackId) || m_LastAttackId == AttackID.Attack_None)
				{// last attack was a power attack or we hit nothing (POW POW (pow with normal color))
					m_CurrentNotificationIndex = 0;
				}
			}
			else if(Combat_Util.IsPowerAttack(aAttack.id_Attack))
			{// last attack was a combo attack change intensity
				if(m_LastAttackId == AttackID.Attack_None)
				{//First attack can't be a bam
					// Index is left unchanged here, so a stale value from before OnReady can still
					// be shown.
					Debug.LogWarning("Straigth to a power atk ?");
				}
				else if(m_LastAttackId == AttackID.Attack_Dodge_900)
				{//if we dodgeed back we had a counter attack so it says BAM
					m_CurrentNotificationIndex = 3;
				}
				else if(Combat_Util.IsWeakMeleeAttack(m_LastAttackId))
				{// power attack => this is a combo finisher BAM !
					m_CurrentNotificationIndex = 3;
				}
				else if(Combat_Util.IsPowerAttack(m_LastAttackId))
				{// Basic combo POW POW
					// Consecutive power hits climb one step each and are clamped to the last term
					// below.
					m_CurrentNotificationIndex++;
				}
			}
			else if(aAttack.id_Attack == AttackID.Attack_Dodge_900)
			{
				// A dodge shows nothing and remembers itself so the next power hit shows index 3.
				m_CurrentNotificationIndex = -1;
			}

			m_LastAttackId = aAttack.id_Attack;

			// Ensure the moveset isn't missing something
			if(m_CurrentNotificationIndex >= m_HitTermsLocalization.Count)
			{
				m_CurrentNotificationIndex = m_HitTermsLocalization.Count - 1;
			}
			// -1 means no word for this hit.
			if(m_CurrentNotificationIndex == -1)
			{
				return;
			}

			// Display the notification
			m_TextPanel.transform.localScale = m_HitScale[m_CurrentNotificationIndex];
			m_TextField.color = m_HitColor[m_CurrentNotificationIndex];
			m_ComboHitAnimator.gameObject.SetActive(true);
			m_ComboHitAnimator.SetTrigger("In");
			m_TextField.text = m_HitTermsLocalization[m_CurrentNotificationIndex];
		}
		else
		{
			m_CurrentNotificationIndex = -1;
		}
	}

	private void OnToaChange(GameObject aNewToa, GameObject aOldToa)
	{
		// Unregistering uses the stored handler, not the one from aOldToa.
		if(aOldToa != null)
		{
			UnregisterComboHandler();
		}

		if(aNewToa != null)
		{
			RegisterComboHandler();
		}
	}
	
	private void OnDestroy ()
	{
		if(MonoSingleton<BattleLoaderTemp>.IsInstantiated)
		{
			MonoSingleton<BattleLoaderTemp>.Instance.OnToaChange -= OnToaChange;
		}
	}
}
