/*
 * Handles server packets for the infinite-battle PVP mode, plus the inventory load. Each static
 * handler first reads its fixed packet struct from the NkDeserializePacket. It then updates
 * character info, the running Battle, StateTracker or a UGUI form. Some packets carry a counted
 * run of trailing entries (records, soldiers, notifications, items), which are read with further
 * GetPacket calls after the header, so the header has to be read first. Dialogs are either opened
 * with LoadForm to show the data or only looked up with GetForm, so those updates do nothing while
 * the form is closed. The inventory handler keeps a PlayerPrefs flag that decides what it passes
 * to the inventory on each load.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using GAME;
using Blaze;

namespace PROTOCOL
{
	using SimpleJSON;
	using PROTOCOL.GAME;
	using OngoEnums;
	using GameChatManager;
	using UnityEngine.UI;

	internal partial class NrReceiveGame
	{
	#region GS_INFIBATTLE
		/// <summary>
		/// Turns the start result code into a system message, then clears the pending battle
		/// request and activity instance id. On SUCCESS a message appears only while the stored
		/// start date is still ahead of the current time. For example, with a start date of 1000
		/// and a current time of 940, diff is 60, and PublicMethod.ConvertTime(60) fills the
		/// "timestring" parameter of notify text "136".
		/// </summary>
		public static void GS_INFIBATTLE_START_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_INFIBATTLE_START_ACK kInfo = kDeserializePacket.GetPacket<GS_INFIBATTLE_START_ACK>();
			TsLog.LogWarning("GS_INFIBATTLE_START_ACK Result " + kInfo.i32Result.ToString());

			// Character 1 supplies the name substituted into the ALLY_LOCKED message.
			NrCharBase charUser = NrTSingleton<NkCharManager>.Instance.GetChar(1);
			NrMyCharInfo kMyChar = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();

			string strText = string.Empty;

			// ALREADY_PLAYING, SERVER_ERROR, TIMEOUT and any unlisted code all show the same
			// notify text "120".
			switch((InfiBattleDefine.eINFIBATTLE_STARTRESULT)kInfo.i32Result)
			{
			case InfiBattleDefine.eINFIBATTLE_STARTRESULT.SUCCESS:
				{
					long startTime = kMyChar.GetCharSubData(eCHAR_SUBDATA.INFIBATTLE_START_DATE);
					long cureTime = PublicMethod.GetCurTime();

					long diff = startTime - cureTime;

					if(diff > 0)
					{
						string strMessage = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMessage, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("136"), "timestring", PublicMethod.ConvertTime(diff));
						Main_UI_SystemMessage_UGUI.ADDMessage(strMessage);
					}
				}
				break;
			case InfiBattleDefine.eINFIBATTLE_STARTRESULT.ALLY_LOCKED:
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strText, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("124"), "charname", charUser.GetCharName());
				Main_UI_SystemMessage_UGUI.ADDMessage(strText);
				break;
			case InfiBattleDefine.eINFIBATTLE_STARTRESULT.ALREADY_PLAYING:
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("120"));
				break;
			case InfiBattleDefine.eINFIBATTLE_STARTRESULT.SERVER_ERROR:
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("120"));
				break;
			case InfiBattleDefine.eINFIBATTLE_STARTRESULT.TIMEOUT:
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("120"));
				break;
			case InfiBattleDefine.eINFIBATTLE_STARTRESULT.DEMO_CONFLICT:
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("692"));
				break;
			case InfiBattleDefine.eINFIBATTLE_STARTRESULT.TAG_CONFLICT:
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("694"));
				break;
			case InfiBattleDefine.eINFIBATTLE_STARTRESULT.OPPONENT_NOT_FOUND:
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("708"));
				break;
			case InfiBattleDefine.eINFIBATTLE_STARTRESULT.OPPONENT_UNAVAILABLE:
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("709"));
				break;
			default:
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("120"));
				break;
			}

			// These pops run after every result, SUCCESS included, so the pending request is
			// released once the server has answered.
			NrTSingleton<StateTracker>.Instance.PopBattleRequest();
			NrTSingleton<StateTracker>.Instance.PopActivityInstanceID();
		}

		/// <summary>
		/// Unlike GS_INFIBATTLE_START_ACK, a zero result changes nothing here and leaves the
		/// StateTracker entries in place. Only a non-zero result calls InFiBattle_Start_Error and
		/// then pops both entries.
		/// </summary>
		public static void GS_INFIBATTLE_PRACTICE_START_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_INFIBATTLE_PRACTICE_START_ACK info = kDeserializePacket.GetPacket<GS_INFIBATTLE_PRACTICE_START_ACK>();
			TsLog.LogWarning("GS_INFIBATTLE_PRACTICE_START_ACK Result " + info.i32Result.ToString());

			if(info.i32Result != 0)
			{
				InFiBattle_Start_Error();
				NrTSingleton<StateTracker>.Instance.PopBattleRequest();
				NrTSingleton<StateTracker>.Instance.PopActivityInstanceID();
			}
		}

		public static void GS_INFIBATTLE_RANK_ACK(NkDeserializePacket kDeserializePacket)
		{
		}

		/// <summary>
		/// Opens the battle records form and fills it with the header stats followed by
		/// i32RecordCount INFIBATTLE_RECORDINFO entries, then refreshes it once all entries are
		/// added. If the form does not load, the trailing records are left unread.
		/// </summary>
		public static void GS_INFIBATTLE_RECORD_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_INFIBATTLE_RECORD_ACK info = kDeserializePacket.GetPacket<GS_INFIBATTLE_RECORD_ACK>();
			var dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PVP_BATTLE_RECORDS_DLG) as PVP_BattleRecordsDlg_UGUI;
			if(dlg != null)
			{
				dlg.SetStats(info);
				for(int i = 0; i < info.i32RecordCount; i++)
				{
					var rinfo = kDeserializePacket.GetPacket<INFIBATTLE_RECORDINFO>();
					dlg.AddRecord(rinfo);
				}
				dlg.Refresh();
			}
		}

		/// <summary>
		/// Stops the running battle and fills the victory/defeat form with the PVP result and
		/// i8NumSoldiers soldier entries. With no battle in progress it returns before touching any
		/// form. If the form does not load, the soldier entries are not read.
		/// </summary>
		public static void GS_INFIBATTLE_RESULT_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_INFIBATTLE_RESULT_ACK info = kDeserializePacket.GetPacket<GS_INFIBATTLE_RESULT_ACK>();
			if(Battle.BATTLE == null) return;
			Battle.BATTLE.Stop = true;

			TsLog.LogWarning("GS_INFIBATTLE_RESULT_ACK WinAlly : " + info.i8WinAlly);

			var dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG) as Battle_VictoryDefeatDlg_UGUI;
			if(dlg == null) return;

			dlg.SetPVPData(info);
			for(int i = 0; i < info.i8NumSoldiers; i++)
			{
				GS_BATTLE_RESULT_SOLDIER soldierInfo = kDeserializePacket.GetPacket<GS_BATTLE_RESULT_SOLDIER>();
				dlg.AddSolData(soldierInfo);
			}
			// A zero i8IsBaronNodeResult switches the result form to its base-raid layout;
			// otherwise the layout set by SetPVPData stays.
			if(info.i8IsBaronNodeResult == 0)
			{
				dlg.ConfigureForBaseRaid();
			}
		}

		/// <summary>
		/// Copies rank, previous rank and straight-win count into the local character info. A
		/// negative field leaves the stored value as it was, so a packet with i32Rank of -1 keeps
		/// the current rank.
		/// </summary>
		public static void GS_INFIBATTLE_END_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_INFIBATTLE_END_ACK kInfobj = kDeserializePacket.GetPacket<GS_INFIBATTLE_END_ACK>();
			if(kInfobj.i32Rank >= 0)
			{
				NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.InfinityBattle_Rank = kInfobj.i32Rank;
			}

			if(kInfobj.i32OldRank >= 0)
			{
				NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.InfinityBattle_OldRank = kInfobj.i32OldRank;
			}

			if(kInfobj.i32StraightWin >= 0)
			{
				NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.InfiBattleStraightWin = kInfobj.i32StraightWin;
			}

			var dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG) as Battle_VictoryDefeatDlg_UGUI;
		}

		public static void GS_INFIBATTLE_REWARDINFO_ACK(NkDeserializePacket kDeserializePacket)
		{
		}

		/// <summary>
		/// Reports the reward claim outcome as a system message. Result 0 with i32itempos 0 shows
		/// notify text "705". Result 0 with any other position fills "itemname" and "count" in text
		/// "400" from i32RewardUnique and i32RewardNum. Results -10 and -40 have their own texts,
		/// and every other result shows "178".
		/// </summary>
		public static void GS_INFIBATTLE_GETREWARD_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_INFIBATTLE_GETREWARD_ACK kInfobj = kDeserializePacket.GetPacket<GS_INFIBATTLE_GETREWARD_ACK>();
			TsLog.LogWarning("!!!! GS_INFIBATTLE_GETREWARD_ACK {0} : {1} , {2} , {3}",kInfobj.i32Result, kInfobj.i32OldRank, kInfobj.i32RewardUnique, kInfobj.i32RewardNum);

			if (kInfobj.i32Result == 0)
			{
				if (kInfobj.i32itempos == 0)
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("705"));
				}
				else
				{
					string sText = string.Empty;
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sText, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("400"), "itemname", NrTSingleton<ItemManager>.Instance.GetItemNameByItemUnique(kInfobj.i32RewardUnique), "count", kInfobj.i32RewardNum);
					Main_UI_SystemMessage_UGUI.ADDMessage(sText);
				}
			}
			else if (kInfobj.i32Result == -10)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("199"));
			}
			else if (kInfobj.i32Result == -40)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("214"));
			}
			else
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("178"));
			}

		}

		/// <summary>
		/// Advances a battle wave. nDeadAlly 0 counts an attack wave, 1 counts a defense wave, and
		/// any other value does nothing. Both branches refresh the HP bars, frame the camera for
		/// the new wave count and play the wave banner. The attack branch puts the ally grid back
		/// at its old index. The defense branch builds a moved grid and sweeps the camera toward
		/// it.
		/// </summary>
		public static void GS_INFIBATTLE_ATTACK_WAVE_NFY(NkDeserializePacket kDeserializePacket)
		{
			var nfy = kDeserializePacket.GetPacket<GS_INFIBATTLE_ATTACK_WAVE_NFY>();
			var attackingAllyGrids = Battle.BATTLE.GetBattleGrid(eBATTLE_ALLY.ALLY);
			var info = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_CONTROL_DLG) as Battle_Control_Dlg_UGUI;

			if(nfy.nDeadAlly == 0)
			{
				Battle.BATTLE.CurrentAttackWave += 1;

				Battle.BATTLE.SetHeadPosHpBars();
				Battle.BATTLE.ShowAllHpBars();

				DynamicCamera.FrameCameraToBattleScene(Battle.BATTLE.CurrentAttackWave);

				if(info != null)
				{
					// Wave banner text ids are 99300 plus the attack wave, so the second attack
					// wave reads interface text "99302".
					int textNo = 99300 + Battle.BATTLE.CurrentAttackWave;
					string waveCount = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(textNo.ToString());

					info.PlayAttackWave(waveCount);
				}

				// The ally grid already stored at nOldStartPosIndex is registered again in
				// GRID_MANAGER under the same index.
				BATTLE_POS_GRID originalGrid = attackingAllyGrids[nfy.nOldStartPosIndex];
				Battle.BATTLE.GRID_MANAGER.Insert(eBATTLE_ALLY.ALLY, nfy.nOldStartPosIndex, originalGrid);

				if(info != null)
				{
					info.SetParty();
				}
			}
			else if(nfy.nDeadAlly == 1)
			{
				Battle.BATTLE.CurrentDefenseWave += 1;

				Battle.BATTLE.SetHeadPosHpBars();
				Battle.BATTLE.ShowAllHpBars();

				DynamicCamera.FrameCameraToBattleScene(Battle.BATTLE.CurrentDefenseWave);

				if(info != null)
				{
					// Defense banners use 99303 plus the defense wave, so the first defense wave
					// reads interface text "99304".
					int textNo = 99303 + Battle.BATTLE.CurrentDefenseWave;
					string waveCount = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(textNo.ToString());

					info.PlayDefenseWave(waveCount);
				}

				BATTLE_POS_GRID originalGrid = attackingAllyGrids[nfy.nOldStartPosIndex];
				BATTLE_POS_GRID newGrid = null;

				if (originalGrid != null)
				{
					// The new grid is a copy of the original whose center becomes (0, 0, deltaZ).
					// For example, fNewGridPosZ 20 and an original center z of 5 give deltaZ 17.
					// The copy is stored at nNewStartPosIndex both in the grid array and in
					// GRID_MANAGER; nothing is built when the original slot is null.
					float deltaZ = nfy.fNewGridPosZ - originalGrid.GetCenter().z + 2f;

					newGrid = new BATTLE_POS_GRID();
					newGrid.Set(originalGrid, 0);
					newGrid.SetCenter(new Vector3(0.0f, 0.0f, deltaZ));
					attackingAllyGrids[nfy.nNewStartPosIndex] = newGrid;

					Battle.BATTLE.GRID_MANAGER.Insert(eBATTLE_ALLY.ALLY, nfy.nNewStartPosIndex, newGrid);
				}

				// adjust camera towards the grid it moved to
                Vector3 target = Battle.BATTLE.BattleCamera.GetTarget().transform.position;
				// The camera target keeps its current x and y, and only z moves to the server's
				// fNewCameraZ. SetTriggerAction then arcs toward it with a time to peak of 3 and a
				// height of 3.
				target.z = nfy.fNewCameraZ;
				float timeToPeak = 3.0f;
				float heightMagnitude = 3.0f;


                Battle.BATTLE.BattleCamera.SetTriggerAction(target, timeToPeak, heightMagnitude, false);
			}
		}

		/// <summary>
		/// A successful purchase shows nothing here; any non-zero Result shows notify text "89".
		/// </summary>
		public static void GS_INFIBATTLE_PURCHASE_SHIELD_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_INFIBATTLE_PURCHASE_SHIELD_ACK info = kDeserializePacket.GetPacket<GS_INFIBATTLE_PURCHASE_SHIELD_ACK>();
			if(info.Result != 0)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("89"));
			}
		}	

		/// <summary>
		/// Passes the revealed card type and amount to the minigame form, but only while that form
		/// is already open.
		/// </summary>
		public static void GS_INFIBATTLE_FLIP_MATCH_CARD_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_INFIBATTLE_FLIP_MATCH_CARD_ACK info = kDeserializePacket.GetPacket<GS_INFIBATTLE_FLIP_MATCH_CARD_ACK>();
			var dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PVP_HUNT_MINIGAME_DLG) as PVP_Hunt_MinigameDlg_UGUI;
			
			if(dlg != null)
			{
				dlg.DoFlipCard((int)info.i8MatchInfoType, (int)info.i64Amount);
			}
		}

		/// <summary>
		/// Fills the remaining face-down cards from the packet arrays in slot order across the 8
		/// slots. Each unflipped slot takes the next array entry. For example, with slots 0 and 3
		/// already flipped, slot 1 gets entry 0, slot 2 gets entry 1 and slot 4 gets entry 2.
		/// </summary>
		public static void GS_INFIBATTLE_REVEAL_ALL_MATCH_CARDS_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_INFIBATTLE_REVEAL_ALL_MATCH_CARDS_ACK info = kDeserializePacket.GetPacket<GS_INFIBATTLE_REVEAL_ALL_MATCH_CARDS_ACK>();
			var dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PVP_HUNT_MINIGAME_DLG) as PVP_Hunt_MinigameDlg_UGUI;
			
			if(dlg != null)
			{
				int infoCount = 0;
				for(int i = 0; i < 8; i++)
				{
					if(dlg.IsCardFlipped(i) == false)
					{
						dlg.DoFlipCard(i, (int)info.i8MatchInfoType[infoCount], (int)info.i64Amount[infoCount]);
						infoCount++;
					}
				}
			}
		}

		/// <summary>
		/// Hands the same record sub-data to the battle log form and to the enemy profile form,
		/// each only if it is already open. Neither form is loaded by this packet.
		/// </summary>
		public static void GS_INFIBATTLE_RECORD_SUBDATA_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_INFIBATTLE_RECORD_SUBDATA_ACK info = kDeserializePacket.GetPacket<GS_INFIBATTLE_RECORD_SUBDATA_ACK>();

			var battle = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_LOG_DLG) as BattleLogDlg_UGUI;
			if(battle != null)
			{
				battle.OnSubData(info);
			}

			var profile = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PROFILE_ENEMY_DLG) as ProfileEnemyDlg_UGUI;
			if(profile != null)
			{
				profile.OnSubData(info);
			}
		}

		/// <summary>
		/// Queues the accolade on the notification form only if that form is open; otherwise the
		/// notification is dropped.
		/// </summary>
		public static void GS_INFIBATTLE_ACCOLADE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_INFIBATTLE_ACCOLADE_NFY info = kDeserializePacket.GetPacket<GS_INFIBATTLE_ACCOLADE_NFY>();
			var dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PVP_ACCOLADE_NOTIF) as PVP_AccoladeNotif_UGUI;
			if(dlg == null) return;

			dlg.EnqueueAccolade(info.i8AccoladeID);
		}

		/// <summary>
		/// Opens the accolades form and passes it the per-accolade earned counts.
		/// </summary>
		public static void GS_INFIBATTLE_ACCOLADES_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_INFIBATTLE_ACCOLADES_GET_ACK info = kDeserializePacket.GetPacket<GS_INFIBATTLE_ACCOLADES_GET_ACK>();
			var dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PVP_ACCOLADES_DLG) as PVP_AccoladesDlg_UGUI;
			if(dlg == null) return;

			dlg.SetAccolades(info.i8NumTimesEarned);
		}

		/// <summary>
		/// Only a zero Result opens the retaliation form with the info; a failure shows nothing.
		/// </summary>
		public static void GS_INFIBATTLE_RETALIATION_INFO_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_INFIBATTLE_RETALIATION_INFO_GET_ACK info = kDeserializePacket.GetPacket<GS_INFIBATTLE_RETALIATION_INFO_GET_ACK>();
			if(info.Result == 0)
			{
				var dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PVP_RETALIATION_DLG) as PVP_RetaliationDlg_UGUI;
				if (dlg == null)
					return;
				dlg.SetInfo(info);
			}
		}

		/// <summary>
		/// Reads all i32NumNotifs mailbox entries from the packet. Only those with ui8IsNew set are
		/// raised through s_newInfiniNotifsGetAckEvent.
		/// </summary>
		public static void GS_INFIBATTLE_NOTIFS_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_INFIBATTLE_NOTIFS_GET_ACK info = kDeserializePacket.GetPacket<GS_INFIBATTLE_NOTIFS_GET_ACK>();

			for(int i = 0; i < info.i32NumNotifs; ++i)
			{
				GS_MAILBOX_INFO notifInfo = kDeserializePacket.GetPacket<GS_MAILBOX_INFO>();
				if (notifInfo.ui8IsNew != 0)
				{
					s_newInfiniNotifsGetAckEvent.Invoke(notifInfo);
				}
			}
		}

		public static void GS_INFIBATTLE_OPPONENT_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_INFIBATTLE_OPPONENT_INFO_ACK info = kDeserializePacket.GetPacket<GS_INFIBATTLE_OPPONENT_INFO_ACK>();
		}

		public static void GS_INFIBATTLE_REVENGE_ATTACK_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_INFIBATTLE_REVENGE_ATTACK_INFO_ACK info = kDeserializePacket.GetPacket<GS_INFIBATTLE_REVENGE_ATTACK_INFO_ACK>();
		}

		public static void GS_INFIBATTLE_SOL_UNEQUIPPED_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_INFIBATTLE_SOL_UNEQUIPPED_NFY info = kDeserializePacket.GetPacket<GS_INFIBATTLE_SOL_UNEQUIPPED_NFY>();

			// Audit_Squad_Sol_Unequip decides which form opens. A null result opens the survivor
			// notification with squad details looked up for the soldier. A returned item opens the
			// unequipped-survivor dialog with that item.
			var equippedItem = Protocol_Item.Audit_Squad_Sol_Unequip(info.i64SolID);
			if(equippedItem == null)
			{
				// SURVIVOR NOTIF
				var dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PVP_UNEQUIPPED_SURVIVOR_NOTIF) as PVP_UnequippedSurvivor_Notif_UGUI;
				if (dlg != null)
				{
					int squadType = 0;
					bool isGroupBattle = false;
					bool isArena = false;
					bool isBRBattle = false;

					var sol = InfiBattleCommon.GetSoldierInfoFromSolID(info.i64SolID);
					// Fills the four locals by ref from the soldier's squad; any value it leaves
					// untouched stays at its default of 0 or false.
					InfiBattleCommon.GetSurvivorSquadInfo(sol, ref isGroupBattle, ref isArena, ref isBRBattle, ref squadType);

					dlg.SetUnequippedSolID(info.i64SolID, isGroupBattle, isArena, isBRBattle, squadType);
				}
			}
			else
			{
				// SURVIVOR DLG
				var dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PVP_UNEQUIPPED_SURVIVOR_DLG) as PVP_UnequippedSurvivorDlg_UGUI;
				if(dlg != null)
				{
					dlg.SetUnequippedInfo(info.i64SolID, equippedItem);
				}
			}

		}
		#endregion

		/// <summary>
		/// Rebuilds the local inventory from the server item list. It clears the inventory first,
		/// then sends items equipped on the user soldier to that soldier and all other live items
		/// to NkUserInventory. After that it refreshes the soldier stats and part info and marks
		/// the inventory complete.
		/// </summary>
		public static void GS_LOAD_INVEN_NFY(NkDeserializePacket kDeserializePacket)
		{
			// A stored 0, or no key at all, means the flag passed to SetInfo is true for this
			// load. After a full load the key is set to 1, so later loads pass false.
			int sentInitialAllocation = PlayerPrefs.GetInt("NeedToSendInitialAllocation", 0);
			bool bSendInitialAllocation = sentInitialAllocation == 0;

			GS_LOAD_INVEN_NFY kInfo = kDeserializePacket.GetPacket<GS_LOAD_INVEN_NFY>();

			// The clear runs before the soldier check, so a load that returns early still leaves
			// the inventory empty.
			NkUserInventory.GetInstance().Clear();

			NrCharUser kCharUser = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;

			NkSoldierInfo kSoldierInfo = null;

			if(kCharUser != null)
			{
				kSoldierInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().GetUserSoldier();
			}

			// Without a user soldier the method returns before reading any item. The PlayerPrefs
			// key is then left unchanged, so a later load still passes the flag as true.
			if (kSoldierInfo == null)
			{
				return;
			}

			for (int i = 0; i < kInfo.m_shCount; ++i)
			{
				ITEM kItem = kDeserializePacket.GetPacket<ITEM>();

				// Deleted items and items at position -1 are skipped but still read, so the
				// following items stay in step.
				if (kItem.m_nPosType == (int)eITEM_POSTYPE.POS_DELETED || kItem.m_nItemPos == -1)
					continue;

				if (kItem.m_nPosType != (int)eITEM_POSTYPE.POS_EQUIPSOL)
				{
					NkUserInventory.GetInstance().SetInfo(kItem, -1, bSendInitialAllocation);
					// Only item unique 70001 is reported to analytics on the initial load, with
					// its count.
					if (kItem.m_nItemUnique == 70001)
					{
						NrTSingleton<Analytics>.Instance.SendInitialLoad(kItem.m_nItemUnique, kItem.m_nItemNum);
					}
				}
				else if (kSoldierInfo != null)
				{
					kSoldierInfo.SetItem(kItem);
				}
			}

			kSoldierInfo.SetReceivedEquipItem(true);
			kSoldierInfo.UpdateSoldierStatInfo();
			kCharUser.SetReadyPartInfo();

			NkUserInventory.GetInstance().SetInitComplete();

			if (sentInitialAllocation == 0)
			{
				PlayerPrefs.SetInt("NeedToSendInitialAllocation", 1);
			}
		}
	}
}
