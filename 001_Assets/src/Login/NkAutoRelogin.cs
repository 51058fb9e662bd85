using UnityEngine;
using PROTOCOL;
using GameMessage.Private;

/////////////////////////////////////////////////////////////////////////// class : NkAutoRelogin
// Keeps the session: once logged in, a lost login connection is connected again and the account logs in again
// (the world server knows the person, so the game session is opened again too).
public class NkAutoRelogin
{
    bool m_bActive = false;
    bool m_bReconnecting = false;
    bool m_bWaitingEncryptKey = false;

    private NkAutoRelogin()
    {
    }

    public void SetActivity(bool bActive)
    {
        m_bActive = bActive;
        if (bActive && m_bReconnecting)
        {
            OnReloginSuccessed();
        }
    }

    public bool IsWaitingEncryptKey()
    {
        return m_bWaitingEncryptKey;
    }

    public void Update()
    {
        if (m_bActive && !m_bReconnecting && !BaseNet_Login.GetInstance().IsConnected())
        {
            TsLog.LogWarning("NkAutoRelogin: connection lost");
            AttemptReconnect();
        }
    }

    // the login server closed the connection: a kept session is connected again (Update); before the login, or
    // while connecting again, the popup says why
    public void OnConnectionLost()
    {
        if (m_bReconnecting)
        {
            OnReloginFailed();
        }
        else if (!m_bActive)
        {
            NmMainFrameWork.m_instance.ShowDisconnectedDialogue(false, false, false, string.Empty);
        }
    }

    public void AttemptReconnect()
    {
        if (0 == NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_UID)
        {
            // not logged in yet: the login form tries again
            MobileLoginDlg_UGUI loginDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MOBILE_LOGIN_DLG) as MobileLoginDlg_UGUI;
            if (null != loginDlg)
            {
                loginDlg.Show();
                loginDlg.Login();
            }
            return;
        }

        m_bActive = false;
        m_bReconnecting = true;
        NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.RECONNECTING_DLG);

        if (BaseNet_Login.GetInstance().ConnectServer())
        {
            m_bWaitingEncryptKey = true;
        }
        else
        {
            m_bReconnecting = false;
            NmMainFrameWork.m_instance.ShowDisconnectedDialogue(false, false, false, string.Empty);
        }
    }

    public void OnReceivedEncryptKey()
    {
        m_bWaitingEncryptKey = false;
        if (!BaseNet_Game.GetInstance().ConnectServer())
        {
            OnReloginFailed();
            return;
        }

        NrMainSystem kMainSystem = NrTSingleton<NrMainSystem>.Instance;
        ushort wPort = 0;
        ushort.TryParse(kMainSystem.m_strWorldServerPort, out wPort);
        FacadeHandler.RequestWorldLogin(kMainSystem.m_strWorldServerIP, wPort);
    }

    public void OnReloginSuccessed()
    {
        m_bReconnecting = false;
        m_bActive = true;
        NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(G_ID_UGUI.RECONNECTING_DLG);
        SendPacket.GetInstance().FlushQueue();
    }

    public void OnReloginFailed()
    {
        m_bReconnecting = false;
        m_bWaitingEncryptKey = false;
        NmMainFrameWork.m_instance.ShowDisconnectedDialogue(false, false, false, string.Empty);
    }
}
