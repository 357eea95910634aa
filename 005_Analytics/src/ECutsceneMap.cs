using BelmeZa;

/// <summary>
/// Maps each cutscene to its configuration (the prefab CutsceneManager instantiates), using a single
/// asset loaded on first access.
/// </summary>
public class ECutsceneMap : EnumMapper<ECutsceneId, CutsceneConfiguration>
{
	private static ECutsceneMap m_Mapper = null;
	public static ECutsceneMap Value
	{
		get
		{
			if (m_Mapper == null)
			{
				m_Mapper = new RData("261537c0b93c4ff8b6150d1da66d502c").target as ECutsceneMap;
			}
			return m_Mapper;
		}
	}
}

public static class ECutsceneMapUtil
{
	public static CutsceneConfiguration Config(ECutsceneId aCutsceneId)
	{
		return ECutsceneMap.Value[aCutsceneId];
	}
}
