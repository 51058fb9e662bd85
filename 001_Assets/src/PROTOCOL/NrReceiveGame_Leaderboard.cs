/*
 * Handles server replies for achievements, daily stats, message-of-the-day, leaderboards, loot
 * status and PvP matchmaking. Each handler first reads a fixed header packet from the
 * deserializer, then reads as many trailing records as the header's count fields say. Because
 * every GetPacket call consumes the next record in the stream, the reads must happen in exactly
 * this order. Results are stored in shared NrTSingleton managers or pushed into a UGUI form,
 * usually only when FormsManager_UGUI reports that form is open. A successful match reply hands
 * OpenRaidBattle to the loadout dialog as a callback; that callback records the battle request on
 * StateTracker and then starts the battle.
 */
using System.Collections.Generic;
using GAME;
using PROTOCOL.GAME;
using PROTOCOL.RELAY;
using UnityEngine;

namespace PROTOCOL
{
	// Token: 0x02000442 RID: 1090
	internal partial class NrReceiveGame
	{
		// Token: 0x06002A10 RID: 10768 RVA: 0x003039E8 File Offset: 0x00301DE8
		public static void GS_ACHIEVEMENT_LOOT_DATA_ACK(NkDeserializePacket kDeserializePacket)
		{
			// The header's three counts tell how many reward records follow it, and the loops must
			// read items, then soldiers, then patches. For example, counts 2, 0 and 1 read two
			// item records, skip the soldier loop and then read one patch record; swapping the
			// loop order would misread the stream.
			PROTOCOL.GAME.GS_ACHIEVEMENT_LOOT_DATA_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ACHIEVEMENT_LOOT_DATA_ACK>();
			long i64AchievementID = packet.i64AchievementID;
			ACHIEVEMENT_LOOT loot = new ACHIEVEMENT_LOOT();
			loot.m_i64AchievementId = i64AchievementID;
			for (int i = 0; i < (int)packet.i16NumRewardItems; i++)
			{
				ACHIEVEMENT_REWARD_ITEM rewardItem = kDeserializePacket.GetPacket<ACHIEVEMENT_REWARD_ITEM>();
				loot.m_rewardItems.Add(rewardItem);
			}
			for (int j = 0; j < (int)packet.i16NumRewardSoldiers; j++)
			{
				ACHIEVEMENT_REWARD_SOLDIER rewardSoldier = kDeserializePacket.GetPacket<ACHIEVEMENT_REWARD_SOLDIER>();
				loot.m_rewardSoldiers.Add(rewardSoldier);
			}
			for (int k = 0; k < (int)packet.i16NumRewardPatches; k++)
			{
				ACHIEVEMENT_REWARD_PATCH rewardPatch = kDeserializePacket.GetPacket<ACHIEVEMENT_REWARD_PATCH>();
				loot.m_rewardPatches.Add(rewardPatch);
			}
			// The manager stores the loot whether or not the achievements dialog is open. The
			// dialog only receives the achievement ID, not the loot object.
			NrTSingleton<AchievementManager>.Instance.AddAchievementLoot(loot);
			AchievementsDlg_UGUI achievementsDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.ACHIEVEMENT_DLG) as AchievementsDlg_UGUI;
			if (achievementsDlg != null)
			{
				achievementsDlg.PopulateSpoils(i64AchievementID);
			}
		}

