using System;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME.ID;
using PROTOCOL.WORLD.ID;
using Teldetec.Framework.Stage;

namespace GameMessage.Private
{
    /////////////////////////////////////////////////////////////////////////// class : FacadeHandler
    // The messages of the login flow (MsgHandler names): from the login form to the game server, and the stages.
    public static class FacadeHandler
    {
        // GS_AUTH_SESSION_REQ.nMode of a first entry (200: back with a known person, 300: after a world move)
        public const int AUTH_MODE_ENTER = 100;

        static long s_i64ConnectPersonID = 0;

        public static void Register()
        {
            MsgHandler.Register("Save_LOGIN_USER_REQ", new Action<string>(Save_LOGIN_USER_REQ));
            MsgHandler.Register("Req_CLIENT_VERIFY_REQ", new Action(Req_CLIENT_VERIFY_REQ));
            MsgHandler.Register("RequestWorldLogin", new Func<string, ushort, bool>(RequestWorldLogin));
            MsgHandler.Register("Req_CONNECT_GAMESERVER_REQ", new Action<long>(Req_CONNECT_GAMESERVER_REQ));
            MsgHandler.Register("Rcv_WS_CONNECT_GAMESERVER_ACK", new Action(Rcv_WS_CONNECT_GAMESERVER_ACK));
            MsgHandler.Register("Rcv_GoToPrepareGameStage", new Action(Rcv_GoToPrepareGameStage));
            MsgHandler.Register("Rcv_ServerMoveResetStage", new Action(Rcv_ServerMoveResetStage));
        }

        public static void MoveStage(Scene.Type type)
        {
            StageSystem.MoveStage(type);
        }

        // The login form hands over the UUID once the login server is known: connect; the server's
        // WS_ENCRYPTKEY_NFY then starts the verification.
        public static void Save_LOGIN_USER_REQ(string strUUID)
        {
            NrTSingleton<NrMainSystem>.Instance.m_strUUID = strUUID;
            NrTSingleton<NrMainSystem>.Instance.m_ReLogin = false;

            if (!BaseNet_Login.GetInstance().ConnectServer())
            {
                NmMainFrameWork.m_instance.ShowDisconnectedDialogue(false, false, false, string.Empty);
            }
        }

        public static void Req_CLIENT_VERIFY_REQ()
        {
            WS_CLIENT_VERIFY_REQ kPacket = new WS_CLIENT_VERIFY_REQ();
            kPacket.nVersion = GetClientVersion();
            SendPacket.GetInstance().SendObject(eWORLD_PACKET_ID.WS_CLIENT_VERIFY_REQ, kPacket);
        }

        // The world server is the one the login connection reached; logs in there with the UUID and the saved auth key.
        public static bool RequestWorldLogin(string strIP, ushort wPort)
        {
            BaseNet_Login kNet = BaseNet_Login.GetInstance();
            if (!kNet.IsConnected())
            {
                kNet.SetServerIPandPort(strIP, wPort);
                if (!kNet.ConnectServer())
                {
                    NmMainFrameWork.m_instance.ShowDisconnectedDialogue(false, false, false, string.Empty);
                    return false;
                }
            }

            WS_USER_LOGIN_REQ kPacket = new WS_USER_LOGIN_REQ();
            TKString.StringChar(NrTSingleton<NrMainSystem>.Instance.m_strUUID, ref kPacket.szUUID);
            TKString.StringChar(PlayerPrefs.GetString(NrPrefsKey.PLAYER_PREFS_MOBILEAUTHKEY, string.Empty), ref kPacket.szAuthKey);
            SendPacket.GetInstance().SendObject(eWORLD_PACKET_ID.WS_USER_LOGIN_REQ, kPacket);
            return true;
        }

        public static void Req_CONNECT_GAMESERVER_REQ(long i64PersonID)
        {
            s_i64ConnectPersonID = i64PersonID;

            WS_CONNECT_GAMESERVER_REQ kPacket = new WS_CONNECT_GAMESERVER_REQ();
            kPacket.PersonID = i64PersonID;
            SendPacket.GetInstance().SendObject(eWORLD_PACKET_ID.WS_CONNECT_GAMESERVER_REQ, kPacket);
        }

        // The world server let the character in: connect the game server and open the session there.
        public static void Rcv_WS_CONNECT_GAMESERVER_ACK()
        {
            if (!BaseNet_Game.GetInstance().ConnectServer())
            {
                NmMainFrameWork.m_instance.ShowDisconnectedDialogue(false, false, false, string.Empty);
                return;
            }

            NkCharAccountInfo kAccount = NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo;
            GS_AUTH_SESSION_REQ kPacket = new GS_AUTH_SESSION_REQ();
            kPacket.UID = kAccount.m_UID;
            kPacket.SessionKey = kAccount.m_siAuthSessionKey;
            kPacket.PersonID = s_i64ConnectPersonID;
            kPacket.nMode = AUTH_MODE_ENTER;
            SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_AUTH_SESSION_REQ, kPacket);
        }

        public static void Rcv_GoToPrepareGameStage()
        {
            MoveStage(Scene.Type.PREPARE_GAME);
        }

        // The account moves to another world or channel: leave the game server and log in again where CMovingServer points.
        public static void Rcv_ServerMoveResetStage()
        {
            NrTSingleton<FormsManager_UGUI>.Instance.CloseAllExcept(G_ID_UGUI.DLG_LOADINGPAGE, true);
            NrTSingleton<CMovingServer>.Instance.StartMove();
            MoveStage(Scene.Type.WORLD_SELECT);
        }

        // "1.2.3" of Common/versiondata as 10203
        public static int GetClientVersion()
        {
            TextAsset versionData = Resources.Load("Common/versiondata") as TextAsset;
            if (null == versionData)
            {
                return 0;
            }

            int nVersion = 0;
            string[] parts = versionData.text.Trim().Split('.');
            for (int i = 0; i < 3; i++)
            {
                int nPart = 0;
                if (i < parts.Length)
                {
                    int.TryParse(parts[i], out nPart);
                }
                nVersion = nVersion * 100 + nPart;
            }
            return nVersion;
        }
    }
}
