/*
 * A confirmation popup on the message-box layer. SetComponent finds the note and two buttons under
 * the "Delete Message" object. SetMsg stores callbacks with their arguments, sets the note and
 * shows the form. Each button invokes its stored callback with its object, and Cancel always
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MsgBox_MailConfirmationDlg_UGUI : Form_UGUI
{
	private YesDelegate m_YesDelegate;
	private NoDelegate m_NoDelegate;

	private object m_oYesObject;
	private object m_oNoObject;

    private string strOKText = string.Empty;
    private string strCancelText = string.Empty;

    private Text m_LbNote;
    private Button m_btnOK;
    private Button m_btnCancel;

    private float m_fAutoCloseTime = 0f;
    public float AutoCloseTime
    {
        get { return m_fAutoCloseTime; }
        set { m_fAutoCloseTime = value; }
    }

    /// <summary>
    /// Defaults to true; when set false, OK runs the yes callback but leaves the dialog open.
    /// </summary>
    private bool m_bOkEventImmediatelyClose = true;
    public bool OkEventImmediatelyClose
    {
        set { m_bOkEventImmediatelyClose = value; }
    }

	public MsgBox_MailConfirmationDlg_UGUI(){}

    public override void InitializeComponent()
	{
		m_YesDelegate = null;
		m_oYesObject = null;
		m_NoDelegate = null;
		m_oNoObject = null;

        InstantiatePanel("Mobile/DLG_UGUI/Social/msg_inbox", FormLayer_UGUI.MESSAGEBOX);
	}

    public override void SetComponent()
    {
        Transform[] trList = Panel.GetComponentsInChildren<Transform>(true);
        foreach( Transform t in trList )
        {
            switch(t.name)
            {
            case "Delete Message":
                // These children must exist under "Delete Message", since GetComponent is chained
                // on FindChild's result.
                m_LbNote = t.FindChild("NoteText").GetComponent<Text>();
                m_btnOK = t.FindChild("ConfirmButton").GetComponent<Button>();
                m_btnCancel = t.FindChild("CancelButton").GetComponent<Button>();
                break;
            }
        }

        m_btnOK.onClick.AddListener(delegate () { BtnMsg_OK(); });
        m_btnCancel.onClick.AddListener(delegate () { BtnMsg_Cancel(); });
    }

    public void SetMsg(YesDelegate a_deYes, object a_oYesObject, NoDelegate a_deNo, object a_oNoObject, string message)
	{
		if(a_deYes != null){
			// += combines delegates, so a second SetMsg without InitializeComponent runs both
			// callbacks on one press; null arguments keep earlier values.
			m_YesDelegate += a_deYes;
		}
		if(a_oYesObject != null){
			m_oYesObject = a_oYesObject;
		}
		if(a_deNo != null){
			m_NoDelegate += a_deNo;
		}
		if(a_oNoObject != null){
			m_oNoObject = a_oNoObject;
		}

		m_LbNote.text = message;

		Show();
	}

    private void BtnMsg_OK()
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
}
