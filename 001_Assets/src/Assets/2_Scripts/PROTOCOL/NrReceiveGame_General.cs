using System;
using System.Collections.Generic;
using GAME;
using PROTOCOL.GAME;
using UnityEngine;
using UnityForms;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		public static void GS_CHAT_REPORT_USER_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_CHAT_REPORT_USER_ACK packet = kDeserializePacket.GetPacket<GS_CHAT_REPORT_USER_ACK>();
			string text = string.Empty;
			if (packet.i32Result == 0)
			{
				if (packet.i32TargetReportCount > 0)
				{
					int value = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.OPPOSE_COUNT_TEMPORARY_CUT_OFF);
					int value2 = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.OPPOSE_COUNT_CUT_OFF);
					if (value == packet.i32TargetReportCount)
					{
						text = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("324");
					}
					else if (value2 == packet.i32TargetReportCount)
					{
						text = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("325");
					}
					if (text != string.Empty)
					{
						MsgBoxUI msgBoxUI = NrTSingleton<FormsManager>.Instance.LoadForm(G_ID.MSGBOX_DLG) as MsgBoxUI;
						if (msgBoxUI != null)
						{
							string textFromInterface = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("2577");
							string msg = text;
							msgBoxUI.SetMsg(null, null, textFromInterface, msg, eMsgType.MB_OK);
						}
					}
				}
				else
				{
					string textFromNotify = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("707");
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, new object[]
					{
						textFromNotify,
						"target",
						TKString.NEWString(packet.szTargetCharName)
					});
					Main_UI_SystemMessage_UGUI.ADDMessage(text, SYSTEM_MESSAGE_TYPE.CONNECTION_MESSAGE);
				}
			}
			else
			{
				switch (packet.i32Result)
				{
				case -5:
					text = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("704");
					break;
				case 300:
				case 301:
					text = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("702");
					break;
				case 302:
					text = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("703");
					break;
				}
				if (text != string.Empty)
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(text, SYSTEM_MESSAGE_TYPE.CONNECTION_MESSAGE);
				}
			}
		}

		public static void GS_MULTIPLE_CHAR_SEARCH_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_MULTIPLE_CHAR_SEARCH_ACK packet = kDeserializePacket.GetPacket<GS_MULTIPLE_CHAR_SEARCH_ACK>();
			int i32TotalCharNum = packet.i32TotalCharNum;
			CHAR_SEARCH_INFO[] array = new CHAR_SEARCH_INFO[i32TotalCharNum];
			for (int i = 0; i < i32TotalCharNum; i++)
			{
				array[i] = kDeserializePacket.GetPacket<CHAR_SEARCH_INFO>();
			}
			ClanAdminDlg_UGUI clanAdminDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_ADMIN_DLG) as ClanAdminDlg_UGUI;
			if (clanAdminDlg_UGUI != null)
			{
				clanAdminDlg_UGUI.SetCharacterList(packet.i32TotalCharNum, ref array);
			}
			AddFriendDlg_UGUI addFriendDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.FRIEND_ADD_DLG) as AddFriendDlg_UGUI;
			if (addFriendDlg_UGUI != null)
			{
				addFriendDlg_UGUI.SetCharacterList(packet.i32TotalCharNum, ref array);
			}
			MailSendDlg_UGUI mailSendDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIL_SEND_DLG) as MailSendDlg_UGUI;
			if (mailSendDlg_UGUI != null)
			{
				mailSendDlg_UGUI.SetCharacterList(packet.i32TotalCharNum, ref array);
			}
		}

		public static void GS_CHAR_PROFILE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_CHAR_PROFILE_ACK packet = kDeserializePacket.GetPacket<GS_CHAR_PROFILE_ACK>();
			string s = TKString.NEWString(packet.szCharName);
			string s2 = TKString.NEWString(packet.szClanName);
			int i32NumberFriends = packet.i32NumberFriends;
			short i16ClanRank = packet.i16ClanRank;
			short i16CharLevel = packet.i16CharLevel;
			byte ui8GuildFrameID = packet.ui8GuildFrameID;
			byte ui8GuildFrameColorID = packet.ui8GuildFrameColorID;
			byte ui8GuildBackgroundID = packet.ui8GuildBackgroundID;
			byte ui8GuildBackgroundPrimaryColorID = packet.ui8GuildBackgroundPrimaryColorID;
			byte ui8GuildBackgroundSecondaryColorID = packet.ui8GuildBackgroundSecondaryColorID;
			byte ui8GuildDecalID = packet.ui8GuildDecalID;
			byte ui8GuildDecalColorID = packet.ui8GuildDecalColorID;
			TerritoryViewDlg_UGUI territoryViewDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			if (territoryViewDlg_UGUI != null)
			{
				territoryViewDlg_UGUI.OnResourceNodePlayerLookup(packet);
			}
			ProfileYoursDlg_UGUI profileYoursDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PROFILE_YOURS_DLG) as ProfileYoursDlg_UGUI;
			if (profileYoursDlg_UGUI != null)
			{
				profileYoursDlg_UGUI.OnProfileAck(packet);
			}
			ProfileEnemyDlg_UGUI profileEnemyDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PROFILE_ENEMY_DLG) as ProfileEnemyDlg_UGUI;
			if (profileEnemyDlg_UGUI != null)
			{
				profileEnemyDlg_UGUI.OnProfileAck(packet);
			}
			MatchmakingDlg_UGUI matchmakingDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MATCHMAKING_DLG) as MatchmakingDlg_UGUI;
			if (matchmakingDlg_UGUI != null && profileEnemyDlg_UGUI == null)
			{
				matchmakingDlg_UGUI.OnRecv_GS_CHAR_PROFILE_ACK(packet);
			}
		}

		public static void GS_BATTLE_LOGS_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_BATTLE_LOGS_ACK packet = kDeserializePacket.GetPacket<GS_BATTLE_LOGS_ACK>();
			List<BATTLE_LOG> list = new List<BATTLE_LOG>();
			for (int i = 0; i < packet.i32NumLogs; i++)
			{
				BATTLE_LOG item = kDeserializePacket.GetPacket<BATTLE_LOG>();
				list.Add(item);
			}
			ProfileEnemyDlg_UGUI profileEnemyDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PROFILE_ENEMY_DLG) as ProfileEnemyDlg_UGUI;
			if (profileEnemyDlg_UGUI != null)
			{
				profileEnemyDlg_UGUI.ProcessBattleLogsAck(packet, list);
			}
			else
			{
				BattleLogDlg_UGUI battleLogDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_LOG_DLG) as BattleLogDlg_UGUI;
				if (battleLogDlg_UGUI != null)
				{
					battleLogDlg_UGUI.ProcessBattleLogsAck(packet, list);
				}
			}
		}

		public static void GS_CONTRACTMISSION_REWARD_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_CONTRACTMISSION_REWARD_NFY packet = kDeserializePacket.GetPacket<GS_CONTRACTMISSION_REWARD_NFY>();
			ContractMissionRewardDlg_UGUI contractMissionRewardDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CONTRACT_MISSION_REWARD_DLG) as ContractMissionRewardDlg_UGUI;
			if (contractMissionRewardDlg_UGUI != null)
			{
				contractMissionRewardDlg_UGUI.SetReward(packet.titleCode, packet.i32RewardUnique, packet.i32RewardCount);
			}
		}

		public static void GS_USERBUFF_DATA_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_USERBUFF_DATA_NFY packet = kDeserializePacket.GetPacket<GS_USERBUFF_DATA_NFY>();
			List<USERBUFF_DATA> list = new List<USERBUFF_DATA>();
			for (int i = 0; i < packet.nDataCount; i++)
			{
				USERBUFF_DATA item = kDeserializePacket.GetPacket<USERBUFF_DATA>();
				list.Add(item);
			}
		}

		public static void GS_CODEX_DATA_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_CODEX_DATA_NFY packet = kDeserializePacket.GetPacket<GS_CODEX_DATA_NFY>();
			for (int i = 0; i < packet.nDataCount; i++)
			{
				GS_CODEX_DATA packet2 = kDeserializePacket.GetPacket<GS_CODEX_DATA>();
				NrTSingleton<NkCharManager>.Instance.m_kCodexData.SetCodexData(packet2);
			}
		}

		public static void GS_QUESTSYS_ADD_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_QUESTSYS_ADD_NFY packet = kDeserializePacket.GetPacket<GS_QUESTSYS_ADD_NFY>();
			QuestSystem.Quest quest;
			List<GS_QUESTSYS_GOODS_RECORD> list = new List<GS_QUESTSYS_GOODS_RECORD>();
			for (int i = 0; i < (int)packet.i8GoodsCount; i++)
			{
				GS_QUESTSYS_GOODS_RECORD item = kDeserializePacket.GetPacket<GS_QUESTSYS_GOODS_RECORD>();
				list.Add(item);
			}
			Dictionary<string, int> dictionary = new Dictionary<string, int>();
			for (int j = 0; j < (int)packet.i8AliasCount; j++)
			{
				GS_QUESTSYS_ALIAS_ENTRY packet2 = kDeserializePacket.GetPacket<GS_QUESTSYS_ALIAS_ENTRY>();
				string key = new string(packet2.szAliasName).TrimEnd(new char[1]);
				dictionary.Add(key, (int)packet2.i64AliasValue);
			}
			bool flag = NrTSingleton<QuestSystem.QuestSystemManager>.Instance.AddQuest(out quest, packet, list, dictionary);
			TerritoryViewDlg_UGUI territoryViewDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			if (!object.ReferenceEquals(null, territoryViewDlg_UGUI))
			{
				GameObject gameObject = territoryViewDlg_UGUI.InstantiateQuestNode(quest, packet.i8AutoPopupBegin > 0);
				if (gameObject != null && packet.i8AutoPopupBegin > 0)
				{
					territoryViewDlg_UGUI.OnClickQuestNode(quest);
				}
			}
		}

		public static void GS_QUESTSYS_DELETE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_QUESTSYS_DELETE_NFY packet = kDeserializePacket.GetPacket<GS_QUESTSYS_DELETE_NFY>();
			NrTSingleton<QuestSystem.QuestSystemManager>.Instance.DeleteQuest(packet.i64QuestID);
		}

		public static void GS_QUESTSYS_TRANSITION_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_QUESTSYS_TRANSITION_ACK packet = kDeserializePacket.GetPacket<GS_QUESTSYS_TRANSITION_ACK>();
			NrTSingleton<QuestSystem.QuestSystemManager>.Instance.TransitionQuest(packet.i64QuestID, packet.i64PersonID, packet.bStateChanged, packet.i64CurrentStateID, packet.i16Location, packet.i32StateChangeTime);
		}

		public static void GS_QUESTSYS_BATTLE_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_QUESTSYS_BATTLE_INFO_ACK packet = kDeserializePacket.GetPacket<GS_QUESTSYS_BATTLE_INFO_ACK>();
			BattleLoadoutDlg_UGUI battleLoadoutDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
			if (battleLoadoutDlg_UGUI != null)
			{
				battleLoadoutDlg_UGUI.OnRecvQuestBattleInfo(packet);
			}
			QuestSystem.Quest questFromQuestID = NrTSingleton<QuestSystem.QuestSystemManager>.Instance.GetQuestFromQuestID(packet.i64QuestID);
			if (questFromQuestID != null)
			{
				questFromQuestID.OnBattleInfoAck(packet);
			}
		}

		public static void GS_QUESTSYS_CLAIM_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_QUESTSYS_CLAIM_ACK packet = kDeserializePacket.GetPacket<GS_QUESTSYS_CLAIM_ACK>();
			NrTSingleton<QuestSystem.QuestSystemManager>.Instance.ClaimQuest(packet.i64QuestID, packet.i64PersonID, packet.i64CurrentStateID, packet.i16Location, packet.i32StateChangeTime);
		}

		public static void GS_QUESTSYS_CLAIMED_BY_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_QUESTSYS_CLAIMED_BY_NFY packet = kDeserializePacket.GetPacket<GS_QUESTSYS_CLAIMED_BY_NFY>();
			NrTSingleton<QuestSystem.QuestSystemManager>.Instance.QuestTaken(packet.i64QuestID, packet.i64PersonID, packet.i64CurrentStateID, packet.i16Location, packet.i32StateChangeTime);
		}

		public static void GS_PLAYER_PATCH_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PLAYER_PATCH_GET_ACK packet = kDeserializePacket.GetPacket<GS_PLAYER_PATCH_GET_ACK>();
			for (int i = 0; i < packet.i32PatchCount; i++)
			{
				PLAYER_PATCH_INFO player_PATCH_INFO = kDeserializePacket.GetPacket<PLAYER_PATCH_INFO>();
				NrTSingleton<PatchManager>.Instance.AddPlayerPatchInfo(player_PATCH_INFO);
			}
			PatchesDlg_UGUI patchesDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PATCH_DLG) as PatchesDlg_UGUI;
			if (patchesDlg_UGUI != null)
			{
				patchesDlg_UGUI.ShowPatches();
			}
		}

		public static void GS_PLAYER_PATCH_ACQUIRED_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PLAYER_PATCH_ACQUIRED_NFY packet = kDeserializePacket.GetPacket<GS_PLAYER_PATCH_ACQUIRED_NFY>();
		}

		public static void GS_REWARD_VEHICLE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_REWARD_VEHICLE_NFY packet = kDeserializePacket.GetPacket<GS_REWARD_VEHICLE_NFY>();
			TerritoryViewDlg_UGUI territoryViewDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			if (!object.ReferenceEquals(null, territoryViewDlg_UGUI))
			{
				for (int i = 0; i < (int)packet.i16VehiclesCount; i++)
				{
					REWARD_VEHICLE_INFO reward_VEHICLE_INFO = kDeserializePacket.GetPacket<REWARD_VEHICLE_INFO>();
					territoryViewDlg_UGUI.InstantiateRewardVehicle((QuestSystem.AttachPointType)reward_VEHICLE_INFO.i16VehicleType, (int)reward_VEHICLE_INFO.i16DeltaVehicle, false);
				}
			}
			else
			{
				for (int j = 0; j < (int)packet.i16VehiclesCount; j++)
				{
					REWARD_VEHICLE_INFO packet2 = kDeserializePacket.GetPacket<REWARD_VEHICLE_INFO>();
				}
			}
		}

		public static void GS_REWARD_VEHICLE_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_REWARD_VEHICLE_INFO_ACK packet = kDeserializePacket.GetPacket<GS_REWARD_VEHICLE_INFO_ACK>();
			TerritoryViewDlg_UGUI territoryViewDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			if (!object.ReferenceEquals(null, territoryViewDlg_UGUI) && territoryViewDlg_UGUI.ExpectingRewardVehicleInfoAck())
			{
				for (int i = 0; i < (int)packet.i16VehiclesCount; i++)
				{
					REWARD_VEHICLE_INFO reward_VEHICLE_INFO = kDeserializePacket.GetPacket<REWARD_VEHICLE_INFO>();
					territoryViewDlg_UGUI.SetCurrentActiveVehicles((QuestSystem.AttachPointType)reward_VEHICLE_INFO.i16VehicleType, (int)reward_VEHICLE_INFO.i16DeltaVehicle, false);
				}
				territoryViewDlg_UGUI.ReceivedRewardVehicleInfoAck();
			}
			else
			{
				for (int j = 0; j < (int)packet.i16VehiclesCount; j++)
				{
					REWARD_VEHICLE_INFO packet2 = kDeserializePacket.GetPacket<REWARD_VEHICLE_INFO>();
				}
			}
		}

		public static void GS_CHARACTER_CAPTAIN_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_CHARACTER_CAPTAIN_SET_ACK packet = kDeserializePacket.GetPacket<GS_CHARACTER_CAPTAIN_SET_ACK>();
			ProfileYoursDlg_UGUI profileYoursDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PROFILE_YOURS_DLG) as ProfileYoursDlg_UGUI;
			if (profileYoursDlg_UGUI != null)
			{
				profileYoursDlg_UGUI.OnCaptainSet(packet);
			}
		}

		public static void GS_CAPTAIN_ASSIST_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_CAPTAIN_ASSIST_ACK packet = kDeserializePacket.GetPacket<GS_CAPTAIN_ASSIST_ACK>();
			NrTSingleton<Analytics>.Instance.SendBattleInteractionEvent(eBattleInteractionType.eBattleInteractionType_SOLDIER_ASSIST, "soldier_" + packet.i32CharKind.ToString());
		}

		public static void GS_CAPTAIN_DELETE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_CAPTAIN_DELETE_NFY packet = kDeserializePacket.GetPacket<GS_CAPTAIN_DELETE_NFY>();
			Battle.BATTLE.DeleteFriendChar(packet.i16BUID);
		}

		public static void GS_CAPTAIN_LIST_ACK(NkDeserializePacket kDeserializePacket)
		{
			Battle_Control_Dlg_UGUI battle_Control_Dlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_CONTROL_DLG) as Battle_Control_Dlg_UGUI;
			if (battle_Control_Dlg_UGUI == null)
			{
				return;
			}
			GS_CAPTAIN_LIST_ACK packet = kDeserializePacket.GetPacket<GS_CAPTAIN_LIST_ACK>();
			if (packet.i32Result == 0)
			{
				List<NkSoldierInfo> list = new List<NkSoldierInfo>();
				for (short num = 0; num < packet.i16CaptainCount; num += 1)
				{
					GS_CAPTAIN_LIST_DATA packet2 = kDeserializePacket.GetPacket<GS_CAPTAIN_LIST_DATA>();
					long num2 = PublicMethod.GetCurTime() - packet2.i64LastAssist;
					if (num2 >= 86400L)
					{
						NkSoldierInfo nkSoldierInfo = new NkSoldierInfo();
						nkSoldierInfo.SetCharKind(packet2.i32CharKind);
						nkSoldierInfo.SetSolID(packet2.i64CaptainID);
						nkSoldierInfo.SetLevel(packet2.i16Level);
						nkSoldierInfo.SetRank(packet2.i8Rank);
						nkSoldierInfo.SetEnhanceLevel((byte)packet2.i32Enhance);
						nkSoldierInfo.SetFriendPersonID(packet2.i64PersonID);
						nkSoldierInfo.SetBattleSkillData(0, packet2.i32Skill1Unique, packet2.i32Skill1Level);
						nkSoldierInfo.SetBattleSkillData(1, packet2.i32Skill2Unique, packet2.i32Skill2Level);
						list.Add(nkSoldierInfo);
					}
				}
				bool flag = packet.i16CaptainCount > 0 && list.Count == 0;
				bool isEmpty = packet.i16CaptainCount == 0;
				battle_Control_Dlg_UGUI.OnShowAssistSoldierList(list, isEmpty, flag, packet.i32Cost);
			}
			else
			{
				battle_Control_Dlg_UGUI.OnShowAssistSoldierList(null, true, false, 0);
			}
		}

		public static void GS_RESOURCE_SQUADINFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_RESOURCE_SQUADINFO_ACK packet = kDeserializePacket.GetPacket<GS_RESOURCE_SQUADINFO_ACK>();
			PopupResourceNodeDlg_UGUI popupResourceNodeDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.POPUP_RESOURCE_NODE_DLG) as PopupResourceNodeDlg_UGUI;
			if (popupResourceNodeDlg_UGUI != null)
			{
				popupResourceNodeDlg_UGUI.SetSquadData(packet);
				popupResourceNodeDlg_UGUI.Show();
				popupResourceNodeDlg_UGUI.SlideIn();
			}
		}

		public static void GS_PUPPET_SKILL_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PUPPET_SKILL_NFY packet = kDeserializePacket.GetPacket<GS_PUPPET_SKILL_NFY>();
			Battle.BATTLE.StartPuppetSkill(packet.i16CasterBUID, packet.i16PuppetBUID);
		}

		public static void GS_DOT_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_DOT_NFY packet = kDeserializePacket.GetPacket<GS_DOT_NFY>();
			NkBattleChar charByBUID = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(packet.i16BUID);
			if (charByBUID != null)
			{
				charByBUID.ReceivingDoT = (packet.i8ReceiveDot == 1);
			}
			Battle.BATTLE.ReceivingPreTurnDoT = (packet.i8ReceiveDot == 2);
		}

		public static void GS_STEAL_AP_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_STEAL_AP_NFY packet = kDeserializePacket.GetPacket<GS_STEAL_AP_NFY>();
			NkBattleChar charByBUID = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(packet.i16BUID);
			if (charByBUID != null)
			{
				charByBUID.StealingAP = true;
			}
		}

		public static void GS_DISBAND_GUILD_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_DISBAND_GUILD_NFY packet = kDeserializePacket.GetPacket<GS_DISBAND_GUILD_NFY>();
			if (packet.i8Result == 0)
			{
				string str = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6015");
				string str2 = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6016");
				string message = str + " " + NrTSingleton<NewGuildManager>.Instance.GetGuildName() + " " + str2;
				Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.IMPORTANT_MESSAGE);
				NrTSingleton<NewGuildManager>.Instance.Clear();
				NrTSingleton<NewGuildManager>.Instance.ClearDlg();
				NrTSingleton<NewGuildManager>.Instance.Leave();
				NrCharUser nrCharUser = (NrCharUser)NrTSingleton<NkCharManager>.Instance.GetChar(1);
				nrCharUser.SetUserGuildName(string.Empty, 0L, 0L);
				Main_HUD_Dlg_UGUI main_HUD_Dlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
				if (main_HUD_Dlg_UGUI != null)
				{
					main_HUD_Dlg_UGUI.UpdatePlayerData();
				}
				ClanDlg_UGUI clanDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
				if (clanDlg_UGUI != null)
				{
					clanDlg_UGUI.Close();
				}
			}
		}

		public static void GS_COUNTER_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_COUNTER_NFY packet = kDeserializePacket.GetPacket<GS_COUNTER_NFY>();
			NkBattleChar charByBUID = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(packet.i16BUID);
			if (charByBUID != null)
			{
				charByBUID.PlayCounterVFX();
			}
		}

		public static void GS_BEGIN_ATTACK_ANIM_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_BEGIN_ATTACK_ANIM_NFY packet = kDeserializePacket.GetPacket<GS_BEGIN_ATTACK_ANIM_NFY>();
			NkBattleChar charByBUID = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(packet.i16BUID);
			if (charByBUID != null)
			{
				charByBUID.SetCanBeginAttack(true);
			}
		}

		private static void OnEndBattle(object obj)
		{
			NrTSingleton<NkClientLogic>.Instance.SetClearMiddleStage();
		}

		public static void GS_CHAT_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_CHAT_ACK packet = kDeserializePacket.GetPacket<GS_CHAT_ACK>();
			using (new Ts.ScopeProfile("Size"))
			{
			}
			NrCharBase charByPersonID = NrTSingleton<NkCharManager>.Instance.GetCharByPersonID(packet.SenderPersonID);
			string text = TKString.NEWString(packet.SenderName);
			string text2 = TKString.NEWString(packet.Msg);
			string chatNameStr = string.Empty;
			switch ((CHAT_TYPE)packet.ChatType)
			{
			case CHAT_TYPE.NUM:
				NrTSingleton<WhisperManager>.Instance.PushText(packet.RoomUnique, text, packet.SenderPersonID, text2, packet.Color, false);
				{
					ChatDlg_UGUI chatDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG) as ChatDlg_UGUI;
					if (chatDlg_UGUI != null)
					{
						chatDlg_UGUI.WhisperRefresh(packet.RoomUnique);
					}
					break;
				}
			case CHAT_TYPE.NPC:
				ChatManager.NPCTellChat(text2);
				break;
			case CHAT_TYPE.GUILD:
			case CHAT_TYPE.GUILD_SYSTEM:
			case CHAT_TYPE.GUILD_JOINED:
			case CHAT_TYPE.GUILD_LEFT:
				chatNameStr = ChatManager.GetChatNameStr(text, true);
				NrTSingleton<ChatManager>.Instance.PushClanMsg((CHAT_TYPE)packet.ChatType, chatNameStr, packet.SenderPersonID, text2);
				if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo != null && packet.SenderPersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
				{
					NrTSingleton<Analytics>.Instance.SendChatAnalytics((CHAT_TYPE)packet.ChatType, eChatRoomType.eChatRoomType_CLAN, text2.Length, -1L);
				}
				{
					ChatDlg_UGUI chatDlg_UGUI2 = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG) as ChatDlg_UGUI;
					if (chatDlg_UGUI2 != null)
					{
						chatDlg_UGUI2.ClanRefresh();
					}
					break;
				}
			case CHAT_TYPE.NTGUILD:
				Main_UI_SystemMessage_UGUI.ADDMessage(text2, SYSTEM_MESSAGE_TYPE.GUILD_NOTICE_MESSAGE);
				NrTSingleton<ChatManager>.Instance.PushSystemMsg("GUILD", text2, "303");
				break;
			default:
				chatNameStr = ChatManager.GetChatNameStr(text, true);
				NrTSingleton<ChatManager>.Instance.PushMsg((CHAT_TYPE)packet.ChatType, chatNameStr, packet.SenderPersonID, text2);
				if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo != null && packet.SenderPersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
				{
					NrTSingleton<Analytics>.Instance.SendChatAnalytics((CHAT_TYPE)packet.ChatType, eChatRoomType.eChatRoomType_GLOBAL, text2.Length, -1L);
				}
				{
					ChatDlg_UGUI chatDlg_UGUI3 = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG) as ChatDlg_UGUI;
					if (chatDlg_UGUI3 != null)
					{
						chatDlg_UGUI3.GlobalRefresh();
					}
					if (packet.SenderPersonID > 0L && charByPersonID != null)
					{
						NrTSingleton<ChatManager>.Instance.PushCharChat(charByPersonID, text2, (CHAT_TYPE)packet.ChatType);
					}
					break;
				}
			case CHAT_TYPE.BABELPARTY:
				break;
			}
		}
	}
}
