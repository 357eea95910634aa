using System;
using System.Collections.Generic;
using Xunit;

public class EnumMapperTests : CoreTest
{
	/// <summary>
	/// Maps/ESceneMap.json lists FightScene, EmptyScene, a value 999 no longer in EScene and
	/// Battlefield_Core_1, out of enum order; every other scene is missing from it.
	/// </summary>
	[Fact]
	public void ESceneMap_ResyncsWithTheEnumAndKeepsEachValuePaired()
	{
		Assert.Equal("fight", ESceneMap.GetValue(EScene.FightScene).GUID);
		Assert.Equal("empty", ESceneMap.GetValue(EScene.EmptyScene).GUID);
		Assert.Equal("core", ESceneMap.GetValue(EScene.Battlefield_Core_1).GUID);
		foreach (EScene lScene in Enum.GetValues(typeof(EScene)))
		{
			if (lScene != EScene.FightScene && lScene != EScene.EmptyScene && lScene != EScene.Battlefield_Core_1)
			{
				Assert.Null(ESceneMap.GetValue(lScene));
			}
		}
		Assert.Throws<KeyNotFoundException>(() => ESceneMap.GetValue((EScene)999));
	}
}
