using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only holds the move-base dialog's widget references; the empty Start and Update add no
/// behaviour.
/// </summary>
public class MoveBaseDlg_Controls : MonoBehaviour {

	public Button m_btnClose;
	public Button m_btnOK;
	public Button m_btnCancel;
	public Button m_btnPaidOK;

	// header
	public Text m_lblHeader;

	// body
	public Text m_lblBody;

	// footer
	public Text m_lblOnceADayFree;
	public Text m_lblNextFreeMoveTime;
	public Text m_txtNextFreeMoveTime;
	public GameObject m_goNextFreeMoveTime;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
