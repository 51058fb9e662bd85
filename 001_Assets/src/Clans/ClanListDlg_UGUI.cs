/*
 * Runs a clan browser with three tabs (district, suggested and name search) chosen by toggles that
 * switch each other off. District and suggested each send a GS_NEWGUILD_LIST_REQ with their own
 * sort type, while search first shows an input box whose keyboard-done event sends a name query.
 * The server reply is passed to SetClanList, which clears the old rows and clones a hidden
 * template row for each entry read from the packet stream. m_mode tracks the active tab, and the
 * required level and money from the latest reply gate clan creation. Opening hides the main HUD
 * and Close shows it again.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using UnityEngine.UI;
using GAME;

public class ClanListDlg_UGUI : Form_UGUI
{
	public enum CLAN_LIST_DLG_MODE
	{
		DISTRICT,
		SUGGESTED,
		SEARCH,
		MODE_MAX
	}
	
	private ClanListDlg_Controls m_control;
	
	/// <summary>
	/// Starts at MODE_MAX so that the first tab selection differs from the previous mode and pushes
	/// a screen view. SetClanList also reads it to skip the empty-list label in SEARCH mode.
	/// </summary>
	private ClanListDlg_UGUI.CLAN_LIST_DLG_MODE m_mode = ClanListDlg_UGUI.CLAN_LIST_DLG_MODE.MODE_MAX;
	
	/// <summary>
	/// m_reqMoney and m_reqLevel are copied from the latest list reply. Until one arrives both are
	/// 0, so OnClickCreate compares the player against a required level of 0.
	/// </summary>
	protected long m_reqMoney;
	protected short m_reqLevel;
	
	public ClanListDlg_UGUI()
	{
	}
	
	/// <summary>
	/// The main HUD is hidden here and shown again only in Close, so the two must stay paired.
	/// </summary>
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Clans/Clan_List", FormLayer_UGUI.MAIN);
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
		m_control = Panel.GetComponent<ClanListDlg_Controls>();
		
		//lobby hud
        Main_HUD_Dlg_UGUI hud_dlg = (NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI);
        if (hud_dlg != null) {
            hud_dlg.Hide();
        }
	}
	
	public override void SetComponent()
	{
		m_control.m_btnClose.onClick.AddListener(new UnityEngine.Events.UnityAction(Close));
		
		m_control.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19910");
		m_control.m_txtCreateButton.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19911");
		m_control.m_txtDistrictToggle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19882");
		m_control.m_txtSuggestedToggle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19883");
		m_control.m_txtSearchToggle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19884");
		m_control.m_txtHeaderSyndicateLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19885");
		m_control.m_txtHeaderMembersLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("366");
		m_control.m_txtHeaderReputationLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1667");
		m_control.m_txtHeaderPowerLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99010");
		m_control.m_txtSearchlabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19882");
		m_control.m_txtSearchDefaultValue.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19880");
		
		// onValueChanged fires when a toggle turns off as well as on. Each handler checks its own
		// isOn, so the calls that switch off the other toggles re-enter their handlers, which then
		// return without doing anything.
		m_control.m_togDistrict.onValueChanged.AddListener((bool a)=>{
			OnClickDistrict();
		});
		m_control.m_togSuggested.onValueChanged.AddListener((bool a)=>{
			OnClickSuggested();
		});
		m_control.m_togSearch.onValueChanged.AddListener((bool a)=>{
			OnClickSearch();
		});
		
		// The placeholder text is visible only while the input field is empty.
		m_control.m_inputClanSearch.onValueChanged.AddListener((string a)=>{
			m_control.m_txtSearchDefaultValue.gameObject.SetActive(m_control.m_inputClanSearch.text.Length <= 0);
		});
		// The row template stays inactive; SetClanList clones it and activates each clone.
		m_control.m_objClanInfo.SetActive(false);
		
		m_control.m_inputClanSearch.onKeyboardDone.AddListener(OnClanSearch);
		// Only a player without a clan (guild ID of 0 or less) gets a visible, wired create
		// button.
		if(NrTSingleton<NewGuildManager>.Instance.GetGuildID() > 0)
		{
			m_control.m_btnCreateClan.gameObject.SetActive(false);
		}
		else
		{
			m_control.m_btnCreateClan.onClick.AddListener(OnClickCreate);
			m_control.m_btnCreateClan.gameObject.SetActive(true);
		}
		
		m_control.m_btnShowBenefits.onClick.AddListener(()=>{
			OnShowBenefits();
		});
		
		// Must run after the listeners are attached, because setting isOn in Initialize relies on
		// them.
		Initialize();
	}
	
	public void Initialize()
	{
		// A clan member goes straight to OnClickDistrict. Otherwise, setting the suggested toggle
		// on fires OnClickSuggested through its listener.
		if(NrTSingleton<NewGuildManager>.Instance.GetGuildID() > 0)
		{
			OnClickDistrict();
		}
		else
		{
			m_control.m_togSuggested.isOn = true;
		}
	}
	
	void OnClickCreate()
	{
		NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		// Passes when the player's level is at least the required level from the last reply.
		// Otherwise a notice is built with the required level substituted for the "level"
		// parameter.
		if(m_reqLevel <= kMyCharInfo.PlayerLevel)
		{
			ClanInputFieldDlg_UGUI dlg = (NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CLAN_INPUT_DLG) as ClanInputFieldDlg_UGUI);
			dlg.SetMode(ClanInputFieldDlg_UGUI.CLAN_INPUT_FIELD_DLG_MODE.CREATE_CLAN, m_reqMoney);
		}
		else
		{
			string text = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, new object[]
            {
                NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("736"),
                "level",
                m_reqLevel.ToString()
            });
			
			// The notice is shown only if the substitution produced some text.
			if(text != string.Empty)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(text, SYSTEM_MESSAGE_TYPE.MAIN_HUD_2);
			}
		}
	}
	
	/// <summary>
	/// Reads exactly i16GuildListNum NEWGUILD_LIST_INFO records from kDeserializePacket, in order.
	/// The caller must therefore pass a stream positioned just after ACK.
	/// </summary>
	public void SetClanList(GS_NEWGUILD_LIST_ACK ACK, NkDeserializePacket kDeserializePacket)
	{
		m_control.m_objResultsLoading.SetActive(false);
		if(m_mode != CLAN_LIST_DLG_MODE.SEARCH)
		{
			if(ACK.i16GuildListNum <= 0)
			{
				m_control.m_txtNoClanLabel.gameObject.SetActive(true);
				
				m_control.m_txtNoClanLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20077");
			}
			else
			{
				m_control.m_txtNoClanLabel.gameObject.SetActive(false);
			}
		}
		
		m_reqLevel = ACK.i16ReqLevel;
		m_reqMoney = ACK.i64ReqMoney;
		
		m_control.m_objScrollView.SetActive(true);
		// Removes every sibling of the template except the template itself and the no-clan label,
		// so rows from an earlier reply do not pile up.
		foreach(Transform obj in m_control.m_objClanInfo.transform.parent)
		{
			if(obj.gameObject != m_control.m_objClanInfo && obj.gameObject != m_control.m_txtNoClanLabel.gameObject)
			{
				GameObject.Destroy(obj.gameObject);
			}
		}
		
		for (int i = 0; i < ACK.i16GuildListNum; ++i)
        {
			NEWGUILD_LIST_INFO Info = kDeserializePacket.GetPacket<NEWGUILD_LIST_INFO>();
			GameObject obj = GameObject.Instantiate(m_control.m_objClanInfo) as GameObject;
			obj.transform.SetParent(m_control.m_objClanInfo.transform.parent);
			// The scale is reset after reparenting so clones match the template's scale regardless
			// of the parent's transform.
			obj.transform.localScale = new Vector3(1f, 1f, 1f);
			
			obj.SetActive(true);
			
			Button btn = (Button)obj.GetComponent<Button>();
			if(btn != null)
			{
				// Each row's click handler captures its own guild ID and requests that clan's
				// details.
				long nGuildId = Info.i64GuildID;
				btn.onClick.AddListener(()=>{
					GS_NEWGUILD_DETAILINFO_REQ packet = new GS_NEWGUILD_DETAILINFO_REQ();
					
					packet.i64GuildID = nGuildId;
					SendPacket.GetInstance().SendObject(ID.eGAME_PACKET_ID.GS_NEWGUILD_DETAILINFO_REQ, packet);
				});
			}
			
			Image sigil = obj.transform.Find("content/clan_img").GetComponent<Image>();

			// Only color indices 0 through 10 index the color table; larger values keep the
			// template's color.
			if (Info.ui8BackgroundPrimaryColorID < 11)
			{
                sigil.color = CommonDefine.GUI_COLOR_CLAN_BACKGROUND[(int)Info.ui8BackgroundPrimaryColorID];
			}
			
			
			Image icon = obj.transform.Find("content/clan_img/sigil_img").GetComponent<Image>();
			// Decal IDs 1 through 10 select a clan icon sprite; any other value keeps the template
			// sprite.
			if(Info.ui8DecalID >= 1 && Info.ui8DecalID <= 10)
			{
				string sprite_id = string.Format("SoC_clanicon_{0}", Info.ui8DecalID.ToString());
				icon.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(sprite_id, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_Art_2048);
			}
			if (Info.ui8DecalColorID < 11)
            {
                icon.color = CommonDefine.GUI_COLOR_CLAN_SIGIL[(int)Info.ui8DecalColorID];

            }
			
			Text clanName = obj.transform.Find("content/clan_name/txt").GetComponent<Text>();
			clanName.text = TKString.NEWString(Info.strGuildName);
			
			Text members = obj.transform.Find("content/members/txt").GetComponent<Text>();
			// Fills the members template's "current" and "max" parameters; for example, 12 and 30
			// become the two counts shown for that clan.
			string text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19916");
			string ss = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref ss, new object[]
			{
				text,
				"current",
				Info.i16CurGuildNum,
				"max",
				Info.i16MaxGuildNum
			});
			members.text = ss;
			
			Text reputation = obj.transform.Find("content/reputation/raid/txt").GetComponent<Text>();
			reputation.text = Info.i32ELO.ToString();
			
			Text power = obj.transform.Find("content/power/ovr/txt").GetComponent<Text>();
			power.text = Info.i32GangPower.ToString();
		}
	}
	
	/// <summary>
	/// Requests the first page (0) with sort type 4. Suggested uses sort type 0 and name search
	/// uses 1.
	/// </summary>
	void OnClickDistrict()
	{
		if(m_control.m_togDistrict.isOn == true)
		{
			m_control.m_togSearch.isOn = false;
			m_control.m_togSuggested.isOn = false;
			m_control.m_objSearchClan.SetActive(false);
			
			ClanListDlg_UGUI.CLAN_LIST_DLG_MODE prev = m_mode;
			m_mode = ClanListDlg_UGUI.CLAN_LIST_DLG_MODE.DISTRICT;
			
			if(prev != m_mode)
			{
				NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_SYNDICATES, m_mode.ToString());
			}
			
			m_control.m_objResultsLoading.SetActive(true);
			
			GS_NEWGUILD_LIST_REQ packet = new GS_NEWGUILD_LIST_REQ();
			packet.i16CurPageNum = 0;
			packet.i8SortType = 4;
			SendPacket.GetInstance().SendObject(ID.eGAME_PACKET_ID.GS_NEWGUILD_LIST_REQ, packet);
		}
	}
	
	void OnClickSuggested()
	{
		if(m_control.m_togSuggested.isOn == true)
		{
			m_control.m_togSearch.isOn = false;
			m_control.m_togDistrict.isOn = false;
			m_control.m_objSearchClan.SetActive(false);
			
			ClanListDlg_UGUI.CLAN_LIST_DLG_MODE prev = m_mode;
			m_mode = ClanListDlg_UGUI.CLAN_LIST_DLG_MODE.SUGGESTED;
			
			if(prev != m_mode)
			{
				NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_SYNDICATES, m_mode.ToString());
			}
			
			m_control.m_objResultsLoading.SetActive(true);
			
			GS_NEWGUILD_LIST_REQ packet = new GS_NEWGUILD_LIST_REQ();
			packet.i16CurPageNum = 0;
			packet.i8SortType = 0;
			SendPacket.GetInstance().SendObject(ID.eGAME_PACKET_ID.GS_NEWGUILD_LIST_REQ, packet);
		}
	}
	
	/// <summary>
	/// Search sends nothing itself; it hides the result list and shows the search box until
	/// OnClanSearch runs.
	/// </summary>
	void OnClickSearch()
	{
		if(m_control.m_togSearch.isOn == true)
		{
			m_control.m_togDistrict.isOn = false;
			m_control.m_togSuggested.isOn = false;
			m_control.m_objSearchClan.SetActive(true);
			
			ClanListDlg_UGUI.CLAN_LIST_DLG_MODE prev = m_mode;
			m_mode = ClanListDlg_UGUI.CLAN_LIST_DLG_MODE.SEARCH;
			
			if(prev != m_mode)
			{
				NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_SYNDICATES, m_mode.ToString());
			}
			
			m_control.m_objScrollView.SetActive(false);
		}
	}
	
	/// <summary>
	/// Accepts only 1 to 13 characters, copies the name into the packet's strGuildName and sends a
	/// sort-type-1 request. It then swaps the search box for the loading indicator, which
	/// SetClanList hides again.
	/// </summary>
	void OnClanSearch()
	{
		string text = m_control.m_txtSearchValue.text;
		
		if(string.IsNullOrEmpty(text) == true)
		{
			return;
		}
		
		if(14 <= text.Length)
		{
			return;
		}
		
		GS_NEWGUILD_LIST_REQ packet = new GS_NEWGUILD_LIST_REQ();
		packet.i16CurPageNum = 0;
		
		TKString.StringChar(text, ref packet.strGuildName);
		
		packet.i8SortType = 1;
		SendPacket.GetInstance().SendObject(ID.eGAME_PACKET_ID.GS_NEWGUILD_LIST_REQ, packet);
		
		m_control.m_objSearchClan.SetActive(false);
		m_control.m_objResultsLoading.SetActive(true);
	}
	
	void OnShowBenefits()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CLAN_BENEFITS_DLG);
	}
	
	/// <summary>
	/// Pops the screen view that the tab handlers pushed when the mode changed.
	/// </summary>
	public override void OnClose()
	{
		base.OnClose();

		NrTSingleton<StateTracker>.Instance.PopScreenView(eScreenViewType.eScreenViewType_SYNDICATES);
	}

    /// <summary>
    /// Restores the main HUD hidden in InitializeComponent and tells it a dialog has returned.
    /// </summary>
    public override void Close()
    {
		base.Close();
		
        Main_HUD_Dlg_UGUI dlg = (NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI);
        if (dlg != null)
        {
            dlg.Show();
			dlg.ReturnFromDlg();
        }
    }
}
