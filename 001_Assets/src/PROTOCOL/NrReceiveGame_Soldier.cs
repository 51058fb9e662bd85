/*
 * Handles server replies and notifications about the user's soldiers and about character movement.
 * Each handler first reads its fixed packet from the NkDeserializePacket and then reads any
 * trailing sub-records from the same stream, in order. Soldier handlers find the soldier by ID
 * through the user's person info from NkCharManager and write the new values onto it. They then
 * refresh whichever UGUI forms are open and raise SoldierEvents or Analytics calls. Movement
 * packets, whether single or expanded from a group packet, all go through Update_GS_CHAR_MOVE_ACK.
 * It either drives a live character or records the move on a reserved character that does not
 * exist yet.
 */
using Teldetec.Memory;
using GAME;
using PROTOCOL.GAME;
using System;
using UnityEngine;

namespace PROTOCOL
{
	//======================================================================================================================
	// 모든 게임 패킷에 대한 수신 처리를 모아놓았습니다.
	//======================================================================================================================
	partial class NrReceiveGame 
	{
		#region GAME.CHAR

		// 지속적으로 동일하게 이동되는 그룹 패킷을 수신할 경우
		public static void GS_CHAR_GROUP_MOVE_ACK(NkDeserializePacket kDeserializePacket)
		{
			// The header must be read first because the deserializer is sequential: the MoveCount
			// CHAR_MOVE_INFO records follow it and are read one per loop pass, so MoveCount 3
			// reads exactly three records.
			GS_CHAR_GROUP_MOVE_ACK kGSCharGroupMoveAck = kDeserializePacket.GetPacket<GS_CHAR_GROUP_MOVE_ACK>();

			for (int i = 0; i < kGSCharGroupMoveAck.MoveCount; ++i)
			{
				CHAR_MOVE_INFO kInfo = kDeserializePacket.GetPacket<CHAR_MOVE_INFO>();

				// Each record is repacked into a single-move packet so the group path uses the
				// same per-character handling as a single move. When MoveCount is zero or less the
				// loop body never runs and no character moves.
				GS_CHAR_MOVE_ACK kGSCharMoveAck = new GS_CHAR_MOVE_ACK();

				kGSCharMoveAck.MoveType = kInfo.MoveType;
				kGSCharMoveAck.CharUnique = kInfo.CharUnique;
				kGSCharMoveAck.PosStart = kInfo.PosStart;
				kGSCharMoveAck.PosDest = kInfo.PosDest;
				kGSCharMoveAck.Speed = kInfo.Speed;

				Update_GS_CHAR_MOVE_ACK(kGSCharMoveAck);
			}
		}

		/// <summary>
		/// The body of this packet is never read and no state changes.
		/// </summary>
		public static void GS_CHAR_LASTMOVE_CHECK_ACK(NkDeserializePacket kDeserializePacket)
		{
		}
		#endregion

		#region GAME.SOLDIERS

		/// <summary>
		/// A result of exactly 0 is success. Any other result only shows a negative system message,
		/// and no soldier data changes.
		/// </summary>
		public static void GS_SOLDIERS_LEVELUP_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_SOLDIERS_LEVELUP_ACK kPacket = kDeserializePacket.GetPacket<GS_SOLDIERS_LEVELUP_ACK>();
			
			NrPersonInfoUser userInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo((int)NrCharType.USER);

			if (kPacket.i32Result == 0)
			{
				//Remember the sol ID
				PlayerPrefs.SetString(NrPrefsKey.LATEST_SOLID, kPacket.i64BaseSolID.ToString());
				// The soldier is looked up through the CSoldier view of the user info. A missing
				// user or unknown sol ID ends the handler after the prefs write, so no UI refresh
				// or event happens.
				NkSoldierInfo levelUpSoldier = null;

				if ((CSoldier)userInfo != null)
					levelUpSoldier = ((CSoldier)userInfo).GetSoldierInfoFromSolID(kPacket.i64BaseSolID);

				if (levelUpSoldier == null)
					return;

				// Level and enhance eligibility are captured before the new exp and level are
				// written so later checks see transitions. For example, level 4 before and 5 after
				// sends analytics and adds an alarm, while an exp-only update that keeps the level
				// sends neither.
				short originalLevel = levelUpSoldier.GetLevel();
				bool enhanceable = levelUpSoldier.CanEnhance();

				//Update soldier
				levelUpSoldier.SetExp(kPacket.i64NewExp);
				levelUpSoldier.SetLevel(kPacket.i16NewLevel);

				NrMyCharInfo mychar = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
				// Returning here leaves the soldier's new exp and level already stored but skips
				// the stat recompute, the form refresh and the enhancement event.
				if (mychar == null)
				{
					return;
				}

				if (originalLevel != levelUpSoldier.GetLevel())
				{
					NrTSingleton<Analytics>.Instance.SendSoldierLevelUp(levelUpSoldier.GetLevel(), originalLevel, levelUpSoldier.GetCharKind());
					AlarmManager.GetInstance().AddSolAlarm(levelUpSoldier.GetSolID());
				}

				// Stats are recomputed from the new level before the forms below are refreshed, so
				// they display current values.
				levelUpSoldier.UpdateSoldierStatInfo();

				Main_HUD_Dlg_UGUI mainHUD = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
				if (mainHUD != null)
				{
					mainHUD.UpdateCurrentResources();
				}

				ManageCharactersDlg_UGUI dlgManage = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG) as ManageCharactersDlg_UGUI;
				if (dlgManage != null)
				{
					dlgManage.ProcessLevelUpAck(kPacket);
				}

