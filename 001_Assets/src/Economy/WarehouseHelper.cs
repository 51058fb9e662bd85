/*
 * Static read-only queries about the player's warehouse, built on the current character info held
 * by the character manager singleton. Both time queries compare the current time against the
 * stored next-collect time sub-data, and the total sums the collectable counts of five resource
 * kinds. None of them caches a value, so each call reads fresh data.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using GAME;

public class WarehouseHelper
{
    // 창고에서 수확 대기시간이 지났는지 체크한다
    public static bool CanCollectAfterCooldown()
    {
        long curTIme  = PublicMethod.GetCurTime(); // UTC
        NrMyCharInfo charInfo    = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        long nextCollectTime     = charInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_NEXT_COLLECT_TIME);
        // The check is inclusive, so collecting is allowed in the exact second the cooldown ends.
        return (curTIme >= nextCollectTime);
    }

    // 창고에서 수확 가능한 시간까지 X시간 Y분 남았는지 구한다
    public static string GetTimeUntilNextCollectString()
    {
        long currTime  = PublicMethod.GetCurTime(); // UTC
        NrMyCharInfo charInfo    = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        long nextCollectTime     = charInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_NEXT_COLLECT_TIME);
        // The difference is clamped at zero, so a time already passed reads as none left: next
        // 1000, now 1300 gives max(0, -300) = 0.
        long remainTime          = System.Math.Max(0, nextCollectTime - currTime);
        return TextHelper.SecondsToHoursMinutesLeft((int)remainTime);
    }

    // 창고에서 수확 가능한 물자 종류의 합이 몇개인지 구한다
    public static long CalculateTotalResourcesToCollect()
    {
        NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        // Oil, gold, pawn coin, mushroom and merchant pawn coin are summed into one long count.
        long totalResources =  charInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_OIL);
        totalResources     += charInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_GOLD);
        totalResources     += charInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_PAWNCOIN);
        totalResources     += charInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_MUSHROOM);
        totalResources     += charInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_MERCHANT_PAWNCOIN);
        return totalResources;
    }
}
