/*
 * Serializable shake settings that can be edited in the Unity inspector. They cover position and
 * rotation amplitudes, a total duration with separate ease-in and ease-out times, local or world
 * space, a pulse period, and a priority used to choose between competing shakes.
 */
using System;
using UnityEngine;

/// <summary>
/// Simple structure to hold shaking properties.
/// </summary>
[Serializable]
public struct ShakeData
{
    [Tooltip("Shake position amplitude (X, Y, Z) (m)")]
    public Vector3 m_PosAmplitude;
    [Tooltip("Shake rotation amplitude (pitch, roll, yaw) (degree)")]
    public Vector3 m_RotAmplitude;
    [Tooltip("Shake duration (s)")]
    public float m_ShakeDuration;
    [Tooltip("Ease-in duration (s)")]
    public float m_EaseInDuration;
    [Tooltip("Ease-Out duration (s)")]
    public float m_EaseOutDuration;
    [Tooltip("Shake applied in local space?")]
    public bool m_LocalShake;
    [Tooltip("Pulsing shake length (duration of one (1) pulse, in seconds. Set to 0 for constant shake)")]
    public float m_ShakePeriod;
    [Tooltip("Priority (highest number is the one to shake)")]
    public float m_Priority;
}
