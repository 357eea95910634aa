/*
 * Names one sound for SfxHandler.SfxEvent to play.
 */
using UnityEngine;

public class SfxData : ScriptableObject
{
    public ESounds Sound;
}
