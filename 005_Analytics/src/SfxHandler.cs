/*
 * Turns event data assets into AudioManager calls: a fixed sound, a random pick from a list, or a
 * sound played with a set probability, each named by its ESounds value.
 */
using BelmeZa;
using UnityEngine;

public class SfxHandler : UnityBehaviour
{
    // One generator for every handler, so calls close together still draw different values.
    static readonly System.Random s_Random = new System.Random();

    public void SfxEvent(Object aData)
    {
        var data = aData as SfxData;
        MonoSingleton<AudioManager>.Instance.PlaySound(data.Sound.ToString(), Vector3.zero, MonoSingleton<AudioManager>.Instance.gameObject.transform);
    }

    public void RandomSfxEvent(Object aData)
    {
        var data = aData as ChooseRandomSfxData;
        int listCount = data.ListSound.Count;
        System.Random rand = s_Random;
        // Next(n) yields 0 to n-1, so each list entry is equally likely.
        var chosenNum = rand.Next(listCount);
        ESounds sound = data.ListSound[chosenNum];
        MonoSingleton<AudioManager>.Instance.PlaySound(sound.ToString(), Vector3.zero, MonoSingleton<AudioManager>.Instance.gameObject.transform);
    }

    public void MayPlaySfxEvent(Object aData)
    {
        System.Random rand = s_Random;
        var num = rand.NextDouble();
        var data = aData as MayPlaySfxData;
        // NextDouble is below 1, so a Ratio of 0.3 plays about three calls in ten and a Ratio of 1
        // or more always plays.
        if (num <= data.Ratio)
        {
            MonoSingleton<AudioManager>.Instance.PlaySound(data.Sound.ToString(), Vector3.zero, MonoSingleton<AudioManager>.Instance.gameObject.transform);
        }
    }
}
