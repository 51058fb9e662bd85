/*
 * Shows a popup list of players and reports the one the user picks to a callback supplied by the
 * caller. The list comes either from GenericPlayerInfo records or from friend records converted
 * into them. InitializeComponent loads the panel, and SetComponent finds widgets by name and wires
 * the close and sort buttons. SetData or SetFriendData then fills m_playerListItems, calls
 * RefreshItems and shows the dialog. RefreshItems sorts the list, rebuilds one row per entry from
 * a template and decides whether the scroll fades take part. Clicking a row calls Select, and
 * closing the dialog reopens the form stored in m_showOnClose.
 */
using UnityEngine;
using System.Collections.Generic;
using GAME;
using System;
using UnityEngine.UI;
using UnityForms;

/////////////////////////////////////////////////////
public class GenericPlayerListDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Current sort order. It defaults to the first enum value, SORTORDER_NAME, and it also indexes
	/// m_strSortOrder.
	/// </summary>
	GenericPlayerListDlg_UGUI.ePlayerSortOrder	m_nSearch_PlayerSortOrder;
	
	/// <summary>
	/// Sort button labels, in the same order as ePlayerSortOrder, so the enum value cast to int
	/// picks the label.
	/// </summary>
	private string[] m_strSortOrder = new string[]
	{
		"Name",
		"Clan",
		"Level"
	};
	
	/// <summary>
	/// Selection callback. It is set to null in InitializeComponent and added to with += in SetData
	/// and SetFriendData.
	/// </summary>
	private YesDelegate m_SearchDelegate;

	// -- Widgets
	private Button m_btnSearch;
	private Button m_btnClose;
	private Button m_btnCancel;
	private Text m_txtTitle;
	private Button m_btnSort;
	private Text m_txtSortLabel;
	
	// -- Player Info (Template Widgets)
	private GameObject m_playerInfoTemplate;
	private GameObject m_friendInfoTemplate;
	
	// --- Widget Parents
	private GameObject m_playerInfoLayout;
	
	// -- adding this back in for scrolling
	private ScrollRect m_scrollView;
	private GameObject m_goScrollFadeTop;
	private GameObject m_goScrollFadeBottom;
	/// <summary>
	/// Set by RefreshItems when there are more than 7 rows. While it is false, the scroll listener
	/// ignores position changes.
	/// </summary>
	private bool m_bScrollEnable = false;

	private Text m_txtTotalUnits;
	private Text m_txtNumUnits;
	
	private Text m_txtInstructions;
	
	private List<GenericPlayerInfo> m_playerListItems = new List<GenericPlayerInfo>();

	/// <summary>
	/// When true, RefreshItems builds rows from the friend template instead of the player template.
	/// Only SetFriendData sets it.
	/// </summary>
	private bool m_friendInfo = false;

	/// <summary>
	/// When true, RefreshItems skips players who are already in the local character's friend list.
	/// </summary>
	private bool m_filterFriends = false;

	// -- Determines the dialog's behavior to close itself OnOk event.
	private bool m_bOkEventImmediatelyClose = true;
	/// <summary>
	/// When set to false, Select still invokes the callback but leaves the dialog open.
	/// </summary>
	public bool OkEventImmediatelyClose
	{
		set { m_bOkEventImmediatelyClose = value; }
	}

	/// <summary>
	/// Form shown again by OnClose. G_ID_UGUI.NONE means no form is shown.
	/// </summary>
	G_ID_UGUI m_showOnClose;

	public GenericPlayerListDlg_UGUI( )
	{
	}
	
	// Find a child by name (includes inactive children)
	private GameObject FindChild(Transform root, string childName)
	{
		// Searches root and every descendant, inactive ones included, and returns the first
		// transform whose name matches exactly, or null if none does.
		Transform[] children = root.GetComponentsInChildren< Transform >(true);
		foreach(Transform child in children) 
		{
			if(child.name.Equals(childName))
			{
				return child.gameObject;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Loads the player_list prefab as a popup on the main layer. The callback is cleared first so
	/// no old subscribers carry over.
	/// </summary>
	public override void InitializeComponent()
	{
		// -- Ensure we clear this out.
		m_SearchDelegate = null;

		// -- Open the dialog canvas prefab.
		InstantiatePanel("Mobile/DLG_UGUI/Main/player_list", FormLayer_UGUI.MAIN);

		ShowSceneType = FormsManager.FORM_TYPE_POPUP;
	}
	
	public override void SetComponent()
	{
		// Walks every transform in the panel, inactive ones included, and keeps widgets by name.
		// If two objects share a name, the later one overwrites the earlier.
		Transform[] children = Panel.GetComponentsInChildren< Transform >(true);
		foreach(Transform child in children) 
		{
			switch(child.name)
			{
			case "Blackfade":
				m_btnCancel = child.GetComponent< Button >();
				break;
			case "btn_back":
				m_btnClose = child.Find("x_button").GetComponent< Button >();
				break;
			case "ScrollView":
				m_scrollView = child.GetComponent< ScrollRect >();
				m_playerInfoLayout = FindChild(child, "Content Panel").gameObject;
				m_playerInfoTemplate = FindChild(child, "player_info").gameObject;
				m_friendInfoTemplate = FindChild(child, "friend_info").gameObject;
				break;
			case "gradient_fade_top":
				m_goScrollFadeTop = child.gameObject;
				break;
			case "gradient_fade_bottom":
				m_goScrollFadeBottom = child.gameObject;
				break;
			case "txt_total_units":
				m_txtTotalUnits = child.GetComponent< Text >();
				break;
			case "txt_owned_units":
				m_txtNumUnits = child.GetComponent< Text >();
				break;
			case "txt_header":
				m_txtTitle = child.GetComponent< Text >();
				break;
			case "btn_sort":
				m_btnSort = child.GetComponent< Button >();
				break;
			case "label_sort":
				m_txtSortLabel = child.GetComponent< Text >();
				break;
			case "txt_footer_amount":
				m_txtInstructions = child.GetComponent< Text >();
				break;    
			}
		}
		
		// These lines require Blackfade, btn_back, btn_sort, txt_total_units and txt_owned_units
		// to have been found, or they throw a null reference.
		m_btnCancel.onClick.AddListener( () => { Close(); } );
		
		m_btnClose.onClick.AddListener( () => { Close(); } );

		m_btnSort.onClick.AddListener( () => { OnSortOrderClicked(); } );

		m_txtTotalUnits.text = string.Empty;
		m_txtNumUnits.text = string.Empty;

		m_playerListItems.Clear();

		// Shows the label for the current order, for example "Name" for the default
		// SORTORDER_NAME.
		string strlabelSort = m_strSortOrder[(int)m_nSearch_PlayerSortOrder];
		if(m_txtSortLabel != null && strlabelSort != null)
		{
			m_txtSortLabel.text = strlabelSort;
		}
		
		// -- scroll effect
		if(m_scrollView != null && m_goScrollFadeTop != null && m_goScrollFadeBottom != null)
		{
			m_goScrollFadeTop.SetActive(false);
			m_goScrollFadeBottom.SetActive(false);
			// ScrollRect reports a normalized position where y = 1 is the top and y = 0 is the
			// bottom. The listener hides the fade at whichever end has been reached and shows both
			// fades in between.
			m_scrollView.onValueChanged.AddListener(delegate (Vector2 vec2) 
			{
				if(m_bScrollEnable == false)
				{
					return;
				}
				
				// GetComponentInParent starts its search on the scroll view's own object, so this
				// is the first RectTransform found going up from there.
				RectTransform parentRT = m_scrollView.GetComponentInParent< RectTransform >();
				float fEpsilon = 0.01f;
				if(parentRT != null && m_scrollView.content != null)
				{
					// Fades change only when the content is taller than that rect, meaning there
					// is something to scroll.
					if(parentRT.rect.height < m_scrollView.content.rect.height)
					{
						// With fEpsilon 0.01, y above 0.99 counts as the top and y below 0.01
						// counts as the bottom.
						if(vec2.y > 1.0f - fEpsilon)
						{
							m_goScrollFadeTop.SetActive(false);
						}
						else if(vec2.y < fEpsilon)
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
			});
		}

		// -- Hide the prefab.
		Hide();
	}

	// -- On close events.
	public override void OnClose()
	{
		// Shows the stored return form before the base close logic runs.
		if(m_showOnClose != G_ID_UGUI.NONE)
		{
			NrTSingleton<FormsManager_UGUI>.Instance.Show(m_showOnClose);
		}

		base.OnClose();
	}

	/// <summary>
	/// Fills the list from the first infoCount entries of info, so infoCount must not exceed
	/// info.Length. It then rebuilds the rows and shows the dialog.
	/// </summary>
	public void SetData(string title, string instructions, YesDelegate a_deSearch, int infoCount, ref GenericPlayerInfo[] info, G_ID_UGUI id, bool filterFriends)
	{
		m_filterFriends = filterFriends;

		m_txtTitle.text = title;
		m_txtInstructions.text = instructions;
		
		if(a_deSearch != null)
		{
			// Combined with +=, so every non-null callback passed since InitializeComponent is
			// invoked on a selection.
			m_SearchDelegate += new YesDelegate(a_deSearch);
		}

		m_playerListItems.Clear();
		for(int i = 0; i < infoCount; ++i)
		{
			m_playerListItems.Add(info[i]);
		}

		// -- Used for validating back button events.
		m_showOnClose = id;
		// The sort order and the friend filter are applied here, not when the items are copied in.
		RefreshItems();
		
		if(m_scrollView != null)
		{
			// Gives the scroll view an initial vertical velocity of -1000 right after the rows are
			// rebuilt.
			m_scrollView.velocity = new Vector2(0, -1000);
		}
		
		Show();
	}

	/// <summary>
	/// Converts each friend record into a GenericPlayerInfo, copying level, id, names and the clan
	/// emblem ids, and switches RefreshItems to the friend-row template.
	/// </summary>
	public void SetFriendData(string title, string instructions, YesDelegate a_deSearch, int friendCount, ref USER_FRIEND_INFO[] info, G_ID_UGUI id)
	{
		m_friendInfo = true;
			
		m_txtTitle.text = title;
		m_txtInstructions.text = instructions;
		
		if(a_deSearch != null)
		{
			m_SearchDelegate += new YesDelegate(a_deSearch);
		}

		m_playerListItems.Clear();

		for(int i = 0; i < friendCount; ++i)
		{
			GenericPlayerInfo genericPlayer = new GenericPlayerInfo();
			// The clan rank is not copied, so it keeps the default of a new GenericPlayerInfo.
			genericPlayer.i32CharLevel = info[i].i16Level;
			genericPlayer.i64PersonID = info[i].nPersonID;
			genericPlayer.sCharName = TKString.NEWString(info[i].szName);
			genericPlayer.sClanName = TKString.NEWString(info[i].szGuildName);
			genericPlayer.ui8ClanFrameID = info[i].ui8GuildFrameID;
			genericPlayer.ui8ClanFrameColorID = info[i].ui8GuildFrameColorID;
			genericPlayer.ui8ClanBackgroundID = info[i].ui8GuildBackgroundID;
			genericPlayer.ui8ClanBackgroundPriColorID = info[i].ui8GuildBackgroundPrimaryColorID;
			genericPlayer.ui8ClanBackgroundSecColorID = info[i].ui8GuildBackgroundSecondaryColorID;
			genericPlayer.ui8ClanDecalID = info[i].ui8GuildDecalID;
			genericPlayer.ui8ClanDecalColorID = info[i].ui8GuildDecalColorID;
			m_playerListItems.Add(genericPlayer);
		}

		// -- Used for validating back button events.
		m_showOnClose = id;
		RefreshItems();

		// Unlike SetData, the velocity is applied only when RefreshItems has just enabled
		// scrolling, which happens above 7 rows.
		if(m_scrollView != null && m_bScrollEnable == true)
		{
			m_scrollView.velocity = new Vector2(0, -1000);
		}

		Show();
	}

	// -- Clone instances of the player list item prefab into the layout
	private void RefreshItems()
	{
		// destroy all instantiated player list items
		foreach (Transform child in m_playerInfoLayout.transform)
		{
			// The templates live under the same layout, so they are kept while every cloned row is
			// destroyed. Unity destroys objects at the end of the frame.
			if (child.gameObject != m_playerInfoTemplate &&
			    child.gameObject != m_friendInfoTemplate )
				UnityEngine.Object.Destroy(child.gameObject);
		}

		int iScrollItems = 0;
		if(m_playerListItems.Count > 0 )
		{
			// Name and clan sort ascending with string CompareTo, and level sorts descending. For
			// example, levels 5, 12 and 8 become 12, 8, 5.
			switch(m_nSearch_PlayerSortOrder)
			{
			case ePlayerSortOrder.SORTORDER_NAME:
				m_playerListItems.Sort((a, b)=>{return CompareName(a, b);});
				break;
			case ePlayerSortOrder.SORTORDER_CLAN:
				m_playerListItems.Sort((a, b)=>{return CompareClan(a, b);});
				break;
			case ePlayerSortOrder.SORTORDER_LEVEL:
				m_playerListItems.Sort((a, b)=>{return CompareLevel(a, b);});
				break;
			}
		}

		// -- Instantiate From Generic Player Info
		for(int i = 0; i < m_playerListItems.Count; i++)
		{
			if(m_friendInfo == false)
			{
				USER_FRIEND_INFO user_friend_info = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.GetFriend(m_playerListItems[i].i64PersonID);
				// Friends are skipped before iScrollItems is counted, so they do not affect the
				// fade decision.
				if(m_filterFriends == true && user_friend_info != null)
				{
					continue;
				}
				
				iScrollItems ++;
					
				// Each clone is parented without keeping world position, so it takes the layout's
				// placement, and it is activated because the template may be inactive.
				GameObject newItemObject = UnityEngine.Object.Instantiate(m_playerInfoTemplate);
				
				newItemObject.transform.SetParent(m_playerInfoLayout.transform, false);
				newItemObject.SetActive(true);
				
				// Widgets are found by child name. A row prefab missing any of them causes a null
				// reference in the assignments below.
				Transform[] children = newItemObject.GetComponentsInChildren<Transform>(true);
				Text txtName = null;
				Text txtClan = null;
				Text txtClanTitle = null;
				Text txtLevel = null;
				Button btnChallenge = null;
				
				Image background1 = null;
				Image background2 = null;
				Image design = null;
				Image frame = null;
				
				foreach(Transform child in children)
				{
					switch(child.name)
					{
					case "txt_player_name":
						txtName = child.GetComponent<Text>();
						break;
					case "txt_clan_name":
						txtClan = child.GetComponent<Text>();
						break;
					case "txt_clan_title":
						txtClanTitle = child.GetComponent<Text>();
						break;
					case "content":
						btnChallenge = child.GetComponent<Button>();
						break;
					case "star":
						txtLevel = child.Find("txt_lvl").GetComponent<Text>();
						break;
					case "clan_flag":
						frame = child.FindChild("frame").GetComponent<Image>();
						design = child.FindChild("design").GetComponent<Image>();
						background1 = child.FindChild("background_1").GetComponent<Image>();
						background2 = child.FindChild("background_2").GetComponent<Image>();
						break;
					}
				}

				txtName.text = m_playerListItems[i].sCharName;
				txtLevel.text = m_playerListItems[i].i32CharLevel.ToString();
				// -- Set clan flag
				if(m_playerListItems[i].sClanName != string.Empty)
				{
					// An empty clan name selects the no-clan emblem and text. Otherwise the emblem
					// is built from the frame, decal and background ids and their colour indices.
					txtClan.text = m_playerListItems[i].sClanName;
					txtClanTitle.text = NrTSingleton<NewGuildManager>.Instance.GetRankText((NewGuildDefine.eNEWGUILD_MEMBER_RANK)m_playerListItems[i].ui8ClanRank);
					frame.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(m_playerListItems[i].ui8ClanFrameID, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
					design.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(m_playerListItems[i].ui8ClanDecalID, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
					design.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(m_playerListItems[i].ui8ClanDecalColorID);
					// background_1 gets only the secondary colour; background_2 gets both the
					// background sprite and the primary colour.
					background1.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(m_playerListItems[i].ui8ClanBackgroundSecColorID);
					background2.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(m_playerListItems[i].ui8ClanBackgroundID, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
					background2.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(m_playerListItems[i].ui8ClanBackgroundPriColorID);
				}
				else // no clan
				{
					frame.sprite = NrTSingleton<NewGuildManager>.Instance.GetEmptyClanFrame();
					design.sprite = NrTSingleton<NewGuildManager>.Instance.GetEmptyClanDecal();
					design.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex( 0 );
					txtClan.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20076");
					txtClanTitle.text = string.Empty;
				}
				
				// Copied into locals declared inside the loop, so each row's lambda captures its
				// own name and id rather than the loop index.
				string playerName = m_playerListItems[i].sCharName;
				long personID = m_playerListItems[i].i64PersonID;
				
				btnChallenge.onClick.AddListener(() => { Select(playerName, personID); } );		
			}
			else
			{
				iScrollItems ++;
					
				// In friend mode, btn_begin serves as both the button and the object hidden for
				// existing friends or the local player.
				GameObject newItemObject = UnityEngine.Object.Instantiate(m_friendInfoTemplate);
				
				newItemObject.transform.SetParent(m_playerInfoLayout.transform, false);
				newItemObject.SetActive(true);
				
				Transform[] children = newItemObject.GetComponentsInChildren<Transform>(true);
				Text txtName = null;
				Text txtClan = null;
				Text txtLevel = null;
				GameObject clanButtonContainer = null;
				Button btnChallenge = null;
				
				Image background1 = null;
				Image background2 = null;
				Image design = null;
				Image frame = null;
				
				foreach(Transform child in children)
				{
					switch(child.name)
					{
					case "txt_player_name":
						txtName = child.GetComponent<Text>();
						break;
					case "txt_clan_name":
						txtClan = child.GetComponent<Text>();
						break;
					case "btn_begin":
						clanButtonContainer = child.gameObject;
						btnChallenge = child.GetComponent<Button>();
						break;
					case "star":
						txtLevel = child.Find("txt_lvl").GetComponent<Text>();
						break;
					case "clan_flag":
						frame = child.FindChild("frame").GetComponent<Image>();
						design = child.FindChild("design").GetComponent<Image>();
						background1 = child.FindChild("background_1").GetComponent<Image>();
						background2 = child.FindChild("background_2").GetComponent<Image>();
						break;
					}
				}
				
				txtName.text = m_playerListItems[i].sCharName;
				txtLevel.text = m_playerListItems[i].i32CharLevel.ToString();

				// -- Set clan flag
				if(m_playerListItems[i].sClanName != string.Empty)
				{
					txtClan.text = m_playerListItems[i].sClanName;
					frame.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(m_playerListItems[i].ui8ClanFrameID, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
					design.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(m_playerListItems[i].ui8ClanDecalID, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
					design.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(m_playerListItems[i].ui8ClanDecalColorID);
					background1.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(m_playerListItems[i].ui8ClanBackgroundSecColorID);
					background2.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(m_playerListItems[i].ui8ClanBackgroundID, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
					background2.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(m_playerListItems[i].ui8ClanBackgroundPriColorID);
				}
				else // no clan
				{
					frame.sprite = NrTSingleton<NewGuildManager>.Instance.GetEmptyClanFrame();
					design.sprite = NrTSingleton<NewGuildManager>.Instance.GetEmptyClanDecal();
					design.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex( 0 );
					txtClan.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20076");
				}
					
				string playerName = m_playerListItems[i].sCharName;
				long personID = m_playerListItems[i].i64PersonID;

				USER_FRIEND_INFO user_friend_info = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.GetFriend(personID);
				// Existing friends and the local character get no selectable button, so Select can
				// only be reached for other players.
				if(user_friend_info != null || NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID == personID)
				{
					clanButtonContainer.SetActive(false);
				}
				else
				{
					btnChallenge.onClick.AddListener(() => { Select(playerName, personID); } );
				}
			}
		}

		if(m_goScrollFadeTop != null && m_goScrollFadeBottom != null)
		{
			// More than 7 rows turns on scroll handling with only the bottom fade showing. With 8
			// rows the bottom fade is shown; with 7, both fades stay hidden.
			if(iScrollItems > 7)
			{
				m_goScrollFadeBottom.SetActive(true);
				m_goScrollFadeTop.SetActive(false);
				m_bScrollEnable = true;
			}
			else
			{
				m_goScrollFadeBottom.SetActive(false);
				m_goScrollFadeTop.SetActive(false);
				m_bScrollEnable = false;
			}
		}
	}

	public void SetShowOnClose(G_ID_UGUI id)
	{
		m_showOnClose = id;
	}

	/// <summary>
	/// Reports the pick as a GenericSelectionInfo holding the name and person id, then closes
	/// unless OkEventImmediatelyClose was set to false.
	/// </summary>
	private void Select(string playerName, long personID)
	{
		if(m_SearchDelegate != null)
		{
			GenericSelectionInfo genericSelection = new GenericSelectionInfo();
			genericSelection.name = playerName;
			genericSelection.id = personID;
			m_SearchDelegate(genericSelection);
		}

		// -- Make sure we close the dialog
		if(m_bOkEventImmediatelyClose == true)
		{
			Close();
		}
	}

	private void OnSortOrderClicked()
	{// 리스트를 정렬하는 버튼을 클릭했을 때 
		// Steps to the next order and wraps from SORTORDER_NONE back to NAME, giving Name, Clan,
		// Level, Name. NONE is therefore never used as an index into m_strSortOrder.
		m_nSearch_PlayerSortOrder = (ePlayerSortOrder)((int)m_nSearch_PlayerSortOrder + 1);
		if(m_nSearch_PlayerSortOrder == ePlayerSortOrder.SORTORDER_NONE)
		{
			m_nSearch_PlayerSortOrder = ePlayerSortOrder.SORTORDER_NAME;
		}

		string strlabelSort = m_strSortOrder[(int)m_nSearch_PlayerSortOrder];
		if(m_txtSortLabel != null && strlabelSort != null)
		{
			m_txtSortLabel.text = strlabelSort;
		}

		// The rows are rebuilt from m_playerListItems, which is sorted in place and keeps the new
		// order.
		RefreshItems();
	}
	
	private int CompareName(GenericPlayerInfo a, GenericPlayerInfo b)
	{ // 닉네임 
		return a.sCharName.CompareTo(b.sCharName);
	}
	
	private int CompareClan(GenericPlayerInfo a, GenericPlayerInfo b)
	{
		return a.sClanName.CompareTo(b.sClanName);
	}
	
	private int CompareLevel(GenericPlayerInfo a, GenericPlayerInfo b)
	{
		// The operands are swapped so that higher levels come first.
		return b.i32CharLevel.CompareTo(a.i32CharLevel);
	}
	
	/// <summary>
	/// SORTORDER_NONE marks the end of the cycle, and only OnSortOrderClicked checks for it.
	/// </summary>
	enum ePlayerSortOrder
	{
		SORTORDER_NAME,
		SORTORDER_CLAN,
		SORTORDER_LEVEL,
		SORTORDER_NONE,
	}
}
