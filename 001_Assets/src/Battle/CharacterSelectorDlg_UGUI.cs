using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityForms;

/// <summary>
/// This dialog lists the user's usable soldiers, sorted by a type that can be cycled, and reports
/// the chosen soldier through the callback set with SetCallbacks.
/// </summary>
public class CharacterSelectorDlg_UGUI : Form_UGUI
{
  #region Member Variables

  private CharacterSelectorDlg_Controls m_controls = null;

	public delegate void OnCharacterSelectedCallback(NkSoldierInfo selectedCharacter);
	public delegate void OnCloseCharacterSelectorCallback();

	private OnCharacterSelectedCallback m_onCharacterSelectedCallback = null;
	private OnCloseCharacterSelectorCallback m_onCloseCharacterSelectorCallback = null;

	List<NkSoldierInfo> m_kSolList = new List<NkSoldierInfo>();
	List<NkSoldierInfo> m_kSolSortList = new List<NkSoldierInfo>();
	List<GameObject> m_kSolSortGoList = new List<GameObject>();

	private string m_strSquadType = string.Empty;

	private enum eCHARACTER_SELECTOR_SORT_TYPE
	{
		SORT_TYPE_RANK,
		SORT_TYPE_CLASS,
		SORT_TYPE_LEVEL,
		SORT_TYPE_NAME,
		SORT_TYPE_MAX
	}
	private eCHARACTER_SELECTOR_SORT_TYPE m_currentSortType = eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_RANK;

	/** The dictionary containing all soldiers used for the current squad.. */
	private Dictionary<int, NkSoldierInfo> m_squadMap = null;
	/** The dictionary containing all soldiers used for this squad in campaign. */
	private Dictionary<int, NkSoldierInfo> m_campaignSquadMap = null;
	/** The dictionary containing all soldiers used for this squad in the raid. */
	private Dictionary<int, NkSoldierInfo> m_raidAttackSquadMap = null;
	/** The dictionary containing all soldiers used for this squad in resource protection. */
	private Dictionary<int, NkSoldierInfo> m_raidDefenseSquadMap = null;

	/** Whether or not this squad is for a resource node. */
	private bool m_bIsResourceNode = false;
	
	// For auto-selecting a char when returning to squad selector.
	private long m_solIDToSelect = 0;

	#endregion

  #region Functions

	public override void	InitializeComponent()
	{
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
		InstantiatePanel("Mobile/GUI/Survivors/Select_Survivor", FormLayer_UGUI.MAIN);
		m_controls = Panel.GetComponent<CharacterSelectorDlg_Controls>();
	}

	public override void SetComponent()
	{
		m_controls.m_btnClose.onClick.AddListener(OnClickClose);
		m_controls.m_btnCycleSortType.onClick.AddListener(OnClickCycleSortType);

		m_controls.m_lblSortBy.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32951");
		
		// The template is kept as an inactive layout source. SetSoldierList clones it for each row
		// and never destroys it.
		m_controls.m_goCharacterTemplate.SetActive(false);
	}

	public override void OnClose()
	{
		if (m_onCloseCharacterSelectorCallback != null)
		{
			m_onCloseCharacterSelectorCallback();
		}
	}

	void OnClickClose()
	{
		Close();
	}

	void OnClickResourceOccupyCharacter()
	{
		Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5662"), SYSTEM_MESSAGE_TYPE.IMPORTANT_MESSAGE);
	}

	void SelectCharacter(NkSoldierInfo survivorInfo)
	{
		// Null input or soldier ID 0 is ignored, and the dialog stays open.
		if (survivorInfo == null || survivorInfo.GetSolID() == 0)
		{
			return;
		}

		if (m_onCharacterSelectedCallback != null)
		{
			// The selection callback runs before Close, so the receiver gets the soldier while
			// this form is still open.
			m_onCharacterSelectedCallback(survivorInfo);
		}

		Close();
	}

