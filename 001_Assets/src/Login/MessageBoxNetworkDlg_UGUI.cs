/*
 * Shows login and network error popups and reports each message to analytics. InitializeComponent
 * loads the popup on the system-message layer, resets the first-time-user flow and hides the
 * loading image, and SetComponent wires Quit to end the application. A caller then picks one Set
 * method, which fills in the icon and body text and decides what Retry does. SetDisconnect checks
 * IPv4 and connectivity asynchronously, maps the last login funnel step to a message and a numeric
 * code, then logs and uploads that code. The static BANNED and FAILDNS flags let other code steer
 * which message SetDisconnect shows.
 */
using UnityEngine;
using System;
using System.Reflection;

using UnityEngine.UI;

public class MessageBoxNetworkDlg_UGUI : Form_UGUI
{
    /// <summary>
    /// When set, SetDisconnect shows the banned message instead, and both SetBanned and
    /// SetBlacklist clear it again.
    /// </summary>
    public static bool BANNED = false;
    /// <summary>
    /// Read only when the failure happened at the start step, where it swaps the login-server
    /// message for the DNS one and code 10000 for 9999.
    /// </summary>
    public static bool FAILDNS = false;
    
    private const string str_failInternet = "An Internet connection is required to play State of Chaos. Please check your Wi-Fi or cellular data settings and try again.";
    private const string str_failDNS = "Unable to resolve DNS, please try again later.";
    private const string str_failLS = "Could not connect to login server, please try again later.";
    private const string str_failGS = "Could not login to game server, please try again later.";
    private const string str_failWS = "Could not login to world server, please try again later.";
    private const string str_failCS = "Could not login to social server, please try again later.";
    private const string str_failDLC = "Could not download additional content, please try again later.";
    private const string str_failGeneral = "There was a problem with your login request, please try again later.";
    private const string str_failMaintenance = "Servers are down for maintenance, please try again later.";
    private const string str_failBanned = "This user account has been banned. Please contact customer support for more information.";
    private const string str_failUpdate = "Your game client is out of date, please update and try again.";
    private const string str_lowMemoryFailure = "Your device does not have enough storage to play State of Chaos. Please clear some space and try again.";
    private const string str_failNotCompatible = "This is an unsupported device. State of Chaos cannot run.";
    private const string str_checkingNetwork = "Checking Network Connection.";
    private const string str_natip64 = "Please fix network.  It does not support NAT64 correctly.";

    /// <summary>
    /// Component on the popup prefab that holds the buttons, icon and body text every Set method
    /// writes to.
    /// </summary>
    private MessageBox_NetworkDlg_Controls m_controls;

    public MessageBoxNetworkDlg_UGUI()
    {
    }

    public override void InitializeComponent()
    {
        //prefab load
        InstantiatePanel("Mobile/GUI/Popup_Error", FormLayer_UGUI.SYSTEMMESSAGE);
        m_controls = Panel.GetComponent<MessageBox_NetworkDlg_Controls>();
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;

        //login fail reset
        NrTSingleton<FtueSystem.Manager>.Instance.Reset();
        NrLoadPageScreen.ShowHideLoadingImg(false, NrLoadPageScreen.eLoadingTextType.MISC);
    }
    
    public override void SetComponent()
    {
        m_controls.m_btnQuit.onClick.AddListener(OnQuit);
    }
    
    public void SetNoConnection()
    {
        // Replaces the body text, then appends code 5000.
        m_controls.m_txtErrorBody.text = str_failInternet;

        AddErrorCode(5000);
    }

    public void AddErrorCode(int code)
    {
        // Appends rather than replaces, so the body must already be set. The code is zero-padded
        // to five digits, so 5000 shows as [Code: 05000]. The whole text, code included, is sent
        // to analytics.
        m_controls.m_txtErrorBody.text += "\n[Code: " + code.ToString("00000") + "]";
        NrTSingleton<Analytics>.Instance.SendErrorMessageEvent(m_controls.m_txtErrorBody.text);
    }

