/*
 * Loads the comic strip enum map once through RData and caches it; if the cast yields null, the
 * next access tries the load again.
 */
using BelmeZa;
using IxvaliaUI;

public class EComicStripMap : EnumMapper<EComicStrip, ComicStripToShow>
{
	/*Public members*/
	private static EComicStripMap m_Mapper = null;
	
	/*Private members*/		
	
	/*Unity functions*/		
	/*Public methods*/		
	public static EComicStripMap Value
	{
		get
		{
			if(m_Mapper == null)
			{
				m_Mapper = new RData("9fac5b7aa61e7f74e93228061f550fc4").target as EComicStripMap;
			}
			
			return m_Mapper;
		}
	}
	
	public static ComicStripToShow GetValue(EComicStrip aKey)
	{
		
		return Value[aKey];
	}		
}
