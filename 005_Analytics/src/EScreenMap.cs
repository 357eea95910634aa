/*
 * Screen map from enum to screen and layer, loaded lazily through RData on first access and
 * cached; a null cast result is retried on the next access.
 */
using BelmeZa;
using IxvaliaUI;

public class EScreenMap : EnumMapper<EScreen, RDataAndLayer>
{
	/*Public members*/
	private static EScreenMap m_Mapper = null;
	
	/*Private members*/		
	
	/*Unity functions*/		
	/*Public methods*/		
	public static EScreenMap Value
	{
		get
		{
			if(m_Mapper == null)
			{
				m_Mapper = new RData("0aef33e7ccdb61744b0981e302f2b399").target as EScreenMap;
			}
			
			return m_Mapper;
		}
	}
	
	public static RDataAndLayer GetValue(EScreen aKey)
	{
		
		return Value[aKey];
	}		
}
