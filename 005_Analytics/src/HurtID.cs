/// <summary>
/// Hurt reaction identifiers, grouped in hundreds by family (generic, power, hit, special). Most
/// names end with their explicit numeric value.
/// </summary>
public enum HurtID
{
    None = 0,

    //Generic
    Hurt_Generic_Tiny_100 = 100,
    Hurt_Generic_Short_200 = 200, 
    Hurt_Generic_Long_300 = 300,  
    Hurt_Generic_Endless_400 = 400,
    
    //Power
    Hurt_Power_KnockUp_500 = 500,
    Hurt_Power_KnockUp_Floating_501 = 501,
    Hurt_Power_KnockUp_MidAir_502 = 502,
    Hurt_Power_KnockBack_600 = 600,
    Hurt_Power_KnockDown_700 = 700,
    /// <summary>
    /// This member has no explicit value, so it takes 701, one past KnockDown_700, which matches
    /// its suffix.
    /// </summary>
    Hurt_Power_KnockDown_MidAir_701,

    //Hit
    Hurt_Fatal_TagTeam_800 = 800,
    Hurt_Spiders_900 = 900,

    //Special
    Hurt_Spirit_Trap_Fire_901 = 901,
    Hurt_Dodge_TagHurt_1000 = 1000,
    Hurt_Dodge_TagDodge_1001 = 1001,
    Hurt_SecondBreath_1100 = 1100
}
