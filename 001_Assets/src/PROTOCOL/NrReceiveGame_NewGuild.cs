/*
 * Applies the server's guild replies and notifications on the client. Each static handler first
 * reads one typed header packet from the NkDeserializePacket. Handlers that carry lists then read
 * a counted series of sub-records from the same stream, in the order the header describes. Results
 * are written into the shared NewGuildManager singleton, the local character info, or the name
 * tags of characters that are currently loaded. Afterwards the handler refreshes whichever UGUI
 * forms FormsManager_UGUI currently holds. Non-zero result codes are mapped to notify text keys
 * and shown through Main_UI_SystemMessage_UGUI, and codes with no mapping produce no message in
 * most handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using GameData;
using GAME;
using PROTOCOL.GAME;
using PROTOCOL;
using Teldetec.Memory;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		/// <summary>
		/// Applies a rank change and, when i64PersonID_Swap is positive, a second member's rank in
		/// the same step. Each affected member gets its own system message.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_CHANGE_RANK_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_MEMBER_CHANGE_RANK_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_MEMBER_CHANGE_RANK_ACK>();
			// Only a zero result is handled, so a failed change leaves all state and UI untouched
			// and shows nothing.
			if (packet.i32Result == 0)
			{
				string buffer = string.Empty;
				string szName = string.Empty;
				string szChangedRank = string.Empty;
				string szCurrentRank = string.Empty;
				if (0 < packet.i64PersonID_ChangeRank)
				{
					// The old rank text has to be read before ChangeMemberRank overwrites the
					// stored rank. Otherwise position1 and position2 would both show the new rank.
					// For example, a member moving from rank A to rank B yields position1 = A's
					// text and position2 = B's text.
					szChangedRank = NrTSingleton<NewGuildManager>.Instance.GetMemberRankText(packet.i64PersonID_ChangeRank);
					szCurrentRank = NrTSingleton<NewGuildManager>.Instance.GetRankText((NewGuildDefine.eNEWGUILD_MEMBER_RANK)packet.i8NewRank);
					NrTSingleton<NewGuildManager>.Instance.ChangeMemberRank(packet.i64PersonID_ChangeRank, (NewGuildDefine.eNEWGUILD_MEMBER_RANK)packet.i8NewRank);
					szName = TKString.NEWString(packet.strCharNameChangeRank);
					buffer = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("538");
					// buffer is both the template and the ref output, so the placeholders are
					// replaced in the text just fetched for this member.
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref buffer, buffer, "targetname", szName, "position1", szChangedRank, "position2", szCurrentRank);
					Main_UI_SystemMessage_UGUI.ADDMessage(buffer);
				}
				// This is the same sequence for the second member, using the swap fields. A
				// PersonID of 0 or less means there is no second member to update.
				if (0 < packet.i64PersonID_Swap)
				{
					szChangedRank = NrTSingleton<NewGuildManager>.Instance.GetMemberRankText(packet.i64PersonID_Swap);
					szCurrentRank = NrTSingleton<NewGuildManager>.Instance.GetRankText((NewGuildDefine.eNEWGUILD_MEMBER_RANK)packet.ui8MemberRank_Swap);
					NrTSingleton<NewGuildManager>.Instance.ChangeMemberRank(packet.i64PersonID_Swap, (NewGuildDefine.eNEWGUILD_MEMBER_RANK)packet.ui8MemberRank_Swap);
					szName = TKString.NEWString(packet.strCharNameSwap);
					buffer = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("538");
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref buffer, buffer, "targetname", szName, "position1", szChangedRank, "position2", szCurrentRank);
					Main_UI_SystemMessage_UGUI.ADDMessage(buffer);
				}

				// 다이얼로그 갱신
				ClanDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
				if (dlg != null)
				{
					// The dialogs are refreshed after both ChangeMemberRank calls, so they read
					// the manager's already updated ranks.
					dlg.SetData(ClanDlg_UGUI.ListTab.UNSPECIFIED);
				}

				// 구단원에 데이터 갱신을 해준다
				RefreshPlayerProfiles(packet.i64PersonID_ChangeRank);

				// HUD 갱신
				Main_HUD_Dlg_UGUI dlg_hud = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
				if (dlg_hud != null)
				{
					dlg_hud.UpdatePlayerData();
				}
			}
		}

		/// <summary>
		/// Both paths hand the same packet and stream to SetClanList. The early return keeps the
		/// list from being applied twice when the HUD is waiting for creation.
		/// </summary>
		public static void GS_NEWGUILD_LIST_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_LIST_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_LIST_ACK>();

			//처음 다시 생성후 넘어온 구단 리스트 이니까 무조건 생성창 열면서 갱신함
			ClanListDlg_UGUI clanListDlg = null;
			Main_HUD_Dlg_UGUI mainDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
			if (mainDlg != null && mainDlg.IsWaitingForCreate())
			{
				// This is a direct cast, unlike the as-cast below. A form of another type here
				// raises InvalidCastException instead of being skipped.
				clanListDlg = (ClanListDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_LIST_DLG);
				if (clanListDlg != null)
				{
					clanListDlg.SetClanList(packet, kDeserializePacket);
				}

				return;
			}

			//생성창이 열려 있는 경우에는 다이얼로그에 리스트갱신
			clanListDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_LIST_DLG) as ClanListDlg_UGUI;
			if (clanListDlg != null)
			{
				clanListDlg.SetClanList(packet, kDeserializePacket);
			}
		}

		/// <summary>
		/// Rebuilds the local guild model from scratch. Clear runs first so that nothing from a
		/// previous guild survives. Then come the header, exactly i16NumGuildMembers member records
		/// and exactly i16NumGuildApplicants applicant records, in that stream order. FinishReset
		/// runs only after everything has been added.
		/// </summary>
		public static void GS_NEWGUILD_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_INFO_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_INFO_ACK>();

			NrTSingleton<NewGuildManager>.Instance.Clear();

			// 길드 정보를 넣고
			NrTSingleton<NewGuildManager>.Instance.AddGuildInfo(packet);

			// 구단원 정보를 넣고
			int nIdx = 0;
			// A count of zero or less reads no records. The applicant loop below reuses nIdx from
			// 0.
			for (nIdx = 0; nIdx < packet.i16NumGuildMembers; ++nIdx)
			{
				NEWGUILDMEMBER_INFO info = kDeserializePacket.GetPacket<NEWGUILDMEMBER_INFO>();
				NrTSingleton<NewGuildManager>.Instance.AddMemberInfo(info);
			}

			// 구단에 가입신청을 한 사용자 정보를 넣어준다
			for (nIdx = 0; nIdx < packet.i16NumGuildApplicants; ++nIdx)
			{
				NEWGUILDMEMBER_APPLICANT_INFO info = kDeserializePacket.GetPacket<NEWGUILDMEMBER_APPLICANT_INFO>();
				NrTSingleton<NewGuildManager>.Instance.AddApplicantInfo(info);
			}

			// 0 : 로비에서의 구단 이미지 로딩의 경우
			if (packet.i16LoadInfoType == 0)
			{
				// 케릭터의 닉네임에 구단을 붙여준다
				NrCharUser chobj = (NrCharUser)NrTSingleton<NkCharManager>.Instance.GetChar(1);
				if (chobj != null)
				{
					// When the manager's image flag is positive, the guild ID is passed as the
					// second argument. Otherwise 0 is passed there. The third argument is always
					// the packet's guild ID, a pattern repeated in GS_NEWGUILD_NAME_ACK and
					// GS_NEWGUILD_NAME_NFY.
					if (0 < NrTSingleton<NewGuildManager>.Instance.GetSetImage())
					{
						chobj.SetUserGuildName(NrTSingleton<NewGuildManager>.Instance.GetGuildName(), NrTSingleton<NewGuildManager>.Instance.GetGuildID(), packet.GuildInfo.i64GuildID);
					}
					else
					{
						chobj.SetUserGuildName(NrTSingleton<NewGuildManager>.Instance.GetGuildName(), 0, packet.GuildInfo.i64GuildID);
					}
					
				}
			}

			// 길드ID 기록
			if (packet.i16LoadInfoType == 2)
			{
				// 케릭터의 닉네임에 구단을 붙여준다
				NrCharUser chobj = (NrCharUser)NrTSingleton<NkCharManager>.Instance.GetChar(1);
				if (chobj != null)
				{
					//Analytics기록
					NrTSingleton<Analytics>.Instance.SetGuildID(packet.GuildInfo.i64GuildID);
				}
			}

			NrTSingleton<NewGuildManager>.Instance.FinishReset();
			// 길드 다이얼로그 정보 갱신
			ClanDlg_UGUI clanDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
			if (clanDlg != null)
			{
				clanDlg.SetData(ClanDlg_UGUI.ListTab.UNSPECIFIED);
			}
			else
			{
				//길드 가입했을때 보유하면 리스트창 데이터 초기화.
				ClanListDlg_UGUI clanListDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_LIST_DLG) as ClanListDlg_UGUI;
				if (clanListDlg != null)
				{
					clanListDlg.Initialize();
				}
				else
				{
					// Hud에 길드 엠블렘정보 갱신
					Main_HUD_Dlg_UGUI mainDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
					if (mainDlg != null)
					{
						mainDlg.UpdatePlayerData();
					}
				}
			}
		}

		/// <summary>
		/// LoadForm is used instead of GetForm, so this reply brings up the clan dialog itself.
		/// Member records are read only when that form is obtained. Entries that come back null are
		/// dropped from the list.
		/// </summary>
		public static void GS_NEWGUILD_DETAILINFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_DETAILINFO_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_DETAILINFO_ACK>();
			List<NEWGUILDMEMBER_INFO> members = new List<NEWGUILDMEMBER_INFO>();

			ClanDlg_UGUI clandlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
			if (clandlg != null)
			{
				for (int i = 0; i < packet.i16CurMemberNum; ++i)
				{
					NEWGUILDMEMBER_INFO member = kDeserializePacket.GetPacket<NEWGUILDMEMBER_INFO>();
					if (member != null)
					{
						members.Add(member);
					}
				}
				// For the player's own guild, the dialog switches to the member tab built from
				// NewGuildManager data, and the list read above is not used. For any other guild,
				// the received info, members and flag are shown.
				if (packet.i64GuildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID())
				{
					clandlg.SetData(ClanDlg_UGUI.ListTab.CLAN_MEMBERS);
				}
				else
				{
					clandlg.SetClanInfo(packet, members);
					clandlg.SetClanFlag(packet);
				}
			}
		}

		public static void GS_NEWGUILD_OTHERGUILDINFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_OTHERGUILDINFO_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_OTHERGUILDINFO_ACK>();
			// Only the packet's text form is logged, and no state changes.
			TsLog.Log(packet.ToString());
		}

		/// <summary>
		/// An invite result of 0, 1 or 6000 shows a message. Any other code is ignored. The name is
		/// decoded up front because two branches insert it.
		/// </summary>
		public static void GS_NEWGUILD_INVITE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_INVITE_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_INVITE_ACK>();
			string msg = string.Empty;
			string name = TKString.NEWString(packet.strInviteCharName);
			switch (packet.i32Result)
			{
				case 0:
					{
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("536"), "targetname", name);
						Main_UI_SystemMessage_UGUI.ADDMessage(msg);
					}
					break;
				case 1: // p_316 : 해당 유저 정보가 없습니다.
					Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("316"), SYSTEM_MESSAGE_TYPE.CENTER_LONG_SYSTEM_MSG);
					break;
				case 6000: // 초대 대상이 이미 구단원이예요.
					{
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("37"), "targetname", name);
						Main_UI_SystemMessage_UGUI.ADDMessage(msg);
					}
					break;
			}
		}

		public static void GS_NEWGUILD_APPLICANT_COUNT_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_APPLICANT_COUNT_GET_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_APPLICANT_COUNT_GET_ACK>();
			// Stores the applicant count as given, so the manager's count can go up or down with
			// each reply.
			NrTSingleton<NewGuildManager>.Instance.SetReadyApplicantCount((int)packet.i32ApplicantCount);
		}

		/// <summary>
		/// Runs two independent steps. First, the manager's image flag is set to 1 or 0, but only
		/// when the packet names the player's own guild. Second, the name tag of the character with
		/// i64PersonID is updated if that character is loaded, whichever guild it belongs to.
		/// </summary>
		public static void GS_NEWGUILD_NAME_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_NAME_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_NAME_ACK>();

			// A guild ID of 0 in the manager means no guild. The 0 < test keeps a packet carrying
			// guild ID 0 from matching.
			if (0 < NrTSingleton<NewGuildManager>.Instance.GetGuildID() && NrTSingleton<NewGuildManager>.Instance.GetGuildID() == packet.i64GuildID)
			{
				if (0 < packet.ui8SetImage)
				{
					NrTSingleton<NewGuildManager>.Instance.SetImage(1);
				}
				else
				{
					NrTSingleton<NewGuildManager>.Instance.SetImage(0);
				}
			}

			NrCharUser user = (NrCharUser)NrTSingleton<NkCharManager>.Instance.GetCharByPersonID(packet.i64PersonID);
			if (user != null)
			{
				if (0 < packet.ui8SetImage)
				{
					user.SetUserGuildName(TKString.NEWString(packet.strGuildName), packet.i64GuildID, packet.i64GuildID);
				}
				else
				{
					user.SetUserGuildName(TKString.NEWString(packet.strGuildName), 0, packet.i64GuildID);
				}
			}
		}

		public static void GS_NEWGUILD_DEL_NAME_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_DEL_NAME_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_DEL_NAME_ACK>();
			NrCharUser user = (NrCharUser)NrTSingleton<NkCharManager>.Instance.GetCharByPersonID(packet.i64PersonID);
			if (user != null)
			{
				// Clears the guild name, the emblem ID argument and the guild ID together, so no
				// guild is shown on that character.
				user.SetUserGuildName(string.Empty, 0, 0);
			}
		}

		public static void GS_NEWGUILD_APPLICANT_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			// 구단에 가입 신청한 사람의 정보 리스트가 온다.
			// 클라이언트에서 즉시 사용할 것이 아니라서 무시한다.
		}

		/// <summary>
		/// Works like GS_NEWGUILD_NAME_ACK, with one more condition. The manager's image flag
		/// changes only when the packet's PersonID is the local character's own.
		/// </summary>
		public static void GS_NEWGUILD_NAME_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_NAME_NFY packet = kDeserializePacket.GetPacket<GS_NEWGUILD_NAME_NFY>();
			NrMyCharInfo mychar = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			if (mychar.m_PersonID == packet.PersonID && NrTSingleton<NewGuildManager>.Instance.GetGuildID() != 0 && NrTSingleton<NewGuildManager>.Instance.GetGuildID() == packet.i64GuildID)
			{
				if (packet.bGuildPortrait == true)
				{
					NrTSingleton<NewGuildManager>.Instance.SetImage(1);
				}
				else
				{
					NrTSingleton<NewGuildManager>.Instance.SetImage(0);
				}
			}

			NrCharUser user = (NrCharUser)NrTSingleton<NkCharManager>.Instance.GetCharByPersonID(packet.PersonID);
			if (user != null)
			{
				if (packet.bGuildPortrait == true)
				{
					user.SetUserGuildName(TKString.NEWString(packet.szGuildName), packet.i64GuildID, packet.i64GuildID);
				}
				else
				{
					user.SetUserGuildName(TKString.NEWString(packet.szGuildName), 0, packet.i64GuildID);
				}
			}
		}

		/// <summary>
		/// Drops the WebFileCache entry stored under the guild's portrait URL, which NkCharManager
		/// derives from the guild ID.
		/// </summary>
		public static void GS_NEWGUILD_MARK_RESET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_MARK_RESET_NFY packet = kDeserializePacket.GetPacket<GS_NEWGUILD_MARK_RESET_NFY>();
			string szURL = NrTSingleton<NkCharManager>.Instance.GetGuildPortraitURL(packet.i64GuildID);
			WebFileCache.RemoveEventItem(szURL);
		}

		public static void GS_NEWGUILD_CHANGE_LEVEL_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_CHANGE_LEVEL_ACK Package = kDeserializePacket.GetPacket<GS_NEWGUILD_CHANGE_LEVEL_ACK>();
			string szMessage = string.Empty;
			// The new level is written into the count placeholder of the notice text.
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref szMessage, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("399"), "count", Package.i16Level);
			Main_UI_SystemMessage_UGUI.ADDMessage(szMessage);
		}

		/// <summary>
		/// 대장이 Start 버튼 눌러서 베론방 열리는 것 , 성공해서 게임 상태 바뀐후에 실제 정보는 ROOMINFO 로 받는다.
		/// </summary>
		public static void GS_NEWGUILD_BOSS_OPENROOM_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_BOSS_OPENROOM_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_BOSS_OPENROOM_ACK>();

			// On success nothing happens here. Per the summary, the room state arrives later
			// through GS_NEWGUILD_BOSS_ROOMINFO_ACK.
			if (packet.i32Result == 0)
			{
				//성공
			}
			else
			{
				string szMessage = string.Empty;

				// Codes 2 and 3 share one text key. Any code not listed leaves szMessage empty,
				// and the check below then shows nothing.
				if (packet.i32Result == 1)
				{
					// p_596 : 알림:공략 신청이 마감되어 처리할 수 없습니다.
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("596");
				}
				else if (packet.i32Result == 2)
				{
					// p_554 : 공략에 참가할 수 없습니다.
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("554");
				}
				else if (packet.i32Result == 3)
				{
					// p_554 : 공략에 참가할 수 없습니다.
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("554");
				}
				else if (packet.i32Result == 11)
				{
					// 베론 공략 열 수 없음
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("561");
				}
				else if (packet.i32Result == 15)
				{
					// p_599 : 알림:공략에 참가한 인원이 2명이상이어야 시작할 수 있습니다.
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("599");
				}

				if (szMessage != string.Empty)
					Main_UI_SystemMessage_UGUI.ADDMessage(szMessage, SYSTEM_MESSAGE_TYPE.CENTER_SHORT_SYSTEM_MSG);
			}
		}

		/// <summary>
		/// 리퀘스트에 대한 ACK 가 아닌, 수시로 날아오는 룸 정보
		/// </summary>
		public static void GS_NEWGUILD_BOSS_ROOMINFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_BOSS_ROOMINFO_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_BOSS_ROOMINFO_ACK>();

			// Only codes 4 and 16 produce a message. Every other non-zero code is silently
			// ignored.
			if (packet.i32Result == 0)
			{
				//성공
			}
			else
			{
				string szMessage = string.Empty;

				//임시배를 따로 만드는 경우 해당 행동은 대장에게 날릴 필요가 없다.
				if (packet.i32Result == 4)
				{
					//그래도 메시지는 남겨 놓는다
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("596");
				}
				else if (packet.i32Result == 16)
				{
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("609");
				}
				if (szMessage != string.Empty)
					Main_UI_SystemMessage_UGUI.ADDMessage(szMessage, SYSTEM_MESSAGE_TYPE.CENTER_SHORT_SYSTEM_MSG);
			}
		}

		public static void GS_NEWGUILD_BOSS_ROOMCHECK_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_BOSS_ROOMCHECK_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_BOSS_ROOMCHECK_ACK>();

			if (packet.i32Result == 0)
			{
				//성공
			}
			else
			{
				string szMessage = string.Empty;

				// Codes 5 and 9 map to the same text key.
				if (packet.i32Result == 1)
				{
					// p_596 : 알림:공략 신청이 마감되어 처리할 수 없습니다.
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("596");
				}
				else if (packet.i32Result == 5)
				{
					// p_558 : "선택하신 방은 이금 만료되어 초기화 되었습니다.방 선택을 다시해주세요."
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("558");
				}
				else if (packet.i32Result == 6)
				{
					// "방선택은 1인 1방이며 이전 단계의 방을 먼저 선택해 주세요."
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("605");
				}
				else if (packet.i32Result == 9)  //신청된 방이 존재하지 않을때는... 
				{
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("558");
				}
				else if (packet.i32Result == 10) //무게초과를 여기로 받음.
				{
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("592");
				}

				// Unlike the room-open handler, an unmapped code is still shown as its raw number.
				// For example, a result of 7 displays "Result 7".
				if (szMessage != string.Empty)
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(szMessage, SYSTEM_MESSAGE_TYPE.CENTER_SHORT_SYSTEM_MSG);
				}
				else
				{
					szMessage = string.Format("Result {0}", packet.i32Result);
					Main_UI_SystemMessage_UGUI.ADDMessage(szMessage, SYSTEM_MESSAGE_TYPE.CENTER_SHORT_SYSTEM_MSG);
				}
			}
		}

		/// <summary>
		/// Maps battle-start failures, including the negative code -1. Any code that is not listed
		/// falls back to the raw "Result N" message, as in GS_NEWGUILD_BOSS_ROOMCHECK_ACK.
		/// </summary>
		public static void GS_NEWGUILD_BOSS_STARTBATTLE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_BOSS_STARTBATTLE_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_BOSS_STARTBATTLE_ACK>();

			if (packet.i32Result == 0)
			{
				//성공
			}
			else
			{
				string szMessage = string.Empty;

				if (packet.i32Result == 1)
				{
					// p_596 : 알림:공략 신청이 마감되어 처리할 수 없습니다.
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("596");
				}
				else if (packet.i32Result == 10) //무게초과를 여기로 받음.
				{
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("592");
				}
				else if (packet.i32Result == 8) //발판 부셨음
				{
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("559");
				}
				else if (packet.i32Result == 5) //체력, 무게 부족
				{
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("556");
				}
				else if (packet.i32Result == 9) //신청된 방이 존재하지 않을때는... 
				{
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("558");

				}
				else if (packet.i32Result == 16) //다른사람 발판을 부숨 이미 시작.
				{
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("609");
				}
				else if (packet.i32Result == -1)
				{
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5056");
				}

				if (szMessage != string.Empty)
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(szMessage, SYSTEM_MESSAGE_TYPE.CENTER_SHORT_SYSTEM_MSG);

				}
				else
				{
					szMessage = string.Format("Result {0}", packet.i32Result);
					Main_UI_SystemMessage_UGUI.ADDMessage(szMessage, SYSTEM_MESSAGE_TYPE.CENTER_SHORT_SYSTEM_MSG);
				}
			}
		}

		public static void GS_NEWGUILD_BOSS_GETREWARD_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_BOSS_GETREWARD_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_BOSS_GETREWARD_ACK>();

			string szMessage = string.Empty;
			string szText = string.Empty;
			// On success the server's post-reward balance replaces the local money value instead
			// of being added to it, so the client matches the server even if earlier local values
			// drifted.
			if (packet.i32Result == 0)
			{
				NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_Money = packet.i64AfterMoney;
				////구단 돈 보상을 받았습니다.
				if (packet.i64AddMoney > 0 && packet.i32ItemUnique1 > 0 && packet.i32ItemNum1 > 0)
				{
					szText = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("601");
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref szMessage, szText, "count", packet.i64AddMoney);
					Main_UI_SystemMessage_UGUI.ADDMessage(szMessage, SYSTEM_MESSAGE_TYPE.CENTER_SHORT_SYSTEM_MSG);
				}
				else
				{
					szText = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("600");
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref szMessage, szText, "count", packet.i64AddMoney);
					Main_UI_SystemMessage_UGUI.ADDMessage(szMessage, SYSTEM_MESSAGE_TYPE.CENTER_SHORT_SYSTEM_MSG);
				}
			}
			else
			{
				if (packet.i32Result == 12)
				{
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("593");
				}
				else if (packet.i32Result == 13)
				{
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("594");
				}
				else if (packet.i32Result == 14)
				{
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("595");
				}
				else if (packet.i32Result == -10)
				{
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("650");
				}
				else
				{
					// Every unlisted failure code uses the same text key as code 12, so every
					// failure gets a key looked up.
					szMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("593");
				}

				if (szMessage != string.Empty)
					Main_UI_SystemMessage_UGUI.ADDMessage(szMessage, SYSTEM_MESSAGE_TYPE.CENTER_SHORT_SYSTEM_MSG);
			}
		}

		/// <summary>
		/// A successful guild mail updates the balance from the server's after-value and shows a
		/// right-side notice. On any failure nothing is shown.
		/// </summary>
		public static void GS_MAILBOX_SEND_GUILD_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_MAILBOX_SEND_GUILD_ACK packet = kDeserializePacket.GetPacket<GS_MAILBOX_SEND_GUILD_ACK>();

			if (packet.i32Result == 0)
			{
				NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_Money = packet.i64AfterMoney;
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("510"), SYSTEM_MESSAGE_TYPE.RIGHT_LONG_SYSTEM_MSG);
			}

		}

		public static void GS_NEWGUILD_BOSS_MY_ROOMINFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_BOSS_MY_ROOMINFO_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_BOSS_MY_ROOMINFO_ACK>();

			NrMyCharInfo myInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;

			// A floor of 0 or less wipes the stored room list before adding. A positive floor
			// appends the new records to what is already stored.
			if (packet.i16Floor <= 0)
			{
				myInfo.InitGuildBossMyRoomInfo();
			}

			// Exactly i16NumMyGuildBossInfo records are read and stored, then the roster dialog,
			// if open, is told the data has arrived.
			for (short i = 0; i < packet.i16NumMyGuildBossInfo; i++)
			{
				NEWGUILD_MY_BOSS_ROOMINFO gbinfo = kDeserializePacket.GetPacket<NEWGUILD_MY_BOSS_ROOMINFO>();
				myInfo.AddGuildBossMyRoomInfo(gbinfo);
			}


			BaronNode_SetRosterDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BARONNODE_SET_ROSTER_DLG) as BaronNode_SetRosterDlg_UGUI;
			if (dlg != null)
			{
				dlg.OnRecvGuildBossOpenRoomAck();
			}

		}

		public static void GS_NEWGUILD_CHANGE_NAME_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_CHANGE_NAME_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_CHANGE_NAME_ACK>();

			// Only a zero result changes the stored guild name. Codes 0, 1 and -20 each show a
			// message, and any other code shows none.
			switch (packet.i32Result)
			{
				case 0:
					{
						NrTSingleton<NewGuildManager>.Instance.ChangeGuildName(TKString.NEWString(packet.strGuildName));
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("661"), SYSTEM_MESSAGE_TYPE.CENTER_SHORT_SYSTEM_MSG);
					}
					break;
				case 1: // p_660 : 중복된 이름이 존재합니다.: 
					Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("660"), SYSTEM_MESSAGE_TYPE.CENTER_SHORT_SYSTEM_MSG);
					break;
				case -20:  //이전과 같은 이름이다.  NRE_ERR_NOT_MATCH_PREVIOUS_GUILD_NAME
					Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("90"), SYSTEM_MESSAGE_TYPE.CENTER_SHORT_SYSTEM_MSG);
					break;
			}
		}

		public static void GS_NEWGUILD_NOTICE_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_NOTICE_SET_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_NOTICE_SET_ACK>();
			// The notice is stored in the manager only on success, and failures show nothing.
			if (packet.i32Result == 0)
			{
				string temp = TKString.NEWString(packet.strGuildNotice);
				NrTSingleton<NewGuildManager>.Instance.ChangeGuildNotice(temp);
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("92")); //p_92: 공지사항 내용이 변경되었습니다.
			}
		}

		public static void GS_NEWGUILD_HELPSOL_ACK(NkDeserializePacket kDeserializePacket)
		{
			//유저들이 누구나 구단원들에게 보상을 보낸다.
			GS_NEWGUILD_HELPSOL_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_HELPSOL_ACK>();

			GAME.USER_NEWGUILDHELPSOL_INFO helpinfo;

			NrPersonInfoUser personInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);

			// Each record is read from the stream before the member lookup. A donation for a
			// person who is not in the manager's member list is therefore consumed and skipped
			// without breaking the order of later records.
			for(int i=0; i<packet.ui8DonateCount; i++)
			{
				helpinfo = kDeserializePacket.GetPacket<GAME.USER_NEWGUILDHELPSOL_INFO>();


				NewGuildMember _Member = null;
				_Member = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(helpinfo.nPersonID);

				if (_Member != null)
				{
					_Member.SetDonatedSurvivor(helpinfo);
				}
				
				
			}

		}

		public static void GS_NEWGUILD_EMBLEM_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			// An emblem reply for any guild other than the one the manager currently holds is
			// ignored.
			GS_NEWGUILD_EMBLEM_GET_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_EMBLEM_GET_ACK>();
			// Ingame Message를 통하여 현재 사용자가 가입되어 있다고 판단되는 길드
            if (packet.i64GuildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID())
			{
				NrTSingleton<NewGuildManager>.Instance.SetEmblem( packet );

				// 길드 다이얼로그 정보 갱신
				ClanDlg_UGUI clanDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
				if (clanDlg != null)
				{
					// null is passed here instead of a detail packet, unlike
					// GS_NEWGUILD_DETAILINFO_ACK, after the manager has already been updated.
					clanDlg.SetClanFlag(null);
				}
			}
		}

		public static void GS_NEWGUILD_EMBLEM_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_EMBLEM_SET_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_EMBLEM_SET_ACK>();
			// Success does not apply the emblem locally. It sends GS_NEWGUILD_EMBLEM_GET_REQ for
			// the player's own guild, and the reply goes through GS_NEWGUILD_EMBLEM_GET_ACK above,
			// which stores the emblem and refreshes the dialog.
			if (packet.i32Result == 0)
			{
				// UI 변경
				GS_NEWGUILD_EMBLEM_GET_REQ data = new GS_NEWGUILD_EMBLEM_GET_REQ();
				data.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
				SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_NEWGUILD_EMBLEM_GET_REQ, data);
			}
			else
			{
				// Any non-zero result shows the same short center message, whatever the code.
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("730"), SYSTEM_MESSAGE_TYPE.CENTER_SHORT_SYSTEM_MSG);
			}
		}
	}
}
