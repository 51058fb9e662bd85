using UnityEngine;
using PROTOCOL;
using Teldetec.Framework.Stage;

/////////////////////////////////////////////////////////////////////////// class : NrMainSystem
// The account of the running session: the servers, the UUID it logged in with, and going back to the login.
public class NrMainSystem
{
    public string m_strWorldServerIP = string.Empty;
    public string m_strWorldServerPort = string.Empty;

    public string m_strUUID = string.Empty;

    // set while the game goes back to the login to log in again
    public bool m_ReLogin = false;

    public bool m_bIsBilling = false;

    private NrMainSystem()
    {
    }

    // the memory the game holds, in MB
    public long AppMemory
    {
        get { return System.GC.GetTotalMemory(false) / (1024 * 1024); }
    }

    public NkInputCommandManager GetInputManager()
    {
        return NrTSingleton<NkInputCommandManager>.Instance;
    }

    public void SetLatestPersonID(string strPersonID)
    {
        PlayerPrefs.SetString(NrPrefsKey.LATEST_PERSONID, strPersonID);
        PlayerPrefs.Save();
    }

    // Closes both connections and goes back to the login form; bAuto logs in again with the same UUID.
    public void ReLogin(bool bAuto)
    {
        m_ReLogin = true;
        NrTSingleton<NkAutoRelogin>.Instance.SetActivity(false);
        BaseNet_Game.GetInstance().Quit();
        BaseNet_Login.GetInstance().Quit();
        NrTSingleton<NkCharManager>.Instance.Init(true);

        NrTSingleton<FormsManager_UGUI>.Instance.CloseAll(true);
        StageSystem.SetStage(Scene.Type.LOGIN);
        MobileLoginDlg_UGUI loginDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MOBILE_LOGIN_DLG) as MobileLoginDlg_UGUI;
        if (null == loginDlg)
        {
            return;
        }

        loginDlg.SetUUID(m_strUUID);
        if (bAuto && m_strUUID.Length > 0)
        {
            loginDlg.Login();
        }
    }

    public void QuitGame()
    {
        NrTSingleton<NkAutoRelogin>.Instance.SetActivity(false);
        BaseNet_Game.GetInstance().Quit();
        BaseNet_Login.GetInstance().Quit();
        Application.Quit();
    }
}
