/*
 * Inspector-set references for the patch swap dialog's header, cancel and OK buttons, notice text,
 * from and to soldier views, patch image and star colour; Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class PatchSwapDlg_Controls : MonoBehaviour
{
	// Header
	public Text		m_txtHeader;
	public Button	m_btnClose;

	// Notice
	public Button	m_btnCancel;
	public Button	m_btnOk;
	public Text		m_txtNotice;

	// Transition
	public GameObject	m_objFromSoldier;
	public GameObject	m_objToSoldier;
	public RawImage		m_imgPatch;
	public Color		m_clrSoldierStarOff;

	// Unity Methohd
	// ------------------------------------
	void Start()
	{

	}

	void Update()
	{

	}
}
