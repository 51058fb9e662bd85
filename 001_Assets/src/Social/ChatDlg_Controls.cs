/*
 * Holds inspector-set references for a chat dialog: message templates for each kind of entry, a
 * global tab and a clan tab, an input field and a private chat object. Its Start and Update are
 * empty, so it does no work itself.
 */
using PROTOCOL;
using PROTOCOL.GAME;

using UnityEngine;
using UnityEngine.UI;
using UnityForms;

using TPSystem;

using NanoStray3;
using ServerShare = PACKET.Zone;
using Nanostray2.Zone;

public class ChatDlg_Controls : MonoBehaviour {
	public Button m_btnExit;
	public Button m_btnClose;
	public Text m_txtTitle;
	public GameObject m_objToggleGroup;
	public GameObject m_objTextMessageTemplate;
	public GameObject m_objSystemMessageTemplate;
	public GameObject m_objShardRequestTemplate;
	public GameObject m_objShardDonationTemplate;
	public GameObject m_objPlayerJoinTemplate;
	public GameObject m_objPlayerLeaveTemplate;

	/// <summary>
	/// Each tab has its own toggle, title, notification object, scroll view, content panel and
	/// rules text.
	/// </summary>
	public DalvovioToggle m_togGlobal;
	public Text m_txtGlobalTitle;
	public GameObject m_goGlobalNotif;
	public ScrollRect m_scrollRectGlobal;
	public GameObject m_contentPanelGlobal;
	public Text m_txtAdminRulesGlobal;

	public DalvovioToggle m_togClan;
	public Text m_txtClanTitle;
	/// <summary>
	/// The clan tab also has a disabled button with its own text.
	/// </summary>
	public DalvovioButton m_btnClanDisabled;
	public Text m_txtClanDisabledText;
	public GameObject m_goClanNotif;
	public ScrollRect m_scrollRectClan;
	public GameObject m_contentPanelClan;
	public Text m_txtAdminRulesClan;

	public SuperInputField m_ifInput;
	public Text m_txtInput;

	public GameObject m_goPrivateChat;

	public Button m_btnShardRequest;
	
	void Start () {
	   
	}
	
	void Update () {
	   
	}

}
