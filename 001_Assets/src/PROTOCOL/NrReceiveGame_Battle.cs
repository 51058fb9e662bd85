/*
 * Handles battle-related server packets on the client, plus a few item purchase and item mall
 * replies. Each static handler pulls a typed header from the NkDeserializePacket. It then updates
 * shared state in Battle.BATTLE, NrMyCharInfo and the NrTSingleton managers, and opens or updates
 * UGUI dialogs. Variable-length packets carry counts in the header, followed by that many
 * sub-records read one after another from the same deserializer. Those reads must therefore follow
 * the packet's layout: header first, then each record group in order. Some handlers read every
 * trailing record before checking Battle.BATTLE for null, while others return before reading them.
 */
using Mail;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.Unitask;
using UnityEngine;
using UnityForms;

namespace PROTOCOL
{
    internal partial class NrReceiveGame
    {
        /// <summary>
        /// Reply to a battle open request: result 0 starts the battle. Any other result resets the
        /// pending Battle selection, shows a notify text chosen by the switch, and pops the pending
        /// request from StateTracker.
        /// </summary>
        public static void GS_BATTLE_OPEN_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_OPEN_ACK packet = kDeserializePacket.GetPacket<GS_BATTLE_OPEN_ACK>();

            // The reset runs before the switch, so the campaign, chapter, mission and node fields
            // set for the rejected request do not remain in the static Battle state.
            if (packet.Result != 0)
            {
                Battle.IsCampaign = false;
                Battle.CategoryID = -1;
                Battle.ChapterID = -1;
                Battle.MissionID = -1;
                Battle.IsResourceNode = false;
                Battle.NodePlateLayout = 0L;
                Battle.QuestName = string.Empty;
                Battle.IsBaseRaid = false;
                Debug.Log("GS_BATTLE_OPEN_ACK : " + ((eRESULT)packet.Result).ToString());
            }
            // Only case 0 clears this flag. Every other result, including 1, 45 and 46, which show
            // no message, still reaches the StateTracker pops at the end.
            bool failed = true;
            switch (packet.Result)
            {
                case 0:
                    failed = false;
                    // Packet saving is switched on only when recording is requested and the battle
                    // being opened is not itself a replay.
                    if (NrTSingleton<NkBattleReplayManager>.Instance.SaveReplay && !NrTSingleton<NkBattleReplayManager>.Instance.IsReplay)
                    {
                        BaseNet_Game.GetInstance().m_bSavePacket = true;
                    }

                    NrTSingleton<Analytics>.Instance.SendSquadAndBattleStartEvent();

                    // When isSim is anything other than 1, the normal battle loading starts. For a
                    // tracked campaign, the highest unlocked chapter is captured in static
                    // TerritoryViewDlg_UGUI fields before the battle runs, so the stored value
                    // reflects the pre-battle state.
                    if (packet.isSim != 1)
                    {
                        NmMotionBlurLoading.GoToNormalBattle();
                        if (Battle.IsTrackedCampaign)
                        {
                            TerritoryViewDlg_UGUI.sm_bWantsToShowCurrentCampaignChapterDialog = true;
                            TerritoryViewDlg_UGUI.sm_highestUnlockedChapterBeforeBattle = NrTSingleton<CampaignManager>.Instance.GetHighestUnlockedChapter();
                        }
                    }
                    break;
                case 42:
                    {
                        string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("200");
                        Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                        break;
                    }
                case 43:
                    {
                        string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("324");
                        Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                        break;
                    }
                // Results 45 and 46 show nothing but still count as failures for the pops below.
                case 45:
                case 46:
                    break;
                case 29:
                    {
                        string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("288");
                        Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                        break;
                    }
                case 68:
                    {
                        string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("335");
                        Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                        break;
                    }
                case 44:
                    {
                        string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("279");
                        Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                        Debug.LogError("Scenario is not loaded");
                        break;
                    }
                case 8:
                    {
                        string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("488");
                        Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                        break;
                    }
                case 1:
                    break;
                // Besides its message, result 47 also runs Protocol_Item.Audit_Sol_Unequip.
                case 47:
                    {
                        string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("725");
                        Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                        Protocol_Item.Audit_Sol_Unequip();
                        break;
                    }
                // Result 48 is the one failure here shown with the NORMAL message type instead of
                // INFO_SYSTEM.
                case 48:
                    {
                        string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("734");
                        Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.NORMAL);
                        break;
                    }
                // Unlisted results reuse the same notify text as result 44, without its error log.
                default:
                    {
                        string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("279");
                        Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                        break;
                    }
            }
            // Both pops run together, so a failed open leaves neither the battle request nor its
            // activity instance id pending.
            if (failed)
            {
                NrTSingleton<StateTracker>.Instance.PopBattleRequest();
                NrTSingleton<StateTracker>.Instance.PopActivityInstanceID();
            }
        }

        /// <summary>
        /// Handler with no body; the packet contents are not read.
        /// </summary>
        public static void GS_BATTLE_INTRUSION_NFY(NkDeserializePacket kDeserializePacket)
        {
        }

        public static void MsgBoxYes(object a_oYesObject)
        {
        }

        public static void MsgBoxNo(object a_oYesObject)
        {
        }

        /// <summary>
        /// Ends a regular battle. It stops the running battle and fills the victory/defeat dialog
        /// from the header and its trailing soldier and reward-item records. It then configures the
        /// dialog for node or scavenge PVE and raises s_battleEndedEvent with i8WinAlly. Returning
        /// early because char info or the dialog is missing skips the event.
        /// </summary>
        public static void GS_BATTLE_RESULT_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_RESULT_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_RESULT_NFY>();
            NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
            if (myCharInfo == null)
            {
                return;
            }
            // The UI camera is looked up by object name and only switched on if it is currently
            // disabled, so an enabled camera is left untouched.
            GameObject uiCameraObject = GameObject.Find("UI Camera");
            if (uiCameraObject != null)
            {
                Camera uiCamera = uiCameraObject.GetComponentInChildren<Camera>();
                if (uiCamera != null && !uiCamera.enabled)
                {
                    uiCamera.enabled = true;
                }
            }
            // The battle is flagged to stop before the result dialog loads; with no active battle
            // this step is skipped and the dialog still opens.
            if (Battle.BATTLE != null)
            {
                Battle.BATTLE.Stop = true;
            }
            Battle_VictoryDefeatDlg_UGUI victoryDefeatDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG) as Battle_VictoryDefeatDlg_UGUI;
            if (victoryDefeatDlg == null)
            {
                return;
            }
            victoryDefeatDlg.SetBasicData(packet);
            // Soldier records come directly after the header and before the reward items, so this
            // loop must finish before the item loop reads. For example, NumSoldiers 3 and NumItems
            // 2 means three soldier reads, then two item reads.
            for (int i = 0; i < (int)packet.NumSoldiers; i++)
            {
                GS_BATTLE_RESULT_SOLDIER soldierResult = kDeserializePacket.GetPacket<GS_BATTLE_RESULT_SOLDIER>();
                victoryDefeatDlg.AddSolData(soldierResult);
            }
            for (int j = 0; j < (int)packet.NumItems; j++)
            {
                GS_BATTLE_REWARD_ITEM rewardItem = kDeserializePacket.GetPacket<GS_BATTLE_REWARD_ITEM>();
                victoryDefeatDlg.AddItemData(rewardItem);

            }
            // bIsResourceNode picks which of the two dialog layouts is applied once all data has
            // been added.
            if (packet.bIsResourceNode)
            {
                victoryDefeatDlg.ConfigureForNodePVE();
            }
            else
            {
                victoryDefeatDlg.ConfigureForScavengePVE();
            }
            // Listeners are notified only after the dialog holds all of its data.
            s_battleEndedEvent.Invoke(packet.i8WinAlly);
        }

        /// <summary>
        /// Result of a simulated battle. The sim-battle entry is popped from StateTracker first,
        /// and analytics for any matching purchase are sent. Then each reward record is read into
        /// the simulation popup.
        /// </summary>
        public static void GS_BATTLE_FREESIM_NFY(NkDeserializePacket kDeserializePacket)
        {
            NrTSingleton<StateTracker>.Instance.PopBattleSim();
            // The purchase request is fetched before the type check. A request of another purchase
            // type is not popped, but its m_purchaseTarget is still used as the analytics
            // identifier below.
            PurchaseRequest purchaseRequestInfo = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
            if (purchaseRequestInfo != null && purchaseRequestInfo.m_purchaseType == ePurchaseType.ePurchaseType_BATTLE_SIM)
            {
                NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
                NrTSingleton<Analytics>.Instance.SendSimBattleEconSinkEvent(purchaseRequestInfo);
            }

            // This fallback is used only when StateTracker has no purchase request at all; that
            // case is also logged as an error.
            string targetIdentifier = "invalid_identifier";
            if (purchaseRequestInfo != null)
                targetIdentifier = purchaseRequestInfo.m_purchaseTarget;
            else
                TsLog.LogError("There is no valid identifier for the sim battle", new object[0]);

            NrTSingleton<Analytics>.Instance.SendActivityMessageWithTargetIdentifier(eActivityType.eActivityType_SIM_BATTLE, targetIdentifier);
            // The header is read only after the analytics calls, which do not touch the
            // deserializer.
            GS_BATTLE_FREESIM_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_FREESIM_NFY>();
            NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
            if (myCharInfo == null)
            {
                return;
            }
            GameObject uiCameraObject = GameObject.Find("UI Camera");
            if (uiCameraObject != null)
            {
                Camera uiCamera = uiCameraObject.GetComponentInChildren<Camera>();
                if (uiCamera != null && !uiCamera.enabled)
                {
                    uiCamera.enabled = true;
                }
            }
            // The popup's rewards are cleared before the loop so that items from an earlier
            // simulation do not mix with these. ShowRewards runs only after every item record has
            // been added.
            Battle_SimulationDlg_UGUI simulationDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_SIMULATION_POPUP_DLG) as Battle_SimulationDlg_UGUI;
            simulationDlg.ClearRewards();
            for (int i = 0; i < (int)packet.NumItems; i++)
            {
                GS_BATTLE_REWARD_ITEM rewardItem = kDeserializePacket.GetPacket<GS_BATTLE_REWARD_ITEM>();
                simulationDlg.AddItemData(rewardItem);
            }
            simulationDlg.ShowRewards();
        }

        /// <summary>
        /// Horde hunt result: it reads the header, then the soldier and item records in that order,
        /// and loads the victory/defeat dialog.
        /// </summary>
        public static void GS_BATTLE_HORDEHUNT_RESULT_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_HORDEHUNT_RESULT_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_HORDEHUNT_RESULT_NFY>();
            NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
            if (myCharInfo == null)
            {
                return;
            }
            GameObject uiCameraObject = GameObject.Find("UI Camera");
            if (uiCameraObject != null)
            {
                Camera uiCamera = uiCameraObject.GetComponentInChildren<Camera>();
                if (uiCamera != null && !uiCamera.enabled)
                {
                    uiCamera.enabled = true;
                }
            }
            if (Battle.BATTLE == null)
            {
                return;
            }
            // During a replay, BattleSRewardUnique in the received header is zeroed.
            if (NrTSingleton<NkBattleReplayManager>.Instance.IsReplay)
            {
                packet.BattleSRewardUnique = 0;
            }
            for (int i = 0; i < (int)packet.NumSoldiers; i++)
            {
                GS_BATTLE_RESULT_SOLDIER soldierResult = kDeserializePacket.GetPacket<GS_BATTLE_RESULT_SOLDIER>();
            }
            for (int j = 0; j < (int)packet.NumItems; j++)
            {
                GS_BATTLE_RESULT_ITEM itemResult = kDeserializePacket.GetPacket<GS_BATTLE_RESULT_ITEM>();
            }
            Battle_VictoryDefeatDlg_UGUI victoryDefeatDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG) as Battle_VictoryDefeatDlg_UGUI;
            if (victoryDefeatDlg == null)
            {
                return;
            }
        }

        /// <summary>
        /// Guild boss result. All trailing records are read before Battle.BATTLE is checked: first
        /// NumContribPlayers contribution records, then soldiers, then items. The baron result
        /// dialog gets the header and contributions and is hidden, then the victory/defeat dialog
        /// is loaded.
        /// </summary>
        public static void GS_BATTLE_GUILDBOSS_RESULT_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_GUILDBOSS_RESULT_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_GUILDBOSS_RESULT_NFY>();
            // The array length matches the contributor count, so a count of 0 passes an empty
            // array to SetBasicData.
            GS_BATTLE_RESULT_BARON_CONTRIB[] contributions = new GS_BATTLE_RESULT_BARON_CONTRIB[(int)packet.NumContribPlayers];
            for (int i = 0; i < (int)packet.NumContribPlayers; i++)
            {
                contributions[i] = kDeserializePacket.GetPacket<GS_BATTLE_RESULT_BARON_CONTRIB>();
            }
            for (int j = 0; j < (int)packet.NumSoldiers; j++)
            {
                GS_BATTLE_RESULT_SOLDIER soldierResult = kDeserializePacket.GetPacket<GS_BATTLE_RESULT_SOLDIER>();
            }
            for (int k = 0; k < (int)packet.NumItems; k++)
            {
                GS_BATTLE_RESULT_ITEM itemResult = kDeserializePacket.GetPacket<GS_BATTLE_RESULT_ITEM>();
            }
            if (Battle.BATTLE == null)
            {
                return;
            }
            BaronNode_BattleResultDlg_UGUI battleResultDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BARONNODE_BATTLE_RESULTS_DLG) as BaronNode_BattleResultDlg_UGUI;
            if (battleResultDlg == null)
            {
                return;
            }
            battleResultDlg.SetBasicData(packet, contributions);
            battleResultDlg.Hide();
            Battle_VictoryDefeatDlg_UGUI victoryDefeatDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG) as Battle_VictoryDefeatDlg_UGUI;
            if (victoryDefeatDlg == null)
            {
                return;
            }
        }

        public static void GS_BATTLE_RESULT_PLUNDER_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_RESULT_PLUNDER_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_RESULT_PLUNDER_NFY>();
            if (Battle.BATTLE == null)
            {
                return;
            }
        }

        /// <summary>
        /// Passes the stop notice straight to the active battle.
        /// </summary>
        public static void GS_BATTLE_STOP_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_STOP_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_STOP_NFY>();
            Battle.BATTLE.GS_BATTLE_STOP_NFY(packet);
        }

        /// <summary>
        /// Position changes: nCount records are read into an array before the null check on the
        /// battle, then handed to the battle as one batch.
        /// </summary>
        public static void GS_BATTLE_CHANGE_POS_LIST_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_CHANGE_POS_LIST_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_CHANGE_POS_LIST_NFY>();
            GS_BATTLE_CHANGE_POS[] changePositions = new GS_BATTLE_CHANGE_POS[packet.nCount];
            for (int i = 0; i < packet.nCount; i++)
            {
                changePositions[i] = kDeserializePacket.GetPacket<GS_BATTLE_CHANGE_POS>();
            }
            if (Battle.BATTLE == null)
            {
                return;
            }
            Battle.BATTLE.GS_BATTLE_CHANGE_POS_LIST_NFY(changePositions);
        }

        /// <summary>
        /// Passes the restart packet to the active battle if one exists.
        /// </summary>
        public static void GS_BATTLE_RESTART_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_RESTART_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_RESTART_NFY>();
            if (Battle.BATTLE == null)
            {
                return;
            }
            Battle.BATTLE.GS_BATTLE_RESTART_NFY(packet);
        }

        /// <summary>
        /// Auto-battle mode reply. Work happens only when i8Mode differs from the stored mode. The
        /// analytics event is sent, and the new mode is stored. If a battle is running and not
        /// stopped, the user gets a message and the control dialog and indicators are refreshed. A
        /// mode equal to the current one does nothing.
        /// </summary>
        public static void GS_BATTLE_AUTO_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_AUTO_ACK packet = kDeserializePacket.GetPacket<GS_BATTLE_AUTO_ACK>();
            NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
            if (myCharInfo == null)
            {
                return;
            }
            // The stored enum is cast to byte so it can be compared with the raw i8Mode value from
            // the packet.
            if ((byte)myCharInfo.GetAutoBattle() != packet.i8Mode)
            {
                NrTSingleton<Analytics>.Instance.SendBattleInteractionEvent(eBattleInteractionType.eBattleInteractionType_AUTO_BATTLE, ((E_BF_AUTO_TYPE)packet.i8Mode).ToString());
                myCharInfo.SetAutoBattle((E_BF_AUTO_TYPE)packet.i8Mode);
                if (Battle.BATTLE != null && !Battle.BATTLE.Stop)
                {
                    // Only modes 0 and 1 have a notify text; any other mode still updates the
                    // control dialog and indicators without a message.
                    if (packet.i8Mode == 0)
                    {
                        Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("524"), SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                    }
                    else if (packet.i8Mode == 1)
                    {
                        Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("523"), SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                    }
                    Battle_Control_Dlg_UGUI battleControlDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_CONTROL_DLG) as Battle_Control_Dlg_UGUI;
                    if (battleControlDlg != null)
                    {
                        battleControlDlg.AutoBattleAck((E_BF_AUTO_TYPE)packet.i8Mode);
                    }
                    Battle.BATTLE.ShowIndicators();
                }
                // Turn off the macro if autobattle has been turned off.
                if (NrTSingleton<NkBabelMacroManager>.Instance.IsMacro() && (byte)myCharInfo.GetAutoBattle() == 0)
                {
                    NrTSingleton<NkBabelMacroManager>.Instance.SetStatus(eBABEL_MACRO_STATUS.eBABEL_MACRO_STATUS_NONE, 0f);
                }
            }
        }

        public static void GS_BATTLE_SLOW_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_SLOW_ACK packet = kDeserializePacket.GetPacket<GS_BATTLE_SLOW_ACK>();
            Battle.BATTLE.GS_BATTLE_SLOW_ACK(packet);
        }

        /// <summary>
        /// Fight permission reply. If nCharUnique is the local character, only a system message
        /// with the name filled in is shown. Otherwise a yes/no box asks about the fight, showing
        /// the other character's name and level.
        /// </summary>
        public static void GS_BATTLE_FIGHT_ALLOW_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_FIGHT_ALLOW_ACK packet = kDeserializePacket.GetPacket<GS_BATTLE_FIGHT_ALLOW_ACK>();
            string charName = TKString.NEWString(packet.szCharName);
            if (NrTSingleton<NkCharManager>.Instance.IsMySameCharUnique(packet.nCharUnique))
            {
                string msg = string.Empty;
                // ReplaceParam takes the template text followed by key/value pairs; the
                // placeholder named by each key is replaced with the value after it.
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg, new object[]
                {
                    NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("689"),
                    "Charname",
                    charName
                });
                Main_UI_SystemMessage_UGUI.ADDMessage(msg, SYSTEM_MESSAGE_TYPE.NORMAL);
            }
            else
            {
                MsgBoxDlg_UGUI msgBox = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG) as MsgBoxDlg_UGUI;
                string title = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("22");
                string strBuf = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strBuf, new object[]
                {
                    NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("17"),
                    "charname",
                    charName,
                    "level",
                    packet.nLevel.ToString()
                });
                // The same request object goes to both the yes and no callbacks, so either answer
                // has the other character's unique and person id available.
                GS_BATTLE_OPEN_FIGHT_REQ yesObject = new GS_BATTLE_OPEN_FIGHT_REQ
                {
                    nCharUnique = packet.nCharUnique,
                    nPersonID = packet.nPersonID
                };
                NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
                msgBox.SetMsg(new YesDelegate(myCharInfo.OnFightOK), (object)yesObject, new NoDelegate(myCharInfo.OnFightCancel), (object)yesObject, title, strBuf, eMsgType.YES_NO);
                // AutoCloseTime is an absolute game time: at Time.time 120.5 the box closes itself
                // at 130.5 if unanswered.
                msgBox.AutoCloseTime = Time.time + 10f;
            }
        }

        /// <summary>
        /// Friend help reply: results 1 and 2 each show their own notify text and other results
        /// show none. The friend help form is closed whenever it is showing, whatever the result.
        /// </summary>
        public static void GS_BATTLE_FRIEND_HELP_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_FRIEND_HELP_ACK packet = kDeserializePacket.GetPacket<GS_BATTLE_FRIEND_HELP_ACK>();
            if (packet.nResult == 1)
            {
                Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("58"), SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
            }
            else if (packet.nResult == 2)
            {
                Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("77"), SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
            }
            if (NrTSingleton<FormsManager>.Instance.IsShow(G_ID.FRIEND_HELP_USE))
            {
                NrTSingleton<FormsManager>.Instance.CloseForm(G_ID.FRIEND_HELP_USE);
            }
        }

        /// <summary>
        /// Soldier change result: results 1 and 2 show a message and close the leadership form if
        /// open. Results 3 and 4 only show a message; 4 uses NORMAL_SYSTEM. Other results do
        /// nothing.
        /// </summary>
        public static void GS_BATTLE_CHANGE_SOLDIER_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_CHANGE_SOLDIER_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_CHANGE_SOLDIER_NFY>();
            if (packet.nResult == 1)
            {
                Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("192"), SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                if (NrTSingleton<FormsManager>.Instance.IsShow(G_ID.BATTLE_CHANGE_LEADERSHIP))
                {
                    NrTSingleton<FormsManager>.Instance.CloseForm(G_ID.BATTLE_CHANGE_LEADERSHIP);
                }
            }
            else if (packet.nResult == 2)
            {
                Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("194"), SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                if (NrTSingleton<FormsManager>.Instance.IsShow(G_ID.BATTLE_CHANGE_LEADERSHIP))
                {
                    NrTSingleton<FormsManager>.Instance.CloseForm(G_ID.BATTLE_CHANGE_LEADERSHIP);
                }
            }
            else if (packet.nResult == 3)
            {
                Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("89"), SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
            }
            else if (packet.nResult == 4)
            {
                Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("511"), SYSTEM_MESSAGE_TYPE.NORMAL_SYSTEM);
            }
        }

        /// <summary>
        /// Soldier revive result: each of results 1 to 4 maps to a notify text, with result 2
        /// filling in the maximum revive count.
        /// </summary>
        public static void GS_BATTLE_REVIVE_SOLDIER_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_REVIVE_SOLDIER_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_REVIVE_SOLDIER_NFY>();
            if (packet.nResult == 1)
            {
                Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("192"), SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
            }
            else if (packet.nResult == 2)
            {
                // If the battle constant manager is unavailable, result 2 returns without any
                // message.
                global::BATTLE_CONSTANT_Manager instance = global::BATTLE_CONSTANT_Manager.GetInstance();
                if (instance == null)
                {
                    return;
                }
                // The constant is cast to int so its text form has no fraction when substituted as
                // "count".
                int maxReviveCount = (int)instance.GetValue(eBATTLE_CONSTANT.eBATTLE_CONSTANT_MAX_REVIVE_SOLDIER_COUNT);
                string msg = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg, new object[]
                {
                    NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("530"),
                    "count",
                    maxReviveCount.ToString()
                });
                Main_UI_SystemMessage_UGUI.ADDMessage(msg, SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
            }
            else if (packet.nResult == 3)
            {
                Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("273"), SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
            }
            else if (packet.nResult == 4)
            {
                Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("534"), SYSTEM_MESSAGE_TYPE.NORMAL_SYSTEM);
            }
        }

        /// <summary>
        /// Reconnect state: nSolCount soldier records are read first, then nTurnStateCount
        /// turn-state records. Both groups are read before the battle null check, then applied
        /// through two overloads in that same order.
        /// </summary>
        public static void GS_BATTLE_RECONNECTINFO_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_RECONNECTINFO_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_RECONNECTINFO_NFY>();
            BATTLE_SOLDIER_INFO[] soldiers = new BATTLE_SOLDIER_INFO[(int)packet.nSolCount];
            for (sbyte b = 0; b < packet.nSolCount; b += 1)
            {
                soldiers[(int)b] = kDeserializePacket.GetPacket<BATTLE_SOLDIER_INFO>();
            }
            GS_BATTLE_RECONNECT_SOLDIERINFO[] turnStates = new GS_BATTLE_RECONNECT_SOLDIERINFO[(int)packet.nTurnStateCount];
            for (sbyte b2 = 0; b2 < packet.nTurnStateCount; b2 += 1)
            {
                turnStates[(int)b2] = kDeserializePacket.GetPacket<GS_BATTLE_RECONNECT_SOLDIERINFO>();
            }
            if (Battle.BATTLE == null)
            {
                return;
            }
            Battle.BATTLE.BATTLE_RECONNECT_PROCESS(soldiers);
            Battle.BATTLE.BATTLE_RECONNECT_PROCESS(turnStates);
            // A negative m_nChangeCount leaves ChangeSolCount as it was: -1 keeps the current
            // value, while 2 sets it to 2.
            if (packet.m_nChangeCount >= 0)
            {
                Battle.BATTLE.ChangeSolCount = (int)packet.m_nChangeCount;
            }
        }

        public static void GS_BATTLE_BABELTOWER_CHARINFO_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_BABELTOWER_CHARINFO_ACK packet = kDeserializePacket.GetPacket<GS_BATTLE_BABELTOWER_CHARINFO_ACK>();
            Battle.BATTLE.SetBabelCharInfo(packet);
        }

        /// <summary>
        /// Updates the action points shown in the battle control dialog. Observers are skipped, and
        /// nothing happens if the dialog is not open.
        /// </summary>
        public static void GS_BATTLE_ANGRYPOINT_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_ANGRYPOINT_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_ANGRYPOINT_NFY>();
            if (Battle.BATTLE.Observer)
            {
                return;
            }
            // GetForm is used instead of LoadForm, so a closed control dialog is not created just
            // to show the value.
            Battle_Control_Dlg_UGUI battleControlDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_CONTROL_DLG) as Battle_Control_Dlg_UGUI;
            if (battleControlDlg != null)
            {
                battleControlDlg.SetAP((int)packet.nAngryPoint);
            }
        }

        public static void GS_BATTLE_GUILDBOSS_RANKCHANGE_NFY(NkDeserializePacket kDeserializePacket)
        {
        }

        public static void GS_BATTLE_COLOSSEUM_WAIT_NFY(NkDeserializePacket kDeserializePacket)
        {
        }

        public static void GS_BATTLE_OVERVIEW_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_OVERVIEW_ACK packet = kDeserializePacket.GetPacket<GS_BATTLE_OVERVIEW_ACK>();
        }

        /// <summary>
        /// Base swap reply: only nChoice 1 acts. Analytics are sent and the swap completes on the
        /// victory/defeat dialog, but only if that dialog already exists, because GetForm does not
        /// load it.
        /// </summary>
        public static void GS_BATTLE_BASESWAP_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_BASESWAP_ACK packet = kDeserializePacket.GetPacket<GS_BATTLE_BASESWAP_ACK>();
            if (packet.nChoice == 1)
            {
                Battle_VictoryDefeatDlg_UGUI victoryDefeatDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG) as Battle_VictoryDefeatDlg_UGUI;
                if (victoryDefeatDlg != null)
                {
                    NrTSingleton<Analytics>.Instance.SendActivityMessage(eActivityType.eActivityType_MOVE_BASE);
                    victoryDefeatDlg.SwapComplete();
                }
            }
        }

        /// <summary>
        /// Decides from a record whether the local person (GetCharPersonInfo(1)) attacked and
        /// whether they won. ui8WinType 0 credits the attacker and any other value credits the
        /// defender. For example, if the local person is the defender and ui8WinType is 2, the
        /// result is attacker false and winner true.
        /// </summary>
        private static void GetInfiBattleRecordWinInfo(INFIBATTLE_RECORDINFO recordInfo, out bool bIsWinner, out bool bIsAttacker)
        {
            NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
            if (recordInfo.i64AttackPersonID == charPersonInfo.GetPersonID())
            {
                bIsAttacker = true;
                if (recordInfo.ui8WinType == 0)
                {
                    bIsWinner = true;
                }
                else
                {
                    bIsWinner = false;
                }
            }
            else
            {
                bIsAttacker = false;
                if (recordInfo.ui8WinType == 0)
                {
                    bIsWinner = false;
                }
                else
                {
                    bIsWinner = true;
                }
            }
        }

        public static void GS_BUY_ITEM_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_BUY_ITEM_ACK packet = kDeserializePacket.GetPacket<GS_BUY_ITEM_ACK>();
            if (packet.m_nResult == 0)
            {
            }
        }

        /// <summary>
        /// Writes the purchase type and money to the log as "type|money", e.g. "3|500".
        /// </summary>
        public static void GS_BUY_ITEM_MONEY_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BUY_ITEM_MONEY_NFY packet = kDeserializePacket.GetPacket<GS_BUY_ITEM_MONEY_NFY>();
            TsLog.Log(packet.m_nType.ToString() + "|" + packet.m_lBuyMoney.ToString(), new object[0]);
        }

        /// <summary>
        /// Item mall trade check: result 0 lets ItemMallItemManager carry out the trade. Any other
        /// result goes to TradeCheckFail together with the gift recipient name.
        /// </summary>
        public static void GS_ITEMMALL_CHECK_CAN_TRADE_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_ITEMMALL_CHECK_CAN_TRADE_ACK packet = kDeserializePacket.GetPacket<GS_ITEMMALL_CHECK_CAN_TRADE_ACK>();
            // The gift name is converted before the branch so the failure path can pass it on; an
            // empty name means no gift recipient is set.
            string giftUserName = TKString.NEWString(packet.strGiftUserName);
            if (packet.m_nResult == 0)
            {
                NrTSingleton<ItemMallItemManager>.Instance.TradeItem();
                if (giftUserName != string.Empty)
                {
                }
            }
            else
            {
                NrTSingleton<ItemMallItemManager>.Instance.TradeCheckFail((int)packet.m_nResult, giftUserName);
            }
        }
    }
}
