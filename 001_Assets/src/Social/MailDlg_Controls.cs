/*
 * Holds the Inspector-assigned parts of the inbox popup: title, close buttons, list scroll view,
 * empty-mail panel, row template and bottom buttons. MailDlg_UGUI takes this component from its
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailDlg_Controls : MonoBehaviour
{
    //=== Page ===
    public Text m_txtDialogTitle;

    //Top
    public Button m_btnClose;
    public Button m_btnBgClose;

    //Center
    public ScrollRect m_scrollView;
    public GameObject m_goNoMail;
    public Text m_txtNoMail;
    public GameObject m_goContentPanel;
    /// <summary>
    /// Row template. It is cloned once per mail group and kept when the list is cleared.
    /// </summary>
    public GameObject m_goMessage;

    //Bottom
    public GameObject m_goAdmin;
    public Text m_txtAdmin;
    public Button m_btnSendClan;
    public Text m_txtBtnSendClan;
    public Button m_btnDeleteRead;
    public Text m_txtBtnDeleteRead;

    public MailDlg_Controls()
    {
    }

    void Start()
    {
    }// End Function Start

    void Update()
    {
    }// End Function Update

}// End Class
