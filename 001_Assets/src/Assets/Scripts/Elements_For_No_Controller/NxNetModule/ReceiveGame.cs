using ClientCommon;
using ClientCommon_Mobile;
using GAME;
using ICSharpCode.SharpZipLib.Zip;
using Kino;
using NrCharUtil;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.Bingo;
using PROTOCOL.GAME.Fusion;
using System;
using System.Collections.Generic;
using Theme;
using UnityEngine;
using UnityForms;

namespace PROTOCOL
{
internal partial class NrReceiveGame
{
    public static void GS_CHAT_LINK_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_CHAT_LINK_ACK gs_CHAT_LINK_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CHAT_LINK_ACK>();
        string name = TKString.NEWString(gs_CHAT_LINK_ACK.SenderName);
        string msg = TKString.NEWString(gs_CHAT_LINK_ACK.Msg);
        CHAT_TYPE chatType = (CHAT_TYPE)gs_CHAT_LINK_ACK.ChatType;
        if (chatType != CHAT_TYPE.GUILD_LINK)
        {
            if (chatType != CHAT_TYPE.GUILD_LINK_FULFILLED)
            {
                if (chatType == CHAT_TYPE.WHISPER_LINK)
                {
                    string chatNameStr = ChatManager.GetChatNameStr(name, true);
                    NrTSingleton<WhisperManager>.Instance.PushLink(gs_CHAT_LINK_ACK.RoomUnique, (SQUAD_LINK_TYPE)gs_CHAT_LINK_ACK.SquadLinkType, name, gs_CHAT_LINK_ACK.SenderPersonID, msg, gs_CHAT_LINK_ACK.i16SolNum, ref gs_CHAT_LINK_ACK.SoldierInfo, ref gs_CHAT_LINK_ACK.SoldierItem, ref gs_CHAT_LINK_ACK.SoldierPosition);
                    ChatDlg_UGUI chatDlg_UGUI = (ChatDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG);
                    if (chatDlg_UGUI)
                    {
                        chatDlg_UGUI.WhisperRefresh(gs_CHAT_LINK_ACK.RoomUnique);
                    }
                }
            }
            else
            {
                string chatNameStr = ChatManager.GetChatNameStr(name, true);
                NrTSingleton<ChatManager>.Instance.PushClanLinkMsg((CHAT_TYPE)gs_CHAT_LINK_ACK.ChatType, (SQUAD_LINK_TYPE)gs_CHAT_LINK_ACK.SquadLinkType, chatNameStr, gs_CHAT_LINK_ACK.SenderPersonID, msg, gs_CHAT_LINK_ACK.i16SolNum, ref gs_CHAT_LINK_ACK.SoldierInfo, ref gs_CHAT_LINK_ACK.SoldierItem, ref gs_CHAT_LINK_ACK.SoldierPosition);
                NrTSingleton<ChatManager>.Instance.RemoveClanLinkMsg(gs_CHAT_LINK_ACK.SoldierInfo[0].SolID);
                ChatDlg_UGUI chatDlg_UGUI2 = (ChatDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG);
                if (chatDlg_UGUI2)
                {
                    chatDlg_UGUI2.ClanRefresh();
                }
                if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo != null && gs_CHAT_LINK_ACK.SenderPersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
                {
                    NrTSingleton<Analytics>.Instance.SendChatAnalytics((CHAT_TYPE)gs_CHAT_LINK_ACK.ChatType, eChatRoomType.eChatRoomType_CLAN, msg.Length, gs_CHAT_LINK_ACK.i64GuildID);
                }
            }
        }
        else
        {
            string chatNameStr = ChatManager.GetChatNameStr(name, true);
            NrTSingleton<ChatManager>.Instance.PushClanLinkMsg((CHAT_TYPE)gs_CHAT_LINK_ACK.ChatType, (SQUAD_LINK_TYPE)gs_CHAT_LINK_ACK.SquadLinkType, chatNameStr, gs_CHAT_LINK_ACK.SenderPersonID, msg, gs_CHAT_LINK_ACK.i16SolNum, ref gs_CHAT_LINK_ACK.SoldierInfo, ref gs_CHAT_LINK_ACK.SoldierItem, ref gs_CHAT_LINK_ACK.SoldierPosition);
            ChatDlg_UGUI chatDlg_UGUI3 = (ChatDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG);
            if (chatDlg_UGUI3)
            {
                chatDlg_UGUI3.ClanRefresh();
            }
            if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo != null && gs_CHAT_LINK_ACK.SenderPersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
            {
                NrTSingleton<Analytics>.Instance.SendChatAnalytics((CHAT_TYPE)gs_CHAT_LINK_ACK.ChatType, eChatRoomType.eChatRoomType_CLAN, msg.Length, gs_CHAT_LINK_ACK.i64GuildID);
            }
        }
    }

