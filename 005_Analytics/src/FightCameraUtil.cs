/*
 * Holds a static list of three aerial power attack IDs. The static constructor fills it once,
 * before the class is first used.
 */
using System.Collections.Generic;

public static class FightCameraUtil
{
    public static List<AttackID> AerialCamera;

    static FightCameraUtil()
    {
        List<AttackID> aeriaCameraList = new List<AttackID>();
        aeriaCameraList.Add(AttackID.Attack_Power_Air_401);
        aeriaCameraList.Add(AttackID.Attack_Power_Air_402);
        aeriaCameraList.Add(AttackID.Attack_Power_Air_400);
        AerialCamera = aeriaCameraList;
    }
}
