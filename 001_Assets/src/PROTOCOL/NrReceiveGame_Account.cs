/*
 * Handles incoming game-server packets for items, money, server moves, notices, battle skills,
 * shop and gacha windows, and achievements, each by reading from the shared NkDeserializePacket
 * stream and applying the result to client state and open windows. A handler reads its header
 * packet first, then reads as many follow-on records from the same stream as the header's count
 * field says, in order. The stream stays in step only if every announced record is consumed. Most
 * state lives in singletons such as NkCharManager (money, chat channel, play state),
 * CMovingServer, AchievementManager and ContentsLimitManager. Windows fetched with GetForm are
 * updated only when a form comes back.
 */
using PROTOCOL;
using PROTOCOL.GAME;
using System;
using System.Linq;
using UnityEngine.Events;

namespace PROTOCOL
{
    partial class NrReceiveGame
    {
        // 용병 장비 내구도 변경
        public static void GS_SOLDIER_EQUIPITEM_DURA_NFY(NkDeserializePacket kDeserializePacket)
        {
            // All Cnt duration records are read into an array before any soldier lookup. That way
            // a record for an unknown soldier is still consumed from the stream.
            GS_SOLDIER_EQUIPITEM_DURA_NFY packet = (GS_SOLDIER_EQUIPITEM_DURA_NFY)kDeserializePacket.GetPacket<GS_SOLDIER_EQUIPITEM_DURA_NFY>();
            int Count = packet.Cnt;

            NkItemDuration[] packetDuration = new NkItemDuration[Count];
            for (int i = 0; i < Count; ++i)
            {
                packetDuration[i] = (NkItemDuration)kDeserializePacket.GetPacket<NkItemDuration>();
            }

            // The same character index 1 is used by the other soldier handlers in this class.
            NrPersonInfoUser kPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);

            for (int i = 0; i < Count; ++i)
            {
                // A record whose soldier ID is not found in the person info is skipped, and its
                // durability is not applied anywhere.
                NkSoldierInfo kSoldierInfo = kPersonInfo.GetSoldierInfoFromSolID(packetDuration[i].m_nSolID);

                if (kSoldierInfo == null)
                    continue;

                // Scans the six equipment slots. A slot with item ID 0 or below is treated as
                // empty. Every slot whose item ID equals the record's ID gets the new durability,
                // not just the first. For example, slots 1 and 4 both holding item 7001 would both
                // change for a record with item 7001.
                for (int j = 0; j < 6; ++j)
                {
                    // The item ID is checked against zero before it is compared, so a record with
                    // item ID 0 can never match an empty slot.
                    if (kSoldierInfo.GetEquipItemInfo().m_kItem[j].GetItemID() <= 0)
                        continue;

                    if (kSoldierInfo.GetEquipItemInfo().m_kItem[j].GetItemID() != packetDuration[i].m_nItemID)
                        continue;

                    kSoldierInfo.GetEquipItemInfo().m_kItem[j].SetDurability(packetDuration[i].m_nItemDuration);
                }
            }
        }

        public static void GS_ITEM_EQUIP_DURA_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_ITEM_EQUIP_DURA_NFY thePacket = (GS_ITEM_EQUIP_DURA_NFY)kDeserializePacket.GetPacket<GS_ITEM_EQUIP_DURA_NFY>();
            // The item is located by inventory position type and slot index. Both come from the
            // packet as narrow integers and are widened to int.
            global::GAME.ITEM item = NkUserInventory.GetInstance().GetItem((int)thePacket.i8PosType, (int)thePacket.i16PosItem);

            // A missing item leaves durability untouched, but the refresh below still runs for
            // that position.
            if (item != null)
                item.m_nDurability = thePacket.i32Durability;

