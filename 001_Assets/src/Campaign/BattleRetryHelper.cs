// Plays the last campaign mission again: the same open request the mission dialog sends.
public class BattleRetryHelper
{
	private BattleRetryHelper()
	{
	}

	public void RequestBattleRetry(int categoryID, int chapterID, int missionID)
	{
		Battle.IsCampaign = true;
		Battle.CategoryID = categoryID;
		Battle.ChapterID = chapterID;
		Battle.MissionID = missionID;

		PROTOCOL.GAME.GS_BATTLE_SCAVENGE_OPEN_REQ packet = new PROTOCOL.GAME.GS_BATTLE_SCAVENGE_OPEN_REQ();
		packet.nCategoryID = categoryID;
		packet.nChapterID = chapterID;
		packet.nMissionID = missionID;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GAME_GS_BATTLE_SCAVENGE_OPEN_REQ, packet);
	}
}
