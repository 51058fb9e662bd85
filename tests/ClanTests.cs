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
	// The clan, leaderboard and message-of-the-day screens through their real forms: each is opened the way the game
	// opens it (FormsManager_UGUI.LoadForm, as the Main HUD buttons and the packet handlers do), clicked and typed into
	// through the player console; its requests reach the in-process server stand-in decoded, and the server's answers are
	// fed to the public methods the packet handlers call (NewGuildManager's setters, the forms' Set... methods).
	[Collection("Engine")]
	public partial class ClanTests : IDisposable
	{
		/// <summary>
		/// Person ids for the three seeded members; ME is also set as the player's own id in the
		/// constructor, so rank checks on ME describe the player.
		/// </summary>
		const long ME = 100;
		const long ALINA = 200;
		const long BORIS = 300;

		/// <summary>
		/// Each "on" line names a request, and the line after it is the packet sent back. The two
		/// "+" lines are the LOOT_TABLE_AMOUNT_INFO structs that Receive reads after the reward
		/// ack, one per i32NumItems.
		/// </summary>
		const string REPLIES =
			"on GS_LEADERBOARD_REWARD_INFO_REQ\n" +
			"GS_LEADERBOARD_REWARD_INFO_ACK i64LootTableUnique=$i64LootTableUnique i32NumItems=2\n" +
			"+ LOOT_TABLE_AMOUNT_INFO i8ItemType=1 i64ItemId=70000 i32Amount=50\n" +
			"+ LOOT_TABLE_AMOUNT_INFO i8ItemType=4 i64ItemId=1001 i32Amount=1\n" +
			"on GS_NEWGUILD_EMBLEM_UNLOCKS_GET_REQ\n" +
			"GS_NEWGUILD_EMBLEM_UNLOCKS_GET_ACK i64GuildID=$i64GuildID i64FrameKey=1 i64BackgroundKey=1 i64DecalKey=3\n" +
			"on GS_NEWGUILD_MEMBER_JOIN_REQ\n" +
			"GS_NEWGUILD_MEMBER_JOIN_ACK bApprove=$bApprove i64PersonID=100 i64PersonID_NewMember=$i64PersonID_NewMember NewGuildMemberInfo.i64PersonID=$i64PersonID_NewMember NewGuildMemberInfo.strCharName=$strName_NewMember\n";

		readonly GameServerStandIn m_server;
		readonly PlayerConsole m_console;
		/// <summary>
		/// A running total for the whole test, never reset between waits, so a second wait must ask
		/// for 2, not 1.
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

		public ClanTests()
		{
			// Forms and the frame loop are cleared before the scene is built so nothing left by an
			// earlier test is updated or found by path.
			Forms.DeleteAll();
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			PlayerLoop.AddFrameHook(Forms.Update);
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			NrTSingleton<NrTextMgr>.Instance.LoadTexts();
			// Must match the i64PersonID=100 in the scripted join ack and the ME rows LoadMyClan
			// adds.
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID = ME;
			m_console = new PlayerConsole(1, false);

			m_server = new GameServerStandIn(REPLIES, null, TextWriter.Null);
			m_server.Start(0, 0, 0);
			// GamePort is only known after Start, so the connection target is set afterwards; a
			// failed connect fails the constructor.
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_server.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
			NetReceiver.SetReceiveFunction(Receive);
		}

		public void Dispose()
		{
			// Guild state is cleared first, and Receive is unhooked before the connection quits,
			// so a late packet is not handled through this disposed instance.
			Guild.Clear();
			Guild.Leave();
			Forms.DeleteAll();
			PlayerLoop.Reset();
			NetReceiver.SetReceiveFunction(null);
			BaseNet_Game.GetInstance().Quit();
			m_server.Stop();
		}

		// what the server sends, handled as the packet handlers handle it
		int Receive(byte[] buffer, int index, PacketHeader header)
		{
			// Every struct in a packet is read from this one reader in sequence, and TotalReadByte
			// reports how many bytes were consumed.
			NkDeserializePacket reader = new NkDeserializePacket(buffer, index);
			if (header.type == (int)eGAME_PACKET_ID.GS_NEWGUILD_EMBLEM_UNLOCKS_GET_ACK)
			{
				NrReceiveGame.GS_NEWGUILD_EMBLEM_UNLOCKS_GET_ACK(reader);
			}
			else if (header.type == (int)eGAME_PACKET_ID.GS_NEWGUILD_MEMBER_JOIN_ACK)
			{
				NrReceiveGame.GS_NEWGUILD_MEMBER_JOIN_ACK(reader);
			}
			else if (header.type == (int)eGAME_PACKET_ID.GS_LEADERBOARD_REWARD_INFO_ACK)
			{
				GS_LEADERBOARD_REWARD_INFO_ACK ack = reader.GetPacket<GS_LEADERBOARD_REWARD_INFO_ACK>();
				// With the scripted i32NumItems=2, two structs follow each ack, and both are filed
				// under that ack's loot table id.
				for (int i = 0; i < ack.i32NumItems; i++)
				{
					NrTSingleton<LeaderboardManager>.Instance.AddLootTableValues(ack.i64LootTableUnique, reader.GetPacket<LOOT_TABLE_AMOUNT_INFO>());
				}
			}
			// Counted for every packet, including types not matched above.
			m_nReceived++;
			return reader.TotalReadByte;
		}

		void WaitForReplies(int count)
		{
			Stopwatch watch = Stopwatch.StartNew();
			// Pumps NetReceiver every 5 ms until the running total reaches count, and fails after
			// 5 seconds.
			while (m_nReceived < count)
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "no reply from the server");
				NetReceiver.Update();
				System.Threading.Thread.Sleep(5);
			}
		}

		// what GS_NEWGUILD_INFO_ACK does with my clan: Clear, AddGuildInfo, a member / applicant per following struct, FinishReset
		static void LoadMyClan(NewGuildDefine.eNEWGUILD_MEMBER_RANK myRank, params NEWGUILDMEMBER_APPLICANT_INFO[] applicants)
		{
			GS_NEWGUILD_INFO_ACK ack = new GS_NEWGUILD_INFO_ACK();
			// Guild id 77 and the emblem ids set here are what the emblem save request and
			// ClanInfo assertions expect to see.
			ack.GuildInfo.i64GuildID = 77;
			ack.GuildInfo.strGuildName = "Wolves".ToCharArray();
			ack.GuildInfo.strGuildMessage = "Raid at dawn".ToCharArray();
			ack.GuildInfo.strMasterName = (myRank == NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_MASTER ? "Me" : "Alina").ToCharArray();
			ack.GuildInfo.ui8DecalID = 3;
			ack.GuildInfo.ui8DecalColorID = 2;
			ack.GuildInfo.ui8BackgroundPrimaryColorID = 4;
			Guild.Clear();
			Guild.AddGuildInfo(ack);
			Guild.AddMemberInfo(Member(ME, "Me", myRank, 20, 1500, 900, 12, 5, "Dockside"));
			// When the player is master Alina is officer, otherwise Alina is master, so the clan
			// always has exactly one master, and Boris is always a normal member.
			NewGuildDefine.eNEWGUILD_MEMBER_RANK alinaRank = myRank == NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_MASTER
				? NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_OFFICER : NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_MASTER;
			Guild.AddMemberInfo(Member(ALINA, "Alina", alinaRank, 31, 2100, 1400, 40, 5, "Dockside"));
			Guild.AddMemberInfo(Member(BORIS, "Boris", NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_NORMAL, 9, 800, 300, 3, 8, "Old Mill"));
			foreach (NEWGUILDMEMBER_APPLICANT_INFO applicant in applicants)
			{
				Guild.AddApplicantInfo(applicant);
			}
			Guild.FinishReset();
		}

		/// <summary>
		/// Fills only the fields the screens and rank checks read; names are passed as char arrays
		/// as the packet structs hold them.
		/// </summary>
		static NEWGUILDMEMBER_INFO Member(long id, string name, NewGuildDefine.eNEWGUILD_MEMBER_RANK rank, short level, int elo, int power, int contribute, long territory, string territoryName)
		{
			NEWGUILDMEMBER_INFO info = new NEWGUILDMEMBER_INFO();
			info.i64PersonID = id;
			info.strCharName = name.ToCharArray();
			info.ui8Rank = (byte)rank;
			info.i16Level = level;
			info.i32ELO = elo;
			info.i32GangPower = power;
			info.i32Contribute = contribute;
			info.i64TerritoryID = territory;
			info.strTerritoryName = territoryName.ToCharArray();
			return info;
		}

		static NEWGUILDMEMBER_APPLICANT_INFO Applicant(long id, string name, short level)
		{
			NEWGUILDMEMBER_APPLICANT_INFO info = new NEWGUILDMEMBER_APPLICANT_INFO();
			info.i64PersonID = id;
			info.strCharName = name.ToCharArray();
			info.i16Level = level;
			info.strTerritoryName = "Old Mill".ToCharArray();
			return info;
		}

		ReceivedRequest Request(string name)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (true)
			{
				// Takes the newest matching request, so a test that sends the same request twice
				// sees the later one.
				ReceivedRequest request = m_server.GetRequests().LastOrDefault(r => r.Name == name);
				if (request != null)
				{
					return request;
				}
				Assert.True(watch.ElapsedMilliseconds < 5000, "no " + name + " reached the server");
				System.Threading.Thread.Sleep(5);
			}
		}

		T Request<T>() where T : class
		{
			// Looks the request up by the packet class name.
			return (T)Request(typeof(T).Name).Packet;
		}

		// a request sent under an id that several names share
		T Request<T>(int id) where T : class
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (true)
			{
				// Matches on the numeric id instead, for packets whose name cannot pick them out.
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
			// The console needs a full scene path, so the form's own root path is prefixed; a
			// reply not starting with "clicked" fails the test.
			string result = m_console.Execute("click " + PathOf(form.Panel.transform) + "/" + path);
			Assert.StartsWith("clicked", result);
		}

		void Type(Form_UGUI form, string path, string text)
		{
			Assert.StartsWith("typed", m_console.Execute("type " + PathOf(form.Panel.transform) + "/" + path + " " + text));
		}

		static string PathOf(Transform t)
		{
			// Walks up to the root and joins names with '/', so a panel under Canvas yields
			// "Canvas/Panel".
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		static string TextAt(Form_UGUI form, string path)
		{
			return form.Panel.transform.Find(path).GetComponent<Text>().text;
		}

		static bool Active(Form_UGUI form, string path)
		{
			return form.Panel.transform.Find(path).gameObject.activeSelf;
		}

		[Fact]
		public void ClanInfo_FillsTheManager_AndRanksDecideWhoMayDoWhat()
		{
			// The player is an officer here, so Alina is master, and Cyra (400) is the one pending
			// applicant.
			LoadMyClan(NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_OFFICER, Applicant(400, "Cyra", 7));

			Assert.Equal(77, Guild.GetGuildID());
			Assert.Equal("Raid at dawn", Guild.GetGuildMessage());
			Assert.Equal(3, Guild.GetMemberCount());
			Assert.Equal(1, Guild.GetApplicantCount());
			Assert.True(Guild.IsOfficer(ME));
			Assert.True(Guild.IsDischargeMember(ME));
			Assert.False(Guild.IsDischargeMember(BORIS));
			Assert.True(Guild.IsMaster(ALINA));
			Assert.Equal("Alina", Guild.GetGuildMaster());

			// GS_NEWGUILD_MEMBER_CHANGE_RANK_ACK: Alina hands the clan to me
			Guild.ChangeMemberRank(ME, NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_MASTER);
			Guild.ChangeMemberRank(ALINA, NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_SUBMASTER);
			Assert.Equal("LEADER", Guild.GetMemberRankText(ME));
			Assert.Equal("Me", Guild.GetGuildMaster());
			// GS_NEWGUILD_NOTICE_SET_ACK, GS_NEWGUILD_MEMBER_JOIN_ACK, GS_NEWGUILD_APPLICANT_COUNT_GET_ACK
			Guild.ChangeGuildNotice("New rules");
			// After Cyra is removed the count is 0, and SetReadyApplicantCount then sets it to 4
			// with no applicants listed, so the count is stored rather than counted from the list.
			Guild.RemoveApplicant(400);
			Assert.Equal(0, Guild.GetApplicantCount());
			Guild.SetReadyApplicantCount(4);
			Assert.Equal(4, Guild.GetApplicantCount());
			Guild.RemoveGuildMember(BORIS);
			Assert.Null(Guild.GetMemberInfoFromPersonID(BORIS));
			Assert.Equal("New rules", Guild.GetGuildMessage());

			// names: 1-14 letters, digits and spaces
			Assert.False(Guild.IsFilterSpecialCharacters("Iron Wolves 2"));
			// True when the name has a character outside letters, digits and spaces, here the '!'.
			Assert.True(Guild.IsFilterSpecialCharacters("Wolves!"));
		}

		[Fact]
		public void ClanRequests_TheServersAnswersToAnAcceptAndADecline_MarkTheRowsAndCountDown()
		{
			LoadMyClan(NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_OFFICER, Applicant(400, "Cyra", 7), Applicant(500, "Dex", 9));
			// the admin panel's requests button opens it
			ClanRequestsDlg_UGUI requests = (ClanRequestsDlg_UGUI)Forms.LoadForm(G_ID_UGUI.CLAN_REQUESTS_DLG);
			const string ROW = "popup/list/ScrollView/Content/player_request(Clone)";
			Assert.Equal("2 requests", TextAt(requests, "popup/txt_footer_amount"));

			// GS_NEWGUILD_MEMBER_JOIN_ACK answers each: the handled row shows its answer instead of its buttons
			Click(requests, ROW + "#1/ConfirmButton");
			// Each click sends a join request whose scripted ack updates the row, and the footer
			// counts down from 2 to 1 to "No requests".
			WaitForReplies(1);
			Assert.Equal("1 requests", TextAt(requests, "popup/txt_footer_amount"));
			Click(requests, ROW + "#2/CancelButton");
			WaitForReplies(2);
			Assert.Equal("No requests", TextAt(requests, "popup/txt_footer_amount"));
			Assert.Equal(new[] { "Accepted", "Declined" }, requests.Panel.GetComponentsInChildren<Text>().Where(t => t.name == "txt_request_msg").Select(t => t.text));
			Assert.Empty(requests.Panel.GetComponentsInChildren<Button>().Where(b => b.name == "ConfirmButton"));
		}

		[Fact]
		public void ChangeRank_AsLeader_SendsTheNewRank_AsOfficer_OnlyMemberIsOffered()
		{
			LoadMyClan(NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_MASTER);
			// ProfileEnemyDlg_UGUI.OnClanRank opens it this way
			ClanMemberOptions_UGUI options = (ClanMemberOptions_UGUI)Forms.LoadForm(G_ID_UGUI.CLAN_MEMBER_OPTIONS_DLG);
			options.SetMemberInfo(Guild.GetMemberInfoFromPersonID(BORIS));
			// The member's name is shown upper-cased.
			Assert.Equal("BORIS", TextAt(options, "popup/txt_player_name"));
			Assert.True(Active(options, "popup/ranks/tog_leader"));

			Click(options, "popup/ranks/tog_officer");
			Click(options, "popup/btn_confirm");

			GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ req = Request<GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ>();
			Assert.Equal(BORIS, req.i64PersonID_ChangeRank);
			Assert.Equal((byte)NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_OFFICER, (byte)req.i8NewRank);
			Assert.Null(Forms.GetForm(G_ID_UGUI.CLAN_MEMBER_OPTIONS_DLG));

			// The options form closed on confirm, so it can be loaded again under the same id with
			// the player demoted to officer.
			LoadMyClan(NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_OFFICER);
			options = (ClanMemberOptions_UGUI)Forms.LoadForm(G_ID_UGUI.CLAN_MEMBER_OPTIONS_DLG);
			options.SetMemberInfo(Guild.GetMemberInfoFromPersonID(BORIS));
			Assert.False(Active(options, "popup/ranks/tog_leader"));
			Assert.False(Active(options, "popup/ranks/tog_officer"));
			Assert.True(Active(options, "popup/ranks/tog_member"));
		}

		[Fact]
		public void Disband_OnlyTheLeaderDisbands_OthersLeave()
		{
			LoadMyClan(NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_MASTER);
			// ClanDlg_UGUI.OnClickDisband opens it for the leader
			Form_UGUI disband = Forms.LoadForm(G_ID_UGUI.CLAN_DISBAND_DLG);
			Assert.True(Active(disband, "popup/btn_confirm_disabled"));
			Click(disband, "popup/options/tog_disband");
			Assert.False(Active(disband, "popup/btn_confirm_disabled"));
			Click(disband, "popup/btn_confirm");
			// The leader must tick the disband toggle to enable confirm, which then sends the
			// delete request.
			Assert.Equal((int)eGAME_PACKET_ID.GS_NEWGUILD_DELETE_REQ, Request("GS_NEWGUILD_DELETE_REQ").Id);

			LoadMyClan(NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_OFFICER);
			disband = Forms.LoadForm(G_ID_UGUI.CLAN_DISBAND_DLG);
			Click(disband, "popup/options/tog_promote");
			Click(disband, "popup/btn_confirm");
			Request("GS_NEWGUILD_MEMBER_LEAVE_REQ");
			// The officer's confirm sends a leave, and the delete count stays at the one sent by
			// the leader earlier in this test.
			Assert.Equal(1, m_server.GetRequests().Count(r => r.Name == "GS_NEWGUILD_DELETE_REQ"));
		}
	
		[Fact]
		public void Accolades_ListsEarnedCardsWithTheirCount_AndLockedOnes()
		{
			// This class's constructor does not load the tables, so the accolade list needs them
			// loaded here.
			NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
			// GS_INFIBATTLE_ACCOLADES_GET_ACK opens it this way
			GS_INFIBATTLE_ACCOLADES_GET_ACK ack = new GS_INFIBATTLE_ACCOLADES_GET_ACK();
			// Two entries are set, so 2 earned cards and 11 locked ones make 13 rows.
			ack.i8NumTimesEarned[1] = 3;
			ack.i8NumTimesEarned[13] = 1;
			PVP_AccoladesDlg_UGUI dlg = (PVP_AccoladesDlg_UGUI)Forms.LoadForm(G_ID_UGUI.PVP_ACCOLADES_DLG);
			dlg.SetAccolades(ack.i8NumTimesEarned);

			Transform content = dlg.Panel.transform.Find("Listgroup/Panel/ScrollView/Content");
			List<Transform> earned = content.Cast<Transform>().Where(t => t.name == "Accolade_Obtained(Clone)").ToList();
			Assert.Equal(2, earned.Count);
			Assert.Equal(11, content.Cast<Transform>().Count(t => t.name == "Accolade_Locked(Clone)"));
			Assert.Equal("Raider", earned[0].Find("txt_name").GetComponent<Text>().text);
			Assert.Equal("Win 10 raids.", earned[0].Find("txt_desc").GetComponent<Text>().text);
			Assert.Equal("3", earned[0].Find("txt_amount").GetComponent<Text>().text);
			Assert.Equal("PvP_Accolade_13", earned[1].Find("icon").GetComponent<Image>().sprite.name);

			Click(dlg, "Listgroup/btn_close");
			Assert.Null(Forms.GetForm(G_ID_UGUI.PVP_ACCOLADES_DLG));
		}
	
		[Fact]
		public void SeasonRewards_AskTheServerForEachLootTable_AndListRankBands()
		{
			// GS_CONNECT's handler asks for the rewards once logged in
			NrTSingleton<LeaderboardManager>.Instance.RequestRewards();
			WaitForReplies(13);

			Assert.Equal(13, m_server.GetRequests().Count(r => r.Name == "GS_LEADERBOARD_REWARD_INFO_REQ"));
			List<KeyValuePair<int, long>> clan = NrTSingleton<LeaderboardManager>.Instance.GetRewards(LeaderboardManager.eLEADERBOARD_TYPE.SEASON_CLAN);
			// Each pair is a rank band and its loot table id, and the first band's table id is
			// looked up next.
			Assert.Equal(new[] { 1, 2, 3, 20 }, clan.Select(r => r.Key));
			List<LOOT_TABLE_AMOUNT_INFO> first = NrTSingleton<LeaderboardManager>.Instance.GetLootTableInfo(clan[0].Value);
			Assert.Equal(2, first.Count);
			Assert.Equal(50, first[0].i32Amount);
			// An id no ack filled returns null rather than an empty list.
			Assert.Null(NrTSingleton<LeaderboardManager>.Instance.GetLootTableInfo(12345));
		}
	}
}
