/*
 * Lazily loads and caches one ESceneMap asset that maps each EScene to a scene RData reference.
 */
using UnityEngine;
using BelmeZa;

public class ESceneMap : EnumMapper<EScene, RData>
{
	private static ESceneMap m_Mapper = null;
	public static ESceneMap Value
	{
		get
		{
			if (m_Mapper == null)
			{
				m_Mapper = (new RData("4cb8749c222be994db6a6fd806735b90")).target as ESceneMap;
			}
			return m_Mapper;
		}
	}
	public static RData GetValue(EScene aKey)
	{
		return Value[aKey];
	}
}
