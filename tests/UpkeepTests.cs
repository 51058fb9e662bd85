using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Player;
using PROTOCOL;
using QuestSystem;
using ServerStandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The game's own upkeep from the README's start: what the frame loop, the start of the HUD and the kept account
    // do once the player is logged in (server stand-in replies: tests/Login/replies.txt plus the sections below).
    [Collection("Engine")]
    public class UpkeepTests : ProgramRun
    {
        static FormsManager_UGUI Forms
        {
            get { return NrTSingleton<FormsManager_UGUI>.Instance; }
        }

        // the black market's pools at login (the territory's stage waits for them): the common goods for SC
        const string GACHA =
            "on GS_AUTH_SESSION_REQ\nGS_WORLDMAP_TERRITORY_MOVE_ACK result=0 nNewTerritoryID=1\n" +
            "on GS_GACHA_INFO_REQ\nGS_GACHA_INFO_ACK i8GachaInfoCount=1 i8GachaDataCount=1\n" +
            "+ GACHA_POOL_INFO i32Price=100 i32CurrencyItemUnique=78007\n+ GACHA_POOL_EXTENDED_DATA i32PoolID=10\n";

        // logged in with these sections added to the login replies, on the map when bMap; the Main HUD's path
        string LogIn(string replies, bool bMap = false)
        {
            // This static survives between tests in the same process; resetting it makes every
            // login start unvalidated.
            typeof(Daily_Login_Reward_Dlg_UGUI).GetField("s_validated", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            // The quest manager is a singleton, so quests from an earlier test would still be
            // active.
            NrTSingleton<QuestSystemManager>.Instance.m_activeQuests.Clear();
            // The test's sections come after the login replies and GACHA.
            Start(string.Empty, true, LoginReplies() + GACHA + replies);
            Login("player-1");
            RunUntil(() => Forms.GetForm(G_ID_UGUI.MAIN_HUD_DLG) != null);
            if (bMap)
            {
                System.Threading.Thread.Sleep(2000);
                RunUntil(() => Forms.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) != null);
            }
            m_console.RunFrames(2);
            return PathOf(Forms.GetForm(G_ID_UGUI.MAIN_HUD_DLG).Panel.transform);
        }

        void Click(string path)
        {
            // The console answers a click that lands with text starting "clicked"; any other
            // answer fails the test.
            Assert.StartsWith("clicked", m_console.Execute("click " + path));
        }

        [Fact]
        public void QuestTimer_CountsDown_AndTheExpiredQuestAsksToTerminate()
        {
            // The first notice's state change time is now in Unix seconds, so its timer starts
            // from the full time. The second's 1000 is long past, so that quest has expired.
            int now = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            LogIn("on QUEST\nGS_QUESTSYS_ADD_NFY i64QuestID=4 i64PersonID=1001 i64CurrentStateID=1 i8AutoPopupBegin=1 i32StateChangeTime=" + now + "\n" +
                "on QUEST_EXPIRED\nGS_QUESTSYS_ADD_NFY i64QuestID=4 i64PersonID=1001 i64CurrentStateID=1 i32StateChangeTime=1000\n", true);
            m_server.SendToAll("QUEST");
            RunUntil(() => Quest.m_allQuestTimerTexts.Count > 0);
            Text timer = Quest.m_allQuestTimerTexts.Values.First().text.GetComponentsInChildren<Text>(true)[0];
            // Waiting for a "14:" reading and then for any change shows that the timer is counting
            // down.
            RunUntil(() => timer.text.StartsWith("14:"));
            string shown = timer.text;
            RunUntil(() => timer.text != shown);

            m_server.SendToAll("QUEST_EXPIRED");
            RunUntil(() => HasRequest("GS_QUESTSYS_TRANSITION_REQ"));
            PROTOCOL.GAME.GS_QUESTSYS_TRANSITION_REQ req = Request<PROTOCOL.GAME.GS_QUESTSYS_TRANSITION_REQ>("GS_QUESTSYS_TRANSITION_REQ");
            // Both fields are compared as one array, so a failure shows both values.
            Assert.Equal(new long[] { 4, (long)TransitionEventType.Terminate }, new long[] { req.i64QuestID, req.ui8TransitionEvent });
        }

        // a press held on the squad's OVR on the squads screen (HUD: Battle, Set squads) shows its survivors' stats;
        // the release closes it
        [Fact]
        public void HeldPress_OnTheSquadsOvr_ShowsItsTooltip()
        {
            string hud = LogIn(string.Empty);
            Click(hud + "/BottomBar/btn_battle");
            Click(hud + "/SubMenu/btn_setsquads");
            GameObject ovr = Forms.GetForm(G_ID_UGUI.MANAGE_SQUADS_DLG).Panel.GetComponent<ManageSquadsDlg_Controls>().m_btnSquad.gameObject;

            // Only a press, with no click: the tooltip has to show while the press is held.
            ExecuteEvents.Execute(ovr, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
            RunUntil(() => Forms.IsShow(G_ID_UGUI.SQUAD_TOOLTIP_DLG));
            ExecuteEvents.Execute(ovr, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
            // Release removes the tooltip form; hiding it isn't enough.
            Assert.Null(Forms.GetForm(G_ID_UGUI.SQUAD_TOOLTIP_DLG));
        }

        // GS_ITEM_SET_ACK with more gold (SC): the currency-added popup counts from the old amount
        [Fact]
        public void GoldChange_ShowsTheCurrencyAddedPopup()
        {
            LogIn("on GOLD\nGS_ITEM_SET_ACK kItem.m_nPosType=0 kItem.m_nItemPos=1 kItem.m_nItemUnique=78007 kItem.m_nItemNum=1700\n");
            m_server.SendToAll("GOLD");
            RunUntil(() => Forms.GetForm(G_ID_UGUI.CURRENCY_ADDED_DLG) != null);
            Transform popup = Forms.GetForm(G_ID_UGUI.CURRENCY_ADDED_DLG).Panel.transform;
            // The popup starts at the old amount, 1200. Only SC changed, so the hc part stays
            // hidden.
            Assert.Equal("1200", popup.Find("sc/amount_txt").GetComponent<Text>().text);
            Assert.False(popup.Find("hc").gameObject.activeSelf);
            // its clip counts up to the new amount, then the popup closes
            RunUntil(() => popup.Find("sc/amount_txt").GetComponent<Text>().text == "1,700");
            RunUntil(() => Forms.GetForm(G_ID_UGUI.CURRENCY_ADDED_DLG) == null);
        }

        [Fact]
        public void DailyLoginReward_IsAskedFor_OnceTheHUDIsUp()
        {
            LogIn(string.Empty);
            RunUntil(() => HasRequest("GS_GET_DAILY_REWARDS_REQ"));
            Assert.Equal(7, Request<PROTOCOL.GAME.GS_GET_DAILY_REWARDS_REQ>("GS_GET_DAILY_REWARDS_REQ").i32DayCount);
        }

        // the wallet comes with the HUD, hidden; the survivors screen (HUD: Survivors) shows it while it is open
        [Fact]
        public void Wallet_ShowsOnTheSurvivorsScreen_WithTheResourcesOwned()
        {
            // The item notice is added to the auth session section, so the 350 ammo is owned from
            // login.
            string hud = LogIn("on GS_AUTH_SESSION_REQ\nGS_ITEM_SET_ACK kItem.m_nPosType=0 kItem.m_nItemPos=3 kItem.m_nItemUnique=40001 kItem.m_nItemNum=350\n", true);
            Assert.False(Forms.IsShow(G_ID_UGUI.PLAYER_WALLET_DLG));
            Click(hud + "/BottomBar/btn_soldiers");
            Assert.True(Forms.IsShow(G_ID_UGUI.PLAYER_WALLET_DLG));
            Assert.Contains("Wallet(Clone)/owned/ammo/amount_txt \"350\"", PlayerConsole.Show());
            // Closing the survivors screen hides the wallet again.
            Forms.CloseForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG);
            Assert.False(Forms.IsShow(G_ID_UGUI.PLAYER_WALLET_DLG));
        }

        // the login server stand-in stops and comes back on its ports: the spinner, then the account logs in again
        // and the game session opens with the kept UID
        [Fact]
        public void ServerRestart_ShowsTheReconnectingSpinner_AndLogsInAgainWithTheKeptUID()
        {
            LogIn(string.Empty);
            GameServerStandIn first = m_server;
            first.Stop();
            m_server = new GameServerStandIn(LoginReplies(), m_httpFolder, TextWriter.Null);
            m_server.Start(first.LoginPort, first.GamePort, first.HttpPort);
            RunUntil(() => Forms.IsShow(G_ID_UGUI.RECONNECTING_DLG));
            RunUntil(() => HasRequest("GS_AUTH_SESSION_REQ"));
            GS_AUTH_SESSION_REQ auth = Request<GS_AUTH_SESSION_REQ>("GS_AUTH_SESSION_REQ");
            Assert.Equal(new long[] { 7, 99, 1001 }, new long[] { auth.UID, auth.SessionKey, auth.PersonID });
            RunUntil(() => Forms.GetForm(G_ID_UGUI.RECONNECTING_DLG) == null);
        }

        // GS_ACCOUNT_WORLD_MOVE_ACK (on both connections; the login one's handler connects it again while its receive
        // loop runs, which goes on without an error): the new world's session opens with the account's UID
        [Fact]
        public void WorldMove_OpensTheNewSessionWithTheAccountsUID()
        {
            LogIn(string.Empty);
            // Exceptions from the receive loop are written to Console.Error. They are captured
            // here and restored in finally, so a failed wait doesn't leave the error stream
            // redirected.
            StringWriter errors = new StringWriter();
            TextWriter stderr = Console.Error;
            Console.SetError(errors);
            try
            {
                m_server.SendToAll("WORLD_MOVE");
                // Waits until the latest auth request is a moved-server one.
                RunUntil(() => Request<GS_AUTH_SESSION_REQ>("GS_AUTH_SESSION_REQ").nMode == CMovingServer.AUTH_MODE_MOVED);
            }
            finally
            {
                Console.SetError(stderr);
            }
            Assert.DoesNotContain("[Exception]", errors.ToString());
            GS_AUTH_SESSION_REQ auth = Request<GS_AUTH_SESSION_REQ>("GS_AUTH_SESSION_REQ");
            // The UID stays 7, while the session key and person ID are the new world's.
            Assert.Equal(new long[] { 7, 5555, 1002 }, new long[] { auth.UID, auth.SessionKey, auth.PersonID });
        }

        // a crate whose survivor's file is neither downloaded nor shipped: the download page opens and fetches it; the
        // next crate of that survivor finds it on the device
        [Fact]
        public void CrateWithASurvivorsFileToDownload_OpensTheDownloadPage_Once()
        {
            string hud = LogIn("on GS_GACHA_DATA_REQ\nGS_GACHA_REWARD_NFY i16NumRewardSoldiers=1 i8RewardRarity=1\n" +
                "+ GACHA_REWARD_SOLDIER i32CharKind=101 i8IsFullSoldier=1\nGS_GACHA_DATA_ACK i32Result=0\n", true);
            string file = "data/characters/" + NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(101).GetBundlePath() + ".assetbundle";
            // Any copy already downloaded is removed, so the first crate has to fetch the file.
            if (Dalvovio.ExternalStorageMap.FileIsDownloaded(file))
            {
                File.Delete(Path.Combine(Dalvovio.ExternalStorageMap.StorageRoot, file));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(m_httpFolder, "dlc", file)));
            File.WriteAllText(Path.Combine(m_httpFolder, "dlc", file), "bundle");
            int pages = 0;
            UnityEngine.Events.UnityAction counter = () => pages++;
            // Counts each time the download page loads; the listener is removed after the loop so
            // later tests don't count.
            Forms.AddFormLoadedEventListener(G_ID_UGUI.DLC_LOADING_DLG, counter);
            // Two crates of the same survivor: the first downloads the file, and the second finds
            // it on the device, so the page loads once.
            for (int crate = 0; crate < 2; crate++)
            {
                Click(hud + "/BottomBar/btn_gacha");
                string market = PathOf(Forms.GetForm(G_ID_UGUI.BLACK_MARKET_DLG).Panel.transform);
                Click(market + "/options/common_goods");
                Click(market + "/shop/buttons/sc/crate_1/btn_buy");
                RunUntil(() => PlayerConsole.Show().Contains(market + "/tap_to_open"));
                // The market is closed and two frames run before the next crate opens it again.
                Forms.CloseForm(G_ID_UGUI.BLACK_MARKET_DLG);
                m_console.RunFrames(2);
            }
            Forms.RemoveFormLoadedEventListener(G_ID_UGUI.DLC_LOADING_DLG, counter);
            Assert.True(Dalvovio.ExternalStorageMap.FileIsDownloaded(file));
            Assert.Equal(1, pages);
        }

        // after the tips (HUD: Gangs, Tips) the HUD's main buttons work again: SHOP opens the shop
        [Fact]
        public void AfterTheTips_TheShopButtonOpensTheShop()
        {
            string hud = LogIn(string.Empty);
            Click(hud + "/BottomBar/btn_gangs");
            Click(hud + "/SubMenu/btn_tips");
            // The tips are closed before the shop button is tried.
            Click(PathOf(Forms.GetForm(G_ID_UGUI.TIPS_TRICKS_DLG).Panel.transform) + "/btn_close");
            Click(hud + "/BottomBar/btn_shop");
            Assert.True(Forms.IsShow(G_ID_UGUI.SHOP_MAIN_DLG));
        }
    }
}
