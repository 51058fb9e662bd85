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
using ServerStandIn;
using Teldetec.Framework.Stage;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	// Another player's profile and the friend search's pick, through their real forms; the server stand-in's answers
	// come back through the real receive path (NrReceiveGame's handlers).
	[Collection("Engine")]
	public class SocialScreenTests : IDisposable
	{
		const long ME = 100;

		// the profile and battle logs of whoever is asked for: Dockside is my district
		const string PROFILE =
			"on GS_CHAR_PROFILE_REQ\n" +
			"GS_CHAR_PROFILE_ACK i64PlayerID=$i64PersonID szTerritoryName={2} ui8PvPEnergyCost=2 i32StealableResource2=50 {0}\n" +
			"on GS_BATTLE_LOGS_REQ\n" +
			"GS_BATTLE_LOGS_ACK i64PersonID=$i64PlayerID szCharName={1} i32NumLogs=1\n" +
			"+ BATTLE_LOG i64RecordID=9 i64AttackerPersonID=$i64PlayerID szDefenceCharName=Cyra i64AttackerOldELO=780 i64AttackerNewELO=800\n";

		/// <summary>
		/// Not readonly: StartServer creates it inside each test with that test's script, and it
		/// stays null until then.
		/// </summary>
		GameServerStandIn m_server;
		readonly PlayerConsole m_console;

		static FormsManager_UGUI Forms
		{
			get { return NrTSingleton<FormsManager_UGUI>.Instance; }
		}

		static NewGuildManager Guild
		{
			get { return NrTSingleton<NewGuildManager>.Instance; }
		}

		public SocialScreenTests()
		{
			Forms.DeleteAll();
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			PlayerLoop.AddFrameHook(Forms.Update);
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			NrTSingleton<NrTextMgr>.Instance.LoadTexts();
			NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
			NkCharManager chars = NrTSingleton<NkCharManager>.Instance;
			chars.Init(false);
			GS_LOAD_CHAR_NFY load = new GS_LOAD_CHAR_NFY();
			load.PersonID = ME;
			chars.SetMyChar(load);
			NEW_MAKECHAR_INFO make = new NEW_MAKECHAR_INFO();
			make.PersonID = ME;
			chars.SetChar(make, false, false);
			// Profiles whose district name matches this one count as being in my district, which
			// decides between visiting, scouting and a disabled attack.
			chars.m_kMyCharInfo.m_nTerritoryExtInfo = new WORLDMAP_TERRITORY_EXTENDED_INFO();
			chars.m_kMyCharInfo.m_nTerritoryExtInfo.szName = "Dockside".ToCharArray();
			Guild.Clear();
			// The game's own packet handlers are registered and installed, so profile and log
			// replies reach the forms exactly as in play.
			NrReceiveGame.RegisterReceivePacketFunction();
			NetReceiver.SetReceiveFunction(NrReceiveGame.Receive_GamePacket);
			m_console = new PlayerConsole(1, false);
		}

		public void Dispose()
		{
			Guild.Clear();
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryExtInfo = null;
			NkUserInventory.GetInstance().Clear();
			Forms.DeleteAll();
			// Clears the territory scene that the scouting test switches to.
			TsSceneSwitcher.Instance.ClearAllScene();
			PlayerLoop.Reset();
			NetReceiver.SetReceiveFunction(null);
			BaseNet_Game.GetInstance().Quit();
			if (m_server != null)
			{
				m_server.Stop();
			}
		}

		void StartServer(string replies)
		{
			m_server = new GameServerStandIn(replies, null, TextWriter.Null);
			m_server.Start(0, 0, 0);
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_server.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
		}

		/// <summary>
		/// Polls done every 5 ms for up to 5 seconds, pumping NetReceiver so replies are handled on
		/// this thread. It then runs one frame so forms update from what arrived.
		/// </summary>
		static void WaitFor(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
				NetReceiver.Update();
				System.Threading.Thread.Sleep(5);
			}
			PlayerLoop.RunFrame();
		}

		T Request<T>() where T : class
		{
			T packet = null;
			// LastOrDefault yields the newest recorded request of type T, so a request sent more
			// than once is read in its latest form.
			WaitFor(() => (packet = m_server.GetRequests().Select(r => r.Packet as T).LastOrDefault(p => p != null)) != null);
			return packet;
		}

		void Click(Form_UGUI form, string path)
		{
			Assert.StartsWith("clicked", m_console.Execute("click " + PathOf(form.Panel.transform) + "/" + path));
		}

		void Type(Form_UGUI form, string path, string text)
		{
			Assert.StartsWith("typed", m_console.Execute("type " + PathOf(form.Panel.transform) + "/" + path + " " + text));
		}

		static string PathOf(Transform t)
		{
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

		// the profile the request asked for, once its answer and battle logs are in
		static ProfileEnemyDlg_UGUI ShownProfile()
		{
			ProfileEnemyDlg_UGUI profile = null;
			// Done once the profile form exists, its panel is active and the log list has more
			// than one child, which waits for the battle-log reply as well as the profile reply.
			WaitFor(() => (profile = Forms.GetForm(G_ID_UGUI.PROFILE_ENEMY_DLG) as ProfileEnemyDlg_UGUI) != null
				&& profile.Panel.activeSelf && profile.Panel.transform.Find("popup/logs/list").childCount > 1);
			return profile;
		}

		[Fact]
		public void ClanMatesProfile_FromTheDashboard_ShowsLogs_KicksAfterTheQuestion_AndOpensTheRank()
		{
			// {0} adds this player's profile fields, {1} names the battle log's owner and {2} is
			// the profile's district, here the same as mine.
			StartServer(string.Format(PROFILE, "szCharName=Boris szClanName=Wolves i64GuildID=77 i16ClanRank=2", "Boris", "Dockside"));
			ClanScreenTests.LoadMyClan();
			// GS_NEWGUILD_MEMBER_CHANGE_RANK_ACK: Alina makes me her second
			Guild.ChangeMemberRank(ME, NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_SUBMASTER);
			ClanDlg_UGUI clan = (ClanDlg_UGUI)Forms.LoadForm(G_ID_UGUI.CLAN_DLG);
			clan.SetData(ClanDlg_UGUI.ListTab.UNSPECIFIED);
			// The third member row must lead to a profile request for person 300.
			Click(clan, "members/list/player(Clone)#3");

			Assert.Equal(300, Request<GS_CHAR_PROFILE_REQ>().i64PersonID);
			ProfileEnemyDlg_UGUI profile = ShownProfile();
			Assert.Equal("BORIS", TextAt(profile, "popup/txt_header"));
			Assert.Equal("Wolves", TextAt(profile, "popup/info/clan/txt_clan"));
			Assert.True(Active(profile, "popup/spar") && Active(profile, "popup/ally_bg"));
			Assert.False(Active(profile, "popup/attack") || Active(profile, "popup/info/btn_clan_invite"));
			// a clan mate in my district: the attack button visits
			Assert.Equal("VISIT", TextAt(profile, "popup/btn_attack/txt"));
			Transform log = profile.Panel.transform.Find("popup/logs/list/log(Clone)");
			Assert.Equal("Cyra", log.Find("base/player/content/player_txt").GetComponent<Text>().text);
			Assert.Equal("+20", log.Find("base/base_raid/score/txt").GetComponent<Text>().text);

			Click(profile, "popup/info/btn_clan_kick");
			MsgBoxDlg_UGUI box = (MsgBoxDlg_UGUI)Forms.GetForm(G_ID_UGUI.MSGBOX_DLG);
			Assert.Equal("Kick BORIS out of the clan?", TextAt(box, "popup/txt_body"));
			// The discharge request is sent only after the question box's OK.
			Click(box, "popup/btn_ok");
			Assert.Equal(300, Request<GS_NEWGUILD_MEMBER_DISCHARGE_REQ>().i64DischargePersonID);

			Click(profile, "popup/info/btn_clan_rank");
			Assert.Equal("BORIS", TextAt(Forms.GetForm(G_ID_UGUI.CLAN_MEMBER_OPTIONS_DLG), "popup/txt_player_name"));
		}

		[Fact]
		public void ClanlessPlayersProfile_OffersAnOfficerTheInvite_AndScoutsInsteadOfAttacking()
		{
			StartServer(string.Format(PROFILE, "szCharName=Zed i32ELO=640", "Zed", "Dockside"));
			ClanScreenTests.LoadMyClan();
			// LeaderboardsDlg_UGUI.OnPlayerSelected opens another player's profile this way
			ProfileEnemyDlg_UGUI profile = (ProfileEnemyDlg_UGUI)Forms.LoadForm(G_ID_UGUI.PROFILE_ENEMY_DLG);
			profile.Setup(400, ProfileEnemyDlg_UGUI.PlayerDlgEntryPoint.UI);
			// Setup asks for the battle logs of person 400 without a click.
			Assert.Equal(400, Request<GS_BATTLE_LOGS_REQ>().i64PlayerID);
			profile = ShownProfile();
			Assert.True(Active(profile, "popup/info/no_clan") && Active(profile, "popup/enemy_bg"));
			Assert.Equal("2", TextAt(profile, "popup/attack/txt_energy"));
			Assert.True(Active(profile, "popup/info/supplies/1_icons/rsrc_icon_1"));
			Assert.Equal("SCOUT", TextAt(profile, "popup/btn_attack/txt"));

			Click(profile, "popup/info/btn_clan_invite");
			Assert.Equal("Zed", TKString.NEWString(Request<GS_NEWGUILD_INVITE_REQ>().strCharName));
		}

		[Fact]
		public void ProfileInAnotherDistrict_CannotBeScouted_AndMoveDistrictAsksForThatDistrict()
		{
			StartServer(string.Format(PROFILE, "szCharName=Zed", "Zed", "Harbor"));
			ProfileEnemyDlg_UGUI profile = (ProfileEnemyDlg_UGUI)Forms.LoadForm(G_ID_UGUI.PROFILE_ENEMY_DLG);
			profile.Setup(400, ProfileEnemyDlg_UGUI.PlayerDlgEntryPoint.UI);
			profile = ShownProfile();
			Assert.False(Active(profile, "popup/btn_attack"));
			// The profile's district is "Harbor" and mine "Dockside", so only the disabled twin of
			// the attack button is shown; clicking it explains why.
			Click(profile, "popup/btn_attack_disabled");
			Assert.Equal("You can only scout players of your district.", GameObject.Find("SystemMessage").GetComponentInChildren<Text>().text);

			Click(profile, "popup/info/btn_move_district");
			Assert.Equal(400, Request<GS_WORLDMAP_TERRITORY_CONDENSED_INFO_REQ>().i64DistrictPersonID);
		}

		[Fact]
		public void EnemyProfile_ScoutPansToTheirBase_ThenAttackAsksForTheRaid()
		{
			StartServer(string.Format(PROFILE, "szCharName=Zed i64TerritoryID=1", "Zed", "Dockside"));
			// the territory stage with my base and Zed's within reach (as TerritoryTests builds it)
			new GameObject("GameMain").AddComponent<NmMainFrameWork>();
			// Removes any file left in the persistent data folder for territory 1 before the
			// territory scene loads.
			File.Delete(Path.Combine(Application.persistentDataPath, "1.map9"));
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryID = 1;
			TsSceneSwitcher.Instance.Switch(TsSceneSwitcher.ESceneType.TerritoryScene);
			PlayerLoop.RunFrame();
			BASE_ENTITY_INFO vault = new BASE_ENTITY_INFO();
			vault.nEntityCode = 2;
			vault.nLevel = 1;
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetBaseEntityList().AddEntityInfo(vault);
			Forms.LoadForm(G_ID_UGUI.MAIN_HUD_DLG);
			TerritoryViewDlg_UGUI view = (TerritoryViewDlg_UGUI)Forms.LoadForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
			// At most 10 frames for the territory view to finish loading.
			for (int i = 0; i < 10 && !view.IsLoadingDone; i++)
			{
				PlayerLoop.RunFrame();
			}
			// Empty territory info, then two bases: mine at position 0 and person 99's at position
			// 1. InfoReceived then completes the view as the territory reply would.
			view.OnTerritoryInfo(new GS_WORLDMAP_TERRITORY_INFO_ACK(), new List<WORLDMAP_TERRITORY_PLAYER_INFO>(), new List<WORLDMAP_TERRITORY_RESOURCE_INFO>());
			view.InstantiateBaseCamp(new WORLDMAP_TERRITORY_PLAYER_INFO { nPersonID = (int)ME, nPosIndex = 0 });
			view.InstantiateBaseCamp(new WORLDMAP_TERRITORY_PLAYER_INFO { nPersonID = 99, nPosIndex = 1, szName = "Zed".ToCharArray() });
			view.InfoReceived();
			ITEM energy = new ITEM();
			energy.m_nItemUnique = NrMyCharInfo.PVP_ENERGY_ITEMUNIQUE;
			energy.m_nItemNum = 5;
			energy.m_nPosType = 1;
			NkUserInventory.GetInstance().SetInfo(energy, 0);
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.PlayerLevel = 8;

			// LeaderboardsDlg_UGUI.OnPlayerSelected; the scout pans the map to Zed's base, the profile then attacks
			ProfileEnemyDlg_UGUI profile = (ProfileEnemyDlg_UGUI)Forms.LoadForm(G_ID_UGUI.PROFILE_ENEMY_DLG);
			profile.Setup(99, ProfileEnemyDlg_UGUI.PlayerDlgEntryPoint.UI);
			profile = ShownProfile();
			Click(profile, "popup/btn_attack");
			// At most 600 frames of 1/30 s each, 20 seconds of game time, for the camera pan to
			// finish and the button to change from SCOUT to ATTACK.
			for (int i = 0; i < 600 && TextAt(profile, "popup/btn_attack/txt") == "SCOUT"; i++)
			{
				PlayerLoop.RunFrame(1.0f / 30.0f);
			}
			Assert.Equal("ATTACK", TextAt(profile, "popup/btn_attack/txt"));

			Click(profile, "popup/btn_attack");
			GS_INFIBATTLE_MATCH_REQ match = Request<GS_INFIBATTLE_MATCH_REQ>();
			// The raid request targets person 99 in territory 1 (the profile's i64TerritoryID), at
			// the profile's energy cost of 2.
			Assert.Equal(3, match.i8Mode);
			Assert.Equal(99, match.i64DesiredTargetPersonID);
			Assert.Equal(1, match.i64TargetTerritoryID);
			Assert.Equal(2, match.ui8PvPEnergyCost);
		}
	}
}
