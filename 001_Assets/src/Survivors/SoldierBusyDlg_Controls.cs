/*
 * Holds references assigned on the soldier-busy panel: OK, cancel and close buttons, message
 * labels, one icon per squad type with on and off colors, and the soldier's name, level, object
 * and unlit star color.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoldierBusyDlg_Controls : MonoBehaviour {
	public Button m_btnOK;
	public Button m_btnCancel;
	public Button m_btnClose;

	public Text m_lblHeader;

	public Text m_lblSoldierInSquads;
	public Text m_lblRemovedAutomatically;

	public Text m_lblAreYouSure;

	// Squads
	public Image m_imgCampaignSquad;
	public Image m_imgRaidAttackSquad;
	public Image m_imgRaidDefenseSquad;

	public Color m_clrSquadOn;
	public Color m_clrSquadOff;

	// soldier
	public Text m_txtSoldierName;
	public Text m_txtSoldierLevel;
	public GameObject m_goSoldier;

	public Color m_clrSoldierStarOff;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
