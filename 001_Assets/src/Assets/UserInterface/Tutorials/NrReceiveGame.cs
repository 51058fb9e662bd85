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
        public static void GS_BATTLE_OPEN_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_OPEN_ACK packet = kDeserializePacket.GetPacket<GS_BATTLE_OPEN_ACK>();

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
            bool flag = true;
            switch (packet.Result)
            {
                case 0:
                    flag = false;
                    if (NrTSingleton<NkBattleReplayManager>.Instance.SaveReplay && !NrTSingleton<NkBattleReplayManager>.Instance.IsReplay)
                    {
                        BaseNet_Game.GetInstance().m_bSavePacket = true;
                    }

                    NrTSingleton<Analytics>.Instance.SendSquadAndBattleStartEvent();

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
                        string textFromNotify = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("200");
                        Main_UI_SystemMessage_UGUI.ADDMessage(textFromNotify, SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                        break;
                    }
                case 43:
                    {
                        string textFromNotify2 = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("324");
                        Main_UI_SystemMessage_UGUI.ADDMessage(textFromNotify2, SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                        break;
                    }
                case 45:
                case 46:
                    break;
                case 29:
                    {
                        string textFromNotify3 = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("288");
                        Main_UI_SystemMessage_UGUI.ADDMessage(textFromNotify3, SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                        break;
                    }
                case 68:
                    {
                        string textFromNotify4 = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("335");
                        Main_UI_SystemMessage_UGUI.ADDMessage(textFromNotify4, SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                        break;
                    }
                case 44:
                    {
                        string textFromNotify5 = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("279");
                        Main_UI_SystemMessage_UGUI.ADDMessage(textFromNotify5, SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                        Debug.LogError("Scenario is not loaded");
                        break;
                    }
                case 8:
                    {
                        string textFromNotify6 = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("488");
                        Main_UI_SystemMessage_UGUI.ADDMessage(textFromNotify6, SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                        break;
                    }
                case 1:
                    break;
                case 47:
                    {
                        string textFromNotify7 = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("725");
                        Main_UI_SystemMessage_UGUI.ADDMessage(textFromNotify7, SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                        Protocol_Item.Audit_Sol_Unequip();
                        break;
                    }
                case 48:
                    {
                        string textFromNotify8 = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("734");
                        Main_UI_SystemMessage_UGUI.ADDMessage(textFromNotify8, SYSTEM_MESSAGE_TYPE.NORMAL);
                        break;
                    }
                default:
                    {
                        string textFromNotify9 = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("279");
                        Main_UI_SystemMessage_UGUI.ADDMessage(textFromNotify9, SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                        break;
                    }
            }
            if (flag)
            {
                NrTSingleton<StateTracker>.Instance.PopBattleRequest();
                NrTSingleton<StateTracker>.Instance.PopActivityInstanceID();
            }
        }

        public static void GS_BATTLE_INTRUSION_NFY(NkDeserializePacket kDeserializePacket)
        {
        }

        public static void MsgBoxYes(object a_oYesObject)
        {
        }

        public static void MsgBoxNo(object a_oYesObject)
        {
        }

        public static void GS_BATTLE_RESULT_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_RESULT_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_RESULT_NFY>();
            NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
            if (myCharInfo == null)
            {
                return;
            }
            GameObject gameObject = GameObject.Find("UI Camera");
            if (gameObject != null)
            {
                Camera componentInChildren = gameObject.GetComponentInChildren<Camera>();
                if (componentInChildren != null && !componentInChildren.enabled)
                {
                    componentInChildren.enabled = true;
                }
            }
            if (Battle.BATTLE != null)
            {
                Battle.BATTLE.Stop = true;
            }
            Battle_VictoryDefeatDlg_UGUI battle_VictoryDefeatDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG) as Battle_VictoryDefeatDlg_UGUI;
            if (battle_VictoryDefeatDlg_UGUI == null)
            {
                return;
            }
            battle_VictoryDefeatDlg_UGUI.SetBasicData(packet);
            for (int i = 0; i < (int)packet.NumSoldiers; i++)
            {
                GS_BATTLE_RESULT_SOLDIER packet2 = kDeserializePacket.GetPacket<GS_BATTLE_RESULT_SOLDIER>();
                battle_VictoryDefeatDlg_UGUI.AddSolData(packet2);
            }
            for (int j = 0; j < (int)packet.NumItems; j++)
            {
                GS_BATTLE_REWARD_ITEM packet3 = kDeserializePacket.GetPacket<GS_BATTLE_REWARD_ITEM>();
                battle_VictoryDefeatDlg_UGUI.AddItemData(packet3);

            }
            if (packet.bIsResourceNode)
            {
                battle_VictoryDefeatDlg_UGUI.ConfigureForNodePVE();
            }
            else
            {
                battle_VictoryDefeatDlg_UGUI.ConfigureForScavengePVE();
            }
            s_battleEndedEvent.Invoke(packet.i8WinAlly);
        }

        public static void GS_BATTLE_FREESIM_NFY(NkDeserializePacket kDeserializePacket)
        {
            NrTSingleton<StateTracker>.Instance.PopBattleSim();
            PurchaseRequest purchaseRequestInfo = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
            if (purchaseRequestInfo != null && purchaseRequestInfo.m_purchaseType == ePurchaseType.ePurchaseType_BATTLE_SIM)
            {
                NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
                NrTSingleton<Analytics>.Instance.SendSimBattleEconSinkEvent(purchaseRequestInfo);
            }

            string targetIdentifier = "invalid_identifier";
            if (purchaseRequestInfo != null)
                targetIdentifier = purchaseRequestInfo.m_purchaseTarget;
            else
                TsLog.LogError("There is no valid identifier for the sim battle", new object[0]);

            NrTSingleton<Analytics>.Instance.SendActivityMessageWithTargetIdentifier(eActivityType.eActivityType_SIM_BATTLE, targetIdentifier);
            GS_BATTLE_FREESIM_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_FREESIM_NFY>();
            NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
            if (myCharInfo == null)
            {
                return;
            }
            GameObject gameObject = GameObject.Find("UI Camera");
            if (gameObject != null)
            {
                Camera componentInChildren = gameObject.GetComponentInChildren<Camera>();
                if (componentInChildren != null && !componentInChildren.enabled)
                {
                    componentInChildren.enabled = true;
                }
            }
            Battle_SimulationDlg_UGUI battle_SimulationDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_SIMULATION_POPUP_DLG) as Battle_SimulationDlg_UGUI;
            battle_SimulationDlg_UGUI.ClearRewards();
            for (int i = 0; i < (int)packet.NumItems; i++)
            {
                GS_BATTLE_REWARD_ITEM packet2 = kDeserializePacket.GetPacket<GS_BATTLE_REWARD_ITEM>();
                battle_SimulationDlg_UGUI.AddItemData(packet2);
            }
            battle_SimulationDlg_UGUI.ShowRewards();
        }

        public static void GS_BATTLE_HORDEHUNT_RESULT_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_HORDEHUNT_RESULT_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_HORDEHUNT_RESULT_NFY>();
            NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
            if (myCharInfo == null)
            {
                return;
            }
            GameObject gameObject = GameObject.Find("UI Camera");
            if (gameObject != null)
            {
                Camera componentInChildren = gameObject.GetComponentInChildren<Camera>();
                if (componentInChildren != null && !componentInChildren.enabled)
                {
                    componentInChildren.enabled = true;
                }
            }
            if (Battle.BATTLE == null)
            {
                return;
            }
            if (NrTSingleton<NkBattleReplayManager>.Instance.IsReplay)
            {
                packet.BattleSRewardUnique = 0;
            }
            for (int i = 0; i < (int)packet.NumSoldiers; i++)
            {
                GS_BATTLE_RESULT_SOLDIER packet2 = kDeserializePacket.GetPacket<GS_BATTLE_RESULT_SOLDIER>();
            }
            for (int j = 0; j < (int)packet.NumItems; j++)
            {
                GS_BATTLE_RESULT_ITEM packet3 = kDeserializePacket.GetPacket<GS_BATTLE_RESULT_ITEM>();
            }
            Battle_VictoryDefeatDlg_UGUI battle_VictoryDefeatDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG) as Battle_VictoryDefeatDlg_UGUI;
            if (battle_VictoryDefeatDlg_UGUI == null)
            {
                return;
            }
        }

        public static void GS_BATTLE_GUILDBOSS_RESULT_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_GUILDBOSS_RESULT_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_GUILDBOSS_RESULT_NFY>();
            GS_BATTLE_RESULT_BARON_CONTRIB[] array = new GS_BATTLE_RESULT_BARON_CONTRIB[(int)packet.NumContribPlayers];
            for (int i = 0; i < (int)packet.NumContribPlayers; i++)
            {
                array[i] = kDeserializePacket.GetPacket<GS_BATTLE_RESULT_BARON_CONTRIB>();
            }
            for (int j = 0; j < (int)packet.NumSoldiers; j++)
            {
                GS_BATTLE_RESULT_SOLDIER packet2 = kDeserializePacket.GetPacket<GS_BATTLE_RESULT_SOLDIER>();
            }
            for (int k = 0; k < (int)packet.NumItems; k++)
            {
                GS_BATTLE_RESULT_ITEM packet3 = kDeserializePacket.GetPacket<GS_BATTLE_RESULT_ITEM>();
            }
            if (Battle.BATTLE == null)
            {
                return;
            }
            BaronNode_BattleResultDlg_UGUI baronNode_BattleResultDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BARONNODE_BATTLE_RESULTS_DLG) as BaronNode_BattleResultDlg_UGUI;
            if (baronNode_BattleResultDlg_UGUI == null)
            {
                return;
            }
            baronNode_BattleResultDlg_UGUI.SetBasicData(packet, array);
            baronNode_BattleResultDlg_UGUI.Hide();
            Battle_VictoryDefeatDlg_UGUI battle_VictoryDefeatDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG) as Battle_VictoryDefeatDlg_UGUI;
            if (battle_VictoryDefeatDlg_UGUI == null)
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

        public static void GS_BATTLE_STOP_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_STOP_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_STOP_NFY>();
            Battle.BATTLE.GS_BATTLE_STOP_NFY(packet);
        }

        public static void GS_BATTLE_CHANGE_POS_LIST_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_CHANGE_POS_LIST_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_CHANGE_POS_LIST_NFY>();
            GS_BATTLE_CHANGE_POS[] array = new GS_BATTLE_CHANGE_POS[packet.nCount];
            for (int i = 0; i < packet.nCount; i++)
            {
                array[i] = kDeserializePacket.GetPacket<GS_BATTLE_CHANGE_POS>();
            }
            if (Battle.BATTLE == null)
            {
                return;
            }
            Battle.BATTLE.GS_BATTLE_CHANGE_POS_LIST_NFY(array);
        }

        public static void GS_BATTLE_RESTART_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_RESTART_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_RESTART_NFY>();
            if (Battle.BATTLE == null)
            {
                return;
            }
            Battle.BATTLE.GS_BATTLE_RESTART_NFY(packet);
        }

        public static void GS_BATTLE_AUTO_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_AUTO_ACK packet = kDeserializePacket.GetPacket<GS_BATTLE_AUTO_ACK>();
            NrMyCharInfo m_kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
            if (m_kMyCharInfo == null)
            {
                return;
            }
            if ((byte)m_kMyCharInfo.GetAutoBattle() != packet.i8Mode)
            {
                NrTSingleton<Analytics>.Instance.SendBattleInteractionEvent(eBattleInteractionType.eBattleInteractionType_AUTO_BATTLE, ((E_BF_AUTO_TYPE)packet.i8Mode).ToString());
                m_kMyCharInfo.SetAutoBattle((E_BF_AUTO_TYPE)packet.i8Mode);
                if (Battle.BATTLE != null && !Battle.BATTLE.Stop)
                {
                    if (packet.i8Mode == 0)
                    {
                        Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("524"), SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                    }
                    else if (packet.i8Mode == 1)
                    {
                        Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("523"), SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
                    }
                    Battle_Control_Dlg_UGUI battle_Control_Dlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_CONTROL_DLG) as Battle_Control_Dlg_UGUI;
                    if (battle_Control_Dlg_UGUI != null)
                    {
                        battle_Control_Dlg_UGUI.AutoBattleAck((E_BF_AUTO_TYPE)packet.i8Mode);
                    }
                    Battle.BATTLE.ShowIndicators();
                }
                // Turn off the macro if autobattle has been turned off.
                if (NrTSingleton<NkBabelMacroManager>.Instance.IsMacro() && (byte)m_kMyCharInfo.GetAutoBattle() == 0)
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

        public static void GS_BATTLE_FIGHT_ALLOW_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_FIGHT_ALLOW_ACK packet = kDeserializePacket.GetPacket<GS_BATTLE_FIGHT_ALLOW_ACK>();
            string text = TKString.NEWString(packet.szCharName);
            if (NrTSingleton<NkCharManager>.Instance.IsMySameCharUnique(packet.nCharUnique))
            {
                string msg = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg, new object[]
                {
                    NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("689"),
                    "Charname",
                    text
                });
                Main_UI_SystemMessage_UGUI.ADDMessage(msg, SYSTEM_MESSAGE_TYPE.NORMAL);
            }
            else
            {
                MsgBoxDlg_UGUI msgBoxDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG) as MsgBoxDlg_UGUI;
                string textFromMessageBox = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("22");
                string strBuf = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strBuf, new object[]
                {
                    NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("17"),
                    "charname",
                    text,
                    "level",
                    packet.nLevel.ToString()
                });
                GS_BATTLE_OPEN_FIGHT_REQ yesObject = new GS_BATTLE_OPEN_FIGHT_REQ
                {
                    nCharUnique = packet.nCharUnique,
                    nPersonID = packet.nPersonID
                };
                NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
                msgBoxDlg_UGUI.SetMsg(new YesDelegate(myCharInfo.OnFightOK), (object)yesObject, new NoDelegate(myCharInfo.OnFightCancel), (object)yesObject, textFromMessageBox, strBuf, eMsgType.YES_NO);
                msgBoxDlg_UGUI.AutoCloseTime = Time.time + 10f;
            }
        }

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

        public static void GS_BATTLE_REVIVE_SOLDIER_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_REVIVE_SOLDIER_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_REVIVE_SOLDIER_NFY>();
            if (packet.nResult == 1)
            {
                Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("192"), SYSTEM_MESSAGE_TYPE.INFO_SYSTEM);
            }
            else if (packet.nResult == 2)
            {
                global::BATTLE_CONSTANT_Manager instance = global::BATTLE_CONSTANT_Manager.GetInstance();
                if (instance == null)
                {
                    return;
                }
                int num = (int)instance.GetValue(eBATTLE_CONSTANT.eBATTLE_CONSTANT_MAX_REVIVE_SOLDIER_COUNT);
                string msg = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg, new object[]
                {
                    NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("530"),
                    "count",
                    num.ToString()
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

        public static void GS_BATTLE_RECONNECTINFO_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_RECONNECTINFO_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_RECONNECTINFO_NFY>();
            BATTLE_SOLDIER_INFO[] array = new BATTLE_SOLDIER_INFO[(int)packet.nSolCount];
            for (sbyte b = 0; b < packet.nSolCount; b += 1)
            {
                array[(int)b] = kDeserializePacket.GetPacket<BATTLE_SOLDIER_INFO>();
            }
            GS_BATTLE_RECONNECT_SOLDIERINFO[] array2 = new GS_BATTLE_RECONNECT_SOLDIERINFO[(int)packet.nTurnStateCount];
            for (sbyte b2 = 0; b2 < packet.nTurnStateCount; b2 += 1)
            {
                array2[(int)b2] = kDeserializePacket.GetPacket<GS_BATTLE_RECONNECT_SOLDIERINFO>();
            }
            if (Battle.BATTLE == null)
            {
                return;
            }
            Battle.BATTLE.BATTLE_RECONNECT_PROCESS(array);
            Battle.BATTLE.BATTLE_RECONNECT_PROCESS(array2);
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

        public static void GS_BATTLE_ANGRYPOINT_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_ANGRYPOINT_NFY packet = kDeserializePacket.GetPacket<GS_BATTLE_ANGRYPOINT_NFY>();
            if (Battle.BATTLE.Observer)
            {
                return;
            }
            Battle_Control_Dlg_UGUI battle_Control_Dlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_CONTROL_DLG) as Battle_Control_Dlg_UGUI;
            if (battle_Control_Dlg_UGUI != null)
            {
                battle_Control_Dlg_UGUI.SetAP((int)packet.nAngryPoint);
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

        public static void GS_BATTLE_BASESWAP_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_BATTLE_BASESWAP_ACK packet = kDeserializePacket.GetPacket<GS_BATTLE_BASESWAP_ACK>();
            if (packet.nChoice == 1)
            {
                Battle_VictoryDefeatDlg_UGUI battle_VictoryDefeatDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG) as Battle_VictoryDefeatDlg_UGUI;
                if (battle_VictoryDefeatDlg_UGUI != null)
                {
                    NrTSingleton<Analytics>.Instance.SendActivityMessage(eActivityType.eActivityType_MOVE_BASE);
                    battle_VictoryDefeatDlg_UGUI.SwapComplete();
                }
            }
        }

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

        public static void GS_BUY_ITEM_MONEY_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BUY_ITEM_MONEY_NFY packet = kDeserializePacket.GetPacket<GS_BUY_ITEM_MONEY_NFY>();
            TsLog.Log(packet.m_nType.ToString() + "|" + packet.m_lBuyMoney.ToString(), new object[0]);
        }

        public static void GS_ITEMMALL_CHECK_CAN_TRADE_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_ITEMMALL_CHECK_CAN_TRADE_ACK packet = kDeserializePacket.GetPacket<GS_ITEMMALL_CHECK_CAN_TRADE_ACK>();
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