    public void SetDisconnect()
    {
        // A pending ban takes precedence over any disconnect message.
        if (BANNED)
        {
            SetBanned();
            return;
        }

        // Retry closes this popup and starts an automatic reconnect.
        m_controls.m_btnRetry.onClick.AddListener(OnExit);

        m_controls.m_imgErrorIcon.sprite = SpriteSheetCommon.GetLoginErrorSprite(SpriteSheetCommon.eLoginErrorType.eLoginErrorType_DC);

        // With no reachability, the message and code 5000 are set at once and no network check
        // runs.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            SetNoConnection();
        }
        else
        {
            // Placeholder text that stays until both asynchronous checks have called back.
            m_controls.m_txtErrorBody.text = (str_checkingNetwork);
            // The IPv4 check runs first, and its result is captured for use inside the
            // connectivity callback.
            NmMainFrameWork.m_instance.CheckNetworkIPv4((bool bIPV4) =>
            {
                NmMainFrameWork.m_instance.CheckNetwork((bool bConnected) =>
                {
                    // The last funnel step reached before the failure decides the base message and
                    // code: each group of steps has its own block from 10000 to 24000, and unknown
                    // steps get 90000.
                    eFunnelStep lastFunnelStep = NrTSingleton<StateTracker>.Instance.GetLastFunnelStep();
                    int errorCode = 0;

                    switch (lastFunnelStep)
                    {
                        case eFunnelStep.eFunnelStep_START:
                            m_controls.m_txtErrorBody.text = str_failLS;
                            errorCode = 10000;
                            if (FAILDNS)
                            {
                                m_controls.m_txtErrorBody.text = str_failDNS;
                                errorCode = 9999;
                            }

                            break;
                        case eFunnelStep.eFunnelStep_LS_ENCRYPTKEY_NFY:
                        case eFunnelStep.eFunnelStep_LS_LOGIN_USER_ACK:
                            m_controls.m_txtErrorBody.text = str_failDLC;
                            errorCode = 12000;
                            break;
                        case eFunnelStep.eFunnelStep_DLC_URL_ACK:
                        case eFunnelStep.eFunnelStep_DLC_EXTERNAL_STORAGE_SPACE_CHECK:
                            m_controls.m_txtErrorBody.text = str_failDLC;
                            errorCode = 14000;
                            break;
                        case eFunnelStep.eFunnelStep_DLC_COMPLETE:
                        case eFunnelStep.eFunnelStep_WORLD_URL_REQ:
                            m_controls.m_txtErrorBody.text = str_failWS;
                            errorCode = 16000;
                            break;
                        case eFunnelStep.eFunnelStep_LS_WORLD_URL_ACK:
                            m_controls.m_txtErrorBody.text = str_failWS;
                            errorCode = 18000;
                            break;
                        case eFunnelStep.eFunnelStep_WS_ENCRYPTKEY_NFY:
                        case eFunnelStep.eFunnelStep_WS_CLIENT_VERIFY_ACK:
                        case eFunnelStep.eFunnelStep_WS_CONNECT:
                            m_controls.m_txtErrorBody.text = str_failCS;
                            errorCode = 20000;
                            break;
                        case eFunnelStep.eFunnelStep_WS_USER_LOGIN_ACK:
                        case eFunnelStep.eFunnelStep_PREPARE_GAME:
                            m_controls.m_txtErrorBody.text = str_failGS;
                            errorCode = 22000;
                            break;
                        case eFunnelStep.eFunnelStep_FINISHED_PREPARING_GAME:
                            m_controls.m_txtErrorBody.text = str_failGeneral;
                            errorCode = 24000;
                            break;
                        default:
                            m_controls.m_txtErrorBody.text = str_failGeneral;
                            errorCode = 90000;
                            Debug.LogError("Unknown login failure step!");
                            break;
                    }

                    // Connectivity and IPv4 results change only the text and keep the step-based
                    // code; having no connection takes precedence over the NAT64 message.
                    if (bConnected == false)
                    {
                        m_controls.m_txtErrorBody.text = str_failInternet;
                    }
                    else if (bIPV4 == false)
                    {
                        m_controls.m_txtErrorBody.text = str_natip64;
                    }

                    // Codes above 10000 get the funnel step's enum value added, so the code also
                    // identifies the exact step, while the start step's 10000 or 9999 stay
                    // unchanged. For example, a failure at the world URL ack becomes 18000 plus
                    // that step's value.
                    if (errorCode > 10000)
                    {
                        errorCode += (int)lastFunnelStep;
                    }

                    Debug.Log(NmMainFrameWork.GetPrettyName(MethodInfo.GetCurrentMethod()) + " errorCode = " + errorCode);

                    // The final code is uploaded with the log, recorded as crash-reporter
                    // breadcrumbs along with the message, and appended to the body before a
                    // handled exception is logged.
                    NmMainFrameWork.m_instance.UploadLog(errorCode);
                    
                    Crittercism.LeaveBreadcrumb(NmMainFrameWork.GetPrettyName(MethodInfo.GetCurrentMethod()) + " errorCode = " + errorCode);
                    Crittercism.LeaveBreadcrumb(NmMainFrameWork.GetPrettyName(MethodInfo.GetCurrentMethod()) + " " + m_controls.m_txtErrorBody.text);
                    AddErrorCode(errorCode);
                    Crittercism.LogHandledException(new Exception("Disconnect"));
                });
            });
        }
    }

    public void SetBanned()
    {
        // Retry is hidden, so only Quit remains.
        m_controls.m_btnRetry.gameObject.SetActive(false);

        m_controls.m_imgErrorIcon.sprite = SpriteSheetCommon.GetLoginErrorSprite(SpriteSheetCommon.eLoginErrorType.eLoginErrorType_BANNED);
        m_controls.m_txtErrorBody.text = (str_failBanned);
        // Cleared here so the next disconnect is not treated as a ban again.
        BANNED = false;
        NrTSingleton<Analytics>.Instance.SendErrorMessageEvent(str_failBanned);
    }

    public void SetBlacklist()
    {
        m_controls.m_btnRetry.gameObject.SetActive(false);

        m_controls.m_imgErrorIcon.sprite = SpriteSheetCommon.GetLoginErrorSprite(SpriteSheetCommon.eLoginErrorType.eLoginErrorType_BANNED);
        // Blacklisted devices get the unsupported-device message under the banned icon, with no
        // Retry.
        m_controls.m_txtErrorBody.text = (str_failNotCompatible);
        BANNED = false;
        NrTSingleton<Analytics>.Instance.SendErrorMessageEvent(str_failNotCompatible);
    }

    public void SetLowMemory()
    {
        // Low storage also uses the banned icon, but Retry stays and leads to a relogin.
        m_controls.m_btnRetry.onClick.AddListener(OnExit);

        m_controls.m_imgErrorIcon.sprite = SpriteSheetCommon.GetLoginErrorSprite(SpriteSheetCommon.eLoginErrorType.eLoginErrorType_BANNED);
        m_controls.m_txtErrorBody.text = (str_lowMemoryFailure);
        NrTSingleton<Analytics>.Instance.SendErrorMessageEvent(str_lowMemoryFailure);
    }
    
    public void SetMaintenance(string strMaintenance)
    {
        // The maintenance text comes from the caller rather than a constant.
        m_controls.m_btnRetry.onClick.AddListener(OnExit);

        m_controls.m_imgErrorIcon.sprite = SpriteSheetCommon.GetLoginErrorSprite(SpriteSheetCommon.eLoginErrorType.eLoginErrorType_MAINTENANCE);
        m_controls.m_txtErrorBody.text = (strMaintenance);
        NrTSingleton<Analytics>.Instance.SendErrorMessageEvent(strMaintenance);
    }

    public void SetUpdate()
    {
        m_controls.m_imgErrorIcon.sprite = SpriteSheetCommon.GetLoginErrorSprite(SpriteSheetCommon.eLoginErrorType.eLoginErrorType_UPDATE);
        m_controls.m_txtErrorBody.text = (str_failUpdate);
        // Quit is hidden and Retry is relabelled UPDATE, opening the store instead of relogging.
        m_controls.m_btnQuit.gameObject.SetActive(false);

        m_controls.m_btnRetry.onClick.AddListener(OnClickUpdate);
        m_controls.m_btnRetry.transform.Find("btn_txt").GetComponent<Text>().text = ("UPDATE");

        NrTSingleton<Analytics>.Instance.SendErrorMessageEvent(str_failUpdate);
    }

    public override void Update()
    {
        base.Update();
    }

    void OnQuit()
    {
        NrTSingleton<Analytics>.Instance.SendActivityMessage(eActivityType.eAcitvityType_ERROR_MESSAGE_QUIT);
        Application.Quit();
    }
    private void OnClickUpdate()
    {   
        // Android and iOS open their store pages, and any other platform just quits.
        if(Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.belsalin.stateofchaos");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("https://itunes.apple.com/app/id1136832561");
        }
        else
        {
            Application.Quit();
        }
    }
    void OnExit()
    {
        // Records the relogin choice, closes this popup, then asks the auto-relogin singleton to
        // reconnect.
        NrTSingleton<Analytics>.Instance.SendActivityMessage(eActivityType.eActivityType_ERROR_MESSAGE_RELOGIN);
        Close();
        NrTSingleton<NkAutoRelogin>.Instance.AttemptReconnect();
    }
}
