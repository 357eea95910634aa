/*
 * Shows tap prompts for the combo windows of the current Toa. It waits for a Toa, subscribes to
 * the loader's Toa changes, and attaches to that Toa's ComboHandler events. Window indexes 0 to 2
 * light the matching TapFeedback, and higher indexes mark the combo phase. m_LastIndex tracks the
 * highest lit prompt, so a QTE success marks every prompt up to it good, and a window end clears
 * them and plays Out. The In animation is held back in Update until fighting is allowed.
 */
using BelmeZa;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BasicTapFeedback : MonoBehaviour
{
	public List<TapFeedback> m_TapFeedback;

	private ComboHandler m_ComboHandler;
    private Animator m_Animator;
    /// <summary>
    /// -1 means no prompt is lit, which every loop over lit prompts relies on.
    /// </summary>
    private int m_LastIndex = -1;
    /// <summary>
    /// Set by a QTE success so that the next window end leaves the prompts as they are, once.
    /// </summary>
    private bool m_LastIsGood;
    private bool m_InCombo;
    /// <summary>
    /// Set when window 0 opens before fighting is allowed, so that Update plays In later.
    /// </summary>
    private bool m_WaitFightToBegin;


    /// <summary>
    /// Subscribing waits until a Toa exists, then registers the combo handler of that Toa.
    /// </summary>
    private IEnumerator Start()
    {
        m_Animator = GetComponent<Animator>();

        // RegisterComboHandler reads CurrentToa directly, so the subscription waits until one
        // exists.
        while (BattleLoaderTemp.Instance.CurrentToa == null)
        {
            yield return null;
        }

        BattleLoaderTemp.Instance.OnToaChange += OnToaChange;
        RegisterComboHandler();
    }

    private void Update()
    {
        if(MonoSingleton<BattleLoaderTemp>.IsInstantiated && m_WaitFightToBegin && BattleLoaderTemp.Instance.IsFightingCurrentlyAllowed)
        {
            m_Animator.ResetTrigger("Out");
            m_Animator.SetTrigger("In");
            m_WaitFightToBegin = false;
        }
    }

    private void RegisterComboHandler()
    {
        // Unregistered first, so the loader reporting the Toa already taken at Start adds nothing twice.
        UnregisterComboHandler();
		m_ComboHandler = BattleLoaderTemp.Instance.CurrentToa.GetComponent<ComboHandler>();
		m_ComboHandler.OnWindowStart += OnWindowStart;
		m_ComboHandler.OnWindowEnd += OnWindowEnd;
        m_ComboHandler.OnQTESucceed += OnQTESucceed;
    }

    private void OnQTESucceed()
    {
        if (m_LastIndex != -1)
        {
            m_LastIsGood = true;

            // With m_LastIndex 2, prompts 0, 1 and 2 all turn good.
            for (int i = 0; i <= m_LastIndex; ++i)
            {
                m_TapFeedback[i].Good();
            }
        }
    }

    private void OnWindowStart(int aIndex, float aWindowDuration)
    {
		if(aIndex == 0)
        {
            if (!BattleLoaderTemp.Instance.IsFightingCurrentlyAllowed)
            {
                m_WaitFightToBegin = true;
            }
            else
            {
                m_Animator.ResetTrigger("Out");
                m_Animator.SetTrigger("In");
            }

            ActivateWaitTapFeedback(0, aWindowDuration);
        }
		else if(aIndex == 1)
        {
			ActivateWaitTapFeedback(1, aWindowDuration);
		}
        else if(aIndex == 2)
        {
            ActivateWaitTapFeedback(2, aWindowDuration);
        }
        else
        {
            // For index 3 or above, m_InCombo makes OnWindowEnd return without clearing anything.
            m_InCombo = true;
        }
    }

    private void ActivateWaitTapFeedback(int aIndex, float aWindowDuration)
    {
        m_InCombo = false;

        // A window index at or below the last lit one means the sequence restarted. For example,
        // window 0 after window 2 ends prompts 2, 1 and 0 before lighting prompt 0.
        if (aIndex <= m_LastIndex)
        {
            for(int i = m_LastIndex; i >= 0; --i)
            {
                m_TapFeedback[i].EndWaitTap();
            }

            m_LastIndex = -1;
        }

        // An index with no TapFeedback in the list lights nothing.
        if (aIndex < m_TapFeedback.Count)
        {
            m_LastIndex = aIndex;
            m_TapFeedback[aIndex].WaitTap(aWindowDuration);
        }
    }

    private void OnWindowEnd()
    {
        if (m_InCombo)
            return;

        // After a success, the prompts stay shown as good and Out does not play for this window
        // end.
        if(m_LastIsGood)
        {
            m_LastIsGood = false;
            return;
        }

        if(m_LastIndex != -1)
        {
            for(int i = m_LastIndex; i >= 0; --i)
            {
                m_TapFeedback[i].EndWaitTap();
            }
        }

        m_Animator.ResetTrigger("In");
        m_Animator.SetTrigger("Out");

        m_LastIndex = -1;
    }

    private void UnregisterComboHandler()
    {
        if (m_ComboHandler != null)
        {
            m_ComboHandler.OnWindowStart -= OnWindowStart;
            m_ComboHandler.OnWindowEnd -= OnWindowEnd;
            m_ComboHandler.OnQTESucceed -= OnQTESucceed;
        }
    }

    private void OnToaChange(GameObject aNewToa, GameObject aOldToa)
    {
        // Resetting before swapping handlers keeps the old Toa's prompts from staying lit.
        ResetAll();

        if (aOldToa != null)
        {
            UnregisterComboHandler();
        }

        if(aNewToa != null)
        {
            RegisterComboHandler();
        }
    }

    private void ResetAll()
    {
        foreach(TapFeedback tapFeedback in m_TapFeedback)
        {
            tapFeedback.EndWaitTap();
        }

        m_InCombo = false;
        m_LastIsGood = false;
        m_LastIndex = -1;
    }

    private void OnDestroy()
    {
        // The guard keeps the unsubscribe from reaching for the loader Instance once it no longer
        // exists.
        if(MonoSingleton<BattleLoaderTemp>.IsInstantiated)
        {
            BattleLoaderTemp.Instance.OnToaChange -= OnToaChange;
        }
    }
}
