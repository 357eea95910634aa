/*
 * Attribute describing one tutorial step: its visual number, auto-display flag, level, screen,
 * enemy action, player action, analytics flag, health cap and delay.
 */
using System;

[AttributeUsage(AttributeTargets.All)]
public class TutorialStepAttribute : Attribute
{
    public int mVisualNumber;
    public bool mAutoDisplayVisual;

    public ETutorialLevel mLevel;
    public ETutorialScreen mFight;
    public int mEnemyAction;
    public EPlayerAction mPlayerAction;

    public bool mTrackAnalytics;

    public int mHealthCap;
    public int mDelay;

    /// <summary>
    /// Everything is stored as passed. If omitted, the health cap defaults to -1 and the delay to
    /// 0.
    /// </summary>
    public TutorialStepAttribute(int aVisualNumber, bool aAutoDisplay, ETutorialLevel aLevel
        , ETutorialScreen aFight, int aEnemyAction, EPlayerAction aPlayerAction, bool aTrackAnalytics, int aCapHealth = -1, int aDelay = 0)
    {
        mVisualNumber = aVisualNumber;
        mAutoDisplayVisual = aAutoDisplay;

        mLevel = aLevel;
        mFight = aFight;
        mEnemyAction = aEnemyAction;
        mPlayerAction = aPlayerAction;

        mTrackAnalytics = aTrackAnalytics;

        mHealthCap = aCapHealth;
        mDelay = aDelay;
    }
}
