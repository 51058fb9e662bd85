using System.Collections.Generic;
using GAME;
using PROTOCOL;

// The campaign's opener: the server's answer to GS_SCAVENGE_CITY_GET_REQ opens (or refreshes) the campaign dialog
// on the chapter being viewed, or on the highest unlocked chapter.
public partial class TerritoryViewDlg_UGUI
{
	public void ProcessScavengeCityAck(GS_SCAVENGE_CITY_GET_ACK ack, List<SCAVENGE_MISSION_INFO> infoList, List<LOOT_TABLE_INFO> lootTableInfoList, List<List<LOOT_REWARD_INFO>> potentialSpoils)
	{
		int categoryID = 0;
		int chapterID = NrTSingleton<CampaignManager>.Instance.GetHighestUnlockedChapter();
		int missionID = -1;

		CampaignDlg_UGUI campaignDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CAMPAIGN_DLG) as CampaignDlg_UGUI;
		if (campaignDlg != null && campaignDlg.GetChapter() >= 0)
		{
			categoryID = campaignDlg.GetCategory();
			chapterID = campaignDlg.GetChapter();
		}
		else
		{
			campaignDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CAMPAIGN_DLG) as CampaignDlg_UGUI;
		}

		int maxCampaignBuildings = MissionDataContainer.MissionDataInstance.m_campaign.GetCategoryInfo(categoryID).m_chapters.Length;
		campaignDlg.SetInfoList(infoList, lootTableInfoList, potentialSpoils);
		campaignDlg.SetupDlg(categoryID, maxCampaignBuildings, chapterID, missionID);
		PanToCampaignBuilding(chapterID);
	}
}
