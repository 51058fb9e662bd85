/*
 * A purchase-confirmation popup on the MESSAGEBOX layer that shows a title, two note texts and a
 * rank image, with confirm and cancel buttons. SetComponent finds the child objects by name and
 * wires their clicks; SetMsg adds the yes callback, fills the texts and shows the popup; SetSprite
 * swaps the rank image. Confirm runs the stored yes callback and closes unless
 * OkEventImmediatelyClose was set to false. Cancel runs the no callback if there is one and always
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;
using PROTOCOL;

public class MsgBox_ConfirmPurchaseDlg_UGUI : Form_UGUI
{
    protected Button m_btnExit;

	private YesDelegate     m_YesDelegate;
	private NoDelegate      m_NoDelegate;
	private object          m_oYesObject;
	private object          m_oNoObject;

	private Text m_LbTitle;
	private Text m_LbNote;
    private Text m_LbNote1;
    private Button m_btnOK;
    private Button m_btnCancel;
    private Image m_image;

	private float   m_fAutoCloseTime;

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

    private string strOKText = string.Empty;
    private string strCancelText = string.Empty;

    public override void InitializeComponent()
	{
		m_YesDelegate = null;
		m_oYesObject = null;

		m_YesDelegate = null;
		m_oNoObject = null;

		InstantiatePanel("Mobile/DLG_UGUI/Main/msg_satellite_confirm", FormLayer_UGUI.MESSAGEBOX);
    }

	public override void SetComponent()
	{
        Transform[] transforms = Panel.GetComponentsInChildren<Transform>(true);
        foreach ( Transform transform in transforms )
        {
            switch ( transform.name )
            {
                // The child "Blackfade" is optional; it is null-checked below, while the other
                // children are assumed to be present.
                case "Blackfade"     : m_btnExit     = transform.GetComponent<Button>(); break;
                case "TitleText"     : m_LbTitle     = transform.GetComponent<Text>(); break;
                case "NoteText"      : m_LbNote      = transform.GetComponent<Text>(); break;
                case "NoteText 1"    : m_LbNote1     = transform.GetComponent<Text>(); break;
                case "ConfirmButton" : m_btnOK       = transform.GetComponent<Button>(); break;
                case "CancelButton"  : m_btnCancel   = transform.GetComponent<Button>(); break;
                case "Rank"          : m_image       = transform.GetComponent<Image>(); break;
            }
        }

        if ( m_btnExit      != null ) m_btnExit.onClick.AddListener     ( Close );
        m_btnOK.onClick.AddListener     ( BtnMsg_OK );
        m_btnCancel.onClick.AddListener ( BtnMsg_Cancel );
    }

    public void SetMsg(YesDelegate a_deYes, object a_oObject, string title, string message, string rankText, eMsgType type)
	{
        if ( a_deYes != null )
        {
            // The callback is added with +=, not assigned, so each SetMsg call on the same
            // instance adds another handler and confirm then runs all of them.
            m_YesDelegate += a_deYes;
        }

        if ( a_oObject != null )
        {
            m_oYesObject = a_oObject;
        }

        m_LbTitle.text      = title;
        m_LbNote.text       = message;
        m_LbNote1.text      = rankText;

        Show();
	}

    public void SetSprite(Sprite img)
    {
        // The sprite goes to the child named "Rank".
        m_image.sprite = img;
    }

    private void BtnMsg_OK()
    {
        if ( m_YesDelegate != null)
        {
            m_YesDelegate( m_oYesObject );
        }

        if ( m_bOkEventImmediatelyClose )
        {
            Close();
        }
    }

    private void BtnMsg_Cancel()
    {
        if ( m_NoDelegate != null )
        {
            m_NoDelegate( m_oNoObject );
        }

        Close();
    }
}
