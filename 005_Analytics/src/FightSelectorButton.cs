/*
 * Stores the chosen fight id and marks a fight as entered in ProgressionManager.
 */
using BelmeZa;
using UnityEngine;

public class FightSelectorButton : MonoBehaviour
{
    public void StartFight(int aInt)
    {
        MonoSingleton<ProgressionManager>.Instance.CurrentFightId = aInt;
        MonoSingleton<ProgressionManager>.Instance.HasEnteredInAFight = true;
    }
}
