/*
 * Turns raw game-server packets into client state and UI updates. RegisterReceivePacketFunction
 * uses reflection to build a table that maps each eGAME_PACKET_ID value to the static method of
 * the same name. Receive_GamePacket then uses that table to route each incoming buffer, and falls
 * back to a reflection lookup by name for world packet ids. Each handler reads a fixed header with
 * GetPacket, then reads as many follow-on records as the header's count fields say. It passes the
 * results to dialogs from FormsManager_UGUI, to Battle.BATTLE, or to the player's character info.
 * The registration method must run before the first Receive_GamePacket call, because it is the
 * only place the dispatch table is created.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Teldetec.Framework.Stage;
using PROTOCOL;
using PROTOCOL.BASE;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using PROTOCOL.WORLD.ID;
using PROTOCOL.WORLD.RANK;
using UnityEngine;
using UnityEngine.Events;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		/// <summary>
		/// Maps a game packet id to its handler delegate. It stays null until
		/// RegisterReceivePacketFunction runs, and each call to that method replaces it with a
		/// freshly filled dictionary.
		/// </summary>
		public static Dictionary<int, NrReceiveGame.ReceivePaketFunction> m_kDicReceivePacketFunction;

		/// <summary>
		/// These events are static, so listeners stay attached for the life of the app domain
		/// unless they are removed.
		/// </summary>
		public static NrReceiveGame.BattleEndedEvent s_battleEndedEvent = new NrReceiveGame.BattleEndedEvent();

		public static UnityEvent s_playerLevelUp = new UnityEvent();

		public static UnityEvent s_soldierRecruitAckEvent = new UnityEvent();

		public static UnityEvent s_achievementCompletedEvent = new UnityEvent();

		/// <summary>
		/// Declared as the base UnityEvent&lt;GS_MAILBOX_INFO&gt; type, but it holds an
		/// InfiniNotifsGetAckEvent instance.
		/// </summary>
		public static UnityEvent<GS_MAILBOX_INFO> s_newInfiniNotifsGetAckEvent = new NrReceiveGame.InfiniNotifsGetAckEvent();

		public static UnityEvent s_newMailAckEvent = new UnityEvent();

		public static NrReceiveGame.MailboxMineAckEvent s_mailboxMineAckEvent = new NrReceiveGame.MailboxMineAckEvent();

		public static NrReceiveGame.WarehouseSupplyReportAckEvent s_warehouseSupplyReportAckEvent = new NrReceiveGame.WarehouseSupplyReportAckEvent();

		public static NrReceiveGame.NameSetEvent s_nameSetEvent = new NrReceiveGame.NameSetEvent();

		/// <summary>
		/// Static lists shared across the client. Nothing in this class adds to them or clears
		/// them.
		/// </summary>
		public static List<GS_WORLDMAP_TERRITORY_PLAYER_BASE_SWAP_NFY> SwapBaseQueue = new List<GS_WORLDMAP_TERRITORY_PLAYER_BASE_SWAP_NFY>();

		public static List<GS_WORLDMAP_TERRITORY_BATTLE_START_NFY> BattleStartQueue = new List<GS_WORLDMAP_TERRITORY_BATTLE_START_NFY>();

		public static List<GS_WORLDMAP_TERRITORY_BATTLE_END_NFY> BattleEndQueue = new List<GS_WORLDMAP_TERRITORY_BATTLE_END_NFY>();

		/// <summary>
		/// Builds the dispatch table by matching names: an enum member such as GS_BATTLE_CLOSE_NFY
		/// is paired with the public static method GS_BATTLE_CLOSE_NFY(NkDeserializePacket). If a
		/// handler is renamed, or its parameter list is changed, its id is skipped here without
		/// error. It then shows up only as a "DONT FIND PACKET METHOD" warning at receive time.
		/// </summary>
		public static void RegisterReceivePacketFunction()
		{
			// Outside the editor, TsLog is reconfigured before registration, so the warning at the
			// end depends on these flags.
			if (!TsPlatform.IsEditor)
			{
				TsLog.EnableAllLogType(false, false, true, true, true);
			}

			NrReceiveGame.m_kDicReceivePacketFunction = new Dictionary<int, ReceivePaketFunction>();
			Type typeGameID = typeof(eGAME_PACKET_ID);
			Type typeReceiveGame = typeof(NrReceiveGame);
			Type typeDelegate = typeof(ReceivePaketFunction);
			Type[] argsType = new Type[]
			{
				typeof(NkDeserializePacket)
			};
			foreach (int value in Enum.GetValues(typeGameID))
			{
				string name = Enum.GetName(typeGameID, value);
				// The argument-type array limits the match to overloads that take exactly one
				// NkDeserializePacket. GetMethod with no binding flags finds public members only.
				MethodInfo methodInfo = typeReceiveGame.GetMethod(name, argsType);
				if (methodInfo == null)
				{
					continue;
				}
				// The method is bound as a static delegate with no target. This only works because
				// every handler in this class is declared static.
				Delegate handler = Delegate.CreateDelegate(typeDelegate, methodInfo);
				if (handler != null)
				{
					NrReceiveGame.m_kDicReceivePacketFunction.Add(value, (ReceivePaketFunction)handler);
				}
			}
			Debug.LogWarning("Total Registered Function Count : " + NrReceiveGame.m_kDicReceivePacketFunction.Count);
		}

		/// <summary>
		/// Returns how many bytes the handler consumed, taken from the deserializer's
		/// TotalReadByte. It returns 0 when the type falls outside both id ranges or when no
		/// handler is found. Both range checks are exclusive: in the first, type 21123 and type 0
		/// are both rejected.
		/// </summary>
		public static int Receive_GamePacket(byte[] btBuffer, int index, PacketHeader header)
		{
			int result = 0;
			if (0 < header.type && 21123 > header.type)
			{
				// Throws if RegisterReceivePacketFunction has not run yet, because the dictionary
				// is still null.
				if (NrReceiveGame.m_kDicReceivePacketFunction.ContainsKey(header.type))
				{
					ReceivePaketFunction handler = NrReceiveGame.m_kDicReceivePacketFunction[header.type];
					// Each dispatch gets its own deserializer, which starts at the given index in
					// the shared buffer. Handlers read forward from that index.
					NkDeserializePacket deserializer = new NkDeserializePacket(btBuffer, index);
					handler.Invoke(deserializer);
					result = deserializer.TotalReadByte;
				}
				else
				{
					Debug.LogWarning("DONT FIND PACKET METHOD :(T)" + header.type);
				}
			}
			else if (16777216 < (int)header.type && 16777320 > (int)header.type)
			{
				// World packets are not cached in a table. Each one resolves the method by enum
				// name through reflection on every call, and GetMethod here filters by name alone,
				// with no parameter types.
				string name = Enum.GetName(typeof(eWORLD_PACKET_ID), header.type);
				MethodInfo method = typeof(NrReceiveGame).GetMethod(name);
				if (method != null)
				{
					NkDeserializePacket deserializer = new NkDeserializePacket(btBuffer, index);
					object[] parameters = new object[]
					{
						deserializer
					};
					// The first argument is null because the method is static. The deserializer is
					// passed inside the object array.
					method.Invoke(null, parameters);
					result = deserializer.TotalReadByte;
				}
				else
				{
					Debug.LogWarning("DONT FIND METHOD :(T)" + name + "(F)" + name);
				}
			}
			return result;
		}

		/// <summary>
		/// Cuts the string at the first NUL and then trims whitespace. For example, "abc\0junk" is
		/// cut to "abc\0", TrimEnd on the default char removes the NUL to give "abc", and Trim
		/// removes any spaces around it. A string with no NUL is just trimmed.
		/// </summary>
		public static string ExtendedTrim(string source)
		{
			string text = source;
			int nullIndex = text.IndexOf('\0');
			if (nullIndex > -1)
			{
				// The cut keeps the NUL itself (nullIndex + 1). The TrimEnd on the next line then
				// strips it.
				text = source.Substring(0, nullIndex + 1);
			}
			return text.TrimEnd(new char[1]).Trim();
		}

		/// <summary>
		/// Environment.TickCount counts milliseconds since the system started as an int, so it
		/// wraps to negative after about 24.9 days. Widening to long keeps that sign and does not
		/// extend the range.
		/// </summary>
		public static long GetTick()
		{
			return (long)Environment.TickCount;
		}

		/// <summary>
		/// Returns the whole seconds from now until the due moment. The due moment is _time seconds
		/// after a base of 1970-01-01 09:00 local DateTime. For example, if the due moment is 90.7
		/// s ahead, the result is 907000000 ticks / 10000000 = 90. Moments that have already passed
		/// give negative values, and integer division truncates toward zero.
		/// </summary>
		public static long GetDueDate(long _time)
		{
			DateTime now = default(DateTime);
			now = new DateTime();
			DateTime dueDate = new DateTime(1970, 1, 1, 9, 0, 0);
			now = DateTime.Now;
			dueDate = dueDate.AddSeconds((double)_time);
			Debug.Log("LateTimeDateTime :" + dueDate);
			long result = (dueDate.Ticks - now.Ticks) / 10000000L;
			return result;
		}

		/// <summary>
		/// Uses the same 09:00 base as GetDueDate, but returns the absolute DateTime instead of a
		/// difference. Unlike its neighbours, this is an instance method.
		/// </summary>
		public DateTime GetDate(long _time)
		{
			DateTime result = new DateTime(1970, 1, 1, 9, 0, 0);
			result = result.AddSeconds((double)_time);
			return result;
		}

		/// <summary>
		/// A result of -1 shows only the error message. Otherwise the roster dialog is filled only
		/// when the member count is positive, and the member records that follow the header are
		/// read inside that branch.
		/// </summary>
		public static void GS_BARONNODE_NEWGUILD_ROSTERINFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_BARONNODE_NEWGUILD_ROSTERINFO_ACK packet = kDeserializePacket.GetPacket<GS_BARONNODE_NEWGUILD_ROSTERINFO_ACK>();
			if (packet.i32Result == -1)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5058"), SYSTEM_MESSAGE_TYPE.RED_SYSTEM_MESSAGE);
			}
			else if (packet.i16CurMemberNum > 0)
			{
				BaronNode_SetRosterDlg_UGUI setRosterDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BARONNODE_SET_ROSTER_DLG) as BaronNode_SetRosterDlg_UGUI;
				if (setRosterDlg != null)
				{
					string territoryName = new string(packet.szTerritoryName);
					// The name comes from a fixed-size char array, so trailing NUL padding is
					// stripped before display.
					territoryName = territoryName.TrimEnd(new char[1]);
					setRosterDlg.SetBaronNodeInfo(packet.i64BaronNodeID, territoryName);
					BARONNODE_NEWGUILDMEMBER_INFO member;
					for (int i = 0; i < (int)packet.i16CurMemberNum; i++)
					{
						member = kDeserializePacket.GetPacket<BARONNODE_NEWGUILDMEMBER_INFO>();
						setRosterDlg.AddPlayer(member);
					}
					// Refresh runs after every member has been added, so the dialog redraws once
					// instead of once per member.
					setRosterDlg.Refresh();
					bool isStartingBaronNodeChallenge = packet.i8IsStartingBaronNodeChallenge == 1;
					setRosterDlg.SetIsStartingBaronNodeChallenge(isStartingBaronNodeChallenge);
				}
			}
		}

		public static void GS_BARONNODE_CHALLENGE_HELPSOL_LIST_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_BARONNODE_CHALLENGE_HELPSOL_LIST_ACK packet = kDeserializePacket.GetPacket<GS_BARONNODE_CHALLENGE_HELPSOL_LIST_ACK>();
		}

		/// <summary>
		/// The stream holds the challenger records first and the owner records after them. The two
		/// loops must keep this order, or each record would be read as the wrong side's data.
		/// </summary>
		public static void GS_BARONNODE_BATTLEFIELD_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_BARONNODE_BATTLEFIELD_INFO_ACK packet = kDeserializePacket.GetPacket<GS_BARONNODE_BATTLEFIELD_INFO_ACK>();
			BaronNode_BattlefieldDlg_UGUI battlefieldDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_DLG) as BaronNode_BattlefieldDlg_UGUI;
			if (battlefieldDlg != null)
			{
				string challengerGuildName = new string(packet.strChallengerGuildName);
				string ownerGuildName = new string(packet.strOwnerGuildName);
				battlefieldDlg.SetChallengeInfo(packet.i64BaronNodeID, packet.i64ChallengerGuildID, challengerGuildName, packet.i64OwnerGuildID, ownerGuildName, packet.i64ChallengeCreatedTimestamp);
				for (int i = 0; i < (int)packet.i8ChallengerCount; i++)
				{
					BARONNODE_BATTLEFIELD_PLAYER_INFO challengerInfo = kDeserializePacket.GetPacket<BARONNODE_BATTLEFIELD_PLAYER_INFO>();
					battlefieldDlg.AddChallengerInfo(challengerInfo);
				}
				for (int j = 0; j < (int)packet.i8OwnerCount; j++)
				{
					BARONNODE_BATTLEFIELD_PLAYER_INFO ownerInfo = kDeserializePacket.GetPacket<BARONNODE_BATTLEFIELD_PLAYER_INFO>();
					battlefieldDlg.AddOwnerInfo(ownerInfo);
				}
				battlefieldDlg.Refresh();
			}
		}

		/// <summary>
		/// SetStats receives the header before any attack records are added. The challenger attacks
		/// are read before the owner attacks, in the same order the records appear after the
		/// header. Each attack is passed with its loop index, which serves as its slot.
		/// </summary>
		public static void GS_BARONNODE_BATTLEFIELD_FULL_STATS_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_BARONNODE_BATTLEFIELD_FULL_STATS_ACK packet = kDeserializePacket.GetPacket<GS_BARONNODE_BATTLEFIELD_FULL_STATS_ACK>();
			BaronNode_Battlefield_FullStatsDlg_UGUI fullStatsDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_FULL_STATS_DLG) as BaronNode_Battlefield_FullStatsDlg_UGUI;
			if (fullStatsDlg != null)
			{
				fullStatsDlg.SetStats(packet);
				for (int i = 0; i < (int)packet.i8ChallengerRecentAttacksCount; i++)
				{
					BARONNODE_BATTLEFIELD_ATTACK_INFO challengerAttack = kDeserializePacket.GetPacket<BARONNODE_BATTLEFIELD_ATTACK_INFO>();
					fullStatsDlg.AddChallengerRecentAttack(i, challengerAttack);
				}
				for (int j = 0; j < (int)packet.i8OwnerRecentAttacksCount; j++)
				{
					BARONNODE_BATTLEFIELD_ATTACK_INFO ownerAttack = kDeserializePacket.GetPacket<BARONNODE_BATTLEFIELD_ATTACK_INFO>();
					fullStatsDlg.AddOwnerRecentAttack(j, ownerAttack);
				}
			}
		}

		/// <summary>
		/// Nothing happens unless the player dialog already exists. The player info and team string
		/// shown in the results come from that dialog, not from this packet, and the packet
		/// supplies only the attack and defense records.
		/// </summary>
		public static void GS_BARONNODE_BATTLEFIELD_PLAYER_STATS_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_BARONNODE_BATTLEFIELD_PLAYER_STATS_ACK packet = kDeserializePacket.GetPacket<GS_BARONNODE_BATTLEFIELD_PLAYER_STATS_ACK>();
			BaronNode_Battlefield_PlayerDlg_UGUI playerDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_PLAYER_DLG) as BaronNode_Battlefield_PlayerDlg_UGUI;
			if (playerDlg != null)
			{
				BaronNode_Battlefield_PlayerResultsDlg_UGUI playerResultsDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_PLAYER_RESULTS_DLG) as BaronNode_Battlefield_PlayerResultsDlg_UGUI;
				if (playerResultsDlg != null)
				{
					BARONNODE_BATTLEFIELD_PLAYER_INFO playerInfo = playerDlg.GetPlayerInfo();
					string playerTeamString = playerDlg.GetPlayerTeamString();
					playerResultsDlg.SetPlayerInfo(playerInfo, playerTeamString);
					for (int i = 0; i < (int)packet.i8AttacksCount; i++)
					{
						BARONNODE_BATTLEFIELD_ATTACK_INFO attackInfo = kDeserializePacket.GetPacket<BARONNODE_BATTLEFIELD_ATTACK_INFO>();
						playerResultsDlg.AddAttack(i, attackInfo);
					}
					for (int j = 0; j < (int)packet.i8DefensesCount; j++)
					{
						BARONNODE_BATTLEFIELD_ATTACK_INFO defenseInfo = kDeserializePacket.GetPacket<BARONNODE_BATTLEFIELD_ATTACK_INFO>();
						playerResultsDlg.AddDefense(defenseInfo);
					}
					playerResultsDlg.Refresh();
				}
			}
		}

		/// <summary>
		/// On result 0, an occupied challenge notifies the open roster dialog. Any other challenge
		/// immediately sends GS_NEWGUILD_BOSS_OPENROOM_REQ for the same baron node, starting at
		/// floor 1. The error codes -15, -50, -60 and -70 each show their own red message, and any
		/// other nonzero result shows nothing.
		/// </summary>
		public static void GS_BARONNODE_CHALLENGE_START_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_BARONNODE_CHALLENGE_START_ACK packet = kDeserializePacket.GetPacket<GS_BARONNODE_CHALLENGE_START_ACK>();
			if (packet.i32Result == 0)
			{
				if (packet.i8IsOccupiedChallenge == 1)
				{
					BaronNode_SetRosterDlg_UGUI setRosterDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BARONNODE_SET_ROSTER_DLG) as BaronNode_SetRosterDlg_UGUI;
					if (setRosterDlg != null)
					{
						setRosterDlg.OnRecvOccupiedChallengeStartAck();
					}
				}
				else
				{
					GS_NEWGUILD_BOSS_OPENROOM_REQ req = new GS_NEWGUILD_BOSS_OPENROOM_REQ();
					req.i64BaronNodeID = packet.i64BaronNodeID;
					req.i16Floor = 1;
					SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_NEWGUILD_BOSS_OPENROOM_REQ, req);
				}
			}
			else if (packet.i32Result == -15)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32152"), SYSTEM_MESSAGE_TYPE.RED_SYSTEM_MESSAGE);
			}
			else if (packet.i32Result == -50)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5059"), SYSTEM_MESSAGE_TYPE.RED_SYSTEM_MESSAGE);
			}
			else if (packet.i32Result == -60)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5060"), SYSTEM_MESSAGE_TYPE.RED_SYSTEM_MESSAGE);
			}
			else if (packet.i32Result == -70)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5061"), SYSTEM_MESSAGE_TYPE.RED_SYSTEM_MESSAGE);
			}
		}

		public static void GS_BARONNODE_SET_ROSTER_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_BARONNODE_SET_ROSTER_ACK packet = kDeserializePacket.GetPacket<GS_BARONNODE_SET_ROSTER_ACK>();
			if (packet.i32Result != 0)
			{
			}
		}

		/// <summary>
		/// The side panel is always loaded and configured. When the current scene is not BARONNODE
		/// it is hidden, and ChangeSceneDestroy is set to false, so the configured panel is kept
		/// instead of being destroyed.
		/// </summary>
		public static void GS_BARONNODE_CHALLENGE_END_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_BARONNODE_CHALLENGE_END_NFY packet = kDeserializePacket.GetPacket<GS_BARONNODE_CHALLENGE_END_NFY>();
			BaronNode_Challenge_SidepanelDlg_UGUI sidepanelDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BARONNODE_CHALLENGE_SIDEPANEL_DLG) as BaronNode_Challenge_SidepanelDlg_UGUI;
			sidepanelDlg.ConfigureForChallengeEnd(packet);
			if (!Scene.IsCurScene(Scene.Type.BARONNODE))
			{
				sidepanelDlg.Hide();
				sidepanelDlg.ChangeSceneDestroy = false;
			}
		}

		/// <summary>
		/// A result of 0 informs the roster dialog, if GetForm returns one. Any nonzero result
		/// shows the same red interface message.
		/// </summary>
		public static void GS_BARONNODE_LEADER_ROSTER_OPT_OUT_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_BARONNODE_LEADER_ROSTER_OPT_OUT_ACK packet = kDeserializePacket.GetPacket<GS_BARONNODE_LEADER_ROSTER_OPT_OUT_ACK>();
			if (packet.i32Result == 0)
			{
				BaronNode_SetRosterDlg_UGUI setRosterDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BARONNODE_SET_ROSTER_DLG) as BaronNode_SetRosterDlg_UGUI;
				if (setRosterDlg != null)
				{
					setRosterDlg.OnRecvLeaderRosterOptOutAck();
				}
			}
			else
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32153"), SYSTEM_MESSAGE_TYPE.RED_SYSTEM_MESSAGE);
			}
		}

		/// <summary>
		/// Adds one entity record to the player's base entity list for each count in the header.
		/// The records are read in sequence right after the header.
		/// </summary>
		public static void GS_BASE_ENTITY_NFY(NkDeserializePacket kDeserializePacket)
		{
			NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			NkBaseEntityList baseEntityList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetBaseEntityList();
			GS_BASE_ENTITY_NFY packet = kDeserializePacket.GetPacket<GS_BASE_ENTITY_NFY>();
			for (int i = 0; i < (int)packet.nEntityCount; i++)
			{
				global::GAME.BASE_ENTITY_INFO entityInfo = kDeserializePacket.GetPacket<global::GAME.BASE_ENTITY_INFO>();
				baseEntityList.AddEntityInfo(entityInfo);
			}
		}

		/// <summary>
		/// On success, every slot among the eight whose entity type matches gets its level raised
		/// by one. Slots that return null are skipped. The vault dialog is told about the result
		/// whether or not the upgrade succeeded.
		/// </summary>
		public static void GS_BASE_ENTITY_UPGRADE_ACK(NkDeserializePacket kDeserializePacket)
		{
			NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			NkBaseEntityList baseEntityList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetBaseEntityList();
			GS_BASE_ENTITY_UPGRADE_ACK packet = kDeserializePacket.GetPacket<GS_BASE_ENTITY_UPGRADE_ACK>();
			if (packet.m_nResult == 0)
			{
				for (int i = 0; i < 8; i++)
				{
					NkBaseEntityInfo entityInfo = baseEntityList.GetEntityInfo(i);
					if (entityInfo != null && entityInfo.GetEntityType() == packet.nEntityType)
					{
						entityInfo.m_kBase.nLevel += 1;
					}
				}
			}
			PlayerVaultDlg_UGUI playerVaultDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PLAYER_VAULT_DLG) as PlayerVaultDlg_UGUI;
			if (playerVaultDlg != null)
			{
				playerVaultDlg.OnVaultUpgradeAck(packet);
			}
		}

		public static void GS_BASE_COLLECT_RESOURCE_ACK(NkDeserializePacket kDeserializePacket)
		{
		}

		public static void GS_BATTLE_CLOSE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_BATTLE_CLOSE_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_CLOSE_NFY>();
			if (Battle.BATTLE != null)
			{
				Battle.BATTLE.GS_BATTLE_CLOSE_NFY(packet);
			}
		}

		/// <summary>
		/// When no battle exists, the packet is not read at all, so the handler consumes 0 bytes.
		/// The server-error handler below reads its packet before it checks Battle.BATTLE.
		/// </summary>
		public static void GS_BATTLE_INFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			if (!(Battle.BATTLE == null))
			{
				GS_BATTLE_INFO_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_INFO_NFY>();
				// The packet is wrapped in a named PacketClientOrder and queued with InPacket, not
				// handled on the spot. GS_BATTLE_SERVER_ERROR_NFY follows the same pattern.
				PacketClientOrder order = new PacketClientOrder("GS_BATTLE_INFO_NFY", packet);
				Battle.BATTLE.InPacket(order);
			}
		}

		/// <summary>
		/// All soldier records are read into an array sized from the header. The battle's continue
		/// count is set before the list is handed over, so it is already current when the battle
		/// handles the soldiers.
		/// </summary>
		public static void GS_BATTLE_SOLDIER_LIST_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_BATTLE_SOLDIER_LIST_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_SOLDIER_LIST_NFY>();
			BATTLE_SOLDIER_INFO[] soldiers = new BATTLE_SOLDIER_INFO[packet.NumSoldiers];
			for (int i = 0; i < (int)packet.NumSoldiers; i++)
			{
				soldiers[i] = kDeserializePacket.GetPacket<BATTLE_SOLDIER_INFO>();
			}
			Battle.BATTLE.m_nBattleContinueCount = packet.nContinueBattleCount;
			Battle.BATTLE.GS_BATTLE_SOLDIER_LIST_NFY(soldiers);
		}

		public static void GS_BATTLE_CHAR_POS_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_BATTLE_CHAR_POS_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_CHAR_POS_NFY>();
			Battle.BATTLE.GS_BATTLE_CHAR_POS_NFY(packet);
		}

		/// <summary>
		/// The handler returns early, without reading the path records, when the character is not
		/// found or the count is zero or less. The BUID travels as a wider field and is narrowed to
		/// short for the lookup.
		/// </summary>
		public static void GS_BF_MOVE_POS_LIST_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_BF_MOVE_POS_LIST_NFY packet = kDeserializePacket.GetPacket<GS_BF_MOVE_POS_LIST_NFY>();
			NkBattleChar battleChar = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID((short)packet.iFromBFCharUnique);
			if (battleChar == null)
			{
				return;
			}
			if (packet.iMovePosCount <= 0)
			{
				return;
			}
			// The old path is cleared before the new one is built, and the complete array is
			// assigned only after every waypoint has been read.
			battleChar.MovePath = null;
			GS_CHAR_PATH[] movePath = new GS_CHAR_PATH[packet.iMovePosCount];
			for (int i = 0; i < (int)packet.iMovePosCount; i++)
			{
				movePath[i] = kDeserializePacket.GetPacket<GS_CHAR_PATH>();
			}
			battleChar.MovePath = movePath;
			Battle.BATTLE.GS_BF_MOVE_POS_LIST_NFY(packet);
		}

		public static void GS_BF_ORDER_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_BF_ORDER_ACK packet = kDeserializePacket.GetPacket<GS_BF_ORDER_ACK>();
			Battle.BATTLE.GS_BF_ORDER_ACK(packet);
		}

		/// <summary>
		/// Each character record is passed to the battle as soon as it is read, in stream order, so
		/// it is not collected first.
		/// </summary>
		public static void GS_BF_CHARINFO_LIST_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_BF_CHARINFO_LIST_NFY packet = kDeserializePacket.GetPacket<GS_BF_CHARINFO_LIST_NFY>();
			int charInfoCount = (int)packet.iNumCharInfo;
			for (int i = 0; i < charInfoCount; i++)
			{
				GS_BF_CHARINFO_NFY charInfo = kDeserializePacket.GetPacket<GS_BF_CHARINFO_NFY>();
				Battle.BATTLE.DoGS_BF_CHARINFO_NFY(charInfo);
			}
		}

		public static void GS_BF_CHARINFO_NFY(NkDeserializePacket kDeserializePacket)
		{
		}

		public static void GS_BF_TURNREADY_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_BF_TURNREADY_NFY packet = kDeserializePacket.GetPacket<GS_BF_TURNREADY_NFY>();
			Battle.BATTLE.GS_BF_TURNREADY_NFY(packet);
		}

		/// <summary>
		/// The active-power array is cleared and then rebuilt from the records that follow. It is
		/// assigned before GS_BF_TURNINFO_NFY runs, so that handler sees this turn's values.
		/// </summary>
		public static void GS_BF_TURNINFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_BF_TURNINFO_NFY packet = kDeserializePacket.GetPacket<GS_BF_TURNINFO_NFY>();
			Battle.BATTLE.m_TurnActivePower = null;
			GS_BF_TURN_ACTIVE_POWER[] activePowers = new GS_BF_TURN_ACTIVE_POWER[packet.m_nTurnActivePowerNum];
			for (short i = 0; i < (short)packet.m_nTurnActivePowerNum; i += (short)1)
			{
				activePowers[(int)i] = kDeserializePacket.GetPacket<GS_BF_TURN_ACTIVE_POWER>();
			}
			Battle.BATTLE.m_TurnActivePower = activePowers;
			Battle.BATTLE.GS_BF_TURNINFO_NFY(packet);
		}

		public static void GS_BF_ACT_TURN_NFY(NkDeserializePacket kDeserializePacket)
		{
		}

		public static void GS_BATTLE_BATTLESKILL_ATB_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_BATTLE_BATTLESKILL_ATB_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_BATTLESKILL_ATB_NFY>();
			NkBattleChar battleChar = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(packet.i16BUID);
			if (battleChar == null)
			{
				return;
			}
			// Records whether bit 1024 was set before the update. For example, if the old ATB has
			// 1024, the new ATB lacks it, and the character's kind ATB includes 128, notify text
			// "579" is shown. No message appears when the bit is set, when it stays cleared, or
			// when it stays set.
			bool flag = false;
			if (battleChar.IsBattleCharATB(1024))
			{
				flag = true;
			}
			battleChar.SetBattleSkillCharATB(packet.i32BattleSkillCharATB);
			if (flag && !battleChar.IsBattleCharATB(1024) && battleChar.IsCharKindATB(128L))
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("579"), SYSTEM_MESSAGE_TYPE.RED_SYSTEM_MESSAGE);
			}
		}

		public static void GS_BATTLE_BOSS_AGGRO_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_BATTLE_BOSS_AGGRO_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_BOSS_AGGRO_NFY>();
			NkBattleChar battleChar = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(packet.i16BUID);
			if (battleChar == null)
			{
				return;
			}
		}

		public static void GS_BATTLE_ANGERLY_POINT_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_BATTLE_ANGERLY_POINT_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_ANGERLY_POINT_NFY>();
			// Negative points are ignored, and so is any packet during a replay. Otherwise the
			// control dialog is loaded, its AP is set, and its battle-skill data is refreshed.
			if (packet.i32AngerlyPoint >= 0 && !Battle.Replay)
			{
				Battle_Control_Dlg_UGUI battleControlDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_CONTROL_DLG) as Battle_Control_Dlg_UGUI;
				if (battleControlDlg != null)
				{
					battleControlDlg.SetAP(packet.i32AngerlyPoint);
					battleControlDlg.UpdateBattleSkillData();
				}
			}
		}

		public static void GS_BATTLE_COLOSSEUM_INFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_BATTLE_COLOSSEUM_INFO_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_COLOSSEUM_INFO_NFY>();
		}

		public static void GS_BATTLE_SERVER_ERROR_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_BATTLE_SERVER_ERROR_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_SERVER_ERROR_NFY>();
			PacketClientOrder order = new PacketClientOrder("GS_BATTLE_SERVER_ERROR_NFY", packet);
			if (Battle.BATTLE == null)
			{
				return;
			}
			Battle.BATTLE.InPacket(order);
		}

		public static void GS_BF_TURN_STATE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_BF_TURN_STATE_NFY packet = kDeserializePacket.GetPacket<GS_BF_TURN_STATE_NFY>();
			Battle.BATTLE.GS_BF_TURN_STATE_NFY(packet);
		}

		/// <summary>
		/// The handler acts only when the server's mode differs from the stored one. It stores the
		/// new mode and then shows notify text "361" for mode 0 or "360" for mode 1. Any other mode
		/// value is stored without a message.
		/// </summary>
		public static void GS_BATTLE_CONTINUE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_BATTLE_CONTINUE_ACK packet = kDeserializePacket.GetPacket<GS_BATTLE_CONTINUE_ACK>();
			NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			if (myCharInfo == null)
			{
				return;
			}
			if ((byte)myCharInfo.GetBattleContinueType() != packet.i8Mode)
			{
				myCharInfo.SetBattleContinueType((E_BATTLE_CONTINUE_TYPE)packet.i8Mode);
				if (packet.i8Mode == 0)
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("361"), SYSTEM_MESSAGE_TYPE.WHITE_SYSTEM_MESSAGE);
				}
				else if (packet.i8Mode == 1)
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("360"), SYSTEM_MESSAGE_TYPE.WHITE_SYSTEM_MESSAGE);
				}
			}
		}

		/// <summary>
		/// Each soldier and item record after the header is read and discarded. These reads still
		/// move the deserializer forward, so TotalReadByte includes them.
		/// </summary>
		public static void GS_BATTLE_SREWARD_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_BATTLE_SREWARD_ACK packet = kDeserializePacket.GetPacket<GS_BATTLE_SREWARD_ACK>();
			for (int i = 0; i < (int)packet.m_nRewardNumSoldiers; i++)
			{
				GS_BATTLE_RESULT_SOLDIER packet2 = kDeserializePacket.GetPacket<GS_BATTLE_RESULT_SOLDIER>();
			}
			for (int j = 0; j < (int)packet.m_nRewardNumItems; j++)
			{
				GS_BATTLE_RESULT_ITEM packet2 = kDeserializePacket.GetPacket<GS_BATTLE_RESULT_ITEM>();
			}
		}

		public static void GS_BATTLE_SREWARD_UNLOCKALL_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_BATTLE_SREWARD_UNLOCKALL_ACK packet = kDeserializePacket.GetPacket<GS_BATTLE_SREWARD_UNLOCKALL_ACK>();
		}
	}
}
