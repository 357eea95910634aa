using System.Collections;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Screen that covers ScreenManager.ChangeLevel: the intro plays, the level loads behind it,
    /// and the subclass calls EndLoading when its own loading is over, which plays the outro.
    /// </summary>
    public class UIScreenLoading : UIScreen
    {
        private const string STR_INTRO = "Intro";
        private const string STR_OUTRO = "Outro";

        /// <summary>
        /// Level being left and level being loaded, set by ScreenManager before Start.
        /// </summary>
        public RData m_PreviousScreen;
        public RData m_NextScreen;

        /// <summary>
        /// Plays the "Intro" and "Outro" states; without it both end at once.
        /// </summary>
        public Animator m_Animator;

        public bool IsOutroDone { get; private set; }

        public virtual Coroutine StartIntro()
        {
            return StartCoroutine(PlayAnimation(STR_INTRO, true));
        }

        public void EndLoading()
        {
            StartCoroutine(PlayAnimation(STR_OUTRO, false));
        }

        protected virtual void OnAnimationDoneCall(bool aIsIntro)
        {
            if (!aIsIntro)
            {
                IsOutroDone = true;
            }
        }

        private IEnumerator PlayAnimation(string aState, bool aIsIntro)
        {
            if (m_Animator != null)
            {
                m_Animator.Play(aState);
                yield return null;
                while (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                {
                    yield return null;
                }
            }
            OnAnimationDoneCall(aIsIntro);
        }
    }
}