    public static void GS_CHAT_DELETEROOM_NFY(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_CHAT_DELETEROOM_NFY gs_CHAT_DELETEROOM_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CHAT_DELETEROOM_NFY>();
        NrTSingleton<WhisperManager>.Instance.DelRoom(gs_CHAT_DELETEROOM_NFY.RoomUnique);
        ChatDlg_UGUI chatDlg_UGUI = (ChatDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG);
        if (chatDlg_UGUI)
        {
            chatDlg_UGUI.WhisperRefresh(-1);
        }
    }

    public static void GS_CHAT_ADDUSER_NFY(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_CHAT_ADDUSER_NFY gs_CHAT_ADDUSER_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CHAT_ADDUSER_NFY>();
        if (gs_CHAT_ADDUSER_NFY.Type != 5)
        {
            return;
        }
        for (int i = 0; i < gs_CHAT_ADDUSER_NFY.UserCount; i++)
        {
            CHAT_USERINFO packet = kDeserializePacket.GetPacket<CHAT_USERINFO>();
            string name = TKString.NEWString(packet.CharName);
            NrTSingleton<WhisperManager>.Instance.AddUser(gs_CHAT_ADDUSER_NFY.RoomUnique, packet.PersonID, name, packet.PlayerState, packet.FaceChakKind, gs_CHAT_ADDUSER_NFY.Request);
        }
        NrTSingleton<WhisperManager>.Instance.UpdateDlg(gs_CHAT_ADDUSER_NFY.RoomUnique);
        if (!NrTSingleton<WhisperManager>.Instance.MySendRequest)
        {
            WhisperRoom room = NrTSingleton<WhisperManager>.Instance.GetRoom(gs_CHAT_ADDUSER_NFY.RoomUnique);
            if (!NrTSingleton<WhisperManager>.Instance.WindowClose && room.GetUsers().Count == 2)
            {
                NrTSingleton<WhisperManager>.Instance.WindowClose = true;
            }
        }
        NrTSingleton<WhisperManager>.Instance.MySendRequest = false;
        ChatDlg_UGUI chatDlg_UGUI = (ChatDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG);
        if (chatDlg_UGUI)
        {
            chatDlg_UGUI.WhisperRefresh(gs_CHAT_ADDUSER_NFY.RoomUnique);
        }
    }

    public static void GS_CHAT_DELUSER_NFY(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_CHAT_DELUSER_NFY gs_CHAT_DELUSER_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CHAT_DELUSER_NFY>();
        NrTSingleton<WhisperManager>.Instance.DelUser(gs_CHAT_DELUSER_NFY.RoomUnique, gs_CHAT_DELUSER_NFY.PersonID);
        ChatDlg_UGUI chatDlg_UGUI = (ChatDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG);
        if (chatDlg_UGUI)
        {
            chatDlg_UGUI.WhisperRefresh(gs_CHAT_DELUSER_NFY.RoomUnique);
        }
    }

    public static void GS_CHAT_JOINROOM_NFY(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_CHAT_JOINROOM_NFY gs_CHAT_JOINROOM_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CHAT_JOINROOM_NFY>();
        NrTSingleton<ChatManager>.Instance.SetRoomUnique(gs_CHAT_JOINROOM_NFY.Type, gs_CHAT_JOINROOM_NFY.RoomUnique);
    }

