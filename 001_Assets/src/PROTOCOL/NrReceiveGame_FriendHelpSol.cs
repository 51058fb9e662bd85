/*
 * Handles server replies and notices about the player's friends, friend-lent soldiers, follow
 * target, tutorial modules, and soldier placement, recruiting and gear. A handler first reads its
 * fixed packet from the deserializer. It then reads any trailing records in the count and order
 * the fixed packet gives, so a skipped or extra read misaligns every later record. The results
 * update the local player's data, taken as character 1 from NkCharManager, along with soldier
 * lists and friend or guild entries. The handler then posts a system message by text key or
 * refreshes whichever open dialog shows the changed data.
 */
using define;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.MESSENGER;
using UnityEngine;
using UnityForms;
using UnityEngine.Events;

namespace PROTOCOL
{
	partial class NrReceiveGame
	{
		public static void GS_GUIDE_INVITE_FRIEND_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_GUIDE_INVITE_FRIEND_NFY kRecvPacket = kDeserializePacket.GetPacket<GS_GUIDE_INVITE_FRIEND_NFY>();
			if (kRecvPacket.nResult == 0)
			{
				INVITE_PERSONINFO kInvitePersonInfo = new INVITE_PERSONINFO();

				kInvitePersonInfo.eInvte_type = (eFRIEND_INVITETYPE)kRecvPacket.ui8Invite_type;
				kInvitePersonInfo.Invite_PersonID = kRecvPacket.nPersonID;
				kInvitePersonInfo.Invite_PersonLevel = kRecvPacket.nLevel;
				kInvitePersonInfo.Invite_PersonFaceCharKind = kRecvPacket.nFaceCharKind;
				kInvitePersonInfo.Invite_UserName = TKString.NEWString(kRecvPacket.InviteName);
				kInvitePersonInfo.Invite_User_InfoMsg =  TKString.NEWString(kRecvPacket.InviteIntroMsg);


				INIVITEPERSON_FRIENDINFO kTemptPacketFriendInfo = new INIVITEPERSON_FRIENDINFO();
				// The friend records follow the fixed packet. Exactly nInvitePerson_FriendCount of
				// them must be read to keep the stream aligned.
				for (int i = 0; i < kRecvPacket.nInvitePerson_FriendCount; ++i)
				{
					kTemptPacketFriendInfo = kDeserializePacket.GetPacket<INIVITEPERSON_FRIENDINFO>();
					kInvitePersonInfo.list_InvitePerson_FriendList.Add(kTemptPacketFriendInfo);
				}

				// Both on success and on the count-over result, a message appears only when
				// ui8ReqType is 1. Other request types stay silent.
				if (kRecvPacket.ui8ReqType == 1)
				{
					string sMsg;

					sMsg = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("159");
					Main_UI_SystemMessage_UGUI.ADDMessage(sMsg, SYSTEM_MESSAGE_TYPE.GUILD_BAD_MSG);
				}
			}
			else if (kRecvPacket.nResult == 5001)	//H_RESULT_PACKET_FRIEND_REQUEST_COUNT_OVER
			{
				if (kRecvPacket.ui8ReqType == 1)
				{
					string sMsg;

					sMsg = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("162");
					Main_UI_SystemMessage_UGUI.ADDMessage(sMsg, SYSTEM_MESSAGE_TYPE.CHARACTER_BAD_MSG);
				}
			}
		}

		/// <summary>
		/// A positive result sends the player's character to the target's dungeon and position and
		/// records the new follow target. Zero or negative results clear the target. Either way the
		/// pending follow request flag is reset at the end.
		/// </summary>
		public static void GS_FOLLOWCHAR_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_FOLLOWCHAR_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_FOLLOWCHAR_ACK>();

