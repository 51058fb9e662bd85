using UnityEngine;
using UnityEngine.Events;
using PROTOCOL.GAME;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		public static void GS_MESSAGE_NFY(NkDeserializePacket kDeserializePacket)
		{
			string header = string.Empty;
			string text = string.Empty;
			string msg = string.Empty;
			MESSAGE.ID.eMESSAGE_ID eMESSAGE_ID = MESSAGE.ID.eMESSAGE_ID.MESSAGE_TEST;
			GS_MESSAGE_NFY gs_MESSAGE_NFY = kDeserializePacket.GetPacket<GS_MESSAGE_NFY>();
			MESSAGE_HEADER message_HEADER = kDeserializePacket.GetPacket<MESSAGE_HEADER>();
			eMESSAGE_ID = (MESSAGE.ID.eMESSAGE_ID)message_HEADER.i16Type;
			switch (eMESSAGE_ID)
			{
			case MESSAGE.ID.eMESSAGE_ID.MESSAGE_TEST:
			{
				MESSAGE_TEST packet = kDeserializePacket.GetPacket<MESSAGE_TEST>();
				text = "테스트용 쪽지";
				msg = TKString.NEWString(packet.msg);
				break;
			}
			case MESSAGE.ID.eMESSAGE_ID.MESSAGE_MARKET_ITEMSOLD:
			{
				MESSAGE_TESTMESSAGE_MARKET_ITEMSOLD messageTestmessageMarketItemsold = kDeserializePacket.GetPacket<MESSAGE_TESTMESSAGE_MARKET_ITEMSOLD>();
				text = "아이템이 판매되었습니다.";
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
				NrReceiveGame.s_newMailAckEvent.Invoke();
				break;
			}
			text = string.Empty;
			if (msg != string.Empty)
			{
				NrTSingleton<ChatManager>.Instance.PushSystemMsg(header, msg);
			}
		}

		public static void GS_COMMUNITY_MESSAGE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_COMMUNITY_MESSAGE_ACK gs_COMMUNITY_MESSAGE_ACK = kDeserializePacket.GetPacket<GS_COMMUNITY_MESSAGE_ACK>();
			TsLog.LogWarning("GS_COMMUNITY_MESSAGE_ACK!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", new object[0]);
			if (gs_COMMUNITY_MESSAGE_ACK.byMessageType == 0)
			{
				GS_COMMUNITY_MESSAGE_LevelUP packet = kDeserializePacket.GetPacket<GS_COMMUNITY_MESSAGE_LevelUP>();
				TsLog.LogOnlyEditor("GS_COMMUNITY_MESSAGE_ACK Level : " + packet.ui8Level);
			}
			else if (gs_COMMUNITY_MESSAGE_ACK.byMessageType == 8)
			{
				GS_COMMUNITY_MESSAGE_GENERAL_RECRUIT recruitPacket = kDeserializePacket.GetPacket<GS_COMMUNITY_MESSAGE_GENERAL_RECRUIT>();
				string textFromInterface = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1567");
				string text = string.Empty;
				NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(recruitPacket.i32CharKind);
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, new object[]
				{
					textFromInterface,
					"targetname",
					charKindInfo.GetName()
				});
			}
			else if (gs_COMMUNITY_MESSAGE_ACK.byMessageType == 14)
			{
				GS_COMMUNITY_MESSAGE_ELEMENTSOL_GET elementSolPacket = kDeserializePacket.GetPacket<GS_COMMUNITY_MESSAGE_ELEMENTSOL_GET>();
				string textFromInterface = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1567");
				string text = string.Empty;
				NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(elementSolPacket.i32CharKind);
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, new object[]
				{
					textFromInterface,
					"targetname",
					charKindInfo.GetName()
				});
			}
			else if (gs_COMMUNITY_MESSAGE_ACK.byMessageType == 16)
			{
				GS_COMMUNITY_MESSAGE_GENERAL_RECRUIT recruitPacket = kDeserializePacket.GetPacket<GS_COMMUNITY_MESSAGE_GENERAL_RECRUIT>();
				string textFromInterface = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1567");
				string text = string.Empty;
				NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(recruitPacket.i32CharKind);
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, new object[]
				{
					textFromInterface,
					"targetname",
					charKindInfo.GetName()
				});
			}
		}

		public static void GS_NEWGUILD_CREATE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_CREATE_ACK gs_NEWGUILD_CREATE_ACK = kDeserializePacket.GetPacket<GS_NEWGUILD_CREATE_ACK>();
			string text = TKString.NEWString(gs_NEWGUILD_CREATE_ACK.strGuildName);
			int num = gs_NEWGUILD_CREATE_ACK.i32Result;
			switch (num)
			{
			case 0:
			{
				NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_Money = gs_NEWGUILD_CREATE_ACK.i64AfterCharMoney;
				Main_HUD_Dlg_UGUI main_HUD_Dlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
				if (main_HUD_Dlg_UGUI != null)
				{
					main_HUD_Dlg_UGUI.UpdateCurrentResources();
				}
				string textFromNotify = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("518");
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref textFromNotify, new object[]
				{
					textFromNotify,
					"targetname",
					text
				});
				Main_UI_SystemMessage_UGUI.ADDMessage(textFromNotify, SYSTEM_MESSAGE_TYPE.DEFAULT);
				NrCharUser nrCharUser = (NrCharUser)NrTSingleton<NkCharManager>.Instance.GetChar(1);
				nrCharUser.SetUserGuildName(text, 0L, 0L);
				NrTSingleton<NewGuildManager>.Instance.AddJoin();
				NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(G_ID_UGUI.CLAN_INPUT_DLG);
				ClanListDlg_UGUI clanListDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_LIST_DLG) as ClanListDlg_UGUI;
				if (clanListDlg_UGUI != null)
				{
					clanListDlg_UGUI.Close();
				}
				ProfileEnemyDlg_UGUI profileEnemyDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PROFILE_ENEMY_DLG) as ProfileEnemyDlg_UGUI;
				if (profileEnemyDlg_UGUI != null)
				{
					profileEnemyDlg_UGUI.SendRequests();
				}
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
				if (num != -20)
				{
					if (num != -50)
					{
						if (num != -30)
						{
							if (num == -40)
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
			PurchaseRequest purchaseRequestInfo2 = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
			if (purchaseRequestInfo2 != null && purchaseRequestInfo2.m_purchaseType == ePurchaseType.ePurchaseType_CLAN_CREATE)
			{
				NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
			}
		}

		public static void GS_NEWGUILD_DELETE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_DELETE_ACK gs_NEWGUILD_DELETE_ACK = kDeserializePacket.GetPacket<GS_NEWGUILD_DELETE_ACK>();
			int num = gs_NEWGUILD_DELETE_ACK.i32Result;
			if (num != 0)
			{
				if (num != 1)
				{
					if (num == 2)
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
				NrCharUser nrCharUser = (NrCharUser)NrTSingleton<NkCharManager>.Instance.GetChar(1);
				nrCharUser.SetUserGuildName(string.Empty, 0L, 0L);
				Main_HUD_Dlg_UGUI main_HUD_Dlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
				if (main_HUD_Dlg_UGUI != null)
				{
					main_HUD_Dlg_UGUI.UpdatePlayerData();
				}
				ClanDlg_UGUI clanDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
				if (clanDlg_UGUI != null)
				{
					clanDlg_UGUI.Close();
				}
			}
		}

		public static void GS_NEWGUILD_UPDATE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_UPDATE_ACK gs_NEWGUILD_UPDATE_ACK = kDeserializePacket.GetPacket<GS_NEWGUILD_UPDATE_ACK>();
			if (gs_NEWGUILD_UPDATE_ACK.i32Result == 0)
			{
				string guildMessage = TKString.NEWString(gs_NEWGUILD_UPDATE_ACK.strGuildMessage);
				NrTSingleton<NewGuildManager>.Instance.ChangeGuildMessage(guildMessage);
				ClanDlg_UGUI clanDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
				if (clanDlg_UGUI != null)
				{
					clanDlg_UGUI.RefreshClanMessage();
				}
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("92"), SYSTEM_MESSAGE_TYPE.DEFAULT);
			}
		}

		public static void GS_NEWGUILD_MEMBER_APPLY_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_MEMBER_APPLY_ACK gs_NEWGUILD_MEMBER_APPLY_ACK = kDeserializePacket.GetPacket<GS_NEWGUILD_MEMBER_APPLY_ACK>();
			string text = TKString.NEWString(gs_NEWGUILD_MEMBER_APPLY_ACK.strGuildName);
			int num = gs_NEWGUILD_MEMBER_APPLY_ACK.i32Result;
			if (num != 0)
			{
				if (num != 1)
				{
					if (num != 2)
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
					string empty = string.Empty;
					string notifyFormat = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("97");
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[]
					{
						notifyFormat,
						"Guildname",
						text
					});
					Main_UI_SystemMessage_UGUI.ADDMessage(empty, SYSTEM_MESSAGE_TYPE.DEFAULT);
				}
			}
			else
			{
				NrTSingleton<NewGuildManager>.Instance.AddApplicantInfo(gs_NEWGUILD_MEMBER_APPLY_ACK.ApplicantInfo);
				string message = string.Empty;
				string textFromNotify = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("95");
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
				{
					textFromNotify,
					"targetname",
					text
				});
				Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.DEFAULT);
			}
		}

		public static void GS_NEWGUILD_MEMBER_APPLY_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_MEMBER_APPLY_NFY gs_NEWGUILD_MEMBER_APPLY_NFY = kDeserializePacket.GetPacket<GS_NEWGUILD_MEMBER_APPLY_NFY>();
			int num = gs_NEWGUILD_MEMBER_APPLY_NFY.i32Result;
			if (num == 0)
			{
				NrTSingleton<NewGuildManager>.Instance.AddApplicantInfo(gs_NEWGUILD_MEMBER_APPLY_NFY.ApplicantInfo);
				ClanDlg_UGUI clanDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
				if (clanDlg_UGUI != null)
				{
					clanDlg_UGUI.RefreshPending();
				}
			}
		}

		public static void GS_NEWGUILD_MEMBER_APPLY_CANCEL_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_MEMBER_APPLY_CANCEL_ACK gs_NEWGUILD_MEMBER_APPLY_CANCEL_ACK = kDeserializePacket.GetPacket<GS_NEWGUILD_MEMBER_APPLY_CANCEL_ACK>();
			TsLog.LogOnlyEditor("GS_NEWGUILD_MEMBER_APPLY_CANCEL_ACK : " + gs_NEWGUILD_MEMBER_APPLY_CANCEL_ACK.i32Result);
		}

		public static void GS_NEWGUILD_MEMBER_JOIN_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_MEMBER_JOIN_ACK gs_NEWGUILD_MEMBER_JOIN_ACK = kDeserializePacket.GetPacket<GS_NEWGUILD_MEMBER_JOIN_ACK>();
			ClanDlg_UGUI clanDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
			if (gs_NEWGUILD_MEMBER_JOIN_ACK.i32Result == 0)
			{
				NrTSingleton<NewGuildManager>.Instance.RemoveApplicant(gs_NEWGUILD_MEMBER_JOIN_ACK.NewGuildMemberInfo.i64PersonID);
				if (gs_NEWGUILD_MEMBER_JOIN_ACK.bApprove)
				{
					NrTSingleton<NewGuildManager>.Instance.AddMemberInfo(gs_NEWGUILD_MEMBER_JOIN_ACK.NewGuildMemberInfo);
					Main_HUD_Dlg_UGUI main_HUD_Dlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
					if (main_HUD_Dlg_UGUI != null)
					{
						main_HUD_Dlg_UGUI.UpdatePlayerData();
					}
					if (clanDlg_UGUI != null)
					{
						clanDlg_UGUI.SetData(ClanDlg_UGUI.ListTab.UNSPECIFIED);
					}
					TerritoryViewDlg_UGUI territoryViewDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
					if ((territoryViewDlg_UGUI != null) && territoryViewDlg_UGUI.ValidMap())
					{
						territoryViewDlg_UGUI.NewGuildMemberChangeNotify();
					}
					NrReceiveGame.RefreshPlayerProfiles(gs_NEWGUILD_MEMBER_JOIN_ACK.NewGuildMemberInfo.i64PersonID);
				}
				else if (gs_NEWGUILD_MEMBER_JOIN_ACK.i64PersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
				{
					NrTSingleton<NewGuildManager>.Instance.RemoveApplicant(gs_NEWGUILD_MEMBER_JOIN_ACK.i64PersonID_NewMember);
					if (clanDlg_UGUI != null)
					{
						clanDlg_UGUI.RefreshPending();
					}
				}
				else if (clanDlg_UGUI != null)
				{
					clanDlg_UGUI.RefreshPending();
				}
				ClanRequestsDlg_UGUI clanRequestsDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_REQUESTS_DLG) as ClanRequestsDlg_UGUI;
				if (clanRequestsDlg_UGUI != null)
				{
					clanRequestsDlg_UGUI.SetData(gs_NEWGUILD_MEMBER_JOIN_ACK.i64PersonID_NewMember, gs_NEWGUILD_MEMBER_JOIN_ACK.bApprove);
				}
			}
			else
			{
				if (0L < gs_NEWGUILD_MEMBER_JOIN_ACK.i64CurGuildID)
				{
					NrTSingleton<NewGuildManager>.Instance.RemoveApplicant(gs_NEWGUILD_MEMBER_JOIN_ACK.i64PersonID_NewMember);
				}
			}
		}

		public static void GS_NEWGUILD_MEMBER_LEAVE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_MEMBER_LEAVE_ACK gs_NEWGUILD_MEMBER_LEAVE_ACK = kDeserializePacket.GetPacket<GS_NEWGUILD_MEMBER_LEAVE_ACK>();
			if (gs_NEWGUILD_MEMBER_LEAVE_ACK.i32Result == 0)
			{
				string text = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("549");
				if (gs_NEWGUILD_MEMBER_LEAVE_ACK.i64PersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
				{
					for (int i = 0; i < NrTSingleton<NewGuildManager>.Instance.GetMemberCount(); i++)
					{
						NewGuildMember memberInfoFromIndex = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromIndex(i);
						NkSoldierInfo myHelpSol = NrTSingleton<NkCharManager>.Instance.GetMyHelpSol(memberInfoFromIndex.GetPersonID());
						if (myHelpSol != null)
						{
							myHelpSol.SetFriendPersonID(0L);
						}
					}
					NrCharUser nrCharUser = (NrCharUser)NrTSingleton<NkCharManager>.Instance.GetChar(1);
					if (nrCharUser != null)
					{
						string empty = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[]
						{
							NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("549"),
							"targetname",
							NrTSingleton<NewGuildManager>.Instance.GetGuildName()
						});
						Main_UI_SystemMessage_UGUI.ADDMessage(empty);
						nrCharUser.SetUserGuildName(string.Empty, 0L, 0L);
					}
					NrTSingleton<NewGuildManager>.Instance.Clear();
					NrTSingleton<NewGuildManager>.Instance.ClearDlg();
					NrTSingleton<NewGuildManager>.Instance.Leave();
					Main_HUD_Dlg_UGUI main_HUD_Dlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
					if (main_HUD_Dlg_UGUI != null)
					{
						main_HUD_Dlg_UGUI.UpdatePlayerData();
					}
					ClanDlg_UGUI clanDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
					if (clanDlg_UGUI != null)
					{
						clanDlg_UGUI.Close();
					}
				}
				else
				{
					NkSoldierInfo leaverHelpSol = NrTSingleton<NkCharManager>.Instance.GetMyHelpSol(gs_NEWGUILD_MEMBER_LEAVE_ACK.i64PersonID);
					if (leaverHelpSol != null)
					{
						leaverHelpSol.SetFriendPersonID(0L);
					}
					NrTSingleton<NewGuildManager>.Instance.RemoveMemberInfoFromPersonID(gs_NEWGUILD_MEMBER_LEAVE_ACK.i64PersonID);
					ClanDlg_UGUI openClanDlg = null;
					openClanDlg = (NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI);
					if (openClanDlg != null)
					{
						openClanDlg.SetData(ClanDlg_UGUI.ListTab.UNSPECIFIED);
					}
				}
				NrReceiveGame.RefreshPlayerProfiles(gs_NEWGUILD_MEMBER_LEAVE_ACK.i64PersonID);
				TerritoryViewDlg_UGUI territoryViewDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
				if ((territoryViewDlg_UGUI != null) && territoryViewDlg_UGUI.ValidMap())
				{
					territoryViewDlg_UGUI.NewGuildMemberChangeNotify();
				}
			}
			else if (gs_NEWGUILD_MEMBER_LEAVE_ACK.i32Result == -20)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("387"), SYSTEM_MESSAGE_TYPE.FAIL);
			}
			else if (gs_NEWGUILD_MEMBER_LEAVE_ACK.i32Result == 1)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("665"), SYSTEM_MESSAGE_TYPE.FAIL);
			}
			else if (gs_NEWGUILD_MEMBER_LEAVE_ACK.i32Result == -5)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5051"), SYSTEM_MESSAGE_TYPE.FAIL);
			}
			else if (gs_NEWGUILD_MEMBER_LEAVE_ACK.i32Result == -10)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5052"), SYSTEM_MESSAGE_TYPE.FAIL);
			}
		}

		public static void GS_NEWGUILD_MEMBER_DISCHARGE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_MEMBER_DISCHARGE_ACK gs_NEWGUILD_MEMBER_DISCHARGE_ACK = kDeserializePacket.GetPacket<GS_NEWGUILD_MEMBER_DISCHARGE_ACK>();
			if (gs_NEWGUILD_MEMBER_DISCHARGE_ACK.i32Result == 0)
			{
				ClanDlg_UGUI clanDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
				string empty = string.Empty;
				if (gs_NEWGUILD_MEMBER_DISCHARGE_ACK.i64DischargePersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
				{
					NrTSingleton<NewGuildManager>.Instance.Clear();
					NrTSingleton<NewGuildManager>.Instance.ClearDlg();
					NrTSingleton<NewGuildManager>.Instance.Leave();
					empty = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("378");
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[]
					{
						empty,
						"targetname",
						TKString.NEWString(gs_NEWGUILD_MEMBER_DISCHARGE_ACK.strGuildName)
					});
					NrTSingleton<Analytics>.Instance.SetGuildID(0L);
					Main_HUD_Dlg_UGUI main_HUD_Dlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
					if (main_HUD_Dlg_UGUI != null)
					{
						main_HUD_Dlg_UGUI.UpdatePlayerData();
					}
					if (clanDlg_UGUI != null)
					{
						clanDlg_UGUI.Close();
					}
				}
				else
				{
					NrTSingleton<NewGuildManager>.Instance.RemoveGuildMember(gs_NEWGUILD_MEMBER_DISCHARGE_ACK.i64DischargePersonID);
					empty = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("107");
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[]
					{
						empty,
						"targetname",
						TKString.NEWString(gs_NEWGUILD_MEMBER_DISCHARGE_ACK.strCharName)
					});
					if (clanDlg_UGUI != null)
					{
						clanDlg_UGUI.SetData(ClanDlg_UGUI.ListTab.UNSPECIFIED);
					}
				}
				if (string.Empty != empty)
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(empty, SYSTEM_MESSAGE_TYPE.DEFAULT);
				}
				NrReceiveGame.RefreshPlayerProfiles(gs_NEWGUILD_MEMBER_DISCHARGE_ACK.i64DischargePersonID);
			}
			else if (gs_NEWGUILD_MEMBER_DISCHARGE_ACK.i32Result == -20)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("387"), SYSTEM_MESSAGE_TYPE.FAIL);
			}
			else if (gs_NEWGUILD_MEMBER_DISCHARGE_ACK.i32Result == 1)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("665"), SYSTEM_MESSAGE_TYPE.FAIL);
			}
			else if (gs_NEWGUILD_MEMBER_DISCHARGE_ACK.i32Result == -5)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5051"), SYSTEM_MESSAGE_TYPE.FAIL);
			}
			else if (gs_NEWGUILD_MEMBER_DISCHARGE_ACK.i32Result == -10)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5052"), SYSTEM_MESSAGE_TYPE.FAIL);
			}
		}
	}
}
