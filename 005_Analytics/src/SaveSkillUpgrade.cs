/*
 * Persists upgrade currency in the "SkillUpgrade" profile entry: the unspent crystal count and the
 * crystals spent in each upgrade category. Init registers the callbacks and loads the file on
 * creation. After RegisterCurrencyManager and RegisterSkillManager, each change event refreshes
 * the matching field from its manager and writes the whole entry; OnDestroy removes both handlers.
 * The stored layout is the unspent count, then the category count, then one int per category.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using BelmeZa;

public class SaveSkillUpgrade : BaseSavegame<SaveSkillUpgrade> {
    private const string PROFILE_SAVE_NAME = "SkillUpgrade";
    private const int VERSION = 1;

    private const bool USER_FOLDER = true;

    /// <summary>
    /// Set to true at the end of ReadVersion1, so it stays false if no version 1 file was read.
    /// </summary>
    public bool m_SaveLoaded = false;

    private int m_UnspentCrystal = 0;

    private List<int> m_CrystalSpentPerUpgradeCategory = new List<int>();

    public SaveSkillUpgrade() {

    }

    // Loaded when created, so that the manager creating it (in its Init) reads the save in its Start.
    protected override void Init() {
        BelmeZa.ProfileManager.InstanceQuick.Register(PROFILE_SAVE_NAME, new Action<BinaryReader, int>(OnLoad), new Action<BinaryWriter>(OnSave), new Action(OnReset), VERSION, USER_FOLDER, false);
        BelmeZa.ELoadResult res = BelmeZa.ProfileManager.InstanceQuick.LoadDataFromFile(PROFILE_SAVE_NAME, USER_FOLDER);

        if (res != BelmeZa.ELoadResult.SUCCESS) {
            InvalidateSave(PROFILE_SAVE_NAME, USER_FOLDER);
        }
    }

    protected override void OnDestroy()
    {
        // Each handler is removed only when its manager reports IsInstantiated, so Instance is not
        // touched for a manager that is absent.
        if (BelmeZa.MonoSingleton<SkillManager>.IsInstantiated)
            BelmeZa.MonoSingleton<SkillManager>.Instance.OnSpentCrystalValuesChanged -= onSpentCrystalValuesChanged;
        if (BelmeZa.MonoSingleton<CurrencyManager>.IsInstantiated)
            BelmeZa.MonoSingleton<CurrencyManager>.Instance.OnUnspentCrystalValueChanged -= onUnspentCrytalValueChanged;

        base.OnDestroy();
    }

    public void RegisterSkillManager() {
        BelmeZa.MonoSingleton<SkillManager>.Instance.OnSpentCrystalValuesChanged += onSpentCrystalValuesChanged;
    }

    public void RegisterCurrencyManager() {
        BelmeZa.MonoSingleton<CurrencyManager>.Instance.OnUnspentCrystalValueChanged += onUnspentCrytalValueChanged;
    }

    private void onUnspentCrytalValueChanged() {
        m_UnspentCrystal = BelmeZa.MonoSingleton<CurrencyManager>.Instance.UnspentCrystal;
        SaveAll();
    }

    /// <summary>
    /// The list is rebuilt from the first three EUpgrade values (0, 1 and 2) in that order, so each
    /// index matches its category's enum value.
    /// </summary>
    private void onSpentCrystalValuesChanged() {
        m_CrystalSpentPerUpgradeCategory.Clear();
        
        for (int i = 0; i < 3; ++i) {
            int spent = BelmeZa.MonoSingleton<SkillManager>.Instance.GetSpentCrystalForUpgrade((EUpgrade)i);

            m_CrystalSpentPerUpgradeCategory.Add(spent);
        }
        
        SaveAll();
    }

    private void OnSave(BinaryWriter aWriter) {
        OptimizedSerialization.OptzSerializer<int>.Write(aWriter, m_UnspentCrystal);

        // The count is written before the values so ReadVersion1 knows how many ints follow.
        int numUpgradeCategory = m_CrystalSpentPerUpgradeCategory.Count;
        OptimizedSerialization.OptzSerializer<int>.Write(aWriter, numUpgradeCategory);

        foreach (int val in m_CrystalSpentPerUpgradeCategory) {
            OptimizedSerialization.OptzSerializer<int>.Write(aWriter, val);
        }
    
    }

    public List<int> GetSpentCrytalPerUpgradeCategory() {
        // Returns a copy, so callers can change it without altering what is saved.
        return new List<int>(m_CrystalSpentPerUpgradeCategory);
    }

    public void SaveAll() {
        Save(PROFILE_SAVE_NAME, true);
    }

    /// <summary>
    /// Only version 1 is readable; other versions are logged and the save is invalidated.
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
        // Clearing first keeps a repeated load from appending to values already held.
        m_CrystalSpentPerUpgradeCategory.Clear();

        OptimizedSerialization.OptzSerializer<int>.Read(aReader, out m_UnspentCrystal);

        int numUpgradeCategory = 0;
        OptimizedSerialization.OptzSerializer<int>.Read(aReader, out numUpgradeCategory);

        for (int i = 0; i < numUpgradeCategory; ++i) {
            int newVal = 0;
            OptimizedSerialization.OptzSerializer<int>.Read(aReader, out newVal);

            m_CrystalSpentPerUpgradeCategory.Add(newVal);
        }

        m_SaveLoaded = true;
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

    public int UnspentCrytal {
        get { return m_UnspentCrystal; }
    }
}
