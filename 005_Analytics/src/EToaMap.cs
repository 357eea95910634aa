using BelmeZa;

/// <summary>
/// Maps each hero to its configuration (prefab, head images, FX pools), using a single asset loaded
/// on first access.
/// </summary>
public class EToaMap : EnumMapper<ETOA, ToaConfiguration>
{
	private static EToaMap m_Mapper = null;
	public static EToaMap Value
	{
		get
		{
			if (m_Mapper == null)
			{
				m_Mapper = new RData("d22fd89301924fbe8a1b78b1090c8423").target as EToaMap;
			}
			return m_Mapper;
		}
	}

	public static ToaConfiguration GetValue(ETOA aKey)
	{
		return Value[aKey];
	}
}

public static class EToaMapUtil
{
	public static ToaConfiguration ToaConfig(ETOA aToa)
	{
		return EToaMap.GetValue(aToa);
	}
}
