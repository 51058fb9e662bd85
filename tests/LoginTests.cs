using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GameMessage;
using Player;
using PROTOCOL;
using ServerStandIn;
using Teldetec.Framework.Stage;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The program from its start: the player console builds the start scene and adds GameMain, the UUID is typed and
    // Login clicked; the server stand-in serves maintenance.txt / version.txt and answers from tests/Login/replies.txt.
    public abstract class ProgramRun : IDisposable
    {
        /// <summary>
        /// Each test object gets its own folder, so files one test writes never reach another;
        /// Dispose deletes it.
        /// </summary>
        protected readonly string m_httpFolder = Path.Combine(Path.GetTempPath(), "h9-login-" + Guid.NewGuid().ToString("N"));
        protected GameServerStandIn m_server;
        protected PlayerConsole m_console;

        public void Dispose()
        {
            // The relogin is turned off before the connections quit, so frames run by a later test
            // do not reconnect for this one.
            NrTSingleton<NkAutoRelogin>.Instance.SetActivity(false);
            BaseNet_Login.GetInstance().Quit();
            BaseNet_Game.GetInstance().Quit();
            // Null when the test never reached Start.
            if (m_server != null)
            {
                m_server.Stop();
            }
            Directory.Delete(m_httpFolder, true);
        }

        protected static string LoginReplies()
        {
            return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Login", "replies.txt"));
        }

        // the server stand-in with these login files ("version.txt" pointing at its login port unless bVersion is false)
        // and these replies (those of tests/Login/replies.txt if null), and the program started up to the login form
        protected void Start(string maintenance, bool bVersion, string replies = null)
        {
            Directory.CreateDirectory(m_httpFolder);
            if (maintenance != null)
            {
                File.WriteAllText(Path.Combine(m_httpFolder, "maintenance.txt"), maintenance);
            }
            m_server = new GameServerStandIn(replies ?? LoginReplies(), m_httpFolder, TextWriter.Null);
            m_server.Start(0, 0, 0);
            if (bVersion)
            {
                File.WriteAllText(Path.Combine(m_httpFolder, "version.txt"), "{\"1.0.0\": {\"ip\": \"127.0.0.1\", \"port\": " + m_server.LoginPort + "}}");
            }
            NetSettings.Parse(new string[] { "login_host=127.0.0.1", "login_port=" + m_server.LoginPort, "http_port=" + m_server.HttpPort, "game_port=" + m_server.GamePort });
            BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_server.GamePort);

            // The singletons outlive each test, so the forms, the person id and the player loop
            // are reset before the start scene is built.
            NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID = 0;
            PlayerLoop.Reset();
            StageSystem.SetStage(Scene.Type.LOGIN);
            PlayerConsole.BuildStartScene();
            Assert.Equal("started GameMain", PlayerConsole.AddBootstrap());
            m_console = new PlayerConsole(2, false);
            m_console.RunFrames(2);
        }

        protected void Login(string uuid)
        {
            // The first InputField found is taken as the UUID field; its parent is the login form,
            // and the Login button sits beside it.
            InputField field = UnityEngine.Object.FindObjectOfType<InputField>();
            string formPath = PathOf(field.transform.parent);
            // With an empty UUID nothing is typed, and Login is clicked on the empty field.
            if (uuid.Length > 0)
            {
                Assert.StartsWith("typed", m_console.Execute("type " + formPath + "/inputFieldUUID " + uuid));
            }
            Assert.StartsWith("clicked", m_console.Execute("click " + formPath + "/buttonLogin"));
        }

        /// <summary>
        /// The full path from the root, as the console's "type" and "click" commands take it, e.g.
        /// "UGUI Canvas/MAIN2/Tips_Tricks(Clone)".
        /// </summary>
        protected static string PathOf(Transform t)
        {
            string path = t.name;
            for (t = t.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return path;
        }

        // runs frames (in real time: the files and packets come from other threads) until done
        protected void RunUntil(Func<bool> done)
        {
            // done is checked before every frame, so a condition that already holds runs no frame;
            // after 5 seconds the test fails with the screen in the message.
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.ElapsedMilliseconds < 5000, "timed out; screen:\n" + PlayerConsole.Show());
                m_console.RunFrames(1);
                System.Threading.Thread.Sleep(5);
            }
        }

        protected T Request<T>(string name)
        {
            // The latest request of that name; Last throws if the server got none, and the cast
            // throws if its packet is of another type.
            return (T)m_server.GetRequests().Last(r => r.Name == name).Packet;
        }

        protected bool HasRequest(string name)
        {
            return m_server.GetRequests().Any(r => r.Name == name);
        }
    }

    [Collection("Engine")]
    public class LoginTests : ProgramRun
    {

        // and Retry, once the maintenance is over, logs in
        [Fact]
        public void MaintenanceText_ShowsTheMaintenancePopup_AndRetryLogsIn()
        {
            Start("Back at 10:00 UTC", true);
            NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_UID = 0;
            Login("player-1");
            RunUntil(() => NrTSingleton<FormsManager_UGUI>.Instance.IsShow(G_ID_UGUI.MESSAGEBOX_NETWORK_DLG));
            Assert.Contains("\"Back at 10:00 UTC\"", PlayerConsole.Show());
            // The maintenance text stops the login before any connection is made.
            Assert.False(BaseNet_Login.GetInstance().IsConnected());

            // Without the file the maintenance is over, so the check that Retry repeats lets the
            // login go on.
            File.Delete(Path.Combine(m_httpFolder, "maintenance.txt"));
            Form_UGUI popup = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MESSAGEBOX_NETWORK_DLG);
            Assert.StartsWith("clicked", m_console.Execute("click " + PathOf(popup.Panel.transform) + "/Background/btn_retry"));
            RunUntil(() => BaseNet_Login.GetInstance().IsConnected());
            Assert.Null(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MESSAGEBOX_NETWORK_DLG));
        }

        // with the login server not answering either, the popup asks for a connection
        [Fact]
        public void VersionMissing_WithTheLoginServerDown_ShowsTheNoConnectionPopup()
        {
            // There is no version.txt, and the login port set in Start is replaced; the test
            // expects no connection to be made.
            Start(null, false);
            NetSettings.Parse(new string[] { "login_port=1" });
            Login("player-1");
            // "[Code: " shows that the popup's text is on screen.
            RunUntil(() => PlayerConsole.Show().Contains("[Code: "));
            Assert.Contains("\"An Internet connection is required to play State of Chaos.", PlayerConsole.Show());
            Assert.False(BaseNet_Login.GetInstance().IsConnected());
        }

        [Fact]
        public void EmptyUUID_DoesNotConnect()
        {
            Start(null, true);
            Login("");
            // the maintenance check done, the UUID field shows again instead of "Connecting..."
            RunUntil(() => !PlayerConsole.Show().Contains("\"Connecting...\""));
            Assert.False(BaseNet_Login.GetInstance().IsConnected());
            Assert.Empty(m_server.GetRequests());
            Assert.Contains("BGPanel/inputFieldUUID", PlayerConsole.Show());
        }

        // GS_AUTH_SESSION_ACK's message: the initializing page shows "Loading Character" until the character is in
        // (GS_LOAD_CHAR_NFY), then the Main HUD opens and the game goes to the territory (the page loads it)
        [Fact]
        public void PrepareGame_ShowsTheInitializingPage_UntilTheCharacterIsIn()
        {
            Start(string.Empty, true);
            // Kept false so the page stays on "Loading Character" until it is set below.
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_bGameConnected = false;

            MsgHandler.Handle("Rcv_GoToPrepareGameStage");
            m_console.RunFrames(3);
            Assert.Equal(Scene.Type.PREPARE_GAME, Scene.CurScene);
            Assert.Null(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MOBILE_LOGIN_DLG));
            string screen = PlayerConsole.Show();
            Assert.Contains("\"Loading Character\"", screen);
            Assert.Contains("initializing_txt \"100%\"", screen);
            Assert.Contains("loading_txt \"0%\"", screen);

            // GS_BASE_ENTITY_NFY's base (the vault the Main HUD shows), then the character is in: the page goes on
            // with the territory's loading step
            GAME.BASE_ENTITY_INFO vault = new GAME.BASE_ENTITY_INFO();
            vault.nEntityCode = 2;
            vault.nLevel = 1;
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetBaseEntityList().AddEntityInfo(vault);
            // The base goes in before the character counts as in, because the Main HUD opens on
            // the next frames and shows the vault.
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_bGameConnected = true;
            m_console.RunFrames(3);
            Assert.Equal(Scene.Type.TERRITORY, Scene.CurScene);
            Assert.NotNull(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG));
            Assert.Contains("\"Loading Territory\"", PlayerConsole.Show());

            // from the game (a relogin) the loading page shows instead, with a tip
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_bGameConnected = false;
            MsgHandler.Handle("Rcv_GoToPrepareGameStage");
            m_console.RunFrames(3);
            Assert.True(NrTSingleton<FormsManager_UGUI>.Instance.IsShow(G_ID_UGUI.DLG_LOADINGPAGE));
            string[] tips = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Text", "LOADING_TIPS.txt"));
            // Each tip line is "MISC", a tab, then the text, and the hint shown must be one of
            // these lines.
            Assert.Contains("MISC\t" + GameObject.Find("hint_txt").GetComponent<Text>().text, tips);
        }

        // the downloadable content, as the black market's crate opening asks for it: the files the server has are
        // stored, a missing one is reported, the page counts up to 100% and closes, then the done callback runs
        [Fact]
        public void DLCLoading_StoresTheFiles_ReportsAMissingOne_CountsUpAndClosesWithTheDoneCallback()
        {
            Start(string.Empty, true);
            // A new name each run, so the file counts as downloaded only through this run's
            // download.
            string name = "characters/" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.Combine(m_httpFolder, "dlc", "characters"));
            // Only the assetbundle is served; the ".missing" file is absent from the server and
            // goes to the blocked callback.
            File.WriteAllText(Path.Combine(m_httpFolder, "dlc", name + ".assetbundle"), "bundle");
            List<string> blocked = new List<string>();
            bool done = false;

            DLCLoading_UGUI dlg = (DLCLoading_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.DLC_LOADING_DLG);
            Text percent = dlg.Panel.transform.Find("loading_txt").GetComponent<Text>();
            Slider slider = dlg.Panel.transform.Find("loading_slider").GetComponent<Slider>();
            dlg.SetFilesToDownload(new List<string> { name + ".assetbundle", name + ".missing" }, () => done = true, blocked.Add);
            RunUntil(() => done);

            Assert.True(Dalvovio.ExternalStorageMap.FileIsDownloaded(name + ".assetbundle"));
            Assert.Equal(new string[] { name + ".missing" }, blocked.ToArray());
            Assert.Equal("100%", percent.text);
            Assert.Equal(1f, slider.value);
            Assert.Null(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.DLC_LOADING_DLG));
        }

        // a lost login connection: it is made again, the account logs in again, the game packets kept while it was
        // away are sent
        [Fact]
        public void LostConnection_ReloginConnectsAgain_AndSendsTheKeptGamePackets()
        {
            Start(string.Empty, true);
            // Cleared so that seeing "auth-7" proves this login's answer arrived.
            NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_szAuthKey = string.Empty;
            Login("player-1");
            // WS_USER_LOGIN_ACK's handler keeps the account and turns the relogin on
            RunUntil(() => NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_szAuthKey == "auth-7");

            BaseNet_Login.GetInstance().Quit();
            // With the login connection quit, the game packet is kept in the cache instead of
            // sent, giving one more cached message.
            int cached = SendPacket.GetInstance().GetNumCachedMessages();
            SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_LOAD_COMPLETED_REQ, new PROTOCOL.GAME.Item.GS_LOAD_COMPLETED_REQ());
            Assert.Equal(cached + 1, SendPacket.GetInstance().GetNumCachedMessages());
            // One frame is enough for the relogin to connect and show the reconnecting dialog.
            m_console.RunFrames(1);
            Assert.True(BaseNet_Login.GetInstance().IsConnected());
            Assert.True(NrTSingleton<FormsManager_UGUI>.Instance.IsShow(G_ID_UGUI.RECONNECTING_DLG));
            // the handlers of WS_ENCRYPTKEY_NFY and WS_USER_LOGIN_ACK log in again and send the kept packets
            RunUntil(() => HasRequest("WS_USER_LOGIN_REQ"));
            RunUntil(() => HasRequest("GS_LOAD_COMPLETED_REQ"));
            // The cache is empty once the kept packets have gone out.
            Assert.Equal(0, SendPacket.GetInstance().GetNumCachedMessages());
            Assert.Null(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.RECONNECTING_DLG));
        }

        // the whole login from the UUID: the Main HUD shows the name, level, currencies and energy of the game server's packets;
        // the version check, the UUID, the character and the session reached the server
        [Fact]
        public void UUID_LogsInToTheMainHUD_WithThePlayersDataFromThePackets()
        {
            Start(string.Empty, true);
            Login("player-1");
            RunUntil(() => NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) != null);
            // Two more frames so the HUD texts take the values from the packets.
            m_console.RunFrames(2);
            string screen = PlayerConsole.Show();
            Assert.Contains("btn_player/txt_name \"Rook\"", screen);
            Assert.Contains("btn_player/txt_level \"5\"", screen);
            Assert.Contains("btn_hc/txt_owned \"25\"", screen);
            // Amounts show with thousands separators, 1200 as "1,200".
            Assert.Contains("btn_sc/txt_owned \"1,200\"", screen);
            Assert.Contains("btn_energy/txt_energy \"40\"", screen);
            Assert.Contains("btn_shield/txt_time \"1d 1h\"", screen);
            // the login requests the server decoded on the way
            Assert.Equal(10000, Request<WS_CLIENT_VERIFY_REQ>("WS_CLIENT_VERIFY_REQ").nVersion);
            Assert.Equal("player-1", TKString.NEWString(Request<WS_USER_LOGIN_REQ>("WS_USER_LOGIN_REQ").szUUID));
            Assert.Equal(1001L, Request<WS_CONNECT_GAMESERVER_REQ>("WS_CONNECT_GAMESERVER_REQ").PersonID);
            GS_AUTH_SESSION_REQ auth = Request<GS_AUTH_SESSION_REQ>("GS_AUTH_SESSION_REQ");
            Assert.Equal(new long[] { 7, 99, 1001, 100 }, new long[] { auth.UID, auth.SessionKey, auth.PersonID, auth.nMode });
        }

        // the Main HUD's buttons (the sub-menu ones after their menu button) each open their form
        [Fact]
        public void MainHUDButtons_OpenTheirForms()
        {
            Start(string.Empty, true);
            Login("player-1");
            RunUntil(() => NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) != null);
            m_console.RunFrames(2);
            string hud = PathOf(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG).Panel.transform);
            // A space separates a menu button from its sub-menu button, clicked in that order;
            // clicks[i] opens forms[i].
            string[] clicks = { "Chat/btn_chat", "BottomBar/btn_social SubMenu/btn_mail", "BottomBar/btn_social SubMenu/btn_leaderboards", "BottomBar/btn_soldiers", "BottomBar/btn_gangs SubMenu/btn_tips" };
            G_ID_UGUI[] forms = { G_ID_UGUI.CHAT_DLG, G_ID_UGUI.MAIL_DLG, G_ID_UGUI.LEADERBOARDS_DLG, G_ID_UGUI.MANAGE_CHARACTERS_DLG, G_ID_UGUI.TIPS_TRICKS_DLG };
            for (int i = 0; i < forms.Length; i++)
            {
                foreach (string button in clicks[i].Split(' '))
                {
                    Assert.StartsWith("clicked", m_console.Execute("click " + hud + "/" + button));
                }
                Assert.True(NrTSingleton<FormsManager_UGUI>.Instance.IsShow(forms[i]), clicks[i]);
                // The form is closed and a frame run, so the HUD is back before the next buttons
                // are clicked.
                NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(forms[i]);
                m_console.RunFrames(1);
            }
        }

        // a chat line received goes to the Main HUD's ticker
        [Fact]
        public void ChatLine_ShowsOnTheMainHUDTicker()
        {
            Start(string.Empty, true);
            Login("player-1");
            RunUntil(() => NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) != null);
            NrTSingleton<ChatManager>.Instance.PushMsg(CHAT_TYPE.GENERAL, "[Vex]", 55L, "hello all");
            RunUntil(() => PlayerConsole.Show().Contains("\"hello all\""));
            // The sender's name shows in upper case: "[Vex]" as "[VEX]".
            Assert.Contains("\"[VEX]\"", PlayerConsole.Show());
        }

        // ReLogin (a failed world move, a new patch level): both connections close, the login form comes back with
        // the UUID and logs in again
        [Fact]
        public void ReLogin_GoesBackToTheLoginForm_AndLogsInAgain()
        {
            Start(string.Empty, true);
            Login("player-1");
            RunUntil(() => BaseNet_Login.GetInstance().IsConnected());
            // The game connection is opened by hand and the scene set to the territory, so ReLogin
            // has a connection to close and a scene to leave.
            Assert.True(BaseNet_Game.GetInstance().ConnectServer());
            Scene.ChangeSceneType(Scene.Type.TERRITORY);

            NrTSingleton<NrMainSystem>.Instance.ReLogin(true);
            Assert.False(BaseNet_Game.GetInstance().IsConnected());
            Assert.Equal(Scene.Type.LOGIN, Scene.CurScene);
            MobileLoginDlg_UGUI loginDlg = (MobileLoginDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MOBILE_LOGIN_DLG);
            // The UUID typed before stays in the form.
            Assert.Equal("player-1", loginDlg.GetUUID());
            // The login then goes on without a click.
            RunUntil(() => BaseNet_Login.GetInstance().IsConnected());
        }
    }
}
