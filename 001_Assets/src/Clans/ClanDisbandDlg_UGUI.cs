/*
 * Popup in which the master chooses, by toggle, whether to disband the clan or leave it. The
 * confirm button starts swapped out for a disabled-looking button that only shows a notice, until
 * either toggle is switched on. m_bDisband holds the last choice made, and OnClickConfirm sends
 * either a delete or a leave request from it, then closes the popup. Control references come from
 * ClanDisbandDlg_Controls on the panel root.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityForms;
using PROTOCOL;
using PROTOCOL.GAME;

public class ClanDisbandDlg_Controls : MonoBehaviour
{
	public Text m_txtHeader;
	public Button m_btnClose;
	public Button m_btnCancel;
	public Text m_txtCancelButton;
	public Button m_btnConfirmDisabled;
	public Text m_txtConfirmDisabledButton;
	public Button m_btnConfirm;
	public Text m_txtConfirmButton;
	public Text m_txtBody;
	public Text m_txtWarning;
	public Toggle m_togPromote;
	public Text m_txtPromoteToggle;
	public Toggle m_togDisband;
	public Text m_txtDisbandToggle;
	private void Start()
	{
	}

	private void Update()
	{
	}
}

public class ClanDisbandDlg_UGUI : Form_UGUI
{
	private ClanDisbandDlg_Controls m_control;

	/// <summary>
	/// Defaults to false, so a confirm after choosing promote sends the leave request.
	/// </summary>
	private bool m_bDisband;

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Clans/Clan_Disband", FormLayer_UGUI.MAIN);
		ShowSceneType = FormsManager.FORM_TYPE_POPUP;
		m_control = Panel.GetComponent<ClanDisbandDlg_Controls>();
	}

	public override void SetComponent()
	{
		m_control.m_btnClose.onClick.AddListener(delegate
		{
			OnClickClose();
		});
		m_control.m_txtCancelButton.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("11").ToUpper();
		m_control.m_btnCancel.onClick.AddListener(delegate
		{
			OnClickClose();
		});
		m_control.m_txtConfirmDisabledButton.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("57").ToUpper();
		m_control.m_btnConfirmDisabled.onClick.AddListener(delegate
		{
			OnClickDisabled();
		});
		// Only the disabled confirm button is visible at first; one of the toggles below makes the
		// real one appear.
		m_control.m_btnConfirmDisabled.gameObject.SetActive(true);
		m_control.m_txtConfirmButton.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("57").ToUpper();
		m_control.m_btnConfirm.onClick.AddListener(delegate
		{
			OnClickConfirm();
		});
		m_control.m_btnConfirm.gameObject.SetActive(false);
		m_control.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19893");
		m_control.m_txtBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19891");
		m_control.m_txtWarning.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19892");
		m_control.m_txtPromoteToggle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19889");
		m_control.m_togPromote.onValueChanged.AddListener(delegate(bool isOn)
		{
			OnClickPromote(isOn);
		});
		m_control.m_txtDisbandToggle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19890");
		m_control.m_togDisband.onValueChanged.AddListener(delegate(bool isOn)
		{
			OnClickDisband(isOn);
		});
	}

	/// <summary>
	/// The delete request is sent only if the character is still the master at click time;
	/// otherwise nothing is sent for that choice, but the popup still closes.
	/// </summary>
	private void OnClickConfirm()
	{
		if (m_bDisband)
		{
			if (NrTSingleton<NewGuildManager>.Instance.IsMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID))
			{
				SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_NEWGUILD_DELETE_REQ);
			}
		}
		else
		{
			SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_NEWGUILD_MEMBER_LEAVE_REQ);
		}
		Close();
	}

	/// <summary>
	/// Clicked before any choice has been made; it only posts a system message and changes no
	/// state.
	/// </summary>
	private void OnClickDisabled()
	{
		Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("747"), SYSTEM_MESSAGE_TYPE.IMPORTANT_MESSAGE);
	}

	/// <summary>
	/// Only switching the toggle on counts; switching it off keeps the previous choice. The button
	/// swap happens once, and later toggles only change m_bDisband.
	/// </summary>
	private void OnClickPromote(bool isOn)
	{
		if (isOn)
		{
			m_bDisband = false;
			if (!m_control.m_btnConfirm.gameObject.activeSelf)
			{
				m_control.m_btnConfirm.gameObject.SetActive(true);
				m_control.m_btnConfirmDisabled.gameObject.SetActive(false);
			}
		}
	}

	private void OnClickDisband(bool isOn)
	{
		if (isOn)
		{
			m_bDisband = true;
			if (!m_control.m_btnConfirm.gameObject.activeSelf)
			{
				m_control.m_btnConfirm.gameObject.SetActive(true);
				m_control.m_btnConfirmDisabled.gameObject.SetActive(false);
			}
		}
	}

	private void OnClickClose()
	{
		Close();
	}
}
