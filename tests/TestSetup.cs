using System;
using System.IO;
using System.Reflection;
using BelmeZa;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene and one clock for the whole process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What every test class starts and ends with, and how a test sets what the game keeps private.
/// </summary>
public static class TestSetup
{
	public const BindingFlags ANY = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

	/// <summary>
	/// Resets the engine and forgets what outlives a reset: the fight input switch, the RData
	/// dictionary, the lazily loaded maps and data, and the analytics singleton, which once destroyed
	/// stays gone for the rest of the process.
	/// </summary>
	public static void Forget()
	{
		EngineHost.Reset();
		TapDetector.ToggleFightInput(true);
		Set(typeof(RDataDictionary), "s_Values", null);
		foreach (Type lMap in new[] { typeof(EScreenMap), typeof(ESoundBankMap), typeof(EComicStripMap), typeof(ESceneMap), typeof(ECutsceneMap) })
		{
			Set(lMap, "m_Mapper", null);
		}
		Set(typeof(SODataAccess<SkillModifierSO>), "m_Rdata", null);
		Set(typeof(SODataAccess<SkillModifierSO>), "m_Instance", null);
		Set(typeof(Analytics.MonoSingleton<Analytics.Flurry>), "s_IsDestroyed", false);
	}

	/// <summary>
	/// Sets a field or property of any access, on an object or (given a Type) a static one.
	/// </summary>
	public static void Set(object aTarget, string aField, object aValue)
	{
		Type lType = aTarget as Type ?? aTarget.GetType();
		for (; lType != null; lType = lType.BaseType)
		{
			FieldInfo lField = lType.GetField(aField, ANY);
			PropertyInfo lProp = lField == null ? lType.GetProperty(aField, ANY) : null;
			if (lField != null || lProp != null)
			{
				object lOn = aTarget is Type ? null : aTarget;
				if (lField != null) lField.SetValue(lOn, aValue); else lProp.SetValue(lOn, aValue);
				return;
			}
		}
		throw new MissingFieldException(aField);
	}
}

/// <summary>
/// The start as Player runs it, on the game's own assets and a fresh data folder, after the game's
/// statics are forgotten; they are forgotten again after the test.
/// </summary>
public abstract class BootedTest : IDisposable
{
	private readonly string m_Data = Directory.CreateTempSubdirectory("boot").FullName;

	protected BootedTest()
	{
		EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		Boot();
	}

	/// <summary>
	/// Starts the game again on the same data folder, so what it saved is loaded.
	/// </summary>
	protected virtual void Boot()
	{
		TestSetup.Forget();
		Assert.True(Program.Boot(m_Data, true));
	}

	public virtual void Dispose()
	{
		TestSetup.Forget();
		Directory.Delete(m_Data, true);
	}
}
