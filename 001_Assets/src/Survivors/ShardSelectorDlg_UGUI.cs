/*
 * Lets the player pick one survivor from a list of cards that show name, rank stars, level,
 * portrait, class icon and shard progress toward the next rank. InitializeComponent loads the
 * panel and SetComponent wires the buttons. A caller then registers callbacks with SetCallbacks
 * and calls SetData. SetData gathers valid soldiers from the user's soldier list and ready list,
 * sorts a copy by the current sort mode, and rebuilds the cards. The sort button cycles the mode
 * and rebuilds; clicking a card passes its soldier to the selected callback and closes, and
 * OnClose fires the close callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShardSelectorDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Found on the instantiated panel in InitializeComponent; every other method dereferences it,
	/// so they must run after that call.
	/// </summary>
	private CharacterSelectorDlg_Controls m_controls;

	/// <summary>
	/// SORT_TYPE_MAX is never assigned; OnClickCycleSortType rotates only through the four real
	/// modes.
	/// </summary>
	private enum eCHARACTER_SELECTOR_SORT_TYPE
	{
		SORT_TYPE_RANK,
		SORT_TYPE_CLASS,
		SORT_TYPE_LEVEL,
		SORT_TYPE_NAME,

		SORT_TYPE_MAX
	}

	public delegate void OnCharacterSelectedCallback(NkSoldierInfo selectedCharacter);
	public delegate void OnCloseCharacterSelectorCallback();

	/// <summary>
	/// Both callbacks stay null until SetCallbacks, and each is null-checked before it is invoked,
	/// so a caller may leave either one unset.
	/// </summary>
	private OnCharacterSelectedCallback m_onCharacterSelectedCallback = null;
	private OnCloseCharacterSelectorCallback m_onCloseCharacterSelectorCallback = null;


	private eCHARACTER_SELECTOR_SORT_TYPE m_currentSortType = eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_RANK;

	/// <summary>
	/// Unsorted gather of valid soldiers. m_kSolSortList is a copy of it reordered by SortSolList,
	/// and that copy is what SetSoldierList renders. Both lists are cleared at the start of each
	/// rebuild.
	/// </summary>
	private System.Collections.Generic.List<NkSoldierInfo> m_kSolList = new System.Collections.Generic.List<NkSoldierInfo>();
	private System.Collections.Generic.List<NkSoldierInfo> m_kSolSortList = new System.Collections.Generic.List<NkSoldierInfo>();

	private string m_strSquadType = string.Empty;
	private bool m_bIsResourceNode = false;
	private long m_solIDToSelect = 0;

	public override void InitializeComponent ()
	{
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
		InstantiatePanel("Mobile/GUI/Survivors/Select_Survivor", FormLayer_UGUI.MAIN);
		// Panel only exists after InstantiatePanel, so this lookup must follow it; if the prefab
		// lacks the component, m_controls stays null and SetComponent throws.
		m_controls = Panel.GetComponent<CharacterSelectorDlg_Controls>();
	}

	public override void SetComponent ()
	{
		m_controls.m_btnClose.onClick.AddListener(OnClickClose);
		m_controls.m_btnCycleSortType.onClick.AddListener(OnClickCycleSortType);

		m_controls.m_lblSortBy.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32951");

		// Templates are hidden so only the clones made in SetSoldierList appear; the shard
		// template stays in the hierarchy as the source for Instantiate.
		m_controls.m_goCharacterTemplate.SetActive(false);
		m_controls.m_goCharacterShardTemplate.SetActive(false);
	}

	public override void OnClose ()
	{
		if (null != m_onCloseCharacterSelectorCallback)
		{
			m_onCloseCharacterSelectorCallback();
		}
	}

	void OnClickClose()
	{
		Close();
	}

	/// <summary>
	/// Ignores null entries and soldiers whose SolID is 0, leaving the dialog open; otherwise it
	/// reports the soldier to the caller first and then closes.
	/// </summary>
	void SelectCharacter(NkSoldierInfo survivorInfo)
	{
		if ((null == survivorInfo) || (0 == survivorInfo.GetSolID()))
		{
			return;
		}

		if (null != m_onCharacterSelectedCallback)
		{
			m_onCharacterSelectedCallback(survivorInfo);
		}
			

		Close();
	}

	void OnClickCharacter(NkSoldierInfo survivorInfo)
	{
		SelectCharacter(survivorInfo);
	}

	/// <summary>
	/// Advances rank to class, class to level, level to name, and name back to rank, then rebuilds
	/// the list with notification markers shown.
	/// </summary>
	void OnClickCycleSortType()
	{
		switch (m_currentSortType)
		{
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_RANK:
			{
				m_currentSortType = eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_CLASS;
			}
			break;
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_CLASS:
			{
				m_currentSortType = eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_LEVEL;
			}
			break;
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_LEVEL:
			{
				m_currentSortType = eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_NAME;
			}
			break;
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_NAME:
			{
				m_currentSortType = eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_RANK;
			}
			break;
		}

		SetData(true);
	}

	/// <summary>
	/// Refreshes the sort label, rebuilds the sorted list, then redraws the cards in that order;
	/// passing false hides each card's notif child.
	/// </summary>
	public void SetData(bool notifEnabled = true)
	{
		m_controls.m_txtSelectedSortType.text = GetSortTypeString();

		MakeSolListAndSort();
		SetSoldierList(notifEnabled);
	}

	void MakeSolListAndSort()
	{
		// Returns before clearing when there is no person info, so the lists and the cards from
		// the previous call are kept.
		NrPersonInfoUser personInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		if (null == personInfo)
			return;

		m_kSolList.Clear();
		m_kSolSortList.Clear();

		MakeAllSolList();

		if (m_kSolList.Count > 0)
		{
			// Copying instead of sorting m_kSolList in place keeps the gathered order intact.
			for (int i = 0; i < m_kSolList.Count; ++i)
			{
				m_kSolSortList.Add(m_kSolList[i]);
			}
		}

		SortSolList();
	}

	void MakeAllSolList()
	{
		// Soldier-list entries are added first, then ready-list entries; both pass through
		// AddSolList, which drops null or invalid soldiers.
		NrPersonInfoUser personInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo((int)NkCharManager.eCHAR_PERSONINFO_KIND.USER);
		NrSoldierList pkSolList = personInfo.GetSoldierList();
		foreach (NkSoldierInfo pkSoldierInfo in pkSolList.m_kSolInfo)
		{
			AddSolList(pkSoldierInfo);
		}

		NkReadySolList pkReadySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
		foreach (NkSoldierInfo pkReadySoldierInfo in pkReadySolList.GetList().Values)
		{
			AddSolList(pkReadySoldierInfo);
		}
	}

	void AddSolList(NkSoldierInfo pkSolinfo)
	{
		if (null == pkSolinfo || false == pkSolinfo.IsValid())
		{
			return;
		}

		m_kSolList.Add(pkSolinfo);
	}

	void SetSoldierList(bool notifEnabled)
	{
		// Removes the previous cards by destroying every child of the template's parent except the
		// shard template itself, so repeated SetData calls don't stack cards.
		foreach (Transform child in m_controls.m_goCharacterShardTemplate.transform.parent)
		{
			if (child.gameObject != m_controls.m_goCharacterShardTemplate)
			{
				Destroy(child.gameObject);
			}
		}

		for (int i = 0; i < m_kSolSortList.Count; i++)
		{
			NkSoldierInfo survivorInfo = m_kSolSortList[i];
			// only list max rank - 1
			if ( survivorInfo.GetRank() >= 5 )
				continue;

			// Each clone is parented beside the template and its scale reset to 1 so it lays out
			// like the template.
			GameObject go = Instantiate(m_controls.m_goCharacterShardTemplate) as GameObject;

			go.transform.SetParent(m_controls.m_goCharacterShardTemplate.transform.parent);

			go.transform.localScale = new Vector3(1f, 1f, 1f);

			go.SetActive(true);

			if (!notifEnabled)
			{
				go.transform.FindChild("notif").gameObject.SetActive(false);
			}

			Text name = go.transform.FindChild("character_txt").GetComponent<Text>();
			name.text = survivorInfo.GetName().ToUpper();

			// Lights the first N stars with m_clrRankOn and the rest with m_clrRankOff; for
			// example, rank 3 lights star_1 to star_3. Rank 0 matches no case and leaves the stars
			// as the template has them.
			byte rank = survivorInfo.GetRank();
			switch(rank)
			{
			case 1:
				{
					go.transform.FindChild("Rank/star_1").GetComponent<Image>().color = m_controls.m_clrRankOn;
					go.transform.FindChild("Rank/star_2").GetComponent<Image>().color = m_controls.m_clrRankOff;
					go.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrRankOff;
					go.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrRankOff;
					go.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrRankOff;
					break;
				}
			case 2:
				{
					go.transform.FindChild("Rank/star_1").GetComponent<Image>().color = m_controls.m_clrRankOn;
					go.transform.FindChild("Rank/star_2").GetComponent<Image>().color = m_controls.m_clrRankOn;
					go.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrRankOff;
					go.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrRankOff;
					go.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrRankOff;
					break;
				}
			case 3:
				{
					go.transform.FindChild("Rank/star_1").GetComponent<Image>().color = m_controls.m_clrRankOn;
					go.transform.FindChild("Rank/star_2").GetComponent<Image>().color = m_controls.m_clrRankOn;
					go.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrRankOn;
					go.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrRankOff;
					go.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrRankOff;

					break;
				}
			case 4:
				{
					go.transform.FindChild("Rank/star_1").GetComponent<Image>().color = m_controls.m_clrRankOn;
					go.transform.FindChild("Rank/star_2").GetComponent<Image>().color = m_controls.m_clrRankOn;
					go.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrRankOn;
					go.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrRankOn;
					go.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrRankOff;
					break;
				}
			case 5:
				{
					go.transform.FindChild("Rank/star_1").GetComponent<Image>().color = m_controls.m_clrRankOn;
					go.transform.FindChild("Rank/star_2").GetComponent<Image>().color = m_controls.m_clrRankOn;
					go.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrRankOn;
					go.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrRankOn;
					go.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrRankOn;
					break;
				}
			}

			Text level = go.transform.FindChild("level_current").GetComponent<Text>();
			level.text = TextHelper.Display(survivorInfo.GetLevel());

			// Adds ItemTexture_UGUI to the profile child if the clone has none, then loads the
			// face image for the soldier's kind and rank.
			ItemTexture_UGUI Survivor_Portrait = go.transform.FindChild("profile").GetComponent<ItemTexture_UGUI>();
			if (null == Survivor_Portrait)
			{
				Survivor_Portrait = go.transform.FindChild("profile").gameObject.AddComponent<ItemTexture_UGUI>();
			}
			Survivor_Portrait.SetSolImageTexture(UnityForms.eCharImageType.FACE, survivorInfo.GetCharKind(),
				survivorInfo.GetRank(), false, null);

			// Shows owned shards against the requirement of the target rank. Rank 0 targets the
			// kind's minimum rank rather than rank 1, and ranks 1 to 4 target rank + 1; for
			// example, a rank 2 soldier shows its shards over "/" plus the rank 3 requirement.
			byte curRank = survivorInfo.GetRank();
			if(0 == curRank)
			{
				int nNextRank = survivorInfo.GetCharKindInfo().GetCHARKIND_RANKINFO().GetMinimumRank();
				BASE_RANKINFO rankinfo = survivorInfo.GetCharKindInfo().GetCHARKIND_RANKINFO(nNextRank);
				var shard_current_object = go.transform.FindChild("shard/shard_current").GetComponent<Text>();
				shard_current_object.text = survivorInfo.GetShards().ToString();
				var shard_total_object = go.transform.FindChild("shard/shard_total").GetComponent<Text>();
				shard_total_object.text = string.Format("/{0}", rankinfo.nShardRequirement.ToString());
			}
			else if(curRank < 5)
			{
				int nNextRank = curRank + 1;
				BASE_RANKINFO rankinfo = survivorInfo.GetCharKindInfo().GetCHARKIND_RANKINFO(nNextRank);
				var shard_current_object = go.transform.FindChild("shard/shard_current").GetComponent<Text>();
				shard_current_object.text = survivorInfo.GetShards().ToString();
				var shard_total_object = go.transform.FindChild("shard/shard_total").GetComponent<Text>();
				shard_total_object.text = string.Format("/{0}", rankinfo.nShardRequirement.ToString());
			}
			else
			{
				go.transform.FindChild("shard/shard_current").gameObject.SetActive(true);
				go.transform.FindChild("shard/shard_total").gameObject.SetActive(false);

				var shard_current_object = go.transform.FindChild("shard/shard_current").GetComponent<Text>();
				shard_current_object.text = "MAX";
			}

			string strClassCode = survivorInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
			go.transform.FindChild("class_img").GetComponent<Image>().sprite = SpriteSheetCommon.GetClassSprite( strClassCode );

			// survivorInfo is declared inside the loop, so each card's lambda captures its own
			// soldier.
			go.GetComponent<Button>().onClick.AddListener(() => { OnClickCharacter(survivorInfo); });
		}
	}

	/// <summary>
	/// Every comparer first applies CompareByDefensiveStructure and then its own key; the class,
	/// level and name comparers fall back to CompareByRankDESC on ties.
	/// </summary>
	void SortSolList()
	{
		switch (m_currentSortType)
		{
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_RANK:
			{
				m_kSolSortList.Sort(CompareByRankDESC);
			}
			break;
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_CLASS:
			{
				m_kSolSortList.Sort(CompareByClassDESC);
			}
			break;
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_LEVEL:
			{
				m_kSolSortList.Sort(CompareByLevelDESC);
			}
			break;
		case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_NAME:
			{
				m_kSolSortList.Sort(CompareByNameASC);
			}
			break;
		}
	}
	/// <summary>
	/// Puts kinds that carry the attribute flag tested by IsATB ahead of kinds without it. Returns
	/// 0 when both or neither carry it, or when either kind info is null, leaving the decision to
	/// the caller's own key.
	/// </summary>
	int CompareByDefensiveStructure(NkSoldierInfo a, NkSoldierInfo b)
	{
		NrCharKindInfo kindInfoA = a.GetCharKindInfo();
		NrCharKindInfo kindInfoB = b.GetCharKindInfo();

		if (null != kindInfoA && null != kindInfoB)
		{
			bool isDefenseA = kindInfoA.IsATB(576460752303423488L);
			bool isDefenseB = kindInfoB.IsATB(576460752303423488L);

			if (isDefenseA && false == isDefenseB)
			{
				return -1;
			}
			else if (false == isDefenseA && isDefenseB)
			{
				return 1;
			}			
		}

		return 0;
	}

	/// <summary>
	/// Orders by SolRank from GetListSolInfo(false), highest first, then by level, highest first,
	/// then by name ascending. For ranks 3 and 1, bRank.CompareTo(aRank) is 1.CompareTo(3), which
	/// is negative, so the rank 3 soldier comes first.
	/// </summary>
	int CompareByRankDESC(NkSoldierInfo a, NkSoldierInfo b)
	{
		int defensiveCompare = CompareByDefensiveStructure(a, b);

		if (0 != defensiveCompare)
		{
			return defensiveCompare;
		}

		// Compare the rank
		int aRank = a.GetListSolInfo(false).SolRank;
		int bRank = b.GetListSolInfo(false).SolRank;

		if (aRank == bRank)
		{
			short aLevel = a.GetLevel();
			short bLevel = b.GetLevel();

			if (aLevel == bLevel)
			{
				string aName = a.GetName();
				string bName = b.GetName();

				return aName.CompareTo(bName);
			}
			else
			{
				return bLevel.CompareTo(aLevel);
			}
		}
		else
		{
			return bRank.CompareTo(aRank);
		}
	}

	/// <summary>
	/// Higher GetOrderByClassCode values come first, so fighters lead and unrecognised codes,
	/// valued 0, trail; equal values fall back to the rank order.
	/// </summary>
	int CompareByClassDESC(NkSoldierInfo a, NkSoldierInfo b)
	{
		int defensiveCompare = CompareByDefensiveStructure(a, b);
		if(0 != defensiveCompare)
		{
			return defensiveCompare;
		}

		string aClassCode = a.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
		string bClassCode = b.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;

		int aClassCount = GetOrderByClassCode(aClassCode);
		int bClassCount = GetOrderByClassCode(bClassCode);
		if(aClassCount == bClassCount)
		{
			return CompareByRankDESC(a, b);
		}

		return bClassCount.CompareTo(aClassCount);
	}

	/// <summary>
	/// Maps the four known class codes to 4 down to 1; any other code, including null, falls to
	/// default and returns 0.
	/// </summary>
	int GetOrderByClassCode(string classCode)
	{
		switch(classCode)
		{
		case "CLS_GZ_FIGHTER":
		{
			return 4;
		}
		case "CLS_GZ_TANK":
		{
			return 3;
		}
		case "CLS_GZ_SPECIALIST":
		{
			return 2;
		}
		case "CLS_GZ_SUPPORT":
		{
			return 1;
		}
		default:
		{
			return 0;
		}
		}
	}

	/// <summary>
	/// Highest level first; soldiers with equal levels are ordered by CompareByRankDESC.
	/// </summary>
	int CompareByLevelDESC(NkSoldierInfo a, NkSoldierInfo b)
	{
		int defensiveCompare = CompareByDefensiveStructure(a, b);

		if (0 != defensiveCompare)
		{
			return defensiveCompare;
		}

		short aLevel = a.GetLevel();
		short bLevel = b.GetLevel();

		if (aLevel == bLevel)
		{
			return CompareByRankDESC(a, b);
		}
		else
		{
			return bLevel.CompareTo(aLevel);
		}
	}

	/// <summary>
	/// Names use string.CompareTo, which is culture-sensitive, in ascending order; identical names
	/// defer to the rank order.
	/// </summary>
	int CompareByNameASC(NkSoldierInfo a, NkSoldierInfo b)
	{
		int defensiveCompare = CompareByDefensiveStructure(a, b);
		if (0 != defensiveCompare)
		{
			return defensiveCompare;
		}

		string aName = a.GetName();
		string bName = b.GetName();

		if (aName.Equals(bName))
		{
			return CompareByRankDESC(a, b);
		}

		return aName.CompareTo(bName);
	}

	/// <summary>
	/// Each mode maps to an interface text key; the fallback string is reached only for
	/// SORT_TYPE_MAX, which the cycle never sets.
	/// </summary>
	string GetSortTypeString()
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

	/// <summary>
	/// Either argument may be null, and a later call replaces both callbacks.
	/// </summary>
	public void SetCallbacks(OnCharacterSelectedCallback selectedCallback, OnCloseCharacterSelectorCallback closeCallback)
	{
		m_onCharacterSelectedCallback = selectedCallback;
		m_onCloseCharacterSelectorCallback = closeCallback;
	}
}
