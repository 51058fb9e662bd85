/*
 * Provides a popup for changing a clan member's rank. ClanMemberOptions_Controls holds the
 * prefab's UI references, and ClanMemberOptions_UGUI fills in the texts, then hides itself until
 * SetMemberInfo supplies a member and calls Show. SetMemberInfo activates the rank toggles the
 * local player may assign according to their own rank and preselects the member's current rank.
 * Toggle handlers record the chosen option and update the preview text. Confirm maps that option
 * to a rank, sends GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ for the member's person ID and closes the
 * popup.
 */
using System;
using UnityEngine;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;
using UnityEngine.UI;

/// <summary>
/// Holds references assigned in the Clan_Rank prefab. Each rank has both a toggle and a disabled
/// button, and SetMemberInfo decides which of the two is active.
/// </summary>
public class ClanMemberOptions_Controls : MonoBehaviour
{
	
	//header
	public Text m_txtHeader;
	public Button m_btnClose;
	
	//bottom
	public Button m_btnCancel;
	public Text m_txtCancelButton;
	
	public Button m_btnConfirm;
	public Text m_txtConfirmButton;
	
	//ranks
	public Toggle m_togLeader;
	public Text m_txtLeaderToggle;
	public Button m_btnDisabledLeader;
	public Text m_txtDisabledLeaderButton;
	
	public Toggle m_togViceLeader;
	public Text m_txtViceLeaderToggle;
	public Button m_btnDisabledViceLeader;
	public Text m_txtDisabledViceLeaderButton;
	
	public Toggle m_togOfficer;
	public Text m_txtOfficereToggle;
	public Button m_btnDisabledOfficer;
	public Text m_txtDisabledOfficerButton;
	
	public Toggle m_togMember;
	public Text m_txtMemberToggle;
	public Button m_btnDisabledMember;
	public Text m_txtDisabledMemberButton;
	
	//label
	public Text m_txtChange;
	public Text m_txtPlayerName;
	public Text m_txtTransition;

	public Text m_txtNewRank;
	public Text m_txtBody;
	public Text m_txtCurrentRank;
	
	
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}
}
public class ClanMemberOptions_UGUI : Form_UGUI
{
	/// <summary>
	/// OPTION_MAX means nothing is selected, and OnConfirm sends no request for it.
	/// </summary>
	public enum CLAN_MEMBER_OPTION
	{
		LEADER,
		VICEROY,
		OFFICER,
		MEMBER,
		RECRUIT,
		OPTION_MAX
	}
	
	private ClanMemberOptions_Controls m_control;
	
	/// <summary>
	/// Set by SetMemberInfo; ChangeMemberRankTo reads its person ID, so a member must be supplied
	/// before confirming.
	/// </summary>
	private NewGuildMember m_MemberInfo;
	
	private CLAN_MEMBER_OPTION m_selectedOption = CLAN_MEMBER_OPTION.OPTION_MAX;
	
