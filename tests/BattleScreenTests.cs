using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GameMessage;
using Player;
using PROTOCOL;
using PROTOCOL.GAME;
using ServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	// The battle screens as the server's packets open them: the server stand-in answers the client's requests (or pushes a
	// section) and the real NrReceiveGame handlers fill the screens; the player clicks through the console.
	[Collection("Engine")]
	public class BattleScreenTests : IDisposable
	{
		// a lost PvP defense (or raid log) a minute old: the player (77) was raided by Raider (300)
		static string Replies()
		{
			long battleTime = PublicMethod.GetCurTime() - 60;
			return REPLIES +
				"on GS_BATTLE_LOGS_REQ\n" +
				"GS_BATTLE_LOGS_ACK i32NumLogs=1 i64PersonID=77 szCharName=Rex\n" +
				"+ BATTLE_LOG i64RecordID=5001 i64AttackerPersonID=300 i64DefencePersonID=77 szAttackerCharName=Raider szAttackerClanName=Wolves szDefenceCharName=Rex i16AttackerLevel=9 i16DefenceLevel=5 i64DefenceOldELO=1000 i64DefenceNewELO=980 ui8WinType=0 i64BatleTime=" + battleTime + "\n" +
				"on GS_INFIBATTLE_RECORD_SUBDATA_REQ\n" +
				"GS_INFIBATTLE_RECORD_SUBDATA_ACK i64RecordID=$i64InfinityBattleRecordID i64SubDataValue=0,120,30,5,2" + string.Concat(Enumerable.Repeat(",0", 23)) + ",1400,2,1000,1,2,0\n" +
				"on GS_INFIBATTLE_RECORD_REQ\n" +
				"GS_INFIBATTLE_RECORD_ACK i32RecordCount=1 i32CurrentRank=12 i32NumDefenseDefeats=1 i32NumAttackVictories=3 i32TotalKills=7 i64MostKillsSolID=1001 i64MostDamageSolID=999\n" +
				"+ INFIBATTLE_RECORDINFO i64InfinityBattleRecordID=7001 i64AttackPersonID=300 szAttackCharName=Raider szAttackGuildName=Wolves i16AttackCharLevel=9 i32AttackOldELORank=1400 ui8WinType=0 i32TauntCharKind=101 i8TauntSolGrade=1 i64BattleTime=" + battleTime + "\n";
		}

		const string OPEN_SQUAD = "GS_BATTLE_OPEN_ACK Result=0\n" +
			"GS_BATTLE_CHAR_POS_NFY i16BUID=1 i8Ally=0 i8GridPos=4 i32SoldierIndex=-1 i64SolID=1001 i32CharKind=101 i16Level=5 i32HP=100 i32MaxHP=100\n";

		const string REPLIES =
			"on GS_BATTLE_SIMULATION_OPEN_REQ\n" +
			"GS_BATTLE_FREESIM_NFY NumItems=1\n" +
			"+ GS_BATTLE_REWARD_ITEM i16Type=0 i32UniqueID=70000 i32Amount=40\n" +
			"on ACCOLADES\n" +
			"GS_INFIBATTLE_ACCOLADE_NFY i8AccoladeID=1\n" +
			"GS_INFIBATTLE_ACCOLADE_NFY i8AccoladeID=2\n" +
			"on CONTRACT\n" +
			"GS_CONTRACTMISSION_REWARD_NFY titleCode=1 i32RewardUnique=70000 i32RewardCount=500\n" +
			"on GEAR_USED\n" +
			"GS_ITEM_SOL_SET_ACK nSolID=1001 kItem.m_nItemPos=3\n" +
			"GS_ITEM_SUPPLY_USE_ACK m_nDestSolID=1001 m_nItemUnique=8001\n" +
			"on WAVES\n" +
			"GS_INFIBATTLE_ATTACK_WAVE_NFY nDeadAlly=0 nOldStartPosIndex=1\n" +
			"GS_INFIBATTLE_ATTACK_WAVE_NFY nDeadAlly=1 nOldStartPosIndex=1 nNewStartPosIndex=2 fNewCameraZ=6\n" +
			"on UNEQUIPPED\n" +
			"GS_INFIBATTLE_SOL_UNEQUIPPED_NFY i64SolID=4242\n" +
			"on GS_BATTLE_AUTO_REQ\n" +
			"GS_BATTLE_AUTO_ACK i8Mode=$i8Auto\n" +
			"on OPEN_ACK\n" +
			"GS_BATTLE_OPEN_ACK Result=0\n" +
			"on SQUAD\n" +
			"GS_BATTLE_CHAR_POS_NFY i16BUID=1 i8Ally=0 i8GridPos=4 i32SoldierIndex=0 i64SolID=1001 i32HP=100 i32MaxHP=100\n" +
			"GS_BATTLE_CHAR_POS_NFY i16BUID=11 i8Ally=1 i8GridPos=1 i32SoldierIndex=-1 i32CharKind=102 i16Level=3 i32HP=30 i32MaxHP=30\n" +
			"GS_BF_TURNINFO_NFY i8TurnAlly=0 i32TurnCount=1\n" +
			"GS_BATTLE_ANGERLY_POINT_NFY i32AngerlyPoint=5\n" +
			"on SKILL_USED\n" +
			"GS_BF_ORDER_ACK i16FromBUID=1 i16TargetBUID=11 i32SkillUnique=601 i32TargetHP=10\n" +
			"GS_BF_TURNINFO_NFY i8TurnAlly=0 i32TurnCount=2\n" +
			"GS_BATTLE_ANGERLY_POINT_NFY i32AngerlyPoint=4\n" +
			"on BOSS\n" + OPEN_SQUAD +
			"GS_BATTLE_CHAR_POS_NFY i16BUID=11 i8Ally=1 i8GridPos=1 i32SoldierIndex=-1 i32CharKind=900 i16Level=9 i32HP=500 i32MaxHP=500\n" +
			"GS_BF_TURNINFO_NFY i8TurnAlly=0 i32TurnCount=1\n" +
			"on OPEN\n" + OPEN_SQUAD +
			"GS_BATTLE_CHAR_POS_NFY i16BUID=11 i8Ally=1 i8GridPos=1 i32SoldierIndex=-1 i32CharKind=102 i16Level=3 i32HP=30 i32MaxHP=30\n" +
			"GS_BF_TURNINFO_NFY i8TurnAlly=0 i32TurnCount=1\n" +
			"on HIT\n" +
			"GS_BF_ORDER_ACK i16FromBUID=1 i16TargetBUID=11 i32SkillUnique=1 i32TargetHP=10\n" +
			"on KILL\n" +
			"GS_BF_ORDER_ACK i16FromBUID=1 i16TargetBUID=11 i32SkillUnique=1 i32TargetHP=0\n" +
			"on RAID_WON\n" +
			"GS_INFIBATTLE_RESULT_ACK i8WinAlly=0 bNoBaseSwap=1 i32NumTurns=1 i8NumSoldiers=1 i32StolenResource1=100 strDefencerName=Raider\n" +
			"+ GS_BATTLE_RESULT_SOLDIER SolID=1001 CharKind=101 SolGrade=1 i16Level=5 i32CurHp=60 i32MaxHp=100 i32Kills=1\n" +
			"on LOST\n" +
			"GS_BATTLE_CLOSE_NFY\n" +
			"GS_BATTLE_RESULT_NFY i8WinAlly=1 iNumTurns=1 NumSoldiers=0 NumItems=0\n" +
			"on TWO_LOGS\n" +
			"GS_BATTLE_LOGS_ACK i32NumLogs=2 i64PersonID=77 szCharName=Rex\n" +
			"+ BATTLE_LOG i64RecordID=5001 i64AttackerPersonID=300 i64DefencePersonID=77 szAttackerCharName=Raider\n" +
			"+ BATTLE_LOG i64RecordID=5002 i64AttackerPersonID=301 i64DefencePersonID=77 szAttackerCharName=Looter\n" +
			"on MATCHMAKING\n" +
			"GS_INFIBATTLE_MATCHMAKING_GET_ACK i64OpponentPersonID1=301 i64OpponentPersonID2=302 i64OpponentPersonID3=303\n" +
			"on AP\n" +
			"GS_BATTLE_ANGRYPOINT_NFY nAngryPoint=2\n" +
			"on GS_CAPTAIN_LIST_REQ\n" +
			"GS_CAPTAIN_LIST_ACK i32Cost=5\n" +
			"on TWO_OPPONENTS\n" +
			"GS_INFIBATTLE_MATCHMAKING_GET_ACK i64OpponentPersonID1=301 i64OpponentPersonID2=302\n" +
			"on NO_ONE\n" +
			"GS_INFIBATTLE_MATCHMAKING_REFRESH_ACK\n" +
			"on REFRESHED\n" +
			"GS_INFIBATTLE_MATCHMAKING_REFRESH_ACK i64OpponentPersonID1=304 i64OpponentPersonID2=305 i64OpponentPersonID3=306\n" +
			"on GS_CHAR_PROFILE_REQ\n" +
			"GS_CHAR_PROFILE_ACK i64PlayerID=$i64PersonID szCharName=Raider i64TerritoryID=9001 i32StealableResource3=800 ui8PvPEnergyCost=1\n" +
			"on GS_INFIBATTLE_MATCH_REQ\n" +
			"GS_INFIBATTLE_MATCH_ACK i8Mode=$i8Mode i64DesiredTargetPersonID=$i64DesiredTargetPersonID ui8PvPEnergyCost=1 i32StealableResource1=100 i32WinELORank=16 i32LoseELORank=-12\n" +
			"on GS_INFIBATTLE_RETALIATION_INFO_GET_REQ\n" +
			"GS_INFIBATTLE_RETALIATION_INFO_GET_ACK i64InfinityBattleRecordID=$i64InfinityBattleRecordID strEnemyName=Raider\n" +
			"on GS_INFIBATTLE_START_REQ\n" + OPEN_SQUAD +
			"GS_BATTLE_CHAR_POS_NFY i16BUID=11 i8Ally=1 i8GridPos=1 i32SoldierIndex=-1 i32CharKind=102 i16Level=3 i32HP=30 i32MaxHP=30\n" +
			"GS_BF_TURNINFO_NFY i8TurnAlly=0 i32TurnCount=1\n" +
			"on GS_BF_ORDER_REQ\n" +
			"GS_BF_ORDER_ACK i16FromBUID=$i16FromBUID i16TargetBUID=$i16TargetBUID i32SkillUnique=$i32SkillUnique i32TargetHP=0\n" +
			"GS_BATTLE_CLOSE_NFY\n" +
			"GS_BATTLE_RESULT_NFY i8WinAlly=0 iNumTurns=1 NumSoldiers=1 NumItems=1\n" +
			"+ GS_BATTLE_RESULT_SOLDIER SolID=1001 CharKind=101 SolGrade=1 i16Level=5 i32CurHp=100 i32MaxHp=100 i32Kills=1\n" +
			"+ GS_BATTLE_REWARD_ITEM i16Type=0 i32UniqueID=70000 i32Amount=250\n";

		readonly GameServerStandIn m_server;
		readonly PlayerConsole m_console = new PlayerConsole(1, false);

		static FormsManager_UGUI Forms
		{
			get { return NrTSingleton<FormsManager_UGUI>.Instance; }
		}

		public BattleScreenTests()
		{
			Forms.DeleteAll();
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			PlayerLoop.AddFrameHook(Forms.Update);
			PlayerLoop.AddFrameHook(() => NetReceiver.Update());
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			MsgHandler.Register("PortraitFileName", new Func<int, int, string>(UIImageBundleManager.PortraitFileName));
			NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
			NrTSingleton<NrTextMgr>.Instance.LoadTexts();
			NkCharManager chars = NrTSingleton<NkCharManager>.Instance;
			chars.Init(false);
			chars.SetMyChar(new GS_LOAD_CHAR_NFY { PersonID = 77 });
			chars.SetChar(new GAME.NEW_MAKECHAR_INFO { PersonID = 77, CharUnique = 5, szCharName = "Rex".ToCharArray() }, false, false);
			chars.GetCharPersonInfo(1).SetSoldierInfo(0, new GAME.SOLDIER_INFO { SolID = 1001, CharKind = 101, Level = 5, Rank = 1 });
			NrReceiveGame.RegisterReceivePacketFunction();
			NetReceiver.SetReceiveFunction(NrReceiveGame.Receive_GamePacket);
			m_server = new GameServerStandIn(Replies(), null, TextWriter.Null);
			m_server.Start(0, 0, 0);
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_server.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
		}

		public void Dispose()
		{
			Battle.BATTLE = null;
			Battle.IsPVP = false;
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList().Clear();
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.SetAutoBattle(E_BF_AUTO_TYPE.MANUAL);
			NrTSingleton<NkBattleCharManager>.Instance.DeleteAll();
			Forms.DeleteAll();
			NkUserInventory.GetInstance().Clear();
			PlayerLoop.Reset();
			NetReceiver.SetReceiveFunction(null);
			BaseNet_Game.GetInstance().Quit();
			m_server.Stop();
		}

		// frames run (and the server's packets are handled) until the condition holds
		static void WaitFor(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
				PlayerLoop.RunFrame(0.02f);
				System.Threading.Thread.Sleep(2);
			}
		}

		T Request<T>() where T : class
		{
			T packet = null;
			WaitFor(() => (packet = m_server.GetRequests().Select(r => r.Packet as T).LastOrDefault(p => p != null)) != null);
			return packet;
		}

		static T Form<T>(G_ID_UGUI id) where T : Form_UGUI
		{
			return Forms.GetForm(id) as T;
		}

		static T WaitForm<T>(G_ID_UGUI id) where T : Form_UGUI
		{
			WaitFor(() => Form<T>(id) != null);
			return Form<T>(id);
		}

		static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		void Click(Transform t)
		{
			Assert.StartsWith("clicked", m_console.Execute("click " + PathOf(t)));
		}

		void Click(Form_UGUI form, string path)
		{
			Click(form.Panel.transform.Find(path));
		}

		static void Give(int itemUnique, int count)
		{
			NkUserInventory.GetInstance().SetInfo(new GAME.ITEM { m_nItemUnique = itemUnique, m_nItemNum = count, m_nPosType = 1, m_nItemPos = itemUnique % 100 }, -1);
		}

		static string TextAt(Transform root, string path)
		{
			return root.Find(path).GetComponent<Text>().text;
		}

		// the mission's attack records the battle request, the server opens the battle and gives the player the turn
		Battle_Control_Dlg_UGUI OpenBattle(string section = "OPEN", Func<bool> opened = null)
		{
			NrTSingleton<StateTracker>.Instance.PushBattleRequest(eBattleType.eBattleType_CAMPAIGN, GAME.eSQUAD_TYPE.SQUAD_CAMPAIGN, 10, 0, new System.Collections.Generic.Dictionary<int, NkSoldierInfo>(), "0_0_0", -1, -1, -1);
			m_server.SendToAll(section);
			WaitFor(opened ?? (() => Battle.BATTLE != null && Battle.BATTLE.GetCurrentSelectChar() != null));
			return Form<Battle_Control_Dlg_UGUI>(G_ID_UGUI.BATTLE_CONTROL_DLG);
		}

		// the server opens a battle (GS_BATTLE_OPEN_ACK), puts the squad and the enemy on the grid and gives the player the
		// turn; the basic attack kills the enemy, the battle closes and GS_BATTLE_RESULT_NFY shows the victory with its spoils
		[Fact]
		public void BattleFromItsOpenToAVictoryWithSpoils()
		{
			Battle_Control_Dlg_UGUI hud = OpenBattle();
			Assert.True(hud.Panel.transform.Find("your_turn").gameObject.activeSelf);

			hud.OnClickBasicAttack();
			// the chosen attack marks the enemy with a red arrow
			Transform arrow = Forms.GetLayerObj(FormLayer_UGUI.BACKGROUND).transform.Find("Battle_Indicator(Clone)/arrow");
			Assert.Equal(new Color(0.7568627451f, 0.2235294118f, 0.1764705882f), arrow.GetComponent<Image>().color);
			Assert.True(arrow.gameObject.activeInHierarchy);
			NkBattleChar enemy = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(11);
			Battle.BATTLE.OnClickCharacter(enemy);
			GS_BF_ORDER_REQ order = Request<GS_BF_ORDER_REQ>();
			Assert.Equal(new object[] { (short)1, (short)11 }, new object[] { order.i16FromBUID, order.i16TargetBUID });

			WaitFor(() => Form<Battle_VictoryDefeatDlg_UGUI>(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG) != null);
			Assert.True(enemy.IsDead);
			Assert.False(arrow.gameObject.activeInHierarchy);
			Assert.Equal(eBATTLE_ROOM_STATE.Schedule_End, Battle.BATTLE.GetBattleRoomState());
			// the victory camera runs 1.5 s before the results fill
			PlayerLoop.RunFrame(1.6f);
			PlayerLoop.RunFrame(0.1f);
			Transform results = Form<Battle_VictoryDefeatDlg_UGUI>(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG).Panel.transform.Find("Battle_Results");
			Assert.Equal(new[] { true, false }, new[] { "Victory", "stats_spoils/nospoils_lbl" }.Select(n => results.Find(n).gameObject.activeSelf).ToArray());
			Assert.Equal("250", TextAt(results, "stats_spoils/spoils/item_template_1/text/amount_txt"));
			// the spoil's reveal over, Exit takes the click
			PlayerLoop.RunFrame(1.1f);
			Click(results.Find("buttons/btn_exit"));
			Assert.Null(Form<Battle_VictoryDefeatDlg_UGUI>(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG));
		}

		// a raid won (GS_INFIBATTLE_RESULT_ACK) shows the PvP results: the defender and what was stolen; Exit (no base swap)
		// leaves the battle for the map it hid
		[Fact]
		public void PvpResultsShowTheRaidAndExitGoesBackToTheMap()
		{
			Form_UGUI map = Forms.LoadForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
			Battle.IsPVP = true;
			OpenBattle();
			Assert.False(map.Panel.activeSelf);
			m_server.SendToAll("RAID_WON");
			WaitForm<Battle_VictoryDefeatDlg_UGUI>(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG);
			PlayerLoop.RunFrame(1.6f);
			PlayerLoop.RunFrame(0.1f);
			Transform results = Form<Battle_VictoryDefeatDlg_UGUI>(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG).Panel.transform.Find("Battle_Results");
			Assert.Equal(new[] { "Raider", "100" }, new[] { "player/content/player_txt", "spoils/item_template_2/text/amount_txt" }.Select(p => TextAt(results, "stats_pvp/" + p)).ToArray());
			Click(results.Find("buttons/btn_exit"));
			Assert.Null(Form<Battle_VictoryDefeatDlg_UGUI>(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG));
			Assert.True(Form<Form_UGUI>(G_ID_UGUI.TERRITORY_VIEW_DLG).Panel.activeSelf);
		}

		// recon of a 3-star mission (MissionDlg's "sim" opens it so): the potential shard spoil can be refreshed for gold; a sim
		// spends a ticket, and the server's GS_BATTLE_FREESIM_NFY shows the spoils it won
		[Fact]
		public void SimulationShowsThePotentialSpoilsRefreshesTheShardAndShowsTheSimsRewards()
		{
			CampaignTests.Ack(new object[] { 0, 0, 0, 3, (int)GAME.eLootType.CHARACTER, 5001 });
			CampaignManager campaign = NrTSingleton<CampaignManager>.Instance;
			campaign.GetPotentialSpoilsData(0)[0].i8LootState = (byte)RECONLOOT_TYPE.RECONLOOT_TYPE_REFRESH;
			campaign.GetPotentialSpoilsData(0)[0].i32RefreshPrice = 5;
			Give(NrMyCharInfo.PVE_ENERGY_ITEMUNIQUE, 20);
			Give(70000, 10);
			Give(8675309, 1);
			Battle_SimulationDlg_UGUI sim = Forms.LoadForm(G_ID_UGUI.BATTLE_SIMULATION_POPUP_DLG) as Battle_SimulationDlg_UGUI;
			sim.SetPVEData(0, 0, 0, campaign.GetLootTableData(0), campaign.GetPotentialSpoilsData(0));
			sim.ShowPotential();
			Transform content = sim.Panel.transform.Find("popup/content");

			Assert.True(content.Find("potential/spoils/item_template_1/soldier_shard").gameObject.activeSelf);
			Assert.Equal("5", TextAt(content, "potential/refresh/btn_purchase/btn_txt"));
			Assert.Equal("1", TextAt(content, "header/Right/bt/txt"));
			Click(sim, "popup/content/potential/refresh/btn_purchase");
			Assert.Equal(0, Request<GS_REFRESH_SHARD_REQ>().i32MissionID);

			Click(sim, "popup/content/buttons/btn_sim");
			Assert.Equal(0, Request<PROTOCOL.SERVER.GS_BATTLE_SIMULATION_OPEN_REQ>().nChapterID);
			WaitFor(() => content.Find("rewards").gameObject.activeSelf);
			Assert.Equal("40", TextAt(content, "rewards/rewards_received/spoils/item_template_1/text/amount_txt"));
			Assert.False(content.Find("header/btn_close").GetComponent<Button>().interactable);
		}

		// the profile's battle logs (GS_BATTLE_LOGS_ACK): the first log is chosen and its details asked for; a lost defense
		// shows the resources lost under its plaque and, within the log's hours, offers revenge (GS_INFIBATTLE_MATCH_REQ
		// mode 2), whose answer opens the raid loadout
		[Fact]
		public void BattleLogShowsTheRaidDetailsAndOffersRevenge()
		{
			Form_UGUI profile = Forms.LoadForm(G_ID_UGUI.PROFILE_YOURS_DLG);
			Click(profile, "popup/profile/btn_battle_logs");
			Transform panel = WaitForm<BattleLogDlg_UGUI>(G_ID_UGUI.BATTLE_LOG_DLG).Panel.transform;
			Assert.Equal("Rex Battle Logs", TextAt(panel, "txt_header"));
			Transform row = panel.Find("list").Cast<Transform>().Single(t => t.name == "log(Clone)");
			Assert.Equal("Raider", TextAt(row, "base/info/name_txt"));
			Assert.Equal("-20", TextAt(row, "base/base_raid/score/txt"));

			WaitFor(() => TextAt(panel, "result/spoils/ammo_txt") == "120");
			Assert.True(panel.Find("result/Defeat").gameObject.activeSelf);
			Assert.True(panel.Find("result/spoils/ammo_txt").gameObject.activeInHierarchy);
			Assert.Equal("Raider", TextAt(panel, "result/enemy/player/info/player_txt"));
			Assert.Equal("1400", TextAt(panel, "result/enemy/gang_ovr/ovr_txt"));
			Click(panel.Find("result/btn_revenge"));
			GS_INFIBATTLE_MATCH_REQ revenge = Request<GS_INFIBATTLE_MATCH_REQ>();
			Assert.Equal(new object[] { (byte)2, 5001L, 300L }, new object[] { revenge.i8Mode, revenge.i64InfinityBattleRecordID, revenge.i64DesiredTargetPersonID });
			Assert.Equal("+16", TextAt(WaitForm<BattleLoadoutDlg_UGUI>(G_ID_UGUI.BATTLE_LOADOUT_DLG).Panel.transform, "footer_raid/win_txt"));
		}

		// "your base was attacked": the records (GS_INFIBATTLE_RECORD_ACK) show the lost defense; its raider taunts once
		// (seen flag to the server); revenge asks for the retaliation info, whose battle opens the raid loadout
		[Fact]
		public void AttackedNoticeOpensTheRecordsWithTheTauntAndRevenge()
		{
			Click(Forms.LoadForm(G_ID_UGUI.PVP_ATTACKED_NOTIF), "btn_accept");
			Assert.Equal(77L, Request<GS_INFIBATTLE_RECORD_REQ>().i64PersonID);

			Transform records = WaitForm<PVP_BattleRecordsDlg_UGUI>(G_ID_UGUI.PVP_BATTLE_RECORDS_DLG).Panel.transform;
			Assert.Equal("4", TextAt(records, "statistics/Total Battles/txt_total"));
			Assert.Equal("3.0", TextAt(records, "statistics/Total Battles/txt_ratio"));
			// the most-kills survivor (rank 1) shows one star
			Assert.Equal(new[] { "img_rank1" }, records.Find("statistics/Most Kills/survivor_kills").Cast<Transform>().Where(t => t.name.StartsWith("img_rank") && t.gameObject.activeSelf).Select(t => t.name));
			Transform row = records.Find("ScrollView/list/history_defeat(Clone)");
			Assert.Equal("Raider", TextAt(row, "txt_player_name"));
			Assert.Equal(TextHelper.Display(1400), TextAt(row, "Ranking/txt_rating"));
			Assert.True(row.Find("btn_revenge").gameObject.activeSelf);

			Transform taunt = Form<PVP_TauntDlg_UGUI>(G_ID_UGUI.PVP_TAUNT_DLG).Panel.transform;
			Assert.Equal("Raider raided your base!", TextAt(taunt, "txt_desc"));
			Assert.Equal(7001L, Request<GS_INFIBATTLE_RECORD_TAUNT_SET_REQ>().i64InfinityBattleRecordID);
			Click(row.Find("btn_revenge"));
			Assert.Equal(7001L, Request<GS_INFIBATTLE_RETALIATION_INFO_GET_REQ>().i64InfinityBattleRecordID);
			Click(WaitForm<PVP_RetaliationDlg_UGUI>(G_ID_UGUI.PVP_RETALIATION_DLG), "btn_battle");
			Assert.Equal("+16", TextAt(WaitForm<BattleLoadoutDlg_UGUI>(G_ID_UGUI.BATTLE_LOADOUT_DLG).Panel.transform, "footer_raid/win_txt"));
		}

		// GS_CONTRACTMISSION_REWARD_NFY shows the contract's reward; a tap closes it after the effect
		[Fact]
		public void ContractRewardShowsTheRewardAndATapClosesIt()
		{
			m_server.SendToAll("CONTRACT");
			ContractMissionRewardDlg_UGUI reward = WaitForm<ContractMissionRewardDlg_UGUI>(G_ID_UGUI.CONTRACT_MISSION_REWARD_DLG);
			Assert.Equal("Contract", TextAt(reward.Panel.transform, "txt_horde_name"));
			Assert.Equal(TextHelper.Display(500), reward.Panel.transform.Find("itemTemplate").GetComponentsInChildren<Text>(true).Single(t => t.name == "txt_amount").text);

			Click(reward.Panel.transform);
			// the reward (gold, item 70000) plays its own effect
			Assert.True(reward.Panel.transform.Find("fx_ui_reward_gold").gameObject.activeSelf);
			PlayerLoop.RunFrame(1.3f);
			PlayerLoop.RunFrame(0.1f);
			Assert.Null(Form<ContractMissionRewardDlg_UGUI>(G_ID_UGUI.CONTRACT_MISSION_REWARD_DLG));
		}

		// GS_INFIBATTLE_SOL_UNEQUIPPED_NFY: a raid took the weapon of a raid-defense survivor and a spare weapon is in the
		// inventory: the popup names both; "kick" takes the survivor out of its squads
		[Fact]
		public void UnequippedSurvivorPopupOffersTheSpareWeaponOrTheKick()
		{
			NkSoldierInfo survivor = new NkSoldierInfo();
			survivor.Set(4242L, 101, 5);
			survivor.SetBattlePos(-1);
			survivor.SetSolSubData((int)GAME.eSOL_SUBDATA.INFINITE_BATTLE_DEFENSE, 1);
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList().AddSolInfo(survivor);
			Give(8001, 1);
			m_server.SendToAll("UNEQUIPPED");

			Transform popup = WaitForm<PVP_UnequippedSurvivorDlg_UGUI>(G_ID_UGUI.PVP_UNEQUIPPED_SURVIVOR_DLG).Panel.transform;
			Assert.Equal("Max", TextAt(popup, "survivor/lbl_survivor"));
			Assert.Equal("Shotgun", TextAt(popup, "weapon/lbl_weapon"));
			Assert.Equal("A survivor of your PvP Defense squad lost the weapon.", TextAt(popup, "txt_body"));
			Click(popup.Find("BTN_kick"));
			Assert.Equal(4242L, Request<GS_SOLDIER_KICK_FROM_SQUADS_REQ>().i64SolID);
			Assert.Null(Form<PVP_UnequippedSurvivorDlg_UGUI>(G_ID_UGUI.PVP_UNEQUIPPED_SURVIVOR_DLG));
		}

		// the battle HUD's menu pauses on its panel; "end turn" (confirmed) asks the server to end the turn; a battle opened
		// with the player's auto battle on shows it on, and the toggle asks to turn it off, which GS_BATTLE_AUTO_ACK confirms
		[Fact]
		public void MenuEndsTheTurnAndAutoBattleGoesThroughTheServer()
		{
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.SetAutoBattle(E_BF_AUTO_TYPE.AUTO);
			Battle_Control_Dlg_UGUI hud = OpenBattle();
			Assert.True(hud.Panel.transform.Find("options/tgl_auto").GetComponent<Toggle>().isOn);
			Form_UGUI menu = Forms.GetForm(G_ID_UGUI.BATTLE_MENU_DLG);
			Assert.False(menu.Panel.activeSelf);
			Click(hud, "options/btn_menu");
			Assert.True(menu.Panel.activeSelf);
			Click(menu, "btn_end");
			Assert.False(menu.Panel.activeSelf);
			Click(Forms.GetForm(G_ID_UGUI.MSGBOX_DLG), "popup/btn_ok");
			Request<GS_BF_HOPE_TO_ENDTURN_REQ>();
			Assert.Equal(eEndTurnReason.eEndTurnReason_PLAYER, Battle.m_endTurnReason);

			Click(hud, "options/tgl_auto");
			Assert.Equal(0, Request<GS_BATTLE_AUTO_REQ>().i8Auto);
			WaitFor(() => NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetAutoBattle() == E_BF_AUTO_TYPE.MANUAL);
		}

		// a boss among the enemies: its HP bar shows its name and HP, the HUD's boss intro puts up its name plate; a hit
		// (GS_BF_ORDER_ACK) brings the bar down
		[Fact]
		public void BossWaveShowsTheBossHpAndNamePlate()
		{
			OpenBattle("BOSS");
			Transform bossHp = Form<Battle_BossInfo_DLG_UGUI>(G_ID_UGUI.BATTLE_BOSSINFO_DLG).Panel.transform;
			Assert.True(bossHp.gameObject.activeSelf);
			Assert.Equal("The King", TextAt(bossHp, "txt_name"));
			Assert.Equal(new[] { "500", "/500" }, new[] { TextAt(bossHp, "txt_HP"), TextAt(bossHp, "txt_Total") });

			WaitFor(() => Forms.GetLayerObj(FormLayer_UGUI.MAIN2).transform.Find("Boss_namePlate(Clone)") != null);
			Assert.Equal("The King", TextAt(Forms.GetLayerObj(FormLayer_UGUI.MAIN2).transform, "Boss_namePlate(Clone)/boss_name"));

			Battle.BATTLE.GS_BF_ORDER_ACK(new GS_BF_ORDER_ACK { i16FromBUID = 1, i16TargetBUID = 11, i32TargetHP = 200 });
			Assert.Equal("200", TextAt(bossHp, "txt_HP"));
			Assert.Equal(40f, bossHp.GetComponent<Slider>().value);
		}

		// the horde's party as GS_BATTLE_BABELTOWER_CHARINFO_ACK gives it, on the horde aftermath (nothing in the tree opens
		// it; it is set up as the horde result would): kills, damage, the rewards; "Add Friend" asks, then sends the request
		[Fact]
		public void HordeAftermathShowsTheSquadsAndRewardsAndAddsAFriend()
		{
			OpenBattle();
			GS_BATTLE_BABELTOWER_CHARINFO_ACK party = new GS_BATTLE_BABELTOWER_CHARINFO_ACK();
			party.kCharInfo.Add(new BABELTOWER_CHARINFO { i16CharUnique = 5, szCharName = "Rex".ToCharArray(), i32Kills = 4, i32Damage = -120 });
			party.kCharInfo.Add(new BABELTOWER_CHARINFO { i16CharUnique = 9, szCharName = "Alina".ToCharArray(), i32Kills = 2, i32Damage = -80 });
			Battle.BATTLE.SetBabelCharInfo(party);
			Battle_Aftermath_UGUI aftermath = new Battle_Aftermath_UGUI();
			aftermath.InitializeForm();
			aftermath.SetData(true, new System.Collections.Generic.List<GS_BATTLE_RESULT_ITEM> { new GS_BATTLE_RESULT_ITEM { m_sItem = 70000, ItemNum = 300 } }, 12, "1", 1, Time.realtimeSinceStartup);

			Transform panel = aftermath.Panel.transform;
			Assert.Equal("Horde hunt", TextAt(panel, "txt_horde_name"));
			Assert.Equal("1 out of 1 Waves Completed", TextAt(panel, "Victory/txt_waves_victory"));
			Assert.Equal(new[] { "Rex", "120", "Play Again" }, new[] { "txt_player_name", "txt_damage", "btn_addAccept/btn_txt" }.Select(p => TextAt(panel.Find("Squads/Squad 1"), p)).ToArray());
			Assert.False(panel.Find("Squads/Squad 3").gameObject.activeSelf);
			Transform reward = panel.Find("Rewards/Content Panel/ItemTemplate(Clone)");
			Assert.Equal(TextHelper.Display(300), reward.GetComponentsInChildren<Text>(true).Single(t => t.name == "txt_amount").text);

			Transform friend = panel.Find("Squads/Squad 2/btn_addAccept");
			Assert.Equal("Add Friend", TextAt(friend, "btn_txt"));
			Click(friend);
			Assert.False(friend.GetComponent<Button>().interactable);
			Click(Forms.GetForm(G_ID_UGUI.MSGBOX_MAIL_CONFIRMATION), "Delete Message/ConfirmButton");
			Assert.Equal("Alina", new string(Request<GS_FRIEND_APPLY_REQ>().name).TrimEnd('\0'));
		}

		// the player's AP from the server (GS_BATTLE_ANGRYPOINT_NFY) shows on the battle HUD
		[Fact]
		public void ApFromTheServerShowsOnTheHud()
		{
			Battle_Control_Dlg_UGUI hud = OpenBattle();
			m_server.SendToAll("AP");
			WaitFor(() => TextAt(hud.Panel.transform, "ap/txt") == "2");
		}

		// the friend help button asks for the captains who can help (GS_CAPTAIN_LIST_REQ); their list opens the captain
		// picker and sends the server nothing else
		[Fact]
		public void FriendHelpOpensTheCaptainPickerAndSendsNoCheat()
		{
			Battle_Control_Dlg_UGUI hud = OpenBattle();
			Click(hud, "options/btn_friend");
			Request<GS_CAPTAIN_LIST_REQ>();
			WaitForm<CaptainSelectorDlg_UGUI>(G_ID_UGUI.CAPTAIN_SELECTOR_DLG);
			// a later request reaches the server after all the list's answer sent
			Battle.BATTLE.Send_GS_BATTLE_CLOSE_REQ();
			Request<GS_BATTLE_CLOSE_REQ>();
			Assert.DoesNotContain(m_server.GetRequests(), r => r.Packet is GS_AP_CHEAT_NFY);
		}

		// the AP of the turn (GS_BATTLE_ANGERLY_POINT_NFY) builds the selected survivor's buttons: the basic attack (chosen) and
		// its skill with the AP cost; the skill chosen, the server's result starts its cooldown, which the next turn shows
		[Fact]
		public void SkillButtonsShowTheApCostAndThenTheCooldown()
		{
			OpenBattle("OPEN_ACK", () => Battle.BATTLE != null);
			BATTLE_SOLDIER_INFO soldier = new BATTLE_SOLDIER_INFO { CharKind = 101, Level = 5, HP = 100 };
			soldier.BattleSkillData[0].BattleSkillUnique = 602;
			soldier.BattleSkillData[1].BattleSkillUnique = 601;
			soldier.BattleSkillData[0].BattleSkillLevel = soldier.BattleSkillData[1].BattleSkillLevel = 1;
			Battle.BATTLE.GS_BATTLE_SOLDIER_LIST_NFY(new[] { soldier });
			m_server.SendToAll("SQUAD");
			Transform skills = Form<Battle_Control_Dlg_UGUI>(G_ID_UGUI.BATTLE_CONTROL_DLG).Panel.transform.Find("skills");
			WaitFor(() => skills.Find("skill(Clone)") != null);
			Assert.True(skills.Find("attack(Clone)").GetComponent<Toggle>().isOn);
			Assert.Equal("3", TextAt(skills, "skill(Clone)/ap_txt"));

			Click(skills.Find("skill(Clone)"));
			Assert.Equal(601, Battle.BATTLE.GetCurrentSelectChar().GetSoldierInfo().GetBattleSkillUnique(Battle.BATTLE.m_iBattleSkillIndex));
			// the skill's banner names it
			Transform banner = Forms.GetLayerObj(FormLayer_UGUI.MAIN).transform.Find("Active(Clone)");
			Assert.Equal("Piercing Shot", TextAt(banner, "active_txt"));
			Assert.True(banner.gameObject.activeSelf);
			m_server.SendToAll("SKILL_USED");
			WaitFor(() => skills.Find("skill_cooldown(Clone)") != null);
			Assert.Equal("2", TextAt(skills, "skill_cooldown(Clone)/cd_txt"));
			Assert.False(banner.gameObject.activeSelf);
		}

		// a PvP battle opens the accolade toast; the accolades the server gives (GS_INFIBATTLE_ACCOLADE_NFY) are shown in
		// turn, each once the toast's animation has run out
		[Fact]
		public void PvpBattleToastsEachAccoladeInTurn()
		{
			Battle.IsPVP = true;
			OpenBattle();
			Transform toast = Form<PVP_AccoladeNotif_UGUI>(G_ID_UGUI.PVP_ACCOLADE_NOTIF).Panel.transform.Find("toast");
			Assert.Equal("Accolade Earned!", TextAt(toast, "lbl_accolade"));
			m_server.SendToAll("ACCOLADES");
			WaitFor(() => TextAt(toast, "txt_accolade") == "Raider");
			WaitFor(() => TextAt(toast, "txt_accolade") == "Defender");
		}

		// the leader's gear (equip slot 3) on the HUD: the gear button opens the list (every gear toggle off), the shotgun is used on the enemy (the
		// gear order with its item and slot); the server takes it off the leader (GS_ITEM_SOL_SET_ACK) and reports it used
		// (GS_ITEM_SUPPLY_USE_ACK): its button goes and the list shows itself empty
		[Fact]
		public void GearUsedOnTheEnemyReachesTheServerAndIsGoneOnceUsed()
		{
			GAME.ITEM shotgun = new GAME.ITEM { m_nItemID = 555, m_nItemUnique = 8001, m_nItemNum = 1, m_nDurability = 1, m_nItemPos = 3 };
			NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1).GetSoldierInfoFromSolID(1001).GetEquipItemInfo().m_kItem[3].SetItem(shotgun);
			Battle_Control_Dlg_UGUI hud = OpenBattle();
			Transform gear = hud.Panel.transform.Find("gear/contents");
			Toggle shotgunToggle = gear.Find("template(Clone)").GetComponent<Toggle>();
			shotgunToggle.isOn = true;
			Click(hud, "gear");
			Assert.False(shotgunToggle.isOn);
			Assert.True(gear.gameObject.activeSelf);
			Assert.False(gear.Find("empty").gameObject.activeSelf);
			Click(gear.Find("template(Clone)"));
			Assert.False(gear.gameObject.activeSelf);

			Battle.BATTLE.OnClickCharacter(NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(11));
			GS_BF_ORDER_REQ order = Request<GS_BF_ORDER_REQ>();
			Assert.Equal(new object[] { (byte)eBATTLE_ORDER.eORDER_GEAR, 8001, 3 }, new object[] { order.i8Order, order.i32CompoundItemUnique, order.i32CompoundEquipSlot });
			m_server.SendToAll("GEAR_USED");
			WaitFor(() => !gear.Find("template(Clone)").gameObject.activeSelf);
			Assert.True(gear.Find("empty").gameObject.activeSelf);
		}

		// GS_INFIBATTLE_ATTACK_WAVE_NFY: the attackers' next wave (dead ally 0) and the defenders' (dead ally 1) count up and
		// show the living characters' HP bars; the defense wave moves the squad line to the first cells of its new line
		[Fact]
		public void AttackAndDefenseWavesCountUpShowTheHpBarsAndMoveTheSquad()
		{
			OpenBattle();
			Battle.BATTLE.HideAllHpBars();
			Transform enemyBar = Battle.BATTLE.GetHpBar(11).Panel.transform;
			Assert.False(enemyBar.gameObject.activeSelf);
			m_server.SendToAll("WAVES");
			WaitFor(() => Battle.BATTLE.CurrentDefenseWave == 1);
			Assert.Equal(1, Battle.BATTLE.CurrentAttackWave);
			Assert.True(enemyBar.gameObject.activeSelf);
			Assert.Equal(6, NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(1).GridIndex);
		}

		// HUD Multiplayer (GS_INFIBATTLE_MATCHMAKING_GET_ACK): the three opponents' profiles fill their cards; an opponent's
		// attack opens the raid loadout with what the raid would take, its attack saves the raid squad and starts the raid:
		// the server opens a PvP battle
		[Fact]
		public void MatchmakingAttackReachesTheRaidLoadoutAndAPvpBattle()
		{
			Give(NrMyCharInfo.PVP_ENERGY_ITEMUNIQUE, 5);
			NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1).GetSoldierInfoFromSolID(1001).SetSolSubData((int)GAME.eSOL_SUBDATA.INFINITE_BATTLE_DEFENSE, 1);
			m_server.SendToAll("MATCHMAKING");
			Transform opponents = WaitForm<MatchmakingDlg_UGUI>(G_ID_UGUI.MATCHMAKING_DLG).Panel.transform.Find("opponents");
			WaitFor(() => opponents.Cast<Transform>().Count(t => t.name == "opponent" && t.gameObject.activeSelf) == 3);
			Assert.StartsWith("clicked", m_console.Execute("click " + PathOf(opponents) + "/opponent#2/buttons/btn_attack"));
			Assert.Equal(302L, Request<GS_INFIBATTLE_MATCH_REQ>().i64DesiredTargetPersonID);

			BattleLoadoutDlg_UGUI loadout = WaitForm<BattleLoadoutDlg_UGUI>(G_ID_UGUI.BATTLE_LOADOUT_DLG);
			Assert.Equal(new[] { "100", "+16", "-12" }, new[] { "resource_1/txt", "win_txt", "lose_txt" }.Select(p => TextAt(loadout.Panel.transform, "footer_raid/" + p)).ToArray());
			Click(loadout, "btn_autoset");
			Click(loadout, "btn_attack");
			Request<GS_INFIBATTLE_START_REQ>();
			WaitFor(() => Battle.BATTLE != null && Battle.BATTLE.GetCurrentSelectChar() != null);
			Assert.Equal(eBATTLE_ROOMTYPE.eBATTLE_ROOMTYPE_PVP, Battle.BATTLE.BattleRoomtype);
		}

		// matchmaking that finds two opponents fills their two cards; the third stays hidden
		[Fact]
		public void MatchmakingWithTwoOpponentsShowsTheirTwoCards()
		{
			Give(NrMyCharInfo.PVP_ENERGY_ITEMUNIQUE, 5);
			m_server.SendToAll("TWO_OPPONENTS");
			Transform opponents = WaitForm<MatchmakingDlg_UGUI>(G_ID_UGUI.MATCHMAKING_DLG).Panel.transform.Find("opponents");
			WaitFor(() => opponents.Cast<Transform>().Count(t => t.name == "opponent" && t.gameObject.activeSelf) == 2);
			Assert.False(opponents.Cast<Transform>().Last(t => t.name == "opponent").gameObject.activeSelf);
			Assert.StartsWith("clicked", m_console.Execute("click " + PathOf(opponents) + "/opponent#2/buttons/btn_attack"));
			Assert.Equal(302L, Request<GS_INFIBATTLE_MATCH_REQ>().i64DesiredTargetPersonID);
		}

		// a refresh that finds no one (GS_INFIBATTLE_MATCHMAKING_REFRESH_ACK without opponents): its clip takes the cards away
		// and the message says so; a later refresh's clip brings the new opponents' cards in
		[Fact]
		public void MatchmakingRefreshFindingNoOneClearsTheCards_ALaterOneShowsNewCards()
		{
			Give(NrMyCharInfo.PVP_ENERGY_ITEMUNIQUE, 5);
			m_server.SendToAll("MATCHMAKING");
			Transform panel = WaitForm<MatchmakingDlg_UGUI>(G_ID_UGUI.MATCHMAKING_DLG).Panel.transform;
			WaitFor(() => panel.Find("opponents/opponent").gameObject.activeInHierarchy);
			m_server.SendToAll("NO_ONE");
			WaitFor(() => panel.Find("txt_noopponents").gameObject.activeSelf);
			Assert.False(panel.Find("opponents/opponent").gameObject.activeInHierarchy);
			Assert.Equal("No opponents found. Try again later.", TextAt(panel, "txt_noopponents"));
			m_server.SendToAll("REFRESHED");
			WaitFor(() => panel.Find("opponents/opponent").gameObject.activeInHierarchy);
			Assert.StartsWith("clicked", m_console.Execute("click " + PathOf(panel) + "/opponents/opponent#2/buttons/btn_attack"));
			Assert.Equal(305L, Request<GS_INFIBATTLE_MATCH_REQ>().i64DesiredTargetPersonID);
		}

		// a hit (GS_BF_ORDER_ACK) slides the target's HP bar down to its hit points; a dead character's bar goes
		[Fact]
		public void HpBarsDropOnAHitAndADeadCharactersBarGoes()
		{
			OpenBattle();
			Transform enemyBar = Battle.BATTLE.GetHpBar(11).Panel.transform;
			Slider hp = enemyBar.Find("hp/bar").GetComponent<Slider>();
			Assert.Equal(100f, hp.value);
			m_server.SendToAll("HIT");
			WaitFor(() => Math.Abs(hp.value - 100f / 3f) < 0.5f);
			m_server.SendToAll("KILL");
			WaitFor(() => !enemyBar.gameObject.activeSelf);
			Assert.Equal(0f, hp.value);
		}

		// the battle's scene shows its own forms: the map's main forms hide for the battle and come back after it, its
		// popups close; a retried battle leaves neither the results nor the last battle's HP bars under it
		[Fact]
		public void BattleHidesTheScenesFormsAndARetryLeavesNothingUnderIt()
		{
			Form_UGUI matchmaking = Forms.LoadForm(G_ID_UGUI.MATCHMAKING_DLG);
			Forms.LoadForm(G_ID_UGUI.TIPS_TRICKS_DLG);
			Battle_Control_Dlg_UGUI hud = OpenBattle();
			Assert.False(matchmaking.Panel.activeSelf);
			Assert.Null(Form<Form_UGUI>(G_ID_UGUI.TIPS_TRICKS_DLG));
			hud.OnClickBasicAttack();
			Battle.BATTLE.OnClickCharacter(NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(11));
			WaitForm<Battle_VictoryDefeatDlg_UGUI>(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG);

			OpenBattle();
			Assert.Null(Form<Battle_VictoryDefeatDlg_UGUI>(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG));
			Assert.Equal(2, Forms.GetLayerObj(FormLayer_UGUI.BACKGROUND).transform.Cast<Transform>().Count(t => t.name.StartsWith("Battle_health_bar")));
			Assert.False(matchmaking.Panel.activeSelf);
			NrTSingleton<NkClientLogic>.Instance.SetClearMiddleStage();
			Assert.True(matchmaking.Panel.activeSelf);
			Assert.Null(Form<Form_UGUI>(G_ID_UGUI.BATTLE_CONTROL_DLG));
		}

		// an active skill (GS_BF_ORDER_ACK) plays behind the wipe banner: its damage number waits for the skill, which the
		// banner's clip cuts to; the banner ends with its clip and the damage shows
		[Fact]
		public void SkillBannerEndsWithItsClipAndTheSkillsDamageShows()
		{
			OpenBattle();
			m_server.SendToAll("SKILL_USED");
			Transform wipe = Form<Battle_Wipe_UGUI>(G_ID_UGUI.BATTLE_WIPE_DLG).Panel.transform;
			WaitFor(() => wipe.gameObject.activeSelf);
			Assert.Equal("Piercing Shot", TextAt(wipe, "skillused_txt"));
			Transform background = Forms.GetLayerObj(FormLayer_UGUI.BACKGROUND).transform;
			Assert.Null(background.Find("Battle_dmg(Clone)"));
			WaitFor(() => !wipe.gameObject.activeSelf);
			Assert.Equal("20", TextAt(background, "Battle_dmg(Clone)/dmg/dmg/txt"));
		}

		// a hit's damage number (GS_BF_ORDER_ACK) shows while its clip plays and goes at the clip's end
		[Fact]
		public void DamageNumberGoesWhenItsClipEnds()
		{
			OpenBattle();
			m_server.SendToAll("HIT");
			Transform number = null;
			WaitFor(() => (number = Forms.GetLayerObj(FormLayer_UGUI.BACKGROUND).transform.Find("Battle_dmg(Clone)/dmg/dmg")) != null);
			Assert.True(number.gameObject.activeInHierarchy);
			WaitFor(() => !number.gameObject.activeInHierarchy);
		}

		// the accolade toast is gone at the start of a PvP battle; an accolade shows it until its clip ends
		[Fact]
		public void AccoladeToastShowsOnlyWhileItsClipPlays()
		{
			Battle.IsPVP = true;
			OpenBattle();
			Transform toast = Form<PVP_AccoladeNotif_UGUI>(G_ID_UGUI.PVP_ACCOLADE_NOTIF).Panel.transform.Find("toast");
			PlayerLoop.RunFrame();
			Assert.False(toast.gameObject.activeSelf);
			m_server.SendToAll("ACCOLADES");
			WaitFor(() => TextAt(toast, "txt_accolade") == "Defender");
			Assert.True(toast.gameObject.activeSelf);
			WaitFor(() => !toast.gameObject.activeSelf);
		}

		// a raid from its loadout, with a boss, a damage number, the accolade toast, the skill banner and an unanswered "End
		// your turn now?": the results' Exit leaves the map with none of the battle's forms, nor the loadout
		[Fact]
		public void ExitLeavesTheMapWithNoneOfTheBattlesForms()
		{
			Form_UGUI map = Forms.LoadForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
			Forms.LoadForm(G_ID_UGUI.BATTLE_LOADOUT_DLG);
			Battle.IsPVP = true;
			Battle_Control_Dlg_UGUI hud = OpenBattle("BOSS");
			Assert.Null(Form<Form_UGUI>(G_ID_UGUI.BATTLE_LOADOUT_DLG));
			m_server.SendToAll("SKILL_USED");
			WaitFor(() => Forms.GetLayerObj(FormLayer_UGUI.BACKGROUND).transform.Find("Battle_dmg(Clone)") != null);
			Click(hud, "options/btn_endturn");
			m_server.SendToAll("RAID_WON");
			WaitForm<Battle_VictoryDefeatDlg_UGUI>(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG);
			PlayerLoop.RunFrame(1.6f);
			PlayerLoop.RunFrame(0.1f);
			Click(Form<Form_UGUI>(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG), "Battle_Results/buttons/btn_exit");
			Assert.True(map.Panel.activeSelf);
			Assert.Equal(new[] { map.Panel.name }, Forms.GetLayerObj(FormLayer_UGUI.BACKGROUND).transform.Cast<Transform>().Select(t => t.name).ToArray());
			G_ID_UGUI[] battleForms = { G_ID_UGUI.BATTLE_CONTROL_DLG, G_ID_UGUI.BATTLE_WIPE_DLG, G_ID_UGUI.BATTLE_BOSSINFO_DLG, G_ID_UGUI.PVP_ACCOLADE_NOTIF, G_ID_UGUI.MSGBOX_DLG, G_ID_UGUI.BATTLE_LOADOUT_DLG };
			Assert.All(battleForms, id => Assert.Null(Form<Form_UGUI>(id)));
		}

		// the raid's results: a survivor's HP bar shows the hit points it kept (60 of 100)
		[Fact]
		public void ResultsHpBarsShowTheSurvivorsPercent()
		{
			Battle.IsPVP = true;
			OpenBattle();
			m_server.SendToAll("RAID_WON");
			WaitForm<Battle_VictoryDefeatDlg_UGUI>(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG);
			PlayerLoop.RunFrame(1.6f);
			PlayerLoop.RunFrame(0.1f);
			Slider hp = Form<Form_UGUI>(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG).Panel.transform.Find("Battle_Results/stats_player/Soldiers/soldier_mvp(Clone)/HP_bar").GetComponent<Slider>();
			Assert.Equal(0.6f, hp.normalizedValue, 3);
		}

		// a lost battle's results say there are no spoils
		[Fact]
		public void DefeatResultsSayThereAreNoSpoils()
		{
			OpenBattle();
			m_server.SendToAll("LOST");
			WaitForm<Battle_VictoryDefeatDlg_UGUI>(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG);
			PlayerLoop.RunFrame(1.6f);
			PlayerLoop.RunFrame(0.1f);
			Transform label = Form<Form_UGUI>(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG).Panel.transform.Find("Battle_Results/stats_spoils/nospoils_lbl");
			Assert.True(label.gameObject.activeInHierarchy);
			Assert.Equal("No spoils", label.GetComponent<Text>().text);
		}

		// a battle's skill buttons: the cooldown template is not a button of its own
		[Fact]
		public void BattleHudShowsNoEmptyCooldownButton()
		{
			Battle_Control_Dlg_UGUI hud = OpenBattle();
			Assert.False(hud.Panel.transform.Find("skills/skill_cooldown").gameObject.activeSelf);
		}

		// the battle logs (GS_BATTLE_LOGS_ACK): one row is chosen at a time
		[Fact]
		public void BattleLogRowsAreChosenOneAtATime()
		{
			m_server.SendToAll("TWO_LOGS");
			Transform list = WaitForm<BattleLogDlg_UGUI>(G_ID_UGUI.BATTLE_LOG_DLG).Panel.transform.Find("list");
			Toggle[] rows = list.Cast<Transform>().Where(t => t.name == "log(Clone)").Select(t => t.GetComponent<Toggle>()).ToArray();
			Assert.True(rows[0].isOn);
			Assert.StartsWith("clicked", m_console.Execute("click " + PathOf(list) + "/log(Clone)#2"));
			Assert.Equal(new[] { false, true }, rows.Select(r => r.isOn).ToArray());
		}
	}
}