/*
 * Plays the comic strips listed in the ComicStripStruct passed as init info, fading each image in
 * and out with the Animator, and then hands control on once the list runs out. Start logs the
 * analytics events, hooks the back button, reads the struct and shows the first strip one frame
 * later. Each advance runs ShowNextComicStrip, then fadeOutThenGoodComicStrip, then
 * showGoodComicStripOrGoToBFSelector, then startFadeIn. The struct's m_IndexToShow is the cursor
 * they share, and m_IsFading blocks a second advance while a fade is still running.
 */
using BelmeZa;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Analytics;
using System.Collections.Generic;

public class ComicStripsScreen : UIScreenWithParams
{
    public EScreen m_BattlefieldSelector;
    public ImageIgloo m_Image;
    public Animator m_Animator;
    public ButtonIgloo m_NextButton;
    private ComicStripStruct m_ComicStripStruct;
    /// <summary>
    /// Set true when a fade coroutine starts and cleared once the animator reaches the tagged
    /// state; ShowNextComicStrip ignores calls while it is true.
    /// </summary>
    bool m_IsFading = false;

    private IEnumerator Start()
    {
        Flurry.Instance.LogFlowEvent(EScreen.ComicStrips);
        Flurry.Instance.LogStartComics();

        InputManager.Instance.OnBackButtonPressed += OnBackButtonPressed;
        m_ComicStripStruct = InitInfo as ComicStripStruct;

        m_NextButton.gameObject.SetActive(false);

        yield return null;

        showGoodComicStripOrGoToBFSelector();
    }

    protected override void OnDestroy()
    {
        InputManager.Instance.OnBackButtonPressed -= OnBackButtonPressed;
        base.OnDestroy();
    }

    void showGoodComicStripOrGoToBFSelector()
    {
        if (m_ComicStripStruct != null)
        {
            // With three entries, indices 0, 1 and 2 each show a strip, and index 3 falls through
            // to the end-of-sequence branch.
            if (m_ComicStripStruct.m_IndexToShow < m_ComicStripStruct.m_ComicStripToShow.Count)
            {
                ComicStripToShow t_CTS = EComicStripMap.Value[m_ComicStripStruct.m_ComicStripToShow[m_ComicStripStruct.m_IndexToShow]];

                Flurry.Instance.LogViewComics(t_CTS.m_ImageToShow);

                m_Image.ChangeAtlasAndSprite((AtlasIgloo)t_CTS.m_Atlas.target, t_CTS.m_ImageToShow);
                // The cursor moves forward only after the image is loaded, so the next call shows
                // the following entry.
                ++m_ComicStripStruct.m_IndexToShow;
                m_IsFading = true;
                StartCoroutine(startFadeIn());
            }
            else
            {
                Flurry.Instance.LogStopComics();
                // At the end, a supplied m_ComicStripsEnded callback comes first and this screen
                // is hidden. Otherwise a player with zero stars starts battlefield 1 through a
                // scene change. Anyone else gets a transition to m_BattlefieldSelector, and this
                // screen is hidden when that transition finishes.
                if (m_ComicStripStruct.m_ComicStripsEnded != null)
                {
                    m_ComicStripStruct.m_ComicStripsEnded();
                    ScreenManager.Instance.HideScreen(this);
                }
                else if (SaveProgression.Instance.GetTotalStarsAcquired() == 0)
                {
                    ProgressionManager.Instance.StartBattlefield(1);
                    GetComponent<SceneChangerAndScreenShower>().ChangeSceneAndShowScreen();
                }
                else
                {
                    TransitionManager.Instance.DoTransitionToScreen(m_BattlefieldSelector, () =>
                        {
                            ScreenManager.Instance.HideScreen(this);
                        });

                }
            }
        }
        else
        {
            Debug.LogWarning("CS Null D:");
        }
    }

    private IEnumerator startFadeIn()
    {
        m_Animator.SetTrigger("In");
        // Polls once per frame until layer 0 runs a state tagged "in"; the next button appears
        // only then.
        do
        {
            yield return null;
        }
        while (!Function_Util.RunningStateIsTag(m_Animator, 0, "in"));
        m_IsFading = false;

        m_NextButton.gameObject.SetActive(true);
    }

    private IEnumerator fadeOutThenGoodComicStrip()
    {
        // The Out trigger is set only after the animator reports that it is initialized.
        while (!m_Animator.isInitialized)
        {
            yield return null;
        }
        m_Animator.SetTrigger("Out");

        while (true)
        {
            yield return null;

            AnimatorStateInfo t_CurrentAnimatorInfo = m_Animator.GetCurrentAnimatorStateInfo(0);

            // Leaving the loop on the "out" tag clears m_IsFading and shows the next strip, or
            // ends the sequence.
            if (t_CurrentAnimatorInfo.IsTag("out"))
            {
                break;
            }
        }

        m_IsFading = false;

        showGoodComicStripOrGoToBFSelector();
    }

    public void ShowNextComicStrip()
    {
        // Repeated presses during a fade are dropped, so overlapping coroutines cannot skip
        // strips.
        if (!m_IsFading)
        {
            m_IsFading = true;
            StartCoroutine(fadeOutThenGoodComicStrip());
            m_NextButton.gameObject.SetActive(false);
        }
    }

    private void OnBackButtonPressed()
    {
        // The back button advances through a child NextComicStripShower when one exists; the
        // navigation sound plays either way.
        NextComicStripShower t_Shower = GetComponentInChildren<NextComicStripShower>();
        if (t_Shower != null)
        {
            t_Shower.NextComicStrip();
        }
        AudioManager.Instance.PlaySound(ESounds.ButtonNavigation_SFX.ToString(), 1, 0, 0);
    }
}
