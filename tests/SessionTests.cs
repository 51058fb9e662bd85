using System.IO;
using Player;
using PROTOCOL;
using PROTOCOL.GAME.ID;
using Teldetec.Framework.Stage;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // Session upkeep from the server's own packets (the "sent by the tests" sections of tests/Login/replies.txt) and
    // the network popups of a refused login, from the program's start.
    [Collection("Engine")]
    public class SessionTests : ProgramRun
    {
        // the game connection alone (the stand-in's only client), once the stand-in serves it
        void ConnectGame()
        {
            // The connection must be up before anything is sent, or the load-completed request
            // below has nowhere to go.
            Assert.True(BaseNet_Game.GetInstance().ConnectServer());
            // The request count is taken before sending, so the wait ends only on a request that
            // arrives after this point.
            int seen = m_server.GetRequests().Count;
            SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_LOAD_COMPLETED_REQ, new PROTOCOL.GAME.Item.GS_LOAD_COMPLETED_REQ());
            // A request reaching the server shows that it now serves this client, which SendToAll
            // needs before it can reach it.
            RunUntil(() => m_server.GetRequests().Count > seen);
        }

        string PopupText()
        {
            // GetForm gives null while the popup isn't loaded, so callers may read this only once
            // the popup is shown.
            Form_UGUI popup = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MESSAGEBOX_NETWORK_DLG);
            return popup.Panel.transform.Find("Background/body").GetComponent<Text>().text;
        }

        bool RetryShown()
        {
            Form_UGUI popup = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MESSAGEBOX_NETWORK_DLG);
            // activeSelf reads the button's own flag, so a hidden parent doesn't make Retry count
            // as hidden.
            return popup.Panel.transform.Find("Background/btn_retry").gameObject.activeSelf;
        }

        // the login's world server refuses the account (its WS_USER_LOGIN_ACK block mode is the UUID)
        const string REFUSED =
            "on CONNECT\nWS_ENCRYPTKEY_NFY ui8Key1_send=3 ui8Key2_send=5\n" +
            "on WS_CLIENT_VERIFY_REQ\nWS_CLIENT_VERIFY_ACK Result=0 nPatchVersion=10000\n" +
            "on WS_USER_LOGIN_REQ\nWS_USER_LOGIN_ACK Result=1 ui8BlockMode=$szUUID\n";

        // GS_CLIENT_RELOGIN_ACK restores the person, money and map and sends the packets kept while away;
        // a slow GS_PING_ACK puts the slow-connection line on the screen and the lag in the file log; WS_USER_LOGIN_OUT_NFY
        // closes the game connection
        [Fact]
        public void SessionPackets_ReloginSendsTheKeptPackets_SlowPingWarns_LogoutQuits()
        {
            Start(string.Empty, true);
            // The baseline is taken first because the cache may already hold messages from the
            // start.
            int cached = SendPacket.GetInstance().GetNumCachedMessages();
            SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_FRIEND_APPLY_REQ, new PROTOCOL.GAME.GS_FRIEND_APPLY_REQ());
            // With no game connection yet, the request is kept in the cache instead of being sent.
            Assert.Equal(cached + 1, SendPacket.GetInstance().GetNumCachedMessages());
            // Connecting after caching means the kept request goes out only through the relogin
            // below.
            ConnectGame();

            m_server.SendToAll("RELOGIN");
            RunUntil(() => HasRequest("GS_FRIEND_APPLY_REQ"));
            NrMyCharInfo me = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
            Assert.Equal(new long[] { 1001, 777, 3 }, new long[] { me.m_PersonID, me.m_Money, me.m_kCharMapInfo.MapUnique });
            // Sending the kept packets empties the cache.
            Assert.Equal(0, SendPacket.GetInstance().GetNumCachedMessages());

            m_server.SendToAll("SLOW_PING");
            RunUntil(() => PlayerConsole.Show().Contains("\"The connection to the server is slow.\""));
            // The lag figures are the ones the SLOW_PING section of the replies carries.
            Assert.Contains(", GS : 300, WS : 20", File.ReadAllText(Path.Combine(Application.persistentDataPath, "FileLog.txt")));

            m_server.SendToAll("LOGOUT");
            RunUntil(() => !BaseNet_Game.GetInstance().IsConnected());
        }

        // GS_ACCOUNT_CHANNEL_MOVE_ACK opens the game session again in the move mode; GS_ACCOUNT_WORLD_MOVE_ACK first
        // connects the world server it names, whose WS_ENCRYPTKEY_NFY opens the session with the key of the move
        [Fact]
        public void ServerMove_OpensTheGameSessionAgain()
        {
            Start(string.Empty, true);
            // The UID and person are set before connecting because the session request below must
            // carry them (7 and 1001).
            NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_UID = 7;
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID = 1001;
            ConnectGame();

            m_server.SendToAll("CHANNEL_MOVE");
            RunUntil(() => HasRequest("GS_AUTH_SESSION_REQ"));
            GS_AUTH_SESSION_REQ auth = Request<GS_AUTH_SESSION_REQ>("GS_AUTH_SESSION_REQ");
            Assert.Equal(new long[] { 7, 1001, 300 }, new long[] { auth.UID, auth.PersonID, auth.nMode });
            // GS_AUTH_SESSION_ACK's handler goes on to the game
            RunUntil(() => Scene.CurScene == Scene.Type.PREPARE_GAME);

            m_server.SendToAll("WORLD_MOVE");
            // The channel move's request carried person 1001, so only a request made after the
            // world move ends this wait.
            RunUntil(() => Request<GS_AUTH_SESSION_REQ>("GS_AUTH_SESSION_REQ").PersonID == 1002);
            // The world move has connected the login (world) server named in the move.
            Assert.True(BaseNet_Login.GetInstance().IsConnected());
            Assert.Equal(5555, Request<GS_AUTH_SESSION_REQ>("GS_AUTH_SESSION_REQ").SessionKey);
        }

        // a refused login: the disconnect popup names the login step reached in its code, and Retry stays
        [Fact]
        public void RefusedLogin_ShowsTheDisconnectPopup_WithTheCodeOfTheLoginStep()
        {
            Start(string.Empty, true, REFUSED);
            // With REFUSED, "0" leads to the refused-login popup and "1" to the ban.
            Login("0");
            // The wait also needs "[Code: ", so the exact comparison below runs only on the text
            // that carries the code.
            RunUntil(() => NrTSingleton<FormsManager_UGUI>.Instance.IsShow(G_ID_UGUI.MESSAGEBOX_NETWORK_DLG) && PopupText().Contains("[Code: "));
            // The code is 20000 plus the funnel step, so a step value of 4 would read "[Code:
            // 20004]".
            int code = 20000 + (int)eFunnelStep.eFunnelStep_WS_CONNECT;
            Assert.Equal("Could not login to social server, please try again later.\n[Code: " + code + "]", PopupText());
            Assert.True(RetryShown());
        }

        // a banned account: when the server then closes the connection the popup says so, without Retry; Quit quits
        [Fact]
        public void BannedAccount_ShowsTheBan_WhenTheServerClosesTheConnection()
        {
            Start(string.Empty, true, REFUSED);
            Login("1");
            RunUntil(() => HasRequest("WS_USER_LOGIN_REQ"));
            // A few frames after the refused login, no popup may appear yet; only the closed
            // connection below raises it.
            m_console.RunFrames(5);
            Assert.Null(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MESSAGEBOX_NETWORK_DLG));

            // Stopping the server closes the client's connection.
            m_server.Stop();
            RunUntil(() => NrTSingleton<FormsManager_UGUI>.Instance.IsShow(G_ID_UGUI.MESSAGEBOX_NETWORK_DLG));
            Assert.StartsWith("This user account has been banned.", PopupText());
            Assert.False(RetryShown());

            // Quit ends the program
            bool quit = false;
            System.Action onQuit = () => quit = true;
            // The handler is hooked only for the click and removed right after, so it can't reach
            // other tests of the collection.
            Application.quitting += onQuit;
            Form_UGUI popup = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MESSAGEBOX_NETWORK_DLG);
            m_console.Execute("click " + PathOf(popup.Panel.transform) + "/Background/btn_quit");
            Application.quitting -= onQuit;
            // No frames run between the click and this check, so the click must raise quitting at
            // once.
            Assert.True(quit);
        }

        // a device of the blacklist: the login stops at the unsupported-device popup, without Retry
        [Fact]
        public void BlacklistedDevice_ShowsTheUnsupportedDevicePopup_AndDoesNotConnect()
        {
            Start(string.Empty, true);
            string folder = Path.Combine(m_httpFolder, "res");
            Directory.CreateDirectory(Path.Combine(folder, "Common"));
            // This machine's model is put on the second line, so the match must come from a line
            // other than the first.
            File.WriteAllText(Path.Combine(folder, "Common", "device_blacklist.txt"), "Other\n" + SystemInfo.deviceModel + "\n");
            ResourceFiles.Folders.Add(folder);
            try
            {
                Login("player-1");
            }
            finally
            {
                // The folder is removed even when Login throws, so no later test sees the
                // blacklist.
                ResourceFiles.Folders.Remove(folder);
            }
            // The popup is read straight after Login with no frames run, so the check happens
            // before any connection attempt.
            Assert.Equal("This is an unsupported device. State of Chaos cannot run.", PopupText());
            Assert.False(RetryShown());
            m_console.RunFrames(10);
            // Ten frames later, the server has still received nothing.
            Assert.Empty(m_server.GetRequests());
        }
    }
}
