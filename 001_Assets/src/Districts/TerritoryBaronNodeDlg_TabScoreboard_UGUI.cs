/*
 * Builds a clan scoreboard tab for a baron node's territory view. Initialize finds the scroll
 * view, the fade markers and a row template by child name. It then takes the node data from the
 * open territory view dialog and tallies residents, harvest rate and fully held nodes for each
 * clan name. Next it creates one row per clan from the template and sorts the rows by nodes, then
 * by harvest. The clan dictionary and the row array are shared state, filled in that order, so
 * InitializeList must follow PopulateClanList. Each row's button asks the server for that clan's
 * detail info.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using PROTOCOL;
using PROTOCOL.GAME;
using SERVICE;

public class TerritoryBaronNodeDlg_TabScoreboard_UGUI : MonoBehaviour
{
	/// <summary>
	/// Node data taken from the territory view dialog; PopulateClanList reads its profile map and
	/// its resource node list.
	/// </summary>
	TerritoryViewDlg_UGUI.BaronNodeInfo m_baronNodeInfo = null;
	ScrollRect m_scrollView = null;
	GameObject m_goScrollFadeTop = null;
	GameObject m_goScrollFadeBottom = null;

	/// <summary>
	/// Tallies for one clan: m_residents counts profiles with that clan name, m_harvest sums the
	/// harvest rate of each slot its members occupy, and m_nodes counts nodes whose required slots
	/// are all filled by that clan.
	/// </summary>
	class ClanInfo
	{
		public NEWGUILD_INFO m_clan = new NEWGUILD_INFO();
		public int m_harvest = 0;
		public int m_nodes = 0;
		public int m_residents = 0;
	}
	
	/// <summary>
	/// Keyed by clan name with null padding stripped, so profiles with the same name merge into one
	/// row whatever their guild IDs.
	/// </summary>
	Dictionary<string, ClanInfo> m_clan_info = new Dictionary<string, ClanInfo>();

	/// <summary>
	/// Cached widgets of one scoreboard row plus the clan it shows; sorting moves these objects
	/// whole, which keeps widgets and data paired.
	/// </summary>
	class InfoItemComponents
	{
		public ClanInfo m_clan = null;
		public GameObject mainObj = null;
		public GameObject img_positive = null;
		public GameObject img_negative = null;
		public Text txtName = null;
		public Text txtHarvest = null;
		public Text txtResidents = null;
		public Text txtNodes = null;
		public Text txtRank = null;
		public Image imgDesign = null;
		public Image imgFrame = null;
		public Button btnGo = null;
	}
	
	GameObject m_infoPrototype = null;
	InfoItemComponents[] m_infoItemsArray = null;	
	InfoItemComponents	m_currSelectedItem = null;

	public void Initialize()
	{
        // Passing true includes inactive children, so the hidden "Clan" template is found as well.
        Transform[] gos = this.gameObject.GetComponentsInChildren<Transform>(true);
        
		for (int i=0; i<gos.Length; ++i)
		{
			Transform go = gos[i];
			
			switch (go.name)
			{
                case "ScrollView":
                    {
                        m_scrollView = go.GetComponent<ScrollRect>();
                    }
                    break;
                case "Scroll_Up":
                    {
                        m_goScrollFadeTop = go.gameObject;
                    }
                    break;
                case "Scroll_Down":
                    {
                        m_goScrollFadeBottom = go.gameObject;
                    }
                    break;
                case "Clan":
                    {
                        m_infoPrototype = go.gameObject;
                    }
                    break;
			}
		}

		// When no territory view dialog is open, m_baronNodeInfo stays null.
		TerritoryViewDlg_UGUI dlg = (TerritoryViewDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
		if (dlg != null)
		{
			m_baronNodeInfo = dlg.m_baronNodeInfo;
		}

		// Tallies must be complete before rows are built, because row text is set only once, at
		// creation.
		PopulateClanList();
		InitializeList();

		// Header labels are filled from the interface text table by key.
		gameObject.transform.Find("Panel/txt_subheader").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32046");
		gameObject.transform.Find("ScrollView/Header/txt_rank").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32047");
		gameObject.transform.Find("ScrollView/Header/txt_name").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32048");
		gameObject.transform.Find("ScrollView/Header/txt_residents").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32049");
		gameObject.transform.Find("ScrollView/Header/txt_nodes").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32050");
		gameObject.transform.Find("ScrollView/Header/txt_collected").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32051");
		gameObject.transform.Find("ScrollView/Header/txt_last").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32052");
	}

    /// <summary>
    /// Hides the top fade marker when the normalized y is above 0.99, near the top, and hides the
    /// bottom marker when it is below 0.01; in between both show. Nothing changes when the content
    /// fits inside the view's rect.
    /// </summary>
    private void OnListScroll(Vector2 posVec)
    {
        RectTransform rectTransform = m_scrollView.GetComponentInParent<RectTransform>();
        float offset = 0.01f;
        if (rectTransform != null && m_scrollView.content != null)
        {
            if (rectTransform.rect.height < m_scrollView.content.rect.height)
            {
                if (posVec.y > 1f - offset)
                {
                    m_goScrollFadeTop.SetActive(false);
                }
                else if (posVec.y < offset)
                {
                    m_goScrollFadeBottom.SetActive(false);
                }
                else
                {
                    m_goScrollFadeBottom.SetActive(true);
                    m_goScrollFadeTop.SetActive(true);
                }
            }
        }
    }

	void PopulateClanList()
	{
		foreach (KeyValuePair<long, PROTOCOL.GAME.GS_CHAR_PROFILE_ACK> profile in m_baronNodeInfo.m_profile_map)
		{
			// szClanName is a fixed char buffer, so removing the nulls gives the trimmed name; an
			// empty result means the profile has no clan and is skipped.
			string clanName = new string(profile.Value.szClanName);
			clanName = clanName.Replace("\0", string.Empty);

			if (clanName.Length > 0 && !m_clan_info.ContainsKey(clanName))
			{
				// The first profile seen for a clan fixes the guild ID and emblem settings stored
				// for the row; later profiles only add to the resident count.
				ClanInfo clanInfo = new ClanInfo ();
				clanInfo.m_clan.strGuildName = profile.Value.szClanName;
				clanInfo.m_clan.i64GuildID = profile.Value.i64GuildID;
				clanInfo.m_clan.ui8BackgroundPrimaryColorID = profile.Value.ui8GuildBackgroundPrimaryColorID;
				clanInfo.m_clan.ui8BackgroundSecondaryColorID = profile.Value.ui8GuildBackgroundSecondaryColorID;
				clanInfo.m_clan.ui8DecalColorID = profile.Value.ui8GuildDecalColorID;
				clanInfo.m_clan.ui8DecalID = profile.Value.ui8GuildDecalID;
				clanInfo.m_clan.ui8FrameColorID = profile.Value.ui8GuildFrameColorID;
				clanInfo.m_clan.ui8FrameID = profile.Value.ui8GuildFrameID;
				clanInfo.m_residents = 1;
				m_clan_info[clanName] = clanInfo;
			}
			else if (clanName.Length > 0)
			{
				m_clan_info[clanName].m_residents++;
			}
		}

		for (int n = 0; n < m_baronNodeInfo.m_resource_nodes_list.Length; n++)
		{
			GAME.WORLDMAP_TERRITORY_RESOURCE_INFO resource = m_baronNodeInfo.m_resource_nodes_list [n];

			if (resource == null)
			{
				continue;
			}

			// Each occupied slot credits its occupant's clan with the node's full harvest rate.
			// For a node with rate 50 where slots 1 and 3 hold clan A and slot 2 holds clan B, A
			// gains 100 and B gains 50.
			if (resource.lPerson1ID > 0)
            {
		        string clanName = new string(m_baronNodeInfo.m_profile_map [resource.lPerson1ID].szClanName);
				clanName = clanName.Replace("\0", string.Empty);
				
				if (clanName.Length > 0)
				{
					m_clan_info[clanName].m_harvest += resource.nHarvestRate;
				}
			}

			if (resource.lPerson2ID > 0)
            {
				string clanName = new string(m_baronNodeInfo.m_profile_map [resource.lPerson2ID].szClanName);
				clanName = clanName.Replace("\0", string.Empty);
				
				if (clanName.Length > 0)
				{
					m_clan_info[clanName].m_harvest += resource.nHarvestRate;
				}
			}

			if (resource.lPerson3ID > 0)
            {
				string clanName = new string(m_baronNodeInfo.m_profile_map [resource.lPerson3ID].szClanName);
				clanName = clanName.Replace("\0", string.Empty);
				
				if (clanName.Length > 0)
				{
					m_clan_info[clanName].m_harvest += resource.nHarvestRate;
				}
			}
            
			// sSize sets how many slots must be filled; a node counts for a clan only when every
			// required slot holds a member of that same clan. In the example above, the node
			// counts for neither clan.
			switch (resource.sSize)
			{
            case 1:
                if (resource.lPerson1ID > 0)
				{
                    string clanName = new string(m_baronNodeInfo.m_profile_map [resource.lPerson1ID].szClanName);
                    clanName = clanName.Replace("\0", string.Empty);

					if (clanName.Length > 0)
					{
						m_clan_info[clanName].m_nodes++;
					}
                }

                break;
                
            case 2:
                if (resource.lPerson1ID > 0 && resource.lPerson2ID > 0)
				{
                    string clanName = new string(m_baronNodeInfo.m_profile_map [resource.lPerson1ID].szClanName);
					clanName = clanName.Replace("\0", string.Empty);

                    if (clanName.Length > 0)
					{
						string clanName2 = new string(m_baronNodeInfo.m_profile_map [resource.lPerson2ID].szClanName);
						clanName2 = clanName2.Replace("\0", string.Empty);

						if (clanName2.Length > 0 && clanName == clanName2)
						{
							m_clan_info[clanName].m_nodes++;
						}
					}
                }
                
                break;
                
            case 3:
				if (resource.lPerson1ID > 0 && resource.lPerson2ID > 0 && resource.lPerson3ID > 0)
                {
                    string clanName = new string(m_baronNodeInfo.m_profile_map [resource.lPerson1ID].szClanName);
					clanName = clanName.Replace("\0", string.Empty);

                    if (clanName.Length > 0)
					{
                        string clanName2 = new string(m_baronNodeInfo.m_profile_map [resource.lPerson2ID].szClanName);
						clanName2 = clanName2.Replace("\0", string.Empty);

                        if (clanName2.Length > 0)
						{
                            string clanName3 = new string(m_baronNodeInfo.m_profile_map [resource.lPerson3ID].szClanName);
							clanName3 = clanName3.Replace("\0", string.Empty);

                            if (clanName3.Length > 0 && clanName == clanName2 && clanName == clanName3)
							{
								m_clan_info[clanName].m_nodes++;
							}
						}
					}
                }

                break;
			}
		}
	}
	
	void	InitializeList()
	{
		// One entry per clan, in dictionary enumeration order until SetListOrder sorts them.
		m_infoItemsArray = new InfoItemComponents[m_clan_info.Count];

		int index = 0;

		foreach (KeyValuePair<string, ClanInfo> kvp in m_clan_info)
		{
			InitInfoListItem(kvp.Value, index);
			++index;
		}

		// The template is removed after cloning so it does not show as a row; InitInfoListItem
		// needs it to still exist, so this must come after the loop.
		DestroyImmediate(m_infoPrototype);
		SetListOrder ();
	}
	
	void InitInfoListItem(ClanInfo clanData, Int32 index)
	{
		m_infoItemsArray[index] = new InfoItemComponents();
		m_infoItemsArray[index].m_clan = clanData;

		// Without a template, the entry keeps its clan data but gets no widgets.
		if (m_infoPrototype == null)
		{
			return;
		}

		GameObject infoItemInstance = GameObject.Instantiate(m_infoPrototype) as GameObject;
		// The index in the name is the position before sorting, not the rank shown.
		infoItemInstance.name = "clan_info " + index;
		m_infoItemsArray[index].mainObj = infoItemInstance;
		
		if (infoItemInstance == null)
		{
			return;
		}
		
        Transform[] gos = infoItemInstance.GetComponentsInChildren<Transform>(true);

		for (int i = 0; i < gos.Length; ++i)
		{
			Transform go = gos[i];
			
            switch (go.name)
			{
                case "txt_name":
                    {
                        m_infoItemsArray[index].txtName = go.GetComponent<Text>();
                    }
                    break;
                case "txt_residents":
                    {
                        m_infoItemsArray[index].txtResidents = go.GetComponent<Text>();
                    }
                    break;
                case "txt_node":
                    {
                        m_infoItemsArray[index].txtNodes = go.GetComponent<Text>();
                    }
                    break;
                case "txt_collected":
                    {
                        m_infoItemsArray[index].txtHarvest = go.GetComponent<Text>();
                    }
                    break;
                case "txt_rank":
                    {
                        m_infoItemsArray[index].txtRank = go.GetComponent<Text>();
                    }
                    break;
				case "design":
				{
					m_infoItemsArray[index].imgDesign = go.GetComponent<Image>();
				}
				break;
				case "frame":
				{
					m_infoItemsArray[index].imgFrame = go.GetComponent<Image>();
				}
				break;
				case "img_yes":
				{
					m_infoItemsArray[index].img_positive = go.gameObject;
				}
				break;
				case "img_no":
				{
					m_infoItemsArray[index].img_negative = go.gameObject;
				}
				break;
				case "BTN_Go":
				{
					m_infoItemsArray[index].btnGo = go.GetComponent<Button>();
				}
				break;
			}
		}

		if (m_infoItemsArray[index].txtName != null)
		{
			m_infoItemsArray[index].txtName.text = new string(m_infoItemsArray[index].m_clan.m_clan.strGuildName);
		}

		if (m_infoItemsArray[index].txtResidents != null)
		{
			m_infoItemsArray[index].txtResidents.text = m_infoItemsArray[index].m_clan.m_residents.ToString();
		}

		if (m_infoItemsArray[index].txtNodes != null)
		{
			m_infoItemsArray[index].txtNodes.text = m_infoItemsArray[index].m_clan.m_nodes.ToString();
		}

		if (m_infoItemsArray[index].txtHarvest != null)
		{
			m_infoItemsArray[index].txtHarvest.text = TextHelper.Display(m_infoItemsArray[index].m_clan.m_harvest) + "/hr";
		}

		if (m_infoItemsArray[index].btnGo != null)
		{
			// The lambda captures clanData, so each button requests the detail info for its own
			// guild ID.
			m_infoItemsArray[index].btnGo.onClick.AddListener(() =>
			{
				GS_NEWGUILD_DETAILINFO_REQ req = new GS_NEWGUILD_DETAILINFO_REQ();
				req.i64GuildID = clanData.m_clan.i64GuildID;
				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GSI_NEWGUILD_DETAILINFO_REQ, req);
            });
		}

		// Clones go under the template's parent, the list's layout container; passing false keeps
		// their local layout values instead of their world position.
		infoItemInstance.transform.SetParent(m_infoPrototype.transform.parent.transform, false);
		infoItemInstance.SetActive(true);

		// Frame and decal sprites both come from the flag sprite sheet by ID; only the decal gets
		// a tint from its color ID.
		m_infoItemsArray[index].imgFrame.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite((int)clanData.m_clan.ui8FrameID, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
		m_infoItemsArray[index].imgDesign.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite((int)clanData.m_clan.ui8DecalID, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
		m_infoItemsArray[index].imgDesign.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(clanData.m_clan.ui8DecalColorID);
	}

	/// <summary>
	/// The negated comparisons give descending order: more nodes first and, on equal nodes, more
	/// harvest first. For example, A with 2 nodes and 300/hr ranks above B with 2 nodes and 100/hr,
	/// and both rank above C with 1 node and 900/hr.
	/// </summary>
	static int CompareRank (InfoItemComponents a, InfoItemComponents b)
	{
		if (a.m_clan.m_nodes == b.m_clan.m_nodes)
		{
			// Break the tie by harvest
			return -a.m_clan.m_harvest.CompareTo(b.m_clan.m_harvest);
        }

		return -a.m_clan.m_nodes.CompareTo(b.m_clan.m_nodes);
    }

    void SetListOrder ()
	{
		if (m_infoItemsArray.Length == 0)
		{
			return;
		}

		// Array.Sort is not stable, so clans equal on both nodes and harvest may appear in any
		// order.
		Array.Sort (m_infoItemsArray, CompareRank);

		for (int i = 0; i < m_infoItemsArray.Length; ++i)
		{
			// Setting the sibling index to the sorted position makes the vertical layout show the
			// rows by rank.
			m_infoItemsArray [i].mainObj.transform.SetSiblingIndex (i);
			m_infoItemsArray [i].txtRank.text = (i + 1).ToString();
			// A positive mark needs more than 15 residents, a top-five rank (i from 0 to 4) and at
			// least one node. A clan at i = 4 with 16 residents and 1 node gets it; the same clan
			// at i = 5 does not.
			bool positive = m_infoItemsArray [i].m_clan.m_residents > 15 && i < 5 && m_infoItemsArray [i].m_clan.m_nodes > 0;
			m_infoItemsArray [i].img_positive.SetActive(positive);
			m_infoItemsArray [i].img_negative.SetActive(!positive);
		}

		// Recomputes the vertical layout's inputs after the siblings have been reordered.
		VerticalLayoutGroup layout = m_infoItemsArray [0].mainObj.transform.parent.GetComponent <VerticalLayoutGroup>();
		layout.CalculateLayoutInputVertical();
	}
}
