/*
 * Turns server packets into client state and UI for in-game notices, community messages and the
 * guild lifecycle: create, delete, message update, applications, joins, leaves and discharges.
 * Each static handler reads its typed packet from the NkDeserializePacket and branches on a result
 * or type code. It then updates shared singletons such as NewGuildManager, NkCharManager and
 * StateTracker, and refreshes whichever UGUI forms FormsManager_UGUI returns as open. Feedback
 * text comes from NrTextMgr, is filled through CTextParser.ReplaceParam, and goes to the system
 * message area or chat. In every guild handler that acts on a result, 0 is the success path; other
 * codes mostly just pick a notify text.
 */
using UnityEngine;
using UnityEngine.Events;
using PROTOCOL.GAME;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		/// <summary>
		/// Reads the GS_MESSAGE_NFY packet, then a MESSAGE_HEADER whose i16Type chooses which body
		/// packet to read next. Each case fills header, text and msg. Only msg decides whether
		/// anything reaches chat.
		/// </summary>
		public static void GS_MESSAGE_NFY(NkDeserializePacket kDeserializePacket)
		{
			string header = string.Empty;
			string text = string.Empty;
			string msg = string.Empty;
			MESSAGE.ID.eMESSAGE_ID messageId = MESSAGE.ID.eMESSAGE_ID.MESSAGE_TEST;
			GS_MESSAGE_NFY nfy = kDeserializePacket.GetPacket<GS_MESSAGE_NFY>();
			MESSAGE_HEADER messageHeader = kDeserializePacket.GetPacket<MESSAGE_HEADER>();
			// The body packet depends on this cast, so the header has to be read before any
			// case-specific GetPacket call. An i16Type with no case reads no body and leaves msg
			// empty.
			messageId = (MESSAGE.ID.eMESSAGE_ID)messageHeader.i16Type;
			switch (messageId)
			{
			case MESSAGE.ID.eMESSAGE_ID.MESSAGE_TEST:
			{
				MESSAGE_TEST packet = kDeserializePacket.GetPacket<MESSAGE_TEST>();
				text = "테스트용 쪽지";
				// The test message shows the packet's own text, with no text-table lookup.
				msg = TKString.NEWString(packet.msg);
				break;
			}
			case MESSAGE.ID.eMESSAGE_ID.MESSAGE_MARKET_ITEMSOLD:
			{
				MESSAGE_TESTMESSAGE_MARKET_ITEMSOLD messageTestmessageMarketItemsold = kDeserializePacket.GetPacket<MESSAGE_TESTMESSAGE_MARKET_ITEMSOLD>();
				text = "아이템이 판매되었습니다.";
				// Builds the body by concatenating the raw item unique, count and total price
				// around fixed text. For example, nItemUnique 100, i32ItemNum 3 and i64TotalPrice
				// 1500 give a string that starts with "[100]" and contains "[3]" and 1500. No
				// header is set, so PushSystemMsg gets an empty header.
				msg = string.Concat(new object[]
				{
					"[",
					messageTestmessageMarketItemsold.nItemUnique,
					"]아이템이 [",
					messageTestmessageMarketItemsold.i32ItemNum,
					"] 개 판매되어 서신으로 ",
					messageTestmessageMarketItemsold.i64TotalPrice,
					"이 들어왔습니다."
				});
				break;
			}
			case MESSAGE.ID.eMESSAGE_ID.MESSAGE_GUILD_MEMBER_JOINED:
			{
				MESSAGE_GUILD_MEMBER_JOINED messageGuildMemberJoined = kDeserializePacket.GetPacket<MESSAGE_GUILD_MEMBER_JOINED>();
				string titleFormat = string.Empty;
				string title = string.Empty;
				string bodyFormat = string.Empty;
				string body = string.Empty;
				// ReplaceParam takes the format first, followed by key/value pairs, and writes the
				// result into the ref string. Here the Targetname key is filled with the character
				// name, which TKString.NEWString converts from the packet field.
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref title, new object[]
				{
					titleFormat,
					"Targetname",
					TKString.NEWString(messageGuildMemberJoined.szCharName)
				});
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref body, new object[]
				{
					bodyFormat,
					"Targetname",
					TKString.NEWString(messageGuildMemberJoined.szCharName)
				});
				header = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("17");
				text = title;
				msg = body;
				break;
			}
			case MESSAGE.ID.eMESSAGE_ID.MESSAGE_GUILD_MEMBER_LEFT:
			{
				// Builds the left notice the same way as the joined case: the same Targetname
				// parameter and the same interface header text "17".
				MESSAGE_GUILD_MEMBER_LEFT messageGuildMemberLeft = kDeserializePacket.GetPacket<MESSAGE_GUILD_MEMBER_LEFT>();
				string titleFormat = string.Empty;
				string title = string.Empty;
				string bodyFormat = string.Empty;
				string body = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref title, new object[]
				{
					titleFormat,
					"Targetname",
					TKString.NEWString(messageGuildMemberLeft.szCharName)
				});
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref body, new object[]
				{
					bodyFormat,
					"Targetname",
					TKString.NEWString(messageGuildMemberLeft.szCharName)
				});
				header = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("17");
				text = title;
				msg = body;
				break;
			}
			case MESSAGE.ID.eMESSAGE_ID.MESSAGE_GUILD_MEMBER_RANK_CHANGED:
			{
				MESSAGE_GUILD_MEMBER_RANK_CHANGED messageGuildMemberRankChanged = kDeserializePacket.GetPacket<MESSAGE_GUILD_MEMBER_RANK_CHANGED>();
				string titleFormat = string.Empty;
				string title = string.Empty;
				string bodyFormat = string.Empty;
				string body = string.Empty;
				// The rank notice passes two key/value pairs, Targetname and Position. The rank is
				// given as its numeric byRank text. This case sets no header.
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref title, new object[]
				{
					titleFormat,
					"Targetname",
					TKString.NEWString(messageGuildMemberRankChanged.szCharName),
					"Position",
					messageGuildMemberRankChanged.byRank.ToString()
				});
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref body, new object[]
				{
					bodyFormat,
					"Targetname",
					TKString.NEWString(messageGuildMemberRankChanged.szCharName),
					"Position",
					messageGuildMemberRankChanged.byRank.ToString()
				});
				text = title;
				msg = body;
				break;
			}
			case MESSAGE.ID.eMESSAGE_ID.MESSAGE_FRIEND_LOGIN:
			{
				MESSAGE_FRIEND_LOGIN messageFriendLogin = kDeserializePacket.GetPacket<MESSAGE_FRIEND_LOGIN>();
				// Friend login and logout take their format from the notify table ("55" and "56")
				// and their header from interface text "326". The format's Charname placeholder is
				// filled with the friend's name.
				string textFromNotify = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("55");
				header = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("326");
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg, new object[]
				{
					textFromNotify,
					"Charname",
					TKString.NEWString(messageFriendLogin.szCharName)
				});
				break;
			}
			case MESSAGE.ID.eMESSAGE_ID.MESSAGE_FRIEND_LOGOUT:
			{
				MESSAGE_FRIEND_LOGOUT messageFriendLogout = kDeserializePacket.GetPacket<MESSAGE_FRIEND_LOGOUT>();
				string textFromNotify = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("56");
				header = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("326");
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg, new object[]
				{
					textFromNotify,
					"Charname",
					TKString.NEWString(messageFriendLogout.szCharName)
				});
				break;
			}
			case MESSAGE.ID.eMESSAGE_ID.MESSAGE_NEW_MAIL:
				// New mail only raises the shared s_newMailAckEvent. Because msg stays empty, the
				// check below sends nothing to chat.
				NrReceiveGame.s_newMailAckEvent.Invoke();
				break;
			}
			text = string.Empty;
			// An empty msg means no chat line, which covers new mail and any unhandled message ID.
			if (msg != string.Empty)
			{
				NrTSingleton<ChatManager>.Instance.PushSystemMsg(header, msg);
			}
		}

		/// <summary>
		/// Logs every community ack as a warning, then reads a second packet whose type depends on
		/// byMessageType. Types 8 and 16 read the same recruit packet, and type 14 reads an
		/// element-soldier packet. All three look up the character kind's name and put it into
		/// interface text "1567" under "targetname". Other types only log.
		/// </summary>
		public static void GS_COMMUNITY_MESSAGE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_COMMUNITY_MESSAGE_ACK ack = kDeserializePacket.GetPacket<GS_COMMUNITY_MESSAGE_ACK>();
			TsLog.LogWarning("GS_COMMUNITY_MESSAGE_ACK!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", new object[0]);
			if (ack.byMessageType == 0)
			{
				GS_COMMUNITY_MESSAGE_LevelUP packet = kDeserializePacket.GetPacket<GS_COMMUNITY_MESSAGE_LevelUP>();
				// Type 0 reads a level-up packet and logs its level only in the editor.
				TsLog.LogOnlyEditor("GS_COMMUNITY_MESSAGE_ACK Level : " + packet.ui8Level);
			}
			else if (ack.byMessageType == 8)
			{
				GS_COMMUNITY_MESSAGE_GENERAL_RECRUIT recruitPacket = kDeserializePacket.GetPacket<GS_COMMUNITY_MESSAGE_GENERAL_RECRUIT>();
				string format = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1567");
				string message = string.Empty;
				NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(recruitPacket.i32CharKind);
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
				{
					format,
					"targetname",
					charKindInfo.GetName()
				});
			}
			else if (ack.byMessageType == 14)
			{
				GS_COMMUNITY_MESSAGE_ELEMENTSOL_GET elementSolPacket = kDeserializePacket.GetPacket<GS_COMMUNITY_MESSAGE_ELEMENTSOL_GET>();
				string format = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1567");
				string message = string.Empty;
				NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(elementSolPacket.i32CharKind);
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
				{
					format,
					"targetname",
					charKindInfo.GetName()
				});
			}
			else if (ack.byMessageType == 16)
			{
				GS_COMMUNITY_MESSAGE_GENERAL_RECRUIT recruitPacket = kDeserializePacket.GetPacket<GS_COMMUNITY_MESSAGE_GENERAL_RECRUIT>();
				string format = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1567");
				string message = string.Empty;
				NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(recruitPacket.i32CharKind);
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
				{
					format,
					"targetname",
					charKindInfo.GetName()
				});
			}
		}

		/// <summary>
		/// Handles the reply to a guild-create request. The switch covers 0 (success), 1 (no
		/// action), -5, and a default branch that tests -20, -50, -30 and -40. Whatever the result,
		/// any pending CLAN_CREATE purchase request is popped afterward.
		/// </summary>
		public static void GS_NEWGUILD_CREATE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_CREATE_ACK ack = kDeserializePacket.GetPacket<GS_NEWGUILD_CREATE_ACK>();
			string guildName = TKString.NEWString(ack.strGuildName);
			int result = ack.i32Result;
			switch (result)
			{
			case 0:
			{
				// Success takes the character's money straight from the server's after-purchase
				// value rather than subtracting a cost locally. The HUD resource display is then
				// refreshed to match.
				NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_Money = ack.i64AfterCharMoney;
				Main_HUD_Dlg_UGUI mainHudDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
				if (mainHudDlg != null)
				{
					mainHudDlg.UpdateCurrentResources();
				}
				string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("518");
				// message is both the ref target and the format, so the notify "518" text has its
				// targetname filled with the new guild name in place.
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
				{
					message,
					"targetname",
					guildName
				});
				Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.DEFAULT);
				// GetChar(1) is cast directly to NrCharUser. The cast and the SetUserGuildName
				// call that follows rely on that entry existing and having that type.
				NrCharUser myChar = (NrCharUser)NrTSingleton<NkCharManager>.Instance.GetChar(1);
				myChar.SetUserGuildName(guildName, 0L, 0L);
				NrTSingleton<NewGuildManager>.Instance.AddJoin();
				// After creating, the input dialog is closed through the forms manager, the guild
				// list dialog is closed if open, and an open enemy profile dialog re-sends its
				// requests.
				NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(G_ID_UGUI.CLAN_INPUT_DLG);
				ClanListDlg_UGUI clanListDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_LIST_DLG) as ClanListDlg_UGUI;
				if (clanListDlg != null)
				{
					clanListDlg.Close();
				}
				ProfileEnemyDlg_UGUI profileEnemyDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PROFILE_ENEMY_DLG) as ProfileEnemyDlg_UGUI;
				if (profileEnemyDlg != null)
				{
					profileEnemyDlg.SendRequests();
				}
				// The analytics event reads the pending purchase request here, before the shared
				// cleanup after the switch pops it. Moving that cleanup earlier would lose the
				// data this event needs.
				PurchaseRequest purchaseRequestInfo = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
				if (purchaseRequestInfo != null && purchaseRequestInfo.m_purchaseType == ePurchaseType.ePurchaseType_CLAN_CREATE)
				{
					NrTSingleton<Analytics>.Instance.SendClanCreateEconSinkEvent(purchaseRequestInfo);
				}
				break;
			}
			case 1:
				break;
			default:
				// The nested checks map each error code to a notify text. For example, -30 fails
				// the -20 and -50 tests, matches -30 and shows "90" as ALREADY. Only -40 uses the
				// FAIL type, and any other unlisted code shows nothing.
				if (result != -20)
				{
					if (result != -50)
					{
						if (result != -30)
						{
							if (result == -40)
							{
								Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("88"), SYSTEM_MESSAGE_TYPE.FAIL);
							}
						}
						else
						{
							Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("90"), SYSTEM_MESSAGE_TYPE.ALREADY);
						}
					}
					else
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("89"), SYSTEM_MESSAGE_TYPE.ALREADY);
					}
				}
				else
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("91"), SYSTEM_MESSAGE_TYPE.ALREADY);
				}
				break;
			case -5:
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("377"), SYSTEM_MESSAGE_TYPE.ALREADY);
				break;
			}
			// Runs for every result, so a failed create also clears the pending CLAN_CREATE
			// request. A pending request of any other purchase type is left alone.
			PurchaseRequest pendingPurchase = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
			if (pendingPurchase != null && pendingPurchase.m_purchaseType == ePurchaseType.ePurchaseType_CLAN_CREATE)
			{
				NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
			}
		}

		/// <summary>
		/// On result 0 the guild is torn down locally. Guild manager data and dialogs are cleared,
		/// the character's guild name is reset to empty with zero IDs, the HUD is refreshed and the
		/// clan dialog is closed. Results 1 and 2 show failure texts, and other codes do nothing.
		/// </summary>
		public static void GS_NEWGUILD_DELETE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_DELETE_ACK ack = kDeserializePacket.GetPacket<GS_NEWGUILD_DELETE_ACK>();
			int result = ack.i32Result;
			if (result != 0)
			{
				if (result != 1)
				{
					if (result == 2)
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("701"), SYSTEM_MESSAGE_TYPE.FAIL);
					}
				}
				else
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("30"), SYSTEM_MESSAGE_TYPE.FAIL);
				}
			}
			else
			{
				NrTSingleton<NewGuildManager>.Instance.Clear();
				NrTSingleton<NewGuildManager>.Instance.ClearDlg();
				NrTSingleton<NewGuildManager>.Instance.Leave();
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("101"), SYSTEM_MESSAGE_TYPE.ALREADY);
				NrCharUser myChar = (NrCharUser)NrTSingleton<NkCharManager>.Instance.GetChar(1);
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

		/// <summary>
		/// Only a successful update is applied. The new guild message is stored in NewGuildManager
		/// before the open clan dialog re-reads it. Nonzero results are ignored without feedback.
		/// </summary>
		public static void GS_NEWGUILD_UPDATE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_UPDATE_ACK ack = kDeserializePacket.GetPacket<GS_NEWGUILD_UPDATE_ACK>();
			if (ack.i32Result == 0)
			{
				string guildMessage = TKString.NEWString(ack.strGuildMessage);
				NrTSingleton<NewGuildManager>.Instance.ChangeGuildMessage(guildMessage);
				ClanDlg_UGUI clanDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
				if (clanDlg != null)
				{
					clanDlg.RefreshClanMessage();
				}
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("92"), SYSTEM_MESSAGE_TYPE.DEFAULT);
			}
		}

		/// <summary>
		/// Result 0 records the returned applicant in NewGuildManager and reports success with the
		/// guild name. Result 1 fills notify "97" through a "Guildname" key rather than
		/// "targetname". Result 2 and every other code show the same text "96".
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_APPLY_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_MEMBER_APPLY_ACK ack = kDeserializePacket.GetPacket<GS_NEWGUILD_MEMBER_APPLY_ACK>();
			string guildName = TKString.NEWString(ack.strGuildName);
			int result = ack.i32Result;
			if (result != 0)
			{
				if (result != 1)
				{
					if (result != 2)
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("96"), SYSTEM_MESSAGE_TYPE.DEFAULT);
					}
					else
					{
						string failText = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("96");
						Main_UI_SystemMessage_UGUI.ADDMessage(failText, SYSTEM_MESSAGE_TYPE.DEFAULT);
					}
				}
				else
				{
					string message = string.Empty;
					string notifyFormat = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("97");
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
					{
						notifyFormat,
						"Guildname",
						guildName
					});
					Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.DEFAULT);
				}
			}
			else
			{
				NrTSingleton<NewGuildManager>.Instance.AddApplicantInfo(ack.ApplicantInfo);
				string message = string.Empty;
				string textFromNotify = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("95");
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
				{
					textFromNotify,
					"targetname",
					guildName
				});
				Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.DEFAULT);
			}
		}

		/// <summary>
		/// Sent to the guild side when someone applies. A successful notice adds the applicant and
		/// refreshes the pending list of an open clan dialog. Other results are ignored.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_APPLY_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_MEMBER_APPLY_NFY nfy = kDeserializePacket.GetPacket<GS_NEWGUILD_MEMBER_APPLY_NFY>();
			int result = nfy.i32Result;
			if (result == 0)
			{
				NrTSingleton<NewGuildManager>.Instance.AddApplicantInfo(nfy.ApplicantInfo);
				ClanDlg_UGUI clanDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
				if (clanDlg != null)
				{
					clanDlg.RefreshPending();
				}
			}
		}

		public static void GS_NEWGUILD_MEMBER_APPLY_CANCEL_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_MEMBER_APPLY_CANCEL_ACK ack = kDeserializePacket.GetPacket<GS_NEWGUILD_MEMBER_APPLY_CANCEL_ACK>();
			// The cancel reply is only logged in the editor and changes no state.
			TsLog.LogOnlyEditor("GS_NEWGUILD_MEMBER_APPLY_CANCEL_ACK : " + ack.i32Result);
		}

		/// <summary>
		/// The clan dialog is looked up once up front and reused by every branch below.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_JOIN_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_MEMBER_JOIN_ACK ack = kDeserializePacket.GetPacket<GS_NEWGUILD_MEMBER_JOIN_ACK>();
			ClanDlg_UGUI clanDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
			if (ack.i32Result == 0)
			{
				// Success always removes the applicant entry keyed by
				// NewGuildMemberInfo.i64PersonID, whether the request was approved or rejected.
				NrTSingleton<NewGuildManager>.Instance.RemoveApplicant(ack.NewGuildMemberInfo.i64PersonID);
				if (ack.bApprove)
				{
					// On approval the member is added before the HUD, the clan dialog, the
					// territory view and the player profiles are refreshed, so each of them reads
					// the updated roster.
					NrTSingleton<NewGuildManager>.Instance.AddMemberInfo(ack.NewGuildMemberInfo);
					Main_HUD_Dlg_UGUI mainHudDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
					if (mainHudDlg != null)
					{
						mainHudDlg.UpdatePlayerData();
					}
					if (clanDlg != null)
					{
						clanDlg.SetData(ClanDlg_UGUI.ListTab.UNSPECIFIED);
					}
					TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
					if ((territoryViewDlg != null) && territoryViewDlg.ValidMap())
					{
						territoryViewDlg.NewGuildMemberChangeNotify();
					}
					NrReceiveGame.RefreshPlayerProfiles(ack.NewGuildMemberInfo.i64PersonID);
				}
				else if (ack.i64PersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
				{
					NrTSingleton<NewGuildManager>.Instance.RemoveApplicant(ack.i64PersonID_NewMember);
					if (clanDlg != null)
					{
						clanDlg.RefreshPending();
					}
				}
				else if (clanDlg != null)
				{
					clanDlg.RefreshPending();
				}
				// An open requests dialog is told about the outcome for i64PersonID_NewMember,
				// whether it was approved or rejected.
				ClanRequestsDlg_UGUI clanRequestsDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_REQUESTS_DLG) as ClanRequestsDlg_UGUI;
				if (clanRequestsDlg != null)
				{
					clanRequestsDlg.SetData(ack.i64PersonID_NewMember, ack.bApprove);
				}
			}
			else
			{
				// On failure, the applicant is dropped only when the server reports a positive
				// current guild ID. A zero or negative ID leaves the list unchanged.
				if (0L < ack.i64CurGuildID)
				{
					NrTSingleton<NewGuildManager>.Instance.RemoveApplicant(ack.i64PersonID_NewMember);
				}
			}
		}

		/// <summary>
		/// Handles a member leaving. Result 0 branches on whether the leaver is the local
		/// character. Results -20, 1, -5 and -10 map to failure texts, and other codes show
		/// nothing.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_LEAVE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_MEMBER_LEAVE_ACK ack = kDeserializePacket.GetPacket<GS_NEWGUILD_MEMBER_LEAVE_ACK>();
			if (ack.i32Result == 0)
			{
				string text = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("549");
				if (ack.i64PersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
				{
					// The loop unlinks help soldiers, by setting their friend person ID to 0, for
					// every member in the guild list. It runs before Clear, ClearDlg and Leave
					// below, so it walks the roster as it stood when the leave arrived.
					for (int i = 0; i < NrTSingleton<NewGuildManager>.Instance.GetMemberCount(); i++)
					{
						NewGuildMember member = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromIndex(i);
						NkSoldierInfo myHelpSol = NrTSingleton<NkCharManager>.Instance.GetMyHelpSol(member.GetPersonID());
						if (myHelpSol != null)
						{
							myHelpSol.SetFriendPersonID(0L);
						}
					}
					NrCharUser myChar = (NrCharUser)NrTSingleton<NkCharManager>.Instance.GetChar(1);
					if (myChar != null)
					{
						string message = string.Empty;
						// The guild name is read from NewGuildManager here, before the clear
						// below, so the notice still names the guild that was left. If GetChar(1)
						// returns null, no notice is shown and the guild name is not reset.
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
						{
							NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("549"),
							"targetname",
							NrTSingleton<NewGuildManager>.Instance.GetGuildName()
						});
						Main_UI_SystemMessage_UGUI.ADDMessage(message);
						myChar.SetUserGuildName(string.Empty, 0L, 0L);
					}
					NrTSingleton<NewGuildManager>.Instance.Clear();
					NrTSingleton<NewGuildManager>.Instance.ClearDlg();
					NrTSingleton<NewGuildManager>.Instance.Leave();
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
				else
				{
					// When another member leaves, only that member's help-soldier link is cleared
					// and only that member is removed from the roster. An open clan dialog is then
					// redrawn.
					NkSoldierInfo leaverHelpSol = NrTSingleton<NkCharManager>.Instance.GetMyHelpSol(ack.i64PersonID);
					if (leaverHelpSol != null)
					{
						leaverHelpSol.SetFriendPersonID(0L);
					}
					NrTSingleton<NewGuildManager>.Instance.RemoveMemberInfoFromPersonID(ack.i64PersonID);
					ClanDlg_UGUI openClanDlg = null;
					openClanDlg = (NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI);
					if (openClanDlg != null)
					{
						openClanDlg.SetData(ClanDlg_UGUI.ListTab.UNSPECIFIED);
					}
				}
				// Profiles and an open territory view with a valid map are refreshed for both
				// branches of a successful leave.
				NrReceiveGame.RefreshPlayerProfiles(ack.i64PersonID);
				TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
				if ((territoryViewDlg != null) && territoryViewDlg.ValidMap())
				{
					territoryViewDlg.NewGuildMemberChangeNotify();
				}
			}
			else if (ack.i32Result == -20)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("387"), SYSTEM_MESSAGE_TYPE.FAIL);
			}
			else if (ack.i32Result == 1)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("665"), SYSTEM_MESSAGE_TYPE.FAIL);
			}
			else if (ack.i32Result == -5)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5051"), SYSTEM_MESSAGE_TYPE.FAIL);
			}
			else if (ack.i32Result == -10)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5052"), SYSTEM_MESSAGE_TYPE.FAIL);
			}
		}

		/// <summary>
		/// Mirrors the leave handler for a discharge. When the discharged person is the local
		/// character, the guild is cleared locally, the analytics guild ID is reset to 0 and the
		/// clan dialog is closed. Otherwise the member is removed and the dialog redrawn.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_DISCHARGE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_MEMBER_DISCHARGE_ACK ack = kDeserializePacket.GetPacket<GS_NEWGUILD_MEMBER_DISCHARGE_ACK>();
			if (ack.i32Result == 0)
			{
				ClanDlg_UGUI clanDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
				string message = string.Empty;
				if (ack.i64DischargePersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
				{
					NrTSingleton<NewGuildManager>.Instance.Clear();
					NrTSingleton<NewGuildManager>.Instance.ClearDlg();
					NrTSingleton<NewGuildManager>.Instance.Leave();
					message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("378");
					// message is both the ref target and the format, so the looked-up text gets
					// its targetname replaced in place with the guild or character name from the
					// packet.
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
					{
						message,
						"targetname",
						TKString.NEWString(ack.strGuildName)
					});
					NrTSingleton<Analytics>.Instance.SetGuildID(0L);
					Main_HUD_Dlg_UGUI mainHudDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
					if (mainHudDlg != null)
					{
						mainHudDlg.UpdatePlayerData();
					}
					if (clanDlg != null)
					{
						clanDlg.Close();
					}
				}
				else
				{
					NrTSingleton<NewGuildManager>.Instance.RemoveGuildMember(ack.i64DischargePersonID);
					message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("107");
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
					{
						message,
						"targetname",
						TKString.NEWString(ack.strCharName)
					});
					if (clanDlg != null)
					{
						clanDlg.SetData(ClanDlg_UGUI.ListTab.UNSPECIFIED);
					}
				}
				// Both success branches set message, so this check only skips the notice when the
				// looked-up and filled text is empty.
				if (string.Empty != message)
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.DEFAULT);
				}
				NrReceiveGame.RefreshPlayerProfiles(ack.i64DischargePersonID);
			}
			else if (ack.i32Result == -20)
			{
				// The failure codes and their texts are the same as in the leave handler: -20
				// shows "387", 1 shows "665", -5 shows "5051" and -10 shows "5052".
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("387"), SYSTEM_MESSAGE_TYPE.FAIL);
			}
			else if (ack.i32Result == 1)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("665"), SYSTEM_MESSAGE_TYPE.FAIL);
			}
			else if (ack.i32Result == -5)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5051"), SYSTEM_MESSAGE_TYPE.FAIL);
			}
			else if (ack.i32Result == -10)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5052"), SYSTEM_MESSAGE_TYPE.FAIL);
			}
		}
	}
}
