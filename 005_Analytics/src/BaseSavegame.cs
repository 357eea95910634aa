/*
 * Gives singleton save components a way to save or reset a named data file through the profile
 * manager, and a paired reader and writer for string-to-list dictionaries. The binary layout is an
 * int count followed by key and list pairs. ReadDictionary therefore expects exactly what
 * WriteDictionary produced, field for field.
 */
using BelmeZa;
using OptimizedSerialization;
using System;
using System.Collections.Generic;
using System.IO;


public abstract class BaseSavegame<T> : MonoSingleton<T> where T : MonoSingleton<T>
{
	protected void InvalidateSave(string aSaveName, bool aUserFolder)
	{
		ProfileManager.InstanceQuick.ResetDataFile(aSaveName, aUserFolder);
	}

	protected void Save(string aSaveName, bool aUserFolder)
	{
		ProfileManager.InstanceQuick.SaveDataToFile(aSaveName, aUserFolder);
	}

	protected void ReadDictionary(BinaryReader aReader, Dictionary<string, List<string>> aDic)
	{
		// Clearing first makes a read replace the contents. A key repeated in the stream makes Add
		// throw.
		aDic.Clear();

		int aCount;
		OptzSerializer<int>.Read(aReader, out aCount);

        string aKey;
        List<string> aValue = null;
		for (int i = 0; i < aCount; ++i)
		{
			OptzSerializer<string>.Read(aReader, out aKey);
			aDic.Add(aKey, null);
			OptzSerializer<List<string>, string>.Read(aReader, ref aValue);
			aDic[aKey] = aValue;
		}
	}

	protected void WriteDictionary(BinaryWriter aWriter, Dictionary<string, List<string>> aDic)
	{
		// The count is written first because ReadDictionary uses it to know how many pairs follow.
		OptzSerializer<int>.Write(aWriter, aDic.Count);

		foreach (string aKey in aDic.Keys)
		{
			OptzSerializer<string>.Write(aWriter, aKey);
			OptzSerializer<List<string>, string>.Write(aWriter, aDic[aKey]);
		}
	}
}
