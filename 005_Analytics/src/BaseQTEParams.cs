/*
 * Serializable settings handed to a QTE's Begin call; ChoiceSwipeQTE in this document reads only
 * SwipeOptions, the list of directions it accepts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BaseQTEParams
{
    public QTE_Type QTEType;
    public SwipeDirection Direction;
    public int Amount;
    public float Delay;
    public float Duration;
    /// <summary>
    /// Starts true for every new instance unless the serialized data sets it otherwise.
    /// </summary>
    public bool CountDown  = true;
    public List<SwipeDirection> SwipeOptions = new List<SwipeDirection>();
    public AnimationCurve EnemyForceCurve;
    public float PlayerForcePerTap;
    public float ForceToReach;
    public float OpposedForceSpeed;
}
