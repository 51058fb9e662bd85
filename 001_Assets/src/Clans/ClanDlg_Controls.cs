/*
 * Holds references to the controls of the main clan dialog, assigned on the prefab so that form
 * code can reach them without searching by name. The groups are the heading, the clan summary, the
 * action buttons, three tabs (members, districts and pending requests) each with a toggle, a
 * container and a row template, and the settings buttons. Start and Update are empty, so the
 * component adds no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClanDlg_Controls : MonoBehaviour
{
	// heading
	public Text m_txtHeader;
	public Button m_btnClose;
	// header
	public Image m_imgClanBackground;
	public Image m_imgClanSigil;
	public Text m_txtClanName;
	public Text m_txtFoundingDate;
	public Text m_txtClanDescription;
	public Text m_txtLeaderLabel;
	public Text m_txtLeadernName;
	public Text m_txtReputationLabel;
	public Text m_txtReputationValue;
	public Text m_txtPowerLabel;
	public Text m_txtPowerValue;
	// buttons
	public Button m_btnJoin;
	public Text m_txtJoinButton;
	public Button m_btnSendMail;
	public Text m_txtSendMailButton;
	public Button m_btnLeave;
	public Text m_txtLeaveButton;
	public Button m_btnDisband;
	public Text m_txtDisbandButton;
	// members
	public Toggle m_togMembers;
	public Text m_txtMembers;
	public GameObject m_objMembers;
	public GameObject m_objPlayerTemplate;
	public Toggle m_togOnlineOnly;
	public Text m_txtOnlineOnlyLabel;
	public Button m_btnContribution;
	// districts
	public Toggle m_togDistricts;
	public Text m_txtDistricts;
	public GameObject m_objDistricts;
	public GameObject m_objDistrictTemplate;
	public Text m_txtDistrictLabel;
	public Text m_txtDistrictMemberLabel;
	public Text m_txtDistrictDepotLabel;
	// pending
	public Toggle m_togPending;
	public Text m_txtPending;
	public GameObject m_objPending;
	public GameObject m_objPendingTemplate;
	public Text m_txtPendingPlayerLabel;
	public Text m_txtPendingInstructionLabel;
	// settings
	public Button m_btnSettings;
	public Button m_btnAdmin;
	public Button m_btnEmblem;
	private void Start()
	{
	}

	private void Update()
	{
	}
}
