/*
 * Inspector references for a selector dialog: a header, a close button, and button and toggle
 * template objects.
 */
using UnityEngine;
using UnityEngine.UI;
using GAME;
using PROTOCOL.GAME;

public class CheatSelectorDlg_Controls : MonoBehaviour {
	public Text m_txtHeader;
	public Button m_btnClose;
	public GameObject m_objButtonTemplate;
	public GameObject m_objToggleTemplate;

	void Start () {
	}

	void Update () {
	}
}