				// The event fires only when enhancement changes from unavailable to available, not
				// each time an enhanceable soldier levels up.
				if (!enhanceable && levelUpSoldier.CanEnhance())
				{
					SoldierEvents.s_soldierEnhancementAvailableEvent.Invoke(levelUpSoldier);
				}
			}
			else
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5604"), SYSTEM_MESSAGE_TYPE.NEGATIVE_MESSAGE);
			}
		}

		/// <summary>
		/// Any non-negative result counts as success. Negative results are dropped without a
		/// message, unlike the level-up handler.
		/// </summary>
		public static void GS_SOLDIER_RANKUP_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_SOLDIER_RANKUP_ACK kPacket = kDeserializePacket.GetPacket<GS_SOLDIER_RANKUP_ACK>();

			NrPersonInfoUser userInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo((int)NrCharType.USER);
			if (0 <= kPacket.i32Result)
			{
				NkSoldierInfo solInfo = null;
				if ((CSoldier)userInfo != null)
				{
					solInfo = ((CSoldier)userInfo).GetSoldierInfoFromSolID(kPacket.i64SolID);
					// The rank is read back through GetRank after SetRank rather than taken from
					// i8Grade, so the comparison uses stored values. Analytics is sent only when
					// the rank rose.
					int originalRank = solInfo.GetRank();
					solInfo.SetRank(kPacket.i8Grade);
					int newRank = solInfo.GetRank();
					solInfo.SetShards(kPacket.i32Shards);

                    if (newRank > originalRank)
                    {
                        NrTSingleton<Analytics>.Instance.SendSoldierRankUp(newRank, originalRank, solInfo.GetCharKind());
                    }
				}

				ManageCharactersDlg_UGUI dlgManage = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG) as ManageCharactersDlg_UGUI;
				if (dlgManage != null)
				{
					dlgManage.ProcessRankUpAck(kPacket);
				}

				SoldierEvents.s_soldierRankedUpEvent.Invoke(solInfo);
			}
		}

		/// <summary>
		/// Success overwrites all four battle skill slots (0 to 3) and all three patch use flags (0
		/// to 2) from the packet in one pass.
		/// </summary>
		public static void GS_SOLDIER_ENHANCE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_SOLDIER_ENHANCE_ACK kPacket = kDeserializePacket.GetPacket<GS_SOLDIER_ENHANCE_ACK>();

			NrPersonInfoUser userInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo((int)NrCharType.USER);
			if (0 <= kPacket.i32Result)
			{
				NkSoldierInfo solInfo = userInfo.GetSoldierInfoFromSolID(kPacket.i64SolID);

				solInfo.SetBattleSkillData(0, kPacket.i32Skill1ID, kPacket.i32Skill1Level);
				solInfo.SetBattleSkillData(1, kPacket.i32Skill2ID, kPacket.i32Skill2Level);
				solInfo.SetBattleSkillData(2, kPacket.i32Skill3ID, kPacket.i32Skill3Level);
				solInfo.SetBattleSkillData(3, kPacket.i32Skill4ID, kPacket.i32Skill4Level);
				solInfo.SetPatchSkillUse(0, kPacket.i32Patch1Use);
				solInfo.SetPatchSkillUse(1, kPacket.i32Patch2Use);
				solInfo.SetPatchSkillUse(2, kPacket.i32Patch3Use);

				// The enhance level comes from a local increment of one, not from the packet. The
				// byte cast wraps 255 to 0, and then newLevel is below originalLevel, so no
				// analytics is sent.
				int originalLevel = solInfo.GetEnhanceLevel ();
				solInfo.SetEnhanceLevel ((byte)(solInfo.GetEnhanceLevel() + 1));
				int newLevel = solInfo.GetEnhanceLevel ();

				if (newLevel > originalLevel)
				{
					NrTSingleton<Analytics> .Instance.SendSoldierEnhancement(newLevel, originalLevel, solInfo.GetCharKind());
				}

				// The recompute runs after skills and level are written, so the dialog and event
				// listeners see the new stats.
				solInfo.UpdateSoldierStatInfo();

				ManageCharactersDlg_UGUI dlgManage = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG) as ManageCharactersDlg_UGUI;
				if (dlgManage != null)
				{
					dlgManage.ProcessEnhanceAck();
				}

				SoldierEvents.s_soldierEnhancedEvent.Invoke(solInfo);
			}
		}

		/// <summary>
		/// Equips a patch into one slot of one soldier. If the slot already holds a patch (PatchID
		/// above 0), PatchManager unequips that one before the slot is overwritten. Doing it the
		/// other way round would lose the old PatchID.
		/// </summary>
		public static void GS_SOLDIER_PATCH_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_SOLDIER_PATCH_SET_ACK kPacket = kDeserializePacket.GetPacket<GS_SOLDIER_PATCH_SET_ACK>();

			NrPersonInfoUser userInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo((int)NrCharType.USER);
			if (0 <= kPacket.i32Result)
			{
				NkSoldierInfo solInfo = userInfo.GetSoldierInfoFromSolID(kPacket.i64SolID);

				if (solInfo.GetPatchSkillData(kPacket.i32SkillIndex).PatchID > 0)
				{
					NrTSingleton<PatchManager>.Instance.UnequipPatch(solInfo.GetPatchSkillData(kPacket.i32SkillIndex).PatchID);
				}

				solInfo.SetPatchSkillData(kPacket.i32SkillIndex, kPacket.i32SkillUnique);

				// The open dialogs are refreshed first, and only then is the new patch recorded as
				// equipped in PatchManager and reported to analytics.
				PatchEquipDlg_UGUI patchEquip = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PATCH_EQUIP_DLG) as PatchEquipDlg_UGUI;
				if (patchEquip != null)
				{
					patchEquip.OnEquipReceived();
				}


				ManageCharactersDlg_UGUI dlgManage = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG) as ManageCharactersDlg_UGUI;
				if (dlgManage != null)
				{
					dlgManage.RefreshPatchSlots();
				}

				NrTSingleton<PatchManager>.Instance.SetPatchEquipped(kPacket.i64SolID, kPacket.i32SkillUnique);
                int charKind = solInfo.GetCharKind();
                NrTSingleton<Analytics>.Instance.SendPatchEquipMessage(kPacket.i32SkillUnique, charKind);
			}
		}

		/// <summary>
		/// Moves a patch between soldiers. Soldier 1's old patch in the target slot is unequipped,
		/// and the slot is set to the new skill unique. Soldier 2's source slot is then cleared to
		/// 0.
		/// </summary>
		public static void GS_SOLDIER_PATCH_UNEQUIP_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_SOLDIER_PATCH_UNEQUIP_SET_ACK kPacket = kDeserializePacket.GetPacket<GS_SOLDIER_PATCH_UNEQUIP_SET_ACK>();

			NrPersonInfoUser userInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo((int)NrCharType.USER);
			if (0 <= kPacket.i32Result)
			{
				NkSoldierInfo solInfo1 = userInfo.GetSoldierInfoFromSolID(kPacket.i64Sol1ID);

				if (solInfo1.GetPatchSkillData(kPacket.i32SkillIndex1).PatchID > 0)
				{
					NrTSingleton<PatchManager>.Instance.UnequipPatch(solInfo1.GetPatchSkillData(kPacket.i32SkillIndex1).PatchID);
				}

				solInfo1.SetPatchSkillData(kPacket.i32SkillIndex1, kPacket.i32SkillUnique);
				// No UnequipPatch call is made for soldier 2. Only SetPatchEquipped for soldier 1
				// follows, and unlike the plain equip no analytics is sent.
				NkSoldierInfo solInfo2 = userInfo.GetSoldierInfoFromSolID(kPacket.i64Sol2ID);
				solInfo2.SetPatchSkillData(kPacket.i32SkillIndex2, 0);
				PatchEquipDlg_UGUI patchEquip = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PATCH_EQUIP_DLG) as PatchEquipDlg_UGUI;
				if (patchEquip != null)
				{
					patchEquip.OnEquipReceived();
				}

				ManageCharactersDlg_UGUI dlgManage = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG) as ManageCharactersDlg_UGUI;
				if (dlgManage != null)
				{
					dlgManage.RefreshPatchSlots();
				}

				NrTSingleton<PatchManager>.Instance.SetPatchEquipped(kPacket.i64Sol1ID, kPacket.i32SkillUnique);
			}
		}

		/// <summary>
		/// Writes one battle skill slot, chosen by the packet's slot index, with the new skill
		/// unique and level. It then passes the packet to the manage dialog if it is open. No event
		/// or analytics is raised.
		/// </summary>
		public static void GS_SOLDIER_TRAINUP_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_SOLDIER_TRAINUP_ACK kPacket = kDeserializePacket.GetPacket<GS_SOLDIER_TRAINUP_ACK>();

			NrPersonInfoUser userInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo((int)NrCharType.USER);
			if (0 <= kPacket.i32Result)
			{
				NkSoldierInfo solInfo = userInfo.GetSoldierInfoFromSolID(kPacket.i64SolID);

				solInfo.SetBattleSkillData(kPacket.i32SkillSlot, kPacket.i32SkillUnique, kPacket.i32SkillLevel);

				ManageCharactersDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG) as ManageCharactersDlg_UGUI;
				if (dlg != null)
				{
					dlg.ProcessTrainUpAck(kPacket);
				}
			}
		}

		public static void GS_SOLDIER_UNLOCK_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_SOLDIER_UNLOCK_ACK kPacket = kDeserializePacket.GetPacket<GS_SOLDIER_UNLOCK_ACK>();

			NrPersonInfoUser userInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo((int)NrCharType.USER);
			if (0 <= kPacket.i32Result)
			{
				NkSoldierInfo solInfo = userInfo.GetSoldierInfoFromSolID(kPacket.i64SolID);

				// The rank arrives as a 32-bit value and is stored through a byte cast, so values
				// above 255 wrap.
				solInfo.SetRank((byte)kPacket.i32Rank);
				solInfo.SetShards(kPacket.i32NumShards);

				ManageCharactersDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG) as ManageCharactersDlg_UGUI;
				if (dlg != null)
				{
					dlg.ProcessSoldierUnlockAck(kPacket);
				}

				SoldierEvents.s_soldierUnlockedEvent.Invoke(solInfo);
			}
		}

		/// <summary>
		/// Sets the donated soldier's new shard total. The chat dialog's clan view is refreshed
		/// whenever the user info exists, even if the soldier ID is unknown.
		/// </summary>
		public static void GS_SOLDIER_DONATION_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_SOLDIER_DONATION_ACK packet = kDeserializePacket.GetPacket<GS_SOLDIER_DONATION_ACK>();
			NrPersonInfoUser userInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo((int)NrCharType.USER);

			if (userInfo != null)
			{
				CSoldier charSol = userInfo;

				if (charSol != null)
				{
					NkSoldierInfo donatedSoldier = charSol.GetSoldierInfoFromSolID(packet.i64SolID);
					if (donatedSoldier != null)
					{
						donatedSoldier.SetShards(packet.i32NewShardAmount);

						PurchaseRequest request = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
						// Only a pending request of the donation-send type is popped and reported
						// as an econ sink event. A request of any other type stays on the tracker.
						if (request != null && request.m_purchaseType == ePurchaseType.ePurchaseType_DONATION_SEND)
						{
							NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();

							NrTSingleton<Analytics>.Instance.SendSoldierShardDonationEconSinkEvent(request);
						}
					}
				}

				var chatForm = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG) as ChatDlg_UGUI;
				if (chatForm != null)
				{
					chatForm.ClanRefresh();
				}
			}
		}

		/// <summary>
		/// Applies a server-pushed shard total. The shard event fires for every known soldier.
		/// </summary>
		public static void GS_SOLDIER_SHARDS_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_SOLDIER_SHARDS_NFY packet = kDeserializePacket.GetPacket<GS_SOLDIER_SHARDS_NFY>();
			NrPersonInfoUser userInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo((int)NrCharType.USER);

			if (userInfo != null)
			{
				CSoldier charSol = userInfo;

				if (charSol != null)
				{
					NkSoldierInfo soldier = charSol.GetSoldierInfoFromSolID(packet.i64SolID);
					if (soldier != null)
					{
						// Eligibility is captured before the shard change so only transitions
						// count. A soldier that could already rank up and gains more shards gets
						// the shard event but not the eligible event.
						bool wasUnlockable = soldier.CanUnlock();
						bool wasRankable = soldier.CanRankUp();

						soldier.SetShards(packet.i32NewShardAmount);
						
						SoldierEvents.s_soldierShardObtainedEvent.Invoke(soldier);

						if ((!wasRankable && soldier.CanRankUp()) || (!wasUnlockable && soldier.CanUnlock()))
						{
							SoldierEvents.s_soldierEligibleRankUpEvent.Invoke(soldier);
						}
					}
				}
			}
		}

		#endregion

		#region GAME.CHAR
		/// <summary>
		/// Has two routes. If the character exists, the move is applied to it according to
		/// readiness and move type. If it does not exist, the position and destination are stored
		/// on its reserved creation info, so it starts from the latest state when created.
		/// </summary>
		public static void Update_GS_CHAR_MOVE_ACK(GS_CHAR_MOVE_ACK l_cMove)
		{
			// The cast to object makes this a plain reference check that ignores any == overload
			// on the packet type.
			if ((object)l_cMove == null)
			{
				return;
			}

			NrCharBase kCharBase = NrTSingleton<NkCharManager>.Instance.GetCharByCharUnique(l_cMove.CharUnique);
		
			// This is diagnostic only. It logs moves with a negative start or destination height,
			// together with the readiness flag.
			if (kCharBase != null && (l_cMove.PosDest.y < 0 || l_cMove.PosStart.y < 0))
			{
				bool bNotReady = !NrTSingleton<NkCharManager>.Instance.IsCharMoveEnable() || !kCharBase.IsReady3DModel();
				Debug.Log(kCharBase.GetCharName() + ":" + (eAT2CharMoveType)l_cMove.MoveType + ":Ready:" + bNotReady + ",Des:" + l_cMove.PosDest + ",Start:" + l_cMove.PosStart);
			}

			if (kCharBase != null)
			{
				switch ((eAT2CharMoveType)l_cMove.MoveType)
				{
					// When moves are disabled or the model is not ready, only the stored position
					// and facing are set. The facing is flattened to the XZ plane: start (0,5,0)
					// and destination (3,9,4) give direction (3,0,4).
					case eAT2CharMoveType.CMT_WARP:
						if (!NrTSingleton<NkCharManager>.Instance.IsCharMoveEnable() || !kCharBase.IsReady3DModel())
						{
							// 준비가 아직 안되어 있음. 갱신 정보만을 세팅.

							kCharBase.GetPersonInfo().SetCharPos(l_cMove.PosStart.x, l_cMove.PosStart.y, l_cMove.PosStart.z);
							Vector3 dir = new Vector3(l_cMove.PosDest.x - l_cMove.PosStart.x, 0, l_cMove.PosDest.z - l_cMove.PosStart.z);
							kCharBase.GetPersonInfo().SetDirection(dir.x, dir.y, dir.z);
						}
						else
						{
							// A ready character warps only when its dim type is not
							// RESULT_PLAYEXIT. The user's own character also switches the scene's
							// DimensionManager to LocalWorld and flags a dimension change, then it
							// is activated and its model reloaded.
							if (kCharBase.GetPersonInfo().GetDimType() != (int)LOCALWORLD_IN_RESULT.RESULT_PLAYEXIT)
							{
								kCharBase.GetPersonInfo().SetCharPos(l_cMove.PosStart.x, l_cMove.PosStart.y, l_cMove.PosStart.z);
								Vector3 dir = new Vector3(l_cMove.PosDest.x - l_cMove.PosStart.x, 0, (l_cMove.PosDest.z - l_cMove.PosStart.z));
								kCharBase.GetPersonInfo().SetDirection(dir.x, dir.y, dir.z);

								if (kCharBase.GetCharType() == NrCharType.USER)
								{
									UnityEngine.GameObject.FindObjectOfType<DimensionManager>().m_curDim = DimensionManager.DimensionType.LocalWorld;
									NrTSingleton<ForceNetManager>.Instance.isChangeDim = true;
								}

								kCharBase.SetActive(true);
								kCharBase.Reload3DModel();
							}
						}
						break;
					// Speed is set before any move is issued. For the character whose ID equals
					// the USER value, no move is applied here: the destination is only checked
					// against a zone-move adventure reward.
					case eAT2CharMoveType.CMT_MOVE_START:
						kCharBase.SetSpeed(l_cMove.Speed);
						if (kCharBase.GetID() == (int)NrCharType.USER)
						{
							Vector3 vPos = new Vector3(l_cMove.PosDest.x, l_cMove.PosDest.y, l_cMove.PosDest.z);
							Main_HUD_Dlg_UGUI kUIDlg_Main = (NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI);
							//현재 진행하는 모험에 존 이동 모험 클리어 조건이 있는 경우
							if (kUIDlg_Main != null && kUIDlg_Main.GetRewardList() != null
								&& kUIDlg_Main.CheckStampReward((int)eREWARD_CATEGORY.REWARD_CATEGORY_MOVE))
							{
								// A zero-vector result is treated as no zone, and the adventure
								// check is skipped.
								Vector3 vMoveZone = Adventure.FindAdventureGameObject(vPos);
							
								if (vMoveZone != Vector3.zero)
									NrTSingleton<AdventureZoneManager>.Instance.CheckAdventureDone(vMoveZone);
							}
						}
						else
						{
							// If the model is not loaded, the character is placed at the start,
							// faced toward the destination and sent there. In play-exit dim it
							// moves with the coordinate overload. Otherwise it snaps to the start
							// when moves are disabled, or moves from where it is.
							if (kCharBase.IsReady3DModel() == false)
							{
								kCharBase.GetPersonInfo().SetCharPos(l_cMove.PosStart.x, l_cMove.PosStart.y, l_cMove.PosStart.z);
								Vector3 dir = new Vector3(l_cMove.PosDest.x - l_cMove.PosStart.x, 0, (l_cMove.PosDest.z - l_cMove.PosStart.z));
								kCharBase.GetPersonInfo().SetDirection(dir.x, dir.y, dir.z);
								kCharBase.MoveTo(l_cMove.PosDest);
							}
							else if (kCharBase.GetPersonInfo().GetDimType() == (int)LOCALWORLD_IN_RESULT.RESULT_PLAYEXIT)
							{
								kCharBase.MoveTo(l_cMove.PosDest.x, l_cMove.PosDest.y, l_cMove.PosDest.z);
							}
							else
							{
								if (!NrTSingleton<NkCharManager>.Instance.IsCharMoveEnable () || !kCharBase.IsReady3DModel())
								{
									kCharBase.GetPersonInfo().SetCharPos(l_cMove.PosStart.x, l_cMove.PosStart.y, l_cMove.PosStart.z);

									Vector3 dir = new Vector3(l_cMove.PosDest.x - l_cMove.PosStart.x, 0, (l_cMove.PosDest.z - l_cMove.PosStart.z));

									kCharBase.GetPersonInfo().SetDirection(dir.x, dir.y, dir.z);

									kCharBase.MoveTo(l_cMove.PosDest);
								}
								else
								{
									kCharBase.MoveTo(l_cMove.PosDest.x, l_cMove.PosDest.y, l_cMove.PosDest.z, false);
								}
							}
						}
						break;
					// A character that is not ready is snapped to the start and sent on. A ready
					// character is compared on the XZ plane with the packet start. More than 50
					// units apart triggers MoveToFast from start to destination. More than 10 up
					// to 50 only logs when logging is enabled, for example at 30. At 10 or less it
					// keeps its current path.
					case eAT2CharMoveType.CMT_MOVE_TO_END:
						if (!NrTSingleton<NkCharManager>.Instance.IsCharMoveEnable () || !kCharBase.IsReady3DModel())
						{
							kCharBase.GetPersonInfo().SetCharPos(l_cMove.PosStart.x, l_cMove.PosStart.y, l_cMove.PosStart.z);

							Vector3 dir = new Vector3(l_cMove.PosDest.x - l_cMove.PosStart.x, 0, (l_cMove.PosDest.z - l_cMove.PosStart.z));

							kCharBase.GetPersonInfo().SetDirection(dir.x, dir.y, dir.z);

							kCharBase.MoveTo(l_cMove.PosDest);
						}
						else
						{
							Vector2 v2Pos = new Vector2(kCharBase.m_k3DChar.GetRootGameObject().transform.position.x, kCharBase.m_k3DChar.GetRootGameObject().transform.position.z);
							Vector2 v2NewPos = new Vector2(l_cMove.PosStart.x, l_cMove.PosStart.z);

							float fDist = Vector2.Distance(v2Pos, v2NewPos);

							if (50f < fDist)
							{
								kCharBase.MoveToFast(l_cMove.PosStart, l_cMove.PosDest);
							}
							else if (10f < fDist)
							{
								if (NrTSingleton<NrGlobalReference>.Instance.IsEnableLog)
								{
									Debug.Log("MoveToFast =====> " + kCharBase.GetCharName() + " [" + l_cMove.CharUnique + ", " + fDist.ToString() + "] v2Pos: " + v2Pos + ", v2NewPos: " + v2NewPos
												+ " Target : " + kCharBase.m_kCharMove.GetTargetPos()
												+ " distan : " + fDist.ToString());
								}
							}
						}
						break;
					// For a stop, PosDest is a facing target rather than a destination. The
					// reserved branch below stores it into Direction for the same reason.
					case eAT2CharMoveType.CMT_STOP:
						kCharBase.m_kCharMove.MoveStop(true);
						kCharBase.SetLookAt(l_cMove.PosDest.x, l_cMove.PosDest.y, l_cMove.PosDest.z, false);
						break;
					// This only halts movement; no look-at call is made.
					case eAT2CharMoveType.CMT_LOOK_AT: // STOP 기능 * LOOK 기능
						kCharBase.m_kCharMove.MoveStop(true);
						break;
					// On a dev PC the character is teleported to PosDest. Elsewhere it is sent
					// with MoveToFast from PosStart to PosDest.
					case eAT2CharMoveType.CMT_FORCE_POS:
						if (NrGlobal.IsDev_PC)
						{
							kCharBase.SetPosition(new Vector3(l_cMove.PosDest.x, l_cMove.PosDest.y, l_cMove.PosDest.z));
						}
						else
						{
							kCharBase.MoveToFast(l_cMove.PosStart, l_cMove.PosDest);
						}
						break;
					// The current move is stopped before the character is placed at PosStart and
					// sent to PosDest, with the packet speed applied first.
					case eAT2CharMoveType.CMT_MOVE_TO_NEW:
						{
							kCharBase.SetSpeed(l_cMove.Speed);
							kCharBase.m_kCharMove.MoveStop(true);
							kCharBase.SetPosition(new Vector3(l_cMove.PosStart.x, l_cMove.PosStart.y, l_cMove.PosStart.z));
							kCharBase.MoveTo(l_cMove.PosDest);
						}
						break;
				}
			}
			else if (kCharBase == null)
			{
				// FindReservedChar returns null when nothing is reserved under this unique, and
				// the packet is then dropped. Force-pos and move-to-new packets are not handled on
				// this route.
				switch ((eAT2CharMoveType)l_cMove.MoveType)
				{
					case eAT2CharMoveType.CMT_WARP:
						{
							NrReservedCharMakeInfo reservedChar = NrTSingleton<NkCharManager>.Instance.FindReservedChar(l_cMove.CharUnique);
							if (reservedChar != null)
							{
								reservedChar.MakeCharInfo.CharPos.x = l_cMove.PosStart.x;
								reservedChar.MakeCharInfo.CharPos.y = l_cMove.PosStart.y;
								reservedChar.MakeCharInfo.CharPos.z = l_cMove.PosStart.z;

								// A warp places the reserved character at the start and clears its
								// pending destination to zero.
								reservedChar.ReservedMoveTo.x = 0.0f;
								reservedChar.ReservedMoveTo.y = 0.0f;
								reservedChar.ReservedMoveTo.z = 0.0f;
							}
						}
						break;
					case eAT2CharMoveType.CMT_MOVE_START:
						{
							NrReservedCharMakeInfo reservedChar = NrTSingleton<NkCharManager>.Instance.FindReservedChar(l_cMove.CharUnique);
							if (reservedChar != null)
							{
								reservedChar.MakeCharInfo.CharPos.x = l_cMove.PosStart.x;
								reservedChar.MakeCharInfo.CharPos.y = l_cMove.PosStart.y;
								reservedChar.MakeCharInfo.CharPos.z = l_cMove.PosStart.z;

								reservedChar.ReservedMoveTo.x = l_cMove.PosDest.x;
								reservedChar.ReservedMoveTo.y = l_cMove.PosDest.y;
								reservedChar.ReservedMoveTo.z = l_cMove.PosDest.z;
							}
						}
						break;
					// Stored the same way as a move start: the start becomes the creation position
					// and the destination becomes the pending move.
					case eAT2CharMoveType.CMT_MOVE_TO_END:
						{
							NrReservedCharMakeInfo reservedChar = NrTSingleton<NkCharManager>.Instance.FindReservedChar(l_cMove.CharUnique);
							if (reservedChar != null)
							{
								reservedChar.MakeCharInfo.CharPos.x = l_cMove.PosStart.x;
								reservedChar.MakeCharInfo.CharPos.y = l_cMove.PosStart.y;
								reservedChar.MakeCharInfo.CharPos.z = l_cMove.PosStart.z;

								reservedChar.ReservedMoveTo.x = l_cMove.PosDest.x;
								reservedChar.ReservedMoveTo.y = l_cMove.PosDest.y;
								reservedChar.ReservedMoveTo.z = l_cMove.PosDest.z;
							}
						}
						break;
					// Only the facing is stored; the creation position is left unchanged.
					case eAT2CharMoveType.CMT_STOP:
						{
							NrReservedCharMakeInfo reservedChar = NrTSingleton<NkCharManager>.Instance.FindReservedChar(l_cMove.CharUnique);
							if (reservedChar != null)
							{
								reservedChar.MakeCharInfo.Direction.x = l_cMove.PosDest.x;
								reservedChar.MakeCharInfo.Direction.y = l_cMove.PosDest.y;
								reservedChar.MakeCharInfo.Direction.z = l_cMove.PosDest.z;
							}
						}
						break;
					case eAT2CharMoveType.CMT_LOOK_AT: // STOP 기능 * LOOK 기능
						break;
				}
			}
		}
		#endregion

		#region GAME.SOLDIERS_SUBDATA

		/// <summary>
		/// Reads nDataCount SOLDIER_SUBDATA records after the header. If the user info is null,
		/// none of them are read.
		/// </summary>
		public static void GS_SOLDIER_SUBDATA_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_SOLDIER_SUBDATA_ACK kPacket = kDeserializePacket.GetPacket<GS_SOLDIER_SUBDATA_ACK>();

			bool injuryStatus = false;

			NrPersonInfoUser userInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo((int)NrCharType.USER);
			if (userInfo != null)
			{
				for (int i = 0; i < kPacket.nDataCount; ++i)
				{
					SOLDIER_SUBDATA kInfo = kDeserializePacket.GetPacket<SOLDIER_SUBDATA>();

					NkSoldierInfo tempSoldierInfo = userInfo.GetSoldierInfoFromSolID(kInfo.nSolID);
					// The skip comes after the record is read, so the stream stays aligned for the
					// next record.
					if (tempSoldierInfo == null)
						continue;

					tempSoldierInfo.SetSolSubData(kInfo.nSubDataType, kInfo.nSubDataValue);

					// Each injury record flags that soldier for the macro manager. The local push
					// is scheduled once after the loop, however many injury records came.
					if (kInfo.nSubDataType == (int)eSOL_SUBDATA_TYPE.SOL_SUBDATA_INJURY)
					{
						injuryStatus = true;
						NrTSingleton<NkBabelMacroManager>.Instance.SetRequestInjury(kInfo.nSolID);
					}

					// Last-event-ID and last-grow-event-type records refresh the battle loadout
					// and character selector forms once per matching record. The selector is given
					// the soldier ID.
					if (kInfo.nSubDataType == (int)eSOL_SUBDATA_TYPE.SOL_SUBDATA_LAST_EVENT_ID
						|| kInfo.nSubDataType == (int)eSOL_SUBDATA_TYPE.SOL_SUBDATA_LAST_GROW_EVENT_TYPE
						)
					{
						var battleLoadoutDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
						if (battleLoadoutDlg != null)
						{
							battleLoadoutDlg.OnRecv_GS_SOLDIER_SUBDATA_ACK();
						}

						var characterSelectorDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHARACTER_SELECTOR_DLG) as CharacterSelectorDlg_UGUI;
						if (characterSelectorDlg != null)
						{
							characterSelectorDlg.OnRecv_GS_SOLDIER_SUBDATA_ACK(kInfo.nSolID);
						}
					}
				}

				if (injuryStatus == true)
				{
					NrTSingleton<NkLocalPushManager>.Instance.SetPush(eLOCAL_PUSH_TYPE.LOCAL_PUSH_TYPE_INJURY_RECOVERY_COMPLETE, 0L);
				}
			}
		}
		#endregion

		#region GAME.SOLDIER_INJURYCURE

		/// <summary>
		/// Updates one soldier's injury state. An unknown soldier ID ends the handler.
		/// </summary>
		public static void GS_SOLDIER_INJURYCURE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_SOLDIER_INJURYCURE_ACK kPacket = kDeserializePacket.GetPacket<GS_SOLDIER_INJURYCURE_ACK>();
			NrPersonInfoUser userInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo((int)NrCharType.USER);

			if(userInfo != null)
			{
				NkSoldierInfo solInfo = userInfo.GetSoldierInfoFromSolID(kPacket.nSolID);
				
				if (solInfo == null)
					return;
				
				// A sub-data value of 0 clears the injury. Outside macro mode it also shows a
				// message naming the soldier and schedules the recovery push.
				if (kPacket.nInjurySubData == 0) // 회복
				{
					solInfo.SetInjuryStatus(false);

					if (false == NrTSingleton<NkBabelMacroManager>.Instance.IsMacro())
					{
						string text = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("113"), "sol", solInfo.GetName());
						Main_UI_SystemMessage_UGUI.ADDMessage(text);

						NrTSingleton<NkLocalPushManager>.Instance.SetPush(eLOCAL_PUSH_TYPE.LOCAL_PUSH_TYPE_INJURY_RECOVERY_COMPLETE, 0L);
					}
				}
				else // 회복 시작
				{
					// A non-zero value marks the soldier injured and stores the value itself as
					// the injury sub-data.
					solInfo.SetInjuryStatus(true);
					solInfo.SetSolSubData((int)eSOL_SUBDATA_TYPE.SOL_SUBDATA_INJURY, kPacket.nInjurySubData);

					string text = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("127");
					Main_UI_SystemMessage_UGUI.ADDMessage(text);
				}
			}
		}
		#endregion

		#region GAME.CHARACTER_SUBCHARKIND

		/// <summary>
		/// The character is found by its unique and cast to NrCharUser. A missing or non-user
		/// character ignores the packet.
		/// </summary>
		public static void GS_CHARACTER_SUBCHARKIND_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_CHARACTER_SUBCHARKIND_SET_ACK kPacket = kDeserializePacket.GetPacket<GS_CHARACTER_SUBCHARKIND_SET_ACK>();
			NrCharUser user = NrTSingleton<NkCharManager>.Instance.GetCharByCharUnique(kPacket.i16CharUnique) as NrCharUser;

			if (user == null)
			{
				return;
			}

			// A sub-kind of 0 or less means deletion: the slot at i8SubCharIndex is removed and
			// nothing else runs.
			if (0 >= kPacket.i32SubCharKind)
			{
				user.DeleteSubChar(kPacket.i8SubCharIndex);
				return;
			}

			NrCharKindInfo kCharKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(kPacket.i32SubCharKind);

			// For type 3 the kind is set only if kind info exists. Any other type sets the kind
			// even when no kind info is found.
			if (3 == kPacket.i8Type) // 서번트 설정
			{
				if (kCharKindInfo != null)
				{
					user.SetSubCharKind(kPacket.i32SubCharKind, kPacket.i8SubCharIndex);
				}
			}
			else
			{
				user.SetSubCharKind(kPacket.i32SubCharKind, kPacket.i8SubCharIndex);
			}

			// The notice is shown only when GetID returns 1, the kind info exists, and the current
			// scene is not MYROOM.
			if (1 == user.GetID() && kCharKindInfo != null)
			{
				string strEquip = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("246");
				string strEquip2 = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strEquip2, strEquip, "targetname", kCharKindInfo.GetName());
				if (!Teldetec.Framework.Stage.Scene.IsCurScene(Teldetec.Framework.Stage.Scene.Type.MYROOM))
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(strEquip2);
				}
			}
		}
		#endregion

		#region RECOMMEND
		/// <summary>
		/// Both recommend notifications are received without reading their bodies, and nothing
		/// changes.
		/// </summary>
		public static void GS_RECOMMEND_CUR_NFY(NkDeserializePacket kDeserializePacket)
		{
		}

		public static void GS_RECOMMEND_RECVADD_NFY(NkDeserializePacket kDeserializePacket)
		{
		}
		#endregion RECOMMEND

		#region GAME.USER_SN
		public static void GS_USER_SN_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_USER_SN_GET_ACK kPacket = kDeserializePacket.GetPacket<GS_USER_SN_GET_ACK>();

			// A zero SN leaves the stored value unchanged.
			if (kPacket.SN != 0)
			{
				NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
				kMyCharInfo.m_SN = kPacket.SN;
			}
		}
		#endregion

		#region GAME.SUPPORTER

		// 서포터 충원 했을때 캐릭터의 이름을 얻기 위해 NFY로 수정
		public static void GS_SUPPORTER_ADD_NFY(NkDeserializePacket kDeserializePacket)
		{
			// A supporter-add notice is shown only when the packet's person ID matches the local
			// character's.
			GS_SUPPORTER_ADD_NFY kPacket = kDeserializePacket.GetPacket<GS_SUPPORTER_ADD_NFY>();

			NrMyCharInfo myInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();

			if (myInfo.m_PersonID == kPacket.i64PersonID)
			{
				string strMsg = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("473");
				// strMsg is both the template and the ref output, so it is replaced with the text
				// that has the receiver's name and the local character's name filled in.
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMsg, strMsg
							, "targetname1", TKString.NEWString(kPacket.RecvName)
							, "targetname2", NrTSingleton<NkCharManager>.Instance.GetCharName());

				Main_UI_SystemMessage_UGUI.ADDMessage(strMsg, SYSTEM_MESSAGE_TYPE.QUEST_MESSAGE);
			}
		}
		#endregion

	}
}
