/*
 * Drives the clan, leaderboard, message-of-the-day and intel codex screens the way a player would,
 * clicking and typing by scene path through a PlayerConsole, against a GameServerStandIn that
 * answers from the REPLIES script on a local port. The constructor resets forms, the player loop
 * and the guild singleton, builds the start scene and connects; Dispose undoes this, since the
 * singletons outlive each test. Receive hands the two scripted acks to their forms and counts
 * every packet, which WaitForReplies polls. Requests and Request poll the packets the server has
 * read, failing after 5 seconds. Most other acks are fed by calling the form's methods directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GAME;
using GameMessage;
using Player;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using ServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	// The clan list, create, dashboard, admin and leaderboard screens.
	[Collection("Engine")]
	public class ClanScreenTests : IDisposable
	{
		/// <summary>
		/// My character's person id, set in the constructor and given to the officer member that
		/// LoadMyClan adds.
		/// </summary>
		const long ME = 100;

		/// <summary>
		/// The list ack declares two clans and is followed by exactly two NEWGUILD_LIST_INFO
		/// records; the detail ack's i16CurMemberNum=2 matches its two member records, which
		/// Receive reads in a loop of that count. The two member ELOs, 2100 + 800, give the 2900
		/// reputation the first test asserts.
		/// </summary>
		const string REPLIES =
			"on GS_NEWGUILD_LIST_REQ\n" +
			"GS_NEWGUILD_LIST_ACK i16GuildListNum=2 i16ReqLevel=5 i64ReqMoney=500\n" +
			"+ NEWGUILD_LIST_INFO i64GuildID=77 strGuildName=Wolves i16CurGuildNum=12 i16MaxGuildNum=50 i32ELO=2100 i32GangPower=9000 ui8DecalID=3\n" +
			"+ NEWGUILD_LIST_INFO i64GuildID=78 strGuildName=Crows i16CurGuildNum=4 i16MaxGuildNum=50 i32ELO=800 i32GangPower=1200 ui8DecalID=1\n" +
			"on GS_NEWGUILD_DETAILINFO_REQ\n" +
			"GS_NEWGUILD_DETAILINFO_ACK i64GuildID=$i64GuildID i16CurMemberNum=2 strGuildName=Wolves strMasterName=Alina strGuildMessage=\"Raid at dawn\"\n" +
			"+ NEWGUILDMEMBER_INFO i64PersonID=200 strCharName=Alina ui8Rank=5 i16Level=31 i32ELO=2100 i32GangPower=1400 i64TerritoryID=5 strTerritoryName=Dockside\n" +
			"+ NEWGUILDMEMBER_INFO i64PersonID=300 strCharName=Boris ui8Rank=2 i16Level=9 i32ELO=800 i32GangPower=300 i64TerritoryID=8 strTerritoryName=\"Old Mill\"\n";

		/// <summary>
		/// Started in the constructor and stopped in Dispose; the tests read what it received
		/// through Requests and Request.
		/// </summary>
		readonly GameServerStandIn m_server;
		readonly PlayerConsole m_console;
		/// <summary>
		/// Count of every packet Receive has handled, of any type; it only grows, so WaitForReplies
		/// takes a running total.
		/// </summary>
		int m_nReceived;

		static FormsManager_UGUI Forms
		{
			get { return NrTSingleton<FormsManager_UGUI>.Instance; }
		}

		static NewGuildManager Guild
		{
			get { return NrTSingleton<NewGuildManager>.Instance; }
		}

		/// <summary>
		/// Order matters: forms and the loop are cleared before the scene is built, the factory is
		/// registered before any LoadForm, and texts and tables are loaded before a form reads
		/// them. The receive function is set only after the connection succeeds.
		/// </summary>
		public ClanScreenTests()
		{
			Forms.DeleteAll();
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			// Lets each PlayerLoop.RunFrame update the open forms, which Rows and Drag rely on.
			PlayerLoop.AddFrameHook(Forms.Update);
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			NrTSingleton<NrTextMgr>.Instance.LoadTexts();
			NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID = ME;
			// Level 12 is above the i16ReqLevel=5 that the scripted list ack announces.
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.PlayerLevel = 12;
			Guild.Clear();
			m_console = new PlayerConsole(1, false);

			m_server = new GameServerStandIn(REPLIES, null, TextWriter.Null);
			m_server.Start(0, 0, 0);
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_server.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
			NetReceiver.SetReceiveFunction(Receive);
		}

		/// <summary>
		/// Clears the shared singletons and inventory so the next test in the collection starts
		/// empty; the receive function is detached before the connection quits.
		/// </summary>
		public void Dispose()
		{
			Guild.Clear();
			NkUserInventory.GetInstance().Clear();
			Forms.DeleteAll();
			PlayerLoop.Reset();
			NetReceiver.SetReceiveFunction(null);
			BaseNet_Game.GetInstance().Quit();
			m_server.Stop();
		}

		// what the server sends, handled as GS_NEWGUILD_LIST_ACK / GS_NEWGUILD_DETAILINFO_ACK's handlers handle it
		int Receive(byte[] buffer, int index, PacketHeader header)
		{
			// The reader starts at index in the shared buffer; the byte count it has read is
			// returned so the caller knows how much of the buffer this packet used.
			NkDeserializePacket reader = new NkDeserializePacket(buffer, index);
			if (header.type == (int)eGAME_PACKET_ID.GS_NEWGUILD_LIST_ACK)
			{
				GS_NEWGUILD_LIST_ACK ack = reader.GetPacket<GS_NEWGUILD_LIST_ACK>();
				// The list form reads the trailing NEWGUILD_LIST_INFO records from the same reader
				// itself.
				ClanListDlg_UGUI list = Forms.GetForm(G_ID_UGUI.CLAN_LIST_DLG) as ClanListDlg_UGUI;
				if (list != null)
				{
					list.SetClanList(ack, reader);
				}
			}
			else if (header.type == (int)eGAME_PACKET_ID.GS_NEWGUILD_DETAILINFO_ACK)
			{
				GS_NEWGUILD_DETAILINFO_ACK ack = reader.GetPacket<GS_NEWGUILD_DETAILINFO_ACK>();
				// LoadForm rather than GetForm: the dashboard is opened by this reply, as when a
				// clan row is clicked in the list.
				ClanDlg_UGUI clan = Forms.LoadForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
				List<NEWGUILDMEMBER_INFO> members = new List<NEWGUILDMEMBER_INFO>();
				// The member records follow the ack in the buffer; exactly i16CurMemberNum of them
				// are read, 2 in the script.
				for (int i = 0; i < ack.i16CurMemberNum; i++)
				{
					members.Add(reader.GetPacket<NEWGUILDMEMBER_INFO>());
				}
				clan.SetClanInfo(ack, members);
				clan.SetClanFlag(ack);
			}
			m_nReceived++;
			return reader.TotalReadByte;
		}

		/// <summary>
		/// count is the running total since the constructor, so the tests pass 1, 2, 3 as replies
		/// accumulate. NetReceiver.Update runs on this thread and is what calls Receive; without it
		/// the count never moves and the 5-second limit fails the test.
		/// </summary>
		void WaitForReplies(int count)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (m_nReceived < count)
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "no reply from the server");
				NetReceiver.Update();
				System.Threading.Thread.Sleep(5);
			}
		}

		// the requests of that name the server has read, once at least atLeast of them have come
		List<ReceivedRequest> Requests(string name, int atLeast = 0)
		{
			// With the default atLeast of 0 it does not wait and returns whatever has arrived so
			// far, which is how the tests check that no request was sent.
			Stopwatch watch = Stopwatch.StartNew();
			while (m_server.GetRequests().Count(r => r.Name == name) < atLeast)
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "no " + name + " reached the server");
				System.Threading.Thread.Sleep(5);
			}
			return m_server.GetRequests().Where(r => r.Name == name).ToList();
		}

		/// <summary>
		/// Takes the last request with that numeric id and casts its packet, so T must be the
		/// packet's real type; Request&lt;object&gt; only waits for it to arrive.
		/// </summary>
		T Request<T>(int id) where T : class
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (true)
			{
				ReceivedRequest request = m_server.GetRequests().LastOrDefault(r => r.Id == id);
				if (request != null)
				{
					return (T)request.Packet;
				}
				Assert.True(watch.ElapsedMilliseconds < 5000, "no request " + id + " reached the server");
				System.Threading.Thread.Sleep(5);
			}
		}

		void Click(Form_UGUI form, string path)
		{
			// The console needs the full scene path, so the form's panel path is prefixed to the
			// path inside it; its reply starts with "clicked" only when the click happened.
			string result = m_console.Execute("click " + PathOf(form.Panel.transform) + "/" + path);
			Assert.StartsWith("clicked", result);
		}

		void Type(Form_UGUI form, string path, string text)
		{
			Assert.StartsWith("typed", m_console.Execute("type " + PathOf(form.Panel.transform) + "/" + path + " " + text));
		}

		/// <summary>
		/// Builds the path from the root down, e.g. a panel named "Dlg" under a root "Canvas" gives
		/// "Canvas/Dlg".
		/// </summary>
		static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		static string TextAt(Form_UGUI form, string path)
		{
			// Find returns null for a wrong path, so a missing element fails the test with a null
			// reference rather than a wrong text.
			return form.Panel.transform.Find(path).GetComponent<Text>().text;
		}

		// the rows the player sees: Destroy takes effect at the end of the frame
		static List<Transform> Rows(Form_UGUI form, string listPath, string rowName)
		{
			// Running a frame first lets rows destroyed by a refresh disappear; only active direct
			// children with the row's name count.
			PlayerLoop.RunFrame();
			return form.Panel.transform.Find(listPath).Cast<Transform>().Where(t => t.name == rowName && t.gameObject.activeSelf).ToList();
		}

		/// <summary>
		/// Puts a stack of the given amount into inventory slot 0; the create test gives 600,
		/// enough for the 500 cost.
		/// </summary>
		static void GiveHardCurrency(int amount)
		{
			ITEM hc = new ITEM();
			hc.m_nItemUnique = 70000;
			hc.m_nItemNum = amount;
			hc.m_nPosType = 1;
			NkUserInventory.GetInstance().SetInfo(hc, 0);
		}

		[Fact]
		public void ClanList_SearchesByName_OpensAClan_AndAppliesToJoin()
		{
			// Main_HUD_Dlg_UGUI.OnClickClanList: without a clan the suggested tab asks for clans
			ClanListDlg_UGUI list = (ClanListDlg_UGUI)Forms.LoadForm(G_ID_UGUI.CLAN_LIST_DLG);
			WaitForReplies(1);
			// The first request, sent when the list opens, uses sort type 0; the search below uses
			// 1.
			Assert.Equal(0, ((GS_NEWGUILD_LIST_REQ)Requests("GS_NEWGUILD_LIST_REQ").Last().Packet).i8SortType);
			List<Transform> rows = Rows(list, "ScrollView/Content", "clan(Clone)");
			Assert.Equal(2, rows.Count);
			Assert.Equal("Wolves", rows[0].Find("content/clan_name/txt").GetComponent<Text>().text);
			Assert.Equal("12/50", rows[0].Find("content/members/txt").GetComponent<Text>().text);

			Click(list, "tabs/tab_search");
			// This name sends no request, so the count stays at one.
			Type(list, "search/input", "FourteenLetter");
			Assert.Single(Requests("GS_NEWGUILD_LIST_REQ"));
			Type(list, "search/input", "Wol");
			// The third argument of the running count is reached once the search reply is handled;
			// the total is now 2.
			WaitForReplies(2);
			Assert.Equal(2, Requests("GS_NEWGUILD_LIST_REQ").Count);
			GS_NEWGUILD_LIST_REQ search = Requests("GS_NEWGUILD_LIST_REQ").Last().Packet as GS_NEWGUILD_LIST_REQ;
			Assert.Equal(1, search.i8SortType);
			Assert.Equal("Wol", TKString.NEWString(search.strGuildName));

			// "#1" picks the first sibling of that name; the leaderboard test shows "#2" is the
			// second row.
			Click(list, "ScrollView/Content/clan(Clone)#1");
			WaitForReplies(3);
			ClanDlg_UGUI clan = (ClanDlg_UGUI)Forms.GetForm(G_ID_UGUI.CLAN_DLG);
			// The dashboard shows names in capitals, from the Wolves and Alina in the detail ack.
			Assert.Equal("WOLVES", TextAt(clan, "clan/txt_clan_name"));
			Assert.Equal("ALINA", TextAt(clan, "clan/txt_leader_name"));
			Assert.Equal(2, Rows(clan, "members/list", "player(Clone)").Count);
			// 2100 + 800, the ELO of the two scripted members.
			Assert.Equal("2900", TextAt(clan, "clan/txt_reputation"));

			Click(clan, "buttons/btn_join");
			// The apply request is found by its raw id and carries the guild id of the opened
			// clan, 77.
			Assert.Equal(77, Request<GS_NEWGUILD_MEMBER_APPLY_REQ>(18306).i64GuildID);
		}

		[Fact]
		public void CreateClan_ChecksTheNameAndTheCost_ThenSendsTheClan()
		{
			ClanListDlg_UGUI list = (ClanListDlg_UGUI)Forms.LoadForm(G_ID_UGUI.CLAN_LIST_DLG);
			WaitForReplies(1);
			Click(list, "footer/btn_create");
			Form_UGUI create = Forms.GetForm(G_ID_UGUI.CLAN_INPUT_DLG);
			// The cost shown is the list ack's i64ReqMoney=500.
			Assert.Equal("500", TextAt(create, "create/btn_create/txt_cost"));

			Type(create, "name/input", "Wolves!");
			Type(create, "desc/input", "Raid at dawn");
			Click(create, "create/btn_create");
			// "Wolves!" is refused before anything is sent.
			Assert.Empty(Requests("GS_NEWGUILD_CREATE_REQ"));

			// not enough hard currency: the mini shop opens instead
			Type(create, "name/input", "Iron Wolves");
			Click(create, "create/btn_create");
			// A valid name without enough hard currency opens the low-currency shop instead of
			// sending.
			Assert.NotNull(Forms.GetForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG));
			Assert.Empty(Requests("GS_NEWGUILD_CREATE_REQ"));
			Click(Forms.GetForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG), "content/header/close/btn_close");

			GiveHardCurrency(600);
			// One press of btn_right gives the ui8DecalID of 2 asserted below; color_4 gives
			// colour id 4.
			Click(create, "sigil/btn_right");
			Click(create, "sigil_colors/color_4");
			Click(create, "create/btn_create");
			GS_NEWGUILD_CREATE_REQ req = Request<GS_NEWGUILD_CREATE_REQ>((int)eGAME_PACKET_ID.PKID_GS_NEWGUILD_CREATE_REQ);
			Assert.Equal("Iron Wolves", TKString.NEWString(req.strGuildName));
			Assert.Equal("Raid at dawn", TKString.NEWString(req.strGuildMessage));
			Assert.Equal(2, req.ui8DecalID);
			Assert.Equal(4, req.ui8DecalColorID);
		}
	
		// what GS_NEWGUILD_INFO_ACK does with my clan (I am an officer; Alina leads)
		internal static void LoadMyClan()
		{
			// Fills the guild manager as the info ack would: three members, one of them me as
			// officer, and one applicant. Guild.Clear comes first so the members are not added
			// twice, and FinishReset follows all the adds. It needs no instance, only the
			// singletons.
			GS_NEWGUILD_INFO_ACK ack = new GS_NEWGUILD_INFO_ACK();
			ack.GuildInfo.i64GuildID = 77;
			ack.GuildInfo.strGuildName = "Wolves".ToCharArray();
			ack.GuildInfo.strGuildMessage = "Raid at dawn".ToCharArray();
			ack.GuildInfo.strMasterName = "Alina".ToCharArray();
			Guild.Clear();
			Guild.AddGuildInfo(ack);
			// Power 900 + 1400 + 300 gives the dashboard's 2600; territories 5, 5 and 8 give two
			// district rows.
			Guild.AddMemberInfo(Member(ME, "Me", NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_OFFICER, 1500, 900, 5, "Dockside"));
			Guild.AddMemberInfo(Member(200, "Alina", NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_MASTER, 2100, 1400, 5, "Dockside"));
			Guild.AddMemberInfo(Member(300, "Boris", NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_NORMAL, 800, 300, 8, "Old Mill"));
			// The single applicant, person 400, is the pending row the officer answers and the
			// admin panel's count of 1.
			NEWGUILDMEMBER_APPLICANT_INFO applicant = new NEWGUILDMEMBER_APPLICANT_INFO();
			applicant.i64PersonID = 400;
			applicant.strCharName = "Cyra".ToCharArray();
			applicant.i16Level = 7;
			Guild.AddApplicantInfo(applicant);
			Guild.FinishReset();
		}

		/// <summary>
		/// Builds a member record; every member gets level 10.
		/// </summary>
		static NEWGUILDMEMBER_INFO Member(long id, string name, NewGuildDefine.eNEWGUILD_MEMBER_RANK rank, int elo, int power, long territory, string territoryName)
		{
			NEWGUILDMEMBER_INFO info = new NEWGUILDMEMBER_INFO();
			info.i64PersonID = id;
			info.strCharName = name.ToCharArray();
			info.ui8Rank = (byte)rank;
			info.i16Level = 10;
			info.i32ELO = elo;
			info.i32GangPower = power;
			info.i64TerritoryID = territory;
			info.strTerritoryName = territoryName.ToCharArray();
			return info;
		}

		[Fact]
		public void Dashboard_ShowsMembersNoticeAndDistricts_AndAnOfficerAnswersRequests()
		{
			LoadMyClan();
			// Main_HUD_Dlg_UGUI.OnClickClan asks for my clan and opens the dashboard; GS_NEWGUILD_INFO_ACK fills it
			ClanDlg_UGUI clan = (ClanDlg_UGUI)Forms.LoadForm(G_ID_UGUI.CLAN_DLG);
			// UNSPECIFIED makes the dashboard fill from the guild manager loaded above rather than
			// from a reply.
			clan.SetData(ClanDlg_UGUI.ListTab.UNSPECIFIED);
			Assert.Equal("Raid at dawn", TextAt(clan, "clan/txt_description"));
			Assert.Equal("Members (3)", TextAt(clan, "tabs/tab_members/label"));
			Assert.Equal("2600", TextAt(clan, "clan/txt_power"));
			List<Transform> members = Rows(clan, "members/list", "player(Clone)");
			// Rows keep the order the members were added in.
			Assert.Equal(new[] { "Me", "Alina", "Boris" }, members.Select(m => m.Find("player/content/player_txt").GetComponent<Text>().text));
			Assert.Equal("LEADER", members[1].Find("status/player_txt").GetComponent<Text>().text);

			Click(clan, "tabs/tab_districts");
			// Three members but two districts: the two Dockside members share territory 5.
			Assert.Equal(new[] { "DOCKSIDE", "OLD MILL" }, Rows(clan, "districts/list", "district(Clone)").Select(d => d.Find("player_txt").GetComponent<Text>().text));
			// a district's press selects its button, as any button's does
			Click(clan, "districts/list/district(Clone)");
			Assert.Equal(Rows(clan, "districts/list", "district(Clone)")[0].gameObject, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);

			// GS_NEWGUILD_NOTICE_SET_ACK
			Guild.ChangeGuildNotice("New rules");
			clan.RefreshClanMessage();
			Assert.Equal("New rules", TextAt(clan, "clan/txt_description"));

			Click(clan, "tabs/tab_pending");
			// Approving the only pending row sends a join request for applicant 400 with bApprove
			// set.
			Click(clan, "pending/list/request(Clone)/player/btn_yes");
			GS_NEWGUILD_MEMBER_JOIN_REQ join = Request<GS_NEWGUILD_MEMBER_JOIN_REQ>(18312);
			Assert.True(join.bApprove);
			Assert.Equal(400, join.i64PersonID_NewMember);
		}

		[Fact]
		public void Dashboard_ClanMail_AfterTheQuestion_GoesToTheWholeClan()
		{
			LoadMyClan();
			ClanDlg_UGUI clan = (ClanDlg_UGUI)Forms.LoadForm(G_ID_UGUI.CLAN_DLG);
			clan.SetData(ClanDlg_UGUI.ListTab.UNSPECIFIED);
			Click(clan, "buttons/btn_mail");
			MailSendDlg_UGUI mail = (MailSendDlg_UGUI)Forms.GetForm(G_ID_UGUI.MAIL_SEND_DLG);
			Assert.Equal("Wolves", TextAt(mail, "popup/recipient/txt_player_name"));
			Type(mail, "popup/message", "Raid at dawn");
			// Send pressed twice asks the same box twice: its one OK sends one mail
			Click(mail, "popup/btn_send");
			Click(mail, "popup/btn_send");
			Click(Forms.GetForm(G_ID_UGUI.MSGBOX_DLG), "popup/btn_ok");

			GS_MAILBOX_SEND_REQ req = Request<GS_MAILBOX_SEND_REQ>((int)eGAME_PACKET_ID.GS_MAILBOX_SEND_REQ);
			Assert.Single(Requests("GS_MAILBOX_SEND_REQ", 1));
			Assert.Equal((int)EmMAIL_RECV_TYPE.EMMAIL_REV_GUILD, req.nRecvType);
			// The recipient is sent in lower case though the dialog showed "Wolves".
			Assert.Equal("wolves", TKString.NEWString(req.szRecvCharName));
			Assert.Equal("Raid at dawn", TKString.NEWString(req.szComment));
		}

		[Fact]
		public void ClanList_BenefitsOpen_AndOkClosesThem()
		{
			ClanListDlg_UGUI list = (ClanListDlg_UGUI)Forms.LoadForm(G_ID_UGUI.CLAN_LIST_DLG);
			Click(list, "footer/btn_benefits");
			Assert.Equal("CLAN BENEFITS", TextAt(Forms.GetForm(G_ID_UGUI.CLAN_BENEFITS_DLG), "popup/txt_header"));
			Click(Forms.GetForm(G_ID_UGUI.CLAN_BENEFITS_DLG), "popup/btn_ok");
			// OK closes the benefits form, so GetForm no longer finds it.
			Assert.Null(Forms.GetForm(G_ID_UGUI.CLAN_BENEFITS_DLG));
		}

		[Fact]
		public void AdminPanel_CountsApplications_TheRequestsListDeclines_AndLeaveAsks()
		{
			LoadMyClan();
			// an officer's dashboard has the admin button
			ClanDlg_UGUI clan = (ClanDlg_UGUI)Forms.LoadForm(G_ID_UGUI.CLAN_DLG);
			clan.SetData(ClanDlg_UGUI.ListTab.UNSPECIFIED);
			Click(clan, "buttons/btn_admin");
			Form_UGUI admin = Forms.GetForm(G_ID_UGUI.CLAN_ADMIN_DLG);
			// The notification shows the one applicant from LoadMyClan; the next label shows my
			// rank.
			Assert.Equal("1", TextAt(admin, "popup/btn_request/notif/notif_#"));
			Assert.Equal("OFFICER", TextAt(admin, "popup/txt_clan_name 1"));

			Click(admin, "popup/btn_request");
			ClanRequestsDlg_UGUI requests = (ClanRequestsDlg_UGUI)Forms.GetForm(G_ID_UGUI.CLAN_REQUESTS_DLG);
			Assert.Equal("Cyra", TextAt(requests, "popup/list/ScrollView/Content/player_request(Clone)/txt_player_name"));
			Click(requests, "popup/list/ScrollView/Content/player_request(Clone)/CancelButton");
			GS_NEWGUILD_MEMBER_JOIN_REQ decline = Request<GS_NEWGUILD_MEMBER_JOIN_REQ>(18312);
			Assert.False(decline.bApprove);

			// GS_NEWGUILD_MEMBER_JOIN_ACK: the applicant is gone and the row says so
			Guild.RemoveApplicant(400);
			requests.SetData(400, false);
			Assert.Equal("Declined", TextAt(requests, "popup/list/ScrollView/Content/player_request(Clone)/txt_request_msg"));
			Click(requests, "popup/x_button");
			// After the requests list closes, the admin count no longer shows the removed
			// applicant.
			Assert.False(TextAt(admin, "popup/btn_request/notif/notif_#") == "1");

			Click(admin, "popup/btn_leave");
			MsgBoxDlg_UGUI box = (MsgBoxDlg_UGUI)Forms.GetForm(G_ID_UGUI.MSGBOX_DLG);
			Click(box, "popup/btn_ok");
			// Leaving needs the message box's OK; only the arrival of request 18314 is checked.
			Request<object>(18314);
		}

		[Fact]
		public void Leaderboards_SwitchBoards_ShowRows_AndOpenTheRewards()
		{
			// Main_HUD_Dlg_UGUI.OnClickLeaderboards
			LeaderboardsDlg_UGUI board = (LeaderboardsDlg_UGUI)Forms.LoadForm(G_ID_UGUI.LEADERBOARDS_DLG);
			// Opening the board sends the time-left request and the district request, with the
			// district toggle on.
			Assert.Single(Requests("GS_LEADERBOARD_TIME_LEFT_REQ", 1));
			Assert.Single(Requests("GS_LEADERBOARD_DISTRICT_BASE_RAIDS_REQ", 1));
			Assert.True(board.Panel.transform.Find("range/tgl_district").GetComponent<Toggle>().isOn);

			Click(board, "range/tgl_clan");
			Assert.Single(Requests("GS_LEADERBOARD_CLAN_BASE_RAIDS_REQ", 1));
			// the press selects the toggle, as any toggle's does
			Assert.Equal(board.Panel.transform.Find("range/tgl_clan").gameObject, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
			// the district board's answer comes late, before the clan board's
			LEADERBOARD_PLAYER_DATA[] players = new LEADERBOARD_PLAYER_DATA[1];
			players[0] = new LEADERBOARD_PLAYER_DATA();
			players[0].szCharName = "Alina".ToCharArray();
			board.SetDistrictBaseRaids(1, ref players);
			// GS_LEADERBOARD_CLAN_BASE_RAIDS_ACK and GS_LEADERBOARD_TIME_LEFT_ACK
			LEADERBOARD_CLAN_DATA[] clans = new LEADERBOARD_CLAN_DATA[2];
			clans[0] = new LEADERBOARD_CLAN_DATA();
			clans[0].nGuildID = 77;
			clans[0].szGuildName = "Wolves".ToCharArray();
			clans[0].nScore = 40;
			clans[1] = new LEADERBOARD_CLAN_DATA();
			clans[1].nGuildID = 78;
			clans[1].szGuildName = "Crows".ToCharArray();
			clans[1].nScore = 12;
			board.SetClanBaseRaids(2, ref clans);
			board.SetTimeLeft(7200, 3600, 600);
			List<Transform> rows = Rows(board, "ScrollView/Content Panel", "clan(Clone)");
			// Ranks follow the order of the clan array: Wolves first with 40, Crows second with
			// 12.
			Assert.Equal(new[] { "1", "2" }, rows.Select(r => r.Find("rank_txt").GetComponent<Text>().text));
			Assert.Equal("Crows", rows[1].Find("clan_txt").GetComponent<Text>().text);
			Assert.Empty(Rows(board, "ScrollView/Content Panel", "player(Clone)"));
			Assert.True(board.Panel.transform.Find("options/btn_rewards").gameObject.activeSelf);

			// Clicking the second clan row asks for that clan's details, guild 78.
			Click(board, "ScrollView/Content Panel/clan(Clone)#2");
			Assert.Equal(78, Request<GS_NEWGUILD_DETAILINFO_REQ>((int)eGAME_PACKET_ID.GS_NEWGUILD_DETAILINFO_REQ).i64GuildID);

			// GS_LEADERBOARD_REWARD_INFO_ACK for the clan season's loot tables
			foreach (KeyValuePair<int, long> band in NrTSingleton<LeaderboardManager>.Instance.GetRewards(LeaderboardManager.eLEADERBOARD_TYPE.SEASON_CLAN))
			{
				LOOT_TABLE_AMOUNT_INFO loot = new LOOT_TABLE_AMOUNT_INFO();
				loot.i8ItemType = 2;
				NrTSingleton<LeaderboardManager>.Instance.AddLootTableValues(band.Value, loot);
			}
			Click(board, "options/btn_rewards");
			Form_UGUI rewards = Forms.GetForm(G_ID_UGUI.LEADERBOARD_REWARDS_DLG);
			// clan season: ranks 1, 2, 3 in their slots, then one "4+" band row
			Assert.Equal(new[] { "4+" }, Rows(rewards, "popup/list", "template(Clone)").Select(t => t.Find("rank_txt").GetComponent<Text>().text));
		}
			/// <summary>
			/// Message-of-the-day with no own messages but an auction and a finished season: the
			/// form adds both pages, asks the server for their data, and closing leaves the auction
			/// room.
			/// </summary>
			[Fact]
		public void Motd_AddsAuctionAndLeaderboardPages_AndShowsTheirData()
		{
			// GS_MOTD_DATA_ACK: no messages of its own, an auction is on and a season is over
			MOTDMainDlg_UGUI.bDoShow = true;
			MOTDMainDlg_UGUI motd = (MOTDMainDlg_UGUI)Forms.LoadForm(G_ID_UGUI.MOTD_MAIN_DLG);
			// The two flags are the auction and the finished season; each sends its request,
			// checked just below.
			motd.SetMessages(new MOTD_DATA[0], true, true);
			Assert.Single(Requests("GS_GACHA_AUCTION_ENTER_REQ", 1));
			Assert.Single(Requests("GS_LEADERBOARD_MOTD_REQ", 1));
			Assert.True(FindDeep(motd, "Auction").gameObject.activeSelf);
			// The first page has nothing before it, so the left arrow is hidden.
			Assert.False(FindDeep(motd, "left_arrow").gameObject.activeSelf);

			// GS_GACHA_AUCTION_ENTER_ACK: the bid picks the highest level it reaches
			GS_GACHA_AUCTION_ENTER_ACK ack = new GS_GACHA_AUCTION_ENTER_ACK();
			ack.i32AuctionInfoCount = 2;
			ack.i32AuctionRoomIdx = 4;
			ack.i32CurrentBid = 250;
			ack.i32SecondsRemaining = 3600;
			// The infos are serialized back to back; SetAuctionData reads i32AuctionInfoCount of
			// them, 2, from this reader.
			List<byte> infos = new List<byte>();
			foreach (int threshold in new[] { 0, 200 })
			{
				GS_GACHA_AUCTION_INFO info = new GS_GACHA_AUCTION_INFO();
				info.i32BidThreshold = threshold;
				info.titleCode = threshold == 200 ? "1" : "none";
				infos.AddRange(NkPacketSerializer.Serialize(info));
			}
			motd.SetAuctionData(ack, new NkDeserializePacket(infos.ToArray(), 0));
			// A bid of 250 passes both thresholds, 0 and 200, so the 200 level applies.
			Assert.Equal("250", FindDeep(motd, "Auction").Find("Bid/txt_bid").GetComponent<Text>().text);
			Assert.Equal("Auction", FindDeep(motd, "Auction").Find("txt_name").GetComponent<Text>().text);

			// GS_LEADERBOARD_MOTD_ACK, then the next page shows the winners
			GS_LEADERBOARD_MOTD_ACK board = new GS_LEADERBOARD_MOTD_ACK();
			board.szClan1Name = "Wolves".ToCharArray();
			board.i64Clan1Score = 40;
			board.szPlayer1Name = "Alina".ToCharArray();
			board.i64Player1Score = 12;
			motd.SetLeaderboardData(board);
			// PathIn gives the arrow's path inside the panel, which Click then prefixes.
			Click(motd, PathIn(motd, FindDeep(motd, "right_arrow")));
			Transform page = FindDeep(motd, "LeaderBoards");
			Assert.True(page.gameObject.activeSelf);
			Assert.False(FindDeep(motd, "Auction").gameObject.activeSelf);
			Assert.Equal("Wolves", page.Find("Clan/Layout/First/txt_clan").GetComponent<Text>().text);
			Assert.Equal("Alina", page.Find("Players/Layout/First/txt_player").GetComponent<Text>().text);

			// closing leaves the auction room
			Click(motd, PathIn(motd, FindDeep(motd, "BTN_Close")));
			// The leave notice names the room the enter ack gave, 4.
			Assert.Equal(4, Request<GS_GACHA_AUCTION_LEAVE_NFY>((int)eGAME_PACKET_ID.GS_GACHA_AUCTION_LEAVE_NFY).i32AuctionRoomIdx);
		}

		[Fact]
		public void Motd_WithNothingToShow_Closes()
		{
			// GS_MOTD_DATA_ACK without messages, auction or finished season, and no survivor to spotlight
			MOTDMainDlg_UGUI.bDoShow = true;
			MOTDMainDlg_UGUI motd = (MOTDMainDlg_UGUI)Forms.LoadForm(G_ID_UGUI.MOTD_MAIN_DLG);
			// Both flags false and no messages: nothing to show, so after one frame the form is
			// gone.
			motd.SetMessages(new MOTD_DATA[0], false, false);
			PlayerLoop.RunFrame();
			Assert.Null(Forms.GetForm(G_ID_UGUI.MOTD_MAIN_DLG));
		}

		[Fact]
		public void IntelCodex_ListsTheGangs_AndNextShowsTheNextGangsMembers()
		{
			// Main_HUD_Dlg_UGUI.OnClickCodex: one toggle per gang of GANG_INFO, the first one shown
			IntelGangsDlg_UGUI codex = (IntelGangsDlg_UGUI)Forms.LoadForm(G_ID_UGUI.INTEL_GANGS_DLG);
			IntelGangsDlg_Controls controls = codex.Panel.GetComponent<IntelGangsDlg_Controls>();
			// Three gang toggles; the first gang, KINGS, is shown on open.
			Assert.Equal(3, Rows(codex, "gangs", "gang(Clone)").Count);
			Assert.Equal("KINGS", controls.m_txtName.text);
			Assert.Equal("Casino Row", controls.m_txtBossTurf.text);

			Click(codex, PathIn(codex, controls.m_btnNext.transform));
			Assert.Equal("MEDICS", controls.m_txtName.text);
			// a click on a gang's toggle shows it; on the shown one it stays shown
			Click(codex, "gangs/gang(Clone)#1");
			Click(codex, "gangs/gang(Clone)#1");
			Assert.Equal("KINGS", controls.m_txtName.text);
			Assert.True(Rows(codex, "gangs", "gang(Clone)")[0].GetComponent<Toggle>().isOn);
			Click(codex, PathIn(codex, controls.m_btnNext.transform));
			Assert.Equal("MEDICS", controls.m_txtName.text);
			// The MEDICS gang has one member, and it is not owned.
			List<Transform> members = Rows(codex, PathIn(codex, controls.m_goMembers.transform), "member(Clone)");
			Assert.Single(members);
			Assert.False(members[0].Find("owned").gameObject.activeSelf);
		}

		[Fact]
		public void IntelSurvivor_FromAGangMember_ShowsProfileStatsAndSkills_AndNextGoesOn()
		{
			// Initialises the character manager, which the survivor viewer uses.
			NrTSingleton<NkCharManager>.Instance.Init(false);
			// the territory's camera, which the viewer borrows for its 3D stage
			GameObject.Find("Main Camera").AddComponent<PerspTouchCamera>();
			IntelGangsDlg_UGUI codex = (IntelGangsDlg_UGUI)Forms.LoadForm(G_ID_UGUI.INTEL_GANGS_DLG);
			IntelGangsDlg_Controls gangs = codex.Panel.GetComponent<IntelGangsDlg_Controls>();
			// Prev from the first gang shows the gang whose member opens as MAX of RAIDERS.
			Click(codex, PathIn(codex, gangs.m_btnPrev.transform));
			Click(codex, PathIn(codex, gangs.m_goMembers.transform) + "/member(Clone)");
			IntelSurvivorsDlg_UGUI intel = (IntelSurvivorsDlg_UGUI)Forms.GetForm(G_ID_UGUI.INTEL_SURVIVORS_DLG);
			IntelSurvivorsDlg_Controls c = intel.Panel.GetComponent<IntelSurvivorsDlg_Controls>();
			Assert.Equal(new[] { "MAX", "RAIDERS", "Focused Gunner", "Common", "O+", "1.85 m" },
				new[] { c.m_txtCharacterName, c.m_txtGang, c.m_txtProfileClassRole, c.m_txtRarity, c.m_txtProfileBloodType, c.m_txtProfileHeight }.Select(t => t.text));
			// not owned: the shards rank 1 needs
			Assert.True(c.m_goCharacterUnlocksIn.activeSelf);
			// The owned and total texts read "0/10" when joined.
			Assert.Equal("0/10", c.m_txtShardsOwned.text + c.m_txtShardsTotal.text);
			// the stats pentagon grows to the survivor's weights
			for (int i = 0; i < 8; i++)
			{
				PlayerLoop.RunFrame(0.1f);
			}
			Mesh grid = c.m_idpProfileStatsGrid.GetComponent<MeshFilter>().mesh;
			StatInfo_Manager.CHARKIND_STATINFO_WEIGHT weights = NrTSingleton<StatInfo_Manager>.Instance.GetSurvivorStatsWeight(101);
			// Vertex 1 is the top corner at radius 72 scaled by the HP weight; 68.47607 is 72·sin
			// 72°, the horizontal reach of a pentagon corner, scaled by the ATK weight. Three
			// decimals are compared.
			Assert.Equal(weights.fHP * 72.0f, grid.vertices[1].y, 3);
			Assert.Equal(weights.fATK * -68.47607f, grid.vertices[5].x, 3);

			// skills: basic attack, two actives, positional
			Click(intel, "tabs/tab_skills");
			Assert.False(c.m_goProfile.activeSelf);
			IntelDlg_Panel_Skills_Control skills = c.m_idpSkillsControl;
			Assert.Equal(4, Rows(intel, "Details/skills/list", "skill(Clone)").Count);
			Assert.Equal("Piercing Shot Shotgun", skills.m_txtBasicAttackName.text + " " + skills.m_txtBasicAttackWeaponName.text);
			// The third row is the second active skill, Field Patch.
			Click(intel, "Details/skills/list/skill(Clone)#3/skill_img");
			Assert.True(skills.m_goActiveSkill.activeSelf);
			Assert.Equal(new[] { "Field Patch", "4", "3 turns", "Unlocks at the 2nd enhancement." },
				new[] { skills.m_txtActiveSkillName, skills.m_txtActiveSkillRage, skills.m_txtActiveSkillCooldown, skills.m_txtEnhanceUnlock }.Select(t => t.text));
			// the positional skill shows no weapon; the active one is no longer picked
			Click(intel, "Details/skills/list/skill(Clone)#4/skill_img");
			Assert.False(Rows(intel, "Details/skills/list", "skill(Clone)")[2].Find("skill_img").GetComponent<Toggle>().isOn);
			Assert.True(skills.m_goBasicAttack.activeSelf);
			Assert.False(skills.m_txtBasicAttackWeaponName.gameObject.activeSelf);

			// Next moves to the following survivor, ANNA.
			Click(intel, "header/btn_next");
			Assert.Equal("ANNA", c.m_txtCharacterName.text);
		}

		[Fact]
		public void IntelSurvivor_AnnasProfile_ShowsTheTextsHerTableRowNames()
		{
			NrTSingleton<NkCharManager>.Instance.Init(false);
			GameObject.Find("Main Camera").AddComponent<PerspTouchCamera>();
			IntelGangsDlg_UGUI codex = (IntelGangsDlg_UGUI)Forms.LoadForm(G_ID_UGUI.INTEL_GANGS_DLG);
			// Next from KINGS shows the second gang, whose member opens as ANNA.
			Click(codex, "header/btn_next");
			Click(codex, "members/member(Clone)");
			IntelSurvivorsDlg_Controls c = Forms.GetForm(G_ID_UGUI.INTEL_SURVIVORS_DLG).Panel.GetComponent<IntelSurvivorsDlg_Controls>();
			Assert.Equal(new[] { "ANNA", "July 19", "1.68 m", "57 kg", "A-" },
				new[] { c.m_txtCharacterName, c.m_txtProfileDateOfBirth, c.m_txtProfileHeight, c.m_txtProfileWeight, c.m_txtProfileBloodType }.Select(t => t.text));
		}

		[Fact]
		public void Labels_OfTheDashboardCodexAndMotd_ShowTheirTexts()
		{
			LoadMyClan();
			ClanDlg_UGUI clan = (ClanDlg_UGUI)Forms.LoadForm(G_ID_UGUI.CLAN_DLG);
			clan.SetData(ClanDlg_UGUI.ListTab.UNSPECIFIED);
			// Each label's path is "clan/txt_" plus its key plus "_label".
			Assert.Equal(new[] { "LEADER", "REPUTATION", "POWER" }, new[] { "leader", "reputation", "power" }.Select(l => TextAt(clan, "clan/txt_" + l + "_label")));
			Assert.StartsWith("Founded ", TextAt(clan, "clan/txt_founded"));
			Click(clan, "tabs/tab_pending");
			Assert.Equal("PLAYER", TextAt(clan, "pending/txt_player"));
			Assert.NotEqual("", TextAt(clan, "pending/txt_instruction"));

			IntelGangsDlg_UGUI codex = (IntelGangsDlg_UGUI)Forms.LoadForm(G_ID_UGUI.INTEL_GANGS_DLG);
			Assert.Equal(new[] { "Turf", "Vehicle" }, new[] { TextAt(codex, "labels/lbl_turf"), TextAt(codex, "labels/lbl_vehicle") });

			// GS_MOTD_DATA_ACK with the auction on: its page before GS_GACHA_AUCTION_ENTER_ACK
			MOTDMainDlg_UGUI.bDoShow = true;
			MOTDMainDlg_UGUI motd = (MOTDMainDlg_UGUI)Forms.LoadForm(G_ID_UGUI.MOTD_MAIN_DLG);
			// Auction on, season not over: the auction page shows its info text before any enter
			// ack arrives.
			motd.SetMessages(new MOTD_DATA[0], true, false);
			Assert.NotEqual("", FindDeep(motd, "Auction").Find("txt_info").GetComponent<Text>().text);
		}

		[Fact]
		public void IntelBoss_ADragOnTheViewerTurnsTheBoss()
		{
			// the codex's first gang, the Kings: a tap on their boss's portrait
			IntelGangsDlg_UGUI codex = (IntelGangsDlg_UGUI)Forms.LoadForm(G_ID_UGUI.INTEL_GANGS_DLG);
			// The King's portrait opens the boss viewer; one frame then lets it select the boss.
			Click(codex, "boss/portrait");
			IntelBossesDlg_UGUI viewer = (IntelBossesDlg_UGUI)Forms.GetForm(G_ID_UGUI.INTEL_BOSSES_DLG);
			Assert.Equal("The King", TextAt(viewer, "details/txt_name"));
			PlayerLoop.RunFrame();
			Transform king = viewer.GetSelectedTransform();
			// a drag that starts off the viewer turns nothing
			Drag(Vector3.zero, -100.0f);
			Assert.Equal(0.0f, king.localEulerAngles.y, 3);
			// a drag 100 pixels to the left turns it by 50 degrees; let go, it spins on (slowing down)
			Drag(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f), -100.0f);
			Assert.Equal(95.0f, king.localEulerAngles.y, 3);
		}

		// press, move by dx, let go: a frame each
		static void Drag(Vector3 from, float dx)
		{
			// Each of press, move and release gets its own frame so the viewer sees each input
			// state.
			Input.SetMousePosition(from);
			Input.SetMouseButton(0, true);
			PlayerLoop.RunFrame();
			Input.SetMousePosition(from + new Vector3(dx, 0.0f, 0.0f));
			PlayerLoop.RunFrame();
			Input.SetMouseButton(0, false);
			PlayerLoop.RunFrame();
		}

		static Transform FindDeep(Form_UGUI form, string name)
		{
			// Searches inactive children too, so hidden pages are found; First fails if no element
			// has that name.
			return form.Panel.GetComponentsInChildren<Transform>(true).First(t => t.name == name);
		}

		static string PathIn(Form_UGUI form, Transform t)
		{
			// The path stops below the panel; t must sit under the panel, or the climb runs past
			// the root and fails on a null parent.
			return t.parent == form.Panel.transform ? t.name : PathIn(form, t.parent) + "/" + t.name;
		}
	}
}
