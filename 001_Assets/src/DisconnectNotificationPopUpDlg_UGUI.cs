/*
 * Shows a disconnect popup on the system-message layer, resets the FtueSystem manager and hides
 * the loading image. Pressing reconnect, or an Update within four seconds of
 * NmMainFrameWork.hasFocusTime, runs OnExit.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisconnectNotificationPopUpDlg_UGUI : Form_UGUI
{
    public Button m_btnReconnect;

    public DisconnectNotificationPopUpDlg_UGUI() {}
	
    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Disconnected", FormLayer_UGUI.SYSTEMMESSAGE);
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;

        GameObject reconBtn = Panel.transform.Find("Background/content/btn_reconnect").gameObject;
        m_btnReconnect = reconBtn.GetComponent<Button>();

        NrTSingleton<FtueSystem.Manager>.Instance.Reset();
        NrLoadPageScreen.ShowHideLoadingImg(false, NrLoadPageScreen.eLoadingTextType.MISC, "");
    }

    public override void SetComponent()
    {
        m_btnReconnect.onClick.AddListener(() =>
        {
            OnExit();
        });
        
        NrTSingleton<Analytics>.Instance.SendErrorMessageEvent("Disconnected");
    }
	
    public override void Update()
    {
        base.Update();
        if(Time.time - NmMainFrameWork.hasFocusTime < 4.0f)
        {
            // Moving hasFocusTime back four seconds makes the check fail on later frames, so one
            // focus timestamp triggers OnExit only once.
            NmMainFrameWork.hasFocusTime -= 4.0f;
            OnExit();
        }
    }

    private void OnExit()
    {
        NrTSingleton<Analytics>.Instance.SendActivityMessage(eActivityType.eActivityType_ERROR_MESSAGE_RELOGIN);
        Close();
        NrTSingleton<NkAutoRelogin>.Instance.AttemptReconnect();
    }
}
