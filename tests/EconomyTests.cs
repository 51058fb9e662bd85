/*
 * Exercises the economy code against the live engine: each test gets a fresh form manager and
 * frame loop, the game tables and texts loaded, an empty inventory and a logged-in character
 * before it runs. Tests that talk to the server first call ConnectServer, then poll the
 * GameServerStandIn's recorded requests with WaitForRequests. Engine managers are NrTSingleton
 * instances that outlive a single test, so FillCatalogue clears the shop state before refilling it
 * and Dispose tears down the network and forms. The xUnit "Engine" collection keeps these tests
 * from running in parallel with others in that collection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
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
	// The economy: shop catalogue and purchases (ItemMallItemManager against the server stand-in, store billing unpaid),
	// black market pools, achievements, the currency-added popup and the HUD dashboard.
	[Collection("Engine")]
	public partial class EconomyTests : IDisposable
	{
		/// <summary>
		/// Stays null unless the test calls ConnectServer, which is why Dispose checks it before
		/// stopping the server.
		/// </summary>
		GameServerStandIn m_server;

		public EconomyTests()
		{
			string views = Path.Combine(AppContext.BaseDirectory, "Views");
			// The folder list outlives each test instance, so the check keeps every new
			// construction from adding the same path again.
			if (!ResourceFiles.Folders.Contains(views))
			{
				ResourceFiles.Folders.Add(views);
			}
			// Forms left by an earlier test are deleted before the frame loop is reset and the
			// start scene rebuilt.
			NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			// After this hook, each PlayerLoop.RunFrame also runs the form manager's Update, which
			// is how the tests let opened forms refresh.
			PlayerLoop.AddFrameHook(NrTSingleton<FormsManager_UGUI>.Instance.Update);
			// Registered by name, so code that sends these messages can create forms and portrait
			// file names through the handler.
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			MsgHandler.Register("PortraitFileName", new Func<int, int, string>(UIImageBundleManager.PortraitFileName));
			// A failed table load fails the test at construction, before any test body runs.
			Assert.True(NrTSingleton<NrBaseTableManager>.Instance.LoadTables());
			NrTSingleton<NrTextMgr>.Instance.LoadTexts();
			NkUserInventory.GetInstance().Clear();
			// Runs last, after the tables and texts it may read are loaded and the inventory is
			// cleared.
			LogIn();
		}

		// the player's character, as GS_LOAD_CHAR_NFY and the character packets set it at login
		static void LogIn()
		{
			NkCharManager chars = NrTSingleton<NkCharManager>.Instance;
			// Passing false to Init resets the manager before the character is set.
			chars.Init(false);
			PROTOCOL.GAME.GS_LOAD_CHAR_NFY load = new PROTOCOL.GAME.GS_LOAD_CHAR_NFY();
			load.PersonID = 77;
			chars.SetMyChar(load);
			// Later steps compare times only as offsets from PublicMethod.GetCurTime(), such as
			// +3600 or -1, so this fixed value does not matter to their assertions.
			PublicMethod.SERVERTIME = 1700000000;
			PublicMethod.CLIENTTIME = Time.realtimeSinceStartup;
			NEW_MAKECHAR_INFO make = new NEW_MAKECHAR_INFO();
			// Uses the same PersonID, 77, as the load packet above, so this character is the
			// player's own.
			make.PersonID = 77;
			make.CharUnique = 5;
			make.szCharName = "Rex".ToCharArray();
			chars.SetChar(make, false, false);
			BASE_ENTITY_INFO vault = new BASE_ENTITY_INFO();
			vault.nEntityCode = 2;
			vault.nLevel = 1;
			chars.m_kMyCharInfo.GetBaseEntityList().AddEntityInfo(vault);
		}

		public void Dispose()
		{
			// Clears the static receipt so a value set in one test cannot carry into the next.
			BillingManager.s_nextReceipt = null;
			// The client side is detached and closed before the server stops.
			NetReceiver.SetReceiveFunction(null);
			BaseNet_Game.GetInstance().Quit();
			if (m_server != null)
			{
				m_server.Stop();
			}
			NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
			PlayerLoop.Reset();
		}

		void ConnectServer()
		{
			// The server's log output goes to TextWriter.Null and is discarded.
			m_server = new GameServerStandIn("", null, TextWriter.Null);
			m_server.Start(0, 0, 0);
			// The port comes from the server after Start instead of being fixed here.
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_server.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
		}

		/// <summary>
		/// Polls every 5 ms until at least `count` requests named `name` have arrived, and fails
		/// the test after 5 seconds. It returns every matching request, which can be more than
		/// `count`.
		/// </summary>
		List<ReceivedRequest> WaitForRequests(string name, int count)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (m_server.GetRequests().Count(r => r.Name == name) < count)
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "timed out waiting for " + name);
				System.Threading.Thread.Sleep(5);
			}
			return m_server.GetRequests().Where(r => r.Name == name).ToList();
		}

		/// <summary>
		/// Sets the stack to `count` instead of adding to it: the wallet test gives 1500 and then
		/// 1600 of item 40001 and expects the display to read 1,600. The slot is the unique modulo
		/// 100, so 70000 goes to slot 0 and 40001 to slot 1.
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

		static List<string> SystemMessages()
		{
			GameObject hud = GameObject.Find("SystemMessage");
			// Without a SystemMessage object this returns an empty list, so a Contains assertion
			// then fails instead of throwing.
			return hud == null ? new List<string>() : hud.GetComponentsInChildren<Text>().Select(t => t.text).ToList();
		}

		// what GS_ITEMMALL_INFO_ACK and GS_ITEMMALL_AMOUNT_ACK hand the manager, for one item giving `amount` of each of `gives`
		static ITEM_MALL_ITEM AddMallItem(int idx, int group, eITEMMALL_MONEY_TYPE money, int price, int lootTable, string storeItem, int amount, params int[] gives)
		{
			// Each unique in `gives` gets the same `amount`, and any earlier content list for
			// `lootTable` is replaced. For example, item 4 gives 2 each of 16204 and 16205.
			ItemMallItemManager mall = NrTSingleton<ItemMallItemManager>.Instance;
			ITEMMALL_DATA data = new ITEMMALL_DATA();
			data.i32Idx = idx;
			data.i32Group = group;
			data.i32MoneyType = (int)money;
			data.i32Price = price;
			data.i32LootTableUnique = lootTable;
			data.i32ItemAmount = amount;
			data.i8IsActive = 1;
			TKString.StringChar(storeItem, ref data.szStoreItem);
			mall.AddItemMallData(data);
			mall.m_ItemMallAmounts[lootTable] = new List<LOOT_TABLE_AMOUNT_INFO>();
			foreach (int unique in gives)
			{
				LOOT_TABLE_AMOUNT_INFO info = new LOOT_TABLE_AMOUNT_INFO();
				info.i64ItemId = unique;
				info.i32Amount = amount;
				info.i8ItemType = (sbyte)eLOOT_TABLE_ITEM_TYPE.ITEM;
				mall.m_ItemMallAmounts[lootTable].Add(info);
			}
			// Returns the item the manager built from the data, so callers can adjust fields such
			// as m_strTextKey on it.
			return mall.GetItem(idx);
		}

		static ItemMallItemManager FillCatalogue()
		{
			ItemMallItemManager mall = NrTSingleton<ItemMallItemManager>.Instance;
			// The manager is a singleton, so items, buy counts and enabled duration items from an
			// earlier test are cleared before refilling.
			mall.ClearItemMallData();
			mall.ClearItemMallBuyCount();
			mall.m_enabledDurationItems.Clear();
			// Group 9 holds the two real-money packs (1 and 2, both giving 70000) and item 3,
			// priced 50 in HEARTS. Group 6 holds the two-item bundle, item 4.
			AddMallItem(1, 9, eITEMMALL_MONEY_TYPE.IAP, 499, 9001, "hc_500", 500, 70000).m_strTextKey = "20101";
			AddMallItem(2, 9, eITEMMALL_MONEY_TYPE.IAP, 1999, 9002, "hc_2500", 2500, 70000);
			AddMallItem(3, 9, eITEMMALL_MONEY_TYPE.HEARTS, 50, 9003, "", 1000, 78007).m_strTextKey = "20102";
			AddMallItem(4, 6, eITEMMALL_MONEY_TYPE.GOLD, 300, 9004, "", 2, 16204, 16205);
			return mall;
		}

		[Fact]
		public void ShopCatalogue_FromTheItemMallPackets_FillsTheTabs_TheMiniShopOffers_AndCountsPurchases()
		{
			ItemMallItemManager mall = FillCatalogue();
			// Records one purchase of item 3 before its limit and pricing table are set.
			mall.AddItemMallBuyCountInfo(3, 1);
			mall.GetItem(3).m_nPurchaseLimit = 2;
			mall.GetItem(3).m_nPriceTableID = 1;

			// Items come back in index order within their group.
			Assert.Equal(new[] { 1, 2, 3 }, mall.GetGroup(9).Select(i => i.m_Idx));
			Assert.Equal(4, mall.GetGroup(6).Single().m_Idx);
			// Item 4 lists two loot entries and counts as a bundle; item 1 lists one and does not.
			Assert.True(mall.IsBundleItem(mall.GetItem(4)));
			Assert.False(mall.IsBundleItem(mall.GetItem(1)));
			// the HC mini shop for a shortfall of 800: the smallest pack covering it first
			Assert.Equal(new long[] { 9002, 0, 0, 0 }, mall.GetMinAmountItems(70000, 800, 2));
			// With a shortfall of 100 both packs (500 and 2500) cover it, smallest first. With 800
			// only the 2500 pack does. The results are loot table uniques, padded with zeros to
			// four entries.
			Assert.Equal(new long[] { 9001, 9002, 0, 0 }, mall.GetMinAmountItems(70000, 100, 2));
			// the second purchase costs the pricing table's second price; the limit of 2 ends it
			Assert.Equal(20, mall.GetPrice(mall.GetItem(3)));
			Assert.True(mall.IsBuyCountLimit(mall.GetItem(3)));
			mall.AddItemMallBuyCountInfo(3, 2);
			Assert.False(mall.IsBuyCountLimit(mall.GetItem(3)));
		}

		// the HUD asks for the value packs and the missing contents; the shop asks for the next pawn cycle once it ran out
		[Fact]
		public void CatalogueRequests_ValuePacks_MissingContents_AndTheNextPawnCycle_ReachTheServer()
		{
			ConnectServer();
			ItemMallItemManager mall = FillCatalogue();
			// Removing 9004's contents leaves it the only loot table without amounts, so
			// UpdateItemQuantities asks for that one alone.
			mall.m_ItemMallAmounts.Remove(9004);
			mall.Send_GS_ITEMMALL_INFO_REQ(eITEMMALL_TYPE.eITEMMALL_TYPE_VALUE_PACK);
			mall.UpdateItemQuantities();
			// The value-pack type goes out as 1 in i8ItemMallType.
			Assert.Equal(1, ((GS_ITEMMALL_INFO_REQ)WaitForRequests("GS_ITEMMALL_INFO_REQ", 1)[0].Packet).i8ItemMallType);
			Assert.Equal(9004, ((GS_ITEMMALL_AMOUNT_REQ)WaitForRequests("GS_ITEMMALL_AMOUNT_REQ", 1)[0].Packet).i64LootTableUnique);

			// GS_ITEMMALL_PAWN_RESET_ACK set the cycle's end an hour ahead: nothing to ask yet
			mall.m_pawnTimer = PublicMethod.GetCurTime() + 3600;
			mall.UpdatePawnTimer();
			// One second past the end of the cycle, the next update sends the reset request.
			mall.m_pawnTimer = PublicMethod.GetCurTime() - 1;
			mall.UpdatePawnTimer();
			WaitForRequests("GS_ITEMMALL_PAWN_RESET_REQ", 1);
			// The pause gives any extra request time to arrive before the checks that exactly one
			// reset and one amount request were sent.
			System.Threading.Thread.Sleep(50);
			Assert.Single(m_server.GetRequests(), r => r.Name == "GS_ITEMMALL_PAWN_RESET_REQ");
			Assert.Single(m_server.GetRequests(), r => r.Name == "GS_ITEMMALL_AMOUNT_REQ");
		}

		[Fact]
		public void CurrencyAdded_OpensThePopup_WithTheAddedCurrenciesOnly()
		{
			CurrencyAddedDlgManager added = NrTSingleton<CurrencyAddedDlgManager>.Instance;
			// Of the two numbers, the first is the one the sc and ammo rows are checked to show.
			added.CurrencyAdded(78007, 100, 250, CurrencyAddedDlgManager.CurrencyAddType.STANDARD);
			added.CurrencyAdded(40001, 5, 9, CurrencyAddedDlgManager.CurrencyAddType.STANDARD);
			added.CurrencyAdded(12345, 5, 9, CurrencyAddedDlgManager.CurrencyAddType.STANDARD);
			added.OpenGUI();
			// The popup is opened and filled only once a frame runs.
			PlayerLoop.RunFrame();

			Form_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CURRENCY_ADDED_DLG);
			// The popup is placed under the SYSTEMMESSAGE object, not among ordinary forms.
			Assert.Equal("SYSTEMMESSAGE", form.Panel.transform.parent.name);
			string screen = PlayerConsole.Show();
			Assert.Contains("\"You received\"", screen);
			Assert.Equal("100", form.Panel.transform.Find("sc/amount_txt").GetComponent<Text>().text);
			Assert.Equal("5", form.Panel.transform.Find("ammo/amount_txt").GetComponent<Text>().text);
			// Currencies that were not added keep their rows hidden.
			Assert.False(form.Panel.transform.Find("hc").gameObject.activeSelf);
			Assert.False(form.Panel.transform.Find("pve").gameObject.activeSelf);
		}

		// the Main HUD's dashboard: the warehouse-claims item shows once 100 supplies wait and the cooldown is over, sorted
		// by priority among the HUD's items
		[Fact]
		public void Dashboard_WarehouseClaims_ShowsWhenEnoughWaits_ItemsSortedByPriority()
		{
			NrMyCharInfo me = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			// A next-collect time of 0 means the cooldown is already over.
			me.SetCharSubData(eCHAR_SUBDATA.WAREHOUSE_NEXT_COLLECT_TIME, 0);
			me.PlayerLevel = 5;
			// Sub-data 52 to 56 hold 10 each: 50 in total, below the 100 the claims item needs, so
			// it starts hidden.
			for (int i = 52; i <= 56; i++)
			{
				me.SetCharSubData(i, 10);
			}
			Form_UGUI hud = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MAIN_HUD_DLG);
			PlayerLoop.RunFrame();
			Transform dashboard = hud.Panel.transform.Find("Dashboard");

			GameObject claims = dashboard.Find("claims").gameObject;
			Assert.False(claims.activeSelf);
			Assert.False(dashboard.Find("node").gameObject.activeSelf);

			// 100 supplies wait in the warehouse
			me.SetCharSubData(56, 60);
			// 10 × 4 + 60 = 100. The dashboard is re-evaluated explicitly instead of waiting for a
			// frame.
			NrTSingleton<DashboardSystem>.Instance.UpdateManagers();
			Assert.True(claims.activeSelf);
			Assert.True(NrTSingleton<DashboardSystem>.Instance.IsItemEnabled(typeof(DashItemWarehouseClaims)));
			// Only the first three items' order is checked.
			Assert.Equal(new[] { "raid", "node", "claims" }, dashboard.GetComponent<DashboardManager>().Items.Take(3).Select(i => i.name));

			// collected: the cooldown runs until later
			me.SetCharSubData(eCHAR_SUBDATA.WAREHOUSE_NEXT_COLLECT_TIME, PublicMethod.GetCurTime() + 3600);
			NrTSingleton<DashboardSystem>.Instance.UpdateManagers();
			Assert.False(claims.activeSelf);
		}

		/// <summary>
		/// Builds the path from the root down, joined by "/", which is the form the console's click
		/// command is given.
		/// </summary>
		static string PathOf(Transform t)
		{
			string path = t.name;
			for (t = t.parent; t != null; t = t.parent)
			{
				path = t.name + "/" + path;
			}
			return path;
		}

		// the shop's item tap (Shop_Main_Dlg_UGUI.OnClickItemPurchase) opens the confirmation with the item
		static Shop_Confirm_Purchase_UGUI OpenConfirm(ITEM_MALL_ITEM item)
		{
			Shop_Confirm_Purchase_UGUI dlg = (Shop_Confirm_Purchase_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_DLG);
			// Null and false are passed for the remaining arguments, and the purchase source is
			// the shop.
			dlg.SetItem(item, null, false, eShopPurchaseSource.eShopPurchaseSource_SHOP);
			// The dialog's texts and buttons are filled in only once a frame runs.
			PlayerLoop.RunFrame();
			return dlg;
		}

		[Fact]
		public void ConfirmPurchase_ShowsTheItem_AndBuyRequiresTheCurrency_ThenThePreCheckAndTradeReachTheServer()
		{
			ConnectServer();
			ItemMallItemManager mall = FillCatalogue();
			PlayerConsole console = new PlayerConsole(1, false);
			// Item 3 costs 50, and 40 of item 70000, the currency this purchase is checked against
			// below, is not enough.
			Give(70000, 40);

			Shop_Confirm_Purchase_UGUI dlg = OpenConfirm(mall.GetItem(3));
			Transform panel = dlg.Panel.transform;
			Assert.Equal("Vault of Gold", panel.Find("content/name_txt").GetComponent<Text>().text);
			Assert.Equal("50", panel.Find("buttons/btn_hc/btn_txt").GetComponent<Text>().text);
			// The sc and cash buttons are hidden for this item, leaving only the hc button.
			Assert.False(panel.Find("buttons/btn_sc").gameObject.activeSelf);
			Assert.False(panel.Find("buttons/btn_cash").gameObject.activeSelf);
			Assert.Contains("\"1,000 Supply Cash\"", PlayerConsole.Show());

			// 40 of 50: the check says so, nothing is asked of the server
			Assert.StartsWith("clicked", console.Execute("click " + PathOf(panel) + "/buttons/btn_hc"));
			Assert.Contains("You do not have enough currency.", SystemMessages());
			// After the failed check the dialog stays open.
			Assert.True(NrTSingleton<FormsManager_UGUI>.Instance.IsShow(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_DLG));

			// Give replaces the 40 with 60, which covers the price of 50.
			Give(70000, 60);
			Assert.StartsWith("clicked", console.Execute("click " + PathOf(panel) + "/buttons/btn_hc"));
			Assert.Equal(3, ((GS_ITEMMALL_CHECK_CAN_TRADE_REQ)WaitForRequests("GS_ITEMMALL_CHECK_CAN_TRADE_REQ", 1)[0].Packet).MallIndex);
			// After sending the pre-check, the dialog closes.
			Assert.Null(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_DLG));
			// Popping removes the pending request while revealing which currency and how much the
			// check asked for.
			PurchaseRequest request = NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
			Assert.Equal(70000, request.m_currencyItemUnique);
			Assert.Equal(50, request.m_currencyRequiredForPurchase);

			// GS_ITEMMALL_CHECK_CAN_TRADE_ACK with result 0; a second ACK has no pending item: nothing more is bought
			mall.TradeItem();
			Assert.Equal(3, ((GS_ITEMMALL_TRADE_REQ)WaitForRequests("GS_ITEMMALL_TRADE_REQ", 1)[0].Packet).MallIndex);
			mall.TradeItem();
			System.Threading.Thread.Sleep(50);
			Assert.Single(m_server.GetRequests(), r => r.Name == "GS_ITEMMALL_TRADE_REQ");
		}

		[Fact]
		public void ConfirmPurchase_OfARealMoneyItem_ShowsTheStorePrice_AndTheUnpaidStoreGrantsNothing()
		{
			ConnectServer();
			ItemMallItemManager mall = FillCatalogue();
			PlayerConsole console = new PlayerConsole(1, false);

			Shop_Confirm_Purchase_UGUI dlg = OpenConfirm(mall.GetItem(1));
			Transform panel = dlg.Panel.transform;
			Assert.True(panel.Find("buttons/btn_cash").gameObject.activeSelf);
			// Item 1's catalogue price of 499 shows as text containing "4.99".
			Assert.Contains("4.99", panel.Find("buttons/btn_cash/btn_txt").GetComponent<Text>().text);

			Assert.StartsWith("clicked", console.Execute("click " + PathOf(panel) + "/buttons/btn_cash"));
			WaitForRequests("GS_ITEMMALL_CHECK_CAN_TRADE_REQ", 1);
			Assert.True(NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo().m_usesCash);
			// Nothing in this test sets BillingManager.s_nextReceipt. With it unset, TradeItem
			// sends no trade request, posts the failure message, leaves item 70000 at zero and
			// leaves billing off.
			mall.TradeItem();
			System.Threading.Thread.Sleep(50);
			Assert.DoesNotContain(m_server.GetRequests(), r => r.Name == "GS_ITEMMALL_TRADE_REQ");
			Assert.Contains("The purchase could not be completed.", SystemMessages());
			Assert.Equal(0, NkUserInventory.GetInstance().GetItemCnt(70000));
			Assert.False(NrTSingleton<NrMainSystem>.Instance.m_bIsBilling);
		}

		// the wallet shows the resources owned; its warehouse tooltip shows what waits there (mined + stolen) and collects it
		[Fact]
		public void Wallet_ShowsTheResources_AndItsWarehouseTooltipCollects_OnceTheCooldownIsOver()
		{
			ConnectServer();
			PlayerConsole console = new PlayerConsole(1, false);
			NrMyCharInfo me = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			// Mined 30 plus stolen 20 is the 50 the tooltip's ammo row shows.
			me.SetCharSubData(eCHAR_SUBDATA.RESOURCE_MINED_AMMO, 30);
			me.SetCharSubData(eCHAR_SUBDATA.RESOURCE_STOLEN_AMMO, 20);
			me.SetCharSubData(53, 7);	// the armor's warehouse slot, as GS_CHARACTER_SUBDATA_ACK numbers it
			// The cooldown ends an hour from now, so collecting is locked at first.
			me.SetCharSubData(eCHAR_SUBDATA.WAREHOUSE_NEXT_COLLECT_TIME, PublicMethod.GetCurTime() + 3600);
			Give(40001, 1500);
			Form_UGUI wallet = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PLAYER_WALLET_DLG);
			PlayerLoop.RunFrame();

			Transform panel = wallet.Panel.transform;
			Assert.Equal("1,500", panel.Find("owned/ammo/amount_txt").GetComponent<Text>().text);
			// while it shows, the wallet follows what is owned
			Give(40001, 1600);
			PlayerLoop.RunFrame();
			Assert.Equal("1,600", panel.Find("owned/ammo/amount_txt").GetComponent<Text>().text);
			Assert.Equal("50", panel.Find("warehouse_tooltip/ammo/amount_txt").GetComponent<Text>().text);
			Assert.Equal("7", panel.Find("warehouse_tooltip/armor/amount_txt").GetComponent<Text>().text);
			// collected within the hour: locked until the cooldown ends
			Assert.True(panel.Find("warehouse_tooltip/locked").gameObject.activeSelf);
			Assert.False(panel.Find("warehouse_tooltip/btn_collect").gameObject.activeSelf);

			me.SetCharSubData(eCHAR_SUBDATA.WAREHOUSE_NEXT_COLLECT_TIME, 0);
			((PlayerWalletDlg_UGUI)wallet).RefreshResourcesInWarehouse();
			// The first click opens the tooltip, whose collect button then sends the request.
			Assert.StartsWith("clicked", console.Execute("click " + PathOf(panel) + "/btn_warehouse"));
			Assert.StartsWith("clicked", console.Execute("click " + PathOf(panel) + "/warehouse_tooltip/btn_collect"));
			WaitForRequests("GS_WAREHOUSE_COLLECT_REQ", 1);
		}

		// GS_ITEMMALL_TRADE_ACK of the starter pack (mall 5001) opens its screen, which takes the first gold change of
		// GS_ITEM_SET_ACK; a later change shows the "+N received" pop-up
		[Fact]
		public void StarterPack_TakesTheFirstGoldChange_ThenPlusNReceivedShowsTheNextOne()
		{
			PlayerConsole console = new PlayerConsole(1, false);
			// The inventory starts with 600 of item 70000, the base for the later "+100".
			Give(70000, 600);
			Shop_Purchase_Starter_UGUI starter = (Shop_Purchase_Starter_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_PURCHASE_STARTER_DLG);
			// Only the first amount is taken: a second call returns false and the text keeps +500.
			Assert.True(starter.SetHCAmount(500));
			Assert.Equal("+500", starter.Panel.transform.Find("gold/txt_rsrc").GetComponent<Text>().text);
			Assert.False(starter.SetHCAmount(100));

			ITEM changed = new ITEM();
			changed.m_nItemUnique = 70000;
			// The new count of 700 against the 600 owned is what shows as "+100".
			changed.m_nItemNum = 700;
			changed.m_nPosType = 1;
			changed.m_nItemPos = 0;
			Shop_Purchase_UGUI received = (Shop_Purchase_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadGroupForm(G_ID_UGUI.SHOP_PURCHASE_DLG);
			received.SetItem(changed);
			PlayerLoop.RunFrame();
			Assert.Contains("\"+100\"", PlayerConsole.Show());
			Assert.Contains("\"Thank you for your purchase!\"", PlayerConsole.Show());

			// Closing the pop-up removes its text from the screen.
			Assert.StartsWith("clicked", console.Execute("click " + PathOf(received.Panel.transform) + "/Close"));
			Assert.DoesNotContain("\"+100\"", PlayerConsole.Show());
		}

		// GS_ACHIEVEMENT_COMPLETED_ACK: one toast per completed achievement, the next once the shown one ends
		[Fact]
		public void AchievementCompleted_ShowsOneToastAtATime_WithTheAchievementsName()
		{
			AchievementNotificationManager notifications = NrTSingleton<AchievementNotificationManager>.Instance;
			// Two achievements are queued, and only the first (101) is shown at first.
			notifications.DisplayAchievementNotification(101);
			notifications.DisplayAchievementNotification(102);
			PlayerLoop.RunFrame();

			Form_UGUI toast = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.ACHIEVEMENT_NOTIFICATION_DLG);
			Text name = toast.Panel.transform.Find("achievement_name_txt").GetComponent<Text>();
			Assert.Equal("Daily Raider", name.text);
			// The toast is playing the achievement_complete state of its animator.
			Assert.Equal(Animator.StringToHash("achievement_complete"), toast.Panel.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).shortNameHash);

			// the toast's animation ends (its event)
			toast.Panel.GetComponent<AchievementNotificationPopUpDlg_Controls>().EndNotification();
			toast = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.ACHIEVEMENT_NOTIFICATION_DLG);
			Assert.Equal("Veteran", toast.Panel.transform.Find("achievement_name_txt").GetComponent<Text>().text);
			// After the second toast ends, nothing is left in the queue and the form is gone.
			toast.Panel.GetComponent<AchievementNotificationPopUpDlg_Controls>().EndNotification();
			Assert.Null(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.ACHIEVEMENT_NOTIFICATION_DLG));
		}

		static GS_BATTLE_REWARD_ITEM Reward(int unique, int amount)
		{
			GS_BATTLE_REWARD_ITEM reward = new GS_BATTLE_REWARD_ITEM();
			// Type 0 is passed for every reward built here.
			reward.i16Type = 0;
			reward.i32UniqueID = unique;
			reward.i32Amount = amount;
			return reward;
		}

		// at login the daily reward is asked for once its time has come; GS_GET_DAILY_REWARDS_ACK opens the screen
		[Fact]
		public void DailyLogin_AsksForTheRewards_ShowsTodayAndTheNextSixDays_AndClaimShowsItReceived()
		{
			ConnectServer();
			PlayerConsole console = new PlayerConsole(1, false);
			NrMyCharInfo me = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			// The next reward time is one second in the past, so it is due.
			me.SetCharSubData(eCHAR_SUBDATA.DAILY_LOGIN_REWARD_NEXT_TIME, PublicMethod.GetCurTime() - 1);
			me.SetCharSubData(eCHAR_SUBDATA.DAILY_LOGIN_REWARD_DAY, 2);
			// once a run: a login before this test has asked already
			typeof(Daily_Login_Reward_Dlg_UGUI).GetField("s_validated", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			// The first call asks the server and returns true. The second is refused because the
			// static flag is now set.
			Assert.True(Daily_Login_Reward_Dlg_UGUI.ValidateDailyLogin());
			Assert.False(Daily_Login_Reward_Dlg_UGUI.ValidateDailyLogin());
			// sent under GS_DAILY_LOGIN_REWARDS_REQ: today and the next six days
			Assert.Equal(7, ((GS_GET_DAILY_REWARDS_REQ)WaitForRequests("GS_GET_DAILY_REWARDS_REQ", 1)[0].Packet).i32DayCount);

			// Seven rewards of item 70000 in amounts 100, 200 and so on up to 700, one for each
			// day.
			List<GS_BATTLE_REWARD_ITEM> rewards = Enumerable.Range(0, 7).Select(d => Reward(70000, 100 * (d + 1))).ToList();
			Daily_Login_Reward_Dlg_UGUI.LoadDailyLogin(rewards, 2);
			PlayerLoop.RunFrame();

			Transform panel = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.DAILY_LOGIN_REWARD_DLG).Panel.transform;
			// "Today" shows the first reward, x100.
			Assert.Equal("Gold", panel.Find("today/name_txt").GetComponent<Text>().text);
			Assert.Equal("x100", panel.Find("today/quantity_txt").GetComponent<Text>().text);
			// Children 1 to 6 of "days" read Day 4 to Day 9.
			Assert.Equal(new[] { "Day 4", "Day 5", "Day 6", "Day 7", "Day 8", "Day 9" },
				Enumerable.Range(1, 6).Select(i => panel.Find("days").GetChild(i)).Select(t => t.Find("day_txt").GetComponent<Text>().text));
			// Child 6 holds the seventh reward, 700.
			Assert.Equal("x700", panel.Find("days").GetChild(6).Find("quantity_txt").GetComponent<Text>().text);

			Assert.StartsWith("clicked", console.Execute("click " + PathOf(panel) + "/btn_claim"));
			// Claiming hides the claim button and shows the received marker.
			Assert.False(panel.Find("btn_claim").gameObject.activeSelf);
			Assert.True(panel.Find("received").gameObject.activeSelf);
			Assert.Contains("\"Claimed! Come back tomorrow.\"", PlayerConsole.Show());
		}

		// GS_PLAYER_LEVEL_UP_NFY keeps the level-up until a reward screen lets it show; its close resumes that screen
		[Fact]
		public void LevelUp_IsKeptUntilValidated_ThenShowsTheNewLevelAndEnergyCaps_AndClosingResumes()
		{
			PlayerConsole console = new PlayerConsole(1, false);
			LevelUpStorageManager levelUps = NrTSingleton<LevelUpStorageManager>.Instance;
			List<bool> resumed = new List<bool>();
			levelUps.PushLevelUp(3, 4, new List<GS_BATTLE_REWARD_ITEM>());
			// Two level-ups are kept, 3 to 4 and 4 to 5, and only the second carries a reward (500
			// soft currency).
			levelUps.PushLevelUp(4, 5, new List<GS_BATTLE_REWARD_ITEM> { new GS_BATTLE_REWARD_ITEM { i32UniqueID = CurrencyHUD_UGUI.ITEM_UNIQUE_SOFT_CURRENCY, i32Amount = 500 } });
			Assert.True(levelUps.PlayerLeveledUp());

			levelUps.ValidateLevelUp(b => resumed.Add(b));
			PlayerLoop.RunFrame();
			// Validation consumed both kept level-ups, and the screen shows the final level, 5.
			Assert.False(levelUps.PlayerLeveledUp());
			Transform panel = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PLAYER_LEVELUP_DLG).Panel.transform;
			Assert.Equal("5", panel.Find("level_txt").GetComponent<Text>().text);
			Assert.Equal("+4", panel.Find("energy/pve/energy_txt").GetComponent<Text>().text);
			Assert.Equal("+1", panel.Find("energy/pvp/energy_txt").GetComponent<Text>().text);
			// The callback got false once, when the level-up screen opened.
			Assert.Equal(new[] { false }, resumed);
			// the level's rewards show in the currency-added popup
			CurrencyAddedDlg_UGUI added = (CurrencyAddedDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CURRENCY_ADDED_DLG);
			Assert.Equal(CurrencyAddedDlgManager.CurrencyAddType.LEVEL_UP, added.AddType);
			// The sc row shows, carrying the 500 soft-currency reward.
			Assert.True(added.Panel.transform.Find("sc").gameObject.activeSelf);
			// the continue takes clicks once the reward's clip has played
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			// Frames run for up to 3 seconds until the button is enabled. If it never is, the loop
			// simply ends and the click is still attempted.
			while (!panel.Find("btn_continue").GetComponent<Button>().enabled && watch.ElapsedMilliseconds < 3000)
			{
				PlayerLoop.RunFrame();
				System.Threading.Thread.Sleep(5);
			}

			Assert.StartsWith("clicked", console.Execute("click " + PathOf(panel) + "/btn_continue"));
			// Continuing calls the callback a second time, with true, to resume the reward screen.
			Assert.Equal(new[] { false, true }, resumed);
		}
	}
}
