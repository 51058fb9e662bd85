/*
 * A general message box on the MESSAGEBOX layer, with title, body, OK and Cancel, plus callbacks
 * for yes and no. SetComponent finds the child objects by name, wires their clicks, resets the
 * buttons and hides the box. Callers then call one of the SetMsg overloads, which store the
 * callbacks and texts, choose which buttons show and call Show. OK runs the yes callback and
 * closes unless told not to. Cancel, and an auto-close time that has run out, both run the no
 * callback and close, while the background and close buttons only close.
 */
using UnityEngine;
using UnityEngine.UI;
using PROTOCOL;

public class MsgBoxDlg_UGUI : Form_UGUI
{
    /// <summary>
    /// Chooses the caption pair for the two buttons; any value that is not listed falls back to the
    /// OK/Cancel texts.
    /// </summary>
    public enum eButtonText_Type
    {
        BtnTextType_OkCancel = 0,
        BtnTextType_YesNo,
    };

    private YesDelegate     m_YesDelegate;
    private NoDelegate      m_NoDelegate;
    private object          m_oYesObject;
    private object          m_oNoObject;

    private Button m_btnBlackfade;
    private Button m_btnClose;

    private Text m_LbTitle;
    private Text m_LbNote;
    private Button m_btnCancel;
    private Button m_btnOk;
    
    /// <summary>
    /// An absolute Time.time value in seconds; 0 or less turns auto-close off.
    /// </summary>
    private float m_fAutoCloseTime;

    /// <summary>
    /// When false, OK runs its callback but leaves the box open, so the callback or the caller has
    /// to close it.
    /// </summary>
    private bool m_bOkEventImmediatelyClose = true;

    public float AutoCloseTime
    {
        get { return m_fAutoCloseTime; }
        set { m_fAutoCloseTime = value; }
    }

    public bool OkEventImmediatelyClose
    {
        set { m_bOkEventImmediatelyClose = value; }
    }

    public override void InitializeComponent()
    {
        m_YesDelegate = null;
        m_oYesObject = null;

        m_NoDelegate = null;
        m_oNoObject = null;

	    InstantiatePanel("Mobile/GUI/Popup", FormLayer_UGUI.MESSAGEBOX);
    }

	public override void SetComponent()
	{
        // The true argument includes inactive children, so buttons that start hidden are still
        // found; a missing name leaves its field null and the AddListener calls below would then
        // throw.
        Transform[] transforms = Panel.GetComponentsInChildren<Transform>(true);
        foreach (Transform transform in transforms)
        {
            switch (transform.name)
            {
                case "bg"                    : m_btnBlackfade    = transform.GetComponent<Button>(); break;
                case "btn_close"             : m_btnClose        = transform.GetComponent<Button>(); break;
                case "txt_header"            : m_LbTitle         = transform.GetComponent<Text>(); break;
                case "txt_body"              : m_LbNote          = transform.GetComponent<Text>(); break;
                case "btn_cancel"            : m_btnCancel       = transform.GetComponent<Button>(); break;
                case "btn_ok"                : m_btnOk           = transform.GetComponent<Button>(); break;
            }
        }

        // The background and close buttons call Close directly, so they skip the no callback.
        m_btnBlackfade.onClick.AddListener(Close);
        m_btnClose.onClick    .AddListener(Close);
        m_btnCancel.onClick   .AddListener(BtnMsg_Cancel);
        m_btnOk.onClick       .AddListener(BtnMsg_Confirm);

        Initialize();

		Hide();
	}

    public void Initialize()
    {
        m_btnCancel.gameObject.SetActive(false);
        m_btnOk.gameObject.SetActive(false);

        SetButtonText(eButtonText_Type.BtnTextType_OkCancel);
    }

