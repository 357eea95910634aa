/*
 * Persists battlefield progress in the "Progression" profile entry: the star flags earned on each
 * battlefield and the last reached and last unlocked battlefield ids. Init registers the callbacks
 * and loads the file as soon as the object is created. After RegisterProgressionManager, every
 * progression change event copies the manager's state into this object and writes it at once. The
 * stored layout is a battlefield count, then for each battlefield a star count followed by one
 * bool per star, then the two ids; version 1 files lack the two ids.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using BelmeZa;

public class SaveProgression : BaseSavegame<SaveProgression> {
    private const string PROFILE_SAVE_NAME = "Progression";
    private const int VERSION = 2;

    private const bool USER_FOLDER = true;

    /// <summary>
    /// Holds one battlefield's star flags, indexed by objective.
    /// </summary>
    private class BattlefieldInfo {
        public List<bool> StarAcquired = new List<bool>();
    }

    /// <summary>
    /// Set to true only after a version 1 or 2 file is read; stays false when no valid save was
    /// loaded.
    /// </summary>
    public bool m_SaveLoaded = false;


    private List<BattlefieldInfo> m_BattlefieldProgression = new List<BattlefieldInfo>();
    int m_LastReachedBattlefieldId = 0;
    int m_LastUnlockedBattlefieldId = 0;

    public SaveProgression() {

    }

    // Loaded when created, so that the manager creating it (in its Init) reads the save in its Start.
    protected override void Init() {
        BelmeZa.ProfileManager.InstanceQuick.Register(PROFILE_SAVE_NAME, new Action<BinaryReader, int>(OnLoad), new Action<BinaryWriter>(OnSave), new Action(OnReset), VERSION, USER_FOLDER, false);
        BelmeZa.ELoadResult res = BelmeZa.ProfileManager.InstanceQuick.LoadDataFromFile(PROFILE_SAVE_NAME, USER_FOLDER);

        if (res != BelmeZa.ELoadResult.SUCCESS)
        {
            InvalidateSave(PROFILE_SAVE_NAME, USER_FOLDER);
        }
    }

    private void onProgressionChanged(GameObject aGONotifier) {
        List<List<Boolean>> progress = BelmeZa.MonoSingleton<ProgressionManager>.Instance.GetAllBattlefieldStars();

        // With the same battlefield count, the existing entries are kept and each gets a fresh
        // copy of the manager's flags; otherwise the whole list is rebuilt to match the manager's
        // count.
        if (m_BattlefieldProgression.Count == progress.Count)
        {
            for (int i = 0; i < progress.Count; ++i)
            {
                m_BattlefieldProgression[i].StarAcquired = new List<bool>(progress[i]);
            }
        }
        else
        {
            m_BattlefieldProgression = new List<BattlefieldInfo>();
            for (int i = 0; i < progress.Count; ++i)
            {
                BattlefieldInfo tmp = new BattlefieldInfo();

                tmp.StarAcquired = progress[i];

                m_BattlefieldProgression.Add(tmp);
            }
        }

        m_LastReachedBattlefieldId = BelmeZa.MonoSingleton<ProgressionManager>.Instance.LastReachedBattlefieldId;
        m_LastUnlockedBattlefieldId = BelmeZa.MonoSingleton<ProgressionManager>.Instance.LastUnlockedBattlefieldId;
        // Every progression change triggers a write, so the file follows the manager without a
        // separate save call.
        SaveAll();
    }

    public void RegisterProgressionManager() {
        BelmeZa.MonoSingleton<ProgressionManager>.Instance.OnProgressionChanged += onProgressionChanged;
    }

    /// <summary>
    /// The write order must match ReadVersion1 followed by the two ids read in ReadVersion2.
    /// Example: two battlefields with [true,false] and [true], plus ids 2 and 2, write 2, 2, true,
    /// false, 1, true, 2, 2.
    /// </summary>
    private void OnSave(BinaryWriter aWriter) {

        int battlefieldCount = m_BattlefieldProgression.Count;
        OptimizedSerialization.OptzSerializer<int>.Write(aWriter, battlefieldCount);

        foreach (BattlefieldInfo field in m_BattlefieldProgression) {
            int starCount = field.StarAcquired.Count;

            OptimizedSerialization.OptzSerializer<int>.Write(aWriter, starCount);

            foreach (Boolean star in field.StarAcquired) {
                OptimizedSerialization.OptzSerializer<bool>.Write(aWriter, star);
            }
        }

        OptimizedSerialization.OptzSerializer<int>.Write(aWriter, m_LastReachedBattlefieldId);
        OptimizedSerialization.OptzSerializer<int>.Write(aWriter, m_LastUnlockedBattlefieldId);
    }



    public void SaveAll() {
        Save(PROFILE_SAVE_NAME, true);
    }

    private void OnLoad(BinaryReader aReader, int aVersion) {
        switch (aVersion) {
            // Version 1 files carry only the star lists, so the two ids keep their current values,
            // 0 on a fresh instance.
            case 1:
                ReadVersion1(aReader);
                m_SaveLoaded = true;
            break;
            case 2:
                ReadVersion2(aReader);
                m_SaveLoaded = true;
                break;
            default:
                ReadInvalidVersion(aVersion);
            break;
        }
    }

    private void ReadVersion1(BinaryReader aReader) {
        int battlefieldCount = 0;
        OptimizedSerialization.OptzSerializer<int>.Read(aReader, out battlefieldCount);

        List<BattlefieldInfo> newProg = new List<BattlefieldInfo>();

        // The new list replaces the current progression only after every battlefield has been
        // read.
        for (int i = 0; i < battlefieldCount; i++) {
            BattlefieldInfo newField = new BattlefieldInfo();
            newField.StarAcquired = new List<bool>();

            int starCount = 0;

            OptimizedSerialization.OptzSerializer<int>.Read(aReader, out starCount);

            for (int j = 0; j < starCount; j++) {
                bool star = false;
                OptimizedSerialization.OptzSerializer<bool>.Read(aReader, out star);
                newField.StarAcquired.Add(star);
            }

            newProg.Add(newField);
        }

        m_BattlefieldProgression = newProg;
    }

    private void ReadVersion2(BinaryReader aReader) {
        ReadVersion1(aReader);

        OptimizedSerialization.OptzSerializer<int>.Read(aReader, out m_LastReachedBattlefieldId);
        OptimizedSerialization.OptzSerializer<int>.Read(aReader, out m_LastUnlockedBattlefieldId);
    }

    private void OnReset() {
    }

    private void ReadInvalidVersion(int aVersion) {
        Debug.LogError("Invalid Progression save. Trying to read version " + aVersion + " while current version is " + VERSION);
        InvalidateSave(PROFILE_SAVE_NAME, USER_FOLDER);
    }

    public bool IsSaveExist() {
        if (BelmeZa.ProfileManager.InstanceQuick.FileExists(PROFILE_SAVE_NAME, USER_FOLDER) == EFileExistsResult.FILE_EXISTS)
            return true;
        return false;
    }

    public List<bool> GetBattleFieldProgression(int aIndex)
    {
        // An index past the end, or a null slot, returns null rather than a list; callers must
        // handle null.
        if (aIndex >= m_BattlefieldProgression.Count || m_BattlefieldProgression[aIndex] == null)
            return null;
        return m_BattlefieldProgression[aIndex].StarAcquired;
    }

    public int GetTotalStarsAcquired() {
        if (m_BattlefieldProgression == null)
            return 0;
        int total = 0;
        foreach (BattlefieldInfo field in m_BattlefieldProgression) {
            // Counts true flags across all battlefields: [true,false,true] and [true] give 3.
            total = total + field.StarAcquired.FindAll(x => x == true).Count;
        }

        return total;
    }

    public int GetLastReachedBattlefieldId()
    {
        return m_LastReachedBattlefieldId;
    }

    public int GetLastUnlockedBattlefieldId()
    {
        return m_LastUnlockedBattlefieldId;
    }
}
