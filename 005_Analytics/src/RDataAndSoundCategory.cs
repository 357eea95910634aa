/*
 * Serializable RData and SoundCategory pair used as the value type of ESoundBankMap.
 */
using BelmeZa;

[System.Serializable]
public class RDataAndSoundCategory : RDataAndEnum< SoundCategory >
{

}
