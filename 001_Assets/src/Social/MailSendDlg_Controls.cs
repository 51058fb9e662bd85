/*
 * Holds the Inspector-assigned references for the mail compose dialog: caption texts, close, send
 * and discard buttons, recipient name and message input.
 */
using UnityForms;
using UnityEngine;
using UnityEngine.UI;

public class MailSendDlg_Controls : MonoBehaviour
{
  public Text m_txtTitle;
  public Text m_txtBtnSend;
  public Text m_txtBtnDiscard;
  public Text m_txtTapToEnter;

  public Button m_btnBg;
  public Button m_btnClose;
  public Text m_txtPlayerName;
  public Button m_btnSend;
  public Button m_btnDiscard;

  public InputField m_ifMessage;
  public Text m_inputMessage;

  void Start()
  {
  }

  void Update()
  {
  }
}
