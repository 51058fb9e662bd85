/*
 * Turns server packets about chat links, whisper rooms, NPC talk lines, collecting, daily login
 * rewards and the friend list into client state and on-screen messages, with one static handler
 * per packet. Each handler first reads its fixed packet with GetPacket. Handlers for list packets
 * then call GetPacket again for each record, using the count taken from that fixed packet. Shared
 * state lives in singletons such as WhisperManager, ChatManager and the friend info on the
 * player's NkCharManager record. Handlers update that state before refreshing any open chat or
 * friend dialog. Result codes pick localized notify texts, which CTextParser.ReplaceParam fills in
 * and Main_UI_SystemMessage_UGUI shows.
 */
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
    /// <summary>
    /// Dispatches on the chat type: GUILD_LINK and GUILD_LINK_FULFILLED go to the clan list in
    /// ChatManager, WHISPER_LINK goes to a whisper room, and any other type is read but does
    /// nothing.
    /// </summary>
    public static void GS_CHAT_LINK_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_CHAT_LINK_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CHAT_LINK_ACK>();
        // Both strings are converted once here so every branch below uses the same decoded name
        // and message.
        string name = TKString.NEWString(ack.SenderName);
        string msg = TKString.NEWString(ack.Msg);
        CHAT_TYPE chatType = (CHAT_TYPE)ack.ChatType;
        if (chatType != CHAT_TYPE.GUILD_LINK)
        {
            if (chatType != CHAT_TYPE.GUILD_LINK_FULFILLED)
            {
                if (chatType == CHAT_TYPE.WHISPER_LINK)
                {
                    // The whisper branch hands the raw sender name to PushLink, not this formatted
                    // name.
                    string chatNameStr = ChatManager.GetChatNameStr(name, true);
                    // The soldier info, item and position arrays are passed by ref, so PushLink
                    // works on the arrays inside this ack instance.
                    NrTSingleton<WhisperManager>.Instance.PushLink(ack.RoomUnique, (SQUAD_LINK_TYPE)ack.SquadLinkType, name, ack.SenderPersonID, msg, ack.i16SolNum, ref ack.SoldierInfo, ref ack.SoldierItem, ref ack.SoldierPosition);
                    // GetForm is used rather than LoadForm, so the refresh only happens when the
                    // chat dialog already exists.
                    ChatDlg_UGUI chatDlg = (ChatDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG);
                    if (chatDlg)
                    {
                        // Only the room that got the link is refreshed, keyed by the same
                        // RoomUnique used by PushLink.
                        chatDlg.WhisperRefresh(ack.RoomUnique);
                    }
                }
            }
            else
            {
                string chatNameStr = ChatManager.GetChatNameStr(name, true);
                // The fulfilled link is pushed like a normal clan link first, and then the next
                // line removes the clan link message keyed by the first soldier's SolID; swapping
                // the two calls changes which messages remain.
                NrTSingleton<ChatManager>.Instance.PushClanLinkMsg((CHAT_TYPE)ack.ChatType, (SQUAD_LINK_TYPE)ack.SquadLinkType, chatNameStr, ack.SenderPersonID, msg, ack.i16SolNum, ref ack.SoldierInfo, ref ack.SoldierItem, ref ack.SoldierPosition);
                // Reads SoldierInfo[0], so the packet must carry at least one soldier record for
                // this chat type.
                NrTSingleton<ChatManager>.Instance.RemoveClanLinkMsg(ack.SoldierInfo[0].SolID);
                ChatDlg_UGUI chatDlg = (ChatDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG);
                if (chatDlg)
                {
                    chatDlg.ClanRefresh();
                }
                // Analytics are sent only for the player's own links; the null check covers
                // packets that arrive before the player's character info is set.
                if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo != null && ack.SenderPersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
                {
                    // The analytics length is the decoded message's character count, not a byte
                    // count.
                    NrTSingleton<Analytics>.Instance.SendChatAnalytics((CHAT_TYPE)ack.ChatType, eChatRoomType.eChatRoomType_CLAN, msg.Length, ack.i64GuildID);
                }
            }
        }
        else
        {
            // Same steps as the fulfilled case except that no clan link message is removed.
            string chatNameStr = ChatManager.GetChatNameStr(name, true);
            NrTSingleton<ChatManager>.Instance.PushClanLinkMsg((CHAT_TYPE)ack.ChatType, (SQUAD_LINK_TYPE)ack.SquadLinkType, chatNameStr, ack.SenderPersonID, msg, ack.i16SolNum, ref ack.SoldierInfo, ref ack.SoldierItem, ref ack.SoldierPosition);
            ChatDlg_UGUI chatDlg = (ChatDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG);
            if (chatDlg)
            {
                chatDlg.ClanRefresh();
            }
            if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo != null && ack.SenderPersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
            {
                NrTSingleton<Analytics>.Instance.SendChatAnalytics((CHAT_TYPE)ack.ChatType, eChatRoomType.eChatRoomType_CLAN, msg.Length, ack.i64GuildID);
            }
        }
    }

    public static void GS_CHAT_DELETEROOM_NFY(NkDeserializePacket kDeserializePacket)
    {
        // Deletes the whole whisper room locally, then refreshes the chat dialog.
        PROTOCOL.GAME.GS_CHAT_DELETEROOM_NFY nfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CHAT_DELETEROOM_NFY>();
        NrTSingleton<WhisperManager>.Instance.DelRoom(nfy.RoomUnique);
        ChatDlg_UGUI chatDlg = (ChatDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG);
        if (chatDlg)
        {
            // Refreshes with -1 instead of the deleted room's key.
            chatDlg.WhisperRefresh(-1);
        }
    }

    /// <summary>
    /// Adds the users listed in the notification to a whisper room, then decides whether to set
    /// WhisperManager.WindowClose.
    /// </summary>
    public static void GS_CHAT_ADDUSER_NFY(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_CHAT_ADDUSER_NFY nfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CHAT_ADDUSER_NFY>();
        // Packets of any other type return here before their CHAT_USERINFO records are read, so
        // nothing below runs for them.
        if (nfy.Type != 5)
        {
            return;
        }
        // UserCount CHAT_USERINFO records follow the fixed packet, and each GetPacket call reads
        // the next one in order.
        for (int i = 0; i < nfy.UserCount; i++)
        {
            CHAT_USERINFO packet = kDeserializePacket.GetPacket<CHAT_USERINFO>();
            string name = TKString.NEWString(packet.CharName);
            // Every added user gets the notification's Request value, not a value of their own.
            NrTSingleton<WhisperManager>.Instance.AddUser(nfy.RoomUnique, packet.PersonID, name, packet.PlayerState, packet.FaceChakKind, nfy.Request);
        }
        NrTSingleton<WhisperManager>.Instance.UpdateDlg(nfy.RoomUnique);
        // MySendRequest is true when the player sent the request, and in that case the WindowClose
        // check is skipped.
        if (!NrTSingleton<WhisperManager>.Instance.MySendRequest)
        {
            WhisperRoom room = NrTSingleton<WhisperManager>.Instance.GetRoom(nfy.RoomUnique);
            // WindowClose is only switched from false to true, and only when the room now has
            // exactly two users; with three users after this packet it stays false.
            if (!NrTSingleton<WhisperManager>.Instance.WindowClose && room.GetUsers().Count == 2)
            {
                NrTSingleton<WhisperManager>.Instance.WindowClose = true;
            }
        }
        // Reset after every processed notification, so a true MySendRequest affects only the next
        // type-5 add-user packet.
        NrTSingleton<WhisperManager>.Instance.MySendRequest = false;
        ChatDlg_UGUI chatDlg = (ChatDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG);
        if (chatDlg)
        {
            chatDlg.WhisperRefresh(nfy.RoomUnique);
        }
    }

    public static void GS_CHAT_DELUSER_NFY(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_CHAT_DELUSER_NFY nfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CHAT_DELUSER_NFY>();
        // Removes one person from one room; the refresh below targets that same room.
        NrTSingleton<WhisperManager>.Instance.DelUser(nfy.RoomUnique, nfy.PersonID);
        ChatDlg_UGUI chatDlg = (ChatDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG);
        if (chatDlg)
        {
            chatDlg.WhisperRefresh(nfy.RoomUnique);
        }
    }

    public static void GS_CHAT_JOINROOM_NFY(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_CHAT_JOINROOM_NFY nfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CHAT_JOINROOM_NFY>();
        // Stores the room key under the packet's Type, so later room lookups by type use this key.
        NrTSingleton<ChatManager>.Instance.SetRoomUnique(nfy.Type, nfy.RoomUnique);
    }

    /// <summary>
    /// Shows a numbered talk line above a character in the world scene, filling in a target name
    /// when the packet has one.
    /// </summary>
    public static void GS_TALK_NUMBER_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_TALK_NUMBER_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_TALK_NUMBER_ACK>();
        // Outside the world scene the packet is dropped without looking up the character.
        if (!NrTSingleton<NkClientLogic>.Instance.IsWorldScene())
        {
            return;
        }
        NrCharBase speaker = NrTSingleton<NkCharManager>.Instance.GetCharByCharUnique(ack.i16CharUnique);
        // Text number 0 or less, or an unknown character unique, shows nothing.
        if (speaker != null && ack.i16TextNumber > 0)
        {
            string name = TKString.NEWString(ack.Name);
            if (name == string.Empty)
            {
                // The talk text is looked up by the number's decimal string, so text number 12
                // uses key "12".
                string talkText = NrTSingleton<NrTextMgr>.Instance.GetTextFromEco_Talk(ack.i16TextNumber.ToString());
                speaker.MakeChatText(talkText, true);
            }
            else
            {
                string talkText = NrTSingleton<NrTextMgr>.Instance.GetTextFromEco_Talk(ack.i16TextNumber.ToString());
                string chatText = string.Empty;
                // ReplaceParam takes the source text first, then placeholder-name and value pairs,
                // and writes the filled text into chatText.
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref chatText, new object[]
				{
					talkText,
					"targetname",
					name
				});
                speaker.MakeChatText(chatText, true);
            }
        }
    }

    public static void GS_WHISPER_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_WHISPER_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_WHISPER_ACK>();
        // Only an existing local room is opened; a key with no room ignores the packet.
        WhisperRoom room = NrTSingleton<WhisperManager>.Instance.GetRoom(ack.RoomUnique);
        if (room != null)
        {
            // Clearing WindowClose before the room switch lets the whisper window be shown again
            // even if an add-user notification had set it.
            NrTSingleton<WhisperManager>.Instance.WindowClose = false;
            NrTSingleton<WhisperManager>.Instance.ChangeRoom(ack.RoomUnique);
            NrTSingleton<WhisperManager>.Instance.ShowWhisperDlg();
            // The whisper dialog is also shown through the UnityForms.FormsManager, which is
            // separate from the FormsManager_UGUI used for the chat dialog.
            NrTSingleton<UnityForms.FormsManager>.Instance.ShowForm(G_ID.WHISPER_DLG);
        }
    }

    public static void GS_WHISPER_INVITE_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_WHISPER_INVITE_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_WHISPER_INVITE_ACK>();
        // LoadForm is used here, so the message box is created if it is not open yet.
        MsgBoxDlg_UGUI msgBox = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG) as MsgBoxDlg_UGUI;
        string format = string.Empty;
        string message = string.Empty;
        format = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("47");
        // The prompt text is filled with the inviter's name before the null check, so it is built
        // even when no box is returned.
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
		{
			format,
			"username",
			TKString.NEWString(ack.sSendInvitePersonName)
		});
        if (msgBox != null)
        {
            // The same ack object is passed as the argument for both the yes and no callbacks, so
            // WhisperManager gets the invite data whichever button is pressed.
            msgBox.SetMsg(new YesDelegate(NrTSingleton<WhisperManager>.Instance.WhisperApplyYesDelegate), ack, new NoDelegate(NrTSingleton<WhisperManager>.Instance.WhisperApplyNoDelegate), ack, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("542"), message, eMsgType.MB_OK_CANCEL);
        }
    }

    /// <summary>
    /// Maps the whisper result code to feedback: codes 0, 3, 4 and 5 show a system message with the
    /// name, codes 1 and 2 add a line inside the whisper room, code 6 shows a fixed text, and other
    /// codes show nothing.
    /// </summary>
    public static void GS_WHISPER_RESULTMSG_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_WHISPER_RESULTMSG_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_WHISPER_RESULTMSG_ACK>();
        string name = TKString.NEWString(ack.Name);
        string message = string.Empty;
        if (ack.i16Result == 0)
        {
            // Texts 466, 68, 69 and 65 use the "username" placeholder, while texts 568 and 567 use
            // "targetname"; the key must match the placeholder in that text or the name is not
            // inserted.
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
			{
				NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("466"),
				"username",
				name
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(message);
        }
        else if (ack.i16Result == 1)
        {
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
			{
				NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("68"),
				"username",
				name
			});
            // The line is pushed as a room message with sender id 0 and value 112, under the
            // sender label from message box text 94, so it appears in the conversation rather than
            // as a system message.
            NrTSingleton<WhisperManager>.Instance.PushText(ack.i32RoomUnique, NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("94"), 0L, message, 112, true);
            ChatDlg_UGUI chatDlg = (ChatDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG);
            // The room refresh follows PushText so the dialog shows the new line.
            if (chatDlg)
            {
                chatDlg.WhisperRefresh(ack.i32RoomUnique);
            }
        }
        else if (ack.i16Result == 2)
        {
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
			{
				NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("69"),
				"username",
				name
			});
            // Same handling as result 1 with a different notify text.
            NrTSingleton<WhisperManager>.Instance.PushText(ack.i32RoomUnique, NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("94"), 0L, message, 112, true);
            ChatDlg_UGUI chatDlg = (ChatDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHAT_DLG);
            if (chatDlg)
            {
                chatDlg.WhisperRefresh(ack.i32RoomUnique);
            }
        }
        else if (ack.i16Result == 3)
        {
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
			{
				NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("65"),
				"username",
				name
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(message);
        }
        else if (ack.i16Result == 4)
        {
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
			{
				NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("568"),
				"targetname",
				name
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(message);
        }
        else if (ack.i16Result == 5)
        {
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
			{
				NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("567"),
				"targetname",
				name
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(message);
        }
        else if (ack.i16Result == 6)
        {
            // This result has no name to insert, so the notify text is shown unchanged.
            Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("570"));
        }
    }

    public static void GS_WHISPER_STATE_CHANGE_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_WHISPER_STATE_CHANGE_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_WHISPER_STATE_CHANGE_ACK>();
        // Applies the new chat state of one person in one room to WhisperManager.
        NrTSingleton<WhisperManager>.Instance.SetUserStateChange(ack.nPersonID, ack.nRoomUnique, ack.i8UserChatState);
        // Logs the change together with the player's own person id.
        TsLog.LogWarning("ACK.nPersonID = {0}, ACK.nRoomUnique == {1}, ACK.i8UserChatState = {2}, MyPersonID={3}", new object[]
		{
			ack.nPersonID,
			ack.nRoomUnique,
			ack.i8UserChatState,
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID
		});
    }

    public static void GS_COLLECT_START_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_COLLECT_START_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_COLLECT_START_ACK>();
        string message = string.Empty;
        // Results 0 and 1 close the collect dialog and leave the message empty, so nothing is
        // shown.
        if (ack.i8Result == 0 || ack.i8Result == 1)
        {
            NrTSingleton<UnityForms.FormsManager>.Instance.CloseForm(G_ID.COLLECT_DLG);
        }
        else if (ack.i8Result == 65)
        {
            message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("329");
        }
        else if (ack.i8Result == 66)
        {
            message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("328");
        }
        // Only results 65 and 66 set a message; any other code falls through with an empty string
        // and shows nothing.
        if (message.Length > 0)
        {
            Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.DEFAULT);
        }
    }

    public static void GS_COLLECT_CANCEL_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_COLLECT_CANCEL_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_COLLECT_CANCEL_ACK>();
        // Returns without closing the dialog or touching the character when no packet is read.
        if (ack == null)
        {
            return;
        }
        NrTSingleton<UnityForms.FormsManager>.Instance.CloseForm(G_ID.COLLECT_DLG);
        // Closing the dialog alone is not enough; the state flag 512 is also removed from the
        // character at key 1.
        NrCharBase @char = NrTSingleton<NkCharManager>.Instance.GetChar(1);
        if (@char != null)
        {
            @char.DelCharState(512L);
        }
    }

    public static void GS_COLLECT_FINISH_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_COLLECT_FINISH_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_COLLECT_FINISH_ACK>();
        // The int character unique is narrowed to short for the lookup, so values outside -32768
        // to 32767 wrap to another key.
        NrCharObject collectObject = NrTSingleton<NkCharManager>.Instance.GetCharByCharUnique((short)ack.i32CharUnique) as NrCharObject;
        // If the object or its kind info is missing, the method returns before closing the collect
        // dialog, which then stays open.
        if (collectObject == null)
        {
            return;
        }
        NrCharKindInfo charKindInfo = collectObject.GetCharKindInfo();
        if (charKindInfo == null)
        {
            return;
        }
        NrTSingleton<UnityForms.FormsManager>.Instance.CloseForm(G_ID.COLLECT_DLG);
        // The dialog is closed whatever the result, but only result 0 reports the collected item.
        if (ack.i32Result == 0)
        {
            string format = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("320");
            string message = string.Empty;
            string itemName = NrTSingleton<ItemManager>.Instance.GetItemNameByItemUnique(ack.itemunique);
            // Fills three placeholders in notify text 320: the collect object's kind name, the
            // item name from its item unique, and the item count as a decimal string.
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
			{
				format,
				"collectname",
				charKindInfo.GetName(),
				"collectitem",
				itemName,
				"itemnum",
				ack.itemnum.ToString()
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.DEFAULT);
        }
    }

    public static void GS_GET_DAILY_REWARDS_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_GET_DAILY_REWARDS_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_GET_DAILY_REWARDS_ACK>();
        List<PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM> rewards = new List<PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM>();
        // Reads i32NumRewards reward records that follow the fixed packet, in order; with zero an
        // empty list is still passed to the dialog.
        int i32NumRewards = ack.i32NumRewards;
        for (int i = 0; i < i32NumRewards; i++)
        {
            rewards.Add(kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM>());
        }
        // The dialog gets the rewards along with the packet's starting day value.
        Daily_Login_Reward_Dlg_UGUI.LoadDailyLogin(rewards, ack.i64StartingDay);
    }

    public static void GS_FRIEND_LIST_NFY(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_FRIEND_LIST_NFY nfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_FRIEND_LIST_NFY>();
        // The count is a byte, so one notification carries at most 255 friend records, and each
        // one is added to the friend info.
        for (int i = 0; i < (int)nfy.byFriendInfoCount; i++)
        {
            USER_FRIEND_INFO packet = kDeserializePacket.GetPacket<USER_FRIEND_INFO>();
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.AddFriend(packet);
        }
        // The Facebook manager is initialized only after every friend record in this packet has
        // been added.
        NmFacebookManager.instance.init();
    }

    /// <summary>
    /// Maps the friend request result to a notify text and a display type; codes not listed here
    /// show nothing.
    /// </summary>
    public static void GS_FRIEND_APPLY_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_FRIEND_APPLY_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_FRIEND_APPLY_ACK>();
        if (ack.Result == 0)
        {
            string format = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("23");
            string message = string.Empty;
            // Each named result fills the "Charname" placeholder with the name from the ack.
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
			{
				format,
				"Charname",
				TKString.NEWString(ack.Name)
			});
            // Result 0 uses EFFECT_SOUND_ONLY, and result 401 uses DEFAULT_TOP, while the other
            // results use DEFAULT.
            Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.EFFECT_SOUND_ONLY);
        }
        else if (ack.Result == 1)
        {
            string format = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("21");
            string message = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
			{
				format,
				"Charname",
				TKString.NEWString(ack.Name)
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.DEFAULT);
        }
        else if (ack.Result == 401)
        {
            string format = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("42");
            string message = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
			{
				format,
				"Charname",
				TKString.NEWString(ack.Name)
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.DEFAULT_TOP);
        }
        else if (ack.Result == 402)
        {
            string format = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("22");
            string message = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
			{
				format,
				"Charname",
				TKString.NEWString(ack.Name)
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.DEFAULT);
        }
        else if (ack.Result == 403)
        {
            // Results 403, 404 and 405 show fixed texts without a name.
            string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("311");
            Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.DEFAULT);
        }
        else if (ack.Result == 404)
        {
            string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("433");
            Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.DEFAULT);
        }
        else if (ack.Result == 405)
        {
            string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("693");
            Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.DEFAULT);
        }
    }

    public static void GS_ADD_FRIEND_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_ADD_FRIEND_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ADD_FRIEND_ACK>();
        // Only result 0 changes the friend list; result 1 is silent, and among the other codes
        // only 404 and 405 show a message.
        if (ack.Result == 0)
        {
            // The friend record comes inside the ack, so no extra records are read from the
            // packet.
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.AddFriend(ack.pFriend);
            string format = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("24");
            string message = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
			{
				format,
				"Charname",
				TKString.NEWString(ack.pFriend.szName)
			});
            // Uses the delayed sound-only message type, unlike the plain sound-only type of the
            // friend request ack.
            Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.EFFECT_SOUND_ONLY_DELAY);
            FriendDlg_UGUI friendDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.FRIEND_DLG) as FriendDlg_UGUI;
            if (friendDlg != null)
            {
                // The friend dialog is refreshed only if it is already open.
                friendDlg.RefreshItems();
            }
        }
        else if (ack.Result != 1)
        {
            // These two codes reuse the same notify texts as results 404 and 405 of the friend
            // request ack.
            if (ack.Result == 404)
            {
                string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("433");
                Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.DEFAULT);
            }
            else if (ack.Result == 405)
            {
                string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("693");
                Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.DEFAULT);
            }
        }
    }

    public static void GS_DEL_FRIEND_ACK(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_DEL_FRIEND_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_DEL_FRIEND_ACK>();
        // Result 0 removes the friend locally and clears the helper soldier's friend link; result
        // 1 only reports, and result 5000 shows a top message.
        if (ack.Result == 0)
        {
            // Without the person info at key 1 the method returns before any deletion, so the
            // friend stays in the list.
            NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
            if (charPersonInfo == null)
            {
                return;
            }
            // The name is read before DelFriend so the message can still show it; an unknown id
            // leaves it empty.
            USER_FRIEND_INFO friend = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.GetFriend(ack.i64FriendPersonID);
            string friendName = string.Empty;
            if (friend != null)
            {
                friendName = TKString.NEWString(friend.szName);
            }
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.DelFriend(ack.i64FriendPersonID);
            // The helper soldier is found by the ack's help soldier id, and its friend person id
            // is set to 0.
            NkSoldierInfo helpSoldier = charPersonInfo.GetSoldierInfoFromSolID(ack.i64HelpSolID);
            if (helpSoldier != null)
            {
                helpSoldier.SetFriendPersonID(0L);
            }
            string format = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("26");
            string message = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
			{
				format,
				"Charname",
				friendName
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.EFFECT_SOUND_ONLY_DELAY);
            if (friend != null)
            {
                // A second DelFriend call is made with the person id stored in the found friend
                // record.
                NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.DelFriend(friend.nPersonID);
            }
            FriendDlg_UGUI friendDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.FRIEND_DLG) as FriendDlg_UGUI;
            if (friendDlg != null)
            {
                friendDlg.RefreshItems();
            }
        }
        else if (ack.Result == 1)
        {
            // This result does not change the friend list; the lookup only supplies the name for
            // the message.
            USER_FRIEND_INFO friend = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.GetFriend(ack.i64FriendPersonID);
            string friendName = string.Empty;
            if (friend != null)
            {
                friendName = TKString.NEWString(friend.szName);
            }
            string format = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("25");
            string message = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
			{
				format,
				"Charname",
				friendName
			});
            Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.DEFAULT);
        }
        else if (ack.Result == 5000)
        {
            string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("563");
            Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.DEFAULT_TOP);
        }
    }

    public static void GS_FRIEND_LOGIN_NFY(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_FRIEND_LOGIN_NFY nfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_FRIEND_LOGIN_NFY>();
        // Login and logout notifications both pass the full friend record to UpdateFriend and
        // refresh an open friend dialog.
        NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.UpdateFriend(nfy.FriendInfo);
        FriendDlg_UGUI friendDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.FRIEND_DLG) as FriendDlg_UGUI;
        if (friendDlg != null)
        {
            friendDlg.RefreshItems();
        }
    }

    public static void GS_FRIEND_LOGOUT_NFY(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_FRIEND_LOGOUT_NFY nfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_FRIEND_LOGOUT_NFY>();
        NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.UpdateFriend(nfy.FriendInfo);
        FriendDlg_UGUI friendDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.FRIEND_DLG) as FriendDlg_UGUI;
        if (friendDlg != null)
        {
            friendDlg.RefreshItems();
        }
    }

    public static void GS_FRIEND_UPDATE_NFY(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_FRIEND_UPDATE_NFY nfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_FRIEND_UPDATE_NFY>();
        // Unlike login and logout, this update does not refresh the friend dialog.
        NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.UpdateFriend(nfy.FriendInfo);
    }

    /// <summary>
    /// Reads a page of another player's friend records and keeps those whose person id differs from
    /// the player's own.
    /// </summary>
    public static void GS_OTHER_FRIEND_LIST_PAGE_NFY(NkDeserializePacket kDeserializePacket)
    {
        PROTOCOL.GAME.GS_OTHER_FRIEND_LIST_PAGE_NFY nfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_OTHER_FRIEND_LIST_PAGE_NFY>();
        int count = 0;
        int ui8FriendCount = (int)nfy.ui8FriendCount;
        // The array is sized for every record, but it is filled in order only with the records
        // that are kept.
        USER_FRIEND_INFO[] friends = new USER_FRIEND_INFO[ui8FriendCount];
        // Every record is read even when it is skipped. For example, with three records where the
        // middle one is the player, slots 0 and 1 are filled, count ends at 2, and slot 2 stays
        // null.
        for (int i = 0; i < ui8FriendCount; i++)
        {
            USER_FRIEND_INFO packet = kDeserializePacket.GetPacket<USER_FRIEND_INFO>();
            if (packet.nPersonID != NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
            {
                friends[count] = packet;
                count++;
            }
        }
    }
}
}