			if (kRecvPacket.i16Result > 0)
			{
				NrCharUser kUserChar = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;
				if (kUserChar != null && kUserChar.m_kCharMove != null)
				{
					// The x and z coordinates are cast to short, so any fractional part is
					// dropped.
					kUserChar.m_kCharMove.AutoMoveTo(kRecvPacket.i16DunID,
													(short)kRecvPacket.pos.x,
													(short)kRecvPacket.pos.z, true);

					//대장 세팅
					kUserChar.SetFollowCharPersonID(kRecvPacket.i64CID, TKString.NEWString(kRecvPacket.Name));

					// The dialog is closed and then loaded again, so it is rebuilt with the new
					// target.
					NrTSingleton<FormsManager>.Instance.CloseForm(G_ID.CHANGE_FOLLOWER_DLG);
					NrTSingleton<FormsManager>.Instance.LoadForm(G_ID.CHANGE_FOLLOWER_DLG);
				}
			}
			else
			{
				string message;

				switch (kRecvPacket.i16Result)
				{
					case // H_RESULT_COMMANDER_NOT_EXIST
					-1:
						message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("332");
						string sMessage = string.Empty;
						// The two failure texts fill their name token under different keys, "User
						// Name" here and "username" below. Each key must match its own text.
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sMessage, new object[] { message, "User Name", TKString.NEWString(kRecvPacket.Name) });
						Main_UI_SystemMessage_UGUI.ADDMessage(sMessage, SYSTEM_MESSAGE_TYPE.CHARACTER_BAD_MSG);
						break;

					case // 대장으로 지정하려는 DB서버로 Request
					-2:
						message = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1543");
						string Message = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref Message, new object[] { message, "username", TKString.NEWString(kRecvPacket.Name) });
						Main_UI_SystemMessage_UGUI.ADDMessage(Message, SYSTEM_MESSAGE_TYPE.CHARACTER_BAD_MSG);
						break;

