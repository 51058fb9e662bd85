/*
 * Drives the clan dashboard, which shows either the player's own clan, read from the guild manager
 * singleton, or another clan, built from a server detail reply and its member list. SetData opens
 * the player's own clan and SetClanInfo opens another clan. Both fill the header, emblem and
 * buttons, wire the tab toggles and then call SetSelectedTab. SetSelectedTab rebuilds the visible
 * list by cloning hidden template rows. The district tab reads m_DistrictBreakdown, so a breakdown
 * must be built before that tab is selected. Button handlers send join, leave, apply or emblem
 * requests, or open other forms.
 */
using System;
using System.Collections.Generic;
using GAME;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ClanDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Values 0 to 2 match the indexes used for m_ListTabs. UNSPECIFIED lets SetData fall back to
	/// the last tab, and SetSelectedTab treats UNSPECIFIED and MAX as the members tab.
	/// </summary>
	public enum ListTab
	{
		UNSPECIFIED = -1,
		CLAN_MEMBERS,
		CLAN_DISTRICTS,
		CLAN_PENDING_REQUESTS,
		MAX
	}

	/// <summary>
	/// One row of the district tab: a territory and how many clan members live in it. The
	/// population is raised in place while a breakdown is being built.
	/// </summary>
	public class ClanTerritoryInfo
	{
		public long territoryID
		{
			get;
			set;
		}

		public string territoryName
		{
			get;
			set;
		}

		public int territoryPopulation
		{
			get;
			set;
		}

		public ClanTerritoryInfo(long id, string name, int population)
		{
			this.territoryID = id;
			this.territoryName = name;
			this.territoryPopulation = population;
		}
	}

	private ClanDlg_Controls m_control;

	/// <summary>
	/// Holds the three tab toggles in enum order: members, districts, then pending.
	/// </summary>
	private Toggle[] m_ListTabs = new Toggle[3];

	/// <summary>
	/// Last tab shown. SetSelectedTab compares against it to decide whether to push a screen view,
	/// and OnClose pops using its name.
	/// </summary>
	private ClanDlg_UGUI.ListTab m_currentTab = ClanDlg_UGUI.ListTab.UNSPECIFIED;

	/// <summary>
	/// The three role flags are read once in InitializeComponent. Any one of them grants mail,
	/// admin and pending-request controls.
	/// </summary>
	private bool m_bIsMaster;

	private bool m_bIsSubMaster;

	private bool m_bIsOfficer;

	/// <summary>
	/// Members of another clan, as passed to SetClanInfo. Only the other-clan paths read it.
	/// </summary>
	private List<PROTOCOL.NEWGUILDMEMBER_INFO> m_memberList;

	/// <summary>
	/// Keyed by territory ID, so each territory appears once however many members share it.
	/// </summary>
	private Dictionary<long, ClanDlg_UGUI.ClanTerritoryInfo> m_DistrictBreakdown;

	/// <summary>
	/// ID of the clan on screen. When it equals the player's own guild ID, the members tab reads
	/// the manager; otherwise it reads m_memberList.
	/// </summary>
	private long m_nClanId;

	/// <summary>
	/// Running sums of member power and ELO, reset and rebuilt by each member-list refresh, then
	/// shown in the header.
	/// </summary>
	private int m_totalOVR;

	private int m_totalELO;

	/// <summary>
	/// Loads the dashboard panel and caches its control component. The tab array and role flags
	/// depend on m_control, so they must come after it.
	/// </summary>
	public override void InitializeComponent()
	{
		base.InstantiatePanel("Mobile/GUI/Clans/Clan_Dashboard", FormLayer_UGUI.MAIN);
		this.ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
		this.m_control = base.Panel.GetComponent<ClanDlg_Controls>();
		this.m_ListTabs[0] = this.m_control.m_togMembers;
		this.m_ListTabs[1] = this.m_control.m_togDistricts;
		this.m_ListTabs[2] = this.m_control.m_togPending;
		this.m_bIsMaster = NrTSingleton<NewGuildManager>.Instance.IsMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID);
		this.m_bIsSubMaster = NrTSingleton<NewGuildManager>.Instance.IsSubMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID);
		this.m_bIsOfficer = NrTSingleton<NewGuildManager>.Instance.IsOfficer(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID);
		this.m_memberList = new List<PROTOCOL.NEWGUILDMEMBER_INFO>();
		this.m_DistrictBreakdown = new Dictionary<long, ClanDlg_UGUI.ClanTerritoryInfo>();
	}

	public override void SetComponent()
	{
		// Close here is this class's override, so the close button also returns the HUD from the
		// dialog.
		this.m_control.m_btnClose.onClick.AddListener(new UnityAction(base.Close));
		this.m_control.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19886");
		// Templates stay inactive and are only cloned. Refresh methods skip them when clearing old
		// rows.
		this.m_control.m_objPlayerTemplate.SetActive(false);
		this.m_control.m_objDistrictTemplate.SetActive(false);
		this.m_control.m_objPendingTemplate.SetActive(false);
		this.m_control.m_objMembers.SetActive(false);
		this.m_control.m_objDistricts.SetActive(false);
		this.m_control.m_objPending.SetActive(false);
		// Role-dependent buttons start hidden. SetClanMembers, SetupTabDelegates or SetClanInfo
		// turn on the ones that apply.
		this.m_control.m_togPending.gameObject.SetActive(false);
		this.m_control.m_btnJoin.gameObject.SetActive(false);
		this.m_control.m_txtJoinButton.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19979");
		this.m_control.m_btnLeave.gameObject.SetActive(false);
		this.m_control.m_txtLeaveButton.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19973");
		this.m_control.m_btnSendMail.gameObject.SetActive(false);
		this.m_control.m_txtSendMailButton.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19977");
		this.m_control.m_btnDisband.gameObject.SetActive(false);
		this.m_control.m_txtDisbandButton.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19975");
		this.m_control.m_txtMembers.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19887");
		this.m_control.m_txtDistricts.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19888");
		this.m_control.m_txtPending.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19879");
		this.m_control.m_txtOnlineOnlyLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203070");
		this.m_control.m_txtDistrictDepotLabel.gameObject.SetActive(false);
		// The form stays hidden until SetData or SetClanInfo has filled it and calls Show.
		this.Hide();
	}

	/// <summary>
	/// Opens the player's own clan. An UNSPECIFIED tab reuses the last tab, or falls back to
	/// members the first time. For example, after the districts tab was used, SetData() reopens on
	/// districts. Asking for the pending tab with no applicants lands on members instead.
	/// </summary>
	public void SetData(ClanDlg_UGUI.ListTab startingTab = ClanDlg_UGUI.ListTab.UNSPECIFIED)
	{
		ClanDlg_UGUI.ListTab listTab = startingTab;
		if (listTab == ClanDlg_UGUI.ListTab.UNSPECIFIED)
		{
			if (this.m_currentTab != ClanDlg_UGUI.ListTab.UNSPECIFIED)
			{
				listTab = this.m_currentTab;
			}
			else
			{
				listTab = ClanDlg_UGUI.ListTab.CLAN_MEMBERS;
			}
		}
		// SetClanMembers sets m_nClanId to the player's guild, which makes the members tab in
		// SetSelectedTab take the own-clan path.
		this.RefreshMyClan();
		this.SetClanMembers();
		int applicantCount = NrTSingleton<NewGuildManager>.Instance.GetApplicantCount();
		// The pending tab is shown only when there is at least one applicant. RefreshPending
		// rebuilds the list and re-wires the tab listeners before the tab is selected.
		if (listTab == ClanDlg_UGUI.ListTab.CLAN_PENDING_REQUESTS && applicantCount > 0)
		{
			this.RefreshPending();
			this.SetSelectedTab(ClanDlg_UGUI.ListTab.CLAN_PENDING_REQUESTS);
		}
		else
		{
			if (listTab == ClanDlg_UGUI.ListTab.CLAN_PENDING_REQUESTS && applicantCount <= 0)
			{
				this.SetSelectedTab(ClanDlg_UGUI.ListTab.CLAN_MEMBERS);
			}
			else
			{
				this.SetSelectedTab(listTab);
			}
			// The pending toggle is visible only to master, sub-master or officer while applicants
			// exist. In the pending branch, RefreshPending already sets the same visibility.
			this.m_control.m_togPending.gameObject.SetActive((this.m_bIsMaster || this.m_bIsSubMaster || this.m_bIsOfficer) && applicantCount > 0);
		}
		this.Show();
	}

	/// <summary>
	/// Counts members per territory from the guild manager. For example, members in territories 5,
	/// 5 and 8 give two entries: 5 with population 2 and 8 with population 1. The name comes from
	/// the first member seen in each territory.
	/// </summary>
	public void CreateMyDistrictBreakdown()
	{
		this.m_DistrictBreakdown.Clear();
		for (int i = 0; i < NrTSingleton<NewGuildManager>.Instance.GetMemberCount(); i++)
		{
			NewGuildMember member = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromIndex(i);
			if (this.m_DistrictBreakdown.ContainsKey(member.GetTerritoryID()))
			{
				this.m_DistrictBreakdown[member.GetTerritoryID()].territoryPopulation++;
			}
			else
			{
				this.m_DistrictBreakdown.Add(member.GetTerritoryID(), new ClanDlg_UGUI.ClanTerritoryInfo(member.GetTerritoryID(), member.GetTerritoryName(), 1));
			}
		}
	}

	/// <summary>
	/// Same counting as CreateMyDistrictBreakdown, but over m_memberList, the other clan's members.
	/// Territory names are built from the packet's char arrays.
	/// </summary>
	public void CreateOtherDistrictBreakdown()
	{
		this.m_DistrictBreakdown.Clear();
		for (int i = 0; i < this.m_memberList.Count; i++)
		{
			long territoryId = this.m_memberList[i].i64TerritoryID;
			if (this.m_DistrictBreakdown.ContainsKey(territoryId))
			{
				this.m_DistrictBreakdown[territoryId].territoryPopulation++;
			}
			else
			{
				this.m_DistrictBreakdown.Add(territoryId, new ClanDlg_UGUI.ClanTerritoryInfo(territoryId, new string(this.m_memberList[i].strTerritoryName), 1));
			}
		}
	}

	/// <summary>
	/// Fills the header and buttons for the player's own clan from the guild manager. It also
	/// rebuilds the district breakdown, so the counts on the tab labels match what the tabs will
	/// show.
	/// </summary>
	private void SetClanMembers()
	{
		this.m_nClanId = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		this.m_control.m_txtClanName.text = NrTSingleton<NewGuildManager>.Instance.GetGuildName().ToUpper();
		DateTime dueDate = PROTOCOL.PublicMethod.GetDueDate(NrTSingleton<NewGuildManager>.Instance.GetCreateDate());
		string msg = string.Empty;
		// ReplaceParam fills the year, month and day placeholders of the localized date text into
		// msg.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg, new object[]
		{
			NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("602"),
			"year",
			dueDate.Year,
			"month",
			dueDate.Month,
			"day",
			dueDate.Day
		});
		this.m_control.m_txtFoundingDate.text = msg;
		this.m_control.m_txtClanDescription.text = NrTSingleton<NewGuildManager>.Instance.GetGuildMessage();
		this.m_control.m_txtLeadernName.text = NrTSingleton<NewGuildManager>.Instance.GetGuildMaster().ToUpper();
		NewGuildEmblemFlag guildFlag = NrTSingleton<NewGuildManager>.Instance.GetGuildFlag();
		// Each emblem index is used only below 11; larger values leave the current color
		// unchanged.
		if ((int)guildFlag.GetBackgroundPrimaryColor() < 11)
		{
			this.m_control.m_imgClanBackground.color = CommonDefine.GUI_COLOR_CLAN_BACKGROUND[(int)guildFlag.GetBackgroundPrimaryColor()];
		}
		// Decals 1 to 10 map to a sprite name. For example, decal 3 loads "SoC_clanicon_3". Any
		// other value keeps the previous sprite.
		if (guildFlag.GetDecal() >= 1 && guildFlag.GetDecal() <= 10)
		{
			string name = string.Format("SoC_clanicon_{0}", guildFlag.GetDecal().ToString());
			this.m_control.m_imgClanSigil.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(name, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_Art_2048);
		}
		if ((int)guildFlag.GetDecalColor() < 11)
		{
			this.m_control.m_imgClanSigil.color = CommonDefine.GUI_COLOR_CLAN_SIGIL[(int)guildFlag.GetDecalColor()];
		}
		// Re-queries the master role here instead of using m_bIsMaster. The master gets disband,
		// settings and emblem buttons, and everyone else gets leave.
		bool isMaster = NrTSingleton<NewGuildManager>.Instance.IsMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID);
		if (isMaster)
		{
			this.m_control.m_btnLeave.gameObject.SetActive(false);
			this.m_control.m_btnDisband.gameObject.SetActive(true);
			// Listeners are cleared before adding, so repeated refreshes do not stack duplicate
			// handlers on the same button.
			this.m_control.m_btnDisband.onClick.RemoveAllListeners();
			this.m_control.m_btnDisband.onClick.AddListener(new UnityAction(this.OnClickDisband));
			this.m_control.m_btnSettings.gameObject.SetActive(true);
			this.m_control.m_btnSettings.onClick.RemoveAllListeners();
			this.m_control.m_btnSettings.onClick.AddListener(new UnityAction(this.OnClickSettings));
			this.m_control.m_btnEmblem.gameObject.SetActive(true);
			this.m_control.m_btnEmblem.onClick.RemoveAllListeners();
			this.m_control.m_btnEmblem.onClick.AddListener(new UnityAction(this.OnClickEmblem));
		}
		else
		{
			this.m_control.m_btnDisband.gameObject.SetActive(false);
			this.m_control.m_btnLeave.gameObject.SetActive(true);
			this.m_control.m_btnLeave.onClick.RemoveAllListeners();
			this.m_control.m_btnLeave.onClick.AddListener(new UnityAction(this.OnClickLeave));
			this.m_control.m_btnSettings.gameObject.SetActive(false);
			this.m_control.m_btnEmblem.gameObject.SetActive(false);
		}
		// Apply is offered only to a player whose own guild ID is not above 0.
		if (NrTSingleton<NewGuildManager>.Instance.GetGuildID() > 0L)
		{
			this.m_control.m_btnJoin.gameObject.SetActive(false);
		}
		else
		{
			this.m_control.m_btnJoin.gameObject.SetActive(true);
			this.m_control.m_btnJoin.onClick.RemoveAllListeners();
			this.m_control.m_btnJoin.onClick.AddListener(new UnityAction(this.OnClickApply));
		}
		this.m_control.m_togMembers.gameObject.SetActive(true);
		this.m_control.m_togDistricts.gameObject.SetActive(true);
		if (this.m_bIsMaster || this.m_bIsSubMaster || this.m_bIsOfficer)
		{
			this.m_control.m_btnSendMail.gameObject.SetActive(true);
			this.m_control.m_btnAdmin.gameObject.SetActive(true);
		}
		else
		{
			this.m_control.m_btnSendMail.gameObject.SetActive(false);
			this.m_control.m_btnAdmin.gameObject.SetActive(false);
		}
		this.SetupTabDelegates(true);
		this.CreateMyDistrictBreakdown();
		// Tab labels show their counts, for example a label followed by "(12)" for twelve members.
		this.m_control.m_txtMembers.text = string.Format("{0} ({1})", NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19887"), NrTSingleton<NewGuildManager>.Instance.GetMemberCount());
		this.m_control.m_txtDistricts.text = string.Format("{0} ({1})", NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19888"), this.m_DistrictBreakdown.Count);
	}

	/// <summary>
	/// Wires the tab toggles and officer buttons. Removing each listener before adding it keeps one
	/// handler per toggle across repeated calls. bIncludePending false only detaches the pending
	/// handler. SetClanInfo uses that when viewing another clan.
	/// </summary>
	private void SetupTabDelegates(bool bIncludePending)
	{
		this.m_control.m_togMembers.onValueChanged.RemoveListener(new UnityAction<bool>(this.OnClickMembers));
		this.m_control.m_togMembers.onValueChanged.AddListener(new UnityAction<bool>(this.OnClickMembers));
		this.m_control.m_togDistricts.onValueChanged.RemoveListener(new UnityAction<bool>(this.OnClickDistricts));
		this.m_control.m_togDistricts.onValueChanged.AddListener(new UnityAction<bool>(this.OnClickDistricts));
		if (this.m_bIsMaster || this.m_bIsSubMaster || this.m_bIsOfficer)
		{
			this.m_control.m_btnSendMail.onClick.RemoveAllListeners();
			this.m_control.m_btnSendMail.onClick.AddListener(new UnityAction(this.OnClickSendMail));
			this.m_control.m_btnAdmin.onClick.RemoveAllListeners();
			this.m_control.m_btnAdmin.onClick.AddListener(new UnityAction(this.OnClickAdmin));
			// Removed first so that only the branch below can re-add it. With no applicants, the
			// pending toggle stays hidden and has no handler.
			this.m_control.m_togPending.onValueChanged.RemoveListener(new UnityAction<bool>(this.OnClickPending));
			if (bIncludePending)
			{
				int applicantCount = NrTSingleton<NewGuildManager>.Instance.GetApplicantCount();
				if (applicantCount > 0)
				{
					this.m_control.m_togPending.gameObject.SetActive(true);
					this.m_control.m_togPending.onValueChanged.AddListener(new UnityAction<bool>(this.OnClickPending));
				}
				else
				{
					this.m_control.m_togPending.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			// Non-officers never see mail or pending. The admin button is hidden by the callers.
			this.m_control.m_btnSendMail.gameObject.SetActive(false);
			this.m_control.m_togPending.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Switches the active toggle and section, then rebuilds that section's rows. m_currentTab is
	/// set before the toggles change. Assigning isOn raises onValueChanged when the value changes,
	/// so a tab listener may call back into this method for the same tab. The re-entered call then
	/// sees no tab change and pushes no extra screen view.
	/// </summary>
	private void SetSelectedTab(ClanDlg_UGUI.ListTab tab)
	{
		ClanDlg_UGUI.ListTab previousTab = this.m_currentTab;
		this.m_currentTab = tab;
		switch (tab)
		{
		case ClanDlg_UGUI.ListTab.CLAN_MEMBERS:
		// UNSPECIFIED and MAX fall here, so any unexpected value shows the members tab.
		default:
			this.m_control.m_togMembers.isOn = true;
			this.m_control.m_togDistricts.isOn = false;
			this.m_control.m_togPending.isOn = false;
			this.m_control.m_objMembers.SetActive(true);
			this.m_control.m_objDistricts.SetActive(false);
			this.m_control.m_objPending.SetActive(false);
			// Chooses the data source: the guild manager for the player's own clan, or
			// m_memberList for a clan opened through SetClanInfo.
			if (this.m_nClanId == NrTSingleton<NewGuildManager>.Instance.GetGuildID())
			{
				this.RefreshMyClan();
			}
			else
			{
				this.RefreshOtherClan();
			}
			break;
		case ClanDlg_UGUI.ListTab.CLAN_DISTRICTS:
			this.m_control.m_togMembers.isOn = false;
			this.m_control.m_togDistricts.isOn = true;
			this.m_control.m_togPending.isOn = false;
			this.m_control.m_objMembers.SetActive(false);
			this.m_control.m_objDistricts.SetActive(true);
			this.m_control.m_objPending.SetActive(false);
			this.RefreshDistrict();
			break;
		case ClanDlg_UGUI.ListTab.CLAN_PENDING_REQUESTS:
			this.m_control.m_togMembers.isOn = false;
			this.m_control.m_togDistricts.isOn = false;
			this.m_control.m_togPending.isOn = true;
			this.m_control.m_objMembers.SetActive(false);
			this.m_control.m_objDistricts.SetActive(false);
			this.m_control.m_objPending.SetActive(true);
			this.RefreshPendingList();
			break;
		}
		// A screen view is pushed only on an actual tab change, and OnClose pops it by the current
		// tab name.
		if (previousTab != this.m_currentTab)
		{
			NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_SYNDICATE_DETAIL, this.m_currentTab.ToString());
		}
	}

	/// <summary>
	/// Called when the applicant list may have changed. With applicants, it rebuilds the rows and
	/// re-wires the pending toggle. With none left, it moves the view to the members tab.
	/// </summary>
	public void RefreshPending()
	{
		int applicantCount = NrTSingleton<NewGuildManager>.Instance.GetApplicantCount();
		if (applicantCount > 0)
		{
			this.RefreshPendingList();
			this.SetupTabDelegates(true);
		}
		else
		{
			this.SetSelectedTab(ClanDlg_UGUI.ListTab.CLAN_MEMBERS);
		}
		this.m_control.m_togPending.gameObject.SetActive((this.m_bIsMaster || this.m_bIsSubMaster || this.m_bIsOfficer) && applicantCount > 0);
	}

	/// <summary>
	/// Rebuilds member rows for the player's own clan and sums power and ELO for the header. Old
	/// rows are destroyed first, skipping the template. Unity's Destroy takes effect at the end of
	/// the frame.
	/// </summary>
	private void RefreshMyClan()
	{
		int memberCount = NrTSingleton<NewGuildManager>.Instance.GetMemberCount();
		this.m_totalOVR = 0;
		this.m_totalELO = 0;
		foreach (Transform transform in this.m_control.m_objPlayerTemplate.transform.parent.transform)
		{
			if (transform.gameObject != this.m_control.m_objPlayerTemplate)
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
		}
		for (int i = 0; i < memberCount; i++)
		{
			// Indexes that return null are skipped. They add no row and nothing to the totals.
			NewGuildMember member = null;
			member = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromIndex(i);
			if (member != null)
			{
				this.m_totalOVR += member.GetGangPower();
				this.m_totalELO += member.GetELO();
				GameObject memberRow = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objPlayerTemplate);
				memberRow.transform.SetParent(this.m_control.m_objPlayerTemplate.transform.parent);
				memberRow.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
				memberRow.SetActive(true);
				// Captured per row, so each row's click opens that member's own profile.
				long personID = member.GetPersonID();
				memberRow.GetComponent<Button>().onClick.AddListener(delegate
				{
					this.OnClickInfo(personID);
				});
				Text nameText = memberRow.transform.Find("player/content/player_txt").GetComponent<Text>();
				nameText.text = member.GetCharName();
				Text districtText = memberRow.transform.Find("player/content/district").GetComponent<Text>();
				districtText.text = member.GetTerritoryName();
				Text levelText = memberRow.transform.Find("exp/lvl").GetComponent<Text>();
				levelText.text = TextHelper.Display(member.GetLevel());
				Text rankText = memberRow.transform.Find("status/player_txt").GetComponent<Text>();
				rankText.text = member.GetRankText();
				GameObject onlineLabel = memberRow.transform.Find("status/online_Txt").gameObject;
				GameObject offlineLabel = memberRow.transform.Find("status/offline_txt").gameObject;
				// Both status labels are hidden, so no online or offline state shows on any row.
				onlineLabel.SetActive(false);
				offlineLabel.SetActive(false);
				Text contributionText = memberRow.transform.Find("contribution_txt").GetComponent<Text>();
				contributionText.text = member.GetContribute().ToString();
			}
		}
		// With zero members, both totals show 0.
		this.m_control.m_txtPowerValue.text = this.m_totalOVR.ToString();
		this.m_control.m_txtReputationValue.text = this.m_totalELO.ToString();
	}

	/// <summary>
	/// Same row layout as RefreshMyClan, but members come from m_memberList, wrapped as
	/// NewGuildMember so the same getters can fill the row.
	/// </summary>
	private void RefreshOtherClan()
	{
		int count = this.m_memberList.Count;
		this.m_totalOVR = 0;
		this.m_totalELO = 0;
		foreach (Transform transform in this.m_control.m_objPlayerTemplate.transform.parent.transform)
		{
			if (transform.gameObject != this.m_control.m_objPlayerTemplate)
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
		}
		for (int i = 0; i < count; i++)
		{
			NewGuildMember member = new NewGuildMember(this.m_memberList[i]);
			if (member != null)
			{
				this.m_totalOVR += member.GetGangPower();
				this.m_totalELO += member.GetELO();
				GameObject memberRow = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objPlayerTemplate);
				memberRow.transform.SetParent(this.m_control.m_objPlayerTemplate.transform.parent);
				memberRow.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
				memberRow.SetActive(true);
				long personID = member.GetPersonID();
				memberRow.GetComponent<Button>().onClick.AddListener(delegate
				{
					this.OnClickInfo(personID);
				});
				Text nameText = memberRow.transform.Find("player/content/player_txt").GetComponent<Text>();
				nameText.text = member.GetCharName();
				Text districtText = memberRow.transform.Find("player/content/district").GetComponent<Text>();
				districtText.text = member.GetTerritoryName();
				Text levelText = memberRow.transform.Find("exp/lvl").GetComponent<Text>();
				levelText.text = TextHelper.Display(member.GetLevel());
				Text rankText = memberRow.transform.Find("status/player_txt").GetComponent<Text>();
				rankText.text = member.GetRankText();
				GameObject onlineLabel = memberRow.transform.Find("status/online_Txt").gameObject;
				GameObject offlineLabel = memberRow.transform.Find("status/offline_txt").gameObject;
				onlineLabel.SetActive(false);
				offlineLabel.SetActive(false);
				Text contributionText = memberRow.transform.Find("contribution_txt").GetComponent<Text>();
				contributionText.text = member.GetContribute().ToString();
			}
		}
		this.m_control.m_txtPowerValue.text = this.m_totalOVR.ToString();
		this.m_control.m_txtReputationValue.text = this.m_totalELO.ToString();
	}

	/// <summary>
	/// Rebuilds one row per entry in m_DistrictBreakdown. Dictionary order is not guaranteed, so
	/// rows are not sorted. The breakdown must already be built, which SetClanMembers or
	/// SetClanInfo do.
	/// </summary>
	private void RefreshDistrict()
	{
		foreach (Transform transform in this.m_control.m_objDistrictTemplate.transform.parent.transform)
		{
			if (transform.gameObject != this.m_control.m_objDistrictTemplate)
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
		}
		foreach (ClanDlg_UGUI.ClanTerritoryInfo territoryInfo in this.m_DistrictBreakdown.Values)
		{
			GameObject districtRow = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objDistrictTemplate);
			districtRow.transform.SetParent(this.m_control.m_objDistrictTemplate.transform.parent);
			districtRow.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
			districtRow.SetActive(true);
			// The click handler is attached only when the row has this button component. Otherwise
			// the row is display-only.
			DalvovioButton districtButton = districtRow.GetComponent<DalvovioButton>();
			if (districtButton != null)
			{
				long territoryId = territoryInfo.territoryID;
				districtButton.onClick.RemoveAllListeners();
				districtButton.onClick.AddListener(delegate
				{
					this.OnClickDistrictDetails(territoryId);
				});
			}
			Text nameText = districtRow.transform.Find("player_txt").GetComponent<Text>();
			nameText.text = territoryInfo.territoryName.ToUpper();
			Text membersText = districtRow.transform.Find("members_txt").GetComponent<Text>();
			membersText.text = territoryInfo.territoryPopulation.ToString();
			Text depotsText = districtRow.transform.Find("depots_txt").GetComponent<Text>();
			// The depot column is hidden on every district row, matching the hidden depot label in
			// SetComponent.
			depotsText.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Rebuilds applicant rows from the guild manager. Each row gets three handlers keyed by the
	/// applicant's person ID: view profile, reject and accept.
	/// </summary>
	private void RefreshPendingList()
	{
		int applicantCount = NrTSingleton<NewGuildManager>.Instance.GetApplicantCount();
		foreach (Transform transform in this.m_control.m_objPendingTemplate.transform.parent.transform)
		{
			if (transform.gameObject != this.m_control.m_objPendingTemplate)
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
		}
		for (int i = 0; i < applicantCount; i++)
		{
			NewGuildApplicant applicant = NrTSingleton<NewGuildManager>.Instance.GetApplicantInfoFromIndex(i);
			if (applicant != null)
			{
				GameObject applicantRow = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objPendingTemplate);
				if (null != applicantRow)
				{
					applicantRow.transform.SetParent(this.m_control.m_objPendingTemplate.transform.parent);
					applicantRow.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
					applicantRow.SetActive(true);
					applicantRow.transform.Find("exp/lvl").GetComponent<Text>().text = applicant.GetLevel().ToString();
					applicantRow.transform.Find("player/content/player_txt").GetComponent<Text>().text = applicant.GetCharName().ToUpper();
					applicantRow.transform.Find("player/content/district").GetComponent<Text>().text = applicant.GetTerritoryName();
					long personId = applicant.GetPersonID();
					applicantRow.transform.GetComponent<Button>().onClick.AddListener(delegate
					{
						this.OnClickInfo(personId);
					});
					applicantRow.transform.Find("player/btn_no").GetComponent<Button>().onClick.AddListener(delegate
					{
						this.OnClickReject(personId);
					});
					applicantRow.transform.Find("player/btn_yes").GetComponent<Button>().onClick.AddListener(delegate
					{
						this.OnClickAccept(personId);
					});
				}
			}
		}
	}

	/// <summary>
	/// Toggles also raise onValueChanged when switched off. Acting only on true avoids reselecting
	/// when another tab takes over.
	/// </summary>
	private void OnClickMembers(bool isOn)
	{
		if (isOn)
		{
			this.SetSelectedTab(ClanDlg_UGUI.ListTab.CLAN_MEMBERS);
		}
	}

	private void OnClickDistricts(bool isOn)
	{
		if (isOn)
		{
			this.SetSelectedTab(ClanDlg_UGUI.ListTab.CLAN_DISTRICTS);
		}
	}

	private void OnClickPending(bool isOn)
	{
		if (isOn)
		{
			this.SetSelectedTab(ClanDlg_UGUI.ListTab.CLAN_PENDING_REQUESTS);
		}
	}

	private void OnClickSettings()
	{
		ClanInputFieldDlg_UGUI inputDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CLAN_INPUT_DLG) as ClanInputFieldDlg_UGUI;
		if (inputDlg != null)
		{
			// Opens the shared input dialog in edit mode for the player's own clan. The 0 argument
			// is passed as given.
			inputDlg.SetMode(ClanInputFieldDlg_UGUI.CLAN_INPUT_FIELD_DLG_MODE.EDIT_CLAN, 0L);
		}
	}

	/// <summary>
	/// Sends a join reply with bApprove false for the applicant. Nothing is sent if the person is
	/// no longer in the applicant list.
	/// </summary>
	private void OnClickReject(long nPersonId)
	{
		Debug.Log("CLANS: rejecting " + nPersonId);
		NewGuildApplicant applicant = NrTSingleton<NewGuildManager>.Instance.GetApplicantInfoFromPersonID(nPersonId);
		if (applicant == null)
		{
			return;
		}
		Debug.Log("CLANS: found " + nPersonId);
		PROTOCOL.GAME.GS_NEWGUILD_MEMBER_JOIN_REQ req = new PROTOCOL.GAME.GS_NEWGUILD_MEMBER_JOIN_REQ();
		req.bApprove = false;
		req.i64PersonID_NewMember = applicant.GetPersonID();
		req.i16Level = applicant.GetLevel();
		TKString.StringChar(applicant.GetCharName(), ref req.strName_NewMember);
		PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_NEWGUILD_MEMBER_JOIN_REQ, req);
	}

	/// <summary>
	/// Accepting first asks the manager whether another member can be added. If not, it shows a
	/// system message and sends nothing.
	/// </summary>
	private void OnClickAccept(long nPersonId)
	{
		NewGuildApplicant applicant = NrTSingleton<NewGuildManager>.Instance.GetApplicantInfoFromPersonID(nPersonId);
		if (applicant == null)
		{
			return;
		}
		if (!NrTSingleton<NewGuildManager>.Instance.IsAddMember())
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("316"), SYSTEM_MESSAGE_TYPE.QUEST_MESSAGE);
			return;
		}
		PROTOCOL.GAME.GS_NEWGUILD_MEMBER_JOIN_REQ req = new PROTOCOL.GAME.GS_NEWGUILD_MEMBER_JOIN_REQ();
		req.bApprove = true;
		req.i64PersonID_NewMember = applicant.GetPersonID();
		req.i16Level = applicant.GetLevel();
		TKString.StringChar(applicant.GetCharName(), ref req.strName_NewMember);
		PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_NEWGUILD_MEMBER_JOIN_REQ, req);
	}

	/// <summary>
	/// Opens the player's own profile form for their own ID, otherwise the other-player profile set
	/// up with that ID.
	/// </summary>
	private void OnClickInfo(long personID)
	{
		if (personID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
		{
			ProfileYoursDlg_UGUI profileDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PROFILE_YOURS_DLG) as ProfileYoursDlg_UGUI;
		}
		else
		{
			ProfileEnemyDlg_UGUI profileDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PROFILE_ENEMY_DLG) as ProfileEnemyDlg_UGUI;
			if (profileDlg != null)
			{
				profileDlg.Setup((int)personID, ProfileEnemyDlg_UGUI.PlayerDlgEntryPoint.UI, null);
			}
		}
	}

	private void OnClickDistrictDetails(long territoryID)
	{
		TerritoryInfoDlg_UGUI infoDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.TERRITORY_INFO_DLG) as TerritoryInfoDlg_UGUI;
		if (infoDlg != null)
		{
			infoDlg.RequestTerritoryInfoByTerritoryID(territoryID);
		}
	}

	private void OnClickRequest(NewGuildMember memberInfo)
	{
		MailSendDlg_UGUI mailDlg = (MailSendDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MAIL_SEND_DLG);
		if (mailDlg != null)
		{
			mailDlg.ShowOnClose(G_ID_UGUI.MAIL_MESSAGE_DLG);
			mailDlg.SetRecipient(memberInfo.GetCharName());
			mailDlg.SetDefaultMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20200"));
			mailDlg.SetMode(MailSendDlg_UGUI.eMAILSEND_MODE.REQUEST);
		}
	}

	/// <summary>
	/// Requests to join the clan on screen. A clan ID of 0 sends nothing.
	/// </summary>
	private void OnClickApply()
	{
		if (this.m_nClanId == 0L)
		{
			return;
		}
		PROTOCOL.GAME.GS_NEWGUILD_MEMBER_APPLY_REQ req = new PROTOCOL.GAME.GS_NEWGUILD_MEMBER_APPLY_REQ();
		req.i64GuildID = this.m_nClanId;
		PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_NEWGUILD_MEMBER_APPLY_REQ, req);
	}

	/// <summary>
	/// YesDelegate target from OnClickLeave. It sends the leave request only after the player
	/// confirms.
	/// </summary>
	private void LeaveClan(object obj)
	{
		PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_NEWGUILD_MEMBER_LEAVE_REQ);
	}

	private void OnClickLeave()
	{
		MsgBoxDlg_UGUI msgBox = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG) as MsgBoxDlg_UGUI;
		msgBox.SetMsg(new YesDelegate(this.LeaveClan), null, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19973"), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19974"), eMsgType.MB_OK_CANCEL);
	}

	private void OnClickSendMail()
	{
		MailSendDlg_UGUI mailDlg = (MailSendDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MAIL_SEND_DLG);
		if (mailDlg != null)
		{
			mailDlg.SetMode(MailSendDlg_UGUI.eMAILSEND_MODE.CLAN);
		}
	}

	private void OnClickAdmin()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CLAN_ADMIN_DLG);
	}

	/// <summary>
	/// Checks the master role again at click time before opening the disband form.
	/// </summary>
	private void OnClickDisband()
	{
		if (NrTSingleton<NewGuildManager>.Instance.IsMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID))
		{
			NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CLAN_DISBAND_DLG);
		}
	}

	/// <summary>
	/// Asks the server for the emblem unlocks of the player's own guild. This handler opens no form
	/// itself.
	/// </summary>
	private void OnClickEmblem()
	{
		PROTOCOL.GAME.GS_NEWGUILD_EMBLEM_UNLOCKS_GET_REQ req = new PROTOCOL.GAME.GS_NEWGUILD_EMBLEM_UNLOCKS_GET_REQ();
		req.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_NEWGUILD_EMBLEM_UNLOCKS_GET_REQ, req);
	}

	/// <summary>
	/// Shows another clan from a server detail reply. The member list reference is kept in
	/// m_memberList for the members and district tabs. SetSelectedTab then takes the other-clan
	/// path because m_nClanId becomes this clan's ID.
	/// </summary>
	public void SetClanInfo(PROTOCOL.GAME.GS_NEWGUILD_DETAILINFO_ACK GuildInfo, List<PROTOCOL.NEWGUILDMEMBER_INFO> MemberList)
	{
		this.m_control.m_txtClanName.text = TKString.NEWString(GuildInfo.strGuildName).ToUpper();
		DateTime dueDate = PROTOCOL.PublicMethod.GetDueDate(GuildInfo.i64CreateDate);
		string msg = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg, new object[]
		{
			NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("602"),
			"year",
			dueDate.Year,
			"month",
			dueDate.Month,
			"day",
			dueDate.Day
		});
		this.m_control.m_txtFoundingDate.text = msg;
		this.m_control.m_txtClanDescription.text = TKString.NEWString(GuildInfo.strGuildMessage);
		this.m_control.m_txtLeadernName.text = TKString.NEWString(GuildInfo.strMasterName).ToUpper();
		// Same emblem rules as SetClanMembers, but read from the reply's fields.
		if ((int)GuildInfo.ui8BackgroundPrimaryColorID < 11)
		{
			this.m_control.m_imgClanBackground.color = CommonDefine.GUI_COLOR_CLAN_BACKGROUND[(int)GuildInfo.ui8BackgroundPrimaryColorID];
		}
		if (GuildInfo.ui8DecalID >= 1 && GuildInfo.ui8DecalID <= 10)
		{
			string name = string.Format("SoC_clanicon_{0}", GuildInfo.ui8DecalID.ToString());
			this.m_control.m_imgClanSigil.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(name, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_Art_2048);
		}
		if ((int)GuildInfo.ui8DecalColorID < 11)
		{
			this.m_control.m_imgClanSigil.color = CommonDefine.GUI_COLOR_CLAN_SIGIL[(int)GuildInfo.ui8DecalColorID];
		}
		this.m_nClanId = GuildInfo.i64GuildID;
		foreach (Transform transform in this.m_control.m_objPlayerTemplate.transform.parent.transform)
		{
			if (transform.gameObject != this.m_control.m_objPlayerTemplate)
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
		}
		this.m_memberList = MemberList;
		this.m_control.m_togMembers.gameObject.SetActive(true);
		this.m_control.m_togDistricts.gameObject.SetActive(true);
		// Passing false detaches the pending handler without re-adding it. The pending toggle is
		// then hidden and switched off below, since applicants belong only to the player's own
		// clan.
		this.SetupTabDelegates(false);
		this.m_control.m_btnSendMail.gameObject.SetActive(false);
		this.m_control.m_btnAdmin.gameObject.SetActive(false);
		this.m_control.m_btnDisband.gameObject.SetActive(false);
		this.m_control.m_btnEmblem.gameObject.SetActive(false);
		this.m_control.m_togPending.gameObject.SetActive(false);
		this.m_control.m_togPending.isOn = false;
		// Built before the label counts and before SetSelectedTab, because the districts count and
		// tab read this breakdown.
		this.CreateOtherDistrictBreakdown();
		if (NrTSingleton<NewGuildManager>.Instance.GetGuildID() > 0L)
		{
			this.m_control.m_btnJoin.gameObject.SetActive(false);
		}
		else
		{
			this.m_control.m_btnJoin.gameObject.SetActive(true);
			this.m_control.m_btnJoin.onClick.RemoveAllListeners();
			this.m_control.m_btnJoin.onClick.AddListener(new UnityAction(this.OnClickApply));
		}
		this.m_control.m_txtMembers.text = string.Format("{0} ({1})", NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19887"), this.m_memberList.Count);
		this.m_control.m_txtDistricts.text = string.Format("{0} ({1})", NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19888"), this.m_DistrictBreakdown.Count);
		this.SetSelectedTab(ClanDlg_UGUI.ListTab.CLAN_MEMBERS);
		this.Show();
	}

	/// <summary>
	/// Redraws only the emblem. With no reply it uses the player's own guild flag; otherwise it
	/// uses the reply's emblem fields, with the same index checks as above.
	/// </summary>
	public void SetClanFlag(PROTOCOL.GAME.GS_NEWGUILD_DETAILINFO_ACK ack = null)
	{
		if (ack == null)
		{
			NewGuildEmblemFlag guildFlag = NrTSingleton<NewGuildManager>.Instance.GetGuildFlag();
			if ((int)guildFlag.GetBackgroundPrimaryColor() < 11)
			{
				this.m_control.m_imgClanBackground.color = CommonDefine.GUI_COLOR_CLAN_BACKGROUND[(int)guildFlag.GetBackgroundPrimaryColor()];
			}
			if (guildFlag.GetDecal() >= 1 && guildFlag.GetDecal() <= 10)
			{
				string name = string.Format("SoC_clanicon_{0}", guildFlag.GetDecal().ToString());
				this.m_control.m_imgClanSigil.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(name, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_Art_2048);
			}
			if ((int)guildFlag.GetDecalColor() < 11)
			{
				this.m_control.m_imgClanSigil.color = CommonDefine.GUI_COLOR_CLAN_SIGIL[(int)guildFlag.GetDecalColor()];
			}
		}
		else
		{
			if ((int)ack.ui8BackgroundPrimaryColorID < 11)
			{
				this.m_control.m_imgClanBackground.color = CommonDefine.GUI_COLOR_CLAN_BACKGROUND[(int)ack.ui8BackgroundPrimaryColorID];
			}
			if (ack.ui8DecalID >= 1 && ack.ui8DecalID <= 10)
			{
				string name = string.Format("SoC_clanicon_{0}", ack.ui8DecalID.ToString());
				this.m_control.m_imgClanSigil.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(name, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_Art_2048);
			}
			if ((int)ack.ui8DecalColorID < 11)
			{
				this.m_control.m_imgClanSigil.color = CommonDefine.GUI_COLOR_CLAN_SIGIL[(int)ack.ui8DecalColorID];
			}
		}
	}

	/// <summary>
	/// Updates only the description text from the guild manager. The rest of the dashboard is left
	/// as it is.
	/// </summary>
	public void RefreshClanMessage()
	{
		this.m_control.m_txtClanDescription.text = NrTSingleton<NewGuildManager>.Instance.GetGuildMessage();
	}

	/// <summary>
	/// Closes this form through the override below, then the clan list form if one is loaded.
	/// </summary>
	private new void CloseAll()
	{
		this.Close();
		ClanListDlg_UGUI clanListDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_LIST_DLG) as ClanListDlg_UGUI;
		if (clanListDlg != null)
		{
			clanListDlg.Close();
		}
	}

	/// <summary>
	/// Pops the screen view pushed by SetSelectedTab, using the tab that is current when the form
	/// closes.
	/// </summary>
	public override void OnClose()
	{
		base.OnClose();
		NrTSingleton<StateTracker>.Instance.PopScreenView(eScreenViewType.eScreenViewType_SYNDICATE_DETAIL, this.m_currentTab.ToString());
	}

	/// <summary>
	/// After closing, it tells the main HUD to return from the dialog, if the HUD form is loaded.
	/// </summary>
	public override void Close()
	{
		base.Close();
		Main_HUD_Dlg_UGUI hudDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
		if (hudDlg != null)
		{
			hudDlg.ReturnFromDlg();
		}
	}
}