	public ClanMemberOptions_UGUI()
	{
	}
	
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Clans/Clan_Rank", FormLayer_UGUI.MAIN);
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_POPUP;
		m_control = Panel.GetComponent<ClanMemberOptions_Controls>();
	}
	
	/// <summary>
	/// Ends with Hide, so the form stays invisible until SetMemberInfo calls Show.
	/// </summary>
	public override void SetComponent()
	{
		m_control.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19951");
		m_control.m_txtChange.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19952");
		m_control.m_txtTransition.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19957");
		
		m_control.m_btnClose.onClick.AddListener(new UnityEngine.Events.UnityAction(OnCancel));
		
		m_control.m_txtCancelButton.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("11").ToUpper();
		m_control.m_btnCancel.onClick.AddListener(new UnityEngine.Events.UnityAction(OnCancel));
		m_control.m_txtConfirmButton.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("57").ToUpper();
		m_control.m_btnConfirm.onClick.AddListener(OnConfirm);
		
		m_control.m_txtBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19956");
		
		m_control.m_txtLeaderToggle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1849").ToUpper();//leader
		// The rank handlers ignore their bool argument, so any value change, including a toggle
		// turning off, overwrites the selection and texts.
		m_control.m_togLeader.onValueChanged.AddListener(OnSetLeader);
		m_control.m_txtDisabledLeaderButton.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1849").ToUpper();//leader
		
		m_control.m_txtViceLeaderToggle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1850").ToUpper();//viceroy
		m_control.m_togViceLeader.onValueChanged.AddListener(OnSetViceroy);
		m_control.m_txtDisabledViceLeaderButton.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1850").ToUpper();//viceroy
		
		m_control.m_txtOfficereToggle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("625").ToUpper();//officer
		m_control.m_togOfficer.onValueChanged.AddListener(OnSetOfficer);
		m_control.m_txtDisabledOfficerButton.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("625").ToUpper();//officer
		
		m_control.m_txtMemberToggle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("624").ToUpper();//member
		m_control.m_togMember.onValueChanged.AddListener(OnSetMember);
		m_control.m_txtDisabledMemberButton.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("624").ToUpper();//member
		
		Hide();
	}
	
	public void SetMemberInfo(NewGuildMember memberInfo)
	{
		m_MemberInfo = memberInfo;
		
		// A master gets all four rank toggles, a submaster gets vice leader, officer and member,
		// and an officer gets member only. These branches only activate toggles; none of them
		// deactivates one.
		if(NrTSingleton<NewGuildManager>.Instance.IsMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID) == true)
		{
			m_control.m_btnDisabledLeader.gameObject.SetActive(false);
			m_control.m_togLeader.gameObject.SetActive(true);
			
			m_control.m_btnDisabledViceLeader.gameObject.SetActive(false);
			m_control.m_togViceLeader.gameObject.SetActive(true);
			
			m_control.m_btnDisabledOfficer.gameObject.SetActive(false);
			m_control.m_togOfficer.gameObject.SetActive(true);
			
			m_control.m_btnDisabledMember.gameObject.SetActive(false);
			m_control.m_togMember.gameObject.SetActive(true);
		}
		else if(NrTSingleton<NewGuildManager>.Instance.IsSubMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID) == true)
		{
			m_control.m_btnDisabledViceLeader.gameObject.SetActive(false);
			m_control.m_togViceLeader.gameObject.SetActive(true);
			
			m_control.m_btnDisabledOfficer.gameObject.SetActive(false);
			m_control.m_togOfficer.gameObject.SetActive(true);
			
			m_control.m_btnDisabledMember.gameObject.SetActive(false);
			m_control.m_togMember.gameObject.SetActive(true);
		}
		else if(NrTSingleton<NewGuildManager>.Instance.IsOfficer(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID) == true)
		{
			m_control.m_btnDisabledMember.gameObject.SetActive(false);
			m_control.m_togMember.gameObject.SetActive(true);
		}
		
		//현재 계급 선택.
		switch(m_MemberInfo.GetRank())
		{
		//일반
		case NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_NORMAL:
			{
				m_control.m_togMember.onValueChanged.Invoke(true);
			}
			break;
		//장교
		case NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_OFFICER:
			{
				m_control.m_togOfficer.onValueChanged.Invoke(true);
			}
			break;
		//부장
		case NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_SUBMASTER:
			{
				m_control.m_togViceLeader.onValueChanged.Invoke(true);
			}
			break;
		//단장
		case NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_MASTER:
			{
				m_control.m_togLeader.onValueChanged.Invoke(true);
			}
			break;
		}
		
		m_control.m_txtPlayerName.text = m_MemberInfo.GetCharName().ToUpper();
		
		string level = string.Empty;
		// Substitutes the member's rank text into the "level" parameter of the current-rank
		// template.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref level, new object[]
		{
			NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19958"),
			"level",
			m_MemberInfo.GetRankText()
		});
		
		m_control.m_txtCurrentRank.text = level;
		
		Show();
	}
	
	/// <summary>
	/// Each handler sets the option and the matching rank name and explanation; OnSetMember
	/// restores the body text that SetComponent set.
	/// </summary>
	void OnSetLeader(bool value)
	{
		m_selectedOption = CLAN_MEMBER_OPTION.LEADER;
		m_control.m_txtNewRank.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1849");
		m_control.m_txtBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19953");
	}
	
	void OnSetViceroy(bool value)
	{
		m_selectedOption = CLAN_MEMBER_OPTION.VICEROY;
		m_control.m_txtNewRank.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1850");
		m_control.m_txtBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19954");
	}
	
	void OnSetOfficer(bool value)
	{
		m_selectedOption = CLAN_MEMBER_OPTION.OFFICER;
		m_control.m_txtNewRank.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("625");
		m_control.m_txtBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19955");
	}
	
	void OnSetMember(bool value)
	{
		m_selectedOption = CLAN_MEMBER_OPTION.MEMBER;
		m_control.m_txtNewRank.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("624");
		m_control.m_txtBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19956");
	}
	
	/// <summary>
	/// Closes even when no option is selected, in which case no request is sent.
	/// </summary>
	void OnConfirm()
	{
		switch(m_selectedOption)
		{
		case CLAN_MEMBER_OPTION.LEADER:
			ChangeMemberRankTo(NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_MASTER);
			break;
		case CLAN_MEMBER_OPTION.VICEROY:
			ChangeMemberRankTo(NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_SUBMASTER);
			break;
		case CLAN_MEMBER_OPTION.OFFICER:
			ChangeMemberRankTo(NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_OFFICER);
			break;
		case CLAN_MEMBER_OPTION.MEMBER:
			ChangeMemberRankTo(NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_NORMAL);
			break;
		case CLAN_MEMBER_OPTION.RECRUIT:
			ChangeMemberRankTo(NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_RECRUIT);
			break;
		default:
			break;
		}
		
		Close();
	}
	
	/// <summary>
	/// The rank is sent as a byte alongside the person ID from m_MemberInfo.
	/// </summary>
	void ChangeMemberRankTo(NewGuildDefine.eNEWGUILD_MEMBER_RANK selectedRank)
	{
		GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ packet = new GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ();
		packet.i64PersonID_ChangeRank = m_MemberInfo.GetPersonID();
		packet.i8NewRank = (byte)selectedRank;
		SendPacket.GetInstance().SendObject((ushort)ID.eGAME_PACKET_ID.GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ, packet);
	}
	
	void OnCancel()
	{
		Close();
	}
}