            // Redraws the inventory slot so the new durability value is shown.
            NkUserInventory.GetInstance().Inventory_Refresh((int)thePacket.i8PosType, (int)thePacket.i16PosItem);
        }

        public static void GS_CLOSE_SESSION_ACK(NkDeserializePacket kDeserializePacket)
        {
            CLOSE_SESSION_ACK kAck = (CLOSE_SESSION_ACK)kDeserializePacket.GetPacket<CLOSE_SESSION_ACK>();

            // Whatever the ack contains, receiving it ends the game network session.
            BaseNet_Game.GetInstance().Quit();
        }

        public static void GS_NOTICE_NFY(NkDeserializePacket kDeserializePacket)
        {
            // The notice carries three fixed-size text fields. Each is turned into a string with
            // TKString.NEWString before use.
            PROTOCOL.GAME.GS_NOTICE_NFY new_var = (PROTOCOL.GAME.GS_NOTICE_NFY)kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NOTICE_NFY>();
            // An empty color string selects the first branch. That branch passes the fixed value
            // "303" where the second branch passes TextColor, and calls ADDMessage without a
            // color.
            string TextColor = TKString.NEWString(new_var.szTextColor);
            string Notice = TKString.NEWString(new_var.Msg);
            string ForWardText = TKString.NEWString(new_var.szForWardText);

            if (TextColor.Length == 0)
            {
                // Picks the chat prefix. With no forward text, interface text 1841 is used.
                // Otherwise the forward text is wrapped in brackets, so "GM" becomes "[GM]".
                if (ForWardText.Length == 0)
                    NrTSingleton<ChatManager>.Instance.PushSystemMsg(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1841"), Notice, "303");
                else
                {
                    string szFrowardText = string.Format("[{0}]", ForWardText);
                    NrTSingleton<ChatManager>.Instance.PushSystemMsg(szFrowardText, Notice, "303");
                }

                // Chat receives the notice with its markup intact. Only the copy for the on-screen
                // message is stripped. Every "{@U" and every "}" is removed, so "Hi {@UBob} {x}"
                // becomes "Hi Bob {x".
                if (Notice.Contains("{@"))
                {
                    Notice = Notice.Replace("{@U", string.Empty);
                    Notice = Notice.Replace("}", string.Empty);
                }

                // Shows the stripped notice as an alarm message in the default style.
                Main_UI_SystemMessage_UGUI.ADDMessage(Notice, SYSTEM_MESSAGE_TYPE.ALRAM_MSG);
            }
            else
            {
                // Same prefix choice as the empty-color branch, but the server's color string is
                // passed through to chat.
                if (ForWardText.Length == 0)
                    NrTSingleton<ChatManager>.Instance.PushSystemMsg(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1841"), Notice, TextColor);
                else
                {
                    string szFrowardText = string.Format("[{0}]", ForWardText);
                    NrTSingleton<ChatManager>.Instance.PushSystemMsg(szFrowardText, Notice, TextColor);
                }

                // The same markup stripping as above is applied before the colored on-screen
                // message.
                if (Notice.Contains("{@"))
                {
                    Notice = Notice.Replace("{@U", string.Empty);
                    Notice = Notice.Replace("}", string.Empty);
                }

                // This overload also receives the color, so the on-screen message matches the chat
                // color.
                Main_UI_SystemMessage_UGUI.ADDMessage(Notice, SYSTEM_MESSAGE_TYPE.ALRAM_MSG, TextColor);
            }

        }

        public static void GS_NOTICE_ICON_NFY(NkDeserializePacket kDeserializePacket)
        {
        }



        public static void GS_REPAIRITEM_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_REPAIRITEM_ACK new_var = (PROTOCOL.GAME.GS_REPAIRITEM_ACK)kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_REPAIRITEM_ACK>();
        }

        public static void GS_SELLITEM_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_SELLITEM_ACK new_var = (PROTOCOL.GAME.GS_SELLITEM_ACK)kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SELLITEM_ACK>();
            // Only a zero Result is handled. Any other result shows nothing and leaves money
            // unchanged.
            if (new_var.Result == 0)
            {
                string strString = string.Empty;
                string strOutPut = string.Empty;
                string strTargetName = NrTSingleton<ItemManager>.Instance.GetItemNameByItemUnique(new_var.m_SellItemUnique);
                strOutPut = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("354");
                // The gain is computed before the stored money is overwritten. If that order is
                // reversed, the difference is always zero. For example, 1000 held and 1250
                // reported gives a count of 250.
                long Count = new_var.m_lMoney - NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_Money;
                // The server's total replaces the client balance rather than being added to it.
                NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_Money = new_var.m_lMoney;
                // Fills the "targetname" and "count" placeholders of notify text 354 and writes
                // the result into strString.
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strString, new object[]{	strOutPut,
						        "targetname",
						        strTargetName,
						        "count",
						        Count});
                Main_UI_SystemMessage_UGUI.ADDMessage(strString, SYSTEM_MESSAGE_TYPE.CENTERLINE_SYSTEM_MSG);
            }
        }
        public static void GS_DISASSEMBLEITEM_ACK(NkDeserializePacket kDeserializePacket)
        {
        }

        public static void GS_CURRENT_MONEY_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_CURRENT_MONEY_NFY new_var = (PROTOCOL.GAME.GS_CURRENT_MONEY_NFY)kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CURRENT_MONEY_NFY>();
            // On a nonzero result, neither money nor any window is touched.
            if (new_var.i32Result == 0)
            {
                NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_Money = new_var.i64CurrnetMoney;
                // Create type 14 also zeroes the stored equipment sell money.
                if (new_var.i8CreateType == 14)
                    NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().SetEquipSellMoney(0L);

                // Each resource display below is refreshed only if GetForm returns that form as
                // the expected type. Forms that are not open are skipped.
                Main_HUD_Dlg_UGUI hud =
                    NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
                
                if (hud != null)
                    hud.UpdateCurrentResources();

                PlayerWalletDlg_UGUI walletWindow =
                    NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PLAYER_WALLET_DLG) as PlayerWalletDlg_UGUI;

                if (walletWindow != null)
                    walletWindow.RefreshResourcesOwned();

                Battle_SimulationDlg_UGUI battleSimulationDlg =
                    NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_SIMULATION_POPUP_DLG) as Battle_SimulationDlg_UGUI;

                if (battleSimulationDlg != null)
                    battleSimulationDlg.UpdateResources();

                MissionDlg_UGUI missionDlg_ugui =
                    NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MISSION_DLG) as MissionDlg_UGUI;

                if (missionDlg_ugui != null)
                    missionDlg_ugui.UpdateResources();

                AchievementsDlg_UGUI achievementsDlg
                    = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.ACHIEVEMENT_DLG) as AchievementsDlg_UGUI;

                if (achievementsDlg != null)
                    achievementsDlg.UpdateCurrentResources();

            }
        }

        public static void GS_OTHERCHAR_INFO_PERMIT_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_OTHERCHAR_INFO_PERMIT_ACK kPacket = (PROTOCOL.GAME.GS_OTHERCHAR_INFO_PERMIT_ACK)kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_OTHERCHAR_INFO_PERMIT_ACK>();
            // Failure is only logged. Success needs no further client work here.
            if (kPacket.Result != 0)
            {
                UnityEngine.Debug.LogError("NrReceiveGame_Game.cs" + "--GS_OTHERCHAR_INFO_PERMIT_ACK Fail" + kPacket.Result);
                return;
            }
        }

        public static void GS_LOAD_OTHERCHAR_SOLDIER_BASEINFO_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_LOAD_OTHERCHAR_SOLDIER_BASEINFO_ACK kPacket = (PROTOCOL.GAME.GS_LOAD_OTHERCHAR_SOLDIER_BASEINFO_ACK)kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_LOAD_OTHERCHAR_SOLDIER_BASEINFO_ACK>();
            // A nonzero result returns before any soldier record is read.
            if (kPacket.Result != 0)
            {
                return;
            }

            int i16SoldierCnt = kPacket.i16SoldierCnt;

            NrSoldierList kSoldierList = new NrSoldierList();
            // Reads i16SoldierCnt SOLDIER_INFO records in order into a new NrSoldierList, using
            // the read order as the list index.
            for (int i = 0; i < i16SoldierCnt; ++i)
            {
                global::GAME.SOLDIER_INFO kSub = (global::GAME.SOLDIER_INFO)kDeserializePacket.GetPacket<global::GAME.SOLDIER_INFO>();
                kSoldierList.SetSoldierInfo(i, kSub);
            }
        }

        public static void GS_LOAD_OTHERCHAR_SOLDIER_EQUIPINFO_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_LOAD_OTHERCHAR_SOLDIER_EQUIPINFO_ACK kPacket = (GS_LOAD_OTHERCHAR_SOLDIER_EQUIPINFO_ACK)kDeserializePacket.GetPacket<GS_LOAD_OTHERCHAR_SOLDIER_EQUIPINFO_ACK>();
            // A nonzero result returns before any item record is read.
            if (kPacket.i32Result != 0)
            {
                return;
            }

            int i16Cnt = kPacket.i16Cnt;
            long i64SolID = kPacket.i64SolID;

            NrEquipItemInfo kEquipItemInfo = new NrEquipItemInfo();
            // Reads i16Cnt ITEM records in order, and each goes into the new NrEquipItemInfo
            // through SetEquipItem.
            for (int i = 0; i < i16Cnt; ++i)
            {
                global::GAME.ITEM item = (global::GAME.ITEM)kDeserializePacket.GetPacket<global::GAME.ITEM>();
                kEquipItemInfo.SetEquipItem(item);
            }
        }

        public static void GS_ACCOUNT_WORLD_MOVE_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_ACCOUNT_WORLD_MOVE_ACK kPacket = (PROTOCOL.GAME.GS_ACCOUNT_WORLD_MOVE_ACK)kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ACCOUNT_WORLD_MOVE_ACK>();
            // Only MOVING_HERO_ST_SUCCESS proceeds. Any other result leaves the moving-server
            // state as it was.
            if (kPacket.Result != (int)RESULT.MOVING_HERO_ST_SUCCESS)
            {
                return;
            }


            // Stores the account UID, the world move key, the front server IP (converted from its
            // packet field), the target person ID and the move type. These are stored in
            // CMovingServer for the reconnect that follows.
            NrTSingleton<CMovingServer>.Instance.SetMovingWorldInfo(NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_UID, kPacket.i64MovingWorld_KEY, TKString.NEWString(kPacket.szMoveFrontServerIP), kPacket.m_nCHMoveTargetPersonID, kPacket.m_nCHMoveType);

            // rcv ServerMove_Ack 먼저
            GameMessage.MsgHandler.Handle("Rcv_ServerMoveResetStage");

            // The character-init request flag is raised only after the stage reset message has
            // been handled.
            NrTSingleton<CMovingServer>.Instance.ReqMovingCharInit = true;

            NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
            if (kMyCharInfo != null)
            {
                // Auto battle is forced back to manual for the move, if my character info exists.
                kMyCharInfo.SetAutoBattle(E_BF_AUTO_TYPE.MANUAL);
            }
        }

        public static void GS_EQUIPSELLMONEY_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_EQUIPSELLMONEY_ACK kAck = (PROTOCOL.GAME.GS_EQUIPSELLMONEY_ACK)kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_EQUIPSELLMONEY_ACK>();
            // Overwrites the stored equipment sell money with the server's value. The packet's
            // result is not checked.
            NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().SetEquipSellMoney(kAck.m_nMoney);
        }

        public static void GS_ACCOUNT_CHANNEL_MOVE_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_ACCOUNT_CHANNEL_MOVE_ACK kAck = (PROTOCOL.GAME.GS_ACCOUNT_CHANNEL_MOVE_ACK)kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ACCOUNT_CHANNEL_MOVE_ACK>();
            // Logs every ack, including failures, before the result check.
            UnityEngine.Debug.Log("GS_ACCOUNT_CHANNEL_MOVE_ACK [result:" + kAck.Result.ToString() + "]");

            // A nonzero result leaves channel state untouched.
            if (kAck.Result != 0)
            { return; }

            // A channel move records only the account UID and my person ID. It carries no server
            // address or key as the world move does.
            NrTSingleton<CMovingServer>.Instance.SetMovingChannelInfo(NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_UID, NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID);

            // rcv ServerMove_Ack 먼저
            GameMessage.MsgHandler.Handle("Rcv_ServerMoveResetStage");

            // Set after the stage reset message, following the same order as the world move
            // handler.
            NrTSingleton<CMovingServer>.Instance.ReqMovingCharInit = true;

            NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
            if (kMyCharInfo != null)
            {
                // As with a world move, auto battle is reset to manual.
                kMyCharInfo.SetAutoBattle(E_BF_AUTO_TYPE.MANUAL);
            }

            // Logs the UID and person ID that were handed to CMovingServer.
            UnityEngine.Debug.Log("GS_ACCOUNT_CHANNEL_MOVE_ACK [" + NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_UID.ToString() + " / " + NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID.ToString() + "]");
        }  // end GS_ACCOUNT_CHANNEL_MOVE_ACK()

        public static void GS_PING_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PING_ACK kAck = (GS_PING_ACK)kDeserializePacket.GetPacket<GS_PING_ACK>();
            // Round-trip time in seconds, measured as the current realtimeSinceStartup minus the
            // send time carried back in the ack.
            float fPingElapsed = UnityEngine.Time.realtimeSinceStartup - kAck.fPingSendTime;
            // Logs to file when the round trip exceeds one second or either server tick exceeds
            // its limit (100 for GS, 500 for WS). Any one condition is enough.
            if (fPingElapsed > 1.0f || kAck.m_GSTick > 100 || kAck.m_WSTick > 500)
            {
                // Elapsed time is logged in milliseconds, so 1.25 seconds is written as 1250.
                string str = string.Format("PING : {0}, GS : {1}, WS : {2}", fPingElapsed * 1000.0f, kAck.m_GSTick, kAck.m_WSTick);
                TsPlatform.FileLog(str);
            }

            // Above three seconds, a warning is also shown on screen. A 3.5 second ping therefore
            // both logs and warns, while 2 seconds only logs.
            if (fPingElapsed > 3.0f)
            {
                Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("169"), SYSTEM_MESSAGE_TYPE.IMPORTANT_MSG);
            }
        }

        public static void GS_SET_USERPLAYSTATE_CHANGE_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_SET_USERPLAYSTATE_CHANGE_ACK kAck = (PROTOCOL.GAME.GS_SET_USERPLAYSTATE_CHANGE_ACK)kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SET_USERPLAYSTATE_CHANGE_ACK>();
            // Stores the play state byte on my character info. The ack has no result check.
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_byUserPlayState = kAck.i8UserPlayState;
        }

        public static void GS_DIFFICULTY_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_DIFFICULTY_SET_ACK kAck = (PROTOCOL.GAME.GS_DIFFICULTY_SET_ACK)kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_DIFFICULTY_SET_ACK>();
            // Only a zero result applies the difficulty.
            if (kAck.i32Result == 0)
            {
                NrCharBase kCharBase = NrTSingleton<NkCharManager>.Instance.GetChar(1);
                if (kCharBase != null)
                {
                    // The person info is cast with "as" and used without a null check, so
                    // character 1 must hold an NrPersonInfoUser.
                    NrPersonInfoUser kPerson = kCharBase.GetPersonInfo() as NrPersonInfoUser;
                    kPerson.Difficulty = kAck.i8Difficulty;

                    // Character names are refreshed after the change, so the name display can
                    // reflect the new difficulty.
                    NrTSingleton<NkCharManager>.Instance.RefreshCharName();
                }
            }

        }

        public static void GS_CLEAR_ALL_SUBCHAR_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_CLEAR_ALL_SUBCHAR_NFY kNfy = (PROTOCOL.GAME.GS_CLEAR_ALL_SUBCHAR_NFY)kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CLEAR_ALL_SUBCHAR_NFY>();

            // The target is found by its char unique. If it is missing or not an NrCharUser,
            // nothing happens.
            NrCharUser kCharUser = NrTSingleton<NkCharManager>.Instance.GetCharByCharUnique(kNfy.i16CharUnique) as NrCharUser;
            if (kCharUser != null)
            {
                kCharUser.DeleteSubCharAll();
            }
        }

        public static void GS_SET_SOLDIER_INITIATIVE_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_SET_SOLDIER_INITIATIVE_ACK kAck = (PROTOCOL.GAME.GS_SET_SOLDIER_INITIATIVE_ACK)kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SET_SOLDIER_INITIATIVE_ACK>();
            // Only a zero result applies the value. The soldier must be found in character 1's
            // person info.
            if (kAck.nResult == 0)
            {
                NrPersonInfoUser kPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
                if (kPersonInfo != null)
                {
                    NkSoldierInfo kSoldierInfo = kPersonInfo.GetSoldierInfoFromSolID(kAck.nSolID);
                    if (kSoldierInfo != null)
                    {
                        kSoldierInfo.SetInitiativeValue(kAck.nInitiativeValue);
                    }
                }
            }
        }
        public static void GS_SET_SOLDIER_BATTLESKILL_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_SET_SOLDIER_BATTLESKILL_ACK kAck = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SET_SOLDIER_BATTLESKILL_ACK>() as PROTOCOL.GAME.GS_SET_SOLDIER_BATTLESKILL_ACK;

            // The ability is looked up before the result is checked. An unknown skill unique
            // returns quietly, with no message for success or failure.
            ABILITY_INFO kAbilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(kAck.nBattleSkillUnique);
            if (kAbilityInfo == null)
                return;

            string strSkillName = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName(kAbilityInfo.m_nSkillUnique);

            // On success the handler reports the level, updates the soldier's skill slot, takes
            // the remaining money from the server, and recalculates stats for tactics skills.
            if (kAck.nResult == (int)RESULT.BATTLESKILL_ST_SUCCESS)
            {
                NrPersonInfoUser kPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
                if (kPersonInfo != null)
                {                    
                    string strOutPut = string.Empty;

                    // A null skill name skips the message but not the data updates below.
                    if (strSkillName != null)
                    {
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strOutPut, new object[]{	NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("340"),
							"skillname", strSkillName,
							"skilllevel", kAck.nBattleSkillLevel});

                        Main_UI_SystemMessage_UGUI.ADDMessage(strOutPut, SYSTEM_MESSAGE_TYPE.MISSION_MSG);
                    }

                    // 클라이언트단에 배틀스킬의 정보 업데이트
                    NkSoldierInfo kSoldierInfo = kPersonInfo.GetSoldierInfoFromSolID(kAck.nSolID);
                    // The skill slot is written only when the soldier is found. The money update
                    // below happens either way.
                    if (kSoldierInfo != null)
                    {
                        kSoldierInfo.SetBattleSkillData(kAck.nBattleSkillIndex, kAck.nBattleSkillUnique, kAck.nBattleSkillLevel);
                    }

                    // 소매 가격만큼 돈이 떨어진다.
                    NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_Money = kAck.lLeftMoney;

                    // 강화된 배틀 스킬에 대한 수치 재 계산
                    if (kAbilityInfo.m_nSkillType == (int)E_SKILL_EFFECT_TYPE.TACTICS)
                    {
                        // Stats are recalculated through character 1's own person info. If the
                        // character or soldier is missing, the method returns, but money was
                        // already updated above.
                        NrCharUser kCharUser = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;
                        if (kCharUser == null)
                            return;

                        NkSoldierInfo kAtkCalSol = kCharUser.GetPersonInfo().GetSoldierInfoFromSolID(kAck.nSolID);
                        if (kAtkCalSol == null)
                            return;

                        // Recomputes the soldier's stats so the upgraded tactics skill takes
                        // effect.
                        kAtkCalSol.UpdateSoldierStatInfo();
                    }
                }
            }
            else
            {
                string strText = string.Empty;
                string strOption = string.Empty;

                // Each case fills strOption, which is shown once after the switch.
                switch (kAck.nResult)
                {
                    // Notify text 341 is filled with the skill name and level, but only when the
                    // name is known.
                    case (int)RESULT.BATTLESKILL_ST_MONEY_LACK:						// 돈없어!
                        {
                            if (strSkillName != null)
                            {
                                strText = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("341");

                                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strOption, new object[]{	strText,
							"skillname", strSkillName,
							"skilllevel", kAck.nBattleSkillLevel});
                            }
                        }
                        break;
                    // Uses notify text 344, filled with the same name and level placeholders.
                    case (int)RESULT.BATTLESKILL_ST_MAXSKILLLEVEL:					// 레벨 풀
                        {
                            if (strSkillName != null)
                            {
                                strText = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("344");

                                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strOption, new object[]{	strText,
							"skillname", strSkillName,
							"skilllevel", kAck.nBattleSkillLevel});
                            }
                        }
                        break;
                    // Both not-found results fall through to the same break and leave strOption
                    // empty.
                    case (int)RESULT.BATTLESKILL_ST_NOT_FOUND_SOLDIER:				// 아계찾아
                    case (int)RESULT.BATTLESKILL_ST_NOT_FOUND_ABILITY:				// 아게찾아
                        break;
                    // Invalid usage and the default case both use notify text 345 with no
                    // placeholders.
                    case (int)RESULT.BATTLESKILL_ST_INVALID_USAGE:					// 기타 잘못된 것들
                        {
                            strText = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("345");

                            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strOption, new object[]{	strText});
                        }
                        break;
                    default:														// 만랩 보다 현재 레벨이 낮음
                        {
                            strText = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("345");

                            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strOption, new object[]{	strText});
                        }
                        break;
                }

                // Runs for every failure result, including the cases that left strOption empty.
                Main_UI_SystemMessage_UGUI.ADDMessage(strOption, SYSTEM_MESSAGE_TYPE.SYSTEM_MSG);
            }
        }

        public static void GS_CHATCHANNEL_CHANGE_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_CHATCHANNEL_CHANGE_ACK kAck = (PROTOCOL.GAME.GS_CHATCHANNEL_CHANGE_ACK)kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CHATCHANNEL_CHANGE_ACK>();
            // A nonzero result leaves the channel unchanged.
            if (kAck.i32Result == 0)
            {
                NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;

                // The old channel is saved before it is overwritten, because the message box
                // depends on the channel being left, not the one being entered.
                int chatCannel = kMyCharInfo.ChatChannel;
                kMyCharInfo.ChatChannel = kAck.i32Change_ChatChannel;

                // The box appears only when leaving the user channel. It is an OK-only box using
                // interface text 2577 as title and message box text 326 as body.
                if (chatCannel == (int)eCHAT_CHANNEL.eCC_USER)
                {
                    MsgBoxUI kMsgBox = NrTSingleton<UnityForms.FormsManager>.Instance.LoadForm((global::G_ID)G_ID_UGUI.MSGBOX_DLG) as MsgBoxUI;
                    if (kMsgBox != null)
                    {
                        string title = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("2577");
                        string strText = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("326");
                        kMsgBox.SetMsg(null, null, title, strText, eMsgType.MB_OK);
                    }
                }
            }
        }

        public static void GS_CONTENTSLIMIT_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_CONTENTSLIMIT_ACK kAck = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CONTENTSLIMIT_ACK>() as PROTOCOL.GAME.GS_CONTENTSLIMIT_ACK;

            // The existing limit data is cleared only when at least one record follows. A count of
            // zero keeps the current data.
            if(0 < kAck.i16Count)
            {
                NrTSingleton<ContentsLimitManager>.Instance.Clear();
            }

            // Reads i16Count CONTENTSLIMIT_DATA records in order and adds each one to the manager.
            for (int i = 0; i < kAck.i16Count; ++i)
            {
                PROTOCOL.GAME.CONTENTSLIMIT_DATA kData = kDeserializePacket.GetPacket<PROTOCOL.GAME.CONTENTSLIMIT_DATA>() as PROTOCOL.GAME.CONTENTSLIMIT_DATA;

                // 데이터 추가
                NrTSingleton<ContentsLimitManager>.Instance.AddLimitData(kData);
            }

            // 리로드 요청이 있으면
            if (1 == kAck.i8Reload)
            {
                NrTSingleton<ContentsLimitManager>.Instance.SetReload();
            }
        }

        public static void GS_COUPON_USE_ACK (NkDeserializePacket kDeserializePacket)
        {
            // The ack is cast with "as", and its result field is read directly.
            PROTOCOL.GAME.GS_COUPON_USE_ACK kAck = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_COUPON_USE_ACK>() as PROTOCOL.GAME.GS_COUPON_USE_ACK;

            // Only COUPON_ST_SUCCESS shows the success box (texts 917/84). Every other result
            // shows the error box (texts 923/85).
            if(kAck.i32Result == (int)RESULT.COUPON_ST_SUCCESS)
            {
                NrTSingleton<UnityForms.FormsManager>.Instance.ShowMessageBox(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("917"), NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("84"), eMsgType.MB_OK, null, null);
            }
            else
            {
                //오류
                NrTSingleton<UnityForms.FormsManager>.Instance.ShowMessageBox(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("923"), NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("85"), eMsgType.MB_OK, null, null);
            }
        }

        public static void SolRecruitAfter(global::GAME.SOLDIER_INFO solinfo, global::GAME.SOLDIER_INFO[] solArray, int iSolCount, bool bRcvRemainSolPost = false)
        {
        }

        public static void GS_GACHA_EVENT_INFO_ACK(NkDeserializePacket kDeserializePacket)
        {
            // Only the header is read here. The deserializer is handed to the window, which reads
            // the rest of the packet.
            GS_GACHA_EVENT_INFO_ACK kAck
                = kDeserializePacket.GetPacket<GS_GACHA_EVENT_INFO_ACK>() as GS_GACHA_EVENT_INFO_ACK;

            //load the SurvivorSatelliteTruck screen
            SurvivorSatelliteTruck_UGUI window = (SurvivorSatelliteTruck_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SURVIVORSATELLITETRUCK_DLG);

            //pass the packet data to the window.
            if (window)
            {
                // If the window fails to load, the banner records are never read from the stream.
                window.SetEventBanners(kAck, kDeserializePacket);
            }


            //close windows that might be open
            Shop_Main_Dlg_UGUI shop_window =
                (Shop_Main_Dlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_MAIN_DLG);

            // These checks use the forms' implicit bool conversion, so a form that is not open is
            // skipped.
            if (shop_window)
                shop_window.Close();

            MOTDMainDlg_UGUI motd_window =
                (MOTDMainDlg_UGUI) NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MOTD_MAIN_DLG);

            if (motd_window)
                motd_window.Close();

        }

        public static void GS_GACHA_AUCTION_ENTER_ACK(NkDeserializePacket kDeserializePacket)
        {
            // The auction header is read here. The auction records are read later by whichever
            // window receives the deserializer.
            GS_GACHA_AUCTION_ENTER_ACK kAck
                = kDeserializePacket.GetPacket<GS_GACHA_AUCTION_ENTER_ACK>() as GS_GACHA_AUCTION_ENTER_ACK;

            // A negative result or a zero auction count skips all windows and shows the fixed "No
            // Auctions Available" message instead.
            if (kAck.i32Result >= 0 && kAck.i32AuctionInfoCount > 0)
            {
                GachaAuction_SidePanel_UGUI side_win =
                    (GachaAuction_SidePanel_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.GACHAAUCTION_SIDEPANEL_DLG);

                // Closes the auction side panel if it is open, before the auction data is shown.
                if (side_win)
                    side_win.Close();

                MOTDMainDlg_UGUI motd_window =
                    (MOTDMainDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MOTD_MAIN_DLG);

                // An open MOTD window receives the auction data. Otherwise the main auction window
                // is loaded and receives it. Exactly one of them consumes the records.
                if (motd_window)
                {
                    //setting up auction details.
                    motd_window.SetAuctionData(kAck, kDeserializePacket);
                }
                else
                {
                    //load the Auction window
                    GachaAuction_Main_UGUI window = (GachaAuction_Main_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.GACHAAUCTION_MAIN_DLG);


                    //pass the packet data to the window.
                    if (window)
                        window.SetAuctionData(kAck, kDeserializePacket);
                }
            }
            else
            { Main_UI_SystemMessage_UGUI.ADDMessage("No Auctions Available at this time"); }

        }

        public static void GS_GACHA_AUCTION_PLACE_BID_ACK(NkDeserializePacket kDeserializePacket)
        {
            // Only the bid header is read. No result field is checked before updating the window.
            GS_GACHA_AUCTION_PLACE_BID_ACK kAck
                = kDeserializePacket.GetPacket<GS_GACHA_AUCTION_PLACE_BID_ACK>() as GS_GACHA_AUCTION_PLACE_BID_ACK;
            
            //find the Main Auction window and update it.
            GachaAuction_Main_UGUI window =
                (GachaAuction_Main_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.GACHAAUCTION_MAIN_DLG);

            // If the main auction window is not open, the bid update is dropped.
            if (window)
            {
                //update the bid amount and next bid amount.
                window.UpdateBidData(kAck.i32NewBidAmount, kAck.i64PersonID);
            }


        }

        public static void GS_ITEMMALL_DURATION_NFY(NkDeserializePacket kDeserializePacket)
        {
            // Reads the header, then i32NumItems ITEMMALL_DURATION_INFO records.
            GS_ITEMMALL_DURATION_NFY kNfy
                = kDeserializePacket.GetPacket<GS_ITEMMALL_DURATION_NFY>() as GS_ITEMMALL_DURATION_NFY;

            //Check for number of entries
            for(int n=0; n<kNfy.i32NumItems; n++)
            {
                // Each record is appended to m_enabledDurationItems. Nothing clears that list
                // here, so repeated packets add to it.
                global::GAME.ITEMMALL_DURATION_INFO kInfo
                    = kDeserializePacket.GetPacket<global::GAME.ITEMMALL_DURATION_INFO>() as global::GAME.ITEMMALL_DURATION_INFO;

                //add them to the table in ItemMallItemManager
                NrTSingleton<ItemMallItemManager>.Instance.m_enabledDurationItems.Add(kInfo);
            }
        }


        #region ACHIEVEMENTS

        public static void GS_ACHIEVEMENT_HISTORY_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            // The completed list is rebuilt from scratch, so the packet is a full snapshot rather
            // than a delta.
            GS_ACHIEVEMENT_HISTORY_GET_ACK kAck
                = kDeserializePacket.GetPacket<GS_ACHIEVEMENT_HISTORY_GET_ACK>() as GS_ACHIEVEMENT_HISTORY_GET_ACK;

            //clear the list every time we get this packet
            NrTSingleton<AchievementManager>.Instance.ClearCompletedList();

            // Reads CompletedAchievementCount ACHIEVEMENT_STATUS records in order, adding each one
            // to the manager.
            for (int i=0; i < kAck.CompletedAchievementCount; i++)
            {
                global::GAME.ACHIEVEMENT_STATUS kAchv
                    = kDeserializePacket.GetPacket<global::GAME.ACHIEVEMENT_STATUS>() as global::GAME.ACHIEVEMENT_STATUS;

                NrTSingleton<AchievementManager>.Instance.AddCompletedAchievement(kAchv);
            }

            //if the Init flag isn't set, load the window.
            if (kAck.InitReq == 0)
                NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.ACHIEVEMENT_DLG);

        }


        public static void GS_ACHIEVEMENT_COMPLETED_ACK(NkDeserializePacket kDeserializePacket)
        {
            // Each completion record triggers a notification, and is also added to the completed
            // list if it is not already there.
            GS_ACHIEVEMENT_COMPLETED_ACK kAck
                = kDeserializePacket.GetPacket<GS_ACHIEVEMENT_COMPLETED_ACK>() as GS_ACHIEVEMENT_COMPLETED_ACK;


            //for each one display a notification!
            for(int i=0; i<kAck.i32NumCompletedAchievements; i++)
            {
                // Reads one COMPLETED_ACHIEVEMENT record per announced completion.
                global::GAME.COMPLETED_ACHIEVEMENT kAchvDetails
                    = kDeserializePacket.GetPacket<global::GAME.COMPLETED_ACHIEVEMENT>() as global::GAME.COMPLETED_ACHIEVEMENT;

                // The notification is shown even when the achievement is already in the completed
                // list.
                NrTSingleton<AchievementNotificationManager>.Instance.DisplayAchievementNotification(kAchvDetails.i64AchievementId);

                //if the achieveemtn data isn't in the manager already, add it there so we can access its data
                if(NrTSingleton<AchievementManager>.Instance.CompletedListContainsAchievement(kAchvDetails.i64AchievementId) == false)
                {
                    // Builds a status from the completion record, marked as completed but not yet
                    // collected, with the unlock time as the unlock date.
                    global::GAME.ACHIEVEMENT_STATUS kAchvStatus = new global::GAME.ACHIEVEMENT_STATUS();
                    kAchvStatus.i64AchievementID = kAchvDetails.i64AchievementId;
                    kAchvStatus.i64UnlockDate = kAchvDetails.i64AchievementUnlockTime;
                    kAchvStatus.ui8IsCollected = (byte)0;
                    kAchvStatus.ui8IsCompleted = (byte)1;

                    NrTSingleton<AchievementManager>.Instance.AddCompletedAchievement(kAchvStatus);
                }
            }

            // The event fires once after all records are processed, and only when at least one
            // completion arrived.
            if (0 < kAck.i32NumCompletedAchievements)
            {
                NrReceiveGame.s_achievementCompletedEvent.Invoke();
            }
        }

        public static void GS_ACHIEVEMENT_CLAIM_REWARD_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_ACHIEVEMENT_CLAIM_REWARD_ACK kAck
                = kDeserializePacket.GetPacket<GS_ACHIEVEMENT_CLAIM_REWARD_ACK>() as GS_ACHIEVEMENT_CLAIM_REWARD_ACK;

            // A nonzero result leaves the achievement's collected state unchanged.
            if (kAck.i32Result != 0)
                return;

            // Marks the achievement as collected in the manager, by its ID.
            NrTSingleton<AchievementManager>.Instance.AchievementCollected(kAck.i64AchievementID);
        }

        #endregion
    }
}
