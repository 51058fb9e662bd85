using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GAME;
using Player;
using PROTOCOL;
using PROTOCOL.GAME;
using ServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	// The shop and black market screens, opened from the Main HUD's buttons, against the server stand-in's replies.
	public partial class EconomyTests
	{
		// GS_GACHA_INFO_ACK at login: the pools in the order of eGACHA_TYPE (common goods for SC with a daily free pull,
		// contraband, specific set and VIP for HC, spoils of war for battle points); a crate bought: one
		// GS_GACHA_REWARD_NFY per crate, then GS_GACHA_DATA_ACK; the drops of a pool
		const string GACHA_REPLIES =
			"on CONNECT_GAME\n" +
			"GS_GACHA_INFO_ACK i8GachaInfoCount=5 i8GachaDataCount=5\n" +
			"+ GACHA_POOL_INFO i32Price=100 i32CurrencyItemUnique=78007 i32FreePullCooldownHours=24\n" +
			"+ GACHA_POOL_INFO i32Price=50 i32CurrencyItemUnique=70000 i32GuaranteeAt5XNumCrates=1\n" +
			"+ GACHA_POOL_INFO i32Price=80 i32CurrencyItemUnique=70000 i32TimingIntervalHours=24\n" +
			"+ GACHA_POOL_INFO i32Price=90 i32CurrencyItemUnique=70000 i32TimingIntervalHours=24\n" +
			"+ GACHA_POOL_INFO i32Price=120 i32CurrencyItemUnique=3141592\n" +
			"+ GACHA_POOL_EXTENDED_DATA i32PoolID=10\n" +
			"+ GACHA_POOL_EXTENDED_DATA i32PoolID=11 i32TextKeyFeaturing=33111 szPanelImageBundle=panel_contraband\n" +
			"+ GACHA_POOL_EXTENDED_DATA i32PoolID=12\n" +
			"+ GACHA_POOL_EXTENDED_DATA i32PoolID=13\n" +
			"+ GACHA_POOL_EXTENDED_DATA i32PoolID=14 i32VIPCharKind1=101\n" +
			"on GS_GACHA_DATA_REQ\n" +
			"GS_GACHA_REWARD_NFY i16NumRewardItems=2 i8RewardRarity=1\n" +
			"+ GACHA_REWARD_ITEM i32ItemUnique=78007 i32Amount=500\n" +
			"+ GACHA_REWARD_ITEM i32ItemUnique=40001 i32Amount=40\n" +
			"GS_GACHA_DATA_ACK i32Result=0\n" +
			"on GS_GACHA_POSSIBLE_DROPS_REQ\n" +
			"GS_GACHA_POSSIBLE_DROPS_ACK i32Result=0 i16NumRewardItems=2 i16NumRewardSoldiers=2\n" +
			"+ GACHA_REWARD_ITEM i32ItemUnique=70000\n+ GACHA_REWARD_ITEM i32ItemUnique=8001\n" +
			"+ GACHA_REWARD_SOLDIER i32CharKind=101 i32NumShards=5\n+ GACHA_REWARD_SOLDIER i32CharKind=101 i8IsFullSoldier=1\n";

		PlayerConsole m_console;

		void ConnectServer(string replies)
		{
			m_server = new GameServerStandIn(replies, null, TextWriter.Null);
			m_server.Start(0, 0, 0);
			// The receive handlers are registered and pumped before connecting, since the "on
			// CONNECT_GAME" replies arrive as soon as the login completes.
			NrReceiveGame.RegisterReceivePacketFunction();
			NetReceiver.SetReceiveFunction(NrReceiveGame.Receive_GamePacket);
			// Without this hook no reply is ever handled, because the tests run frames only
			// through PlayerLoop.
			PlayerLoop.AddFrameHook(() => NetReceiver.Update());
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_server.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
			m_console = new PlayerConsole(1, false);
		}

		void RunUntil(System.Func<bool> done)
		{
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			// The condition is checked before each frame, so a condition already met runs no frame
			// at all. Each wait fails after 5 seconds and dumps the screen. The sleep gives the
			// server's socket time between frames.
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "timed out; screen:\n" + PlayerConsole.Show());
				PlayerLoop.RunFrame();
				System.Threading.Thread.Sleep(5);
			}
		}

		// the request, once it reached the server (frames run meanwhile: the replies are handled as they come)
		T Request<T>(string name)
		{
			RunUntil(() => m_server.GetRequests().Any(r => r.Name == name));
			// This is the first request of that name. A test that sends the same request twice has
			// to search for the later one itself.
			return (T)m_server.GetRequests().First(r => r.Name == name).Packet;
		}

		void Click(string path)
		{
			// Any reply other than "clicked" fails the test at the click, not at a later wait.
			Assert.StartsWith("clicked", m_console.Execute("click " + path));
		}

		string HudButton(string button)
		{
			Form_UGUI hud = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MAIN_HUD_DLG);
			// The frame builds the HUD's panel before its path is read. The button's own path is
			// checked only when it is clicked.
			PlayerLoop.RunFrame();
			return PathOf(hud.Panel.transform) + "/" + button;
		}

		// the territory stage's scene: its touch camera and the gacha scene it loads beside the map
		BlackMarketDlg_UGUI OpenBlackMarket(string replies = GACHA_REPLIES)
		{
			ConnectServer(replies);
			// The gacha pools come from GS_GACHA_INFO_ACK at login, so the dialog is opened only
			// once the manager has them.
			RunUntil(() => NrTSingleton<BlackMarketManager>.Instance.IsReady());
			GameObject.Find("Main Camera").AddComponent<PerspTouchCamera>();
			System.Collections.IEnumerator gachaScene = new Stage_Territory()._LoadGachaScene();
			// Each check advances the coroutine by one step, with a frame in between. The wait
			// ends when the coroutine has no more steps.
			RunUntil(() => !gachaScene.MoveNext());
			Click(HudButton("BottomBar/btn_gacha"));
			PlayerLoop.RunFrame();
			return (BlackMarketDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BLACK_MARKET_DLG);
		}

		[Fact]
		public void BlackMarket_FromTheHUD_OpensAFreeCrate_AndShowsTheRewardsOfGachaRewardNfy()
		{
			// The player starts with 150 supply cash. The first pull is free, so the 500 in the
			// reward makes 650, not 550.
			Give(78007, 150);
			BlackMarketDlg_UGUI market = OpenBlackMarket();
			string dlg = PathOf(market.Panel.transform);
			string screen = PlayerConsole.Show();
			Assert.Contains(dlg + "/header_txt \"Black Market\"", screen);
			// This shows "Free!" because the common goods pool has a daily free pull
			// (i32FreePullCooldownHours=24).
			Assert.Contains(dlg + "/options/common_goods/price_txt \"Free!\"", screen);
			Assert.Contains(dlg + "/options/contraband/featuring/txt \"Featuring\"", screen);
			// the panel art the server names: the contraband pool's only
			Assert.NotNull(NrTSingleton<BlackMarketManager>.Instance.GetGachaPoolTexture(eGACHA_TYPE.eGACHA_TYPE_CONTRABAND));
			// VIP has no szPanelImageBundle in GS_GACHA_INFO_ACK, so it has no texture.
			Assert.Null(NrTSingleton<BlackMarketManager>.Instance.GetGachaPoolTexture(eGACHA_TYPE.eGACHA_TYPE_VIP));

			Click(dlg + "/options/common_goods");
			Click(dlg + "/shop/buttons/sc/crate_1/btn_buy");
			GS_GACHA_DATA_REQ request = Request<GS_GACHA_DATA_REQ>("GS_GACHA_DATA_REQ");
			// The request is for pool ID 10 (the first GACHA_POOL_EXTENDED_DATA), one crate, and
			// gacha type 0, the first in eGACHA_TYPE's order.
			Assert.Equal(new[] { 10, 1, 0 }, new[] { request.i32PoolID, request.i8NumCrates, request.i8GachaType });
			RunUntil(() => PlayerConsole.Show().Contains(dlg + "/tap_to_open"));

			// the rare crate dropped: a tap on it opens it, its animation ends in "idle"
			GameObject crate = GameObject.Find("gacha_scene").transform.Find("gacha_crate_slot/mp_crate_rare(Clone)").gameObject;
			Assert.True(crate.activeSelf);
			// The tap lands at the screen's centre (integer division).
			m_console.Execute("tap " + Screen.width / 2 + " " + Screen.height / 2);
			// This is checked without running a frame: the tap alone has to switch the animator to
			// "open".
			Assert.True(crate.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("open"));
			RunUntil(() => PlayerConsole.Show().Contains(dlg + "/items_received/spoils"));
			screen = PlayerConsole.Show();
			Assert.Contains(dlg + "/items_received/spoils/item_1/text/amount_txt \"500\"", screen);
			Assert.Contains(dlg + "/items_received/spoils/item_2/text/amount_txt \"40\"", screen);
			Assert.Contains(dlg + "/currencies/sc/txt \"650\"", screen);

			// each reward's animation ends with its event, which lets the player go on
			foreach (SpoilItem_Controls item in market.Panel.GetComponentsInChildren<SpoilItem_Controls>())
			{
				// The animations are not played, so each reward's private event is called
				// directly. A renamed method makes GetMethod return null and Invoke throw.
				typeof(SpoilItem_Controls).GetMethod("TriggerShardNotification", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item, null);
			}
			Click(dlg + "/items_received/btn_continue");
			// "Continue" hides the rewards and returns to the pool that was bought from.
			Assert.False(market.Panel.transform.Find("items_received").gameObject.activeSelf);
			Assert.True(market.Panel.transform.Find("panels/common_goods").gameObject.activeSelf);
		}

		// a crate with a whole survivor: the new recruit shows its name, class and rank stars in the class's colour
		[Fact]
		public void BlackMarket_CrateWithAWholeSurvivor_ShowsTheNewRecruit()
		{
			Give(78007, 150);
			// the survivor's file on the device, as its download leaves it: the crate opens without the download page
			string file = Path.Combine(Dalvovio.ExternalStorageMap.StorageRoot, "data/characters/" + NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(101).GetBundlePath() + ".assetbundle");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, "bundle");
			// The search text must match the reply exactly. Otherwise Replace changes nothing and
			// the crate drops the two items instead of the survivor.
			string dlg = PathOf(OpenBlackMarket(GACHA_REPLIES.Replace("GS_GACHA_REWARD_NFY i16NumRewardItems=2 i8RewardRarity=1\n",
				"GS_GACHA_REWARD_NFY i16NumRewardSoldiers=1 i8RewardRarity=1\n+ GACHA_REWARD_SOLDIER i32CharKind=101 i8IsFullSoldier=1\n")).Panel.transform);
			Click(dlg + "/options/common_goods");
			Click(dlg + "/shop/buttons/sc/crate_1/btn_buy");
			RunUntil(() => PlayerConsole.Show().Contains(dlg + "/tap_to_open"));
			m_console.Execute("tap " + Screen.width / 2 + " " + Screen.height / 2);
			RunUntil(() => NrTSingleton<FormsManager_UGUI>.Instance.IsShow(G_ID_UGUI.CHARACTER_OBTAINED_DLG));
			Transform recruit = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHARACTER_OBTAINED_DLG).Panel.transform;
			Assert.Equal("Max", recruit.Find("txtCharacterName").GetComponent<Text>().text);
			// The class text and the rank stars share the class's colour.
			Assert.Equal(recruit.Find("txtCharacterClass").GetComponent<Text>().color, recruit.Find("goRank/star_1").GetComponent<Image>().color);
		}

		// short of gold for 10 crates of 80: the greyed buy button opens the mini shop with the packs covering the price
		// (the 2,500 gold pack only), whose offer opens the purchase confirmation; the panel's "see drops" asks for the
		// pool's drops (gold, a gear, one card for a survivor's shards and the full survivor), which fill the drops dialog
		[Fact]
		public void BlackMarket_ShortOfGold_OffersThePacksCoveringThePrice_AndSeeDropsShowsThePoolsDrops()
		{
			FillCatalogue();
			string dlg = PathOf(OpenBlackMarket().Panel.transform);
			Click(dlg + "/options/specific_set");
			// The specific set costs 80 a crate, so 10 crates cost 800. This test gives none of
			// item 70000, so the button is the disabled one.
			Assert.Contains(dlg + "/shop/buttons/hc/crate_10/btn_buy_disabled/price_txt \"800\"", PlayerConsole.Show());
			Click(dlg + "/shop/buttons/hc/crate_10/btn_buy_disabled");
			Transform options = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG).Panel.transform.Find("content/options");
			Assert.Equal("x2,500", options.Find("item_1/amount_txt").GetComponent<Text>().text);
			// Only the packs covering the price are listed. A third slot stays hidden.
			Assert.False(options.Find("item_3").gameObject.activeSelf);
			Click(PathOf(options) + "/item_1");
			PlayerLoop.RunFrame();
			Transform confirm = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_DLG).Panel.transform;
			Assert.Contains("19.99", confirm.Find("buttons/btn_cash/btn_txt").GetComponent<Text>().text);
			// The confirmation is closed first, as it sits over the mini shop.
			NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_DLG);
			NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG);

			Click(dlg + "/panels/specific_set/btn_drops");
			// Pool ID 12 is the specific set's, the third GACHA_POOL_EXTENDED_DATA.
			Assert.Equal(12, Request<GS_GACHA_POSSIBLE_DROPS_REQ>("GS_GACHA_POSSIBLE_DROPS_REQ").i32PoolID);
			Transform drops = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BLACK_MARKET_DROPS_DLG).Panel.transform;
			RunUntil(() => drops.Find("drops/hc").gameObject.activeSelf);
			Assert.True(drops.Find("drops/gear").gameObject.activeSelf);
			// Both soldier drops are of CharKind 101, one as shards and one as the full survivor;
			// the second child is the full one.
			Assert.Equal(2, drops.Find("characters").childCount);
			Assert.Equal("Max", drops.Find("characters").GetChild(1).Find("character_txt").GetComponent<Text>().text);
			// Asking for the drops never buys a crate.
			Assert.DoesNotContain(m_server.GetRequests(), r => r.Name == "GS_GACHA_DATA_REQ");
		}

		// the HUD's energy button: the mini shop of the example's energy packs (their contents come with the example's
		// catalogue); each pack opens its confirmation, and a bought one reaches the server
		[Fact]
		public void MiniShop_FromTheHudsEnergyButton_EachPackOpensItsConfirm_AndBuys()
		{
			string energy = ConnectToTheExample("TopBar/energy_pve/btn_energy");
			foreach (string pack in new[] { "item_1", "item_2", "item_3" })
			{
				Click(energy);
				Click(PathOf(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG).Panel.transform) + "/content/options/" + pack);
				Assert.True(NrTSingleton<FormsManager_UGUI>.Instance.IsShow(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_DLG));
			}
			Click(PathOf(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_DLG).Panel.transform) + "/buttons/btn_hc");
			// The wait ends once the server's trade ack has been counted for mall index 5.
			RunUntil(() => NrTSingleton<ItemMallItemManager>.Instance.GetBuyCount(5) == 1);
		}

		// the example's catalogue, the player with 100 gold, and the path of a HUD button once the contents came
		string ConnectToTheExample(string button)
		{
			// The managers are singletons that outlive a test. They are cleared so the catalogue
			// comes only from the example's replies.
			NrTSingleton<ItemMallItemManager>.Instance.ClearItemMallData();
			NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts.Clear();
			NrTSingleton<ItemMallItemManager>.Instance.m_enabledDurationItems.Clear();
			Give(70000, 100);
			// The path climbs four directories from the test's output directory to the
			// repository's stubs.
			ConnectServer(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "stubs", "Server", "example", "replies.txt")));
			string path = HudButton(button);
			// The amount for 9005 arriving marks that the example's contents were received.
			RunUntil(() => NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts.ContainsKey(9005));
			return path;
		}

		// the HUD's supply cash button: a pack bought in its mini shop shows in "You obtained" with its amount
		[Fact]
		public void MiniShop_APurchase_ShowsWhatWasBoughtWithItsAmountInYouObtained()
		{
			Click(ConnectToTheExample("TopBar/btn_sc"));
			Transform shop = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG).Panel.transform;
			Click(PathOf(shop) + "/content/options/item_1");
			Click(PathOf(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_DLG).Panel.transform) + "/buttons/btn_hc");
			RunUntil(() => shop.Find("received").gameObject.activeSelf);
			Assert.True(shop.Find("received/spoils/item_template_1/img").gameObject.activeSelf);
			Assert.Contains(PathOf(shop) + "/received/spoils/item_template_1/text/amount_txt \"1000\"", PlayerConsole.Show());
			Assert.False(shop.Find("received/spoils/item_template_2").gameObject.activeSelf);
		}

		// the HUD's STARTER PACK button is the value pack's: hidden while none is on sale; GS_ITEM_DURATION_NFY puts one on
		// sale, and the button shows its name and opens its bundle; bought, the received panel shows its 1,000 supply cash
		[Fact]
		public void ValuePack_ShowsOnTheHudOnlyWhileOnSale_AndOpensItsBundle()
		{
			FillCatalogue();
			Give(70000, 100);
			// The "on VALUE_PACK" block is sent only on SendToAll, with an end time two hours
			// ahead. TRADE_REPLIES answers the purchase.
			ConnectServer("on VALUE_PACK\nGS_ITEM_DURATION_NFY i64ItemIdx=3 i64EndTime=" + (PublicMethod.GetCurTime() + 7200) + "\n" + TRADE_REPLIES);
			string pack = HudButton("BottomBar/btn_starterpack");
			// No pack is on sale yet, so the button is not on screen at all.
			Assert.DoesNotContain(pack, PlayerConsole.Show());
			m_server.SendToAll("VALUE_PACK");
			RunUntil(() => PlayerConsole.Show().Contains(pack + "/name/txt \"Vault of Gold\""));
			Click(pack);
			Assert.True(NrTSingleton<FormsManager_UGUI>.Instance.IsShow(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_BUNDLE_DLG));

			Transform bundle = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_BUNDLE_DLG).Panel.transform;
			Click(PathOf(bundle) + "/buttons/btn_hc");
			RunUntil(() => bundle.Find("received").gameObject.activeSelf);
			// the pack's one entry: the supply cash's icon and its amount
			Image icon = bundle.Find("received/spoils/item_template_1/img").GetComponent<Image>();
			Assert.True(icon.gameObject.activeInHierarchy);
			Assert.Equal("SoC_loot_sc", icon.sprite.name);
			Assert.Contains(PathOf(bundle) + "/received/spoils/item_template_1/text/amount_txt \"1000\"", PlayerConsole.Show());
			Assert.False(bundle.Find("received/spoils/item_template_2").gameObject.activeSelf);
		}

		// no empty chat ticker when the HUD opens: the ticker shows when a message comes
		[Fact]
		public void ChatTicker_IsNotShownWhenTheHudOpens()
		{
			string ticker = HudButton("Chat/window");
			PlayerLoop.RunFrame();
			Assert.DoesNotContain(ticker, PlayerConsole.Show());
		}

		// the shop asks for the pawn shop's cycle when it opens; a refresh asks for the next cycle, which comes with its ACK
		const string PAWN_REPLIES =
			"on GS_ITEMMALL_PAWN_RESET_REQ\n" +
			"GS_ITEMMALL_PAWN_RESET_ACK i16CurrGroup=1 i64ResetTimer=1700003600\n" +
			"on GS_ITEMMALL_NEXT_PAWN_CYCLE_REQ\n" +
			"GS_ITEMMALL_PAWN_RESET_ACK i16CurrGroup=2 i64ResetTimer=1700007200\n" +
			"GS_ITEMMALL_NEXT_PAWN_CYCLE_ACK i32Result=0\n" +
			"on VAULT\n" +
			"GS_CHARACTER_SUBDATA_ACK nDataCount=1\n+ CHARACTER_SUBDATA nSubDataType=63 nSubDataValue=1\n";

		[Fact]
		public void Shop_FromTheHUD_ShowsTheTabs_AndThePawnShopRefreshBringsTheNextCycle()
		{
			ItemMallItemManager mall = FillCatalogue();
			AddMallItem(5, 101, eITEMMALL_MONEY_TYPE.ITEMMALL_MONEY_PAWNCOIN, 30, 9005, "", 1, 40001).m_strTextKey = "20103";
			AddMallItem(6, 101, eITEMMALL_MONEY_TYPE.ITEMMALL_MONEY_PAWNCOIN, 40, 9006, "", 1, 40002).m_strTextKey = "20104";
			// this cycle's group of the pawn shop, and the soldier whose shards each sells
			mall.GetItem(5).m_nEventParameter = 1;
			mall.GetItem(6).m_nEventParameter = 2;
			mall.GetItem(5).m_strImg = "101";
			mall.GetItem(6).m_strImg = "102";
			// A zero timer makes the shop ask for GS_ITEMMALL_PAWN_RESET_REQ when it opens.
			mall.m_pawnTimer = 0;
			// 60 gold covers the first refresh at 50 but never the 100 that vault level 1 asks,
			// hence the disabled button at the end.
			Give(70000, 60);
			ConnectServer(PAWN_REPLIES);
			Click(HudButton("BottomBar/btn_shop"));
			string shop = PathOf(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_MAIN_DLG).Panel.transform);
			string item = shop + "/ScrollView/Content_Panel/item(Clone)#";
			string screen = PlayerConsole.Show();
			// Single fails if the price line is missing or appears twice.
			Assert.EndsWith("4.99\"", screen.Split('\n').Single(l => l.Contains(item + "1/price/price_txt")));
			Assert.Contains(item + "3/name_txt \"Vault of Gold\"", screen);
			Assert.Contains(item + "3/currency/price_txt \"50\"", screen);
			Assert.Contains(shop + "/Header/Right/hc/txt \"60\"", screen);
			Request<GS_ITEMMALL_PAWN_RESET_REQ>("GS_ITEMMALL_PAWN_RESET_REQ");
			RunUntil(() => mall.m_pawnGroup == 1);

			// the pawn shop's tab: this cycle's stock, and the refresh for 50 gold
			Click(shop + "/Tabs/btn_daily(Clone)");
			PlayerLoop.RunFrame();
			screen = PlayerConsole.Show();
			// Group 1 holds item 5 (text key 20103). "Battle Pack" is item 6's text key, 20104,
			// which is sold only in group 2.
			Assert.Contains("/name_txt \"Supply Crate\"", screen);
			Assert.DoesNotContain("\"Battle Pack\"", screen);
			Assert.Contains(shop + "/pawn_shop/btn_refresh/btn_txt \"50\"", screen);

			Click(shop + "/pawn_shop/btn_refresh");
			// The reply sends the new cycle's GS_ITEMMALL_PAWN_RESET_ACK before
			// GS_ITEMMALL_NEXT_PAWN_CYCLE_ACK.
			Request<GS_ITEMMALL_NEXT_PAWN_CYCLE_REQ>("GS_ITEMMALL_NEXT_PAWN_CYCLE_REQ");
			RunUntil(() => PlayerConsole.Show().Contains("\"Battle Pack\""));
			Assert.DoesNotContain("\"Supply Crate\"", PlayerConsole.Show());
			// the vault's level (sub data 63) is the refresh price's index
			m_server.SendToAll("VAULT");
			RunUntil(() => PlayerConsole.Show().Contains(shop + "/pawn_shop/btn_refresh_disabled/btn_txt \"100\""));
		}

		// the purchase: the server allows it, then grants it
		const string TRADE_REPLIES =
			"on GS_ITEMMALL_CHECK_CAN_TRADE_REQ\n" +
			"GS_ITEMMALL_CHECK_CAN_TRADE_ACK m_nResult=0\n" +
			"on GS_ITEMMALL_TRADE_REQ\n" +
			"GS_ITEMMALL_TRADE_ACK m_nResult=0 m_MallIndex=$MallIndex i32BuyCount=1\n";

		string OpenShop(string replies)
		{
			// The timer is set an hour ahead, where the pawn shop test sets 0 and expects
			// GS_ITEMMALL_PAWN_RESET_REQ. TRADE_REPLIES has no answer to that request.
			NrTSingleton<ItemMallItemManager>.Instance.m_pawnTimer = PublicMethod.GetCurTime() + 3600;
			ConnectServer(replies);
			Click(HudButton("BottomBar/btn_shop"));
			return PathOf(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_MAIN_DLG).Panel.transform);
		}

		// a bundle of the specials tab, on sale until its end time (GS_ITEM_DURATION_NFY): its confirmation lists the
		// contents; bought for gold, GS_ITEMMALL_TRADE_ACK opens its received panel, whose tap closes it
		[Fact]
		public void BundleConfirm_ListsTheContents_AndItsTradeAckOpensTheReceivedPanel()
		{
			ItemMallItemManager mall = FillCatalogue();
			AddMallItem(7, 10, eITEMMALL_MONEY_TYPE.HEARTS, 30, 9007, "", 2, 40001, 40002).m_strTextKey = "20104";
			ITEMMALL_DURATION_INFO sale = new ITEMMALL_DURATION_INFO();
			// The sale matches the item by its loot table (9007, as given to AddMallItem). Without
			// it the bundle is not on sale in the specials tab.
			sale.i32LootTableUnique = 9007;
			sale.i64EndTime = PublicMethod.GetCurTime() + 7200;
			mall.m_enabledDurationItems.Add(sale);
			Give(70000, 100);
			string shop = OpenShop(TRADE_REPLIES);
			Click(shop + "/Tabs/btn_specials");
			Click(shop + "/ScrollView/Content_Panel/bundle(Clone)");

			Transform bundle = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_BUNDLE_DLG).Panel.transform;
			Assert.Equal("Battle Pack", bundle.Find("content/msk/name_txt").GetComponent<Text>().text);
			Assert.Equal("30", bundle.Find("buttons/btn_hc/btn_txt").GetComponent<Text>().text);
			Assert.Equal(2, bundle.Find("content/ScrollView/Content_Panel").childCount - 1);

			Click(PathOf(bundle) + "/buttons/btn_hc");
			// The trade request carries mall index 7, the one whose buy count is checked below.
			Assert.Equal(7, Request<GS_ITEMMALL_TRADE_REQ>("GS_ITEMMALL_TRADE_REQ").MallIndex);
			RunUntil(() => bundle.Find("received").gameObject.activeSelf);
			Assert.Equal(1, mall.GetBuyCount(7));
			// the received loot: the bundle's two resources, 2 of each
			string screen = PlayerConsole.Show();
			Assert.Contains(PathOf(bundle) + "/received/spoils/item_template_1/text/amount_txt \"2\"", screen);
			Assert.Contains(PathOf(bundle) + "/received/spoils/item_template_2/text/amount_txt \"2\"", screen);
			Click(PathOf(bundle) + "/received");
			// A tap on the received panel closes the whole bundle dialog, not just the panel.
			Assert.Null(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_BUNDLE_DLG));
		}

		// GS_ITEMMALL_TRADE_ACK of a shop item: the loot received shows in the shop, or, for real money paid in the
		// store, the purchase-complete screen, whose close refreshes the shop
		[Fact]
		public void ShopTradeAck_ShowsTheReceivedLoot_OrForRealMoneyThePurchaseComplete()
		{
			ItemMallItemManager mall = FillCatalogue();
			Give(70000, 100);
			string shop = OpenShop(TRADE_REPLIES);
			Click(shop + "/ScrollView/Content_Panel/item(Clone)#3");
			Click(PathOf(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_DLG).Panel.transform) + "/buttons/btn_hc");
			RunUntil(() => mall.GetBuyCount(3) == 1);
			Assert.Contains(shop + "/received/spoils/item_template_1/text/amount_txt \"1000\"", PlayerConsole.Show());
			Click(shop + "/received");

			Click(shop + "/ScrollView/Content_Panel/item(Clone)#1");
			// The receipt is set before the cash button is clicked, so the purchase it starts
			// sends this receipt.
			BillingManager.s_nextReceipt = "receipt-7";
			Click(PathOf(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_DLG).Panel.transform) + "/buttons/btn_cash");
			RunUntil(() => NrTSingleton<FormsManager_UGUI>.Instance.IsShow(G_ID_UGUI.SHOP_PURCHASE_COMPLETE_DLG));
			string complete = PathOf(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_PURCHASE_COMPLETE_DLG).Panel.transform);
			string screen = PlayerConsole.Show();
			Assert.Contains(complete + "/header_1 \"Purchase complete!\"", screen);
			Assert.Contains(complete + "/dialogue/txt \"Thanks, boss! This will keep us going.\"", screen);
			// Paid with real money, the shop's received panel does not open.
			Assert.DoesNotContain(shop + "/received/", screen);

			// the store's receipt goes with the trade
			GS_ITEMMALL_TRADE_REQ paid = (GS_ITEMMALL_TRADE_REQ)m_server.GetRequests().Last(r => r.Name == "GS_ITEMMALL_TRADE_REQ").Packet;
			Assert.Equal("receipt-7", TKString.NEWString(paid.strReceipt));
			Assert.Equal("hc_500", PlayerPrefs.GetString(NrPrefsKey.SHOP_PRODUCT_ID));

			Click(complete + "/btn_close");
			Assert.Null(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_PURCHASE_COMPLETE_DLG));
			// Item 1's buy count is checked once the purchase-complete screen has closed.
			Assert.Equal(1, mall.GetBuyCount(1));
		}
	}
}
