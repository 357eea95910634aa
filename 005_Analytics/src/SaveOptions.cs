/*
 * Saves and restores the volumes of four sound categories (music, UI effects, combat effects,
 * ambiance) in the "Options" profile entry. LoadOptions must be called explicitly, since Init is
 * empty. It registers the read, write and reset callbacks with the profile manager and loads the
 * file, calling InvalidateSave when the load does not succeed. The write and read callbacks handle
 * the four floats in the same fixed order, going through helpers that skip categories the
 * AudioController does not know. SaveAll writes the entry on demand.
 */
using UnityEngine;
using System;
using System.IO;
using BelmeZa;

public class SaveOptions : BaseSavegame<SaveOptions> {
    private const float DEFAULT_VOLUME = 1.0f;
    
    private const string OPTION_SAVE_NAME = "Options";
    
    private const int VERSION = 1;

    private const bool USER_FOLDER = true;



    public SaveOptions() {

    }

    public void LoadOptions() {
        // Registration comes before LoadDataFromFile so the manager has OnLoad to call with the
        // stored version.
        BelmeZa.ProfileManager.InstanceQuick.Register(OPTION_SAVE_NAME, new Action<BinaryReader, int>(OnLoad), new Action<BinaryWriter>(OnSave), new Action(OnReset), VERSION, USER_FOLDER, false);
        BelmeZa.ELoadResult res = BelmeZa.ProfileManager.InstanceQuick.LoadDataFromFile(OPTION_SAVE_NAME, USER_FOLDER);

        if (res != BelmeZa.ELoadResult.SUCCESS) {
            InvalidateSave(OPTION_SAVE_NAME, USER_FOLDER);
        }
    }

    protected override void Init() {
    }

    /// <summary>
    /// Only version 1 is readable; any other stored version is logged, the save is invalidated and
    /// the volumes are left unchanged.
    /// </summary>
    private void OnLoad(BinaryReader aReader, int aVersion) {
        switch (aVersion) {
            case VERSION:
                ReadVersion1(aReader);
            break;
            default:
                ReadInvalidVersion(aVersion);
            break;
        }
    }

    private void ReadVersion1(BinaryReader aReader) {
        // Values are read in the order OnSave writes them: music, UI, combat, ambiance. Changing
        // one order without the other assigns volumes to the wrong categories.
        float musicVol = 1;
        OptimizedSerialization.OptzSerializer<float>.Read(aReader, out musicVol);
        SetSoundCategoryVolume(SoundCategory.Music, musicVol);

        float UISoundVol = 1;
        OptimizedSerialization.OptzSerializer<float>.Read(aReader, out UISoundVol);
        SetSoundCategoryVolume(SoundCategory.UISFX, UISoundVol);

        float combatSoundVol = 1;
        OptimizedSerialization.OptzSerializer<float>.Read(aReader, out combatSoundVol);
        SetSoundCategoryVolume(SoundCategory.CombatSFX, combatSoundVol);

        float AmbianceSoundVol = 1;
        OptimizedSerialization.OptzSerializer<float>.Read(aReader, out AmbianceSoundVol);
        SetSoundCategoryVolume(SoundCategory.AmbianceSFX, AmbianceSoundVol);
    }

    private void OnSave(BinaryWriter aWriter) {
        // A category missing from the AudioController is written as 1.0, so the file always holds
        // four floats.
        float musicVol = GetSoundCategoryVolume(SoundCategory.Music);
        OptimizedSerialization.OptzSerializer<float>.Write(aWriter, musicVol);

        float UISoundVol = GetSoundCategoryVolume(SoundCategory.UISFX);
        OptimizedSerialization.OptzSerializer<float>.Write(aWriter, UISoundVol);

        float combatSoundVol = GetSoundCategoryVolume(SoundCategory.CombatSFX);
        OptimizedSerialization.OptzSerializer<float>.Write(aWriter, combatSoundVol);

        float ambianceSoundVol = GetSoundCategoryVolume(SoundCategory.AmbianceSFX);
        OptimizedSerialization.OptzSerializer<float>.Write(aWriter, ambianceSoundVol);
    }

    public void SaveAll() {
        Save(OPTION_SAVE_NAME, true);
    }

    /// <summary>
    /// Unlike SetSoundCategoryVolume, the reset sets all four categories to 1.0 without checking
    /// that they exist.
    /// </summary>
    private void OnReset() {
        AudioController.SetCategoryVolume(SoundCategory.Music.ToString(), DEFAULT_VOLUME);
        AudioController.SetCategoryVolume(SoundCategory.UISFX.ToString(), DEFAULT_VOLUME);
        AudioController.SetCategoryVolume(SoundCategory.CombatSFX.ToString(), DEFAULT_VOLUME);
        AudioController.SetCategoryVolume(SoundCategory.AmbianceSFX.ToString(), DEFAULT_VOLUME);
    }

    public bool IsSaveExist() {
        if (BelmeZa.ProfileManager.InstanceQuick.FileExists(OPTION_SAVE_NAME, USER_FOLDER) == EFileExistsResult.FILE_EXISTS)
            return true;
        return false;
    }

    private void ReadInvalidVersion(int aVersion) {
        Debug.LogError("Invalid o save. Trying to read version " + aVersion + " while current version is " + VERSION);
        InvalidateSave(OPTION_SAVE_NAME, USER_FOLDER);
    }

    /// <summary>
    /// A category counts as used when AudioController.GetCategory finds it by its enum name.
    /// </summary>
    private bool IsSoundCategoryUsed(SoundCategory aSoundCategory) {
        return AudioController.GetCategory(aSoundCategory.ToString()) != null;
    }

    private float GetSoundCategoryVolume(SoundCategory aSoundCategory) {
        return IsSoundCategoryUsed(aSoundCategory) ? AudioController.GetCategoryVolume(aSoundCategory.ToString()) : DEFAULT_VOLUME;
    }

    private void SetSoundCategoryVolume(SoundCategory aSoundCategory, float aVolume) {
        if (IsSoundCategoryUsed(aSoundCategory))
            AudioController.SetCategoryVolume(aSoundCategory.ToString(), aVolume);
    }
}
