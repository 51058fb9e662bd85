/*
 * Handles incoming game-server packets for chat reports, character search, profiles, battle logs,
 * quests, reward vehicles, assist captains, battle effects, guild disbanding and chat messages.
 * Each public static handler takes an NkDeserializePacket and reads its fixed header with
 * GetPacket. Variable-length messages then read one record per count field, through further
 * GetPacket calls in the order the header announces them. Results go to manager singletons reached
 * through NrTSingleton and to forms looked up through the forms managers, and each handler skips a
 * form it finds null. The handlers keep no state of their own; all lasting state lives in those
 * singletons and forms.
 */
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
		/// <summary>
		/// Turns the server's answer to a chat report into user feedback. A zero result with a
		/// positive report count is checked against two configured cut-off thresholds, and a
		/// message box opens only when one of them matches exactly. A zero result with no count
		/// posts a notice naming the target. A nonzero result is mapped to a notice text.
		/// </summary>
		public static void GS_CHAT_REPORT_USER_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_CHAT_REPORT_USER_ACK packet = kDeserializePacket.GetPacket<GS_CHAT_REPORT_USER_ACK>();
			string message = string.Empty;
			if (packet.i32Result == 0)
			{
				if (packet.i32TargetReportCount > 0)
				{
					int tempCutOffCount = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.OPPOSE_COUNT_TEMPORARY_CUT_OFF);
					int cutOffCount = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.OPPOSE_COUNT_CUT_OFF);
					// The temporary threshold is tested first, so if both constants equal the
					// count, the temporary text wins. A count matching neither leaves message
					// empty, and no box opens.
					if (tempCutOffCount == packet.i32TargetReportCount)
					{
						message = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("324");
					}
					else if (cutOffCount == packet.i32TargetReportCount)
					{
						message = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("325");
					}
					if (message != string.Empty)
					{
						MsgBoxUI msgBox = NrTSingleton<FormsManager>.Instance.LoadForm(G_ID.MSGBOX_DLG) as MsgBoxUI;
						if (msgBox != null)
						{
							string title = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("2577");
							string msg = message;
							msgBox.SetMsg(null, null, title, msg, eMsgType.MB_OK);
						}
					}
				}
				else
				{
					string format = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("707");
					// ReplaceParam fills message through ref from the format text, substituting
					// the target's name for the "target" parameter.
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
					{
						format,
						"target",
						TKString.NEWString(packet.szTargetCharName)
					});
					Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.CONNECTION_MESSAGE);
				}
			}
			else
			{
				// Only -5, 300, 301 and 302 have texts here, and 300 and 301 share one. Any other
				// nonzero code leaves message empty, so the check below posts nothing.
				switch (packet.i32Result)
				{
				case -5:
					message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("704");
					break;
				case 300:
				case 301:
					message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("702");
					break;
				case 302:
					message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("703");
					break;
				}
				if (message != string.Empty)
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.CONNECTION_MESSAGE);
				}
			}
		}

		/// <summary>
		/// Reads the header's character count, then that many CHAR_SEARCH_INFO records, and offers
		/// the same list to every open search-capable dialog.
		/// </summary>
		public static void GS_MULTIPLE_CHAR_SEARCH_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_MULTIPLE_CHAR_SEARCH_ACK packet = kDeserializePacket.GetPacket<GS_MULTIPLE_CHAR_SEARCH_ACK>();
			int i32TotalCharNum = packet.i32TotalCharNum;
			// A count of zero gives an empty array that is still passed to each open dialog. A
			// negative count makes the array allocation throw before any dialog is reached.
			CHAR_SEARCH_INFO[] characters = new CHAR_SEARCH_INFO[i32TotalCharNum];
			for (int i = 0; i < i32TotalCharNum; i++)
			{
				characters[i] = kDeserializePacket.GetPacket<CHAR_SEARCH_INFO>();
			}
			ClanAdminDlg_UGUI clanAdminDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_ADMIN_DLG) as ClanAdminDlg_UGUI;
			if (clanAdminDlg != null)
			{
				// The array is passed by ref, so if a dialog assigns a new array to the parameter,
				// the dialogs called after it receive that new array instead.
				clanAdminDlg.SetCharacterList(packet.i32TotalCharNum, ref characters);
			}
			AddFriendDlg_UGUI addFriendDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.FRIEND_ADD_DLG) as AddFriendDlg_UGUI;
			if (addFriendDlg != null)
			{
				addFriendDlg.SetCharacterList(packet.i32TotalCharNum, ref characters);
			}
			MailSendDlg_UGUI mailSendDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIL_SEND_DLG) as MailSendDlg_UGUI;
			if (mailSendDlg != null)
			{
				mailSendDlg.SetCharacterList(packet.i32TotalCharNum, ref characters);
			}
		}

		/// <summary>
		/// Converts the name fields and hands the whole profile packet to each open dialog that
		/// shows profiles.
		/// </summary>
		public static void GS_CHAR_PROFILE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_CHAR_PROFILE_ACK packet = kDeserializePacket.GetPacket<GS_CHAR_PROFILE_ACK>();
			string charName = TKString.NEWString(packet.szCharName);
			string clanName = TKString.NEWString(packet.szClanName);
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
			TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			if (territoryViewDlg != null)
			{
				territoryViewDlg.OnResourceNodePlayerLookup(packet);
			}
			ProfileYoursDlg_UGUI profileYoursDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PROFILE_YOURS_DLG) as ProfileYoursDlg_UGUI;
			if (profileYoursDlg != null)
			{
				profileYoursDlg.OnProfileAck(packet);
			}
			ProfileEnemyDlg_UGUI profileEnemyDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PROFILE_ENEMY_DLG) as ProfileEnemyDlg_UGUI;
			if (profileEnemyDlg != null)
			{
				profileEnemyDlg.OnProfileAck(packet);
			}
			MatchmakingDlg_UGUI matchmakingDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MATCHMAKING_DLG) as MatchmakingDlg_UGUI;
			// The matchmaking dialog is served only when no enemy-profile dialog is open, so an
			// open enemy profile takes precedence. The territory and own-profile dialogs receive
			// the packet regardless.
			if (matchmakingDlg != null && profileEnemyDlg == null)
			{
				matchmakingDlg.OnRecv_GS_CHAR_PROFILE_ACK(packet);
			}
		}

		/// <summary>
		/// Collects i32NumLogs BATTLE_LOG records following the header. An open enemy-profile
		/// dialog gets them; otherwise they go to the battle-log form obtained through LoadForm
		/// rather than GetForm.
		/// </summary>
		public static void GS_BATTLE_LOGS_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_BATTLE_LOGS_ACK packet = kDeserializePacket.GetPacket<GS_BATTLE_LOGS_ACK>();
			List<BATTLE_LOG> logs = new List<BATTLE_LOG>();
			for (int i = 0; i < packet.i32NumLogs; i++)
			{
				BATTLE_LOG log = kDeserializePacket.GetPacket<BATTLE_LOG>();
				logs.Add(log);
			}
			ProfileEnemyDlg_UGUI profileEnemyDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PROFILE_ENEMY_DLG) as ProfileEnemyDlg_UGUI;
			if (profileEnemyDlg != null)
			{
				profileEnemyDlg.ProcessBattleLogsAck(packet, logs);
			}
			else
			{
				BattleLogDlg_UGUI battleLogDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_LOG_DLG) as BattleLogDlg_UGUI;
				if (battleLogDlg != null)
				{
					battleLogDlg.ProcessBattleLogsAck(packet, logs);
				}
			}
		}

		/// <summary>
		/// Passes the reward's title code, unique id and count to the reward form obtained through
		/// LoadForm.
		/// </summary>
		public static void GS_CONTRACTMISSION_REWARD_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_CONTRACTMISSION_REWARD_NFY packet = kDeserializePacket.GetPacket<GS_CONTRACTMISSION_REWARD_NFY>();
			ContractMissionRewardDlg_UGUI rewardDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CONTRACT_MISSION_REWARD_DLG) as ContractMissionRewardDlg_UGUI;
			if (rewardDlg != null)
			{
				rewardDlg.SetReward(packet.titleCode, packet.i32RewardUnique, packet.i32RewardCount);
			}
		}

		public static void GS_USERBUFF_DATA_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_USERBUFF_DATA_NFY packet = kDeserializePacket.GetPacket<GS_USERBUFF_DATA_NFY>();
			List<USERBUFF_DATA> buffs = new List<USERBUFF_DATA>();
			for (int i = 0; i < packet.nDataCount; i++)
			{
				USERBUFF_DATA buff = kDeserializePacket.GetPacket<USERBUFF_DATA>();
				buffs.Add(buff);
			}
		}

		/// <summary>
		/// Each of the nDataCount codex records is stored into the codex data in arrival order, so
		/// a later record can overwrite whatever an earlier one set.
		/// </summary>
		public static void GS_CODEX_DATA_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_CODEX_DATA_NFY packet = kDeserializePacket.GetPacket<GS_CODEX_DATA_NFY>();
			for (int i = 0; i < packet.nDataCount; i++)
			{
				GS_CODEX_DATA codexData = kDeserializePacket.GetPacket<GS_CODEX_DATA>();
				NrTSingleton<NkCharManager>.Instance.m_kCodexData.SetCodexData(codexData);
			}
		}

		/// <summary>
		/// Reads the goods records first and the alias entries second, matching the order of the
		/// two header counts. It registers the quest with the quest manager, then places a node for
		/// it on an open territory view.
		/// </summary>
		public static void GS_QUESTSYS_ADD_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_QUESTSYS_ADD_NFY packet = kDeserializePacket.GetPacket<GS_QUESTSYS_ADD_NFY>();
			QuestSystem.Quest quest;
			List<GS_QUESTSYS_GOODS_RECORD> goods = new List<GS_QUESTSYS_GOODS_RECORD>();
			for (int i = 0; i < (int)packet.i8GoodsCount; i++)
			{
				GS_QUESTSYS_GOODS_RECORD goodsRecord = kDeserializePacket.GetPacket<GS_QUESTSYS_GOODS_RECORD>();
				goods.Add(goodsRecord);
			}
			Dictionary<string, int> aliases = new Dictionary<string, int>();
			for (int j = 0; j < (int)packet.i8AliasCount; j++)
			{
				GS_QUESTSYS_ALIAS_ENTRY aliasEntry = kDeserializePacket.GetPacket<GS_QUESTSYS_ALIAS_ENTRY>();
				// The fixed-length char array is trimmed of trailing '\0' characters; for example,
				// "abc\0\0" becomes the key "abc". Two entries with the same trimmed name make
				// Dictionary.Add throw ArgumentException.
				string key = new string(aliasEntry.szAliasName).TrimEnd(new char[1]);
				// The 64-bit value is cast to int, so only values inside the int range pass
				// through unchanged.
				aliases.Add(key, (int)aliasEntry.i64AliasValue);
			}
			bool added = NrTSingleton<QuestSystem.QuestSystemManager>.Instance.AddQuest(out quest, packet, goods, aliases);
			TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			// ReferenceEquals performs a plain reference test, which a user-defined != operator on
			// the form type cannot alter.
			if (!object.ReferenceEquals(null, territoryViewDlg))
			{
				GameObject questNode = territoryViewDlg.InstantiateQuestNode(quest, packet.i8AutoPopupBegin > 0);
				// The node is opened automatically only when instantiation returned an object and
				// the packet's auto-popup flag is positive.
				if (questNode != null && packet.i8AutoPopupBegin > 0)
				{
					territoryViewDlg.OnClickQuestNode(quest);
				}
			}
		}

		public static void GS_QUESTSYS_DELETE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_QUESTSYS_DELETE_NFY packet = kDeserializePacket.GetPacket<GS_QUESTSYS_DELETE_NFY>();
			// Removes the quest with this id through the quest manager.
			NrTSingleton<QuestSystem.QuestSystemManager>.Instance.DeleteQuest(packet.i64QuestID);
		}

		public static void GS_QUESTSYS_TRANSITION_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_QUESTSYS_TRANSITION_ACK packet = kDeserializePacket.GetPacket<GS_QUESTSYS_TRANSITION_ACK>();
			// Forwards the quest's new owner, state id, location and change time. bStateChanged
			// tells the manager whether the state actually moved.
			NrTSingleton<QuestSystem.QuestSystemManager>.Instance.TransitionQuest(packet.i64QuestID, packet.i64PersonID, packet.bStateChanged, packet.i64CurrentStateID, packet.i16Location, packet.i32StateChangeTime);
		}

		public static void GS_QUESTSYS_BATTLE_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			// The battle-loadout dialog and the quest itself both receive the packet; either may
			// be absent, and each is skipped when null.
			GS_QUESTSYS_BATTLE_INFO_ACK packet = kDeserializePacket.GetPacket<GS_QUESTSYS_BATTLE_INFO_ACK>();
			BattleLoadoutDlg_UGUI battleLoadoutDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
			if (battleLoadoutDlg != null)
			{
				battleLoadoutDlg.OnRecvQuestBattleInfo(packet);
			}
			QuestSystem.Quest quest = NrTSingleton<QuestSystem.QuestSystemManager>.Instance.GetQuestFromQuestID(packet.i64QuestID);
			if (quest != null)
			{
				quest.OnBattleInfoAck(packet);
			}
		}

		public static void GS_QUESTSYS_CLAIM_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_QUESTSYS_CLAIM_ACK packet = kDeserializePacket.GetPacket<GS_QUESTSYS_CLAIM_ACK>();
			// Claim and claimed-by handlers pass the same fields but call different manager
			// methods: ClaimQuest for this client's own claim acknowledgement and QuestTaken for a
			// notification about another person's claim.
			NrTSingleton<QuestSystem.QuestSystemManager>.Instance.ClaimQuest(packet.i64QuestID, packet.i64PersonID, packet.i64CurrentStateID, packet.i16Location, packet.i32StateChangeTime);
		}

		public static void GS_QUESTSYS_CLAIMED_BY_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_QUESTSYS_CLAIMED_BY_NFY packet = kDeserializePacket.GetPacket<GS_QUESTSYS_CLAIMED_BY_NFY>();
			NrTSingleton<QuestSystem.QuestSystemManager>.Instance.QuestTaken(packet.i64QuestID, packet.i64PersonID, packet.i64CurrentStateID, packet.i16Location, packet.i32StateChangeTime);
		}

		/// <summary>
		/// Each patch record is added to the patch manager first. The patches dialog is refreshed
		/// once after the loop, so it shows the complete set.
		/// </summary>
		public static void GS_PLAYER_PATCH_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PLAYER_PATCH_GET_ACK packet = kDeserializePacket.GetPacket<GS_PLAYER_PATCH_GET_ACK>();
			for (int i = 0; i < packet.i32PatchCount; i++)
			{
				PLAYER_PATCH_INFO patchInfo = kDeserializePacket.GetPacket<PLAYER_PATCH_INFO>();
				NrTSingleton<PatchManager>.Instance.AddPlayerPatchInfo(patchInfo);
			}
			PatchesDlg_UGUI patchesDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PATCH_DLG) as PatchesDlg_UGUI;
			if (patchesDlg != null)
			{
				patchesDlg.ShowPatches();
			}
		}

		public static void GS_PLAYER_PATCH_ACQUIRED_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PLAYER_PATCH_ACQUIRED_NFY packet = kDeserializePacket.GetPacket<GS_PLAYER_PATCH_ACQUIRED_NFY>();
		}

		/// <summary>
		/// Each record's 16-bit type is cast straight to AttachPointType, and its 16-bit delta is
		/// widened to int for the territory view.
		/// </summary>
		public static void GS_REWARD_VEHICLE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_REWARD_VEHICLE_NFY packet = kDeserializePacket.GetPacket<GS_REWARD_VEHICLE_NFY>();
			TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			if (!object.ReferenceEquals(null, territoryViewDlg))
			{
				for (int i = 0; i < (int)packet.i16VehiclesCount; i++)
				{
					REWARD_VEHICLE_INFO vehicleInfo = kDeserializePacket.GetPacket<REWARD_VEHICLE_INFO>();
					territoryViewDlg.InstantiateRewardVehicle((QuestSystem.AttachPointType)vehicleInfo.i16VehicleType, (int)vehicleInfo.i16DeltaVehicle, false);
				}
			}
			else
			{
				// Without a territory view, the records are still taken from the packet, one
				// GetPacket call per count, but nothing is done with them.
				for (int j = 0; j < (int)packet.i16VehiclesCount; j++)
				{
					REWARD_VEHICLE_INFO vehicleInfo = kDeserializePacket.GetPacket<REWARD_VEHICLE_INFO>();
				}
			}
		}

		public static void GS_REWARD_VEHICLE_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_REWARD_VEHICLE_INFO_ACK packet = kDeserializePacket.GetPacket<GS_REWARD_VEHICLE_INFO_ACK>();
			TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			// Records are applied only when the view exists and reports that it is waiting for
			// this answer. ReceivedRewardVehicleInfoAck is then called once, after every record
			// has been applied.
			if (!object.ReferenceEquals(null, territoryViewDlg) && territoryViewDlg.ExpectingRewardVehicleInfoAck())
			{
				for (int i = 0; i < (int)packet.i16VehiclesCount; i++)
				{
					REWARD_VEHICLE_INFO vehicleInfo = kDeserializePacket.GetPacket<REWARD_VEHICLE_INFO>();
					territoryViewDlg.SetCurrentActiveVehicles((QuestSystem.AttachPointType)vehicleInfo.i16VehicleType, (int)vehicleInfo.i16DeltaVehicle, false);
				}
				territoryViewDlg.ReceivedRewardVehicleInfoAck();
			}
			else
			{
				for (int j = 0; j < (int)packet.i16VehiclesCount; j++)
				{
					REWARD_VEHICLE_INFO vehicleInfo = kDeserializePacket.GetPacket<REWARD_VEHICLE_INFO>();
				}
			}
		}

		/// <summary>
		/// Forwards the captain-set result to an open own-profile dialog.
		/// </summary>
		public static void GS_CHARACTER_CAPTAIN_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_CHARACTER_CAPTAIN_SET_ACK packet = kDeserializePacket.GetPacket<GS_CHARACTER_CAPTAIN_SET_ACK>();
			ProfileYoursDlg_UGUI profileYoursDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PROFILE_YOURS_DLG) as ProfileYoursDlg_UGUI;
			if (profileYoursDlg != null)
			{
				profileYoursDlg.OnCaptainSet(packet);
			}
		}

		public static void GS_CAPTAIN_ASSIST_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_CAPTAIN_ASSIST_ACK packet = kDeserializePacket.GetPacket<GS_CAPTAIN_ASSIST_ACK>();
			// The analytics label joins "soldier_" with the character kind; kind 1203, for
			// example, gives "soldier_1203".
			NrTSingleton<Analytics>.Instance.SendBattleInteractionEvent(eBattleInteractionType.eBattleInteractionType_SOLDIER_ASSIST, "soldier_" + packet.i32CharKind.ToString());
		}

		public static void GS_CAPTAIN_DELETE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_CAPTAIN_DELETE_NFY packet = kDeserializePacket.GetPacket<GS_CAPTAIN_DELETE_NFY>();
			// Removes the battle character with this battle unit id from the friend side of the
			// current battle.
			Battle.BATTLE.DeleteFriendChar(packet.i16BUID);
		}

		/// <summary>
		/// Builds the list of captains available to assist and shows it in the battle control form.
		/// If that form cannot be produced, the method returns before reading any of the packet.
		/// </summary>
		public static void GS_CAPTAIN_LIST_ACK(NkDeserializePacket kDeserializePacket)
		{
			Battle_Control_Dlg_UGUI battleControlDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_CONTROL_DLG) as Battle_Control_Dlg_UGUI;
			if (battleControlDlg == null)
			{
				return;
			}
			GS_CAPTAIN_LIST_ACK packet = kDeserializePacket.GetPacket<GS_CAPTAIN_LIST_ACK>();
			if (packet.i32Result == 0)
			{
				List<NkSoldierInfo> captains = new List<NkSoldierInfo>();
				for (short i = 0; i < packet.i16CaptainCount; i += 1)
				{
					GS_CAPTAIN_LIST_DATA captainData = kDeserializePacket.GetPacket<GS_CAPTAIN_LIST_DATA>();
					// Only captains whose last assist is at least 86400 units of GetCurTime's
					// clock in the past are offered. For example, a current time of 100000 and a
					// last assist of 20000 give 80000, so that captain is skipped.
					long sinceLastAssist = PublicMethod.GetCurTime() - captainData.i64LastAssist;
					if (sinceLastAssist >= 86400L)
					{
						NkSoldierInfo soldier = new NkSoldierInfo();
						soldier.SetCharKind(captainData.i32CharKind);
						soldier.SetSolID(captainData.i64CaptainID);
						soldier.SetLevel(captainData.i16Level);
						soldier.SetRank(captainData.i8Rank);
						// The enhance value is narrowed from int to byte, so only 0 to 255 pass
						// through unchanged.
						soldier.SetEnhanceLevel((byte)captainData.i32Enhance);
						soldier.SetFriendPersonID(captainData.i64PersonID);
						// Skill slot 0 takes the first skill's unique id and level, and slot 1
						// takes the second's.
						soldier.SetBattleSkillData(0, captainData.i32Skill1Unique, captainData.i32Skill1Level);
						soldier.SetBattleSkillData(1, captainData.i32Skill2Unique, captainData.i32Skill2Level);
						captains.Add(soldier);
					}
				}
				// onCooldown means the server sent captains but all were filtered out by the time
				// check, while isEmpty means it sent none. For example, three captains that all
				// assisted recently give onCooldown true and isEmpty false.
				bool onCooldown = packet.i16CaptainCount > 0 && captains.Count == 0;
				bool isEmpty = packet.i16CaptainCount == 0;
				battleControlDlg.OnShowAssistSoldierList(captains, isEmpty, onCooldown, packet.i32Cost);
			}
			else
			{
				// A failed result shows the form's empty state with no list and no cost.
				battleControlDlg.OnShowAssistSoldierList(null, true, false, 0);
			}
		}

		public static void GS_RESOURCE_SQUADINFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_RESOURCE_SQUADINFO_ACK packet = kDeserializePacket.GetPacket<GS_RESOURCE_SQUADINFO_ACK>();
			PopupResourceNodeDlg_UGUI popupResourceNodeDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.POPUP_RESOURCE_NODE_DLG) as PopupResourceNodeDlg_UGUI;
			if (popupResourceNodeDlg != null)
			{
				// The squad data is set before Show and SlideIn, so the popup's first display
				// already holds the packet's values.
				popupResourceNodeDlg.SetSquadData(packet);
				popupResourceNodeDlg.Show();
				popupResourceNodeDlg.SlideIn();
			}
		}

		public static void GS_PUPPET_SKILL_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PUPPET_SKILL_NFY packet = kDeserializePacket.GetPacket<GS_PUPPET_SKILL_NFY>();
			// Starts the puppet skill between the caster and puppet battle units given by their
			// ids.
			Battle.BATTLE.StartPuppetSkill(packet.i16CasterBUID, packet.i16PuppetBUID);
		}

		public static void GS_DOT_NFY(NkDeserializePacket kDeserializePacket)
		{
			// The value 1 marks the single character as receiving damage over time, and 2 sets the
			// battle-wide pre-turn flag. Every other value clears both; for example, 2 leaves the
			// character false and the battle flag true. The battle flag is set even when no
			// character matches the id.
			GS_DOT_NFY packet = kDeserializePacket.GetPacket<GS_DOT_NFY>();
			NkBattleChar battleChar = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(packet.i16BUID);
			if (battleChar != null)
			{
				battleChar.ReceivingDoT = (packet.i8ReceiveDot == 1);
			}
			Battle.BATTLE.ReceivingPreTurnDoT = (packet.i8ReceiveDot == 2);
		}

		public static void GS_STEAL_AP_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_STEAL_AP_NFY packet = kDeserializePacket.GetPacket<GS_STEAL_AP_NFY>();
			NkBattleChar battleChar = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(packet.i16BUID);
			if (battleChar != null)
			{
				// The flag is only ever set to true here; this handler never clears it.
				battleChar.StealingAP = true;
			}
		}

		/// <summary>
		/// Acts only on a zero result. The notice is built from two texts around the current guild
		/// name, which is read before the guild manager's Clear, ClearDlg and Leave calls.
		/// </summary>
		public static void GS_DISBAND_GUILD_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_DISBAND_GUILD_NFY packet = kDeserializePacket.GetPacket<GS_DISBAND_GUILD_NFY>();
			if (packet.i8Result == 0)
			{
				string prefix = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6015");
				string suffix = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6016");
				string message = prefix + " " + NrTSingleton<NewGuildManager>.Instance.GetGuildName() + " " + suffix;
				Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.IMPORTANT_MESSAGE);
				NrTSingleton<NewGuildManager>.Instance.Clear();
				NrTSingleton<NewGuildManager>.Instance.ClearDlg();
				NrTSingleton<NewGuildManager>.Instance.Leave();
				// This is a hard cast of the character at index 1, so a character of another type
				// throws InvalidCastException.
				NrCharUser myChar = (NrCharUser)NrTSingleton<NkCharManager>.Instance.GetChar(1);
				// Clears the guild name with zero ids, then refreshes the HUD so the player data
				// it shows is rebuilt.
				myChar.SetUserGuildName(string.Empty, 0L, 0L);
				Main_HUD_Dlg_UGUI mainHudDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
				if (mainHudDlg != null)
				{
					mainHudDlg.UpdatePlayerData();
				}
				ClanDlg_UGUI clanDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
				if (clanDlg != null)
				{
					clanDlg.Close();
				}
			}
		}

		public static void GS_COUNTER_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_COUNTER_NFY packet = kDeserializePacket.GetPacket<GS_COUNTER_NFY>();
			NkBattleChar battleChar = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(packet.i16BUID);
			if (battleChar != null)
			{
				// Plays the counter visual effect on the character with this battle unit id, if
				// one exists.
				battleChar.PlayCounterVFX();
			}
		}

		public static void GS_BEGIN_ATTACK_ANIM_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_BEGIN_ATTACK_ANIM_NFY packet = kDeserializePacket.GetPacket<GS_BEGIN_ATTACK_ANIM_NFY>();
			NkBattleChar battleChar = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(packet.i16BUID);
			if (battleChar != null)
			{
				// Allows the matching character to begin its attack animation; an unknown id is
				// ignored.
				battleChar.SetCanBeginAttack(true);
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
			// The sender may be null when no local character has this person id. Only the default
			// branch uses sender, and it checks for null there.
			NrCharBase sender = NrTSingleton<NkCharManager>.Instance.GetCharByPersonID(packet.SenderPersonID);
			string senderName = TKString.NEWString(packet.SenderName);
			string msg = TKString.NEWString(packet.Msg);
			string chatNameStr = string.Empty;
			switch ((CHAT_TYPE)packet.ChatType)
			{
			// NUM messages go to the whisper manager under their room id, and only that room is
			// refreshed in an open chat dialog.
			case CHAT_TYPE.NUM:
				NrTSingleton<WhisperManager>.Instance.PushText(packet.RoomUnique, senderName, packet.SenderPersonID, msg, packet.Color, false);
				{
					ChatDlg_UGUI chatDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG) as ChatDlg_UGUI;
					if (chatDlg != null)
					{
						chatDlg.WhisperRefresh(packet.RoomUnique);
					}
					break;
				}
			case CHAT_TYPE.NPC:
				ChatManager.NPCTellChat(msg);
				break;
			case CHAT_TYPE.GUILD:
			case CHAT_TYPE.GUILD_SYSTEM:
			case CHAT_TYPE.GUILD_JOINED:
			case CHAT_TYPE.GUILD_LEFT:
				// All four guild types share one path: a clan message, analytics only when the
				// sender is this client's own character, and a clan refresh.
				chatNameStr = ChatManager.GetChatNameStr(senderName, true);
				NrTSingleton<ChatManager>.Instance.PushClanMsg((CHAT_TYPE)packet.ChatType, chatNameStr, packet.SenderPersonID, msg);
				// m_kMyCharInfo is null-checked before its person id is compared, so an incoming
				// message never reaches a null dereference here.
				if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo != null && packet.SenderPersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
				{
					NrTSingleton<Analytics>.Instance.SendChatAnalytics((CHAT_TYPE)packet.ChatType, eChatRoomType.eChatRoomType_CLAN, msg.Length, -1L);
				}
				{
					ChatDlg_UGUI chatDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG) as ChatDlg_UGUI;
					if (chatDlg != null)
					{
						chatDlg.ClanRefresh();
					}
					break;
				}
			case CHAT_TYPE.NTGUILD:
				// Guild notices go both to the on-screen system messages and to the chat log's
				// system channel.
				Main_UI_SystemMessage_UGUI.ADDMessage(msg, SYSTEM_MESSAGE_TYPE.GUILD_NOTICE_MESSAGE);
				NrTSingleton<ChatManager>.Instance.PushSystemMsg("GUILD", msg, "303");
				break;
			// Every chat type not listed above takes this global path. C# runs only the matching
			// label, so BABELPARTY, though listed after default, is still handled separately and
			// does nothing.
			default:
				chatNameStr = ChatManager.GetChatNameStr(senderName, true);
				NrTSingleton<ChatManager>.Instance.PushMsg((CHAT_TYPE)packet.ChatType, chatNameStr, packet.SenderPersonID, msg);
				if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo != null && packet.SenderPersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
				{
					NrTSingleton<Analytics>.Instance.SendChatAnalytics((CHAT_TYPE)packet.ChatType, eChatRoomType.eChatRoomType_GLOBAL, msg.Length, -1L);
				}
				{
					ChatDlg_UGUI chatDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG) as ChatDlg_UGUI;
					if (chatDlg != null)
					{
						chatDlg.GlobalRefresh();
					}
					// A character chat bubble appears only for a positive sender id that maps to a
					// character currently known locally.
					if (packet.SenderPersonID > 0L && sender != null)
					{
						NrTSingleton<ChatManager>.Instance.PushCharChat(sender, msg, (CHAT_TYPE)packet.ChatType);
					}
					break;
				}
			case CHAT_TYPE.BABELPARTY:
				break;
			}
		}
	}
}