		// Token: 0x06002A11 RID: 10769 RVA: 0x00303AFC File Offset: 0x00301EFC
		public static void GS_DAILY_ACHIEVEMENTS_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_DAILY_ACHIEVEMENTS_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_DAILY_ACHIEVEMENTS_ACK>();
			// The count is a byte, so at most 255 DAILY_ACHIEVEMENT_INFO records follow. The byte
			// loop variable stops at the count, and a count of zero reads nothing.
			byte i8NumAchievements = packet.i8NumAchievements;
			long i64DailyAchievementStartTime = packet.i64DailyAchievementStartTime;
			long i64DailyAchievementEndTime = packet.i64DailyAchievementEndTime;
			List<long> achievementIds = new List<long>();
			for (byte b = 0; b < i8NumAchievements; b += 1)
			{
				DAILY_ACHIEVEMENT_INFO achievementInfo = kDeserializePacket.GetPacket<DAILY_ACHIEVEMENT_INFO>();
				// Only the ID of each record is kept; any other fields it carries are not passed
				// on.
				achievementIds.Add(achievementInfo.i64AchievementId);
			}
			// The ID list is handed over together with the window's start and end times in one
			// call, even when the list is empty.
			NrTSingleton<AchievementManager>.Instance.SetDailyAchievementInfo(achievementIds, i64DailyAchievementStartTime, i64DailyAchievementEndTime);
			AchievementsDlg_UGUI achievementsDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.ACHIEVEMENT_DLG) as AchievementsDlg_UGUI;
			if (achievementsDlg == null)
			{
				return;
			}
			// The visible list is redrawn only while the daily tab is the one shown; other tabs
			// pick up the data from the manager later.
			if (achievementsDlg.CurrentAchievementKind() == eAchievementType.AT_DAILY)
			{
				achievementsDlg.RefreshAchievements();
			}
		}

		// Token: 0x06002A12 RID: 10770 RVA: 0x00303BAC File Offset: 0x00301FAC
		public static void GS_STATS_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_STATS_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_STATS_NFY>();
			// Each STATS_TRACKER record is forwarded to StatManager.SetCount as soon as it is
			// read, so no list is built. StatsInProgress sets how many records are read.
			for (int i = 0; i < packet.StatsInProgress; i++)
			{
				STATS_TRACKER statTracker = kDeserializePacket.GetPacket<STATS_TRACKER>();
				NrTSingleton<StatManager>.Instance.SetCount(statTracker.i64StatsID, statTracker.i64ParamTrigger0, statTracker.i64ParamTrigger1, statTracker.i64DailyValue, statTracker.i64StatTrackingEndTime);
			}
		}

		// Token: 0x06002A13 RID: 10771 RVA: 0x00303C00 File Offset: 0x00302000
		public static void GS_MOTD_DATA_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_MOTD_DATA_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MOTD_DATA_ACK>();
			// The array is sized from a byte count (0 to 255), so a count of zero still yields an
			// empty array that is passed to the dialog.
			MOTD_DATA[] messages = new MOTD_DATA[(int)packet.i8MessageCount];
			for (int i = 0; i < (int)packet.i8MessageCount; i++)
			{
				messages[i] = kDeserializePacket.GetPacket<MOTD_DATA>();
			}
			// LoadForm is used here instead of GetForm, so this reply is not tied to the dialog
			// already being open as the leaderboard replies are.
			MOTDMainDlg_UGUI motdMainDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MOTD_MAIN_DLG) as MOTDMainDlg_UGUI;
			if (motdMainDlg != null)
			{
				motdMainDlg.SetMessages(messages, packet.bIsAuctionAvailable, packet.bIsLeaderboardOver);
			}
		}

		// Token: 0x06002A14 RID: 10772 RVA: 0x00303C78 File Offset: 0x00302078
		public static void GS_STAT_UPDATE_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_STAT_UPDATE_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_STAT_UPDATE_NFY>();
		}

		// Token: 0x06002A15 RID: 10773 RVA: 0x00303C88 File Offset: 0x00302088
		public static void GS_LEADERBOARD_TIME_LEFT_ACK(NkDeserializePacket kDeserializePacket)
		{
			// The three countdowns are passed in global, district and clan order, matching the
			// parameter order of SetTimeLeft.
			PROTOCOL.GAME.GS_LEADERBOARD_TIME_LEFT_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_LEADERBOARD_TIME_LEFT_ACK>();
			LeaderboardsDlg_UGUI leaderboardsDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.LEADERBOARDS_DLG) as LeaderboardsDlg_UGUI;
			if (leaderboardsDlg != null)
			{
				leaderboardsDlg.SetTimeLeft(packet.i64GlobalSecondsLeft, packet.i64DistrictSecondsLeft, packet.i64ClanSecondsLeft);
			}
		}

		// Token: 0x06002A16 RID: 10774 RVA: 0x00303CC4 File Offset: 0x003020C4
		public static void GS_LEADERBOARD_PLAYER_OVERALL_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_LEADERBOARD_PLAYER_OVERALL_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_LEADERBOARD_PLAYER_OVERALL_ACK>();
			int i32TotalPlayers = packet.i32TotalPlayers;
			// The player count both sizes the array and drives the loop, so each slot receives
			// exactly one LEADERBOARD_PLAYER_DATA in stream order. A count of 0 gives an empty
			// array. A negative count would make the allocation throw OverflowException before any
			// record is read.
			LEADERBOARD_PLAYER_DATA[] players = new LEADERBOARD_PLAYER_DATA[i32TotalPlayers];
			for (int i = 0; i < i32TotalPlayers; i++)
			{
				players[i] = kDeserializePacket.GetPacket<LEADERBOARD_PLAYER_DATA>();
			}
			// The records are always consumed from the stream first, even when the leaderboards
			// dialog is closed and the data is discarded.
			LeaderboardsDlg_UGUI leaderboardsDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.LEADERBOARDS_DLG) as LeaderboardsDlg_UGUI;
			if (leaderboardsDlg != null)
			{
				// The count is passed again alongside the array, and both come from the same
				// header field.
				leaderboardsDlg.SetPlayerOverall(packet.i32TotalPlayers, ref players);
			}
		}

		// Token: 0x06002A17 RID: 10775 RVA: 0x00303D38 File Offset: 0x00302138
		public static void GS_LEADERBOARD_PLAYER_BATTLE_DOMINANCE_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_LEADERBOARD_PLAYER_BATTLE_DOMINANCE_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_LEADERBOARD_PLAYER_BATTLE_DOMINANCE_ACK>();
		}

		// Token: 0x06002A18 RID: 10776 RVA: 0x00303D48 File Offset: 0x00302148
		public static void GS_LEADERBOARD_PLAYER_BASE_RAIDS_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_LEADERBOARD_PLAYER_BASE_RAIDS_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_LEADERBOARD_PLAYER_BASE_RAIDS_ACK>();
			int i32TotalPlayers = packet.i32TotalPlayers;
			// Same layout as the overall player board; only the dialog setter that receives the
			// array differs.
			LEADERBOARD_PLAYER_DATA[] players = new LEADERBOARD_PLAYER_DATA[i32TotalPlayers];
			for (int i = 0; i < i32TotalPlayers; i++)
			{
				players[i] = kDeserializePacket.GetPacket<LEADERBOARD_PLAYER_DATA>();
			}
			LeaderboardsDlg_UGUI leaderboardsDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.LEADERBOARDS_DLG) as LeaderboardsDlg_UGUI;
			if (leaderboardsDlg != null)
			{
				leaderboardsDlg.SetPlayerBaseRaids(packet.i32TotalPlayers, ref players);
			}
		}

		// Token: 0x06002A19 RID: 10777 RVA: 0x00303DBC File Offset: 0x003021BC
		public static void GS_LEADERBOARD_FRIEND_OVERALL_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_LEADERBOARD_FRIEND_OVERALL_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_LEADERBOARD_FRIEND_OVERALL_ACK>();
			int i32TotalPlayers = packet.i32TotalPlayers;
			// Friend boards reuse LEADERBOARD_PLAYER_DATA and the i32TotalPlayers count, read the
			// same way as the global player boards.
			LEADERBOARD_PLAYER_DATA[] players = new LEADERBOARD_PLAYER_DATA[i32TotalPlayers];
			for (int i = 0; i < i32TotalPlayers; i++)
			{
				players[i] = kDeserializePacket.GetPacket<LEADERBOARD_PLAYER_DATA>();
			}
			LeaderboardsDlg_UGUI leaderboardsDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.LEADERBOARDS_DLG) as LeaderboardsDlg_UGUI;
			if (leaderboardsDlg != null)
			{
				leaderboardsDlg.SetFriendOverall(packet.i32TotalPlayers, ref players);
			}
		}

		// Token: 0x06002A1A RID: 10778 RVA: 0x00303E30 File Offset: 0x00302230
		public static void GS_LEADERBOARD_FRIEND_BASE_RAIDS_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_LEADERBOARD_FRIEND_BASE_RAIDS_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_LEADERBOARD_FRIEND_BASE_RAIDS_ACK>();
			int i32TotalPlayers = packet.i32TotalPlayers;
			// Same read loop as the friend overall board, delivered through SetFriendBaseRaids.
			LEADERBOARD_PLAYER_DATA[] players = new LEADERBOARD_PLAYER_DATA[i32TotalPlayers];
			for (int i = 0; i < i32TotalPlayers; i++)
			{
				players[i] = kDeserializePacket.GetPacket<LEADERBOARD_PLAYER_DATA>();
			}
			LeaderboardsDlg_UGUI leaderboardsDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.LEADERBOARDS_DLG) as LeaderboardsDlg_UGUI;
			if (leaderboardsDlg != null)
			{
				leaderboardsDlg.SetFriendBaseRaids(packet.i32TotalPlayers, ref players);
			}
		}

		// Token: 0x06002A1B RID: 10779 RVA: 0x00303EB4 File Offset: 0x003022B4
		public static void GS_LEADERBOARD_DISTRICT_OVERALL_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_LEADERBOARD_DISTRICT_OVERALL_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_LEADERBOARD_DISTRICT_OVERALL_ACK>();
			int i32TotalPlayers = packet.i32TotalPlayers;
			// District boards also carry player rows under i32TotalPlayers, with the same
			// count-then-records layout.
			LEADERBOARD_PLAYER_DATA[] players = new LEADERBOARD_PLAYER_DATA[i32TotalPlayers];
			for (int i = 0; i < i32TotalPlayers; i++)
			{
				players[i] = kDeserializePacket.GetPacket<LEADERBOARD_PLAYER_DATA>();
			}
			LeaderboardsDlg_UGUI leaderboardsDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.LEADERBOARDS_DLG) as LeaderboardsDlg_UGUI;
			if (leaderboardsDlg != null)
			{
				leaderboardsDlg.SetDistrictOverall(packet.i32TotalPlayers, ref players);
			}
		}

		// Token: 0x06002A1C RID: 10780 RVA: 0x00303F28 File Offset: 0x00302328
		public static void GS_LEADERBOARD_DISTRICT_BASE_RAIDS_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_LEADERBOARD_DISTRICT_BASE_RAIDS_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_LEADERBOARD_DISTRICT_BASE_RAIDS_ACK>();
			int i32TotalPlayers = packet.i32TotalPlayers;
			// Same read loop as the district overall board, delivered through
			// SetDistrictBaseRaids.
			LEADERBOARD_PLAYER_DATA[] players = new LEADERBOARD_PLAYER_DATA[i32TotalPlayers];
			for (int i = 0; i < i32TotalPlayers; i++)
			{
				players[i] = kDeserializePacket.GetPacket<LEADERBOARD_PLAYER_DATA>();
			}
			LeaderboardsDlg_UGUI leaderboardsDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.LEADERBOARDS_DLG) as LeaderboardsDlg_UGUI;
			if (leaderboardsDlg != null)
			{
				leaderboardsDlg.SetDistrictBaseRaids(packet.i32TotalPlayers, ref players);
			}
		}

		// Token: 0x06002A1D RID: 10781 RVA: 0x00303F9C File Offset: 0x0030239C
		public static void GS_LEADERBOARD_CLAN_OVERALL_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_LEADERBOARD_CLAN_OVERALL_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_LEADERBOARD_CLAN_OVERALL_ACK>();
			int i32TotalClans = packet.i32TotalClans;
			// Clan boards count with i32TotalClans and read LEADERBOARD_CLAN_DATA records instead
			// of player rows; otherwise the read-then-deliver pattern is the same.
			LEADERBOARD_CLAN_DATA[] clans = new LEADERBOARD_CLAN_DATA[i32TotalClans];
			for (int i = 0; i < i32TotalClans; i++)
			{
				clans[i] = kDeserializePacket.GetPacket<LEADERBOARD_CLAN_DATA>();
			}
			LeaderboardsDlg_UGUI leaderboardsDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.LEADERBOARDS_DLG) as LeaderboardsDlg_UGUI;
			if (leaderboardsDlg != null)
			{
				leaderboardsDlg.SetClanOverall(packet.i32TotalClans, ref clans);
			}
		}

		// Token: 0x06002A1E RID: 10782 RVA: 0x00304010 File Offset: 0x00302410
		public static void GS_LEADERBOARD_CLAN_BATTLE_DOMINANCE_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_LEADERBOARD_CLAN_BATTLE_DOMINANCE_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_LEADERBOARD_CLAN_BATTLE_DOMINANCE_ACK>();
		}

		// Token: 0x06002A1F RID: 10783 RVA: 0x00304020 File Offset: 0x00302420
		public static void GS_LEADERBOARD_CLAN_BASE_RAIDS_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_LEADERBOARD_CLAN_BASE_RAIDS_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_LEADERBOARD_CLAN_BASE_RAIDS_ACK>();
			int i32TotalClans = packet.i32TotalClans;
			// Same clan read loop as the overall clan board, delivered through SetClanBaseRaids.
			LEADERBOARD_CLAN_DATA[] clans = new LEADERBOARD_CLAN_DATA[i32TotalClans];
			for (int i = 0; i < i32TotalClans; i++)
			{
				clans[i] = kDeserializePacket.GetPacket<LEADERBOARD_CLAN_DATA>();
			}
			LeaderboardsDlg_UGUI leaderboardsDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.LEADERBOARDS_DLG) as LeaderboardsDlg_UGUI;
			if (leaderboardsDlg != null)
			{
				leaderboardsDlg.SetClanBaseRaids(packet.i32TotalClans, ref clans);
			}
		}

		// Token: 0x06002A20 RID: 10784 RVA: 0x00304094 File Offset: 0x00302494
		public static void GS_LEADERBOARD_CLAN_EXPERIENCE_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_LEADERBOARD_CLAN_EXPERIENCE_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_LEADERBOARD_CLAN_EXPERIENCE_ACK>();
		}

		// Token: 0x06002A21 RID: 10785 RVA: 0x003040A4 File Offset: 0x003024A4
		public static void GS_LEADERBOARD_MOTD_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_LEADERBOARD_MOTD_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_LEADERBOARD_MOTD_ACK>();
			// A direct cast is used rather than "as". A null form passes through to the check
			// below, but a form of another type would throw InvalidCastException.
			MOTDMainDlg_UGUI motdMainDlg = (MOTDMainDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MOTD_MAIN_DLG);
			if (motdMainDlg != null)
			{
				// The whole header packet is handed to the dialog, since no trailing records are
				// read for this reply.
				motdMainDlg.SetLeaderboardData(packet);
			}
		}

		// Token: 0x06002A22 RID: 10786 RVA: 0x003040D8 File Offset: 0x003024D8
		public static void GS_LEADERBOARD_REWARD_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_LEADERBOARD_REWARD_INFO_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_LEADERBOARD_REWARD_INFO_ACK>();
			// Every LOOT_TABLE_AMOUNT_INFO record is added under the same loot table key from the
			// header. For example, i32NumItems of 3 makes three AddLootTableValues calls, all with
			// the same i64LootTableUnique.
			for (int i = 0; i < packet.i32NumItems; i++)
			{
				LOOT_TABLE_AMOUNT_INFO amountInfo = kDeserializePacket.GetPacket<LOOT_TABLE_AMOUNT_INFO>();
				NrTSingleton<LeaderboardManager>.Instance.AddLootTableValues(packet.i64LootTableUnique, amountInfo);
			}
		}

		// Token: 0x06002A23 RID: 10787 RVA: 0x00304120 File Offset: 0x00302520
		public static void GS_MODIFY_LOOT_STATUS_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_MODIFY_LOOT_STATUS_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MODIFY_LOOT_STATUS_NFY>();
			// The same five values go to the simulation, mission and campaign dialogs. Each is
			// checked on its own, so any combination of open dialogs is updated and closed ones
			// are skipped.
			Battle_SimulationDlg_UGUI simulationDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_SIMULATION_POPUP_DLG) as Battle_SimulationDlg_UGUI;
			if (simulationDlg != null)
			{
				simulationDlg.ModifyLootItemStatus(packet.i32LootTableUnique, packet.i64LootItemUnique, packet.i16LootType, packet.i8ClaimAvailable, packet.i32PriceOfRefresh);
			}
			MissionDlg_UGUI missionDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MISSION_DLG) as MissionDlg_UGUI;
			if (missionDlg != null)
			{
				missionDlg.ModifyLootItemStatus(packet.i32LootTableUnique, packet.i64LootItemUnique, packet.i16LootType, packet.i8ClaimAvailable, packet.i32PriceOfRefresh);
			}
			CampaignDlg_UGUI campaignDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CAMPAIGN_DLG) as CampaignDlg_UGUI;
			if (campaignDlg != null)
			{
				campaignDlg.ModifyLootItemStatus(packet.i32LootTableUnique, packet.i64LootItemUnique, packet.i16LootType, packet.i8ClaimAvailable, packet.i32PriceOfRefresh);
			}
		}

		// Token: 0x06002A24 RID: 10788 RVA: 0x003041FC File Offset: 0x003025FC
		public static void GS_REFRESH_SHARD_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_REFRESH_SHARD_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_REFRESH_SHARD_ACK>();
			// The pending purchase is consumed only when it is a shard refresh. In that case the
			// analytics event is sent first and the request is then popped; any other pending
			// request stays on the StateTracker untouched.
			PurchaseRequest purchaseRequestInfo = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
			if (purchaseRequestInfo != null && purchaseRequestInfo.m_purchaseType == ePurchaseType.ePurchaseType_REFRESH_SHARD)
			{
				NrTSingleton<Analytics>.Instance.SendRefreshShardEconSinkEvent(purchaseRequestInfo);
				NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
			}
		}

		/// <summary>
		/// Not called directly in this handler set; GS_INFIBATTLE_MATCH_ACK passes it to
		/// SetUpRaidBattle as a callback. It works out squad and battle type, pushes the battle
		/// request, then starts the battle.
		/// </summary>
		private static void OpenRaidBattle(byte i8Mode, byte ui8PvPEnergyCost, long opponentId, int opponentSquadPower, int opponentELO)
		{
			// The attack squad is the fallback when the loadout dialog is not open to report a
			// selection.
			eSQUAD_TYPE squadType = eSQUAD_TYPE.eSQUAD_TYPE_ATTACK;
			BattleLoadoutDlg_UGUI battleLoadoutDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
			if (battleLoadoutDlg != null)
			{
				squadType = battleLoadoutDlg.GetSelectedSquadType();
			}
			// A fresh SquadManager is created and initialised on every call; it supplies both the
			// squad rating and the squad map for the chosen squad type.
			SquadManager squadManager = new SquadManager();
			squadManager.Init();
			eBattleType battleType = eBattleType.eBattleType_PVP_RAID;
			// Mode 0 selects matchmaking and every other mode selects PvP raid. The practice flag
			// then overrides both; for example, mode 3 without practice gives PVP_RAID, and mode 0
			// with practice gives PVP_PRACTICE.
			if (i8Mode == 0)
			{
				battleType = eBattleType.eBattleType_MATCHMAKING;
			}
			if (SurvivorPositioningHelper.m_bIsPracticeBattle)
			{
				battleType = eBattleType.eBattleType_PVP_PRACTICE;
			}
			// The request is pushed before StartInfinityBattle is called, so it is already on the
			// StateTracker when the battle starts. The opponent's ID, squad power and ELO are
			// passed through unchanged.
			NrTSingleton<StateTracker>.Instance.PushBattleRequest(battleType, squadType, squadManager.CalcSquadOVR(squadType), NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().InfinityBattle_Rank, squadManager.GetSquadMap(squadType), string.Empty, opponentId, opponentSquadPower, opponentELO);
			SurvivorPositioningHelper.StartInfinityBattle();
		}

		// Token: 0x06002A26 RID: 10790 RVA: 0x00304274 File Offset: 0x00302674
		public static void GS_INFIBATTLE_MATCH_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_INFIBATTLE_MATCH_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_INFIBATTLE_MATCH_ACK>();
			// Every reply is logged with its result code at warning level before any branching.
			TsLog.LogWarning("GS_INFIBATTLE_MATCH_ACK : " + packet.i32Result, new object[0]);

			NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			// A result of 0 is success. Modes 0, 2 and 3 open the loadout dialog, mode 4 starts
			// the battle at once, and any other mode does nothing. The return skips the reset
			// steps at the end, which run only for failures.
			if (packet.i32Result == 0)
			{
				if (packet.i8Mode == 0 || packet.i8Mode == 3 || packet.i8Mode == 2)
				{
					BattleLoadoutDlg_UGUI battleLoadoutDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
					if (battleLoadoutDlg != null)
					{
						// The lambda captures this reply's packet, so when the dialog later
						// invokes it, OpenRaidBattle receives this reply's mode, cost, target ID,
						// power and ELO. The opponent RPS byte is cast to eCharRPSType for the
						// dialog.
						battleLoadoutDlg.SetUpRaidBattle(() => NrReceiveGame.OpenRaidBattle(packet.i8Mode, packet.ui8PvPEnergyCost, packet.i64DesiredTargetPersonID, packet.i32OpponentSquadPower, packet.i32OpponentELO), packet.i8FriendlyBattle, packet.i32StealableSoftCurrency, packet.i32StealableResource1, packet.i32StealableResource2, packet.i32StealableResource3, packet.i32StealableResource4, packet.i32StealableResource5, packet.i32WinELORank, packet.i32LoseELORank, packet.ui8PvPEnergyCost, packet.i32OpponentELO, packet.i32OpponentSquadPower, (eCharRPSType)packet.i8OpponentSquadRPS, (int)packet.i32OpponentSquadSize);
					}
				}
				else if (packet.i8Mode == 4)
				{
					SurvivorPositioningHelper.StartInfinityBattle();
				}
				return;
			}
			if (packet.i32Result == -1)
			{
				// Results -1 and -5 show a notice only in mode 4; in other modes they fall through
				// silently to the reset steps.
				if (packet.i8Mode == 4)
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5100"), SYSTEM_MESSAGE_TYPE.INGAME_NOTIFY);
				}
			}
			else if (packet.i32Result == -5)
			{
				if (packet.i8Mode == 4)
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5101"), SYSTEM_MESSAGE_TYPE.INGAME_NOTIFY);
				}
			}
			else if (packet.i32Result == -10)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("120"), SYSTEM_MESSAGE_TYPE.INGAME_NOTIFY);
			}
			else if (packet.i32Result == -20)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("684"), SYSTEM_MESSAGE_TYPE.INGAME_NOTIFY);
			}
			else if (packet.i32Result == -30)
			{
				// The message starts empty and is filled by ReplaceParam from interface text
				// "136", with its "timestring" parameter replaced by the remaining time. If the
				// stored invalid-until time has already passed, no notice is shown.
				string message = string.Empty;
				long invalidUntil = myCharInfo.GetCharSubData(eCHAR_SUBDATA.INFINITY_BATTLE_INVALID_TIME);
				long curTime = PublicMethod.GetCurTime();
				if (curTime < invalidUntil)
				{
					// Example: an invalid-until time of 1000 and a current time of 940 give 60
					// seconds, which ConvertTime formats for the message.
					long remainingSec = invalidUntil - curTime;
					string timeString = PublicMethod.ConvertTime(remainingSec);
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
					{
						NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("136"),
						"timestring",
						timeString
					});
					Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.INGAME_NOTIFY);
				}
			}
			else if (packet.i32Result == -40)
			{
				// The notice is shown only when the character's level is still below the
				// configured minimum, and that minimum is inserted as the "level" parameter.
				int minLevel = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.INFINITYBATTLE_ENTER_MIN_LEVEL);
				if (myCharInfo.GetLevel() < minLevel)
				{
					string message = string.Empty;
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
					{
						NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("129"),
						"level",
						minLevel
					});
					Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.INGAME_NOTIFY);
				}
			}
			else if (packet.i32Result == -60)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("726"), SYSTEM_MESSAGE_TYPE.INGAME_NOTIFY);
			}
			else if (packet.i32Result == -70)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6009"), SYSTEM_MESSAGE_TYPE.INGAME_NOTIFY);
			}
			else if (packet.i32Result == -80)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6020"), SYSTEM_MESSAGE_TYPE.INGAME_NOTIFY);
			}
			else if (packet.i32Result == 25000)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("708"), SYSTEM_MESSAGE_TYPE.INGAME_NOTIFY);
			}
			else if (packet.i32Result == 25001)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("709"), SYSTEM_MESSAGE_TYPE.INGAME_NOTIFY);
			}
			else
			{
				// Any result code not listed above shows the same notice text as -10.
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("120"), SYSTEM_MESSAGE_TYPE.INGAME_NOTIFY);
			}
			// Every non-zero result reaches this point, resetting InfiBattleCharLevel to 0 and
			// resuming the hunt minigame countdown if that dialog is open.
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.InfiBattleCharLevel = 0;
			PVP_Hunt_MinigameDlg_UGUI huntMinigameDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PVP_HUNT_MINIGAME_DLG) as PVP_Hunt_MinigameDlg_UGUI;
			if (huntMinigameDlg != null)
			{
				huntMinigameDlg.ResumeCountdownTime();
			}
		}

		// Token: 0x06002A27 RID: 10791 RVA: 0x003046DC File Offset: 0x00302ADC
		public static void GS_INFIBATTLE_MATCHMAKING_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_INFIBATTLE_MATCHMAKING_GET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_INFIBATTLE_MATCHMAKING_GET_ACK>();
			// LoadForm is used, so the three opponent IDs are delivered even when the matchmaking
			// dialog is not already listed as open.
			MatchmakingDlg_UGUI matchmakingDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MATCHMAKING_DLG) as MatchmakingDlg_UGUI;
			if (matchmakingDlg != null)
			{
				matchmakingDlg.SetOpponentInfo(packet.i64OpponentPersonID1, packet.i64OpponentPersonID2, packet.i64OpponentPersonID3);
			}
		}

		// Token: 0x06002A28 RID: 10792 RVA: 0x00304730 File Offset: 0x00302B30
		public static void GS_INFIBATTLE_MATCHMAKING_REFRESH_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_INFIBATTLE_MATCHMAKING_REFRESH_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_INFIBATTLE_MATCHMAKING_REFRESH_ACK>();
			// A refresh uses GetForm instead, so the new opponent IDs are dropped when the
			// matchmaking dialog is closed.
			MatchmakingDlg_UGUI matchmakingDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MATCHMAKING_DLG) as MatchmakingDlg_UGUI;
			if (matchmakingDlg != null)
			{
				matchmakingDlg.Refresh(packet.i64OpponentPersonID1, packet.i64OpponentPersonID2, packet.i64OpponentPersonID3);
			}
		}

		// Token: 0x06002A29 RID: 10793 RVA: 0x00304784 File Offset: 0x00302B84
		private static void InFiBattle_Start_Error()
		{
		}
	}
}
