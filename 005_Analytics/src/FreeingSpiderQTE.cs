/*
 * Runs a back-and-forth drag prompt in which the sphere follows the pointer horizontally inside
 * the capture area while a drag is active. The sphere's position, as a 0 to 1 ratio, marks a left
 * zone and a right zone as reached. Reaching both, in either order, counts one swipe and clears
 * the marks. When the count equals the requested amount, success is reported; End always reports
 * failure. OnBeginDrag and OnEndDrag must bracket the gesture, Begin shows the prompt, and the end
 * of the Out animation hides it through the dispatcher hooked in Start.
 */
using UnityEngine;
using System;
using BelmeZa;

public class FreeingSpiderQTE : MonoBehaviour, IQTE
{
    public Animator m_Animator;
    public RectTransform m_Parent;
    public RectTransform m_Sphere;
    public RectTransform m_CaptureArea;

    public Camera m_Camera;

    /// <summary>
    /// Requested swipes, taken from the parameter Amount.
    /// </summary>
    private int m_NbSwipeWanted;
    private int m_CurrentNbSwipe;

    private bool m_IsDragging;
    /// <summary>
    /// Zone marks are sticky: once set, they stay set until both are set and CheckSwipe clears
    /// them, and a new drag does not clear them.
    /// </summary>
    private bool m_LeftTargetReached;
    private bool m_RightTargetReached;

    public ImageIgloo m_LeftArrow;
    public ImageIgloo m_RightArrow;
    public Color m_Green = new Color(165.0f / 255.0f, 1, 9.0f / 255.0f);

    private static readonly int m_ResetTrigger = Animator.StringToHash("Restart");
    private static readonly int m_InTrigger = Animator.StringToHash("In");
    private static readonly int m_OutTrigger = Animator.StringToHash("Out");

    public event Action<BaseQTEEventArgs> QTECompleted = delegate { };

    private void Start()
    {
        m_Animator.GetComponent<QTEAnimEventDispatcher>().OnQTEOutEndedEvent += OnQTEOutEnded;
    }

    private void OnDestroy()
    {
        m_Animator.GetComponent<QTEAnimEventDispatcher>().OnQTEOutEndedEvent -= OnQTEOutEnded;
    }

    private void OnQTEOutEnded()
    {
        m_Animator.gameObject.SetActive(false);
    }

    public void OnBeginDrag()
    {
        m_IsDragging = true;
        // Swipes count only within one continuous drag; starting a new drag restarts the count.
        m_CurrentNbSwipe = 0;
    }

    public void OnEndDrag()
    {
        m_IsDragging = false;
    }

    private void LateUpdate()
    {
        if (m_IsDragging)
        {
            Vector2 newPos = GetDragLocalPos();

            // Flaky y Axis : http://answers.unity3d.com/questions/1279667/how-to-drag-along-a-line-in-ugui.html

            newPos.y = m_Sphere.localPosition.y;

            // Insetting by half the sphere width keeps the sphere fully inside the area. For
            // example, an area from -200 to 200 with width 100 gives -150 to 150, and x -45 gives
            // ratio 105/300 = 0.35, which marks the left zone.
            float minPosX = m_CaptureArea.rect.xMin + m_Sphere.rect.width * 0.5f;
            float maxPosX = m_CaptureArea.rect.xMax - m_Sphere.rect.width * 0.5f;

            newPos.x = Mathf.Clamp(newPos.x, minPosX, maxPosX);

            m_Sphere.localPosition = newPos;

            float ratio = Mathf.Clamp01((newPos.x - minPosX) / (maxPosX - minPosX));

            m_LeftTargetReached = m_LeftTargetReached ? m_LeftTargetReached : ratio <= 0.35f;
            m_RightTargetReached = m_RightTargetReached ? m_RightTargetReached : ratio >= 0.65f;

            CheckSwipe();
        }

        // Arrow colours refresh every frame, dragging or not, so they also show marks left from an
        // earlier drag.
        m_LeftArrow.color = m_LeftTargetReached ? m_Green : Color.white;
        m_RightArrow.color = m_RightTargetReached ? m_Green : Color.white;
    }

    private Vector2 GetDragLocalPos()
    {
        Vector2 localPoint;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_Parent, Input.mousePosition, m_Camera, out localPoint);

        return localPoint;
    }

    private void CheckSwipe()
    {
        if (m_LeftTargetReached && m_RightTargetReached)
        {
            m_CurrentNbSwipe++;
            m_LeftTargetReached = false;
            m_RightTargetReached = false;
        }

        // Equality is checked after each possible swipe, so with an amount of zero the first
        // dragging frame already succeeds.
        if (m_CurrentNbSwipe == m_NbSwipeWanted)
        {
            m_IsDragging = false;
            CompletedWithSuccess();
        }
    }

    #region IQTE

    public QTE_Type Type
    {
        get
        {
            return QTE_Type.FreeingSpider;
        }
    }

    public void Begin(BaseQTEParams aParams)
    {
        m_NbSwipeWanted = aParams.Amount;
        m_CurrentNbSwipe = 0;

        m_Animator.gameObject.SetActive(true);
        m_Animator.SetTrigger(m_InTrigger);

        if ( MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.FreeSpider )
        {
            MonoSingleton<TutorialManager>.Instance.ShowTuturialScreen();
        }
    }

    public void End()
    {
        CompletedWithFailure();
    }

    public void Abort()
    {
    }
    #endregion

    private void CompletedWithSuccess()
    {
        // The result is reported before the Out trigger; in the tutorial's spider step, success
        // advances the tutorial and failure marks the step failed.
        QTECompleted(BaseQTEEventArgs.Success);

        m_Animator.SetTrigger(m_OutTrigger);
        Abort();

        if ( MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.FreeSpider )
        {
            MonoSingleton<TutorialManager>.Instance.NextStep();
        }
    }

    private void CompletedWithFailure()
    {
        QTECompleted(BaseQTEEventArgs.Failure);

        m_Animator.SetTrigger(m_OutTrigger);
        Abort();

        if (MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.FreeSpider )
        {
            MonoSingleton<TutorialManager>.Instance.StepFailed();
        }
    }
}
