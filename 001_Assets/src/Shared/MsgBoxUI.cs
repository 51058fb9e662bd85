// The old message box, as the old form manager hands it out: it fills the UGUI message box form (MSGBOX_DLG).
public class MsgBoxUI
{
	private MsgBoxDlg_UGUI m_kDlg;

	public MsgBoxUI(MsgBoxDlg_UGUI kDlg)
	{
		m_kDlg = kDlg;
	}

	public void SetMsg(YesDelegate a_deYes, object a_oObject, string title, string message, eMsgType type)
	{
		m_kDlg.SetMsg(a_deYes, a_oObject, title, message, type);
	}
}
