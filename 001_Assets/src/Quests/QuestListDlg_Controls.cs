/*
 * Holds the Inspector-assigned header, completion counters, per-category quest panels, empty-list
 * text, and the enabled and disabled abandon buttons with their labels for a quest list dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestListDlg_Controls : MonoBehaviour
{
	public Text m_txtHeaderText;
	public Button m_btnClose;
	
	public Text m_txtNumCompCurr;
	public Text m_txtNumCompTotal;

	public GameObject m_objContentPanel;
	public GameObject m_objEventQuest;
	public GameObject m_objInProgQuest;
	public GameObject m_objCompletedQuest;
	public Text m_txtNone;
	
	public Button m_btnAbandon;
	public Button m_btnAbandonDisabled;
	
	public Text m_txtAbandonText;
	public Text m_txtAbandonDisabledText;
	
	void Start ()
	{
	}

	void Update ()
	{
	}
}
