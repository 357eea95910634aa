/*
 * Plays one of several text-and-animator presentation parts chosen by an enum value, sets its text
 * to a translated term, then waits in a coroutine for the animation to end before hiding the part
 * and calling back. PlayAnim stores the index and callback in fields that WaitForAnim reads, so
 * they hold whatever the latest call set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class FightPresentation : MonoBehaviour
{
    [Serializable]
    public class FightPresentationPart
    {
        public Text m_Text;
        public Animator m_Animator;
    }

    /// <summary>
    /// Indexed by the EPresentationType value, so entry order must follow the enum:
    /// EPRESENTATION_FIGHT (3) uses the fourth part.
    /// </summary>
    public List<FightPresentationPart> m_FightPresentationPart;

    /// <summary>
    /// Indexed the same way; the EPRESENTATION_ENNEMY entry is not read, since enemy names come
    /// from EEnemyMap.
    /// </summary>
    public List<string> m_PresentationLocalisation;

    public enum EPresentationType
    {
        EPRESENTATION_WIN = 0,
        EPRESENTATION_LOSE,
        EPRESENTATION_ENNEMY,
        EPRESENTATION_FIGHT,
        EPRESENTATION_FAKE_LOSS
    }

    public void PlayAnim(EPresentationType aType, Action aCallback, EEnemy aEnnemy = EEnemy.PUNCHINGBAG)
    {
        m_Callback = aCallback;

        m_CurrentIndex = (int) aType;

        m_FightPresentationPart[m_CurrentIndex].m_Animator.gameObject.SetActive(true);

        if (aType == EPresentationType.EPRESENTATION_ENNEMY)
        {
            m_FightPresentationPart[m_CurrentIndex].m_Text.text =
                LocalizationManager.GetTermTranslation(EEnemyMap.Value[aEnnemy].m_LocalisedName);
        }
        else
        {
            m_FightPresentationPart[m_CurrentIndex].m_Text.text = LocalizationManager.GetTermTranslation(m_PresentationLocalisation[m_CurrentIndex]);
        }
        
        StartCoroutine("WaitForAnim");
    }

    private IEnumerator WaitForAnim()
    {
        // Checked once per frame, ending when RunningStateIsTag with 0 and the FightAnim tag
        // returns false.
        while (Function_Util.RunningStateIsTag(m_FightPresentationPart[m_CurrentIndex].m_Animator, 0, m_FightAnimTag))
        {
            //If animation not finished loop
            yield return 0;
        }

        m_FightPresentationPart[m_CurrentIndex].m_Animator.gameObject.SetActive(false);

        if (m_Callback != null)
        {
            m_Callback();
        }

    }

    //Used to know when to stop playing the anim

    private readonly string m_FightAnimTag = "FightAnim";

    private Action m_Callback;

    private int m_CurrentIndex;
}
