/*
 * Asset that names one ETutorialStep.
 */
using UnityEngine;

public class TutorialData : ScriptableObject
{
    public ETutorialStep m_TutorialStep;
}
