/*
 * Handles server packets for guild emblems, guild presence and chat, generic notifications, the
 * mailbox, friend pushes and push-notification settings. Each handler is a static method that
 * pulls a typed packet from NkDeserializePacket and then updates a manager singleton or a UGUI
 * form. Several handlers read a header packet first and then call GetPacket once per declared
 * sub-record, so the reader is consumed strictly in that order. The emblem flow chains requests: a
 * successful set ack sends a get request, and the matching get ack stores the keys and opens the
 * emblem dialog. Most handlers only touch forms that GetForm reports as open, while a few create
 * forms with LoadForm.
 */
using UnityEngine;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using GAME;
using System;
using System.Collections.Generic;

namespace PROTOCOL
{
	partial class NrReceiveGame
	{

		/// <summary>
		/// Applies unlocked emblem keys from the server, but only when the ack's guild id equals
		/// the current guild id. Otherwise the keys are dropped and no dialog opens.
		/// </summary>
		public static void GS_NEWGUILD_EMBLEM_UNLOCKS_GET_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_NEWGUILD_EMBLEM_UNLOCKS_GET_ACK kPacket = kDeserializePacket.GetPacket<GS_NEWGUILD_EMBLEM_UNLOCKS_GET_ACK>();
			if (kPacket.i64GuildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID())
			{
				// The keys are stored before the emblem dialog is loaded, so the frame, background
				// and decal keys are already in NewGuildManager when LoadForm runs.
				NrTSingleton<NewGuildManager>.Instance.SetEmblemUnlocksKeys(
					kPacket.i64FrameKey,
					kPacket.i64BackgroundKey,
					kPacket.i64DecalKey);
				NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CLAN_EMBLEM_DLG);
			}
		}

		/// <summary>
		/// On result 0 this sends two requests: a fresh unlock query and a gift mail. A nonzero
		/// result does nothing and shows no message.
		/// </summary>
		public static void GS_NEWGUILD_EMBLEM_UNLOCKS_SET_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_NEWGUILD_EMBLEM_UNLOCKS_SET_ACK kPacket = kDeserializePacket.GetPacket<GS_NEWGUILD_EMBLEM_UNLOCKS_SET_ACK>();
			if (kPacket.i32Result == 0) // Success.
			{
				// Refresh data.
				GS_NEWGUILD_EMBLEM_UNLOCKS_GET_REQ kReq = new GS_NEWGUILD_EMBLEM_UNLOCKS_GET_REQ();
				// The query uses the current guild id, and its answer goes through the get ack
				// above, which checks that id again.
				kReq.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
				SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_NEWGUILD_EMBLEM_UNLOCKS_GET_REQ, kReq);

				// send gift to my mailbox.
				GS_MAILBOX_SEND_REQ kReqMail = new GS_MAILBOX_SEND_REQ();
				// The recipient name is left empty and the unlocked index travels as the comment
				// text, so index 3 is sent as "3". The eMAIL_GUILDEMBLEM_GIFT type marks the mail.
				TKString.StringChar( "", ref kReqMail.szRecvCharName );
				TKString.StringChar( kPacket.i32Index.ToString(), ref kReqMail.szComment );
				kReqMail.nRecvType = (short)eMAIL_TYPE.eMAIL_GUILDEMBLEM_GIFT;
				// The mail carries no push, money or fee, and no attached item: the position type
				// is none and the item slot is -1.
				kReqMail.i8Push = 0;
				kReqMail.nMoney = 0;
				kReqMail.nFee = 0;
				kReqMail.nPosType = (int)eITEM_POS.ePOS_NONE;
				kReqMail.sPosItem = (short)-1;
				SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_MAILBOX_SEND_REQ, kReqMail);
			}
		}

		/// <summary>
		/// Updates one guild member's online flag. Person ids of zero or below are ignored.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_CONNECT_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_NEWGUILD_MEMBER_CONNECT_NFY kPacket = kDeserializePacket.GetPacket<GS_NEWGUILD_MEMBER_CONNECT_NFY>();
			if (kPacket.i64PersonID > 0)
			{
				NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(kPacket.i64PersonID).SetConnected(kPacket.bConnect);
			}
		}

		/// <summary>
		/// Reads i32NumMessages chat records that follow the header, keeps the non-null ones,
		/// orders them by timestamp and pushes each one into the clan chat.
		/// </summary>
		public static void GS_NEWGUILD_CHAT_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_NEWGUILD_CHAT_NFY kPacket = kDeserializePacket.GetPacket<GS_NEWGUILD_CHAT_NFY>();
			List<NewGuildChatInfo> cChatList = new List<NewGuildChatInfo>();

			// GetPacket is called once for every declared message, so a null record is skipped
			// without shortening the read.
			for(int i=0; i<kPacket.i32NumMessages;i++)
			{
				NewGuildChatInfo NewChatInfo = kDeserializePacket.GetPacket<NewGuildChatInfo>();
				if(NewChatInfo!= null)
				{
					cChatList.Add(NewChatInfo);
				}
			}

			// List.Sort is not stable, so two messages with the same timestamp may come out in
			// either order.
			cChatList.Sort(CompareByTimestamp);			

			for( int i = 0; i < cChatList.Count; i++ )			
			{
				NewGuildChatInfo colChatInfo = cChatList[i];
				
				// These four chat types are plain text and go through PushClanMsg. Any other type
				// is treated as a link message with a soldier attached.
				if(colChatInfo.ChatType == (int)CHAT_TYPE.PUBLIC ||
					colChatInfo.ChatType == (int)CHAT_TYPE.SQUAD ||
					colChatInfo.ChatType == (int)CHAT_TYPE.ITEM ||
					colChatInfo.ChatType == (int)CHAT_TYPE.NEED_ITEM)
				{
					//.. 메세지
					string str = TKString.NEWString( colChatInfo.Msg);
					string szNote = TKString.NEWString((colChatInfo.SenderName));
					// The sender name is formatted by GetChatNameStr with its flag set to true, in
					// both branches.
					string szName = ChatManager.GetChatNameStr(szNote, true);
					NrTSingleton<ChatManager>.Instance.PushClanMsg( (CHAT_TYPE)colChatInfo.ChatType, szName, colChatInfo.SenderPersonID, str );
				}
				else
				{
					string szNote = TKString.NEWString((colChatInfo.SenderName));          
					string szMessage = TKString.NEWString( colChatInfo.Msg);
					string szName = ChatManager.GetChatNameStr(szNote, true);
					// A link message carries exactly one soldier from the record. The item and
					// money arrays hold one default entry each, and a count of 1 is passed.
					SOLDIER_INFO[] Soldier = new SOLDIER_INFO[1] { colChatInfo.solInfo};
					ITEM[] Item = new ITEM[1];
					long[] Money = new long[1];
					NrTSingleton<ChatManager>.Instance.PushClanLinkMsg((CHAT_TYPE)colChatInfo.ChatType , (SQUAD_LINK_TYPE)colChatInfo.SquadLinkType, szName, colChatInfo.SenderPersonID, szMessage, 1, ref Soldier, ref Item, ref Money);
				}

			}
		}

		/// <summary>
		/// Orders messages by ascending timestamp. For timestamps 100 and 200, CompareTo returns a
		/// negative value, so a comes first.
		/// </summary>
		static int CompareByTimestamp(NewGuildChatInfo a, NewGuildChatInfo b)
		{
			long val1 = a.timestamp; 
			long val2 = b.timestamp;
			return val1.CompareTo(val2);
		}

		/// <summary>
		/// Refreshes dialogs that show the given player. The enemy and own profile dialogs refresh
		/// only when their PlayerID matches, while an open territory view is handed the id whatever
		/// player it shows.
		/// </summary>
		static void RefreshPlayerProfiles(long playerId)
		{
			ProfileEnemyDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PROFILE_ENEMY_DLG) as ProfileEnemyDlg_UGUI;
			if (null != dlg && dlg.PlayerID == playerId)
			{
				dlg.SendRequests();
			}
			
			ProfileYoursDlg_UGUI dlg2 = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PROFILE_YOURS_DLG) as ProfileYoursDlg_UGUI;
			if (null != dlg2 && dlg2.PlayerID == playerId)
			{
				dlg2.Setup();
			}
			
			TerritoryViewDlg_UGUI dlg3 = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			if (null != dlg3)
			{
				dlg3.RefreshPlayerInfo(playerId);
			}
		}

		/// <summary>
		/// Dispatches on nNotifyCode, and nPara carries integers whose meaning depends on the case.
		/// The none code, the three game-guard codes and unknown codes fall into empty blocks and
		/// are ignored.
		/// </summary>
		static public void GS_NOTIFY_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_NOTIFY_NFY kPacket = kDeserializePacket.GetPacket<GS_NOTIFY_NFY>();

			switch ((eNOTIFY_CODE)kPacket.nNotifyCode)
			{
				case eNOTIFY_CODE.eNOTIFY_CODE_NONE:
					{
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_TERRITORY_BATTLE_START_BEFORE_10MINUTES:
					{
						// Positions arrive as integers scaled by 100, so 12345 becomes 123.45.
						// They are only logged.
						float posX = kPacket.nPara[0] / 100f;
						float posZ = kPacket.nPara[1] / 100f;
						Debug.Log("Recv Battle Open Fail : CharPos(" + posX + ", " + posZ + ")");
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_TERRITORY_BATTLE_START_BEFORE_20MINUTES:
					{
						float posX = kPacket.nPara[0] / 100f;
						float posZ = kPacket.nPara[1] / 100f;
						Debug.Log("Recv Battle Open Fail : TargetPos(" + posX + ", " + posZ + ")");
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_CAMPAIGN_CHANGE_START:
					{
						// nPara[0] is turned into a notify text key and nPara[1] into a char-info
						// text key. The system message is shown only when the looked-up text is
						// non-empty.
						string kMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify(kPacket.nPara[0].ToString());
						if (kMessage != string.Empty)
						{
							Main_UI_SystemMessage_UGUI.ADDMessage(kMessage, SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
						}

						NrCharBase pMyChar = NrTSingleton<NkCharManager>.Instance.GetChar(1);
						if (pMyChar != null)
						{
							pMyChar.MakeChatText(NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(kPacket.nPara[1].ToString()));
						}
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_ENEMY_PIT_POS_DISAPPEAR:
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("531"), SYSTEM_MESSAGE_TYPE.GUI_DLG2_OUTLINE);
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_MS_PVP_INFO_LOAD:
					{
						NrMyCharInfo pcMyCharinfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
						if (pcMyCharinfo != null)
						{
							pcMyCharinfo.InitCharDetail();
						}
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_SET_EXIT_RESERVATION:
					{
						string kMessage = "";

						// nPara[0] of 0 clears the exit reservation and 1 sets it. Each change
						// applies only when a Battle.BATTLE instance exists, and any other value
						// changes nothing.
						if (kPacket.nPara[0] == 0)		// Disable.
						{
							Debug.Log("Remove Exit Reservation");
							if (Battle.BATTLE != null)
							{
								Battle.BATTLE.ExitReservation = false;
								kMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("480");
							}
						}
						else if (kPacket.nPara[0] == 1)	// Active.
						{
							Debug.Log("Set Exit Reservation");
							if (Battle.BATTLE != null)
							{
								Battle.BATTLE.ExitReservation = true;
								kMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("479");
							}
						}

						Main_UI_SystemMessage_UGUI.ADDMessage(kMessage, SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_STOP_SELL_OTHER_THAN_SILVER:
					{
						string strMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("417");
						Main_UI_SystemMessage_UGUI.ADDMessage(strMessage, SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
						NrTSingleton<ChatManager>.Instance.PushSystemMsg(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1230"), strMessage);
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_REMOVE_POSSIBILITY_OF_INVASION:
					{
						// nPara[0] is a battle position. The loop scans the first DEFAULT soldier
						// slots of the player's own soldiers for the one standing at that
						// position.
						int nPosType = kPacket.nPara[0];

						string strSolName = string.Empty;

						NrPersonInfoUser personInfoUser = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo((int)EPERSONINFO_TYPE.SELF);
						if (null == personInfoUser)
						{
							// Without the player's own person info, the handler returns and shows
							// nothing.
							return;
						}

						NkSoldierInfo pkSoldierInfo = null;
						for (int i = 0; i < (int)eBATTLE_POSITION_NUM.DEFAULT; i++)
						{
							pkSoldierInfo = personInfoUser.GetSoldierInfo(i);
							if (pkSoldierInfo == null || !pkSoldierInfo.IsValid())
								continue;

							// The first valid soldier at the matching position supplies the name.
							// If none matches, the "sol" parameter is filled with an empty string.
							if (pkSoldierInfo.GetBattlePos() == nPosType)
							{
								strSolName = pkSoldierInfo.GetName();
								break;
							}
						}

						string strMessage = string.Empty;
						// ReplaceParam writes the filled template into strMessage, and an empty
						// result suppresses the message.
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMessage, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("115"), "sol", strSolName);

						if (strMessage != string.Empty)
						{
							Main_UI_SystemMessage_UGUI.ADDMessage(strMessage, SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
						}
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_CHAR_UPDATE_PVP_EVENT_POSSIBLE_EXIST:
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("447"), SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_CHAR_UPDATE_PVP_EVENT_NOT_EXIST:
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("217"), SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_CHAR_UPDATE_PVP_INFO_UPDATED:
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("94"), SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_CHAR_UPDATE_PVP_INFO_NOT_UPDATED:
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("316"), SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_MATCHING_ATTACK_WIN:
					{
						string strMatchResult = string.Empty;
						if (0 < kPacket.nPara[1])
						{
							strMatchResult = string.Format("{0} {1}", kPacket.nPara[0].ToString(), "Success");
						}
						else
						{
							strMatchResult = string.Format("{0} {1}", kPacket.nPara[0].ToString(), "Fail");
						}
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_TOO_MANY_MEMBERS:
					{
						// nPara[0] is read as a guild result code. Only SERVER_REJECT_JOIN_APPROVE
						// produces a message, and other results are silent.
						NewGuildDefine.eNEWGUILD_RESULT eResult = (NewGuildDefine.eNEWGUILD_RESULT)kPacket.nPara[0];

						switch (eResult)
						{
							case NewGuildDefine.eNEWGUILD_RESULT.SERVER_REJECT_JOIN_APPROVE:
								{
									Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("270"), SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
								}
								break;
						}
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_RECEIVE_CHATTING_BAN:
					{
						// Stores nPara[0] as the chat block value on the account info, without
						// showing anything.
						NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_nChatBlockDate = kPacket.nPara[0];
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_GUILD_COLLECTION_START:
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("434"), SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_GUILD_BEGINNER_TIME:
					{
						string strMessage = string.Empty;
						// The "count" parameter is the newbie limit in hours, truncated to an
						// integer, so 23.9 hours shows as 23.
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMessage, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("425"), "count", (int)(NrTSingleton<NewGuildManager>.Instance.GetNewbieLimitTimeHour()));
						Main_UI_SystemMessage_UGUI.ADDMessage(strMessage, SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_BATTLE_NOT_READY:
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("510"), SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_BATTLE_NOT_ENOUGH_ITEM:
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("513"), SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_STOP_MOVE_TO_OTHER_SERVER_BY_WARFARE:
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("193"), SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;

				case eNOTIFY_CODE.eNOTIFY_CODE_NPC_ROYAL_POINT_CHANGED:
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("535"), SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;
				case eNOTIFY_CODE.eNOTIFY_CODE_BUY_SHOP_ITEM:
					{
						// nPara[0] is an item unique that is resolved to a display name, and
						// nPara[1] is the purchased count. Both fill the template.
						int nItemUniqueID = kPacket.nPara[0];
						int nCount = kPacket.nPara[1];
						string strMessage = string.Empty;

						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMessage, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("597"), "itemname", NrTSingleton<ItemManager>.Instance.GetItemNameByItemUnique(nItemUniqueID), "count", nCount.ToString());
						Main_UI_SystemMessage_UGUI.ADDMessage(strMessage, SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;
				case eNOTIFY_CODE.eNOTIFY_CODE_MACRO_RESTRICT_CHAR_STATUS:
					{
						// Only acts while a macro is running: it shows the message and resets the
						// macro status to none. Otherwise the notification is ignored.
						if (NrTSingleton<NkBabelMacroManager>.Instance.IsMacro())
						{
							Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("616"), SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
							NrTSingleton<NkBabelMacroManager>.Instance.SetStatus(eBABEL_MACRO_STATUS.eBABEL_MACRO_STATUS_NONE);
						}

					}
					break;
				case eNOTIFY_CODE.eNOTIFY_CODE_GAMEGUARD_USER_CHECK_START:
					{
					}
					break;
				case eNOTIFY_CODE.eNOTIFY_CODE_GAMEGUARD_USER_CHECK_STOP:
					{
					}
					break;
				case eNOTIFY_CODE.eNOTIFY_CODE_GAMEGUARD_REQUEST_AUTH:
					{
					}
					break;
				case eNOTIFY_CODE.eNOTIFY_CODE_PVP_MODE_REGIST_LIMIT_LEVEL:
					{
						string strMessage = string.Empty;
						// This case calls ReplaceParam on NrTextMgr rather than CTextParser and
						// passes the level as the raw integer from nPara[0].
						NrTSingleton<NrTextMgr>.Instance.ReplaceParam(ref strMessage, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("687"), "LEVEL", kPacket.nPara[0]);
						Main_UI_SystemMessage_UGUI.ADDMessage(strMessage, SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;
				case eNOTIFY_CODE.eNOTIFY_CODE_PVP_MODE_REGIST_LEAGUE_LEVEL:
					{
						string strMessage = string.Empty;
						NrTSingleton<NrTextMgr>.Instance.ReplaceParam(ref strMessage, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("688"), "LEVEL", kPacket.nPara[0]);
						Main_UI_SystemMessage_UGUI.ADDMessage(strMessage, SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;
				case eNOTIFY_CODE.eNOTIFY_CODE_PVP_MODE_DONT_START_REGIST_TIME:
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("149"), SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;
				case eNOTIFY_CODE.eNOTIFY_CODE_PVP_MODE_DONT_SHOW_LIST_TIME:
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("147"), SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;
				case eNOTIFY_CODE.eNOTIFY_CODE_PVP_MODE_DONT_REGIST_ALREADY:
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("619"), SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;
				case eNOTIFY_CODE.eNOTIFY_CODE_PVP_MODE_BE_REGIST_ALREADY:
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("690"), SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;
				case eNOTIFY_CODE.eNOTIFY_CODE_FINISH_FOGCOMEBACK_BUFF_TIME:
					{
						string strMessage = string.Empty;
						// nPara[0] is a number of seconds, formatted by SecondsToTimeLeft into the
						// "timeremaining" parameter. The template comes from interface text, not
						// notify text.
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMessage, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("204000"), "timeremaining", TextHelper.SecondsToTimeLeft(kPacket.nPara[0]));
						Main_UI_SystemMessage_UGUI.ADDMessage(strMessage, SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;
				
				case eNOTIFY_CODE.eNOTIFY_CODE_FINISH_EVENTWEEKEND_BUFF_TIME:
					{
						string strMessage = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMessage, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("204001"), "timeremaining", TextHelper.SecondsToTimeLeft(kPacket.nPara[0]));
						Main_UI_SystemMessage_UGUI.ADDMessage(strMessage, SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
					}
					break;

				default:
					{
					}
					break;
			}
		}

		/// <summary>
		/// Shows server-supplied text as it stands in the big middle style. An empty string is
		/// skipped.
		/// </summary>
		static public void GS_NOTIFY_TEXT_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NOTIFY_TEXT_ACK kPacket = kDeserializePacket.GetPacket<GS_NOTIFY_TEXT_ACK>();

			string strMessage = TKString.NEWString(kPacket.strNotify);
			if(string.Empty != strMessage)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(strMessage, SYSTEM_MESSAGE_TYPE.BIG_MIDDLE);
			}
		}

		public static void GS_MAILBOX_VERIFY_CHARNAME_ACK(NkDeserializePacket kDeserializePacket)
		{
			string strNotify = string.Empty;
			string strNotice = string.Empty;

			GS_MAILBOX_VERIFY_CHARNAME_ACK kPacket = kDeserializePacket.GetPacket<GS_MAILBOX_VERIFY_CHARNAME_ACK>();

			strNotify = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1111");

			// A success result is silent. Any nonzero result opens a message box with an OK
			// button.
			if (kPacket.Result != 0)
			{
				strNotice = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("103");

				MsgBoxUI mgr = NrTSingleton<UnityForms.FormsManager>.Instance.LoadForm((G_ID)G_ID_UGUI.MSGBOX_DLG) as MsgBoxUI;
				mgr.SetMsg(null, null, strNotify, strNotice, eMsgType.MB_OK);
			}
		}

		/// <summary>
		/// Reads i32MailBoxNum mail records, finds the first gacha or auction mail, opens the side
		/// panel for it when the mail dialog is closed, and then passes the list to the open mail
		/// dialog and to the event.
		/// </summary>
		public static void GS_MAILBOX_MINE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_MAILBOX_MINE_ACK kPacket = kDeserializePacket.GetPacket<GS_MAILBOX_MINE_ACK>();
			int i32mailboxNum = kPacket.i32MailBoxNum;
			GS_MAILBOX_INFO[] infos = new GS_MAILBOX_INFO[i32mailboxNum];

			int newMailCount = 0;



			// -1 means no gacha or auction mail has been found yet. The check below keeps only the
			// first match, so types [normal, auction id 42, gacha id 57] give 42.
			long gatchaMailID = -1;
			

			for (int i = 0; i < i32mailboxNum; i++)
			{
				infos[i] = kDeserializePacket.GetPacket<GS_MAILBOX_INFO>();


				if (infos[i].ui8IsNew == 1)
					newMailCount++;

				if (gatchaMailID < 0 )
				{
					if (infos[i].i32MailType == (int)eMAIL_TYPE.eMAIL_GACHA || infos[i].i32MailType == (int)eMAIL_TYPE.eMAIL_AUCTION  )
					{
						gatchaMailID = infos[i].i64MailID;
					}
				}
					
			}

			// The side panel is opened only when a matching mail exists and the mail dialog is not
			// open. If the mail dialog is open, the list goes to it below instead.
			if (gatchaMailID >= 0 && NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIL_DLG) == null)
			{
				GachaAuction_SidePanel_UGUI dlg = (GachaAuction_SidePanel_UGUI)(object)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.GACHAAUCTION_SIDEPANEL_DLG);
				if( dlg != null )
				{
					dlg.RequestData(gatchaMailID);
				}
			}

				

			MailDlg_UGUI dlg2 = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIL_DLG) as MailDlg_UGUI ;
			if (dlg2 != null)
			{
				// The server's total mail count is passed next to the number of records in this
				// packet, which can differ.
				dlg2.SetRecvList(kPacket.i32TotalMailNum, i32mailboxNum, ref infos);
			}


			// Listeners receive the full array, which is empty when the packet holds no records.
			s_mailboxMineAckEvent.Invoke(infos);
		}

		/// <summary>
		/// The same mail detail goes to both the message dialog and the gacha/auction side panel,
		/// each only if it is open.
		/// </summary>
		public static void GS_MAILBOX_MAILINFO_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_MAILBOX_MAILINFO_ACK kPacket = kDeserializePacket.GetPacket<GS_MAILBOX_MAILINFO_ACK>();

			MailMessageDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIL_MESSAGE_DLG) as MailMessageDlg_UGUI ;
			if (dlg != null)
			{
				dlg.SetData(kPacket);
			}
			GachaAuction_SidePanel_UGUI side = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.GACHAAUCTION_SIDEPANEL_DLG) as GachaAuction_SidePanel_UGUI;
			if (side != null)
			{
				side.SetData(kPacket);
			}
		}

		public static void GS_MAILBOX_MAILINFO_REPORT_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_MAILBOX_MAILINFO_REPORT_ACK kPacket = kDeserializePacket.GetPacket<GS_MAILBOX_MAILINFO_REPORT_ACK>();

			// Only logs the mail type. No case changes any state.
			Debug.Log("mailtype : " + kPacket.i32MailType.ToString());

			eMAIL_TYPE eMailType = (eMAIL_TYPE)kPacket.i32MailType;

			switch( eMailType )
			{
			case eMAIL_TYPE.eMAIL_NONE:
				Debug.Log("mailtype : NONE");
				break;
			}
		}

		public static void GS_MAILBOX_SEND_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_MAILBOX_SEND_ACK kPacket = kDeserializePacket.GetPacket<GS_MAILBOX_SEND_ACK>();

			// On failure, the recipient name fills the notify template and the handler returns
			// before the stored money is touched.
			if (kPacket.nResult != 0)
			{
				string strMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("623");
				string strReplace = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strReplace, strMessage, "targetname", TKString.NEWString(kPacket.szRecvName));
				Main_UI_SystemMessage_UGUI.ADDMessage(strReplace, SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE);
				return;
			}
			
			// Overwrites the local money with the server's value after a successful send.
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_Money = kPacket.nMoney;

			// Attract invite and refuse mails get no confirmation message. All other successful
			// sends show one with the recipient's name.
			if (kPacket.nMailType != (short)eATTRACT_MAIL_TYPE.ATTRACT_INVITE && kPacket.nMailType != (short)eATTRACT_MAIL_TYPE.ATTRACT_REFUSE)
			{
				string strMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("99");
				string strReplace = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strReplace, strMessage, "targetname", TKString.NEWString(kPacket.szRecvName));
				Main_UI_SystemMessage_UGUI.ADDMessage(strReplace, SYSTEM_MESSAGE_TYPE.GUI_DLG2_OUTLINE);
			}
		}

		/// <summary>
		/// Sends an analytics event chosen by the taken item's unique, then removes the mail entry
		/// from the open mail dialog and closes the open message dialog.
		/// </summary>
		public static void GS_MAILBOX_TAKE_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_MAILBOX_TAKE_ACK kPacket = kDeserializePacket.GetPacket<GS_MAILBOX_TAKE_ACK>();

			// Analytics mail reward
			if (kPacket.nItem.m_nItemUnique == 8284590)
			{
				// no econ event for steel. It is a born currency
			}
			else if (kPacket.nItem.m_nItemUnique == 6535897)
			{
				int charKind = 0;
				// The char kind is looked up from the pairing id stored in m_nSealInfo. A negative
				// result falls back to the raw m_nSealInfo value.
				NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId(kPacket.nItem.m_nSealInfo, out charKind);
				if (charKind < 0)		// Some shards don't have a pairingId assigned to them.  happens in the Mail Attachment process, and that crashes our analytics
					charKind = kPacket.nItem.m_nSealInfo;		// just set it to the pairingId and move on.

				NrTSingleton<Analytics>.Instance.SendMailShardEconEvent(charKind,
					kPacket.nItem.m_nItemNum,
					((eMAIL_TYPE)kPacket.i32MailType).ToString());
			}
            else if (kPacket.nItem.m_nItemUnique >= 1000
                && kPacket.nItem.m_nItemUnique <= 2999)  // HeroicPotion
            {

            }
            else if (kPacket.nItem.m_nItemUnique == 70003) //70003 Battle Token
            {
                // Don't log
            }
            else
			{
				// Items outside the excluded uniques send the generic event with the item unique,
				// the count and the mail type name. An undefined enum value turns into its number
				// as text.
				NrTSingleton<Analytics>.Instance.SendMailEconEvent(kPacket.nItem.m_nItemUnique,
					kPacket.nItem.m_nItemNum,
					((eMAIL_TYPE)kPacket.i32MailType).ToString());
			}

			MailDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIL_DLG) as MailDlg_UGUI ;
			if (dlg != null)
			{
				// The entry is removed by the nIdx index sent back by the server.
				dlg.DestroyMessageObject(kPacket.nIdx);
			}

			MailMessageDlg_UGUI mailMsgDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIL_MESSAGE_DLG) as MailMessageDlg_UGUI ;
			if (mailMsgDlg != null)
			{
				mailMsgDlg.CloseAfterRewards();
			}

		}

		public static void GS_MAILBOX_HISTORY_LIST_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_MAILBOX_HISTORY_LIST_ACK kPacket = kDeserializePacket.GetPacket<GS_MAILBOX_HISTORY_LIST_ACK>();

			int i32MailboxHistoryNum = kPacket.i32MailHistoryNum;
			MAILBOXHISTORY_INFO[] txmInfos = new MAILBOXHISTORY_INFO[i32MailboxHistoryNum];

			for (int i = 0; i < i32MailboxHistoryNum; i++)
			{
				txmInfos[i] = kDeserializePacket.GetPacket<MAILBOXHISTORY_INFO>();
			}
		}

		public static void GS_MAILBOX_HISTORY_ACK( NkDeserializePacket kDeserializePacket )
		{
		}

		/// <summary>
		/// A null packet is ignored, and only i8RecvType 0 shows the notify message.
		/// </summary>
		public static void GS_FRIEND_PUSH_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_FRIEND_PUSH_ACK kPacket = kDeserializePacket.GetPacket<GS_FRIEND_PUSH_ACK>();

			if( kPacket == null )
				return;

			if (kPacket.i8RecvType == 0)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage( NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("284") );
			}
		}

		public static void GS_MAILBOX_REPORT_MINE_ACK(NkDeserializePacket kDeserializePacket)
		{
		}

		public static void GS_MAILBOX_REPORT_EXPEDITION_ACK(NkDeserializePacket kDeserializePacket)
		{
		}
		
		public static void GS_MAILBOX_AUCTION_UPDATE_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_MAILBOX_AUCTION_UPDATE_NFY kPacket = kDeserializePacket.GetPacket<GS_MAILBOX_AUCTION_UPDATE_NFY>();
			// Only raises the static flag on the side panel. Nothing from the packet is read after
			// it is deserialized.
			GachaAuction_SidePanel_UGUI.bDoShow = true;
		}

		public static void GS_PUSH_NOTIFS_GET_ENABLED_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_PUSH_NOTIFS_GET_ENABLED_ACK kPacket = kDeserializePacket.GetPacket<GS_PUSH_NOTIFS_GET_ENABLED_ACK>();
			// The whole ack is passed on to the push notification manager unchanged.
			NrTSingleton<NkPushNotificationManager>.Instance.OnPushNotifEnabledAck(kPacket);
		}
	}
}