    public static void GS_TALK_NUMBER_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_TALK_NUMBER_ACK gs_TALK_NUMBER_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_TALK_NUMBER_ACK>();
        if (!NrTSingleton<NkClientLogic>.Instance.IsWorldScene())
        {
            return;
        }
        NrCharBase charByCharUnique = NrTSingleton<NkCharManager>.Instance.GetCharByCharUnique(gs_TALK_NUMBER_ACK.i16CharUnique);
        if (charByCharUnique != null && gs_TALK_NUMBER_ACK.i16TextNumber > 0)
        {
            string name = TKString.NEWString(gs_TALK_NUMBER_ACK.Name);
            if (name == string.Empty)
            {
                string textFromEco_Talk = NrTSingleton<NrTextMgr>.Instance.GetTextFromEco_Talk(gs_TALK_NUMBER_ACK.i16TextNumber.ToString());
                charByCharUnique.MakeChatText(textFromEco_Talk, true);
            }
            else
            {
                string textFromEco_Talk2 = NrTSingleton<NrTextMgr>.Instance.GetTextFromEco_Talk(gs_TALK_NUMBER_ACK.i16TextNumber.ToString());
                string empty = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[]
				{
					textFromEco_Talk2,
					"targetname",
					name
				});
                charByCharUnique.MakeChatText(empty, true);
            }
        }
    }

    public static void GS_WHISPER_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_WHISPER_ACK gs_WHISPER_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_WHISPER_ACK>();
        WhisperRoom room = NrTSingleton<WhisperManager>.Instance.GetRoom(gs_WHISPER_ACK.RoomUnique);
        if (room != null)
        {
            NrTSingleton<WhisperManager>.Instance.WindowClose = false;
            NrTSingleton<WhisperManager>.Instance.ChangeRoom(gs_WHISPER_ACK.RoomUnique);
            NrTSingleton<WhisperManager>.Instance.ShowWhisperDlg();
            NrTSingleton<UnityForms.FormsManager>.Instance.ShowForm(G_ID.WHISPER_DLG);
        }
    }

    public static void GS_WHISPER_INVITE_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_WHISPER_INVITE_ACK gs_WHISPER_INVITE_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_WHISPER_INVITE_ACK>();
        MsgBoxDlg_UGUI msgBoxDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG) as MsgBoxDlg_UGUI;
        string empty = string.Empty;
        string empty2 = string.Empty;
        empty = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("47");
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty2, new object[]
		{
			empty,
			"username",
			TKString.NEWString(gs_WHISPER_INVITE_ACK.sSendInvitePersonName)
		});
        if (msgBoxDlg_UGUI != null)
        {
            msgBoxDlg_UGUI.SetMsg(new YesDelegate(NrTSingleton<WhisperManager>.Instance.WhisperApplyYesDelegate), gs_WHISPER_INVITE_ACK, new NoDelegate(NrTSingleton<WhisperManager>.Instance.WhisperApplyNoDelegate), gs_WHISPER_INVITE_ACK, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("542"), empty2, eMsgType.MB_OK_CANCEL);
        }
    }

    public static void GS_WHISPER_RESULTMSG_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_WHISPER_RESULTMSG_ACK gs_WHISPER_RESULTMSG_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_WHISPER_RESULTMSG_ACK>();
        string text = TKString.NEWString(gs_WHISPER_RESULTMSG_ACK.Name);
        string empty = string.Empty;
        if (gs_WHISPER_RESULTMSG_ACK.i16Result == 0)
        {
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[]
			{
				NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("466"),
				"username",
				text
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(empty);
        }
        else if (gs_WHISPER_RESULTMSG_ACK.i16Result == 1)
        {
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[]
			{
				NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("68"),
				"username",
				text
			});
            NrTSingleton<WhisperManager>.Instance.PushText(gs_WHISPER_RESULTMSG_ACK.i32RoomUnique, NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("94"), 0L, empty, 112, true);
            ChatDlg_UGUI chatDlg_UGUI = (ChatDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG);
            if (chatDlg_UGUI)
            {
                chatDlg_UGUI.WhisperRefresh(gs_WHISPER_RESULTMSG_ACK.i32RoomUnique);
            }
        }
        else if (gs_WHISPER_RESULTMSG_ACK.i16Result == 2)
        {
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[]
			{
				NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("69"),
				"username",
				text
			});
            NrTSingleton<WhisperManager>.Instance.PushText(gs_WHISPER_RESULTMSG_ACK.i32RoomUnique, NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("94"), 0L, empty, 112, true);
            ChatDlg_UGUI chatDlg_UGUI2 = (ChatDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG);
            if (chatDlg_UGUI2)
            {
                chatDlg_UGUI2.WhisperRefresh(gs_WHISPER_RESULTMSG_ACK.i32RoomUnique);
            }
        }
        else if (gs_WHISPER_RESULTMSG_ACK.i16Result == 3)
        {
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[]
			{
				NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("65"),
				"username",
				text
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(empty);
        }
        else if (gs_WHISPER_RESULTMSG_ACK.i16Result == 4)
        {
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[]
			{
				NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("568"),
				"targetname",
				text
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(empty);
        }
        else if (gs_WHISPER_RESULTMSG_ACK.i16Result == 5)
        {
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[]
			{
				NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("567"),
				"targetname",
				text
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(empty);
        }
        else if (gs_WHISPER_RESULTMSG_ACK.i16Result == 6)
        {
            Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("570"));
        }
    }

    public static void GS_WHISPER_STATE_CHANGE_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_WHISPER_STATE_CHANGE_ACK gs_WHISPER_STATE_CHANGE_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_WHISPER_STATE_CHANGE_ACK>();
        NrTSingleton<WhisperManager>.Instance.SetUserStateChange(gs_WHISPER_STATE_CHANGE_ACK.nPersonID, gs_WHISPER_STATE_CHANGE_ACK.nRoomUnique, gs_WHISPER_STATE_CHANGE_ACK.i8UserChatState);
        TsLog.LogWarning("ACK.nPersonID = {0}, ACK.nRoomUnique == {1}, ACK.i8UserChatState = {2}, MyPersonID={3}", new object[]
		{
			gs_WHISPER_STATE_CHANGE_ACK.nPersonID,
			gs_WHISPER_STATE_CHANGE_ACK.nRoomUnique,
			gs_WHISPER_STATE_CHANGE_ACK.i8UserChatState,
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID
		});
    }

    public static void GS_COLLECT_START_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_COLLECT_START_ACK gs_COLLECT_START_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_COLLECT_START_ACK>();
        string empty = string.Empty;
        if (gs_COLLECT_START_ACK.i8Result == 0 || gs_COLLECT_START_ACK.i8Result == 1)
        {
            NrTSingleton<UnityForms.FormsManager>.Instance.CloseForm(G_ID.COLLECT_DLG);
        }
        else if (gs_COLLECT_START_ACK.i8Result == 65)
        {
            empty = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("329");
        }
        else if (gs_COLLECT_START_ACK.i8Result == 66)
        {
            empty = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("328");
        }
        if (empty.Length > 0)
        {
            Main_UI_SystemMessage_UGUI.ADDMessage(empty, SYSTEM_MESSAGE_TYPE.DEFAULT);
        }
    }

    public static void GS_COLLECT_CANCEL_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_COLLECT_CANCEL_ACK gs_COLLECT_CANCEL_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_COLLECT_CANCEL_ACK>();
        if (gs_COLLECT_CANCEL_ACK == null)
        {
            return;
        }
        NrTSingleton<UnityForms.FormsManager>.Instance.CloseForm(G_ID.COLLECT_DLG);
        NrCharBase @char = NrTSingleton<NkCharManager>.Instance.GetChar(1);
        if (@char != null)
        {
            @char.DelCharState(512L);
        }
    }

    public static void GS_COLLECT_FINISH_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_COLLECT_FINISH_ACK gs_COLLECT_FINISH_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_COLLECT_FINISH_ACK>();
        NrCharObject nrCharObject = NrTSingleton<NkCharManager>.Instance.GetCharByCharUnique((short)gs_COLLECT_FINISH_ACK.i32CharUnique) as NrCharObject;
        if (nrCharObject == null)
        {
            return;
        }
        NrCharKindInfo charKindInfo = nrCharObject.GetCharKindInfo();
        if (charKindInfo == null)
        {
            return;
        }
        NrTSingleton<UnityForms.FormsManager>.Instance.CloseForm(G_ID.COLLECT_DLG);
        if (gs_COLLECT_FINISH_ACK.i32Result == 0)
        {
            string textFromNotify = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("320");
            string empty = string.Empty;
            string itemNameByItemUnique = NrTSingleton<ItemManager>.Instance.GetItemNameByItemUnique(gs_COLLECT_FINISH_ACK.itemunique);
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[]
			{
				textFromNotify,
				"collectname",
				charKindInfo.GetName(),
				"collectitem",
				itemNameByItemUnique,
				"itemnum",
				gs_COLLECT_FINISH_ACK.itemnum.ToString()
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(empty, SYSTEM_MESSAGE_TYPE.DEFAULT);
        }
    }

    public static void GS_GET_DAILY_REWARDS_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_GET_DAILY_REWARDS_ACK gs_GET_DAILY_REWARDS_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_GET_DAILY_REWARDS_ACK>();
        List<PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM> list = new List<PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM>();
        int i32NumRewards = gs_GET_DAILY_REWARDS_ACK.i32NumRewards;
        for (int i = 0; i < i32NumRewards; i++)
        {
            list.Add(kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM>());
        }
        Daily_Login_Reward_Dlg_UGUI.LoadDailyLogin(list, gs_GET_DAILY_REWARDS_ACK.i64StartingDay);
    }

    public static void GS_FRIEND_LIST_NFY(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_FRIEND_LIST_NFY gs_FRIEND_LIST_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_FRIEND_LIST_NFY>();
        for (int i = 0; i < (int)gs_FRIEND_LIST_NFY.byFriendInfoCount; i++)
        {
            USER_FRIEND_INFO packet = kDeserializePacket.GetPacket<USER_FRIEND_INFO>();
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.AddFriend(packet);
        }
        NmFacebookManager.instance.init();
    }

    public static void GS_FRIEND_APPLY_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_FRIEND_APPLY_ACK gs_FRIEND_APPLY_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_FRIEND_APPLY_ACK>();
        if (gs_FRIEND_APPLY_ACK.Result == 0)
        {
            string textFromNotify = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("23");
            string empty = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[]
			{
				textFromNotify,
				"Charname",
				TKString.NEWString(gs_FRIEND_APPLY_ACK.Name)
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(empty, SYSTEM_MESSAGE_TYPE.EFFECT_SOUND_ONLY);
        }
        else if (gs_FRIEND_APPLY_ACK.Result == 1)
        {
            string textFromNotify2 = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("21");
            string empty2 = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty2, new object[]
			{
				textFromNotify2,
				"Charname",
				TKString.NEWString(gs_FRIEND_APPLY_ACK.Name)
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(empty2, SYSTEM_MESSAGE_TYPE.DEFAULT);
        }
        else if (gs_FRIEND_APPLY_ACK.Result == 401)
        {
            string textFromNotify3 = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("42");
            string empty3 = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty3, new object[]
			{
				textFromNotify3,
				"Charname",
				TKString.NEWString(gs_FRIEND_APPLY_ACK.Name)
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(empty3, SYSTEM_MESSAGE_TYPE.DEFAULT_TOP);
        }
        else if (gs_FRIEND_APPLY_ACK.Result == 402)
        {
            string textFromNotify4 = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("22");
            string empty4 = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty4, new object[]
			{
				textFromNotify4,
				"Charname",
				TKString.NEWString(gs_FRIEND_APPLY_ACK.Name)
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(empty4, SYSTEM_MESSAGE_TYPE.DEFAULT);
        }
        else if (gs_FRIEND_APPLY_ACK.Result == 403)
        {
            string textFromNotify5 = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("311");
            Main_UI_SystemMessage_UGUI.ADDMessage(textFromNotify5, SYSTEM_MESSAGE_TYPE.DEFAULT);
        }
        else if (gs_FRIEND_APPLY_ACK.Result == 404)
        {
            string textFromNotify6 = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("433");
            Main_UI_SystemMessage_UGUI.ADDMessage(textFromNotify6, SYSTEM_MESSAGE_TYPE.DEFAULT);
        }
        else if (gs_FRIEND_APPLY_ACK.Result == 405)
        {
            string textFromNotify7 = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("693");
            Main_UI_SystemMessage_UGUI.ADDMessage(textFromNotify7, SYSTEM_MESSAGE_TYPE.DEFAULT);
        }
    }

    public static void GS_ADD_FRIEND_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_ADD_FRIEND_ACK gs_ADD_FRIEND_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ADD_FRIEND_ACK>();
        if (gs_ADD_FRIEND_ACK.Result == 0)
        {
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.AddFriend(gs_ADD_FRIEND_ACK.pFriend);
            string textFromNotify = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("24");
            string empty = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[]
			{
				textFromNotify,
				"Charname",
				TKString.NEWString(gs_ADD_FRIEND_ACK.pFriend.szName)
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(empty, SYSTEM_MESSAGE_TYPE.EFFECT_SOUND_ONLY_DELAY);
            FriendDlg_UGUI friendDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.FRIEND_DLG) as FriendDlg_UGUI;
            if (friendDlg_UGUI != null)
            {
                friendDlg_UGUI.RefreshItems();
            }
        }
        else if (gs_ADD_FRIEND_ACK.Result != 1)
        {
            if (gs_ADD_FRIEND_ACK.Result == 404)
            {
                string textFromNotify2 = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("433");
                Main_UI_SystemMessage_UGUI.ADDMessage(textFromNotify2, SYSTEM_MESSAGE_TYPE.DEFAULT);
            }
            else if (gs_ADD_FRIEND_ACK.Result == 405)
            {
                string textFromNotify3 = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("693");
                Main_UI_SystemMessage_UGUI.ADDMessage(textFromNotify3, SYSTEM_MESSAGE_TYPE.DEFAULT);
            }
        }
    }

    public static void GS_DEL_FRIEND_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_DEL_FRIEND_ACK gs_DEL_FRIEND_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_DEL_FRIEND_ACK>();
        if (gs_DEL_FRIEND_ACK.Result == 0)
        {
            NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
            if (charPersonInfo == null)
            {
                return;
            }
            USER_FRIEND_INFO friend = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.GetFriend(gs_DEL_FRIEND_ACK.i64FriendPersonID);
            string empty = string.Empty;
            if (friend != null)
            {
                empty = TKString.NEWString(friend.szName);
            }
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.DelFriend(gs_DEL_FRIEND_ACK.i64FriendPersonID);
            NkSoldierInfo soldierInfoFromSolID = charPersonInfo.GetSoldierInfoFromSolID(gs_DEL_FRIEND_ACK.i64HelpSolID);
            if (soldierInfoFromSolID != null)
            {
                soldierInfoFromSolID.SetFriendPersonID(0L);
            }
            string textFromNotify = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("26");
            string empty2 = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty2, new object[]
			{
				textFromNotify,
				"Charname",
				empty
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(empty2, SYSTEM_MESSAGE_TYPE.EFFECT_SOUND_ONLY_DELAY);
            if (friend != null)
            {
                NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.DelFriend(friend.nPersonID);
            }
            FriendDlg_UGUI friendDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.FRIEND_DLG) as FriendDlg_UGUI;
            if (friendDlg_UGUI != null)
            {
                friendDlg_UGUI.RefreshItems();
            }
        }
        else if (gs_DEL_FRIEND_ACK.Result == 1)
        {
            USER_FRIEND_INFO friend2 = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.GetFriend(gs_DEL_FRIEND_ACK.i64FriendPersonID);
            string empty3 = string.Empty;
            if (friend2 != null)
            {
                empty3 = TKString.NEWString(friend2.szName);
            }
            string textFromNotify2 = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("25");
            string empty4 = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty4, new object[]
			{
				textFromNotify2,
				"Charname",
				empty3
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(empty4, SYSTEM_MESSAGE_TYPE.DEFAULT);
        }
        else if (gs_DEL_FRIEND_ACK.Result == 5000)
        {
            string textFromNotify3 = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("563");
            Main_UI_SystemMessage_UGUI.ADDMessage(textFromNotify3, SYSTEM_MESSAGE_TYPE.DEFAULT_TOP);
        }
    }

    public static void GS_FRIEND_LOGIN_NFY(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_FRIEND_LOGIN_NFY gs_FRIEND_LOGIN_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_FRIEND_LOGIN_NFY>();
        NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.UpdateFriend(gs_FRIEND_LOGIN_NFY.FriendInfo);
        FriendDlg_UGUI friendDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.FRIEND_DLG) as FriendDlg_UGUI;
        if (friendDlg_UGUI != null)
        {
            friendDlg_UGUI.RefreshItems();
        }
    }

    public static void GS_FRIEND_LOGOUT_NFY(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_FRIEND_LOGOUT_NFY gs_FRIEND_LOGOUT_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_FRIEND_LOGOUT_NFY>();
        NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.UpdateFriend(gs_FRIEND_LOGOUT_NFY.FriendInfo);
        FriendDlg_UGUI friendDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.FRIEND_DLG) as FriendDlg_UGUI;
        if (friendDlg_UGUI != null)
        {
            friendDlg_UGUI.RefreshItems();
        }
    }

    public static void GS_FRIEND_UPDATE_NFY(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_FRIEND_UPDATE_NFY gs_FRIEND_UPDATE_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_FRIEND_UPDATE_NFY>();
        NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.UpdateFriend(gs_FRIEND_UPDATE_NFY.FriendInfo);
    }

    public static void GS_OTHER_FRIEND_LIST_PAGE_NFY(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_OTHER_FRIEND_LIST_PAGE_NFY gs_OTHER_FRIEND_LIST_PAGE_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_OTHER_FRIEND_LIST_PAGE_NFY>();
        int num = 0;
        int ui8FriendCount = (int)gs_OTHER_FRIEND_LIST_PAGE_NFY.ui8FriendCount;
        USER_FRIEND_INFO[] array = new USER_FRIEND_INFO[ui8FriendCount];
        for (int i = 0; i < ui8FriendCount; i++)
        {
            USER_FRIEND_INFO packet = kDeserializePacket.GetPacket<USER_FRIEND_INFO>();
            if (packet.nPersonID != NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
            {
                array[num] = packet;
                num++;
            }
        }
    }
}
}
