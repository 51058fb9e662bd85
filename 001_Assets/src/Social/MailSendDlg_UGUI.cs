/*
 * Mail compose popup. InitializeComponent loads the panel and fills the fixed labels, and
 * SetComponent shows the popup and routes the background, close and discard buttons to OnClose.
 * SetMode then picks how the send button behaves. The recipient and message can be filled from
 * outside through SetRecipient, SetDefaultMessage or SendData before the mode is set. Pressing
 * send opens an OK/Cancel confirmation; its OK callback builds a mailbox send request from the two
 * text fields, sends it and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

///////////////////////////////////////////////////////////////////////
public class MailSendDlg_UGUI : Form_UGUI
{
    /// <summary>
    /// SetMode accepts only values from NORMAL (0) up to but not including MAX (4), so MAX is a
    /// bound and not a mode.
    /// </summary>
    public enum eMAILSEND_MODE
    {
        NORMAL    =0,
        CLAN,
        REQUEST,
        REPLY,

        MAX,
    }

    protected eMAILSEND_MODE    m_eMode;

    private MailSendDlg_Controls m_controls;

    /// <summary>
    /// Set by SendData. Only NORMAL mode copies it into the recipient field, and only when SetMode
    /// runs after SendData.
    /// </summary>
    private string m_strRecipient = null;

    /// <summary>
    /// Form to show again when this dialog closes; INVALID means no form is reopened.
    /// </summary>
    private G_ID_UGUI m_showOnClose = G_ID_UGUI.INVALID;

    ///////////////////////////////////////////////////////////////////////
    public MailSendDlg_UGUI()
        : base() 
    {
    }

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Social/Compose_Message", FormLayer_UGUI.MAIN);

        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_POPUP;

        m_controls = Panel.GetComponent<MailSendDlg_Controls>();

        m_controls.m_txtTitle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202017");

        m_controls.m_txtBtnSend.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202016");
        m_controls.m_txtBtnDiscard.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202015");

        m_controls.m_txtTapToEnter.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("506");
    }

    public override void SetComponent()
    {
        Show();

        if (m_controls.m_btnBg != null)
        {
            m_controls.m_btnBg.onClick.AddListener(OnClose);
        }

        if (m_controls.m_btnClose != null)
        {
            m_controls.m_btnClose.onClick.AddListener(OnClose);
        }

        if (m_controls.m_btnDiscard != null)
        {
            m_controls.m_btnDiscard.onClick.AddListener(OnClose);
        }
    }

    ///////////////////////////////////////////////////////////////////////
    public void SetMode(eMAILSEND_MODE eMode)
    {
        // Out-of-range values, such as a cast 4 or -1, are ignored and leave the current mode and
        // listeners unchanged.
        if (eMode < eMAILSEND_MODE.NORMAL || eMode >= eMAILSEND_MODE.MAX)
            return;

        m_eMode = eMode;

        SetData();	
    }

    ///////////////////////////////////////////////////////////////////////
    public void SetData()
    {
        // Each send-capable mode registers a lambda that hands a different sender to the
        // confirmation box: REPLY and NORMAL use SendMessage, and CLAN uses SendClanMail. REQUEST
        // adds no send listener.
        switch (m_eMode)
        {
            case eMAILSEND_MODE.REPLY:
                {
                    if(m_controls.m_btnSend != null)
                    {
                        m_controls.m_btnSend.onClick.AddListener(() => { OnSendMessage(SendMessage); });
                    }
                }
                break;
            case eMAILSEND_MODE.NORMAL:
                {
                    if(m_controls.m_btnSend != null)
                    {
                        m_controls.m_btnSend.onClick.AddListener(() => { OnSendMessage(SendMessage); });
                    }

                    if(!string.IsNullOrEmpty(m_strRecipient))
                    {
                        m_controls.m_txtPlayerName.text = m_strRecipient;
                    }
                }
                break;
            case eMAILSEND_MODE.CLAN:
                {
                    if(m_controls.m_btnSend != null)
                    {
                        m_controls.m_btnSend.onClick.AddListener(() => { OnSendMessage(SendClanMail); });
                    }

                    // In clan mode the recipient field shows the guild name, which SendClanMail
                    // then copies into the receiver name.
                    m_controls.m_txtPlayerName.text = NrTSingleton<NewGuildManager>.Instance.GetGuildName();
                }
                break;
            case eMAILSEND_MODE.REQUEST:
                {
                    
                }
                break;
        }
    }
    
    ///////////////////////////////////////////////////////////////////////
    public void SendData(string strRecipient)
    {
        m_strRecipient = strRecipient;
    }

    void SelectClanMemberRecipient(object obj)
    {
    }
    
    void OnClickClan()
    {
    }

    void OnClickSearch()
    {
    }

    void OnClickFriends()
    {
    }

    /// <summary>
    /// The registered form is shown before the base close runs.
    /// </summary>
    public override void OnClose()
    {
        if (m_showOnClose != G_ID_UGUI.INVALID)
        {
            NrTSingleton<FormsManager_UGUI>.Instance.Show(m_showOnClose);
        }

        base.OnClose();

        Close();
    }
    
    public void ShowOnClose(G_ID_UGUI id)
    {
        m_showOnClose = id;
    }
    
    void SendMessage(object obj)
    {
        PROTOCOL.GAME.GS_MAILBOX_SEND_REQ       req = new PROTOCOL.GAME.GS_MAILBOX_SEND_REQ();
        
        // The recipient name is lowercased before it is copied into the request field; the message
        // is copied as typed.
        TKString.StringChar(m_controls.m_txtPlayerName.text.ToLower(), ref req.szRecvCharName);
        TKString.StringChar(m_controls.m_inputMessage.text, ref req.szComment);

        // Single-recipient mail charged the normal fee, with no money and no attached item
        // (POS_NULL position, item slot -1).
        req.nRecvType = (int)GAME.EmMAIL_RECV_TYPE.EMMAIL_REV_SINGLE;
        req.i8Push = 0;
        req.nMoney = 0;
        req.nFee = (int)GAME.FixedData.MAIL_NORMAL_FEE;
        req.nPosType = (int)GAME.EmPOSITION.POS_NULL;
        req.sPosItem = -1;
        
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_MAILBOX_SEND_REQ, req);

        Close();
    }
        
    void SendClanMail(object obj)
    {
        PROTOCOL.GAME.GS_MAILBOX_SEND_REQ       req = new PROTOCOL.GAME.GS_MAILBOX_SEND_REQ();

        TKString.StringChar(m_controls.m_txtPlayerName.text.ToLower(), ref req.szRecvCharName);
        TKString.StringChar(m_controls.m_inputMessage.text, ref req.szComment);

        // Guild-wide mail uses the same request shape as SendMessage, but with the guild receive
        // type and no fee.
        req.nRecvType = (int)GAME.EmMAIL_RECV_TYPE.EMMAIL_REV_GUILD;
        req.i8Push = 0;
        req.nMoney = 0;
        req.nFee = 0;
        req.nPosType = (int)GAME.EmPOSITION.POS_NULL;
        req.sPosItem = -1;

        PROTOCOL.SendPacket.GetInstance().SendObject((PROTOCOL.GAME.ID.eGAME_PACKET_ID)GAME.NkOpcode.GS_MAILBOX_SEND_REQ, req);

        Close();
    }

    public void SetCharacterList(int charCount, ref GAME.CHAR_SEARCH_INFO[] charInfo)
    {

    }

    void OnSendMessage(YesDelegate yesDelegate)
    {
        // The passed sender runs only as the OK callback, so nothing is sent if the player
        // cancels.
        MsgBoxDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG) as MsgBoxDlg_UGUI;
        dlg.SetMsg(yesDelegate, null, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19971"), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19972"), eMsgType.MB_OK_CANCEL);
    }

    public void SetRecipient(string recipient)
    {
        m_controls.m_txtPlayerName.text = recipient;

        // Moves focus to the message input once the name is filled.
        m_controls.m_ifMessage.Select();
    }
    
    public void SetDefaultMessage(string message)
    {
        // Null keeps the text already in the field; an empty string clears it.
        if(message != null)
        {
            m_controls.m_inputMessage.text = message;
        }
    }

    void SetRecipientCallback(object obj)
    {
        GenericSelectionInfo cInfo = obj as GenericSelectionInfo;
        SetRecipient(cInfo.name);
    }

    public void SetClanFlag()
    {
    }
}
