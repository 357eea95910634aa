/*
 * Sound plus the chance, as Ratio, that SfxHandler.MayPlaySfxEvent plays it.
 */
using UnityEngine;

public class MayPlaySfxData: ScriptableObject
{
    public ESounds Sound;
    public double Ratio;
}
