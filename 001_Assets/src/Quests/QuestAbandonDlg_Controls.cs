/*
 * Holds the Inspector-assigned buttons, body texts and info panels that the quest-abandon dialog
 * form reads and wires up.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestAbandonDlg_Controls : MonoBehaviour 
{
	public Button m_btnAbandon;
	public Button m_btnCancel;
	public Button m_btnClose;
	
	// Body text
	public Text m_txtBody;
	public Text m_txtLowerBody;

	public GameObject m_objQuestInfo;
	public GameObject m_objSoldierInfo;
	
	void Start () 
	{
	}
	
	void Update () 
	{
	}
}
