/*
 * Swipe QTE that offers a set of directions. Begin shows the arrows listed in SwipeOptions and
 * plays the In animation. While capturing, Update runs the SwipeDetector base, whose
 * OnSwipeCompleted reports success with the chosen direction if it was offered and failure
 * otherwise. Each outcome raises QTECompleted, plays feedback, stops capture and logs the result
 * through Flurry, and End reports failure if no swipe gave a result first. ActivationCount rises
 * on Begin and falls as each out animation ends, and the animator object is hidden only when it
 * reaches 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;

public class ChoiceSwipeQTE : SwipeDetector, IQTE
{
    #region QTE_Methods
    int m_ActivationCount;


    public int ActivationCount
    {
        get { return m_ActivationCount; }
    }
    public event Action<BaseQTEEventArgs> QTECompleted;

    public Animator ChoiceSwipe;
    public GameObject Left;
    public GameObject Right;
    public GameObject Up;
    public GameObject Down;

    /// <summary>
    /// Filled in Start with one arrow per direction; Add throws on a repeated key, so Start must
    /// run only once.
    /// </summary>
    Dictionary<SwipeDirection, GameObject> Directions = new Dictionary<SwipeDirection, GameObject>();
    protected override void Start()
    {
        base.Start();

        Directions.Add(SwipeDirection.Down, Down);
        Directions.Add(SwipeDirection.Up, Up);
        Directions.Add(SwipeDirection.Right, Right);
        Directions.Add(SwipeDirection.Left, Left);
        ChoiceSwipe.GetComponent<QTEAnimEventDispatcher>().OnQTEOutEndedEvent += OnQTEOutEnded;

        MonoSingleton<TimeScaleManager>.Instance.OnGamePause += OnQTEPause;
        MonoSingleton<TimeScaleManager>.Instance.OnGameResume += OnQTEResume;
    }

    private void OnDestroy()
    {
        ChoiceSwipe.GetComponent<QTEAnimEventDispatcher>().OnQTEOutEndedEvent -= OnQTEOutEnded;
        if( MonoSingleton<TimeScaleManager>.IsInstantiated )
        {
            MonoSingleton<TimeScaleManager>.Instance.OnGamePause -= OnQTEPause;
            MonoSingleton<TimeScaleManager>.Instance.OnGameResume -= OnQTEResume;
        }
    }


    public QTE_Type Type { get { return QTE_Type.ChoiceSwipe; } }

    List<SwipeDirection> ExpectedDirections;

    /// <summary>
    /// Raised by the animator's dispatcher at the end of an out animation; overlapping Begins keep
    /// the object active until every out animation has ended.
    /// </summary>
    public void OnQTEOutEnded()
    {
        m_ActivationCount--;
        if( m_ActivationCount == 0 )
            ChoiceSwipe.gameObject.SetActive(false);
    }


    void DisplayChoices(List<SwipeDirection> aChoices)
    {
        aChoices.ForEach((choice) => {
            // A choice outside the four keys throws KeyNotFoundException.
            Directions[choice].SetActive(true);
        });
    }

    void CollapseAllChoices()
    {
        Function_Util.ForeachValue(Directions, (GameObject obj) =>
        {
            obj.SetActive(false);
        });
    }


    //Animator Properties codification
    int In = Animator.StringToHash("In");
    /// <summary>
    /// Trigger hashes are computed once per instance and reused on every SetTrigger.
    /// </summary>
    int FeedbackBad = Animator.StringToHash("OutBad");

    /// <summary>
    /// Maps the chosen direction to its own success out-animation trigger.
    /// </summary>
    Dictionary<SwipeDirection, int> FeedbackGood = new Dictionary<SwipeDirection,int> {
        {SwipeDirection.Up, Animator.StringToHash("OutGoodUp")},
        {SwipeDirection.Down, Animator.StringToHash("OutGoodDown")},
        {SwipeDirection.Left, Animator.StringToHash("OutGoodLeft")},
        {SwipeDirection.Right, Animator.StringToHash("OutGoodRight")},
    };

    public void Begin(BaseQTEParams aParams)
    {
        ExpectedDirections = aParams.SwipeOptions;
        capturingSwipe = true;
        // Paired with the decrement in OnQTEOutEnded.
        m_ActivationCount++;
        ChoiceSwipe.gameObject.SetActive(true);
        // Hides every arrow first, so arrows left from an earlier round do not stay visible.
        CollapseAllChoices();
        DisplayChoices(ExpectedDirections);
        ChoiceSwipe.SetTrigger(In);

        if(MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.PowerAttack)
        {
            MonoSingleton<TutorialManager>.Instance.ShowTuturialScreen();
        }
    }

    /// <summary>
    /// Reports failure only while no swipe has given a result yet, so QTECompleted is raised once.
    /// </summary>
    public void End()
    {
        //must be called by the level when the allotted time to the QTE has expired
        if (capturingSwipe)
            CompletedWithFailure();
    }

    public void Abort()
    {
        capturingSwipe = false;
    }
    #endregion // QTE_Methods

    bool capturingSwipe;

    /// <summary>
    /// While not capturing, the base swipe detection does not run at all, so no late swipe can
    /// report a second result.
    /// </summary>
    public override void Update()
    {
        if (capturingSwipe)
        {
            base.Update();
        }
    }

    #region Swipe_Callback

    /// <summary>
    /// Any swipe decides the outcome: a direction not in SwipeOptions counts as failure at once.
    /// </summary>
    protected override void OnSwipeCompleted(SwipeDirection aDirection)
    {
        if (ExpectedDirections.Contains(aDirection))
        {
            CompletedWithSuccess(aDirection);
        }
        else
        {
            CompletedWithFailure();
        }
    }
    #endregion // SwipeCallback

    #region Utils
    /// <summary>
    /// Subscribers run before the feedback trigger is set and before capture stops.
    /// </summary>
    void CompletedWithSuccess(SwipeDirection ChosenDirection)
    {
        if (QTECompleted != null)
        {
            QTECompleted(ChoiceQTEEventArgs.Choose(ChosenDirection));
        }

        ChoiceSwipe.SetTrigger(FeedbackGood[ChosenDirection]);
        // Stopping capture makes a later End call report nothing.
        Abort();
        Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogQTE( QTE_Type.ChoiceSwipe, true );

        if(MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.PowerAttack)
        {
            MonoSingleton<TutorialManager>.Instance.NextStep();
        }
    }

    private void CompletedWithFailure()
    {
        if (QTECompleted != null)
        {
            QTECompleted(BaseQTEEventArgs.Failure);
        }

        ChoiceSwipe.SetTrigger(FeedbackBad);
        Abort();
        Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogQTE( QTE_Type.ChoiceSwipe, false );
    }
    #endregion // Utils


    /// <summary>
    /// Speed 0 freezes the arrow animation during a pause; resume puts it back to normal speed.
    /// </summary>
    private void OnQTEPause()
    {
        ChoiceSwipe.speed = 0f;
    }

    private void OnQTEResume()
    {
        ChoiceSwipe.speed = 1f;
    }
}
