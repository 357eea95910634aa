/*
 * Sound list from which SfxHandler.RandomSfxEvent picks one entry, each equally likely.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChooseRandomSfxData : ScriptableObject
{
    public List<ESounds> ListSound;
}
