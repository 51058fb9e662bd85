/*
 * A plain notice popup. SetComponent finds the fade background, title, note and second cancel
 * button by object name; the background and that button both close the form, and SetData fills the
 * two labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class MsgBox_NoEventDlg_UGUI : Form_UGUI
{
	protected Button m_btnExit;

    private Text m_LbTitle;
    private Text m_LbNote;
    private Button m_btnCancel2;

    public MsgBox_NoEventDlg_UGUI(){}

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/DLG_UGUI/Main/msg_satellite_noEvent", FormLayer_UGUI.MESSAGEBOX);
    }

    public override void SetComponent()
    {
        Transform[] trList = Panel.GetComponentsInChildren<Transform>(true);
        foreach( Transform t in trList )
        {
            switch(t.name)
            {
            case "Blackfade":
                m_btnExit = t.GetComponent<Button>();
                break;
            case "TitleText":
                m_LbTitle = t.GetComponent<Text>();
                break;
            case "NoteText":
                m_LbNote = t.GetComponent<Text>();
                break;
            case "CancelButton2":
                m_btnCancel2 = t.GetComponent<Button>();
                break;
            }
        }

        // Only the background is null-checked; the cancel button and both labels are used
        // unchecked, so they must exist in the prefab.
        if (m_btnExit != null)
        {
            m_btnExit.onClick.AddListener(delegate () { Close(); });
        }

        m_btnCancel2.onClick.AddListener(delegate () { BtnMsg_Cancel2(); });
    }

    /// <summary>
    /// Must run after SetComponent, since the labels are assigned there.
    /// </summary>
    public void SetData(string title, string note)
	{
		m_LbTitle.text = title;
		m_LbNote.text = note;
	}

    private void BtnMsg_Cancel2()
    {
        Close();
    }
}