					default:
						break;
				}

				// Any non-positive result, including 0 and codes the switch does not list, clears
				// the follow target.
				NrCharUser kUserChar = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;
				if (kUserChar != null)
				{
					kUserChar.SetFollowCharPersonID(0, string.Empty);
				}
			}

			//대장 설정 변경 완료
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_bRequestFollowCharPos = false;
		}

		//도움 받은 부사령관 정보 요청
		public static void GS_FRIEND_HELPSOLINFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			// Each record replaces, rather than adds to, the soldier's pending help exp. Records
			// for soldiers not found are still read, so the stream stays aligned.
			GS_FRIEND_HELPSOLINFO_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_FRIEND_HELPSOLINFO_ACK>();

			HELPSOL_EXPINFO HelpSolExpInfo;

			NrPersonInfoUser kPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);

			for ( int i = 0 ; i < kRecvPacket.ui8HelpSol_ExpCount; ++i )
			{
				HelpSolExpInfo = kDeserializePacket.GetPacket<HELPSOL_EXPINFO>();
				NkSoldierInfo kSoldier = kPersonInfo.GetSoldierInfoFromSolID(HelpSolExpInfo.i64SolID);

				if (kSoldier != null)
				{
					kSoldier.AddHelpExp = HelpSolExpInfo.i64Exp;
					// HelpSolUse is only ever set to true here. A zero use count leaves the flag
					// as it was.
					if(HelpSolExpInfo.i32UseCount > 0)
						kSoldier.HelpSolUse = true;
				}
			}
		}

		//도움 받는 부사령관 설정
		public static void GS_FRIEND_HELPSOL_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			// On success this links the friend to the soldier, announces it when the friend is in
			// the friend list, and refreshes an open clan dialog.
			GS_FRIEND_HELPSOL_SET_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_FRIEND_HELPSOL_SET_ACK>();

			NrPersonInfoUser kPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);

			if (kRecvPacket.i32Result == 0)
			{
				NkSoldierInfo kSoldier = kPersonInfo.GetSoldierInfoFromSolID(kRecvPacket.i64SolID);

				if (kSoldier != null)
				{
					kSoldier.SetFriendPersonID(kRecvPacket.i64FriendPersonID);

					//도움사용여부
					if (kRecvPacket.byHelpSolUse > 0)
						kSoldier.HelpSolUse = true;

					// The announcement needs both the soldier and the friend entry. Without
					// either, the link change happens silently.
					USER_FRIEND_INFO kInfo = (USER_FRIEND_INFO)NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().m_kFriendInfo.GetFriend(kRecvPacket.i64FriendPersonID);

					if (kInfo != null)
					{
						string sMsg = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("41");
						string sTemmp = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sTemmp, new object[] { sMsg, "username", TKString.NEWString(kInfo.szName), "solname", kSoldier.GetName() });
						Main_UI_SystemMessage_UGUI.ADDMessage(sTemmp, SYSTEM_MESSAGE_TYPE.FRIEND_BAD_MSG);
					}
				}

				// The clan dialog is refreshed even when the soldier was not found.
				ClanDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
				if (dlg != null)
				{
					dlg.SetData(ClanDlg_UGUI.ListTab.UNSPECIFIED);
				}
			}
			else
			{
				string sMsg = string.Empty;

				switch (kRecvPacket.i32Result)
				{
					// Only result 400 has a message. Any other failure leaves sMsg empty, and
					// nothing is shown.
					case 400:
						{
							sMsg = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("623");
							break;
						}
				}

				if (sMsg != string.Empty)
					Main_UI_SystemMessage_UGUI.ADDMessage(sMsg, SYSTEM_MESSAGE_TYPE.CHARACTER_BAD_MSG);
			}
		}

		//도움 받는 부사령관 해제
		public static void GS_FRIEND_HELPSOL_UNSET_ACK(NkDeserializePacket kDeserializePacket)
		{
			// On success this reports the reward for the pending help exp, updates the counter
			// held in CHAR_DETAIL_9, and clears all help state from the soldier.
			GS_FRIEND_HELPSOL_UNSET_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_FRIEND_HELPSOL_UNSET_ACK>();

			if (kRecvPacket.i32Result == 0 )
			{
				string strResult = string.Empty;
				string strTemp = string.Empty;

				NrPersonInfoUser kPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
				NkSoldierInfo kSoldier = kPersonInfo.GetSoldierInfoFromSolID(kRecvPacket.i64SolID);

				NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
				if (kMyCharInfo == null)
				{
					// If the character info is missing, nothing is changed and no dialog is
					// refreshed.
					return;
				}

				if (kSoldier != null)
				{
					USER_FRIEND_INFO kInfo = (USER_FRIEND_INFO)NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().m_kFriendInfo.GetFriend(kRecvPacket.i64FriendPersonID);

					if (kInfo != null)
					{
						string sMsg = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("43");
						string sTemmp = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sTemmp, new object[] { sMsg, "username", TKString.NEWString(kInfo.szName) });
						Main_UI_SystemMessage_UGUI.ADDMessage(sTemmp, SYSTEM_MESSAGE_TYPE.FRIEND_BAD_MSG);
					}
					
					kMyCharInfo.SetCharDetail((int)eCHAR_DETAILS.CHAR_DETAIL_9, kRecvPacket.i64CharDetailCount_HelpSolGiveItem);
					long iCount = kMyCharInfo.GetCharDetail((int)eCHAR_DETAILS.CHAR_DETAIL_9);

					// A reward message is built only when the soldier had help exp pending. The
					// clearing below happens either way.
					if (kSoldier.AddHelpExp > 0)
					{
						// At or above max level the exp is zeroed before the message is built.
						// Example: a soldier at level 60 of 60 with 500 pending help exp shows 0
						// exp in the message.
						if (kSoldier.GetSolMaxLevel() <= kSoldier.GetLevel())
							kSoldier.AddHelpExp = 0;

						switch (kRecvPacket.byRewardType)	//  0:exp 1:item 2:zen
						{
							case 0:
								{
									strResult = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("612");
									NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTemp, new object[] { strResult, "solname", kSoldier.GetName(), kSoldier.GetName(), "exp", ((long)kSoldier.AddHelpExp).ToString() });
									break;
								}
							case 1:
								{
									COMMON_CONSTANT_Manager kCommonConstantManager = COMMON_CONSTANT_Manager.GetInstance();
									strResult = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("85");

									int iItemUnique = kCommonConstantManager.GetValue(eCOMMON_CONSTANT.CON_HELP_ITEM_UNIQUE);
									int iItemCount = kCommonConstantManager.GetValue(eCOMMON_CONSTANT.CON_HELP_ITEM_COUNT);
									string sItemName = NrTSingleton<ItemManager>.Instance.GetItemNameByItemUnique(iItemUnique);
									NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTemp, new object[] { strResult, "itemname", sItemName, "itemnum", iItemCount.ToString(), "solname", kSoldier.GetName(), kSoldier.GetName(), "exp", ((long)kSoldier.AddHelpExp).ToString() });
									break;
								}
							case 2:
								{
									strResult = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("613");
									NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTemp, new object[] { strResult, "gold", kRecvPacket.i64GiveMoney, "solname", kSoldier.GetName(), kSoldier.GetName(), "exp", ((long)kSoldier.AddHelpExp).ToString() });
									// The money shown is replaced by the server's total, not
									// increased by the given amount.
									NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_Money = kRecvPacket.i64TotalMoney;
									break;
								}
							default:
								break;
						}

						if (strTemp != string.Empty)
							Main_UI_SystemMessage_UGUI.ADDMessage(strTemp, SYSTEM_MESSAGE_TYPE.FRIEND_BAD_MSG);
					}

					// These three resets unlink the friend whether or not a reward was shown.
					kSoldier.AddHelpExp = 0;
					kSoldier.HelpSolUse = false;
					kSoldier.SetFriendPersonID(0);
				}

				ClanDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
				if (dlg != null)
				{
					dlg.SetData(ClanDlg_UGUI.ListTab.UNSPECIFIED);
				}
			}
			else if (kRecvPacket.i32Result == 31)
			{
				// Result 31 shows its notice with the default message type. Any other failure code
				// is ignored.
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("46"));
			}
			else if (kRecvPacket.i32Result == -5)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5050"), SYSTEM_MESSAGE_TYPE.CHARACTER_BAD_MSG);
			}
		}

		//도움받는 부사령관 경험치 주기
		public static void GS_FRIEND_HELPSOL_EXP_GIVE_ACK(NkDeserializePacket kDeserializePacket)
		{
			// Works like the unset reply but keeps the friend link. Only the pending help exp is
			// cleared after the reward message.
			GS_FRIEND_HELPSOL_EXP_GIVE_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_FRIEND_HELPSOL_EXP_GIVE_ACK>();

			if (kRecvPacket.i32Result == 0)
			{
				string strResult = string.Empty;
				string strTemp = string.Empty;

				NrPersonInfoUser kPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
				NkSoldierInfo kSoldier = kPersonInfo.GetSoldierInfoFromSolID(kRecvPacket.i64SolID);

				NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
				if (kMyCharInfo == null)
				{
					return;
				}

				if (kSoldier != null)
				{
					if (kSoldier.GetSolMaxLevel() <= kSoldier.GetLevel())
						kSoldier.AddHelpExp = 0;

					switch (kRecvPacket.byRewardType)	//  0:exp 1:item 2:zen
					{
						case 0:
							{
								strResult = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("612");
								NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTemp, new object[] { strResult, "solname", kSoldier.GetName(), kSoldier.GetName(), "exp", ((long)kSoldier.AddHelpExp).ToString() });
								break;
							}
						case 1:
							{
								strResult = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("85");
								COMMON_CONSTANT_Manager kCommonConstantManager = COMMON_CONSTANT_Manager.GetInstance();
								int iItemUnique = kCommonConstantManager.GetValue(eCOMMON_CONSTANT.CON_HELP_ITEM_UNIQUE);
								int iItemCount = kCommonConstantManager.GetValue(eCOMMON_CONSTANT.CON_HELP_ITEM_COUNT);
								string sItemName = NrTSingleton<ItemManager>.Instance.GetItemNameByItemUnique(iItemUnique);
								NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTemp, new object[] { strResult, "itemname", sItemName, "itemnum", iItemCount.ToString(), "solname", kSoldier.GetName(), kSoldier.GetName(), "exp", ((long)kSoldier.AddHelpExp).ToString() });
								break;
							}
						case 2:
							{
								// A zen reward of zero shows no message and leaves the money
								// untouched.
								if (kRecvPacket.i64GiveMoney > 0)
								{
									strResult = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("613");
									NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTemp, new object[] { strResult, "gold", kRecvPacket.i64GiveMoney, "solname", kSoldier.GetName(), kSoldier.GetName(), "exp", ((long)kSoldier.AddHelpExp).ToString() });
									NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_Money = kRecvPacket.i64TotalMoney;
								}
								break;
							}
					}

					if ( strTemp != string.Empty )
						Main_UI_SystemMessage_UGUI.ADDMessage(strTemp, SYSTEM_MESSAGE_TYPE.FRIEND_BAD_MSG);

					kSoldier.AddHelpExp = 0;
				}

				// The CHAR_DETAIL_9 counter is updated even when the soldier was not found.
				kMyCharInfo.SetCharDetail((int)eCHAR_DETAILS.CHAR_DETAIL_9, kRecvPacket.i64CharDetailCount_HelpSolGiveItem);
			}
			else if (kRecvPacket.i32Result == 31)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("46"));
			}
		}

		//도움 받는 부사령관 정보 변경 알림
		public static void GS_FRIEND_HELPSOLINFO_UPDATE_NFY(NkDeserializePacket kDeserializePacket)
		{
			// Copies the friend's lent-soldier info onto the friend entry. If the same person is a
			// guild member, the info is also stored on that member and an open clan dialog is
			// refreshed.
			GS_FRIEND_HELPSOLINFO_UPDATE_NFY kRecvPacket = kDeserializePacket.GetPacket<GS_FRIEND_HELPSOLINFO_UPDATE_NFY>();
			USER_FRIEND_INFO kInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.GetFriend(kRecvPacket.i64FriendPersonID);

			if (kInfo != null)
			{
				kInfo.FriendHelpSolInfo = kRecvPacket.FriendHelpSolInfo;
			}

			NewGuildMember kGuildMember = null;
			kGuildMember = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(kRecvPacket.i64FriendPersonID);
			if (kGuildMember != null)
			{
				USER_NEWGUILDHELPSOL_INFO DonatedSurvivor = new USER_NEWGUILDHELPSOL_INFO();

				DonatedSurvivor.nPersonID = kRecvPacket.i64FriendPersonID;
				// The guild record starts as unused. bySolGrade from the friend info is stored in
				// the bySolRank field.
				DonatedSurvivor.ui8HelpUse = 0;
				DonatedSurvivor.GuildHelpSolInfo.i64HelpSolID = kRecvPacket.FriendHelpSolInfo.i64HelpSolID;
				DonatedSurvivor.GuildHelpSolInfo.i32SolKind = kRecvPacket.FriendHelpSolInfo.i32SolKind;
				DonatedSurvivor.GuildHelpSolInfo.bySolRank = kRecvPacket.FriendHelpSolInfo.bySolGrade;
				DonatedSurvivor.GuildHelpSolInfo.iSolLevel = kRecvPacket.FriendHelpSolInfo.iSolLevel;
				DonatedSurvivor.GuildHelpSolInfo.i32SolFightPower = kRecvPacket.FriendHelpSolInfo.i32SolFightPower;
				DonatedSurvivor.GuildHelpSolInfo.ui8InfiBattleAttackSolPos = kRecvPacket.FriendHelpSolInfo.ui8InfiBattleAttackSolPos;
				DonatedSurvivor.GuildHelpSolInfo.ui8InfiBattleDefenseSolPos = kRecvPacket.FriendHelpSolInfo.ui8InfiBattleDefenseSolPos;
				DonatedSurvivor.GuildHelpSolInfo.ui8BaronNodeAttackSolPos = kRecvPacket.FriendHelpSolInfo.ui8BaronNodeAttackSolPos;
				DonatedSurvivor.GuildHelpSolInfo.ui8BaronNodeDefenseSolPos = kRecvPacket.FriendHelpSolInfo.ui8BaronNodeDefenseSolPos;

				kGuildMember.SetDonatedSurvivor(DonatedSurvivor);
			}

			ClanDlg_UGUI clanDlg = null;
			clanDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
			if (clanDlg != null)
			{
				clanDlg.SetData(ClanDlg_UGUI.ListTab.UNSPECIFIED);
			}
		}

		//도움 받는 부사령관 경험치 변경
		public static void GS_FRIEND_HELPSOL_ADDEXP_UPDATE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_FRIEND_HELPSOL_ADDEXP_UPDATE_NFY kRecvPacket = kDeserializePacket.GetPacket<GS_FRIEND_HELPSOL_ADDEXP_UPDATE_NFY>();
			NrPersonInfoUser kPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
			NkSoldierInfo kSoldier = kPersonInfo.GetSoldierInfoFromSolID(kRecvPacket.i64SolID);

			if (kSoldier != null)
			{
				// The packet value replaces the pending exp. It is not added to it.
				kSoldier.AddHelpExp = kRecvPacket.i64AddExp;

				//도움사용여부
				if (kRecvPacket.byHelpSolUse > 0)
					kSoldier.HelpSolUse = true;
			}
		}

		//친구 페이스북 정보
		public static void GS_FACEBOOK_FRIENDINFO_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_FACEBOOK_FRIENDINFO_GET_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_FACEBOOK_FRIENDINFO_GET_ACK>();
			
			for (int i = 0; i < kRecvPacket.InfoCount; ++i)
			{
			}
		}

		public static void GS_FRIEND_HELPSOL_USE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_FRIEND_HELPSOL_USE_NFY kRecvPacket = kDeserializePacket.GetPacket<GS_FRIEND_HELPSOL_USE_NFY>();
			USER_FRIEND_INFO kInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.GetFriend(kRecvPacket.i64FriendPersonID);

			if (kInfo != null)
			{
				// Notices for people not in the friend list are ignored.
				kInfo.ui8HelpUse = kRecvPacket.ui8HelpSolUse;
			}
		}

		//친구 정보
		public static void GS_FRIEND_DETAILINFO_ACK(NkDeserializePacket kDeserializePacket)
		{
		}

		public static void GS_FTUE_GET_MODULES_ACK(NkDeserializePacket kDeserializePacket)
		{
			// Progress is cleared before reading, so a module missing from this reply keeps no
			// earlier state.
			NrTSingleton<FtueSystem.Manager>.Instance.ClearModuleProgress();

			GS_FTUE_GET_MODULES_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_FTUE_GET_MODULES_ACK>();
			for (int i = 0; i < kRecvPacket.i16ModuleCount; ++i)
			{
				GS_FTUE_MODULE_STATE moduleState = kDeserializePacket.GetPacket<GS_FTUE_MODULE_STATE>();
				NrTSingleton<FtueSystem.Manager>.Instance.SetModuleState( TKString.NEWString( moduleState.szModuleName ), TKString.NEWString( moduleState.szStateName ) );
			}
			// The loaded event fires once, after every module state has been set.
			NrTSingleton<FtueSystem.Manager>.Instance.m_onModulesLoaded.Invoke();
		}

		public static void GS_SOLDIER_CHANGE_POSTYPE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_SOLDIER_CHANGE_POSTYPE_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_SOLDIER_CHANGE_POSTYPE_ACK>();

			NrPersonInfoUser kPersonInfoUser = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
			if (kPersonInfoUser == null)
				return;

			// The local soldier data is changed first, so the dialogs below see the new position.
			kPersonInfoUser.ChangeSolPosType(kRecvPacket.SolID, kRecvPacket.SolPosType, kRecvPacket.SolPosIndex, kRecvPacket.MilitaryUnique, kRecvPacket.BattlePos, kRecvPacket.ResourceNodePositionIndex);

			ManageSquadsDlg_UGUI ManageSquadsDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_SQUADS_DLG) as ManageSquadsDlg_UGUI;
			if (null != ManageSquadsDlg)
			{
				// An open squad or loadout dialog gets SendNextCampaignPosTypeRequest after this
				// reply is applied. Its next position change then follows this reply.
				ManageSquadsDlg.SendNextCampaignPosTypeRequest();
			}
			BattleLoadoutDlg_UGUI BattleLoadoutDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
			if (null != BattleLoadoutDlg)
			{
				BattleLoadoutDlg.SendNextCampaignPosTypeRequest();
			}
			BattleLoadoutDlg_UGUI battleLoadoutDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
			if (battleLoadoutDlg != null)
			{
				// The loadout dialog is told to send its next request before it handles this
				// reply.
				battleLoadoutDlg.OnRecv_GS_SOLDIER_CHANGE_POSTYPE_ACK();
			}
			CharacterSelectorDlg_UGUI characterSelectorDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHARACTER_SELECTOR_DLG) as CharacterSelectorDlg_UGUI;
			if( characterSelectorDlg != null)
			{
				characterSelectorDlg.OnRecv_GS_SOLDIER_CHANGE_POSTYPE_ACK( kRecvPacket.SolID );
			}

		}

		//////////////////////////////////////////////////////////////////////////

		//	길드 가입 승인 통보
		public static void OnPushGuildMember(System.Object EventObject)
		{
		}


		public static void GS_MILITARY_REMOVE_ACK(NkDeserializePacket kDeserializePacket)
		{
		}

		public static void GS_SOLDIER_CHANGE_BATTLEPOS_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_SOLDIER_CHANGE_BATTLEPOS_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_SOLDIER_CHANGE_BATTLEPOS_ACK>();

			NrPersonInfoUser kPersonInfoUser = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
			if (kPersonInfoUser == null)
				return;

			// The packet carries six fixed slots. A slot whose soldier is not found is skipped.
			// Example: with SolID {11, 0, 12, …}, the soldiers with IDs 11 and 12 get BattlePos[0]
			// and BattlePos[2].
			for (int i = 0; i < 6; ++i)
			{
				NkSoldierInfo kSoldierInfo = kPersonInfoUser.GetSoldierInfoFromSolID(kRecvPacket.SolID[i]);
				if (null == kSoldierInfo)
					continue;

				kSoldierInfo.SetBattlePos((short)kRecvPacket.BattlePos[i]);
			}
		}

		public static void GS_SOLDIER_ACTIVE_ACK(NkDeserializePacket kDeserializePacket)
		{
			// Swaps the soldier in active slot Index with ActiveSolID from the ready list. The
			// slot object is reused: it is emptied, then filled from the ready soldier, and that
			// soldier is then removed from the ready list.
			GS_SOLDIER_ACTIVE_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_SOLDIER_ACTIVE_ACK>();

			NrPersonInfoUser kPersonInfoUser = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
			if (kPersonInfoUser == null)
				return;

			NkSoldierInfo kOldSoldierInfo = kPersonInfoUser.GetSoldierInfo(kRecvPacket.Index);
			NkReadySolList kReadCharList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
			
			if (kOldSoldierInfo != null)
			{
				// The old soldier is moved out only if it is the one the server named as going to
				// the ready list.
				if (kOldSoldierInfo.GetSolID() > 0 && kOldSoldierInfo.GetSolID() == kRecvPacket.ReadySolID)
				{
					kOldSoldierInfo.SetSolPosType(0);
					kOldSoldierInfo.SetSolPosIndex(0);

					// The slot is handed to the ready list before Init resets it. Swapping these
					// two calls would hand over a reset slot.
					kReadCharList.AddSolInfo(kOldSoldierInfo);

					kOldSoldierInfo.Init();
				}
			}

			NkSoldierInfo kNewSoldierInfo = kReadCharList.GetSolInfo(kRecvPacket.ActiveSolID);
			if (kNewSoldierInfo != null)
			{
				kNewSoldierInfo.SetSolPosType(1);
				kNewSoldierInfo.SetSolPosIndex((byte)kRecvPacket.Index);

				// The new soldier's data is written into the existing slot object, not into a new
				// one.
				kOldSoldierInfo.Set(kNewSoldierInfo);

				kOldSoldierInfo.SetBattlePos((short)kRecvPacket.BattlePos);
			}

			// The ready soldier is deleted even when it was not found above.
			kReadCharList.DelSol(kRecvPacket.ActiveSolID);
		}
		
		/// <summary>
		/// 군인 모집 응답
		/// </summary>
		/// <param name="kDeserializePacket"></param>
		public static void GS_SOLDIER_RECRUIT_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_SOLDIER_RECRUIT_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_SOLDIER_RECRUIT_ACK>();

			if (kRecvPacket.i8bPosted == 1)
			{
				// A posted recruit updates the item in the inventory before the result is checked.
				// That update happens even for a failed recruit.
				NkUserInventory.GetInstance().SetInfo(kRecvPacket.kItem, -1);
				if (kRecvPacket.SolCount == 0)
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("685"), SYSTEM_MESSAGE_TYPE.CHARACTER_BAD_MSG);
				}
			}

			if (kRecvPacket.Result != (int)PROTOCOL.ErrorCode.MessageConstant.NONE)
			{
				UnityEngine.Debug.LogError("Failed to recriot soldier with result of: " + kRecvPacket.Result);
				// On a failure result none of the soldier or sub-data records are read.
				return;
			}

			NrPersonInfoUser personInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
			if (personInfo == null)
			{
				UnityEngine.Debug.LogError("Invalid person info when recruiting soldier");
				return;
			}

			var soldierTotalInfo = new SOLDIER_INFO();
			var soldierTotalInfoList = new SOLDIER_INFO[kRecvPacket.SolCount];
			
			// 용병 설정 업데이트 (용병 지급/파견 후 첫 정보 업데이트)
			for (int i = 0; i < kRecvPacket.SolCount; ++i)
			{
				SOLDIER_TOTAL_INFO kSolTotalInfo = kDeserializePacket.GetPacket<SOLDIER_TOTAL_INFO>();

				// Active soldiers fill their slot at SolPosIndex only if that slot is not already
				// valid. In both cases gear is marked received and stats are recomputed. All other
				// soldiers go to the ready list.
				if (kSolTotalInfo.SOLINFO.SolPosType == (byte)eMilitaryKind.MILITARY_ACTIVE)
				{
					NkSoldierInfo soldierInfo = personInfo.GetSoldierInfo(kSolTotalInfo.SOLINFO.SolPosIndex);
					if (soldierInfo != null)
					{
						if (soldierInfo.IsValid() == false)
						{
							soldierInfo.Set(kSolTotalInfo.SOLINFO);
							soldierInfo.SetBattleSkillInfo(kSolTotalInfo.BATTLESKILLINFO);
						}

						soldierInfo.SetReceivedEquipItem(true);
						soldierInfo.UpdateSoldierStatInfo();
					}
				}
				else
				{
					NkReadySolList readySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
					readySolList.AddSolInfo(kSolTotalInfo.SOLINFO, kSolTotalInfo.BATTLESKILLINFO);
				}

				// soldierTotalInfo is overwritten on each pass, so after the loop it holds the
				// last soldier read.
				soldierTotalInfo.Set(ref kSolTotalInfo.SOLINFO);
				
				if (null == soldierTotalInfoList[i])
				{
					soldierTotalInfoList[i] = new SOLDIER_INFO();
				}
				soldierTotalInfoList[i].Set(ref kSolTotalInfo.SOLINFO);

				NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;

				// 가차 gacha
				if( kRecvPacket.RecruitType == 0 )
				{
					SurvivorSatelliteTruck_UGUI pDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SURVIVORSATELLITETRUCK_DLG) as SurvivorSatelliteTruck_UGUI;
					if ( null != pDlg )
					{
						GachaSCResultDlg_UGUI ResultDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.GATCHA_SC_RESULT_DLG) as GachaSCResultDlg_UGUI;
						if ( null != ResultDlg )
						{
							ResultDlg.SetGachaResultSolID(soldierTotalInfoList[i].SolID);
						}
					}
				}
				else // 전투 battle
				{
					// Other recruit types add the soldier to the battle's checkpoint list when a
					// battle exists. Otherwise the soldier goes to an open starter shop.
					if (Battle.BATTLE != null)
					{
						Battle.BATTLE.checkpointSoldierList.Add(soldierTotalInfoList[i]);
					}
					else
					{
						var kShop = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.SHOP_PURCHASE_STARTER_DLG ) as Shop_Purchase_Starter_UGUI;
						
						if ( null != kShop )
						{
							kShop.SetSurvivor( soldierTotalInfoList[i] );
						}
					}
				}
			}

			// Sub-data records come after all soldier records. Records for unknown soldiers are
			// read and skipped.
			for (int i = 0; i < kRecvPacket.SolSubDataCount; ++i)
			{
				SOLDIER_SUBDATA kSolSubData = kDeserializePacket.GetPacket<SOLDIER_SUBDATA>();

				NkSoldierInfo kSolInfo = personInfo.GetSoldierInfoFromSolID(kSolSubData.nSolID);
				if (kSolInfo == null)
					continue;

				kSolInfo.SetSolSubData(kSolSubData.nSubDataType, kSolSubData.nSubDataValue);
			}
			
			// Follow-up handling gets the last soldier, the full list, the count and whether the
			// recruit was posted. The recruit event fires after that.
			SolRecruitAfter(soldierTotalInfo, soldierTotalInfoList, kRecvPacket.SolCount, (1 == kRecvPacket.i8bPosted));

			s_soldierRecruitAckEvent.Invoke();

			COMMON_CONSTANT_Manager kCommon_Constant_Manager = COMMON_CONSTANT_Manager.GetInstance();
			if (kCommon_Constant_Manager == null)
			{
				return;
			}
		}

		public static void GS_SOLDIER_EQUIPITEM_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_SOLDIER_EQUIPITEM_NFY kRecvPacket = kDeserializePacket.GetPacket<GS_SOLDIER_EQUIPITEM_NFY>();

			// Result 1 returns before any item record is read.
			if (kRecvPacket.Result == 1)
				return;

			int nItemCountSum = 0;
			// The items of all six slots arrive in one flat run, with each slot's items right
			// after those of earlier slots. Example: counts {2, 0, 3, …} give slot 0 items 0–1 and
			// slot 2 items 2–4.
			for (int i = 0; i < 6; ++i)
			{
				nItemCountSum += kRecvPacket.nItemCount[i];
			}

			ITEM[] kItems = new ITEM[nItemCountSum];
			for (int i = 0; i < nItemCountSum; ++i)
			{
				ITEM kInfo = kDeserializePacket.GetPacket<ITEM>();
				kItems[i] = kInfo;
			}

			int nIndex = 0;
			int nCurIndex = 0;

			NrCharUser kUserChar = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;
			if (kUserChar != null)
			{
				for (int i = 0; i < 6; ++i)
				{
					if (kRecvPacket.SolID[i] == 0)
					{
						// An empty or unknown slot still moves the running offset past its items,
						// so later slots stay aligned.
						nCurIndex += kRecvPacket.nItemCount[i];
						continue;
					}

					NkSoldierInfo kSoldierInfo = kUserChar.GetPersonInfo().GetSoldierInfoFromSolID(kRecvPacket.SolID[i]);
					if (kSoldierInfo == null)
					{
						nCurIndex += kRecvPacket.nItemCount[i];
						continue;
					}

					for (int j = 0; j < kRecvPacket.nItemCount[i]; ++j)
					{
						nIndex = j + nCurIndex;
						// This index check stops a slot from reading past the items that were
						// received.
						if (nIndex < 0 || nIndex >= nItemCountSum)
						{
							break;
						}
						kSoldierInfo.SetItem(kItems[nIndex]);
					}
					
					nCurIndex += kRecvPacket.nItemCount[i];

					// Gear is marked received and stats are recomputed only for soldiers that were
					// found.
					kSoldierInfo.SetReceivedEquipItem(true);
					kSoldierInfo.UpdateSoldierStatInfo();
				}
			}
		}
	}
}
