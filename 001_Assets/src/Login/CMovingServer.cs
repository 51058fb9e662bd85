using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME.ID;

/////////////////////////////////////////////////////////////////////////// class : CMovingServer
// A move of the account to another world server (a new login connection) or to another channel (a new game session).
public class CMovingServer
{
    // GS_AUTH_SESSION_REQ.nMode after a move
    public const int AUTH_MODE_MOVED = 300;

    bool m_bMovingWorld = false;
    bool m_bMovingChannel = false;

    long m_i64UID = 0;
    long m_i64MovingWorldKey = 0;
    string m_strWorldIP = string.Empty;
    long m_i64TargetPersonID = 0;
    int m_nMoveType = 0;

    // set when the character of the new server is still to be made
    public bool ReqMovingCharInit = false;

    private CMovingServer()
    {
    }

    public bool IsMovingWorld()
    {
        return m_bMovingWorld;
    }

    public void SetMovingWorldInfo(long i64UID, long i64MovingWorldKey, string strWorldIP, long i64TargetPersonID, int nMoveType)
    {
        m_bMovingWorld = true;
        m_i64UID = i64UID;
        m_i64MovingWorldKey = i64MovingWorldKey;
        m_strWorldIP = strWorldIP;
        m_i64TargetPersonID = i64TargetPersonID;
        m_nMoveType = nMoveType;
    }

    public void SetMovingChannelInfo(long i64UID, long i64PersonID)
    {
        m_bMovingChannel = true;
        m_i64UID = i64UID;
        m_i64TargetPersonID = i64PersonID;
    }

    // Leaves the game server; a world move connects the new world server (its WS_ENCRYPTKEY_NFY continues),
    // a channel move opens the session on the game server again.
    public void StartMove()
    {
        BaseNet_Game.GetInstance().Quit();

        if (m_bMovingWorld)
        {
            TsLog.Log("Moving world " + m_i64MovingWorldKey + " type " + m_nMoveType + " to " + m_strWorldIP);
            BaseNet_Login kNet = BaseNet_Login.GetInstance();
            kNet.Quit();
            if (m_strWorldIP.Length > 0)
            {
                NetSettings.Load();
                kNet.SetServerIPandPort(m_strWorldIP, NetSettings.LoginPort);
            }
            if (!kNet.ConnectServer())
            {
                m_bMovingWorld = false;
                NmMainFrameWork.m_instance.ShowDisconnectedDialogue(false, false, false, string.Empty);
            }
        }
        else if (m_bMovingChannel)
        {
            m_bMovingChannel = false;
            AuthSession(NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_siAuthSessionKey);
        }
    }

    public void OnReceivedEncryptKey()
    {
        m_bMovingWorld = false;
        AuthSession(m_i64MovingWorldKey);
    }

    // the new world takes the key of the move as the session key
    void AuthSession(long i64SessionKey)
    {
        if (!BaseNet_Game.GetInstance().ConnectServer())
        {
            NmMainFrameWork.m_instance.ShowDisconnectedDialogue(false, false, false, string.Empty);
            return;
        }

        GS_AUTH_SESSION_REQ kPacket = new GS_AUTH_SESSION_REQ();
        kPacket.UID = m_i64UID;
        kPacket.SessionKey = i64SessionKey;
        kPacket.PersonID = m_i64TargetPersonID;
        kPacket.nMode = AUTH_MODE_MOVED;
        SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_AUTH_SESSION_REQ, kPacket);
    }
}
