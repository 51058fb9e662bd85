using UnityEngine;

// Helpers of the infinity battle (PvP raids) shared by its screens.
public static class InfiBattleCommon
{
	// one of the player's own soldiers, null for an unknown id
	public static NkSoldierInfo GetSoldierInfoFromSolID(long solID)
	{
		NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
		return myCharInfo == null ? null : myCharInfo.GetSoldierInfoBySolID(solID);
	}

	// the squads the soldier stands in: the raid attack squad, the campaign (scouting) squad, the raid defense squad;
	// squadCount is how many of them
	public static void GetSurvivorSquadInfo(NkSoldierInfo solInfo, ref bool bIsAttack, ref bool bIsDefense, ref bool bIsPVPDefense, ref int squadCount)
	{
		bIsAttack = solInfo.GetSolSubData(GAME.eSOL_SUBDATA.INFINITE_BATTLE_ATTACK) > 0;
		bIsDefense = solInfo.GetBattlePos() >= 0;
		bIsPVPDefense = solInfo.GetSolSubData(GAME.eSOL_SUBDATA.INFINITE_BATTLE_DEFENSE) > 0;
		squadCount = (bIsAttack ? 1 : 0) + (bIsDefense ? 1 : 0) + (bIsPVPDefense ? 1 : 0);
	}
}

// The start of an infinity battle once its squad is set (the loadout's attack, the hunt's countdown): the server opens it.
public static class SurvivorPositioningHelper
{
	public static bool m_bIsPracticeBattle;

	public static void StartInfinityBattle()
	{
		Battle.IsPVP = true;
		GS_INFIBATTLE_START_REQ req = new GS_INFIBATTLE_START_REQ();
		req.i8IsPractice = (byte)(m_bIsPracticeBattle ? 1 : 0);
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_INFIBATTLE_START_REQ, req);
	}
}

// Mission results as the result screens show them.
public static class BattleHelper
{
	// the server's mission rank (eMISSION_STATE_TYPE: 1 good .. 3 complete, 0 none) as 0..3 stars
	public static int ConvertMissionRankToStars(int rank)
	{
		return Mathf.Clamp(rank, 0, 3);
	}
}
