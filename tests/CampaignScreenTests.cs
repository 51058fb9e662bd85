using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GameMessage;
using GAME;
using Player;
using PROTOCOL;
using ServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	// The campaign screens opened as the game opens them: GS_SCAVENGE_CITY_GET_ACK's data -> the territory view ->
	// the campaign dialog; then clicked through the player console.
	[Collection("Engine")]
	public class CampaignScreenTests : IDisposable
	{
		/// <summary>
		/// Started in the constructor and stopped in Dispose; Request reads the requests it has
		/// recorded.
		/// </summary>
		readonly GameServerStandIn m_server;
		/// <summary>
		/// One console instance serves every click of a test, so clicks made through Click share
		/// it.
		/// </summary>
		readonly PlayerConsole m_console = new PlayerConsole(1, false);

		public CampaignScreenTests()
		{
			// Singletons outlive a test, so their forms and frame loop are cleared before the
			// scene is built; the forms manager's Update is hooked after the reset so each
			// PlayerLoop.RunFrame advances the dialogs.
			PlayerLoop.Reset();
			NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
			PlayerConsole.BuildStartScene();
			new GameObject("GameMain").AddComponent<NmMainFrameWork>();
			PlayerLoop.AddFrameHook(NrTSingleton<FormsManager_UGUI>.Instance.Update);
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
			NkUserInventory.GetInstance().Clear();
			// Campaign progress and the saved hard-chapter-1 preference are wiped because
			// PlayerPrefs persist between tests; the intro and hard-mode assertions assume a
			// player with no progress.
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.SetCharSubData(eCHAR_SUBDATA.CAMPAIGN_MAX_CHAPTER, 0);
			PlayerPrefs.DeleteKey("PVE_SCAVENGE_MISSIONDLG_hard_ch_1");
			m_server = new GameServerStandIn(string.Empty, null, TextWriter.Null);
			m_server.Start(0, 0, 0);
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_server.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
		}

		public void Dispose()
		{
			// Forms and scenes go first, then the frame loop; the client quits its connection
			// before the server it talks to is stopped.
			NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
			TsSceneSwitcher.Instance.ClearAllScene();
			PlayerLoop.Reset();
			BaseNet_Game.GetInstance().Quit();
			m_server.Stop();
		}

		/// <summary>
		/// Puts count of an item into inventory position type 1, at the slot given by the item
		/// number's last two digits, e.g. 70000 goes to slot 0 and 40001 to slot 1.
		/// </summary>
		static void Give(int itemUnique, int count)
		{
			ITEM item = new ITEM();
			item.m_nItemUnique = itemUnique;
			item.m_nItemNum = count;
			item.m_nPosType = 1;
			item.m_nItemPos = itemUnique % 100;
			NkUserInventory.GetInstance().SetInfo(item, -1);
		}

		/// <summary>
		/// Polls every 5 ms for up to 5 s and returns the newest recorded request of type T, so
		/// after two sends of one type the second is seen. Recorded packets are not removed, so a
		/// repeated call can return one already checked; on timeout the test fails naming the type.
		/// </summary>
		T Request<T>() where T : class
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (true)
			{
				T packet = m_server.GetRequests().Select(r => r.Packet as T).LastOrDefault(p => p != null);
				if (packet != null)
				{
					return packet;
				}
				Assert.True(watch.ElapsedMilliseconds < 5000, "no " + typeof(T).Name + " reached the server");
				System.Threading.Thread.Sleep(5);
			}
		}

		// the console's path of an object: "name#k" for the k-th of active siblings of one name
		static string PathOf(Transform t)
		{
			if (t.parent == null)
			{
				return t.name;
			}
			// Only active siblings sharing the name count, and the suffix is one-based: the third
			// of three active "mission(Clone)" rows becomes ".../mission(Clone)#3", while a name
			// with a single active match gets no suffix.
			List<Transform> same = t.parent.Cast<Transform>().Where(c => c.gameObject.activeSelf && c.name == t.name).ToList();
			return PathOf(t.parent) + "/" + t.name + (same.Count > 1 ? "#" + (same.IndexOf(t) + 1) : "");
		}

		void Click(Transform t)
		{
			// The console answers with text starting "clicked" only when the click went through,
			// so a wrong path or dead button fails at this line.
			Assert.StartsWith("clicked", m_console.Execute("click " + PathOf(t)));
		}

		void Click(Form_UGUI form, string path)
		{
			// Transform.Find returns null for a path that is not there, and PathOf then throws on
			// it.
			Click(form.Panel.transform.Find(path));
		}

		static string TextAt(Transform root, string path)
		{
			return root.Find(path).GetComponent<Text>().text;
		}

		static T Form<T>(G_ID_UGUI id) where T : Form_UGUI
		{
			// The `as` cast yields null when the form is not open, which the tests use to assert
			// that a dialog stayed closed.
			return NrTSingleton<FormsManager_UGUI>.Instance.GetForm(id) as T;
		}

		// the territory map, then the server's GS_SCAVENGE_CITY_GET_ACK for the given missions
		CampaignDlg_UGUI OpenCampaign(params object[][] missions)
		{
			// The territory ID is set before the switch to the territory scene, and loading gets
			// at most ten frames; the ack below is sent whether or not IsLoadingDone came true.
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryID = 1;
			TsSceneSwitcher.Instance.Switch(TsSceneSwitcher.ESceneType.TerritoryScene);
			PlayerLoop.RunFrame();
			TerritoryViewDlg_UGUI view = (TerritoryViewDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
			for (int i = 0; i < 10 && !view.IsLoadingDone; i++)
			{
				PlayerLoop.RunFrame();
			}
			return Ack(view, missions);
		}

		static CampaignDlg_UGUI Ack(TerritoryViewDlg_UGUI view, params object[][] missions)
		{
			// The mission, loot-table and potential-spoils entries are read back from
			// CampaignManager at indexes 0 to n-1, one per given mission, and handed to the view
			// with i32MissionCount set to n; with no missions all three lists are empty and the
			// count is 0.
			CampaignTests.Ack(missions);
			CampaignManager manager = NrTSingleton<CampaignManager>.Instance;
			List<SCAVENGE_MISSION_INFO> list = new List<SCAVENGE_MISSION_INFO>();
			List<LOOT_TABLE_INFO> loot = new List<LOOT_TABLE_INFO>();
			List<List<LOOT_REWARD_INFO>> spoils = new List<List<LOOT_REWARD_INFO>>();
			for (int i = 0; i < missions.Length; i++)
			{
				list.Add(manager.GetScavengeData(i));
				loot.Add(manager.GetLootTableData(i));
				spoils.Add(manager.GetPotentialSpoilsData(i));
			}
			view.ProcessScavengeCityAck(new GS_SCAVENGE_CITY_GET_ACK { i32MissionCount = missions.Length }, list, loot, spoils);
			// A frame runs before the campaign dialog is looked up.
			PlayerLoop.RunFrame();
			return Form<CampaignDlg_UGUI>(G_ID_UGUI.CAMPAIGN_DLG);
		}

		static List<Transform> Slots(CampaignDlg_UGUI dlg)
		{
			// Only active rows are kept, in sibling order, so index 0 is the first row the player
			// sees.
			List<Transform> slots = new List<Transform>();
			foreach (Transform t in dlg.Panel.transform.Find("body/missions/list"))
			{
				if (t.gameObject.activeSelf)
				{
					slots.Add(t);
				}
			}
			return slots;
		}

		[Fact]
		public void CampaignListShowsTheChapterMissionsStarsSpoilsAndLocksHardMode()
		{
			// mission 1 won with two stars and survivor 101's shards (pairing 5001) as spoil; mission 2 not won yet
			CampaignDlg_UGUI dlg = OpenCampaign(new object[] { 0, 0, 0, 2, (int)eLootType.CHARACTER, 5001 }, new object[] { 0, 0, 1, 0 });
			Transform body = dlg.Panel.transform.Find("body");

			List<Transform> slots = Slots(dlg);
			// The slot count follows the chapter, not the ack: two missions were acked and three
			// rows show, the third one locked.
			Assert.Equal(3, slots.Count);
			Assert.Equal("Gas Station", TextAt(slots[0], "name/mission_txt"));
			Assert.Equal("6", TextAt(slots[0], "energy/pve_energy_txt"));
			// A star counts as earned when its image has the full colour (1, 0.8, 0); two stars
			// give true, true, false.
			Assert.Equal(new[] { true, true, false }, new[] { "", "(1)", "(2)" }.Select(s => slots[0].Find("stars/Star_Full" + s + "/star").GetComponent<Image>().color == new Color(1, 0.8f, 0, 1)).ToArray());
			Assert.True(slots[0].Find("item_template_1/soldier_shard").gameObject.activeSelf);
			Assert.Null(slots[1].Find("stars"));
			Assert.True(body.Find("btn_hard_locked").gameObject.activeSelf);
			Assert.False(body.Find("tog_hard").gameObject.activeSelf);

			// the chapter intro: Start tells the server the chapter was seen
			Transform intro = dlg.Panel.transform.Find("intro");
			Assert.True(intro.gameObject.activeSelf);
			Assert.Equal("Chapter 1", TextAt(intro, "chapter_num_txt"));
			Assert.Equal("Southlands", TextAt(intro, "chapter_name_txt"));
			Click(dlg, "intro/btn_start");
			// Pressing Start reports the seen chapter to the server as a character subdata request
			// with value 1 before the intro closes.
			Assert.Equal(1, Request<PROTOCOL.GAME.GS_CHARACTER_SUBDATA_REQ>().kCharSubData.nSubDataValue);
			Assert.False(intro.gameObject.activeSelf);

			// a locked mission and locked hard mode only tell why
			Click(slots[1]);
			// A locked mission opens no mission dialog.
			Assert.Null(Form<MissionDlg_UGUI>(G_ID_UGUI.MISSION_DLG));
			Click(dlg, "body/btn_hard_locked");
			Assert.Contains("Hard mode is locked.", GameObject.Find("SystemMessage").GetComponentsInChildren<Text>().Select(t => t.text));

			// a category-1 (hard) win unlocks hard mode, which shows the hard energy costs
			Ack(Form<TerritoryViewDlg_UGUI>(G_ID_UGUI.TERRITORY_VIEW_DLG), new object[] { 0, 0, 0, 2 }, new object[] { 1, 0, 0, 1 }, new object[] { 0, 1, 0, 1 });
			Assert.True(body.Find("tog_hard").gameObject.activeSelf);
			Click(dlg, "body/tog_hard");
			Assert.Equal(1, dlg.GetCategory());
			Assert.Equal("12", TextAt(Slots(dlg)[0], "energy/pve_energy_txt"));
			// a normal win in chapter 2 does not open hard chapter 2
			Click(Form<ChapterSelectDlg_UGUI>(G_ID_UGUI.CHAPTER_SELECT_DLG), "btn_next");
			Assert.True(dlg.Panel.transform.Find("intro_locked").gameObject.activeSelf);
		}

		[Fact]
		public void ANewPlayerCanOpenTheFirstMission()
		{
			CampaignDlg_UGUI dlg = OpenCampaign();
			List<Transform> slots = Slots(dlg);
			// With no mission data at all, only the first row uses the playable template; the rest
			// use the locked one.
			Assert.Equal(new[] { "mission(Clone)", "mission_locked(Clone)", "mission_locked(Clone)" }, slots.Select(s => s.name).ToArray());

			Click(slots[0]);
			Assert.Equal("Gas Station", TextAt(Form<MissionDlg_UGUI>(G_ID_UGUI.MISSION_DLG).Panel.transform, "mission_txt"));
		}

		[Fact]
		public void ChapterSelectWrapsOverTheChapters()
		{
			CampaignDlg_UGUI dlg = OpenCampaign(new object[] { 0, 0, 0, 1 });
			ChapterSelectDlg_UGUI chapters = Form<ChapterSelectDlg_UGUI>(G_ID_UGUI.CHAPTER_SELECT_DLG);
			Assert.Equal("Southlands", TextAt(chapters.Panel.transform, "chapter_name_txt"));

			Click(chapters, "btn_next");
			// Chapters are zero-based in the dialog: the second chapter is index 1.
			Assert.Equal(1, dlg.GetChapter());
			Assert.Equal("Urban Sprawl", TextAt(chapters.Panel.transform, "chapter_name_txt"));
			Assert.Equal(new[] { "Mall", "Hospital" }, Slots(dlg).Select(s => TextAt(s, "name/mission_txt")).ToArray());
			// chapter 2 has no win: its intro is the locked one
			Assert.True(dlg.Panel.transform.Find("intro_locked").gameObject.activeSelf);

			// From index 1, the first prev goes to 0 and the second wraps to the last chapter,
			// index 2, shown as "Chapter 3".
			Click(chapters, "btn_prev");
			Click(chapters, "btn_prev");
			Assert.Equal(2, dlg.GetChapter());
			Assert.Equal("Chapter 3", TextAt(chapters.Panel.transform, "chapter_num_txt"));
		}

		[Fact]
		public void MissionDetailLeadsToReconTheLoadoutTheMiniShopAndTheShardRefresh()
		{
			// a refreshable shard spoil (state 2) costing 5 gold
			CampaignDlg_UGUI dlg = OpenCampaign(new object[] { 0, 0, 0, 3, (int)eLootType.CHARACTER, 5001 });
			// The spoil entry is changed in place in CampaignManager before the mission dialog
			// opens, so the dialog shows the refresh row and price 5.
			NrTSingleton<CampaignManager>.Instance.GetPotentialSpoilsData(0)[0].i8LootState = (byte)RECONLOOT_TYPE.RECONLOOT_TYPE_REFRESH;
			NrTSingleton<CampaignManager>.Instance.GetPotentialSpoilsData(0)[0].i32RefreshPrice = 5;
			Give(NrMyCharInfo.PVE_ENERGY_ITEMUNIQUE, 20);
			Give(70000, 10);
			Give(8675309, 1);

			Click(Slots(dlg)[0]);
			MissionDlg_UGUI mission = Form<MissionDlg_UGUI>(G_ID_UGUI.MISSION_DLG);
			Transform panel = mission.Panel.transform;
			Assert.Equal("Gas Station", TextAt(panel, "mission_txt"));
			Assert.Equal("3", TextAt(panel, "enemy_count_txt"));
			Assert.Equal("120", TextAt(panel, "ovr_txt"));
			Assert.True(panel.Find("spoils/item_1/soldier_shard").gameObject.activeSelf);
			Assert.True(panel.Find("refresh").gameObject.activeSelf);
			Assert.Equal("5", TextAt(panel, "refresh/price_txt"));

			Click(mission, "btn_refresh");
			PROTOCOL.GAME.GS_REFRESH_SHARD_REQ refresh = Request<PROTOCOL.GAME.GS_REFRESH_SHARD_REQ>();
			// The refresh request names the first mission by category, chapter and mission, all 0.
			Assert.Equal(new[] { 0, 0, 0 }, new[] { refresh.i32CategoryID, refresh.i32ChapterID, refresh.i32MissionID });

			// three stars, a ticket and the energy: recon
			Click(mission, "btn_sim");
			Assert.NotNull(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_SIMULATION_POPUP_DLG));

			Click(mission, "btn_battle");
			Assert.NotNull(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG));

			// tickets -> the mini shop
			Click(mission, "tickets");
			Assert.NotNull(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG));
		}

		[Fact]
		public void MissionDetailWithoutEnergyOffersTheEnergyShop()
		{
			CampaignDlg_UGUI dlg = OpenCampaign(new object[] { 0, 0, 0, 1 });
			Click(Slots(dlg)[0]);
			MissionDlg_UGUI mission = Form<MissionDlg_UGUI>(G_ID_UGUI.MISSION_DLG);

			// The constructor emptied the inventory, so with no energy the battle button is hidden
			// and its disabled twin leads to the shop.
			Assert.False(mission.Panel.transform.Find("btn_battle").gameObject.activeSelf);
			Click(mission, "btn_battle_disabled");
			Assert.NotNull(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG));
		}

		[Fact]
		public void MissionFindListsTheMissionsOfAMaterialOrWhereElseToLook()
		{
			CampaignTests.Ack(new object[] { 0, 1, 1, 2, (int)eLootType.ITEM, 40001 }, new object[] { 0, 2, 0, 0, (int)eLootType.ITEM, 40001 });
			CampaignManager manager = NrTSingleton<CampaignManager>.Instance;
			MissionFindDlg_UGUI find = (MissionFindDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MISSION_FIND_DLG);
			// Missions dropping item 40001 come from CampaignManager's acked data and are listed
			// in this order: chapter 1 mission 1, then chapter 2 mission 0.
			find.SetMaterialData(40001, manager.GetMaterialMissions(40001));
			PlayerLoop.RunFrame();

			Transform list = find.Panel.transform.Find("missions/list");
			List<Transform> slots = list.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
			Assert.Equal(new[] { "Hospital", "Border Gate" }, slots.Select(s => TextAt(s, "name/mission_txt")).ToArray());
			Assert.False(find.Panel.transform.Find("where_to_find").gameObject.activeSelf);

			Click(slots[0]);
			Assert.Equal("Hospital", TextAt(Form<MissionDlg_UGUI>(G_ID_UGUI.MISSION_DLG).Panel.transform, "mission_txt"));

			// nothing drops it: the black market and the pawn shop
			find.SetMaterialData(40002, manager.GetMaterialMissions(40002));
			PlayerLoop.RunFrame();
			Assert.True(find.Panel.transform.Find("where_to_find").gameObject.activeSelf);
			Assert.Equal("BLACK MARKET", TextAt(find.Panel.transform, "where_to_find/btn_one/btn_txt"));
			Assert.Equal("PAWN SHOP", TextAt(find.Panel.transform, "where_to_find/btn_two/btn_txt"));
			Assert.DoesNotContain(list.Cast<Transform>(), t => t.gameObject.activeSelf);

			// the first material again: its two missions, and no more where to look
			find.SetMaterialData(40001, manager.GetMaterialMissions(40001));
			PlayerLoop.RunFrame();
			Assert.Equal(2, list.Cast<Transform>().Count(t => t.gameObject.activeSelf));
			Assert.False(find.Panel.transform.Find("where_to_find").gameObject.activeSelf);
		}

		[Fact]
		public void RetryAfterABattleAsksOnceAndNeedsTheEnergy()
		{
			// The retry dialog takes the mission from these static battle IDs; the open request
			// echoes them as 0, 1, 1.
			Battle.CategoryID = 0;
			Battle.ChapterID = 1;
			Battle.MissionID = 1;
			Give(NrMyCharInfo.PVE_ENERGY_ITEMUNIQUE, 10);
			CampaignRetryDlg_UGUI retry = (CampaignRetryDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CAMPAIGN_RETRY_DLG);
			PlayerLoop.RunFrame();
			Assert.Equal("10", TextAt(retry.Panel.transform, "energy_cost_txt"));

			Click(retry, "btn_ok");
			PROTOCOL.GAME.GS_BATTLE_SCAVENGE_OPEN_REQ open = Request<PROTOCOL.GAME.GS_BATTLE_SCAVENGE_OPEN_REQ>();
			Assert.Equal(new[] { 0, 1, 1 }, new[] { open.nCategoryID, open.nChapterID, open.nMissionID });
			Assert.True(Battle.IsCampaign);

			// Emptying the inventory and calling UpdateEnergy swaps in the disabled OK button,
			// whose click offers the energy shop.
			NkUserInventory.GetInstance().Clear();
			retry.UpdateEnergy();
			Click(retry, "btn_ok_disabled");
			Assert.NotNull(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG));
		}

		[Fact]
		public void OldScavengeRegionOpensTheDistrictAndItsMissionPicker()
		{
			// the last viewed city (category 1) and district (chapter 0, saved one-based)
			PlayerPrefs.SetInt("pve_scavenge_last_viewed_category", 1);
			PlayerPrefs.SetInt("PVE_Scavenge_DistrictDlg_UGUI_last_viewed_mission", 1);
			// The region dialog opens from the saved preferences; the mission list then supplies
			// one won mission of category 1, chapter 0.
			PVE_Scavenge_RegionDlg_UGUI region = (PVE_Scavenge_RegionDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PVE_SCAVENGE_REGION_DLG);
			PlayerLoop.RunFrame();
			region.OnMissionInfoList(new List<SCAVENGE_MISSION_INFO>
			{
				new SCAVENGE_MISSION_INFO { i32CategoryID = 1, i32ChapterID = 0, i32MissionID = 0, i32State = 1 },
			});
			PlayerLoop.RunFrame();

			PVE_Scavenge_DistrictDlg_UGUI district = Form<PVE_Scavenge_DistrictDlg_UGUI>(G_ID_UGUI.PVE_SCAVENGE_DISTRICT_DLG);
			Assert.True(district.Panel.transform.Find("Southlands").gameObject.activeSelf);
			// Only the last viewed district's object is active; the other district's object stays
			// hidden.
			Assert.False(district.Panel.transform.Find("Urban Spawl").gameObject.activeSelf);

			PVE_Scavenge_MissionDlg_UGUI picker = Form<PVE_Scavenge_MissionDlg_UGUI>(G_ID_UGUI.PVE_SCAVENGE_MISSION_DLG);
			Transform missions = picker.Panel.transform.Find("missions");
			// Category 1 shows as "HARD" in the picker.
			Assert.Equal("HARD", TextAt(picker.Panel.transform, "info/txt_region"));
			// mission 2 follows the won mission 1; mission 3 waits for mission 2
			Assert.False(missions.Find("mission (2) locked").gameObject.activeSelf);
			Assert.True(missions.Find("mission (3) locked").gameObject.activeSelf);

			Click(picker, "missions/mission (2)");
			Assert.Equal("Rail Yard", TextAt(picker.Panel.transform, "info/txt_name"));
			Click(picker, "btn_scavenge");
			PROTOCOL.GAME.GS_BATTLE_SCAVENGE_OPEN_REQ open = Request<PROTOCOL.GAME.GS_BATTLE_SCAVENGE_OPEN_REQ>();
			// Mission rows are one-based in their names but zero-based in the request: "mission
			// (2)" is sent as mission 1 of category 1, chapter 0.
			Assert.Equal(new[] { 1, 0, 1 }, new[] { open.nCategoryID, open.nChapterID, open.nMissionID });
		}

		[Fact]
		public void MissionCheatUnlocksAMissionThroughTheChat()
		{
			MissionCheat_UGUI cheat = (MissionCheat_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MISSION_CHEAT_DLG);
			PlayerLoop.RunFrame();
			// The cheat dialog lists three chapters (indexes 0 to 2); asking for a fourth gives
			// null.
			Assert.Equal("Southlands", TextAt(cheat.GetChapterGameObject(0).transform, "name/level_txt"));
			Assert.Null(cheat.GetChapterGameObject(3));

			Click(cheat, "toggles/tog_hard");
			Assert.Equal(1, cheat.GetCategory());
			Click(cheat.GetChapterGameObject(1).transform);
			Assert.Equal("Hospital", TextAt(cheat.GetMissionGameObject(1).transform, "name/mission_txt"));
			Click(cheat.GetMissionGameObject(1).transform);
			// The unlock goes out as a chat request, whose char buffer is turned into a string by
			// TKString.NEWString before the comparison.
			Assert.Equal("/gmissionunlock 0 1 1 1", TKString.NEWString(Request<PROTOCOL.GAME.SYS.GS_CHAT_REQ>().szChatStr));
		}
	}
}
