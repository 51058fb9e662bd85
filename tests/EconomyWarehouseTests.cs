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
	// The economy's second half, driven through the server stand-in and the real receive path: satellite truck and gacha
	// auction, the auction result panel, warehouse (collect, exchange, supply report, upgrade), vault, achievements screens, dashboard.
	[Collection("Engine")]
	public class EconomyWarehouseTests : IDisposable
	{
		const string REPLIES =
			"on GS_GACHA_EVENT_INFO_REQ\n" +
			"GS_GACHA_EVENT_INFO_ACK i32EventCount=1\n" +
			"+ GS_GACHA_EVENT_INFO i8EventType=1 i32MaxTally=10 i32CurrTally=4\n" +
			"on GS_GACHA_AUCTION_ENTER_REQ\n" +
			"GS_GACHA_AUCTION_ENTER_ACK i32Result=0 i32AuctionInfoCount=5 i32AuctionRoomIdx=3 i32CurrentBid=120 i32SecondsRemaining=3600 i64PersonID=9\n" +
			"+ GS_GACHA_AUCTION_INFO i32BidThreshold=0 titleCode=10 contentsDescCode=30\n" +
			"+ GS_GACHA_AUCTION_INFO i32BidThreshold=100 titleCode=11 contentsDescCode=31\n" +
			"+ GS_GACHA_AUCTION_INFO i32BidThreshold=200 titleCode=12 contentsDescCode=32\n" +
			"+ GS_GACHA_AUCTION_INFO i32BidThreshold=400 titleCode=13 contentsDescCode=33\n" +
			"+ GS_GACHA_AUCTION_INFO i32BidThreshold=800 titleCode=14 contentsDescCode=34\n" +
			"on GS_GACHA_AUCTION_PLACE_BID_REQ\n" +
			"GS_GACHA_AUCTION_PLACE_BID_ACK i32NewBidAmount=$i32Amount i64PersonID=77\n" +
			"on GS_MAILBOX_MINE_REQ\n" +
			"GS_MAILBOX_MINE_ACK i32MailBoxNum=1 i32TotalMailNum=1\n" +
			"+ GS_MAILBOX_INFO i64MailID=44 i32MailType=159 ui8IsNew=1\n" +
			"on GS_MAILBOX_MAILINFO_REQ\n" +
			"GS_MAILBOX_MAILINFO_ACK i32MailType=159\n" +
			"on GS_WAREHOUSE_SUPPLY_REPORT_REQ\n" +
			"GS_WAREHOUSE_SUPPLY_REPORT_ACK i32NumResourceNodes=3\n" +
			"+ SUPPLY_REPORT_RESOURCE_INFO i32PositionIndex=4 i32ResourceType=1 ui8NodeState=1 i32ResourceCollected=1500 i32PawnCoinsCollected=30\n" +
			"+ SUPPLY_REPORT_RESOURCE_INFO i32PositionIndex=6 i32ResourceType=2 ui8NodeState=2 i32ResourceCollected=80\n" +
			"+ SUPPLY_REPORT_RESOURCE_INFO i32PositionIndex=8 i32ResourceType=3 ui8NodeState=3\n" +
			"on DEPOT_9_READY\n" +
			"GS_WAREHOUSE_SUPPLY_REPORT_ACK i32NumResourceNodes=2\n" +
			"+ SUPPLY_REPORT_RESOURCE_INFO i32PositionIndex=8 i32ResourceType=3 ui8NodeState=3\n" +
			"+ SUPPLY_REPORT_RESOURCE_INFO i32PositionIndex=9 i32ResourceType=1 ui8NodeState=3\n" +
			"on GS_INFIBATTLE_NOTIFS_GET_REQ\n" +
			"GS_INFIBATTLE_NOTIFS_GET_ACK i32NumNotifs=1\n" +
			"+ GS_MAILBOX_INFO i64MailID=51 i32MailType=20006 ui8IsNew=1\n" +
			"on GS_BASE_ENTITY_UPGRADE_REQ\n" +
			"GS_BASE_ENTITY_UPGRADE_ACK m_nResult=0 nEntityType=$nEntityType\n" +
			"on GS_WAREHOUSE_UPGRADE_REQ\n" +
			"GS_WAREHOUSE_UPGRADE_ACK m_nResult=1\n" +
			"on GS_ACHIEVEMENT_HISTORY_GET_REQ\n" +
			"GS_ACHIEVEMENT_HISTORY_GET_ACK CompletedAchievementCount=2 InitReq=$InitReq\n" +
			"+ ACHIEVEMENT_STATUS i64AchievementID=100 ui8IsCompleted=1 ui8IsCollected=1\n" +
			"+ ACHIEVEMENT_STATUS i64AchievementID=102 ui8IsCompleted=1 ui8IsCollected=0\n" +
			"on GS_ACHIEVEMENT_LOOT_DATA_REQ\n" +
			"GS_ACHIEVEMENT_LOOT_DATA_ACK i64AchievementID=$i64AchievementID i16NumRewardItems=1\n" +
			"+ ACHIEVEMENT_REWARD_ITEM i32ItemUnique=78007 i32Amount=500\n" +
			"on GS_ACHIEVEMENT_CLAIM_REWARD_REQ\n" +
			"GS_ACHIEVEMENT_CLAIM_REWARD_ACK i32Result=0 i64AchievementID=$i64AchievementID\n";

		/// <summary>
		/// Created per test in the constructor and stopped in Dispose; its GetRequests log is what
		/// the Request helper polls.
		/// </summary>
		GameServerStandIn m_server;
		/// <summary>
		/// Runs "click" and "type" commands against absolute scene paths; it is created only after
		/// the connection succeeds.
		/// </summary>
		PlayerConsole m_console;

		public EconomyWarehouseTests()
		{
			// ResourceFiles.Folders outlives a single test, so the Contains check keeps repeated
			// constructors from adding the Views folder twice.
			string views = Path.Combine(AppContext.BaseDirectory, "Views");
			if (!ResourceFiles.Folders.Contains(views))
			{
				ResourceFiles.Folders.Add(views);
			}
			// Forms and frame hooks left by a previous test are cleared before the start scene is
			// rebuilt and the forms manager's Update is hooked in again.
			NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			PlayerLoop.AddFrameHook(NrTSingleton<FormsManager_UGUI>.Instance.Update);
			// Both handlers are registered before any LoadForm call, since forms are created
			// through the "CreateForm_UGUI" message.
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			MsgHandler.Register("PortraitFileName", new Func<int, int, string>(UIImageBundleManager.PortraitFileName));
			Assert.True(NrTSingleton<NrBaseTableManager>.Instance.LoadTables());
			NrTSingleton<NrTextMgr>.Instance.LoadTexts();
			NkUserInventory.GetInstance().Clear();
			// Person 77 becomes the local player; requests that carry a person ID (battle logs,
			// raid notifications) are asserted to carry 77, and the auction's place-bid ack names
			// 77 as the winner.
			NkCharManager chars = NrTSingleton<NkCharManager>.Instance;
			chars.Init(false);
			GS_LOAD_CHAR_NFY load = new GS_LOAD_CHAR_NFY();
			load.PersonID = 77;
			chars.SetMyChar(load);
			NEW_MAKECHAR_INFO make = new NEW_MAKECHAR_INFO();
			make.PersonID = 77;
			make.CharUnique = 5;
			make.szCharName = "Rex".ToCharArray();
			chars.SetChar(make, false, false);
			chars.m_kMyCharInfo.UpdatePlayerLevelAndXP(10, 0);
			// A level-1 vault (entity code 2) so the vault screen and its upgrade have an entity
			// to show.
			BASE_ENTITY_INFO vault = new BASE_ENTITY_INFO();
			vault.nEntityCode = 2;
			vault.nLevel = 1;
			chars.m_kMyCharInfo.GetBaseEntityList().AddEntityInfo(vault);

			NrReceiveGame.RegisterReceivePacketFunction();
			NetReceiver.SetReceiveFunction(NrReceiveGame.Receive_GamePacket);
			// Started before its GamePort is read and handed to the client; ConnectServer must
			// succeed or the whole test is pointless.
			m_server = new GameServerStandIn(REPLIES, null, TextWriter.Null);
			m_server.Start(0, 0, 0);
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_server.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
			m_console = new PlayerConsole(1, false);
		}

		/// <summary>
		/// The client quits before the server stops, and the receive function is cleared so nothing
		/// arriving late is dispatched into the next test's state.
		/// </summary>
		public void Dispose()
		{
			BaseNet_Game.GetInstance().Quit();
			NetReceiver.SetReceiveFunction(null);
			m_server.Stop();
			NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
			PlayerLoop.Reset();
		}

		static FormsManager_UGUI Forms
		{
			get { return NrTSingleton<FormsManager_UGUI>.Instance; }
		}

		// runs the receive loop and frames until done
		static void WaitFor(Func<bool> done, string what)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "timed out waiting for " + what);
				NetReceiver.Update();
				PlayerLoop.RunFrame();
				System.Threading.Thread.Sleep(5);
			}
		}

		/// <summary>
		/// Waits until at least count requests of that name are logged, then returns the packet of
		/// the latest; with count 2 it waits for a second request of the same name. The cast throws
		/// if the logged packet is of another type.
		/// </summary>
		T Request<T>(string name, int count = 1)
		{
			WaitFor(() => m_server.GetRequests().Count(r => r.Name == name) >= count, name);
			return (T)m_server.GetRequests().Last(r => r.Name == name).Packet;
		}

		/// <summary>
		/// Returns the panel's transform as soon as the form exists; it does not wait for the form
		/// to be shown.
		/// </summary>
		Transform WaitForPanel(G_ID_UGUI id)
		{
			WaitFor(() => Forms.GetForm(id) != null, id.ToString());
			return Forms.GetForm(id).Panel.transform;
		}

		void Click(Transform panel, string path)
		{
			// The console needs an absolute path, so the panel's own path is prefixed; any reply
			// other than "clicked..." fails the test.
			Assert.StartsWith("clicked", m_console.Execute("click " + PathOf(panel) + "/" + path));
		}

		static string PathOf(Transform t)
		{
			// Builds the path from the object up to the root: a "btn" under "Canvas/Dlg" gives
			// "Canvas/Dlg/btn". Same-named siblings are not told apart.
			string path = t.name;
			for (t = t.parent; t != null; t = t.parent)
			{
				path = t.name + "/" + path;
			}
			return path;
		}

		static string TextAt(Transform panel, string path)
		{
			// Transform.Find returns null for a missing path, so a wrong path surfaces as a
			// NullReferenceException here.
			return panel.Find(path).GetComponent<Text>().text;
		}

		static bool Active(Transform panel, string path)
		{
			// activeSelf only: an object reads as active even when a parent is hidden.
			return panel.Find(path).gameObject.activeSelf;
		}

		static void Give(int itemUnique, int count)
		{
			ITEM item = new ITEM();
			item.m_nItemUnique = itemUnique;
			item.m_nItemNum = count;
			item.m_nPosType = 1;
			// The slot is taken from the unique's last two digits: 78007 goes to slot 7, 40001 to
			// 1 and 70000 to 0, so the uniques used here never share a slot.
			item.m_nItemPos = itemUnique % 100;
			NkUserInventory.GetInstance().SetInfo(item, -1);
		}

		// the Main HUD's dashboard
		static Transform Dashboard()
		{
			// One frame after loading lets the HUD's dashboard items run their first update, which
			// is when they send their mail, raid and supply report requests.
			Form_UGUI hud = Forms.LoadForm(G_ID_UGUI.MAIN_HUD_DLG);
			PlayerLoop.RunFrame();
			return hud.Panel.transform.Find("Dashboard");
		}

		static List<string> SystemMessages()
		{
			GameObject hud = GameObject.Find("SystemMessage");
			// With no "SystemMessage" object an empty list is returned, so a missing message fails
			// a Contains check instead of throwing.
			return hud == null ? new List<string>() : hud.GetComponentsInChildren<Text>().Select(t => t.text).ToList();
		}

		// the shop / MOTD asks for the events (GS_GACHA_EVENT_INFO_REQ): the truck opens with the auction event, its button
		// enters the auction; a bid must beat the current one and be covered by the gold owned
		[Fact]
		public void SatelliteTruck_OpensTheAuction_ABidReachesTheServer_AndItsAckMakesUsTheHighestBidder()
		{
			// 300 of item 70000 is what the truck shows as current gold and the ceiling the bid
			// checks test against.
			Give(70000, 300);
			// Sent directly; the reply is one event of type 1 with a tally of 4 of 10, and the
			// truck panel opens from it.
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_GACHA_EVENT_INFO_REQ, new GS_GACHA_EVENT_INFO_REQ());
			Transform truck = WaitForPanel(G_ID_UGUI.SURVIVORSATELLITETRUCK_DLG);
			Assert.Equal("300", TextAt(truck, "gold_txt_current"));
			Assert.True(Active(truck, "EventBanner/Auction"));
			Assert.False(Active(truck, "EventBanner/NoEvent"));
			Assert.Equal("Auction", TextAt(truck, "EventBanner/btn_event/btn_event_txt"));

			Click(truck, "EventBanner/btn_event");
			Transform auction = WaitForPanel(G_ID_UGUI.GACHAAUCTION_MAIN_DLG);
			// The enter ack's current bid of 120 lies between the thresholds 100 and 200, so the
			// second tier is shown as the pack; the high bidder is person 9, not us, hence
			// "outbid".
			Assert.Equal("Shard Crate", TextAt(auction, "txt_pack"));
			Assert.Equal("Gear Cache", TextAt(auction, "levels/level_5/txt_goal_5"));
			Assert.Equal("Unlocked at 200 gold", TextAt(auction, "levels/level_3/txt_subtext_3"));
			Assert.Equal("120", TextAt(auction, "txt_bid"));
			Assert.Equal("You've been outbid", TextAt(auction, "txt_price"));

			Click(auction, "btn_bid");
			Transform bid = WaitForPanel(G_ID_UGUI.GACHAAUCTION_BID_DLG);
			// The trailing space separates the input's path from the typed value.
			string input = PathOf(bid) + "/Enter_recipient ";
			// 100 does not beat the current 120, so it is refused with a system message.
			m_console.Execute("type " + input + "100");
			Assert.Contains("New bid must be greater than current bid!", SystemMessages());
			// 500 exceeds the 300 gold owned: besides the message, the low-currency shop opens and
			// the cost reads "-".
			m_console.Execute("type " + input + "500");
			Assert.Contains("You cannot bid more than you have!", SystemMessages());
			Assert.True(Forms.IsShow(G_ID_UGUI.SHOP_LOWCURRENCY_DLG));
			Assert.Equal("-", TextAt(bid, "btn_PlaceBid/txt_cost"));
			// 250 is above 120 and within 300, so the place-bid button sends it.
			m_console.Execute("type " + input + "250");
			Click(bid, "btn_PlaceBid");
			GS_GACHA_AUCTION_PLACE_BID_REQ req = Request<GS_GACHA_AUCTION_PLACE_BID_REQ>("GS_GACHA_AUCTION_PLACE_BID_REQ");
			Assert.Equal(250, req.i32Amount);
			// The room index comes from the enter ack's i32AuctionRoomIdx of 3.
			Assert.Equal(3, req.i32AuctionRoomIdx);

			// GS_GACHA_AUCTION_PLACE_BID_ACK: our bid of 250 reaches the third tier
			WaitFor(() => Forms.GetForm(G_ID_UGUI.GACHAAUCTION_BID_DLG) == null, "the bid dialog to close");
			Assert.Equal("250", TextAt(auction, "txt_bid"));
			Assert.Equal("Soldier Crate", TextAt(auction, "txt_pack"));
			Assert.Equal("You're the highest bidder", TextAt(auction, "txt_price"));
			// The bid button is disabled once we hold the highest bid.
			Assert.False(auction.Find("btn_bid").GetComponent<Button>().interactable);

			Click(auction, "Close");
			// Closing the auction sends a leave notification for the same room.
			Assert.Equal(3, Request<GS_GACHA_AUCTION_LEAVE_NFY>("GS_GACHA_AUCTION_LEAVE_NFY").i32AuctionRoomIdx);
		}

		// the dashboard's mail item asks for the mail; a gacha auction mail (159) opens the result panel, which reads the mail: won,
		// its claim takes the player to the mailbox
		[Fact]
		public void AuctionMail_OpensTheResultPanel_AndTheWonClaimOpensTheMailbox()
		{
			// Loading the HUD alone fetches the mailbox; the reply lists mail 44 of type 159,
			// which opens the side panel, and the panel then asks for that mail's details.
			Transform dashboard = Dashboard();

			Transform panel = WaitForPanel(G_ID_UGUI.GACHAAUCTION_SIDEPANEL_DLG);
			Assert.Equal(44, Request<GS_MAILBOX_MAILINFO_REQ>("GS_MAILBOX_MAILINFO_REQ").nMailBoxIdx);
			WaitFor(() => Active(panel, "Won"), "the won panel");
			Assert.False(Active(panel, "Lost"));
			Assert.True(dashboard.Find("mail").gameObject.activeSelf);

			Click(panel, "Won/btn_won_again");
			Assert.Null(Forms.GetForm(G_ID_UGUI.GACHAAUCTION_SIDEPANEL_DLG));
			Assert.True(Forms.IsShow(G_ID_UGUI.MAIL_DLG));
			// The claim clears the static bDoShow flag; it is set back so later tests still get
			// the panel.
			Assert.False(GachaAuction_SidePanel_UGUI.bDoShow);
			GachaAuction_SidePanel_UGUI.bDoShow = true;
		}

		// the HUD dashboard's warehouse-claims item opens the warehouse: the stock and level, collect, the supply exchange,
		// the supply report from GS_WAREHOUSE_SUPPLY_REPORT_ACK and the upgrade (greyed while the soft currency is short)
		[Fact]
		public void Warehouse_FromTheDashboard_Collects_Exchanges_ShowsTheSupplyReport_AndUpgrades()
		{
			NrMyCharInfo me = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			// A next-collect time of 0 leaves the collect open: the "locked" overlay is asserted
			// off.
			me.SetCharSubData(eCHAR_SUBDATA.WAREHOUSE_NEXT_COLLECT_TIME, 0);
			// the server's slots of the warehouse stock: oil 52 and 75
			me.SetCharSubData(56, 100);
			me.SetCharSubData(52, 40);
			me.SetCharSubData(75, 10);
			// Warehouse level 2 shows 20% protected; the upgrade screen shows 30% for level 3.
			me.SetCharSubData(eCHAR_SUBDATA.WAREHOUSE_LEVEL, 2);
			// 200 of item 40001 is the exchange source; 1,000 of 78007 covers the 25 fee but not
			// the 20,000 upgrade.
			Give(40001, 200);
			Give(78007, 1000);
			// the dashboard's own supply reports are answered first: an answer coming while the warehouse is open stands for its report
			int answers = 0;
			UnityEngine.Events.UnityAction<SUPPLY_REPORT_RESOURCE_INFO[]> counted = report => answers++;
			// Counts every supply report ack; the wait below holds until each dashboard request
			// has been answered, and the listener is removed so later acks are not counted.
			NrReceiveGame.s_warehouseSupplyReportAckEvent.AddListener(counted);
			Transform dashboard = Dashboard();
			WaitFor(() => answers > 0 && answers == m_server.GetRequests().Count(r => r.Name == "GS_WAREHOUSE_SUPPLY_REPORT_REQ"), "the dashboard's supply reports");
			NrReceiveGame.s_warehouseSupplyReportAckEvent.RemoveListener(counted);
			Click(dashboard, "claims");

			Transform panel = WaitForPanel(G_ID_UGUI.WAREHOUSE_DLG);
			Assert.Equal("50", TextAt(panel, "warehouse/ammo/amount_txt"));
			Assert.Equal("2", TextAt(panel, "warehouse/level_txt"));
			Assert.Equal("20%", TextAt(panel, "warehouse/protected_txt"));
			Assert.False(Active(panel, "warehouse/locked"));
			Click(panel, "warehouse/btn_collect");
			Request<GS_WAREHOUSE_COLLECT_REQ>("GS_WAREHOUSE_COLLECT_REQ");

			Click(panel, "tabs/tab_exchange");
			Assert.True(Active(panel, "exchange"));
			Assert.False(Active(panel, "warehouse"));
			// The exchange button stays hidden until an amount is chosen on the slider.
			Assert.False(Active(panel, "exchange/btn_exchange"));
			panel.Find("exchange/slider").GetComponent<Slider>().value = 100;
			// the table's 10% exchange tax
			Assert.Equal("90", TextAt(panel, "exchange/dest/amount_txt"));
			// its fee: 25 soft currency per 100 supplies
			Assert.Equal("25", TextAt(panel, "exchange/btn_exchange/btn_txt"));
			Click(panel, "exchange/btn_exchange");
			GS_WAREHOUSE_SUPPLY_EXCHANGE_REQ exchange = Request<GS_WAREHOUSE_SUPPLY_EXCHANGE_REQ>("GS_WAREHOUSE_SUPPLY_EXCHANGE_REQ");
			// Source 40001, destination 40002 and the full slider amount of 100, before the tax.
			Assert.Equal(new[] { 40001, 40002, 100 }, new[] { exchange.i32ItemUniqueSrc, exchange.i32ItemUniqueDest, exchange.i32ExchangeAmount });

			Click(panel, "tabs/tab_report");
			WaitFor(() => panel.Find("report/depots").childCount == 3, "the supply report");
			// Asked by the report tab with bShouldDeleteLostOrDepleted set, unlike the dashboard's
			// own request.
			Assert.True(Request<GS_WAREHOUSE_SUPPLY_REPORT_REQ>("GS_WAREHOUSE_SUPPLY_REPORT_REQ").bShouldDeleteLostOrDepleted);
			Transform depots = panel.Find("report/depots");
			Assert.Equal("1,500", TextAt(depots.GetChild(1), "supply_txt"));
			Assert.False(Active(depots.GetChild(1), "depot_lost"));
			Assert.True(Active(depots.GetChild(2), "depot_lost"));

			// the upgrade to level 3 costs 20,000: greyed with 1,000, the mini shop offers soft currency
			Click(panel, "tabs/tab_warehouse");
			Click(panel, "warehouse/btn_upgrade");
			Transform upgrade = WaitForPanel(G_ID_UGUI.WAREHOUSE_UPGRADE_DLG);
			Assert.Equal("2", TextAt(upgrade, "current/level_txt"));
			Assert.Equal("20,000", TextAt(upgrade, "btn_upgrade_disabled/cost_txt"));
			Assert.Equal("30%", TextAt(upgrade, "next/protection_txt"));
			// The greyed button opens the low-currency shop instead of sending a request.
			Click(upgrade, "btn_upgrade_disabled");
			Assert.True(Forms.IsShow(G_ID_UGUI.SHOP_LOWCURRENCY_DLG));
			// After 25,000 more currency, one frame lets the upgrade screen swap to the enabled
			// button.
			Give(78007, 25000);
			PlayerLoop.RunFrame();
			Click(upgrade, "btn_upgrade");
			Request<GS_WAREHOUSE_UPGRADE_REQ>("GS_WAREHOUSE_UPGRADE_REQ");
			// refused: the player is told
			WaitFor(() => SystemMessages().Contains("The warehouse could not be upgraded."), "the refused upgrade");
		}

		// the vault shows what is stored against its capacity; its upgrade needs every cost owned, GS_BASE_ENTITY_UPGRADE_ACK
		// raises the level and opens the vault again
		[Fact]
		public void Vault_ShowsTheStockAgainstTheCapacity_AndItsUpgradeReachesTheServer_ThenReopensAtTheNextLevel()
		{
			// The local instance is the one the later wait watches for its level changing to 2.
			BASE_ENTITY_INFO vault = new BASE_ENTITY_INFO();
			vault.nEntityCode = 2;
			vault.nLevel = 1;
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetBaseEntityList().AddEntityInfo(vault);
			// 12,000 cash is over the level-1 capacity of 10,000, so the cash row's "full" mark
			// shows; the 100 of ammo leaves its row without one.
			Give(78007, 12000);
			foreach (int unique in new[] { 40001, 40002, 40003, 40004 })
			{
				Give(unique, 100);
			}
			Give(40005, 10);

			Transform panel = Forms.LoadForm(G_ID_UGUI.PLAYER_VAULT_DLG).Panel.transform;
			Assert.Equal("12,000", TextAt(panel, "resources/cash/amount_txt"));
			Assert.True(Active(panel, "resources/cash/full"));
			Assert.False(Active(panel, "resources/ammo/full"));
			Assert.Equal("10,000", TextAt(panel, "details/max_txt"));
			Assert.Equal("1", TextAt(panel, "level_txt"));

			Click(panel, "btn_upgrade");
			Transform upgrade = WaitForPanel(G_ID_UGUI.PLAYER_VAULT_UPGRADE_DLG);
			// Level 2 raises the capacity to 25,000 and needs 5,000 cash, which is owned, so the
			// enabled button shows.
			Assert.Equal("25,000", TextAt(upgrade, "next/cash_txt"));
			Assert.Equal("5,000", TextAt(upgrade, "costs/cash/required_txt"));
			Assert.False(Active(upgrade, "btn_upgrade_disabled"));
			Click(upgrade, "btn_upgrade");
			// The entity type is the vault's code 2; the ack echoes it, and its arrival raises the
			// vault to level 2 and reopens the vault screen.
			Assert.Equal(2, Request<GS_BASE_ENTITY_UPGRADE_REQ>("GS_BASE_ENTITY_UPGRADE_REQ").nEntityType);
			WaitFor(() => vault.nLevel == 2 && Forms.GetForm(G_ID_UGUI.PLAYER_VAULT_DLG) != null, "the vault at level 2");
			Assert.Equal("2", TextAt(Forms.GetForm(G_ID_UGUI.PLAYER_VAULT_DLG).Panel.transform, "level_txt"));
		}

		// HUD: DAILY opens the achievements with their tab labels and the claim button's text
		[Fact]
		public void Achievements_FromTheHudsDaily_ShowTheTabLabelsAndTheClaimText()
		{
			// Dashboard() returns the child "Dashboard", so its parent is the HUD panel holding
			// the bottom bar.
			Click(Dashboard().parent, "BottomBar/btn_daily");
			Transform panel = WaitForPanel(G_ID_UGUI.ACHIEVEMENT_DLG);
			Assert.Equal("CAMPAIGN", TextAt(panel, "tabs/tab_campaign/label"));
			Assert.Equal("DAILY", TextAt(panel, "tabs/tab_daily/label"));
			Assert.Equal("CLAIM", TextAt(panel, "btn_claim/btn_txt"));
		}

		// the dashboard shows the achievement reward; its tap asks for the history, which opens the list on the claimable
		// campaign achievement; choosing it asks for its loot, the claim reaches the server; the daily tab lists today's
		[Fact]
		public void Achievements_FromTheDashboard_ListTheClaimable_ShowItsLoot_Claim_AndTheDailyTab()
		{
			AchievementManager achievements = NrTSingleton<AchievementManager>.Instance;
			// Starts from an empty completed list so only achievement 102 (completed, not
			// collected) is claimable.
			achievements.ClearCompletedList();
			ACHIEVEMENT_STATUS done = new ACHIEVEMENT_STATUS();
			done.i64AchievementID = 102;
			done.ui8IsCompleted = 1;
			achievements.AddCompletedAchievement(done);
			// Daily achievement 101 with a window that began a minute ago and ends in an hour, so
			// the daily tab shows a refresh time.
			achievements.SetDailyAchievementInfo(new List<long> { 101 }, PublicMethod.GetCurTime() - 60, PublicMethod.GetCurTime() + 3600);
			Transform dashboard = Dashboard();
			Assert.True(dashboard.Find("achievement").gameObject.activeSelf);

			Click(dashboard, "achievement");
			// The history ack marks 100 collected and 102 completed but uncollected, so the
			// campaign list has one row.
			Assert.Equal(0, Request<GS_ACHIEVEMENT_HISTORY_GET_REQ>("GS_ACHIEVEMENT_HISTORY_GET_REQ").InitReq);
			Transform panel = WaitForPanel(G_ID_UGUI.ACHIEVEMENT_DLG);
			Transform rows = panel.Find("list/content");
			Assert.Equal(1, rows.childCount);
			Assert.Equal("Veteran", TextAt(rows.GetChild(0), "achievement_header"));
			Assert.True(Active(panel, "tabs/tab_campaign/notif"));
			Assert.False(Active(panel, "refresh/time_txt"));

			// The row's own name is used as the path under the list's content.
			Click(rows, rows.GetChild(0).name);
			Assert.Equal(102, Request<GS_ACHIEVEMENT_LOOT_DATA_REQ>("GS_ACHIEVEMENT_LOOT_DATA_REQ").i64AchievementID);
			WaitFor(() => Active(panel, "btn_claim"), "the claim button");
			Assert.True(Active(panel, "spoils/spoil_1"));
			Assert.Equal("500", TextAt(panel, "spoils/spoil_1/text/amount_txt"));
			Click(panel, "btn_claim");
			Assert.Equal(102, Request<GS_ACHIEVEMENT_CLAIM_REWARD_REQ>("GS_ACHIEVEMENT_CLAIM_REWARD_REQ").i64AchievementID);
			// The claim ack echoes ID 102, which marks it collected.
			WaitFor(() => achievements.IsCollected(102), "the claim ack");
			// collected: a second claim is not sent
			achievements.CollectAchievement(102);
			System.Threading.Thread.Sleep(50);
			Assert.Single(m_server.GetRequests(), r => r.Name == "GS_ACHIEVEMENT_CLAIM_REWARD_REQ");

			// The daily tab replaces the rows with today's achievement 101 and shows its refresh
			// time.
			Click(panel, "tabs/tab_daily");
			Assert.Equal("Daily Raider", TextAt(rows.GetChild(0), "achievement_header"));
			Assert.True(Active(panel, "refresh/time_txt"));
		}

		// the report item watching a depot already shown (depot 8), with no other depot ready, asks again at its
		// interval (2 s), not on every answer: 150 frames (5 s) bring a few requests
		[Fact]
		public void Dashboard_ReportItemWithNoNewDepotReady_AsksAtItsInterval()
		{
			System.Reflection.BindingFlags statics = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
			// Private statics of the report item are set by reflection: the watched depot is 8 in
			// its blink state, and s_canEnable is set to false.
			System.Reflection.FieldInfo watched = typeof(DashItemResourceReport).GetField("s_lastResourceReportIndex", statics);
			System.Reflection.FieldInfo watchedState = typeof(DashItemResourceReport).GetField("s_lastResourceReportState", statics);
			watched.SetValue(null, 8);
			watchedState.SetValue(null, (int)eSupply_Report_Stat.SUPPLY_STAT_BLINK);
			typeof(DashItemResourceReport).GetField("s_canEnable", statics).SetValue(null, false);
			Dashboard();
			// Frames are pumped by hand for a fixed count rather than until a condition, since the
			// test measures how many requests the item sends.
			for (int frame = 0; frame < 150; frame++)
			{
				NetReceiver.Update();
				PlayerLoop.RunFrame();
				System.Threading.Thread.Sleep(2);
			}
			Assert.InRange(m_server.GetRequests().Count(r => r.Name == "GS_WAREHOUSE_SUPPLY_REPORT_REQ"), 2, 5);
			// The watched depot is reset so later tests start with none.
			watched.SetValue(null, -1);
			watchedState.SetValue(null, -1);
		}

		// the dashboard asks for raids on the base and for the supply report: a new raid and a depot ready to claim (listed
		// after the depot watched, which is not ready) show their items and the badge, as does the free crate once its cooldown is over; the node-attacked item stays off. The raid item asks
		// for the battle logs, the report item opens the warehouse on its supply report and goes off; another depot getting ready,
		// listed after the one already shown, brings it back
		[Fact]
		public void Dashboard_RaidReportAndFreeCrate_AppearFromTheServersAnswers_AndTakeThePlayerToTheAction()
		{
			// Position 4, the first depot in the supply report reply, starts as the one already
			// shown.
			PlayerPrefs.SetInt("s_lastResourceReportIndexPrefString", 4);
			BlackMarketManager market = NrTSingleton<BlackMarketManager>.Instance;
			market.Reset();
			// One pool in the market and a last gacha energy time 10 s in the past, so the free
			// crate item can show.
			market.AddPoolInfo(new GACHA_POOL_INFO());
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.SetCharSubData(eCHAR_SUBDATA.DATA_LAST_GACHA_ENERGY, PublicMethod.GetCurTime() - 10);
			Transform dashboard = Dashboard();

			Assert.Equal(77, Request<GS_INFIBATTLE_NOTIFS_GET_REQ>("GS_INFIBATTLE_NOTIFS_GET_REQ").i64PersonID);
			// The dashboard's own report request does not ask for lost or depleted depots to be
			// deleted.
			Assert.False(Request<GS_WAREHOUSE_SUPPLY_REPORT_REQ>("GS_WAREHOUSE_SUPPLY_REPORT_REQ").bShouldDeleteLostOrDepleted);
			WaitFor(() => dashboard.Find("raid").gameObject.activeSelf, "the raid item");
			WaitFor(() => dashboard.Find("report").gameObject.activeSelf, "the report item");
			WaitFor(() => dashboard.Find("mail").gameObject.activeSelf, "the mail item");
			Assert.True(dashboard.Find("gacha").gameObject.activeSelf);
			Assert.False(dashboard.Find("node").gameObject.activeSelf);
			Assert.True(dashboard.Find("badge/dot").gameObject.activeSelf);

			Click(dashboard, "raid");
			Assert.Equal(77, Request<GS_BATTLE_LOGS_REQ>("GS_BATTLE_LOGS_REQ").i64PlayerID);
			Click(dashboard, "report");
			Transform warehouse = WaitForPanel(G_ID_UGUI.WAREHOUSE_DLG);
			Assert.True(Active(warehouse, "report"));
			// Opening the warehouse from the report item sends a second report request, this time
			// with deletion asked for.
			WaitFor(() => Request<GS_WAREHOUSE_SUPPLY_REPORT_REQ>("GS_WAREHOUSE_SUPPLY_REPORT_REQ", 2).bShouldDeleteLostOrDepleted, "the report's request");
			WaitFor(() => !dashboard.Find("report").gameObject.activeSelf, "the report item to go off");
			// Pushes the DEPOT_9_READY section unprompted: a report listing depots 8 and 9, where
			// 9 is listed after the one already shown.
			m_server.SendToAll("DEPOT_9_READY");
			WaitFor(() => dashboard.Find("report").gameObject.activeSelf, "the report item for depot 9");
		}
	}
}