    public void SetButtonText(eButtonText_Type textType)
    {
        switch ( textType )
        {
            case eButtonText_Type.BtnTextType_OkCancel:
                {
                    // Each button must have a child named "btn_txt" that carries a Text component.
                    m_btnOk.transform.FindChild("btn_txt").GetComponent<Text>().text     = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("10").ToUpper();
                    m_btnCancel.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("11").ToUpper(); 
                } break;
            case eButtonText_Type.BtnTextType_YesNo:
                {
                    m_btnOk.transform.FindChild("btn_txt").GetComponent<Text>().text     = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("320").ToUpper();
                    m_btnCancel.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("321").ToUpper();
                } break;
            default:
                {
                    m_btnOk.transform.FindChild("btn_txt").GetComponent<Text>().text     = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("10").ToUpper();
                    m_btnCancel.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("11").ToUpper();
                } break;
        }
    }

    /// <summary>
    /// checkboxText is dropped here; the call forwards without it.
    /// </summary>
    public void SetMsg(YesDelegate a_deYes, object a_oObject, NoDelegate b_deNo, object b_oObject, string title, string message, string checkboxText, eMsgType type)
    {
        SetMsg(a_deYes, a_oObject, b_deNo, b_oObject, title, message, type);
    }

    public void SetMsg(YesDelegate a_deYes, object a_oObject, NoDelegate b_deNo, object b_oObject, string title, string message, eMsgType type)
    {
        // A null no-callback or no-object leaves the one stored from an earlier call in place,
        // unlike the yes pair, which is always overwritten.
        if (b_deNo != null)
        {
            m_NoDelegate = b_deNo;
        }

        if (b_oObject != null)
        {
            m_oNoObject = b_oObject;
        }

        SetMsg(a_deYes, a_oObject, title, message, type);
    }

    public void SetMsg(YesDelegate a_deYes, object a_oObject, string title, string message, string checkboxText, eMsgType type)
    {
        SetMsg(a_deYes, a_oObject, title, message, type);
    }

    public void SetMsg(YesDelegate a_deYes, object a_oObject, string title, string message, eMsgType type)
    {
        if (a_deYes != null)
        {
            m_YesDelegate = a_deYes;
        }
        else
        {
            m_YesDelegate = null;
        }

        if (a_oObject != null)
        {
            m_oYesObject = a_oObject;
        }
        else
        {
            m_oYesObject = null;
        }

        // The button layout is set before the texts, and the box is then shown.
        SetMsgType(type);
        m_LbTitle.text = title;
        m_LbNote.text = message;

        Show();
    }

    private void SetMsgType(eMsgType type)
    {
        bool ok = false;
        bool can = false;
        bool checkbox = false;

        if (type == eMsgType.MB_OK)
        {
            ok = true;
        }
        else if (type == eMsgType.MB_OK_CANCEL)
        {
            can = true;
        }
        else if (type == eMsgType.MB_OK_CHECKBOX)
        {
            ok = true;
            checkbox = true;
        }
        else if (type == eMsgType.MB_OK_CANCEL_CHECKBOX)
        {
            can = true;
            checkbox = true;
        }

        // Cancel is shown only for MB_OK_CANCEL and MB_OK_CANCEL_CHECKBOX; OK is switched on for
        // every type.
        m_btnCancel.gameObject.SetActive(can);
        m_btnOk.gameObject.SetActive(true);
    }

    private void BtnMsg_Confirm()
    {
        if (m_YesDelegate != null)
        {
            m_YesDelegate(m_oYesObject);
        }

        if (m_bOkEventImmediatelyClose)
        {
            Close();
        }
    }

    private void BtnMsg_Cancel()
    {
        if (m_NoDelegate != null)
        {
            m_NoDelegate(m_oNoObject);
        }

        Close();
    }

    /// <summary>
    /// Like BtnMsg_Confirm, but closes even when OkEventImmediatelyClose is false.
    /// </summary>
    private void BtnMsg_Ok()
    {
        if (m_YesDelegate != null)
        {
            m_YesDelegate(m_oYesObject);
        }

        Close();
    }

    public override void OnClose()
    {
    }

    public override void Update()
    {
        // Fires once: the time is reset to 0 before the cancel path runs. For example, setting
        // AutoCloseTime to Time.time + 5 closes the box as a cancel about five seconds later.
        if (0 < m_fAutoCloseTime && m_fAutoCloseTime <= Time.time)
        {
            m_fAutoCloseTime = 0;
            BtnMsg_Cancel();
        }

        base.Update();
    }
}
