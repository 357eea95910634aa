/*
 * Maps each SoundBank to an RData and sound category pair. The mapper asset is loaded on first
 * access from a fixed GUID and is then cached.
 */
using BelmeZa;

public class ESoundBankMap : EnumMapper<SoundBank, RDataAndSoundCategory>
{
    static private ESoundBankMap m_Mapper = null;
    static public ESoundBankMap Value
    {
        get
        {
            if (m_Mapper == null)
                m_Mapper = new RData("adc3487aa4406244ea33dcc6f6f98168").target as ESoundBankMap;
            return m_Mapper;
        }
    }

    static public RDataAndSoundCategory GetValue( SoundBank aKey )
    {
        return Value[aKey];
    }
}
