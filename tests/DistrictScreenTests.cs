/*
 * Tests that drive the district map, resource node, base and baron node screens end to end, from a
 * server packet to what the player sees and sends. The constructor clears shared forms and frame
 * state, loads texts and tables, pins the server clock to NOW, makes person ME (Rex, clan 500) the
 * player's own character, starts a local game server loaded with REPLIES, connects the client to
 * it and routes incoming packets through the client's own receive handler. A test either has the
 * server send a named section of REPLIES and waits for it with Until, which pumps NetReceiver, or
 * builds territory 1's map with OnTheMap and calls the view directly. It then clicks or taps
 * through PlayerConsole and reads labels by transform path, while Request waits for a packet the
 * client sent. Dispose restores the clock and the shared singletons so the next test in the
 * "Engine" collection starts from the same state.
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
using ServerStandIn;
using Teldetec.Framework.Stage;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	// The district, base, node and baron screens as the packets open them: the server stand-in sends what a reply
	// section names, the client's own receive path opens and fills the form, the player console clicks it.
	[Collection("Engine")]
	public class DistrictScreenTests : IDisposable
	{
		/// <summary>
		/// Pinned as the server clock in the constructor; REPLIES and the tests give times relative
		/// to it, so the challenge created at NOW - 700 is 700 seconds old and a last move at NOW -
		/// 90000 lies 25 hours back.
		/// </summary>
		const long NOW = 1700000000;
		/// <summary>
		/// The player's own person id, set as my character in the constructor; rows and nodes with
		/// person 77 (Rex) are mine, 78 and 79 are clan mates in the roster, and 90 (Rook) is on
		/// the other side.
		/// </summary>
		const long ME = 77;

		/// <summary>
		/// Script for the server: "on NAME" opens a section, the next line gives a packet with
		/// field=value pairs, and each "+" line adds one list entry to that packet. Sections named
		/// after a request packet answer that request, and a $field takes that field from the
		/// request, which is why the move-base and abandon answers carry back the index the client
		/// asked for. The other sections go out only when a test names them in SendToAll or Opened.
		/// </summary>
		static readonly string REPLIES =
			"on BATTLEFIELD\n" +
			"GS_BARONNODE_BATTLEFIELD_INFO_ACK i64BaronNodeID=900 i64ChallengerGuildID=500 strChallengerGuildName=Wolves i64OwnerGuildID=600 strOwnerGuildName=Bears i64ChallengeCreatedTimestamp=" + (NOW - 700) + " i8ChallengerCount=2 i8OwnerCount=1\n" +
			"+ BARONNODE_BATTLEFIELD_PLAYER_INFO i64PersonID=77 szCharName=Rex i8Score=2 i8NumAttacksDone=1\n" +
			"+ BARONNODE_BATTLEFIELD_PLAYER_INFO i64PersonID=78 szCharName=Ada i8Score=1\n" +
			"+ BARONNODE_BATTLEFIELD_PLAYER_INFO i64PersonID=90 szCharName=Rook i16CharLevel=14 i8Score=4 i8MaxPointsLost=1\n" +
			"on GS_BARONNODE_BATTLEFIELD_PLAYER_STATS_REQ\n" +
			"GS_BARONNODE_BATTLEFIELD_PLAYER_STATS_ACK i8AttacksCount=1 i8DefensesCount=2\n" +
			"+ BARONNODE_BATTLEFIELD_ATTACK_INFO szAttackerName=Rook szDefenderName=Ada i8NumPointsEarned=1\n" +
			"+ BARONNODE_BATTLEFIELD_ATTACK_INFO szAttackerName=Rex szDefenderName=Rook i8NumPointsEarned=0\n" +
			"+ BARONNODE_BATTLEFIELD_ATTACK_INFO szAttackerName=Ada szDefenderName=Rook i8NumPointsEarned=1\n" +
			"on GS_BARONNODE_BATTLEFIELD_FULL_STATS_REQ\n" +
			"GS_BARONNODE_BATTLEFIELD_FULL_STATS_ACK szTerritoryName=Harbor strChallengerGuildName=Wolves strOwnerGuildName=Bears i32ChallengerTotalPoints=3 i32OwnerTotalPoints=12 i8ChallengerRecentAttacksCount=1 i8OwnerRecentAttacksCount=0\n" +
			"+ BARONNODE_BATTLEFIELD_ATTACK_INFO szAttackerName=Rex szDefenderName=Rook i8NumPointsEarned=1\n" +
			"on ROSTER\n" +
			"GS_BARONNODE_NEWGUILD_ROSTERINFO_ACK i64BaronNodeID=900 szTerritoryName=Harbor i16CurMemberNum=4 i8IsStartingBaronNodeChallenge=1\n" +
			"+ BARONNODE_NEWGUILDMEMBER_INFO i64PersonID=77 szCharName=Rex i64TerritoryRosterPower=300\n" +
			"+ BARONNODE_NEWGUILDMEMBER_INFO i64PersonID=78 szCharName=Ada i64TerritoryRosterPower=500\n" +
			"+ BARONNODE_NEWGUILDMEMBER_INFO i64PersonID=79 szCharName=Bo i64TerritoryRosterPower=100\n" +
			"+ BARONNODE_NEWGUILDMEMBER_INFO i64PersonID=80 szCharName=Cy i64TerritoryRosterPower=200\n" +
			"on GS_BARONNODE_CHALLENGE_START_REQ\n" +
			"GS_BARONNODE_CHALLENGE_START_ACK i64BaronNodeID=900 i8IsOccupiedChallenge=1\n" +
			"on CHALLENGE_END\n" +
			"GS_BARONNODE_CHALLENGE_END_NFY i64AttackerGuildID=500 strAttackerGuildName=Wolves i64OwnerGuildID=600 strOwnerGuildName=Bears i8DidAttackerWin=1\n" +
			"on BOSS_ATTACK\n" +
			"GS_BARON_NODE_INFO_BOSS_ATTACK_ACK i32BossID=1 i64BossHP=400 szGuildName=Wolves i32RosterCount=3\n" +
			"+ BARON_NODE_ROSTER_INFO i64PersonID=78 szPlayerName=Ada i08Contributed=1 i64DamageDealt=300\n" +
			"+ BARON_NODE_ROSTER_INFO i64PersonID=77 szPlayerName=Rex\n" +
			"+ BARON_NODE_ROSTER_INFO i64PersonID=79 szPlayerName=Bo i08Contributed=1 i64DamageDealt=500\n" +
			"on GS_WORLDMAP_TERRITORY_PAGE_REQ\n" +
			"GS_WORLDMAP_TERRITORY_PAGE_ACK i32Page=1 i32NumTerritories=3 i64TerritoryID=12\n" +
			"+ WORLDMAP_TERRITORY_EXTENDED_INFO nTerritoryID=11 szName=Harbor nAverageLevel=5 nPopulation=37\n" +
			"+ WORLDMAP_TERRITORY_EXTENDED_INFO nTerritoryID=12 szName=Mill nAverageLevel=5 nPopulation=120\n" +
			"+ WORLDMAP_TERRITORY_EXTENDED_INFO nTerritoryID=13 szName=Dock nAverageLevel=5 nPopulation=50\n" +
			"on CONDENSED\n" +
			"GS_WORLDMAP_TERRITORY_CONDENSED_INFO_ACK i64TerritoryID=12 szTerritoryName=Mill i32TerritoryLevel=5 i32NumTotalPlayers=40 i32NumAllies=3\n" +
			"on GS_WORLDMAP_TERRITORY_MOVE_BASE_REQ\n" +
			"GS_WORLDMAP_TERRITORY_MOVE_BASE_ACK ui8NewPositionIndex=$ui8NewPositionIndex\n" +
			"on BASE_SWAP\n" +
			"GS_WORLDMAP_TERRITORY_PLAYER_BASE_SWAP_NFY i64Person1ID=77 i32Person1Index=0 i64Person2ID=90 i32Person2Index=1\n" +
			"on GS_CHAR_PROFILE_REQ\n" +
			"GS_CHAR_PROFILE_ACK i64PlayerID=$i64PersonID i16CharLevel=14 szCharName=Rook\n" +
			"on BASE_SWAP_LOST\n" +
			"GS_WORLDMAP_TERRITORY_PLAYER_BASE_SWAP_NFY i64Person1ID=90 i32Person1Index=1 i64Person2ID=77 i32Person2Index=0\n" +
			"on PROMOTION\n" +
			"GS_WORLDMAP_TERRITORY_LEVEL_UP_MOVE_NFY nNewTerritoryID=42\n" +
			"on STOLEN\n" +
			"GS_WORLDMAP_TERRITORY_RESOURCE_UPDATE_NFY i64PrevOwner1=77 lTerrritoryID=1\n" +
			"+ WORLDMAP_TERRITORY_RESOURCE_INFO nPositionIndex=0 lPerson1ID=90 szName=Well\n" +
			"on DRY\n" +
			"GS_WORLDMAP_TERRITORY_RESOURCE_DELETE_NFY lTerrritoryID=1 nPositionID=2\n" +
			"on VAULT\n" +
			"GS_BASE_ENTITY_NFY nEntityCount=1\n" +
			"+ BASE_ENTITY_INFO nEntityCode=2 nLevel=1\n" +
			"on GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_REQ\n" +
			"GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_ACK nPositionIndex=$nPositionID\n" +
			"on SEARCH\n" +
			"GS_WORLDMAP_TERRITORY_SEARCH_ACK nTerritoryCount=1\n" +
			"+ WORLDMAP_TERRITORY_INFO nTerritoryID=11 szName=Harbor nAverageLevel=5 nPopulation=37\n";

		/// <summary>
		/// The server the client connects to; tests push sections to the client with SendToAll and
		/// read what the client sent with GetRequests.
		/// </summary>
		readonly GameServerStandIn m_server;
		/// <summary>
		/// Runs click and tap commands as a player would; a command that lands replies with text
		/// starting "clicked" or "tapped", which Click and Tap assert.
		/// </summary>
		readonly PlayerConsole m_console;
		/// <summary>
		/// Field initializers run before the constructor body, so this keeps the server time from
		/// before the constructor sets it to NOW; Dispose puts it back.
		/// </summary>
		readonly long m_serverTime = PublicMethod.SERVERTIME;

		static FormsManager_UGUI Forms
		{
			get { return NrTSingleton<FormsManager_UGUI>.Instance; }
		}

		/// <summary>
		/// The player's own character info; tests set territory, level, XP and move timestamps on
		/// it before the screens read them.
		/// </summary>
		static NrMyCharInfo MyInfo
		{
			get { return NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo; }
		}

		public DistrictScreenTests()
		{
			// The form manager, frame loop and other singletons outlive a single test, so whatever
			// an earlier test left open is removed first.
			Forms.DeleteAll();
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			// Hooks the form manager's update into PlayerLoop, so each RunFrame also advances the
			// forms.
			PlayerLoop.AddFrameHook(Forms.Update);
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			NrTSingleton<NrTextMgr>.Instance.LoadTexts();
			NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
			// Server time is pinned to NOW so every time set relative to NOW, in REPLIES or in a
			// test, has a known age; CLIENTTIME records the real time at which that was done.
			PublicMethod.SERVERTIME = NOW;
			PublicMethod.CLIENTTIME = Time.realtimeSinceStartup;
			NkCharManager chars = NrTSingleton<NkCharManager>.Instance;
			// The character manager is reinitialized, then my char is made person ME and named
			// Rex, the name later asserted in the battle result's own row and on my base tag.
			chars.Init(false);
			chars.SetMyChar(new GS_LOAD_CHAR_NFY { PersonID = ME });
			chars.SetChar(new NEW_MAKECHAR_INFO { PersonID = ME, CharUnique = 5, szCharName = "Rex".ToCharArray() }, false, false);
			// My district is Harbor, territory 11; the search map marks Harbor as home from this.
			MyInfo.m_nTerritoryExtInfo = new WORLDMAP_TERRITORY_EXTENDED_INFO { nTerritoryID = 11, nAverageLevel = 1, szName = "Harbor".ToCharArray() };
			// Clan 500 is Wolves in REPLIES, so with it registered the battlefield puts Wolves on
			// my side and the challenge end reports my clan as the winner.
			GS_NEWGUILD_INFO_ACK clan = new GS_NEWGUILD_INFO_ACK();
			clan.GuildInfo.i64GuildID = 500;
			NrTSingleton<NewGuildManager>.Instance.AddGuildInfo(clan);
			m_console = new PlayerConsole(1, false);

			// The server is built from REPLIES and its log goes to TextWriter.Null, so nothing is
			// printed.
			m_server = new GameServerStandIn(REPLIES, null, TextWriter.Null);
			m_server.Start(0, 0, 0);
			// The client is pointed at the loopback address and the server's game port; if the
			// connect fails the test stops here.
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_server.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
			// Handlers are registered after the connection, and every received packet then goes
			// through NrReceiveGame.Receive_GamePacket, the client's own path that opens and fills
			// the forms under test.
			NrReceiveGame.RegisterReceivePacketFunction();
			NetReceiver.SetReceiveFunction(NrReceiveGame.Receive_GamePacket);
		}

		public void Dispose()
		{
			// Teardown undoes what the constructor and the tests set: scenes, server time, the
			// battle set by the battle result test, clan data, forms and the frame loop; the
			// receive function is unset before the client quits and the server stops.
			TsSceneSwitcher.Instance.ClearAllScene();
			PublicMethod.SERVERTIME = m_serverTime;
			Battle.BATTLE = null;
			NrTSingleton<NewGuildManager>.Instance.Clear();
			Forms.DeleteAll();
			PlayerLoop.Reset();
			NetReceiver.SetReceiveFunction(null);
			BaseNet_Game.GetInstance().Quit();
			m_server.Stop();
		}

		// receives until the condition holds
		static void Until(Func<bool> done)
		{
			// The condition is checked first, so one that already holds returns at once; otherwise
			// each pass asserts the 5 s limit, handles whatever packets have arrived with
			// NetReceiver.Update and sleeps 5 ms, and a condition still false after 5 s fails the
			// test with "timed out".
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
				NetReceiver.Update();
				System.Threading.Thread.Sleep(5);
			}
		}

		/// <summary>
		/// Sends a section and waits for the form with that id; the cast throws if a form of
		/// another type sits under the id.
		/// </summary>
		T Opened<T>(string section, G_ID_UGUI id) where T : Form_UGUI
		{
			m_server.SendToAll(section);
			Until(() => Forms.GetForm(id) != null);
			return (T)Forms.GetForm(id);
		}

		T Request<T>() where T : class
		{
			T packet = null;
			// Each pass rescans every request the server has recorded and keeps the last one of
			// type T, so the newest wins and a request sent before the call is found on the first
			// check; requests of other types give null from the "as" and are skipped.
			Until(() => (packet = m_server.GetRequests().Select(r => r.Packet as T).LastOrDefault(p => p != null)) != null);
			return packet;
		}

		void Click(Transform target)
		{
			// The target's path comes from DistrictTests.PathOf; a reply not starting with
			// "clicked" fails the test.
			Assert.StartsWith("clicked", m_console.Execute("click " + DistrictTests.PathOf(target)));
		}

		// a tap on the map over a point of the scene (the console's tap)
		void Tap(Vector3 world)
		{
			// The world point is turned into screen coordinates through the main camera for the
			// console's tap; FormattableString.Invariant keeps a dot as the decimal point whatever
			// the culture.
			Vector3 at = Camera.main.WorldToScreenPoint(world);
			Assert.StartsWith("tapped", m_console.Execute(FormattableString.Invariant($"tap {at.x} {at.y}")));
			// Two frames run after the tap before the test looks for what it opened.
			PlayerLoop.RunFrame();
			PlayerLoop.RunFrame();
		}

		static string TextAt(Transform root, string path)
		{
			// Transform.Find returns null for a missing path, so a wrong path ends in a
			// NullReferenceException instead of a failed assert.
			return root.Find(path).GetComponent<Text>().text;
		}

		// the active copy of a template under a parent, by the text of one of its labels
		static Transform Copy(Transform parent, string label, string text)
		{
			// Inactive children are skipped, so the hidden template never matches; First throws if
			// no active copy carries that label text.
			return parent.Cast<Transform>().First(t => t.gameObject.activeSelf && t.Find(label) != null && TextAt(t, label) == text);
		}

		// district 1's map with my base at spot 0: the node spots 0 and 2 are in its reach, spot 1 is not
		static TerritoryViewDlg_UGUI OnTheMap()
		{
			new GameObject("GameMain").AddComponent<NmMainFrameWork>();
			// The file 1.map9 under persistentDataPath is deleted before territory 1 loads, so a
			// file left by an earlier test or run is not present.
			File.Delete(Path.Combine(Application.persistentDataPath, "1.map9"));
			MyInfo.m_nTerritoryID = 1;
			// The scene switch gets one frame before the view form is loaded.
			TsSceneSwitcher.Instance.Switch(TsSceneSwitcher.ESceneType.TerritoryScene);
			PlayerLoop.RunFrame();
			TerritoryViewDlg_UGUI view = (TerritoryViewDlg_UGUI)Forms.LoadForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
			// Loading gets at most ten frames; the loop does not assert that it finished.
			for (int i = 0; i < 10 && !view.IsLoadingDone; i++)
			{
				PlayerLoop.RunFrame();
			}
			// An empty territory answer and empty lists give a map that holds only what each test
			// adds afterwards.
			view.OnTerritoryInfo(new GS_WORLDMAP_TERRITORY_INFO_ACK(), new List<WORLDMAP_TERRITORY_PLAYER_INFO>(), new List<WORLDMAP_TERRITORY_RESOURCE_INFO>());
			// My base goes to spot 0, and reach is counted from there: the popup and move tests
			// rely on spots 0 and 2 being in reach and spot 1 not.
			view.InstantiateBaseCamp(new WORLDMAP_TERRITORY_PLAYER_INFO { nPersonID = (int)ME, nPosIndex = 0, szName = "Rex".ToCharArray() });
			view.InfoReceived();
			return view;
		}

		BaronNode_BattlefieldDlg_UGUI OpenBattlefield(out Transform hud)
		{
			BaronNode_BattlefieldDlg_UGUI field = Opened<BaronNode_BattlefieldDlg_UGUI>("BATTLEFIELD", G_ID_UGUI.BARONNODE_BATTLEFIELD_DLG);
			// The HUD is the first child of the MAIN layer that has a Clan_Left child.
			hud = Forms.GetLayerObj(FormLayer_UGUI.MAIN).transform.Cast<Transform>().First(t => t.Find("Clan_Left") != null);
			return field;
		}

		// the Scoreboard ranks the clans by nodes held, then harvest; Go asks for that clan
		[Fact]
		public void BaronNodeDialog_ScoreboardRanksTheClans()
		{
			// Nodes held: Bears (Rook, 90) two at 50/hr, Wolves (Rex, ME) one at 100/hr, Clan4 one
			// at 10/hr; nodes first puts Bears ahead despite the lower rate, and harvest then
			// orders Wolves (100) before Clan4 (10).
			TerritoryViewDlg_UGUI view = OnTheMap();
			view.InstantiateResourceNode(new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 0, sSize = 1, lPerson1ID = ME, nHarvestRate = 100, nTimeLimit = 3600, szName = "Well".ToCharArray() });
			view.InstantiateResourceNode(new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 1, sSize = 1, lPerson1ID = 90, nHarvestRate = 50, szName = "Mine".ToCharArray() });
			view.InstantiateResourceNode(new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 2, sSize = 1, lPerson1ID = 90, nHarvestRate = 50, szName = "Quarry".ToCharArray() });
			// five more clans of 16 residents, met after Wolves and Bears; the last of them (ranked third) holds a node
			view.InstantiateResourceNode(new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 3, sSize = 1, lPerson1ID = 1079, nHarvestRate = 10, szName = "Pit".ToCharArray() });
			view.InstantiateBaronNode();
			view.OnResourceNodePlayerLookup(new GS_CHAR_PROFILE_ACK { i64PlayerID = ME, i64GuildID = 500, szCharName = "Rex".ToCharArray(), szClanName = "Wolves".ToCharArray() });
			view.OnResourceNodePlayerLookup(new GS_CHAR_PROFILE_ACK { i64PlayerID = 90, i64GuildID = 600, szCharName = "Rook".ToCharArray(), szClanName = "Bears".ToCharArray() });
			// Player 1000 + i gets clan i / 16: ids 1000-1015 are Clan0 with guild 700, up to ids
			// 1064-1079 as Clan4 with guild 704, so 1079, the holder of Pit, is in Clan4.
			for (int i = 0; i < 80; i++) view.OnResourceNodePlayerLookup(new GS_CHAR_PROFILE_ACK { i64PlayerID = 1000 + i, i64GuildID = 700 + i / 16, szCharName = "P".ToCharArray(), szClanName = ("Clan" + i / 16).ToCharArray() });
			view.TryToOpenBaronNodeDialog();
			Transform content = Forms.GetForm(G_ID_UGUI.TERRITORY_BARON_NODE_DLG).Panel.transform.Find("Content");

			Assert.Equal("Wolves", TextAt(content, "Header/top_clan_player/txt_clan"));
			Assert.Equal("Rex", TextAt(content, "Header/top_clan_player/txt_player"));

			Transform clans = content.Find("Scoreboard/ScrollView/Content_Panel");
			Assert.Equal(new[] { "Bears", "Wolves", "Clan4" }, clans.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => TextAt(t, "txt_name")).Take(3));
			Assert.True(Copy(clans, "txt_name", "Clan4").Find("img_yes").gameObject.activeSelf);
			Transform bears = Copy(clans, "txt_name", "Bears");
			Assert.Equal("1", TextAt(bears, "txt_rank"));
			// Bears collect 50 + 50 = 100 per hour over their two nodes.
			Assert.Equal("100/hr", TextAt(bears, "txt_collected"));
			Click(bears.Find("BTN_Go"));
			// Go asks for the clan's details by its guild id, 600 for Bears.
			Assert.Equal(600L, Request<GS_NEWGUILD_DETAILINFO_REQ>().i64GuildID);
		}

		// my clan fights the boss: the roster ranks who hit it; I have not yet, so my attack is open
		[Fact]
		public void BaronTab_BossAttack_RanksTheRosterByDamage()
		{
			TerritoryViewDlg_UGUI view = OnTheMap();
			view.InstantiateBaronNode();
			view.TryToOpenBaronNodeDialog();
			Transform attack = Forms.GetForm(G_ID_UGUI.TERRITORY_BARON_NODE_DLG).Panel.transform.Find("Content/Baron Control/Boss Attack");
			// BOSS_ATTACK ranks the roster by damage: Bo with 500 is 1, Ada with 300 is 2, and
			// Rex, with no contribution, shows "-"; my attack count and the open button go with me
			// (77) not having contributed yet.
			m_server.SendToAll("BOSS_ATTACK");
			Until(() => attack.gameObject.activeSelf);

			Assert.Equal("Wolves", TextAt(attack, "txt_clan"));
			Assert.Equal("1", TextAt(attack, "Description/attacks_remaining/txt"));
			Assert.True(attack.Find("Description/BTN_Attack").gameObject.activeSelf);
			Transform roster = attack.Find("ScrollView/Content_Panel");
			Assert.Equal(new[] { "Bo 1", "Ada 2", "Rex -" }, roster.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => TextAt(t, "txt_player_name") + " " + TextAt(t, "txt_rank")));
		}

		[Fact]
		public void BaronBattlefield_ShowsBothClans_AndAnEnemyOpensAsAttackable()
		{
			Transform hud;
			// i8ChallengerCount=2 splits the three player rows: Rex and Ada are the challengers,
			// Wolves and my clan, and Rook is on the owners' side, Bears. The left score 3 is
			// Rex's 2 plus Ada's 1, the right score 4 is Rook's, and the left attacks 1 matches
			// the only attacks-done value in the section, Rex's.
			BaronNode_BattlefieldDlg_UGUI field = OpenBattlefield(out hud);
			Assert.Equal("Wolves", TextAt(hud, "Clan_Left/txt_clanname"));
			Assert.Equal("0   3", TextAt(hud, "Clan_Left/Score/txt_score"));
			Assert.Equal("1", TextAt(hud, "Clan_Left/Attacks/txt_attacks"));
			Assert.Equal("0   4", TextAt(hud, "Clan_Right/Score/txt_score"));
			Transform map = field.Panel.transform.Find("Scrollbox/Map");
			Assert.Equal(new[] { "Rex", "Ada", "Rook" }, map.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => TextAt(t, "txt_name")));
			// Rook carries the section's only i8MaxPointsLost, and his tag shows the broken icon.
			Assert.True(Copy(map, "txt_name", "Rook").Find("icon_left/icon_broken").gameObject.activeSelf);

			// an enemy, 700 s into the challenge: attack is open
			Click(Copy(map, "txt_name", "Rook"));
			Transform player = Forms.GetForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_PLAYER_DLG).Panel.transform;
			Assert.Equal("Rook", TextAt(player, "txt_name"));
			Assert.Equal("Enemy", TextAt(player, "txt_team"));
			Assert.True(player.Find("BTN_Chat").GetComponent<Button>().IsInteractable());
			Click(player.Find("BTN_Chat"));
			Assert.NotNull(Forms.GetForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_ATTACK_DLG));

			// a clan mate cannot be attacked
			Click(Copy(map, "txt_name", "Ada"));
			Assert.Equal("Ada", TextAt(player, "txt_name"));
			Assert.False(player.Find("BTN_Chat").gameObject.activeSelf);
		}

		[Fact]
		public void BaronPlayerResults_ListTheAttacksAndTheDefenses()
		{
			Transform hud;
			Click(Copy(OpenBattlefield(out hud).Panel.transform.Find("Scrollbox/Map"), "txt_name", "Rook"));
			Click(Forms.GetForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_PLAYER_DLG).Panel.transform.Find("BTN_Info"));
			// The stats request names the tapped player, Rook (90), and node 900 from the
			// battlefield info.
			GS_BARONNODE_BATTLEFIELD_PLAYER_STATS_REQ req = Request<GS_BARONNODE_BATTLEFIELD_PLAYER_STATS_REQ>();
			Assert.Equal(90L, req.i64TargetPersonID);
			Assert.Equal(900L, req.i64BaronNodeID);

			Until(() => Forms.GetForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_PLAYER_RESULTS_DLG) != null);
			Transform results = Forms.GetForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_PLAYER_RESULTS_DLG).Panel.transform;
			Assert.Equal("Results of Rook", TextAt(results, "txt_header"));
			// i8AttacksCount=1 and i8DefensesCount=2 split the three entries: the first, Rook on
			// Ada, is his only attack, shown as Bears against Wolves, so attack_2 stays hidden;
			// the next two, by Rex and Ada, are his defenses.
			Assert.Equal("Bears", TextAt(results, "History/Attacks/attack_1/txt_atk_clan"));
			Assert.Equal("Wolves", TextAt(results, "History/Attacks/attack_1/txt_def_clan"));
			Assert.False(results.Find("History/Attacks/attack_2").gameObject.activeSelf);
			Assert.Equal(new[] { "Rex", "Ada" }, results.Find("History/Defenses/Content_Panel").Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => TextAt(t, "txt_atk_player")));
		}

		[Fact]
		public void BaronFullStats_ShowsScoresAndRecentAttacks()
		{
			Transform hud;
			OpenBattlefield(out hud);
			Click(hud.Find("Left/BTN_Stats"));
			Assert.Equal(900L, Request<GS_BARONNODE_BATTLEFIELD_FULL_STATS_REQ>().i64BaronNodeID);

			Until(() => Forms.GetForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_FULL_STATS_DLG) != null);
			Transform stats = Forms.GetForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_FULL_STATS_DLG).Panel.transform;
			// The header takes szTerritoryName Harbor. Totals show as two spaced digits, 3 as "0
			// 3" and 12 as "1   2"; recent counts 1 and 0 give one recent row, so recent_3 stays
			// hidden.
			Assert.Equal("Baron of Harbor", TextAt(stats, "txt_header"));
			Assert.Equal("0   3", TextAt(stats, "Challenger/Score/txt_score"));
			Assert.Equal("1   2", TextAt(stats, "Champion/Score/txt_score"));
			Assert.Equal("Rex", TextAt(stats, "Recent Battles/recent_1/txt_atk_player"));
			Assert.Equal("Bears", TextAt(stats, "Recent Battles/recent_1/txt_def_clan"));
			Assert.False(stats.Find("Recent Battles/recent_3").gameObject.activeSelf);
		}

		// at least three must stay in; a starting challenge asks first, and the start sends the three strongest who are in
		[Fact]
		public void BaronRoster_KeepsThree_ConfirmStartsTheChallengeWithTheTopThree()
		{
			// Territory 11 set here is what the challenge start request carries.
			MyInfo.m_nTerritoryID = 11;
			BaronNode_SetRosterDlg_UGUI roster = Opened<BaronNode_SetRosterDlg_UGUI>("ROSTER", G_ID_UGUI.BARONNODE_SET_ROSTER_DLG);
			Transform list = roster.Panel.transform.Find("ScrollView/Content");
			Func<string[]> rows = () => list.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => TextAt(t, "txt_name")).ToArray();
			// Roster powers are Ada 500, Rex 300, Cy 200 and Bo 100; the list opens with the three
			// strongest in that order.
			Assert.Equal(new[] { "Ada", "Rex", "Cy" }, rows());

			// Toggling Cy brings Bo into the list as a fourth row.
			Click(Copy(list, "txt_name", "Cy").Find("BTN_Toggle"));
			Assert.Equal(new[] { "Ada", "Rex", "Cy", "Bo" }, rows());
			// With Cy out, exactly three are still in, so Ada's toggle stays on after the click.
			Click(Copy(list, "txt_name", "Ada").Find("BTN_Toggle"));
			Assert.True(Copy(list, "txt_name", "Ada").Find("BTN_Toggle").GetComponent<Toggle>().isOn);

			// i8IsStartingBaronNodeChallenge=1 makes the bottom button open a confirmation; no
			// start request exists until Confirm is clicked.
			Click(roster.Panel.transform.Find("BTN_Bottom"));
			Transform confirm = Forms.GetForm(G_ID_UGUI.BARONNODE_CHALLENGE_CONFIRMATION_DLG).Panel.transform;
			Assert.DoesNotContain(m_server.GetRequests(), r => r.Packet is GS_BARONNODE_CHALLENGE_START_REQ);
			Click(confirm.Find("Content/BTN Confirm"));
			GS_BARONNODE_CHALLENGE_START_REQ start = Request<GS_BARONNODE_CHALLENGE_START_REQ>();
			Assert.Equal(900L, start.i64BaronNodeID);
			Assert.Equal(11L, start.i64TerritoryID);

			PROTOCOL.GUILD.GS_BARONNODE_SET_ROSTER_REQ set = Request<PROTOCOL.GUILD.GS_BARONNODE_SET_ROSTER_REQ>();
			// The roster sent is the three strongest still in: Ada 78 (500), Rex 77 (300), Bo 79
			// (100); Cy's 200 is left out because its toggle was turned off.
			Assert.Equal(new long[] { 78, 77, 79 }, set.i64MemberPersonIDs.Take(3));
			// After the start the roster dialog closes and a roster-close request follows.
			Until(() => Forms.GetForm(G_ID_UGUI.BARONNODE_SET_ROSTER_DLG) == null);
			Request<PROTOCOL.GUILD.TERRITORY.GS_BARONNODE_NEWGUILD_ROSTERCLOSE_REQ>();
		}

		[Fact]
		public void BaronChallengeEnd_WaitsHiddenOutsideTheBattle_TellsMyClanWon()
		{
			// CHALLENGE_END says attacker 500, Wolves, my clan, won; the panel is filled but stays
			// hidden outside a battle until Show, and the ignore button then closes it.
			BaronNode_Challenge_SidepanelDlg_UGUI side = Opened<BaronNode_Challenge_SidepanelDlg_UGUI>("CHALLENGE_END", G_ID_UGUI.BARONNODE_CHALLENGE_SIDEPANEL_DLG);
			Assert.False(side.Panel.activeSelf);
			Assert.Equal("YOUR CLAN WON", TextAt(side.Panel.transform, "End/txt_result"));
			Assert.Equal("Bears", TextAt(side.Panel.transform, "End/txt_clanname_right"));

			side.Show();
			Click(side.Panel.transform.Find("BTN_ignore"));
			Assert.Null(Forms.GetForm(G_ID_UGUI.BARONNODE_CHALLENGE_SIDEPANEL_DLG));
		}

		// filled as GS_BATTLE_GUILDBOSS_RESULT_NFY's handler fills it during the boss fight
		[Fact]
		public void BaronBattleResult_RanksMeAmongTheContributors()
		{
			// A Battle instance is set as during the boss fight; Dispose clears it.
			Battle.BATTLE = new Battle();
			BaronNode_BattleResultDlg_UGUI result = (BaronNode_BattleResultDlg_UGUI)Forms.LoadForm(G_ID_UGUI.BARONNODE_BATTLE_RESULTS_DLG);
			result.SetBasicData(new GS_BATTLE_GUILDBOSS_RESULT_NFY { i8WinAlly = 1, nMaxHP = 1000, nCurHP = 600, nDamage = 150, nTries = 1 },
				new[] { new GS_BATTLE_RESULT_BARON_CONTRIB { szName = "Ada".ToCharArray(), nDamage = 200, nLevel = 9, nAttackTime = 5 } });

			Transform panel = result.Panel.transform;
			Assert.False(panel.Find("Victory").gameObject.activeSelf);
			Assert.True(panel.Find("Defeat").gameObject.activeSelf);
			// 600 of 1000 HP left is 60.0%.
			Assert.Equal("600 (60.0%)", TextAt(panel, "hp_remaining/txt"));
			Assert.Equal("2", TextAt(panel, "attack_remaining/txt"));
			Assert.Equal("2", TextAt(panel, "Contributors/You/txt_rank"));
			Assert.Equal("Rex", TextAt(panel, "Contributors/You/txt_player_name"));
			Assert.Equal("1", TextAt(Copy(panel.Find("Contributors/List"), "txt_player_name", "Ada"), "txt_rank"));
		}

		[Fact]
		public void DistrictSearch_MapFromThePage_SelectAndMoveThere()
		{
			MyInfo.m_nTerritoryID = 11;
			// The last move was 90000 s, over a day, before NOW.
			MyInfo.SetCharDetail((int)eCHAR_DETAIL_INDEX.TERRITORY_LAST_MOVE_DATE, NOW - 90000);
			// the HUD (it shows the vault the login's packets bring) and its district search button
			m_server.SendToAll("VAULT");
			Until(() => null != MyInfo.GetBaseEntityList().GetEntityInfo(2));
			Click(Forms.LoadForm(G_ID_UGUI.MAIN_HUD_DLG).Panel.transform.Find("District/btn_search"));
			Until(() => Forms.GetForm(G_ID_UGUI.TERRITORY_SEARCH_DLG) != null);
			TerritorySearchDlg_UGUI search = (TerritorySearchDlg_UGUI)Forms.GetForm(G_ID_UGUI.TERRITORY_SEARCH_DLG);
			Transform panel = search.Panel.transform;
			Transform map = panel.Find("ScrollView/Map");
			// Harbor (11) is my district, so it carries the home mark; its population 37 shows as
			// low and Mill's 120 as full.
			Transform harbor = Copy(map, "content/district_txt", "Harbor");
			Assert.True(harbor.Find("content/home").gameObject.activeSelf);
			Assert.True(harbor.Find("content/img_population_low").gameObject.activeSelf);
			Assert.True(Copy(map, "content/district_txt", "Mill").Find("content/img_population_max").gameObject.activeSelf);
			Assert.Equal(new[] { "Players", "Clan", "Friends" }, new[] { "search/lbl_players", "search/tgl_clan/lbl", "search/tgl_friends/lbl" }.Select(p => TextAt(panel, p)));

			// the page's centre district opens selected; a full one takes no move
			Assert.Equal("Mill", TextAt(panel, "territory/txt_name"));
			// The page's centre is i64TerritoryID=12, Mill; at 120/120 it is full, so the move
			// click sends nothing, as the Assert.Single below confirms.
			Assert.Equal("120/120", TextAt(panel, "territory/txt_population"));
			Click(panel.Find("territory/btn_move"));
			MyInfo.PlayerLevel = 2;
			MyInfo.PlayerXP = 200;
			Click(Copy(map, "content/district_txt", "Dock"));
			Assert.Equal("Dock", TextAt(panel, "territory/txt_name"));
			// level 2 runs from 100 to 300 exp
			Assert.Equal(0.5f, panel.Find("home/sld_xp").GetComponent<Slider>().value, 3);
			Click(panel.Find("territory/btn_move"));
			GS_WORLDMAP_TERRITORY_MOVE_REQ move = Request<GS_WORLDMAP_TERRITORY_MOVE_REQ>();
			// Dock is territory 13, and purchase type 0 is the free move, open because the last
			// move lies over a day back.
			Assert.Equal(13L, move.nNewTerritoryID);
			Assert.Equal(0, move.nPurchaseType);
			// One move request in all: the click on full Mill sent none.
			Assert.Single(m_server.GetRequests(), r => r.Packet is GS_WORLDMAP_TERRITORY_MOVE_REQ);

			// the population filters: medium and full districts, then low ones too
			Func<string[]> shown = () => map.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.Find("content/district_txt") != null).Select(t => TextAt(t, "content/district_txt")).OrderBy(n => n).ToArray();
			// Populations are 37, 120 and 50: the medium and full filters show Dock and Mill,
			// adding low brings in Harbor; names are sorted before comparing.
			Click(panel.Find("tgl_search"));
			Click(panel.Find("search/tgl_med"));
			Click(panel.Find("search/tgl_max"));
			Assert.Equal(new[] { "Dock", "Mill" }, shown());
			Click(panel.Find("search/tgl_low"));
			Assert.Equal(new[] { "Dock", "Harbor", "Mill" }, shown());
		}

		[Fact]
		public void DistrictSearchResults_FromTheLeaderboards_ListTheFoundDistricts()
		{
			// The leaderboards are loaded first and the results dialog opened over them.
			Forms.LoadForm(G_ID_UGUI.LEADERBOARDS_DLG);
			TerritorySearchResultDlg_UGUI results = (TerritorySearchResultDlg_UGUI)Forms.LoadForm(G_ID_UGUI.TERRITORY_SEARCH_RESULT_DLG);
			Transform list = results.Panel.transform.Find("ScrollView/Content Panel");
			m_server.SendToAll("SEARCH");
			// The first active row means the SEARCH answer has filled the list.
			Until(() => list.Cast<Transform>().Any(t => t.gameObject.activeSelf));

			Transform harbor = Copy(list, "txt_territory_name", "Harbor");
			Assert.Equal("5", TextAt(harbor, "txt_avg_lvl"));
			Assert.Equal("37", TextAt(harbor, "txt_popu"));
			Click(harbor);
			// A click on a found district closes the results dialog.
			Assert.Null(Forms.GetForm(G_ID_UGUI.TERRITORY_SEARCH_RESULT_DLG));
		}

		// the info shows once the server answers; a player below the district's levels cannot move there
		[Fact]
		public void DistrictInfo_ShowsTheAnswer_AndMovesOnlyWithinItsLevels()
		{
			MyInfo.SetCharDetail((int)CHARACTERDETAIL_INDEX.LAST_DISTRICTMOVE_TIME, NOW - 90000);
			TerritoryInfoDlg_UGUI info = (TerritoryInfoDlg_UGUI)Forms.LoadForm(G_ID_UGUI.TERRITORY_INFO_DLG);
			// The condensed info request goes out while the panel stays hidden until the CONDENSED
			// answer arrives.
			info.RequestTerritoryInfoByTerritoryID(12);
			Assert.Equal(12L, Request<GS_WORLDMAP_TERRITORY_CONDENSED_INFO_REQ>().i64TerritoryID);
			Assert.False(info.Panel.activeSelf);

			m_server.SendToAll("CONDENSED");
			Until(() => info.Panel.activeSelf);
			// One frame runs after the panel shows before its labels are read.
			PlayerLoop.RunFrame();
			Transform panel = info.Panel.transform;
			Assert.Equal("Mill", TextAt(panel, "txt_name"));
			// District level 5 gives "Levels 5-9"; the player is below that range here, so the
			// options show unable and the free move only as disabled.
			Assert.Equal("Levels 5-9", TextAt(panel, "txt_levels"));
			Assert.Equal("40", TextAt(panel, "population/txt_total"));
			Assert.True(panel.Find("options/unable").gameObject.activeSelf);
			Assert.True(panel.Find("options/able/btn_free_move_disabled").gameObject.activeSelf);
			Assert.False(panel.Find("options/able/btn_free_move").gameObject.activeSelf);

			// within the levels, the free move spent: the paid move is asked for as paid
			MyInfo.PlayerLevel = 6;
			// Level 6 is inside 5-9, and a last move at NOW means the free move is spent, leaving
			// the paid button, whose request carries purchase type 1.
			MyInfo.SetCharDetail((int)CHARACTERDETAIL_INDEX.LAST_DISTRICTMOVE_TIME, NOW);
			m_server.SendToAll("CONDENSED");
			// The second answer switches the options to the "able" group.
			Until(() => panel.Find("options/able").gameObject.activeSelf);
			PlayerLoop.RunFrame();
			Click(panel.Find("options/able/btn_paid_move"));
			Assert.Equal(1, Request<GS_WORLDMAP_TERRITORY_MOVE_REQ>().nPurchaseType);
		}

		// a held node in reach is engaged, an empty one occupied, both through the loadout; one out of reach is not
		[Fact]
		public void ResourceNodePopup_InReach_EngageAndOccupyOpenTheLoadout()
		{
			OnTheMap();
			MyInfo.SetCharSubData(eCHAR_SUBDATA.DAILY_PVP, 3);
			MyInfo.PlayerLevel = 5;
			NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1).SetSoldierInfo(0, new SOLDIER_INFO { SolID = 1001, CharKind = 101, Level = 5, Rank = 1 });
			GS_CHAR_PROFILE_ACK[] rook = { new GS_CHAR_PROFILE_ACK { i64PlayerID = 90, szCharName = "Rook".ToCharArray(), szClanName = new char[0] } };
			PopupResourceNodeDlg_UGUI popup = (PopupResourceNodeDlg_UGUI)Forms.LoadForm(G_ID_UGUI.POPUP_RESOURCE_NODE_DLG);
			Transform attack = popup.Panel.transform.Find("btnAttack");

			// Spot 1 is out of reach from my base at spot 0, so only the disabled attack button
			// shows.
			popup.SetInfo(1, null, 1, new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 1, nSlots = 2, lPerson1ID = 90, szName = "Far".ToCharArray() }, rook, 0f, 0f);
			Assert.False(attack.gameObject.activeSelf);
			Assert.True(popup.Panel.transform.Find("btnAttackDisabled").gameObject.activeSelf);

			// Spot 2, held by Rook, is in reach: the click engages through the loadout, whose
			// depot attacks read 0.
			popup.SetInfo(2, null, 1, new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 2, nSlots = 2, lPerson1ID = 90, szName = "Quarry".ToCharArray() }, rook, 0f, 0f);
			Click(attack);
			Assert.Equal("0", Forms.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG).Panel.transform.Find("depot_attacks/txt").GetComponent<Text>().text);
			Forms.CloseForm(G_ID_UGUI.BATTLE_LOADOUT_DLG);

			// Spot 0 has no holder and a single null profile; the click occupies it, again through
			// the loadout.
			popup.SetInfo(0, null, 1, new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 0, nSlots = 2, szName = "Well".ToCharArray() }, new GS_CHAR_PROFILE_ACK[1], 0f, 0f);
			Click(attack);
			Assert.NotNull(Forms.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG));
		}

		// within a day of the last free move only the paid move is offered; the free move's answer puts my base on the new spot
		[Fact]
		public void MoveBase_FreeOnceADay_TheAnswerMovesMyBase()
		{
			TerritoryViewDlg_UGUI view = OnTheMap();
			// Last base move at NOW - 3600 is one hour ago, so the next free move is 24h - 1h =
			// "23h 00m" away and OK is hidden.
			MyInfo.SetCharSubData(eCHAR_SUBDATA.BASE_MOVEMENT, NOW - 3600);
			Tap(view.GetBaseBuildingPosition(1));
			MoveBaseDlg_UGUI move = (MoveBaseDlg_UGUI)Forms.GetForm(G_ID_UGUI.MOVE_BASE_DLG);
			Transform panel = move.Panel.transform;
			Assert.False(panel.Find("btn_ok").gameObject.activeSelf);
			Assert.Equal("23h 00m", TextAt(panel, "next_free/txt_time"));

			// At NOW - 90000, over 24 hours back, the free move is open again; Update refreshes
			// the open dialog without a new tap.
			MyInfo.SetCharSubData(eCHAR_SUBDATA.BASE_MOVEMENT, NOW - 90000);
			move.Update();
			Click(panel.Find("btn_ok"));
			// The request carries spot 1, the tapped spot; the answer echoes it through
			// $ui8NewPositionIndex, after which my base is at 1 and spot 0 is empty.
			Assert.Equal(1, Request<GS_WORLDMAP_TERRITORY_MOVE_BASE_REQ>().ui8NewPositionIndex);

			Until(() => view.GetBaseIndexFromPersonId(ME) == 1);
			Assert.Null(view.GetPlayerInfoByPositionIndex(0));
		}

		// I won Rook's base: the bases trade places and their name tags follow
		[Fact]
		public void BaseSwap_Won_TakesTheLosersBase()
		{
			TerritoryViewDlg_UGUI view = OnTheMap();
			view.InstantiateBaseCamp(new WORLDMAP_TERRITORY_PLAYER_INFO { nPersonID = 90, nPosIndex = 1, szName = "Rook".ToCharArray() });
			// the cinematic pauses the tutorial: drop the listeners the tutorial FSMs of earlier tests left on the manager
			NrTSingleton<FtueSystem.Manager>.Instance.m_onManagerPauseChange.RemoveAllListeners();
			m_server.SendToAll("BASE_SWAP");
			Until(() => view.GetBaseIndexFromPersonId(ME) == 1);

			Assert.Equal(0, view.GetBaseIndexFromPersonId(90));
			Assert.Equal("Rex", TextAt(view.GetBaseBuildingUI(1).transform, "name_txt"));
			Assert.Equal("Rook", TextAt(view.GetBaseBuildingUI(0).transform, "name_txt"));

			// the win cinematic plays out and ends on the base-changed popup
			for (int i = 0; i < 600 && null == Forms.GetForm(G_ID_UGUI.BASE_CHANGED_DLG); i++)
			{
				PlayerLoop.RunFrame();
			}
			// The loop above gives the win cinematic up to 600 frames to end on the base-changed
			// popup.
			Transform popup = Forms.GetForm(G_ID_UGUI.BASE_CHANGED_DLG).Panel.transform;
			Assert.Equal("BASE SWAPPED", TextAt(popup, "txt_header"));
			Assert.True(popup.Find("base_swap").gameObject.activeSelf);
		}

		// a tap on another player's base tag: its popup, and what a raid would take
		[Fact]
		public void PlayerBaseTap_OpensItsPopup_AndTheTooltipShowsWhatARaidWouldTake()
		{
			TerritoryViewDlg_UGUI view = OnTheMap();
			// Rook's base has 1200 of stealable resource 0 and 7 of resource 3; the tooltip shows
			// them as ammo "1,200" and explosives "7", and armor, left unset, as "0".
			view.InstantiateBaseCamp(new WORLDMAP_TERRITORY_PLAYER_INFO { nPersonID = 90, nPosIndex = 1, szName = "Rook".ToCharArray(), i32StealableResource0 = 1200, i32StealableResource3 = 7 });
			Click(view.GetBaseBuildingUI(1).transform);

			Transform popup = Forms.GetForm(G_ID_UGUI.POPUP_PLAYER_BASE_DLG).Panel.transform;
			// The header shows Rook's name in capitals.
			Assert.Equal("ROOK BASE", TextAt(popup, "popup/txt_header"));
			Assert.True(popup.Find("popup/btn_battle").gameObject.activeSelf);
			Transform panel = Forms.GetForm(G_ID_UGUI.ABUNDANT_RESOURCES_TOOLTIP_DLG).Panel.transform;
			Assert.Equal("1,200", TextAt(panel, "content/ammo/txt_amount"));
			Assert.Equal("0", TextAt(panel, "content/armor/txt_amount"));
			Assert.Equal("7", TextAt(panel, "content/explosives/txt_amount"));
			// the tooltip goes with its popup
			Click(popup.Find("popup/close"));
			// Closing the popup also hides the tooltip.
			Assert.False(Forms.IsShow(G_ID_UGUI.ABUNDANT_RESOURCES_TOOLTIP_DLG));
		}

		// a tap on my base reports the nodes I hold
		[Fact]
		public void MyBaseTap_ReportsTheNodesIHold()
		{
			TerritoryViewDlg_UGUI view = OnTheMap();
			// Quarry at spot 2 is held by me, so tapping my base at spot 0 lists it first in the
			// report.
			view.InstantiateResourceNode(new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 2, sSize = 1, lPerson1ID = ME, nTimeLimit = 3600, szName = "Quarry".ToCharArray() });
			Tap(view.GetBaseBuildingPosition(0));
			Transform report = Forms.GetForm(G_ID_UGUI.RESOURCE_REPORT_DLG).Panel.transform;
			Assert.Equal("Quarry", TextAt(report, "Content/ScrollView/List/node_info 0/txt_name"));
		}

		// Rook won my base: the bases trade places, the tag of my old base shows Rook
		[Fact]
		public void BaseSwap_Lost_MyOldBaseShowsTheWinner()
		{
			TerritoryViewDlg_UGUI view = OnTheMap();
			view.InstantiateBaseCamp(new WORLDMAP_TERRITORY_PLAYER_INFO { nPersonID = 90, nPosIndex = 1, szName = "Rook".ToCharArray() });
			NrTSingleton<FtueSystem.Manager>.Instance.m_onManagerPauseChange.RemoveAllListeners();
			m_server.SendToAll("BASE_SWAP_LOST");
			Until(() => view.GetBaseIndexFromPersonId(ME) == 1);

			Assert.Equal("Rook", TextAt(view.GetBaseBuildingUI(0).transform, "name_txt"));
			Assert.Equal("Rex", TextAt(view.GetBaseBuildingUI(1).transform, "name_txt"));
		}

		// promoted on the map: the tap moves me to the new district
		[Fact]
		public void Promotion_OnTheMap_TapMovesMeToTheNewDistrict()
		{
			// The territory scene type is set so the promotion opens on the map; the finally sets
			// the stage back to LOGIN for later tests.
			Scene.ChangeSceneType(Scene.Type.TERRITORY);
			try
			{
				TerritoryPromotionDlg_UGUI dlg = Opened<TerritoryPromotionDlg_UGUI>("PROMOTION", G_ID_UGUI.TERRITORY_PROMOTION_DLG);
				// The notification alone moves my territory to 42, before any tap; the tap then
				// takes the view there.
				Assert.Equal(42L, MyInfo.m_nTerritoryID);
				Click(dlg.Panel.transform.Find("btn_tap"));
				Assert.Equal(42L, StageHelper.CommonTasks.TakeTerritoryToView());
			}
			finally
			{
				StageSystem.SetStage(Scene.Type.LOGIN);
			}
		}

		// on the map, the server tells that my node was taken, then that one of mine ran dry
		[Fact]
		public void NodeNotification_TellsStolenAndGone()
		{
			TerritoryViewDlg_UGUI view = OnTheMap();
			view.InstantiateResourceNode(new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 0, lPerson1ID = ME });
			view.InstantiateResourceNode(new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 2, lPerson1ID = ME });
			// The scene type is territory while the notifications arrive and LOGIN again
			// afterwards.
			Scene.ChangeSceneType(Scene.Type.TERRITORY);
			try
			{
				// STOLEN names me (77) as the previous owner; the same dialog's body text changes
				// when DRY arrives.
				Transform body = Opened<Notif_ResourceNodeStolen_UGUI>("STOLEN", G_ID_UGUI.NOTIF_RESOURCE_NODE_STOLEN_DLG).Panel.transform.Find("panel/txt_body");
				Assert.Equal("Another player took your resource node.", body.GetComponent<Text>().text);
				m_server.SendToAll("DRY");
				// DRY deletes position 2 in territory 1; the wait ends when the view has no node
				// there.
				Until(() => null == view.GetResourceInfoByPositionIndex(2));
				Assert.Equal("Your resource node ran dry.", body.GetComponent<Text>().text);
			}
			finally
			{
				Scene.ChangeSceneType(Scene.Type.LOGIN);
			}
		}

		// my node's Abandon asks in its dialog; the server's answer closes the dialog, and the popup shows the node free
		[Fact]
		public void ResourceNodeAbandon_TheAnswerClosesTheDialog_AndThePopupShowsTheNodeFree()
		{
			TerritoryViewDlg_UGUI view = OnTheMap();
			view.InstantiateResourceNode(new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 0, nSlots = 1, lPerson1ID = ME, nTimeLimit = 3600, nHarvestRate = 120, szName = "Quarry".ToCharArray() });
			// Tapping my own node at spot 0 opens its popup with the ownership section shown.
			Tap(view.GetResourceBuildingPosition(view.GetResourceInfoByPositionIndex(0)));
			Until(() => Forms.GetForm(G_ID_UGUI.POPUP_RESOURCE_NODE_DLG) != null);
			Transform popup = Forms.GetForm(G_ID_UGUI.POPUP_RESOURCE_NODE_DLG).Panel.transform;
			Assert.True(popup.Find("goPlayerOwned").gameObject.activeSelf);

			Click(popup.Find("btnAbandon"));
			// The abandon dialog's button sends the request; the answer echoes the position
			// through $nPositionID, which closes the dialog and shows the node free in the
			// still-open popup.
			Click(Forms.GetForm(G_ID_UGUI.RESOURCE_NODE_ABANDON_DLG).Panel.transform.Find("btn_abandon"));
			Until(() => Forms.GetForm(G_ID_UGUI.RESOURCE_NODE_ABANDON_DLG) == null);
			Assert.False(popup.Find("goPlayerOwned").gameObject.activeSelf);
			Assert.False(popup.Find("btnAbandon").gameObject.activeSelf);
			Assert.True(popup.Find("txtMercenary").gameObject.activeSelf);
		}

		// a tap on another player's node out of reach opens its popup once the holder's profile is in: info scouts the holder
		[Fact]
		public void ResourceNodePopup_EnemyNode_InfoScoutsTheHolder()
		{
			TerritoryViewDlg_UGUI view = OnTheMap();
			view.InstantiateResourceNode(new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 1, nSlots = 4, lPerson1ID = 90, nTimeLimit = 3600, nHarvestRate = 120, szName = "Quarry".ToCharArray() });
			Vector3 node = view.GetResourceBuildingPosition(view.GetResourceInfoByPositionIndex(1));
			Vector3 at = Camera.main.WorldToScreenPoint(node);
			// The tap runs without Tap's two frames; the popup waits for the profile of holder 90,
			// answered by the GS_CHAR_PROFILE_REQ section with level 14.
			Assert.StartsWith("tapped", m_console.Execute(FormattableString.Invariant($"tap {at.x} {at.y}")));
			Until(() => Forms.GetForm(G_ID_UGUI.POPUP_RESOURCE_NODE_DLG) != null);
			Transform popup = Forms.GetForm(G_ID_UGUI.POPUP_RESOURCE_NODE_DLG).Panel.transform;
			Assert.Equal("Rook", TextAt(popup, "goOccupantPlayer/txtOccupantName"));
			Assert.Equal("14", TextAt(popup, "goOccupantPlayer/txtOccupantLevel"));

			// Spot 1 is out of reach, so attack is disabled.
			Assert.True(popup.Find("btnAttackDisabled").gameObject.activeSelf);
			Click(popup.Find("btnInfo"));
			// Info sends a second profile request for person 90, counted with the tap's first one,
			// before the enemy profile opens.
			Until(() => m_server.GetRequests().Count(r => r.Packet is GS_CHAR_PROFILE_REQ && ((GS_CHAR_PROFILE_REQ)r.Packet).i64PersonID == 90) == 2);
			Assert.NotNull(Forms.GetForm(G_ID_UGUI.PROFILE_ENEMY_DLG));
		}
	}
}