	void OnClickCharacter(NkSoldierInfo survivorInfo, bool bIsInOtherSquad)
	{
		// We need to warn the user that this will modify their squads if they are using the
		// soldier in another squad.
		if (bIsInOtherSquad && (m_bIsResourceNode || survivorInfo.GetSolPosType() == 9))
		{
			// Pop up a dialog that asks them if they still want to use this soldier and
			// that it will modify their squads.
			SoldierBusyDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SOLDIER_BUSY_DLG) as SoldierBusyDlg_UGUI;

			if (dlg != null)
			{
				dlg.SetInfo(survivorInfo, delegate(bool bSuccess)
				{
					// User attempted to put soldier in their squad.
					if (bSuccess)
					{
						// Set the soldier as the one to select automatically when we return to this dialog.
						m_solIDToSelect = survivorInfo.GetSolID();
					}
				});
			}
		}
		else
		{
			// Just select the character.
			SelectCharacter(survivorInfo);
		}
	}

	void OnClickOccupiedResourceNodeCharacter(NkSoldierInfo survivorInfo)
	{
		SoldierBusyInSupplyDepotDlg_UGUI soldierBusyInSupplyDepothDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SOLDIER_BUSY_IN_SUPPLY_DEPOT_DLG) as SoldierBusyInSupplyDepotDlg_UGUI;
		
		if (soldierBusyInSupplyDepothDlg != null)
		{
			soldierBusyInSupplyDepothDlg.SetSoldierInfo(survivorInfo);
		}
	}

	void OnClickOccupiedQuestCharacter(NkSoldierInfo survivorInfo)
	{
		// If the quest ID does not resolve to a quest, the click does nothing.
		long questID = survivorInfo.GetSolSubData(GAME.eSOL_SUBDATA.QUEST_ID);
		QuestSystem.Quest quest = NrTSingleton<QuestSystem.QuestSystemManager>.Instance.GetQuestFromQuestID(questID);

		if (quest != null)
		{
			QuestAbandonDlg_UGUI questAbandonDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.QUEST_ABANDON_DLG) as QuestAbandonDlg_UGUI;

			if (questAbandonDlg != null)
			{
				questAbandonDlg.SetInfo(survivorInfo, quest);
			}
		}
	}

	void OnClickCycleSortType()
	{
		// The sort type cycles rank, class, level, name and back to rank. SORT_TYPE_MAX is never
		// reached, so GetSortTypeString's "Sort" fallback is not used by this cycle.
		switch (m_currentSortType)
		{
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_RANK:
			m_currentSortType = eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_CLASS;
			break;
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_CLASS:
			m_currentSortType = eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_LEVEL;
			break;
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_LEVEL:
			m_currentSortType = eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_NAME;
			break;
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_NAME:
			m_currentSortType = eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_RANK;
			break;
		}

		SetData();
	}

	public void SetData()
	{
		m_controls.m_txtSelectedSortType.text = GetSortTypeString();

		MakeSolListAndSort();
		SetSoldierList();
	}

	void MakeSolListAndSort()
	{
		NrPersonInfoUser pkUserInfo = (NrPersonInfoUser)NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(USER_KIND.NEW_USER_KIND);
		// With no user info, both lists keep their previous contents, and SetSoldierList rebuilds
		// the rows from that old sorted list.
		if(pkUserInfo == null ) return;

		m_kSolList.Clear();
		m_kSolSortList.Clear();

		MakeAllSolList();

		if (m_kSolList.Count > 0)
		{
			// Sorting is done on a separate list so that m_kSolList stays in the order it was
			// gathered: soldiers owned by the user first, then the ready list.
			for (int i = 0; i < m_kSolList.Count; i++)
			{
				m_kSolSortList.Add(m_kSolList[i]);
			}
		}

		SortSolList();
	}
	
	void MakeAllSolList()
	{
		NrPersonInfoUser pkUserInfo = (NrPersonInfoUser)NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(USER_KIND.NEW_USER_KIND);

		NrSoldierList kSolList = pkUserInfo.GetSoldierList();
		foreach (NkSoldierInfo pkSolInfo in kSolList.m_kSolInfo )
		{
			AddSolList(pkSolInfo);
		}

		NkReadySolList kReaySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
		NkSoldierInfo pkReadySolInfo;
		foreach (var It in kReaySolList.GetList().Values )
		{
			pkReadySolInfo = It;
			AddSolList(pkReadySolInfo);
		}
	}

	void AddSolList(NkSoldierInfo pkSolinfo )
	{
		// Null, invalid and locked soldiers never appear in the selector.
		if(pkSolinfo == null ) return;
		if(pkSolinfo.IsValid() == false ) return;
		if(pkSolinfo.IsLocked() == true ) return;
		m_kSolList.Add(pkSolinfo);
	}

	void SetSoldierList()
	{
		// Removes every clone from the previous build and keeps only the hidden template. Unity's
		// Destroy takes effect at the end of the frame, so the old clones are still children until
		// then.
		foreach (Transform childtf in m_controls.m_goCharacterTemplate.transform.parent)
		{
			if (childtf.gameObject != m_controls.m_goCharacterTemplate)
			{
				GameObject.Destroy(childtf.gameObject);
			}
		}

		m_kSolSortGoList.Clear();

		int nSolCount = m_kSolSortList.Count;
		for (int i = 0; i < nSolCount; ++i)
		{
			NkSoldierInfo survivorInfo = m_kSolSortList[i];

			// Every entry in m_kSolSortList gets a clone added here in the same order, so
			// m_kSolSortGoList[i] is the button for m_kSolSortList[i]. GetSoldierButtonByClassCode
			// and GetSoldierButtonByCharKind depend on that index match.
			GameObject goNew = Instantiate(m_controls.m_goCharacterTemplate);
			m_kSolSortGoList.Add(goNew);
			// SetParent keeps the world transform by default, which can change the local scale.
			// The scale is reset to 1 so clones match the template's size.
			goNew.transform.SetParent(m_controls.m_goCharacterTemplate.transform.parent);
			goNew.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			// The template itself stays inactive (see SetComponent). Only clones are shown.
			goNew.SetActive(true);

			Text textName = goNew.transform.FindChild("character_txt").GetComponent<Text>();
			textName.text = survivorInfo.GetName().ToUpper();

			GAME.eCharRPSType RPSType = (GAME.eCharRPSType)survivorInfo.GetCharKindInfo().GetCHARKIND_INFO().nRPSType;
			goNew.transform.FindChild("rps_img").GetComponent<Image>().sprite = SpriteSheetCommon.GetRPSSprite(RPSType);

			string classCode = survivorInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
			goNew.transform.FindChild("class_img").GetComponent<Image>().sprite = SpriteSheetCommon.GetClassSprite(classCode);
			Color classColor = SpriteSheetCommon.GetClassColor(classCode);

			byte nRank = survivorInfo.GetRank();
			// Lit stars use the class color. A rank outside 1 to 5 leaves the stars as they are on
			// the template.
			switch (nRank)
			{
			case (byte)1:
				goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
				goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = m_controls.m_clrRankOff;
				goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrRankOff;
				goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrRankOff;
				goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrRankOff;
				break;
			case (byte)2:
				goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
				goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
				goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrRankOff;
				goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrRankOff;
				goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrRankOff;
				break;
			case (byte)3:
				goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
				goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
				goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = classColor;
				goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrRankOff;
				goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrRankOff;
				break;
			case (byte)4:
				goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
				goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
				goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = classColor;
				goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = classColor;
				goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrRankOff;
				break;
			case (byte)5:
				goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
				goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
				goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = classColor;
				goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = classColor;
				goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = classColor;
				break;
			}

			Text textLevel = goNew.transform.FindChild("level_current").GetComponent<Text>();
			textLevel.text = TextHelper.Display(survivorInfo.GetLevel());

			ItemTexture_UGUI profileTexture = goNew.transform.FindChild("profile").GetComponent<ItemTexture_UGUI>();
			// This adds the texture component if the template's profile object lacks one, so the
			// image can still be set.
			if (profileTexture == null)
			{
				profileTexture = goNew.transform.FindChild("profile").gameObject.AddComponent<ItemTexture_UGUI>();
			}
			profileTexture.SetSolImageTexture(UnityForms.eCharImageType.SMALL, survivorInfo.GetCharKind(), (int)survivorInfo.GetRank());

			// Check if the soldier is in the campaign squad, attack squad or defense squad.
			bool bIsInOtherSquad = false;

			if (IsInCampaignSquad(survivorInfo))
			{
				goNew.transform.FindChild("squad/squad_main").gameObject.SetActive(true);
				bIsInOtherSquad = true;
			}

			if (IsInRaidAttackSquad(survivorInfo))
			{
				goNew.transform.FindChild("squad/squad_atk").gameObject.SetActive(true);
				bIsInOtherSquad = true;
			}

			if (IsInRaidDefenseSquad(survivorInfo))
			{
				goNew.transform.FindChild("squad/squad_def").gameObject.SetActive(true);
				bIsInOtherSquad = true;
			}

		  // Disable the character if they are currently assigned to a resource node.
			// This is the not same as being part of a squad because the squad count can be larger than
			// what the user has in their possession.
			if (survivorInfo.GetSolPosType() == (int)GAME.eSolType.RESOURCE_OCCUPY)
			{
				goNew.transform.FindChild("occupied").gameObject.SetActive(true);
				goNew.transform.FindChild("occupied/txt/node").gameObject.SetActive(true);
				goNew.transform.FindChild("occupied/txt/contract").gameObject.SetActive(false);

				goNew.GetComponent<Button>().onClick.AddListener(() => OnClickOccupiedResourceNodeCharacter(survivorInfo));
			}
		  	// Disable the character if it is assigned to a contract.
			else if (survivorInfo.GetSolPosType() == (int)GAME.eSolType.QUEST_OCCUPY)
			{
				goNew.transform.FindChild("occupied").gameObject.SetActive(true);
				goNew.transform.FindChild("occupied/txt/node").gameObject.SetActive(false);
				goNew.transform.FindChild("occupied/txt/contract").gameObject.SetActive(true);

				goNew.GetComponent<Button>().onClick.AddListener(() => OnClickOccupiedQuestCharacter(survivorInfo));
			}
			// Display the "in squad" text if the character is currently part of the squad.
			// This is the not same as being part of another squad because the squad count can be larger than
			// what the user has in their possession.
			else if (IsCharKindInSquad(survivorInfo.GetCharKind()))
			{
				goNew.transform.FindChild("in_squad").gameObject.SetActive(true);
			}
			else
			{
				goNew.GetComponent<Button>().onClick.AddListener(() => OnClickCharacter(survivorInfo, bIsInOtherSquad));
			}
		}
	}

	void SortSolList()
	{
		switch (m_currentSortType)
		{
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_RANK:
			m_kSolSortList.Sort(CompareByRankDESC);
			break;
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_CLASS:
			m_kSolSortList.Sort(CompareByClassDESC);
			break;
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_LEVEL:
			m_kSolSortList.Sort(CompareByLevelDESC);
			break;
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_NAME:
			m_kSolSortList.Sort(CompareByNameASC);
			break;
		}
	}

	int CompareByDefensiveStructure(NkSoldierInfo a, NkSoldierInfo b)
	{
		NrCharKindInfo charKindInfoA = a.GetCharKindInfo();
		NrCharKindInfo charKindInfoB = b.GetCharKindInfo();
		
		if (charKindInfoA != null && charKindInfoB != null)
		{
			bool bIsDefensiveStructureA = charKindInfoA.IsATB((long)ActionToBit.DEFENSIVESTRUCTURETYPE);
			bool bIsDefensiveStructureB = charKindInfoB.IsATB((long)ActionToBit.DEFENSIVESTRUCTURETYPE);

			// A negative result puts a defensive structure first. If either char kind info is
			// null, the pair is treated as equal and the next key decides.
			if (bIsDefensiveStructureA && !bIsDefensiveStructureB)
			{
				return -1;
			}
			else if (!bIsDefensiveStructureA && bIsDefensiveStructureB)
			{
				return 1;
			}

			return 0;
		}

		return 0;
	}

	int CompareByRankDESC(NkSoldierInfo a, NkSoldierInfo b)
	{
		// Soldiers that are defensive structures always sort ahead of all others, whatever the
		// sort type. Only within each of those two groups does the chosen key apply.
		int iDefensiveStructureCheck = CompareByDefensiveStructure(a, b);
		if (iDefensiveStructureCheck != 0)
		{
			return iDefensiveStructureCheck;
		}

		int iRankA = a.GetListSolInfo(false).SolRank;
		int iRankB = b.GetListSolInfo(false).SolRank;
		if (iRankA == iRankB)
		{
			short nLevelA = a.GetLevel();
			short nLevelB = b.GetLevel();
			if (nLevelA == nLevelB)
			{
				string sNameA = a.GetName();
				string sNameB = b.GetName();
				return sNameA.CompareTo(sNameB);
			}
			else
			{
				return nLevelB.CompareTo(nLevelA);
			}
		}
	
		// The order is rank from high to low, then level from high to low, then name from A to Z.
		// If the name also matches the result is 0, and because List.Sort is not stable, such ties
		// may swap places between refreshes.
		return iRankB.CompareTo(iRankA);
	}

	int CompareByClassDESC(NkSoldierInfo a, NkSoldierInfo b)
	{
		int iDefensiveStructureCheck = CompareByDefensiveStructure(a, b);
		if (iDefensiveStructureCheck != 0)
		{
			return iDefensiveStructureCheck;
		}

		string classCodeA = a.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
		string classCodeB = b.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;

		int iOrderA = GetOrderByClassCode(classCodeA);
		int iOrderB = GetOrderByClassCode(classCodeB);

		if (iOrderA == iOrderB)
		{
			return CompareByRankDESC(a, b);
		}

		// This sorts from high order to low, giving fighter (4), tank (3), specialist (2), support
		// (1), then any other class code (0) last. Soldiers in the same class fall back to the
		// rank order.
		return iOrderB.CompareTo(iOrderA);
	}

	// Note: This assumes that the client and the server both use the same
	// class codes.
	int GetOrderByClassCode(string classCode)
	{
		switch (classCode)
		{
		case "CLS_GZ_FIGHTER":
			return 4;
		case "CLS_GZ_TANK":
			return 3;
		case "CLS_GZ_SPECIALIST":
			return 2;
		case "CLS_GZ_SUPPORT":
			return 1;
		default:
			return 0;
		}
	}

	int CompareByLevelDESC(NkSoldierInfo a, NkSoldierInfo b)
	{
		int iDefensiveStructureCheck = CompareByDefensiveStructure(a, b);
		if (iDefensiveStructureCheck != 0)
		{
			return iDefensiveStructureCheck;
		}

		short nLevelA = a.GetLevel();
		short nLevelB = b.GetLevel();
		if (nLevelA == nLevelB)
		{
			return CompareByRankDESC(a, b);
		}
	
		return nLevelB.CompareTo(nLevelA);
	}

	int CompareByNameASC(NkSoldierInfo a, NkSoldierInfo b)
	{
		int iDefensiveStructureCheck = CompareByDefensiveStructure(a, b);
		if (iDefensiveStructureCheck != 0)
		{
			return iDefensiveStructureCheck;
		}

		string sNameA = a.GetName();
		string sNameB = b.GetName();
		if (sNameA.Equals(sNameB))
		{
			// When names are equal the rank order decides. That order ends with a name compare,
			// which returns 0 here, so rank and then level are what separate the two.
			return CompareByRankDESC(a, b);
		}
	
		return sNameA.CompareTo(sNameB);
	}

	private string GetSortTypeString()
	{
		switch (m_currentSortType)
		{
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_RANK:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32952");
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_CLASS:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32953");
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_LEVEL:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32954");
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_NAME:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32955");
		}

		return "Sort";
	}

	/**
		Func : IsCharKindInSquad
		Type : bool
		Desc : Checks to see if the char kind is in the squad map.
		Params :
			(int) the charkind to check for.
		Return :
			(bool) true if the char kind is in the squad.
	*/
	bool IsCharKindInSquad(int charKind)
	{
		// The squad not set yet or doesnt exist.
		if (m_squadMap == null)
		{
			return false;
		}
		
		foreach (KeyValuePair<int, NkSoldierInfo> kvPair in m_squadMap)
		{
			NkSoldierInfo pkSoldier = kvPair.Value;
			
			// Empty slots (null, or soldier ID zero or below) are skipped.
			if (pkSoldier == null || pkSoldier.GetSolID() <= 0)
				continue;

			if (charKind == pkSoldier.GetCharKind())
				return true;
		}
		
		// If we got here it wasn't in the list.
		return false;
	}

	bool IsInCampaignSquad(NkSoldierInfo survivorInfo)
	{
		return IsInSquad(survivorInfo, m_campaignSquadMap);
	}

	bool IsInRaidAttackSquad(NkSoldierInfo survivorInfo)
	{
		return IsInSquad(survivorInfo, m_raidAttackSquadMap);
	}

	bool IsInRaidDefenseSquad(NkSoldierInfo survivorInfo)
	{
		return IsInSquad(survivorInfo, m_raidDefenseSquadMap);
	}

	/**
		Func : IsInSquad
		Type : bool
		Desc : Checks if the soldier is in the squad map.
		Params :
			(NkSoldierInfo) the soldier to check for.
			(Dictionary<int, NkSoldierInfo>) the squad map to check for.
		Return :
			(bool) true if in that squad.
	*/
	bool IsInSquad(NkSoldierInfo survivorInfo, Dictionary<int, NkSoldierInfo> squadMap)
	{
		// The squad not set yet or doesnt exist.
		if (squadMap == null)
		{
			return false;
		}
		
		foreach (KeyValuePair<int, NkSoldierInfo> kvPair in squadMap)
		{
			NkSoldierInfo pkSoldier = kvPair.Value;
			
			// Empty slots (null, or soldier ID zero or below) are skipped. A match needs the same
			// soldier ID.
			if (pkSoldier == null || pkSoldier.GetSolID() <= 0)
				continue;

			if (survivorInfo.GetSolID() == pkSoldier.GetSolID())
				return true;
		}
		
		// If we got here it wasn't in the list.
		return false;
	}

	public void SetHeaderString(string strHeader)
	{
		m_controls.m_txtHeader.text = strHeader;
	}

	public void SetSquadTypeString(string strSquadType)
	{
		m_strSquadType = strSquadType;

		string szResult = string.Empty;
		// The header is built from interface text 32950 with the upper-cased squad type filled in
		// as the "SquadType" parameter. This replaces any text set through SetHeaderString.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref szResult, new object[]
		{
			NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32950"),
			"SquadType", m_strSquadType.ToUpper()
		});

		m_controls.m_txtHeader.text = szResult;
	}

	public void SetCallbacks(OnCharacterSelectedCallback selectedCallback, OnCloseCharacterSelectorCallback closeCallback)
	{
		m_onCharacterSelectedCallback = selectedCallback;
		m_onCloseCharacterSelectorCallback = closeCallback;
	}

	/**
		Func : SetSquadMaps
		Type : void
		Desc : Sets the squad maps
		Params :
			(Dictionary ...) All the squad maps
		Return :
			(void)
	*/
	public void SetSquadMaps(Dictionary<int, NkSoldierInfo> currentSquadMap, Dictionary<int, NkSoldierInfo> campaignSquadMap, Dictionary<int, NkSoldierInfo> raidAttackSquadMap, Dictionary<int, NkSoldierInfo> raidDefenseSquadMap)
	{
		// Need to make a copy of all the squad maps since the squad maps are modifies in the dialogs.
		m_squadMap = new Dictionary<int, NkSoldierInfo>(currentSquadMap);
		m_campaignSquadMap = new Dictionary<int, NkSoldierInfo>(campaignSquadMap);
		m_raidAttackSquadMap = new Dictionary<int, NkSoldierInfo>(raidAttackSquadMap);
		m_raidDefenseSquadMap = new Dictionary<int, NkSoldierInfo>(raidDefenseSquadMap);
	}

	/** Set whether or not this is for a resource node squad.
	@param isNode : true if for a node.
	*/
	public void SetResourceNode(bool isNode)
	{
		m_bIsResourceNode = isNode;
	}

	public void OnRecv_GS_SOLDIER_CHANGE_POSTYPE_ACK(long solID)
	{
		// The list is rebuilt before the auto-select so the rows show the soldier's new state. The
		// select then closes the dialog.
		SetData();
		ProcessAutoSelect(solID);
	}

	public void OnRecv_GS_SOLDIER_SUBDATA_ACK(long solID)
	{
		SetData();
		ProcessAutoSelect(solID);
	}

	void ProcessAutoSelect(long solID)
	{
		// Check if we intended to auto-select this character.
		if(m_solIDToSelect > 0 && m_solIDToSelect == solID)
		{
			NrPersonInfoUser pkUserInfo = (NrPersonInfoUser)NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(USER_KIND.NEW_USER_KIND);
			
			// Make sure we get the correct soldier.
			NkSoldierInfo soldier = pkUserInfo.GetSoldierInfoFromSolID(m_solIDToSelect);
			
			if(soldier != null && soldier.GetSolPosType() == (int)GAME.eSolType.NONE
			   && soldier.GetSolSubData(GAME.eSOL_SUBDATA.RAID_ATTACK_CHARGE_TIME) == 0
			   && soldier.GetSolSubData(GAME.eSOL_SUBDATA.RAID_DEFENSE_CHARGE_TIME) == 0)
			{
				SelectCharacter(soldier);
			}
		}
	}

	/** Gets the soldier button containing the specified class code.
		@param classCode : The class code to search for.
		@param canBeInSquad : Whether or not this squad can be in the current squad.
		@return : The button of the soldier.
		 */
	public GameObject GetSoldierButtonByClassCode(string classCode, bool canBeInSquad)
	{
		// Look for the class code in the soldier list.
		int count = m_kSolSortList.Count;
		for(int i = 0; i < count; ++i)
		{
			NkSoldierInfo soldier = m_kSolSortList[i];
			
			// We want the soldier for this tutorial and it must be available.
			if(canBeInSquad ||
				(!(IsInCampaignSquad(soldier) || IsInRaidAttackSquad(soldier)
					|| IsInRaidDefenseSquad(soldier))))
			{
				if(classCode == soldier.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE)
				{
					// The index is valid only because m_kSolSortGoList is rebuilt from
					// m_kSolSortList in SetSoldierList. Since the first match in sorted order
					// wins, the button returned depends on the current sort type.
					return m_kSolSortGoList[i];
				}
			}
		}
		
		return null;
	}

	/** Gets the soldier button containing the specified char kind.
		@param charKind : The char kind to search for.
		@param canBeInSquad : Whether or not this squad can be in the current squad.
		@return : The button of the soldier.
		 */
	public GameObject GetSoldierButtonByCharKind(int charKind, bool canBeInSquad)
	{
		// Look for the char kind in the soldier list.
		int count = m_kSolSortList.Count;
		for(int i = 0; i < count; ++i)
		{
			NkSoldierInfo soldier = m_kSolSortList[i];
			
			// We want the soldier for this tutorial and it must be available.
			if(canBeInSquad ||
			   (!(IsInCampaignSquad(soldier) || IsInRaidAttackSquad(soldier)
			   || IsInRaidDefenseSquad(soldier))))
			{
				if(charKind == soldier.GetCharKind())
				{
					return m_kSolSortGoList[i];
				}
			}
		}
		
		return null;
	}
	#endregion
}
