using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Dalvovio.Ftue.Actions;
using Dalvovio.Ftue.Actions.SoCAccessors;
using DalvovioUtility;
using GameMessage;
using GAME;
using HutongGames.PlayMaker;
using Player;
using PROTOCOL;
using PROTOCOL.GAME;
using ServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	// The tutorial's steps on the real screens, each run as states of a tutorial FSM: the object accessors (the stored
	// object is the one the player would press), territory pans, squad, battle and black-market scripting, naming.
	// Screens open the way the game opens them; the server stand-in's packets go through the real receive path.
	[Collection("Engine")]
	public class FtueAccessorTests : IDisposable
	{
		const string REPLIES =
			"on AP\nGS_BATTLE_ANGERLY_POINT_NFY i32AngerlyPoint=5\n" +
			"on WON\nGS_BATTLE_RESULT_NFY i8WinAlly=0\n" +
			"on RECRUITED\nGS_SOLDIER_RECRUIT_ACK Result=0\n" +
			"on ACHIEVEMENTS\nGS_ACHIEVEMENT_HISTORY_GET_ACK CompletedAchievementCount=2 InitReq=0\n" +
			"+ ACHIEVEMENT_STATUS i64AchievementID=100 ui8IsCompleted=1 ui8IsCollected=1\n+ ACHIEVEMENT_STATUS i64AchievementID=102 ui8IsCompleted=1\n" +
			"on TAKEN\nWS_CHANGE_CHAR_NAME_ACK nResult=1\n" +
			"on INVALID\nWS_CHANGE_CHAR_NAME_ACK nResult=2\n" +
			"on RENAMED\nWS_CHANGE_CHAR_NAME_ACK nResult=0 szNewName=Rexford\n" +
			"on GACHA_INFO\nGS_GACHA_INFO_ACK i8GachaInfoCount=5 i8GachaDataCount=5\n" +
			"+ GACHA_POOL_INFO i32Price=100 i32CurrencyItemUnique=78007\n" +
			"+ GACHA_POOL_INFO i32Price=50 i32CurrencyItemUnique=70000\n+ GACHA_POOL_INFO i32Price=80 i32CurrencyItemUnique=70000\n" +
			"+ GACHA_POOL_INFO i32Price=90 i32CurrencyItemUnique=70000\n+ GACHA_POOL_INFO i32Price=120 i32CurrencyItemUnique=70000\n" +
			"+ GACHA_POOL_EXTENDED_DATA i32PoolID=10\n+ GACHA_POOL_EXTENDED_DATA i32PoolID=11\n+ GACHA_POOL_EXTENDED_DATA i32PoolID=12\n" +
			"+ GACHA_POOL_EXTENDED_DATA i32PoolID=13\n+ GACHA_POOL_EXTENDED_DATA i32PoolID=14\n" +
			"on GS_GACHA_DATA_REQ\nGS_GACHA_REWARD_NFY i16NumRewardSoldiers=1 i8RewardRarity=1\n" +
			"+ GACHA_REWARD_SOLDIER i32CharKind=102 i8IsFullSoldier=1\nGS_GACHA_DATA_ACK i32Result=0\n";

		readonly GameServerStandIn m_server;
		readonly PlayerConsole m_console = new PlayerConsole(1, false);

		static FormsManager_UGUI Forms
		{
			get { return NrTSingleton<FormsManager_UGUI>.Instance; }
		}

		public FtueAccessorTests()
		{
			Forms.DeleteAll();
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			// the game's main object: among others it runs the network's receive loop every frame
			new GameObject("GameMain").AddComponent<NmMainFrameWork>();
			PlayerLoop.AddFrameHook(Forms.Update);
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
			NrTSingleton<NrTextMgr>.Instance.LoadTexts();
			File.Delete(Path.Combine(Application.persistentDataPath, "1.map9"));

			// the player's character and leader (a fighter standing in the raid defense), as the login sets them
			NkCharManager chars = NrTSingleton<NkCharManager>.Instance;
			chars.Init(false);
			chars.SetMyChar(new GS_LOAD_CHAR_NFY { PersonID = 42 });
			chars.SetChar(new NEW_MAKECHAR_INFO { PersonID = 42, CharUnique = 5, szCharName = "Rex".ToCharArray() }, false, false);
			chars.GetCharPersonInfo(1).SetSoldierInfo(0, new SOLDIER_INFO { SolID = 1001, CharKind = 101, Level = 5, Rank = 1, EnhanceLevel = 1, SolPosType = 1 });
			chars.GetCharPersonInfo(1).GetSoldierInfoFromSolID(1001).SetSolSubData((int)eSOL_SUBDATA.INFINITE_BATTLE_DEFENSE, 1);
			chars.m_kMyCharInfo.m_PersonID = 42;

			NrReceiveGame.RegisterReceivePacketFunction();
			NetReceiver.SetReceiveFunction(NrReceiveGame.Receive_GamePacket);
			m_server = new GameServerStandIn(REPLIES, null, TextWriter.Null);
			m_server.Start(0, 0, 0);
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_server.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
		}

		public void Dispose()
		{
			Battle.BATTLE = null;
			Battle.IsCampaign = false;
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList().Clear();
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.SetAutoBattle(E_BF_AUTO_TYPE.MANUAL);
			NrTSingleton<NkBattleCharManager>.Instance.DeleteAll();
			Forms.DeleteAll();
			TsSceneSwitcher.Instance.ClearAllScene();
			PlayerLoop.Reset();
			BaseNet_Game.GetInstance().Quit();
			NetReceiver.SetReceiveFunction(null);
			m_server.Stop();
		}

		static FsmEvent Ev(string name)
		{
			return FsmEvent.GetFsmEvent(name);
		}

		// runs the actions as one state of a tutorial FSM (they finish at once) and gives what the accessors stored
		static GameObject[] Run(params FsmStateAction[] actions)
		{
			List<FsmGameObject> stored = new List<FsmGameObject>();
			foreach (FtueObjAccessor accessor in actions.OfType<FtueObjAccessor>())
			{
				accessor.toSet = new FsmGameObject();
				stored.Add(accessor.toSet);
			}
			Fsm fsm = new Fsm();
			fsm.AddState("Get", actions).AddTransition("FINISHED", "Done");
			fsm.AddState("Done");
			fsm.Start();
			Assert.Equal("Done", fsm.ActiveStateName);
			return stored.Select(v => v.Value).ToArray();
		}

		static void RunUntil(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "timed out; screen:\n" + PlayerConsole.Show());
				PlayerLoop.RunFrame();
				System.Threading.Thread.Sleep(5);
			}
		}

		// the server sends the packets of a reply section; frames run until they have done their work
		void Receive(string section, Func<bool> done)
		{
			m_server.SendToAll(section);
			RunUntil(done);
		}

		T Request<T>() where T : class
		{
			RunUntil(() => m_server.GetRequests().Any(r => r.Packet is T));
			return m_server.GetRequests().Select(r => r.Packet).OfType<T>().Last();
		}

		// the console's path of an object: "name#k" for the k-th of active siblings of one name
		static string PathOf(Transform t)
		{
			if (t.parent == null)
			{
				return t.name;
			}
			List<Transform> same = t.parent.Cast<Transform>().Where(c => c.gameObject.activeSelf && c.name == t.name).ToList();
			return PathOf(t.parent) + "/" + t.name + (same.Count > 1 ? "#" + (same.IndexOf(t) + 1) : "");
		}

		void Click(string path)
		{
			Assert.StartsWith("clicked", m_console.Execute("click " + path));
		}

		// runs frames until the territory camera's pan stops and gives the map point under it
		static Vector2 Panned(TerritoryViewDlg_UGUI view)
		{
			PlayerLoop.RunFrame(1.0f / 30.0f);
			for (int i = 0; i < 600 && view.m_pan_enabled; i++)
			{
				PlayerLoop.RunFrame(1.0f / 30.0f);
			}
			Assert.False(view.m_pan_enabled);
			return new Vector2((float)Math.Round(Camera.main.transform.position.x, 2), (float)Math.Round(Camera.main.transform.position.z, 2));
		}

		// GS_QUESTSYS_ADD_NFY: quest 4 under way, quest 101 done
		static QuestSystem.QuestSystemManager AddQuests()
		{
			QuestSystem.QuestSystemManager quests = NrTSingleton<QuestSystem.QuestSystemManager>.Instance;
			if (!quests.IsInitialized())
			{
				Assert.True(quests.InitQuestSystemInfo(new WWW(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "data", "gamedata", "xml", "all_quests.xml"))));
			}
			quests.m_activeQuests.Clear();
			foreach (long[] quest in new[] { new[] { 4L, 1L }, new[] { 101L, 2L } })
			{
				QuestSystem.Quest added;
				GS_QUESTSYS_ADD_NFY nfy = new GS_QUESTSYS_ADD_NFY { i64QuestID = quest[0], i64PersonID = 42, i64CurrentStateID = quest[1] };
				nfy.i32StateChangeTime = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
				quests.AddQuest(out added, nfy, new List<GS_QUESTSYS_GOODS_RECORD>(), new Dictionary<string, int>());
			}
			return quests;
		}

		// the territory steps on district 1 (tests/TerritoryData): find the rival's base in my zone and pan to it, find
		// a resource node and pan to it, pan home, to a random enemy base, to a quest; the rival's base tag is its button;
		// the campaign tag's button opens the campaign
		[Fact]
		public void Territory_FindAndPanToBuildingsInMyZone_CampaignButtonOpensTheCampaign()
		{
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryID = 1;
			TsSceneSwitcher.Instance.Switch(TsSceneSwitcher.ESceneType.TerritoryScene);
			PlayerLoop.RunFrame();
			TerritoryViewDlg_UGUI view = (TerritoryViewDlg_UGUI)Forms.LoadForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
			RunUntil(() => view.IsLoadingDone);
			// GS_WORLDMAP_TERRITORY_INFO_ACK: my base at position 0, a rival's at 1, nodes at 1 (the rival's) and 2 (mine)
			view.OnTerritoryInfo(new GS_WORLDMAP_TERRITORY_INFO_ACK(), new List<WORLDMAP_TERRITORY_PLAYER_INFO>(), new List<WORLDMAP_TERRITORY_RESOURCE_INFO>());
			view.InstantiateResourceNode(new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 2, nResourceType = 40003, lPerson2ID = 42 });
			view.InstantiateResourceNode(new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 1, nResourceType = 40001, lPerson1ID = 99 });
			view.InstantiateBaseCamp(new WORLDMAP_TERRITORY_PLAYER_INFO { nPersonID = 42, nPosIndex = 0, nLevel = 7 });
			view.InstantiateBaseCamp(new WORLDMAP_TERRITORY_PLAYER_INFO { nPersonID = 99, nPosIndex = 1, nLevel = 9, szName = "Rival".ToCharArray() });
			view.InfoReceived();
			PlayerLoop.RunFrame();

			FsmInt enemyBase = new FsmInt();
			FsmInt node = new FsmInt();
			Fsm fsm = new Fsm();
			fsm.AddState("Enemy Base", new FindBuildingInZone { baseIndex = enemyBase, canBeFriendly = false }, new PanTerritoryCameraToBase { baseIndex = enemyBase })
				.AddTransition("Next", "Node");
			fsm.AddState("Node",
				new FindBuildingInZone { baseIndex = node, baseType = TerritoryBuildingObject.Building.RESOURCE, canBeFriendly = false },
				new PanTerritoryCameraToResource { resourcePosIndex = node })
				.AddTransition("Next", "Home");
			fsm.AddState("Home", new PanTerritoryCameraToPlayerBase()).AddTransition("Next", "Random Enemy");
			fsm.AddState("Random Enemy", new PanTerritoryCameraToRandomEnemyBase()).AddTransition("Next", "Quest");
			fsm.AddState("Quest", new PanTerritoryCameraToQuest { questId = 4 });
			fsm.Start();

			// the bases stand at x 0, where the map's edge keeps the camera at x 1.55
			Assert.Equal(1, enemyBase.Value);
			Assert.Equal(new Vector2(1.55f, 10.24f), Panned(view));
			fsm.Event("Next");
			// no clan: any node in the zone with a holder will do, the first is mine
			Assert.Equal(2, node.Value);
			Assert.Equal(new Vector2(13f, 8f), Panned(view));
			fsm.Event("Next");
			Assert.Equal(new Vector2(1.55f, 0f), Panned(view));
			fsm.Event("Next");
			Assert.Equal(new Vector2(1.55f, 10.24f), Panned(view));
			QuestSystem.QuestSystemManager quests = AddQuests();
			fsm.Event("Next");
			// over quest 4's building
			Vector2 camera = Panned(view);
			Vector3 quest = view.GetQuestBuildingPosition(4);
			Assert.NotEqual(Vector3.zero, quest);
			Assert.InRange(Vector2.Distance(new Vector2(quest.x, quest.z), camera), 0f, 0.1f);
			quests.m_activeQuests.Clear();

			GameObject[] buttons = Run(new GetCampaignButton(), new GetBaseButton { baseIndex = enemyBase });
			Assert.Same(view.GetBaseBuildingUI(1).GetComponent<Button>().gameObject, buttons[1]);
			GameObject campaign = buttons[0];
			Assert.Same(view.PVETagGo.transform.Find("campaign").gameObject, campaign);
			Click(PathOf(campaign.transform));
			Assert.NotNull(Forms.GetForm(G_ID_UGUI.CAMPAIGN_DLG));
		}

		static GS_BATTLE_CHAR_POS_NFY Pos(short buid, eBATTLE_ALLY ally, byte grid, int soldierIndex)
		{
			return new GS_BATTLE_CHAR_POS_NFY { i16BUID = buid, i8Ally = (sbyte)ally, i8GridPos = grid, i32SoldierIndex = soldierIndex, i64SolID = 1000 + buid, i32CharKind = 101, i32HP = 100, i32MaxHP = 100 };
		}

		// the battle HUD's attack button on the player's turn and gear button, the squad member standing on a cell
		// and the buffed one of the back line
		[Fact]
		public void Battle_HudButtonsAndTheCharactersOnTheGrid()
		{
			// the leader carries the shotgun in its first gear slot
			ITEM shotgun = new ITEM { m_nItemID = 555, m_nItemUnique = 8001, m_nItemNum = 1, m_nDurability = 1 };
			NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1).GetSoldierInfoFromSolID(1001).GetEquipItemInfo().m_kItem[(int)eEQUIP_ITEM.eEQUIP_ITEM_3].SetItem(shotgun);
			Battle.IsPVP = false;
			NmMotionBlurLoading.GoToNormalBattle();
			BATTLE_SOLDIER_INFO soldier = new BATTLE_SOLDIER_INFO { CharKind = 101, Level = 5, HP = 100 };
			soldier.BattleSkillData[0].BattleSkillUnique = 601;
			soldier.BattleSkillData[1].BattleSkillUnique = 602;
			Battle.BATTLE.GS_BATTLE_SOLDIER_LIST_NFY(new BATTLE_SOLDIER_INFO[] { soldier, soldier });
			Battle.BATTLE.GS_BATTLE_CHAR_POS_NFY(Pos(1, eBATTLE_ALLY.eBATTLE_ALLY_0, 4, 0));
			Battle.BATTLE.GS_BATTLE_CHAR_POS_NFY(Pos(2, eBATTLE_ALLY.eBATTLE_ALLY_0, 7, 1));
			Battle.BATTLE.GS_BATTLE_CHAR_POS_NFY(Pos(11, eBATTLE_ALLY.eBATTLE_ALLY_1, 1, -1));
			PlayerLoop.RunFrame();
			Battle.BATTLE.GS_BF_TURNINFO_NFY(new GS_BF_TURNINFO_NFY { i8TurnAlly = (sbyte)eBATTLE_ALLY.eBATTLE_ALLY_0 });
			Battle_Control_Dlg_UGUI hud = (Battle_Control_Dlg_UGUI)Forms.GetForm(G_ID_UGUI.BATTLE_CONTROL_DLG);
			Receive("AP", () => hud.GetBasicAttackBtn() != null);
			// a buff skill's hit on the back-line survivor
			NkBattleChar back = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(2);
			back.AddBuff(eBATTLESKILL_DETAIL_CODE.NONE, eBATTLESKILL_POLARITY.POSITIVE, true, 601);

			GameObject[] found = Run(
				new GetBasicAttackButton(),
				new GetBattleGearButton { gearID = 8001 },
				new GetBattleSoldiers { allyTeam = eBATTLE_ALLY.ALLIES, gridIndex = SquadManager.SQUAD_GRID_POS.CENTER },
				new GetBattleBuffGrid { allyTeam = eBATTLE_ALLY.TEAM_ALLY_1, isPositive = true },
				new GetBattleBuffGrid { allyTeam = eBATTLE_ALLY.TEAM_ALLY_1, isPositive = false });

			Assert.Same(hud.Panel.transform.Find("skills"), found[0].transform.parent);
			Assert.Same(hud.Panel.transform.Find("gear/contents"), found[1].transform.parent);
			Assert.Same(NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(1).m_k3DChar.GetRootGameObject(), found[2]);
			Assert.Same(back.m_k3DChar.GetRootGameObject(), found[3]);
			Assert.Null(found[4]);
		}

		// the menus the tutorial points into: the loadout's first gear slot (its press opens the gear list), the owned
		// gear of the gear list (its press equips it in the first gear slot), the first patch of the patch picker, the
		// quests of the quest list, the claimable achievement of the achievement list
		[Fact]
		public void Menus_LoadoutGearSlotOpensTheGearList_PatchPickerQuestAndAchievementLists()
		{
			NkUserInventory.GetInstance().Clear();
			NkUserInventory.GetInstance().SetInfo(new ITEM { m_nItemID = 555, m_nItemUnique = 8001, m_nItemNum = 1, m_nPosType = 1, m_nItemPos = 4 }, -1);
			GameObject slot = Run(new StartBattle { openLoadout = true, missionName = "m_1_1" }, new GetLoadoutGearButton { gearIndex = 0 })[0];
			Click(PathOf(slot.transform));
			GameObject gear = Run(new GetGearListGearButton { gearID = 8001 })[0];
			Assert.Equal("goItemTemplate_list", gear.transform.parent.name);
			Click(PathOf(gear.transform));
			Assert.Equal((int)eEQUIP_ITEM.eEQUIP_ITEM_3, Request<GS_ITEM_COMPOUND_EQUIP_REQ>().m_nDestItemPos);

			// GS_PLAYER_PATCH_GET_ACK: the player owns patch 2
			if (NrTSingleton<PatchManager>.Instance.GetPlayerPatchInfo(2) == null)
			{
				NrTSingleton<PatchManager>.Instance.AddPlayerPatchInfo(new PLAYER_PATCH_INFO { i32PatchID = 2, i64Timestamp = 1700000000L });
			}
			PatchEquipDlg_UGUI patches = (PatchEquipDlg_UGUI)Forms.LoadForm(G_ID_UGUI.PATCH_EQUIP_DLG);
			patches.SetData(1001, 0, 0);
			Assert.Same(patches.Panel.transform.Find("list/content").GetChild(1).gameObject, Run(new GetEquipPatchButton { index = 0 })[0]);

			QuestSystem.QuestSystemManager quests = AddQuests();
			Forms.LoadForm(G_ID_UGUI.SIDEQUESTLIST_DLG).Update();
			GameObject[] rows = Run(new GetInProgressQuestButton { questId = 4 }, new GetCompletedQuestButton { questId = 101 }, new GetCompletedQuestButton { questId = 4 });
			quests.m_activeQuests.Clear();
			Assert.Equal("JOYRIDERS", rows[0].transform.Find("header_txt").GetComponent<Text>().text);
			Assert.Equal("The hideout is yours.", rows[1].transform.Find("type_txt").GetComponent<Text>().text);
			Assert.Null(rows[2]);

			// GS_ACHIEVEMENT_HISTORY_GET_ACK: achievement 100 collected, 102 (which follows it) to claim
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.UpdatePlayerLevelAndXP(10, 0);
			Receive("ACHIEVEMENTS", () => Forms.GetForm(G_ID_UGUI.ACHIEVEMENT_DLG) != null);
			GameObject[] achievements = Run(new GetAchievementButton { index = 0 }, new GetAchievementButtonByID { id = 102 }, new GetAchievementButtonByID { id = 100 });
			Assert.Equal("Veteran", achievements[0].transform.Find("achievement_header").GetComponent<Text>().text);
			Assert.Same(achievements[0], achievements[1]);
			Assert.Null(achievements[2]);
		}

		// the squad steps on the squad screen (opened hidden, saved): the stat check finds our 0 less than the player's one
		// soldier and our 2 greater; auto set puts the leader in the first cell of the campaign squad, taking it out leaves
		// the cell empty (saved: the leader back to the ready list), clear too
		[Fact]
		public void SquadActions_AutoSetFillsTheCampaignSquad_RemoveAndClearEmptyIt()
		{
			SquadManager.SQUAD_GRID_POS cell = SquadManager.SQUAD_GRID_POS.TOP_RIGHT;
			Fsm fsm = new Fsm();
			fsm.AddState("Fewer", new CheckPlayerStat { playerStatType = CheckPlayerStat.PlayerStats.SoldierCount, intValue = 0, lessThanEvent = Ev("Less"), greaterThanEvent = Ev("Greater") })
				.AddTransition("Less", "More");
			fsm.AddState("More", new CheckPlayerStat { playerStatType = CheckPlayerStat.PlayerStats.SoldierCount, intValue = 2, lessThanEvent = Ev("Less"), greaterThanEvent = Ev("Greater") })
				.AddTransition("Greater", "Auto Set");
			fsm.AddState("Auto Set", new AutoSetSquad()).AddTransition("FINISHED", "Filled");
			fsm.AddState("Filled", new SurvivorFromSquadExists { pos = cell, existsEvent = Ev("Yes"), notExistsEvent = Ev("No") }).AddTransition("Yes", "Remove");
			fsm.AddState("Remove", new RemoveSurvivorFromSquad { pos = cell }).AddTransition("FINISHED", "Removed");
			fsm.AddState("Removed", new SurvivorFromSquadExists { pos = cell, existsEvent = Ev("Yes"), notExistsEvent = Ev("No") }).AddTransition("No", "Auto Set Again");
			fsm.AddState("Auto Set Again", new AutoSetSquad()).AddTransition("FINISHED", "Clear");
			fsm.AddState("Clear", new ClearSurvivorFromSquad()).AddTransition("FINISHED", "Cleared");
			fsm.AddState("Cleared", new SurvivorFromSquadExists { pos = cell, existsEvent = Ev("Yes"), notExistsEvent = Ev("No") }).AddTransition("No", "Done");
			fsm.AddState("Done");
			fsm.Start();

			Assert.Equal("Done", fsm.ActiveStateName);
			GS_SOLDIER_CHANGE_POSTYPE_REQ saved = Request<GS_SOLDIER_CHANGE_POSTYPE_REQ>();
			Assert.Equal(new object[] { 1001L, (int)eSOL_POSTYPE.READY }, new object[] { saved.SolID, saved.SolPosType });
		}

		// the tutorial's battle: captain and gear are set, auto battle goes off, the player's orders wait while the
		// narrator speaks, the battle result moves on; a recruit step moves on at once for a class already on the
		// roster, else on the recruit answer
		[Fact]
		public void BattleActions_CaptainGearAutoOffAndPause_ThenTheBattleResult_AndRecruitWaits()
		{
			NrMyCharInfo me = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			me.GetReadySolList().Clear();
			me.GetReadySolList().AddSolInfo(new SOLDIER_INFO { SolID = 2001, CharKind = 102, Level = 3 });
			me.GetReadySolList().AddSolInfo(new SOLDIER_INFO { SolID = 2002, CharKind = 102, Level = 9 });
			NkUserInventory.GetInstance().Clear();
			NkUserInventory.GetInstance().SetInfo(new ITEM { m_nItemID = 555, m_nItemUnique = 8001, m_nItemNum = 1, m_nPosType = 1, m_nItemPos = 4 }, -1);
			Battle.IsPVP = false;
			NmMotionBlurLoading.GoToNormalBattle();
			// the player turned auto battle on (the HUD toggle's request, then the server's GS_BATTLE_AUTO_ACK)
			Battle.BATTLE.Send_GS_BATTLE_AUTO_REQ();
			me.SetAutoBattle(E_BF_AUTO_TYPE.AUTO);
			NrPersonInfoUser person = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
			eCHARKIND_CLASS[] classes = Enum.GetValues(typeof(eCHARKIND_CLASS)).Cast<eCHARKIND_CLASS>().ToArray();
			eCHARKIND_CLASS owned = classes.First(c => person.GetSoldierCountByClassType(c) > 0);
			eCHARKIND_CLASS missing = classes.First(c => c != eCHARKIND_CLASS.INSTALLATION && person.GetSoldierCountByClassType(c) == 0);

			Fsm fsm = new Fsm();
			fsm.AddState("Setup", new SetSurvivorAsCaptain { charKinds = new FsmArray { intValues = new[] { 102 } } }, new AutoEquipGear { itemUnique = 8001 }, new TurnOffAutoBattle())
				.AddTransition("FINISHED", "Fight");
			fsm.AddState("Fight",
				new BattleActionsPause { pause = true },
				new WaitBattleOverEvent { winningAlly = eBATTLE_ALLY.TEAM_ALLY_1, onWinnerEvent = Ev("Won"), onLoserEvent = Ev("Lost") })
				.AddTransition("Won", "Owned").AddTransition("Lost", "Lost");
			fsm.AddState("Lost");
			fsm.AddState("Owned", new WaitSoldiersRecruitedMsg { soldierClassType = owned, onWaitEvent = Ev("Recruited") }).AddTransition("Recruited", "Missing");
			fsm.AddState("Missing", new WaitSoldiersRecruitedMsg { soldierClassType = missing, onWaitEvent = Ev("Recruited") }).AddTransition("Recruited", "Recruited");
			fsm.AddState("Recruited");
			fsm.Start();

			Assert.Equal(2002L, Request<GS_CHARACTER_CAPTAIN_SET_REQ>().i64SoldierID);
			GS_ITEM_COMPOUND_EQUIP_REQ equip = Request<GS_ITEM_COMPOUND_EQUIP_REQ>();
			// in the first gear slot, which the battle HUD shows
			Assert.Equal(new object[] { 555L, 1001L, (int)eEQUIP_ITEM.eEQUIP_ITEM_3 }, new object[] { equip.m_nSrcItemID, equip.m_nSolID, equip.m_nDestItemPos });
			// the second auto request, the action's own
			RunUntil(() => m_server.GetRequests().Count(r => r.Packet is GS_BATTLE_AUTO_REQ) == 2);
			Assert.Equal(0, Request<GS_BATTLE_AUTO_REQ>().i8Auto);
			Assert.True(Battle.BATTLE.PauseBattleAttackOrders);

			Receive("WON", () => fsm.ActiveStateName != "Fight");
			Assert.False(Battle.BATTLE.PauseBattleAttackOrders);
			Assert.Equal("Missing", fsm.ActiveStateName);
			Receive("RECRUITED", () => fsm.ActiveStateName == "Recruited");
		}

		// the black market steps: wait for the market's pools (GS_GACHA_INFO_ACK), open the market, wait for its crates,
		// keep the kinds of the survivors the bought crate drops
		[Fact]
		public void BlackMarket_WaitsForThePools_ThenKeepsTheDroppedSurvivors()
		{
			NrTSingleton<BlackMarketManager>.Instance.Reset();
			NkUserInventory.GetInstance().SetInfo(new ITEM { m_nItemUnique = 78007, m_nItemNum = 100, m_nPosType = 1, m_nItemPos = 7 }, -1);
			// the territory stage's touch camera and the gacha scene it loads beside the map
			GameObject.Find("Main Camera").AddComponent<PerspTouchCamera>();
			System.Collections.IEnumerator gachaScene = new Stage_Territory()._LoadGachaScene();
			RunUntil(() => !gachaScene.MoveNext());
			FsmArray kinds = new FsmArray();
			Fsm fsm = new Fsm();
			fsm.AddState("Pools", new WaitBlackMarketReady { onBlackMarketReady = Ev("Ready") }).AddTransition("Ready", "Open");
			fsm.AddState("Open", new LoadForm { form = G_ID_UGUI.BLACK_MARKET_DLG }).AddTransition("FINISHED", "Crates");
			fsm.AddState("Crates", new WaitBlackMarketInteractable { onWaitEvent = Ev("Interactable") }).AddTransition("Interactable", "Buy");
			fsm.AddState("Buy", new WaitCrateDropEvent { onWaitEvent = Ev("Dropped"), outIds = kinds }).AddTransition("Dropped", "Done");
			fsm.AddState("Done");
			fsm.Start();
			PlayerLoop.RunFrame();
			Assert.Equal("Pools", fsm.ActiveStateName);

			// the crates' bundles come in on a later frame than the market opens
			Receive("GACHA_INFO", () => fsm.ActiveStateName == "Crates");
			RunUntil(() => fsm.ActiveStateName == "Buy");
			string market = PathOf(Forms.GetForm(G_ID_UGUI.BLACK_MARKET_DLG).Panel.transform);
			Click(market + "/options/common_goods");
			Click(market + "/shop/buttons/sc/crate_1/btn_buy");
			RunUntil(() => fsm.ActiveStateName == "Done");
			Assert.Equal(new[] { 102 }, kinds.intValues);
		}

		// the naming step: the name box opens, the typed name goes to the world server with the input locked behind an
		// overlay; a refusal shows its reason and frees the input, the acceptance closes the box and moves on
		[Fact]
		public void EnterPlayerName_TakenAndInvalidNamesShowWhy_TheAcceptedNameMovesOn()
		{
			Fsm fsm = new Fsm();
			fsm.AddState("Name", new EnterPlayerName { confirmEvent = Ev("Named"), selectionOverlayPrefab = new GameObject("Name Overlay") }).AddTransition("Named", "Named");
			fsm.AddState("Named");
			fsm.Start();
			Transform box = Forms.GetForm(G_ID_UGUI.GENERIC_SEARCH_DLG).Panel.transform;
			Assert.Equal("CHOOSE YOUR NAME", box.Find("popup/txt_title").GetComponent<Text>().text);

			Assert.StartsWith("typed", m_console.Execute("type " + PathOf(box) + "/popup/input Rexford"));
			PlayerLoop.RunFrame();
			Click(PathOf(box) + "/popup/btn_confirm");
			PROTOCOL.WORLD.WS_CHANGE_CHAR_NAME_REQ request = Request<PROTOCOL.WORLD.WS_CHANGE_CHAR_NAME_REQ>();
			Assert.Equal(new object[] { "Rex", "Rexford", 42L }, new object[] { TKString.NEWString(request.szCharName), TKString.NEWString(request.szChangeName), (long)request.nPersonID });
			Assert.True(ExclusiveObjectManager.BlockAll);
			Assert.NotNull(GameObject.Find("Name Overlay(Clone)"));

			Text error = box.Find("popup/txt_error").GetComponent<Text>();
			Receive("TAKEN", () => error.text == "That name is already taken.");
			Assert.False(ExclusiveObjectManager.BlockAll);
			Assert.Null(GameObject.Find("Name Overlay(Clone)"));
			Receive("INVALID", () => error.text == "No player has that name.");
			Receive("RENAMED", () => fsm.ActiveStateName == "Named");
			Assert.Null(Forms.GetForm(G_ID_UGUI.GENERIC_SEARCH_DLG));
			Assert.Equal("Rexford", NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1).GetCharName());
		}
	}
}
