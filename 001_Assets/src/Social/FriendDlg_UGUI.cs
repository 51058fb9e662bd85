/*
 * Shows the player's friend list as a scrolling list of rows cloned from a template. SetComponent
 * finds the UI objects by name, wires the buttons, toggle and scroll events, then builds the list
 * and shows the dialog. Each RefreshItems call rebuilds m_friendList from the character's friend
 * info, sorts it by the current order, filters it by the online toggle and recreates the rows. The
 * sort button cycles m_nSearch_FriendSortOrder, and the add button opens the add-friend dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using GAME;

public class FriendDlg_UGUI : Form_UGUI
{
	
	Button m_btnClose;
	Button m_btnBlackFade;
	Button m_btnSendInbox;
	Button m_btnSendAnnouncements;
	Button m_btnSort;
	Button m_btnAddFriend;
	GameObject m_friendLayout;
	GameObject m_friendTemplate;
	Text m_txtMaxFriends;
	Text m_txtNumFriends;
	Text m_txtSortLabel;
	ScrollRect m_scrollView;
	GameObject m_goScrollFadeTop;
	GameObject m_goScrollFadeBottom;
	/// <summary>
	/// Set by RefreshItems. While false, the scroll listener leaves both fade overlays alone.
	/// </summary>
	bool m_bScrollEnable = false;
	/// <summary>
	/// Indexed by eFriendSortOrder, so these labels must stay in the enum's order.
	/// </summary>
	string[] m_strSortOrder = { "Name", "Friend Level", "Player Level" };
	Toggle m_togOnline;
	List<FriendDisplayInfo> m_friendList = new List<FriendDisplayInfo>();
	GameObject m_objNoFriends;
	Text m_txtNoFriends;
	/// <summary>
	/// SORTORDER_NONE is never used for sorting; it only marks where OnSortOrderClicked wraps back
	/// to the first value.
	/// </summary>
	enum eFriendSortOrder
	{
		SORTORDER_NAME,
		SORTORDER_FRIEND_LEVEL,
		SORTORDER_PLAYER_LEVEL,
		SORTORDER_NONE,
	};

	eFriendSortOrder m_nSearch_FriendSortOrder = eFriendSortOrder.SORTORDER_NAME;

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/DLG_UGUI/Social/friends", FormLayer_UGUI.MAIN);
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
		Hide();
	}

	public override void SetComponent()
	{
		// Includes inactive objects. If two objects share a name, the one found last overwrites
		// the earlier one.
		Transform[] childParent = Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform c in childParent)
		{
			switch (c.name)
			{
			case "Blackfade":
				{
					m_btnBlackFade = c.GetComponent<Button>();
				}
				break;
			case "btn_back":
				{
					// Expects an x_button child under btn_back; Find returns null otherwise, and
					// the GetComponent call then fails.
					m_btnClose = c.Find("x_button").GetComponent<Button>();
				}
				break;
			case "btn_sort":
				{
					m_btnSort = c.GetComponent<Button>();
				}
				break;
			case "btn_add":
				{
					m_btnAddFriend = c.GetComponent<Button>();
				}
				break;
			case "friend_list":
				{
					m_friendLayout = FindChild(c, "Content Panel").gameObject;
					m_scrollView = FindChild(c, "ScrollView").GetComponent<ScrollRect>();
					m_goScrollFadeTop = FindChild(c, "gradient_fade_top").gameObject;
					m_goScrollFadeBottom = FindChild(c, "gradient_fade_bottom").gameObject;
				}
				break;
			case "friend_template":
				{
					m_friendTemplate = c.gameObject;
				}
				break;
			case "txt_total_friends":
				{
					m_txtMaxFriends = c.GetComponent<Text>();
				}
				break;
			case "txt_friends":
				{
					m_txtNumFriends = c.GetComponent<Text>();
				}
				break;
			case "label_sort":
				{
					m_txtSortLabel = c.GetComponent<Text>();
				}
				break;
			case "CheckBox":
				{
					m_togOnline = c.GetComponent<Toggle>();
				}
				break;
			case "label_noFriends":
				{
					m_objNoFriends = c.gameObject;
					m_txtNoFriends = c.GetComponent<Text>();
				}
				break;
			}
		}

		// The close, sort and add buttons and the online toggle are used without null checks, so
		// the prefab must contain all of them.
		m_btnClose.onClick.AddListener(() =>
			{
				Close();
			});

		if(m_btnBlackFade != null)
			m_btnBlackFade.onClick.AddListener(() => Close());

		m_btnSort.onClick.AddListener(() =>
			{
				OnSortOrderClicked();
			});

		m_btnAddFriend.onClick.AddListener(() =>
			{
				OnAddFriendClicked();
			});

		m_togOnline.onValueChanged.AddListener((bool onlineOnly) =>
			{
				RefreshItems();
			});		

		// Both fades start hidden; RefreshItems later decides whether scrolling is enabled.
		if (m_scrollView != null && m_goScrollFadeTop != null && m_goScrollFadeBottom != null)
		{
			m_goScrollFadeTop.SetActive(false);
			m_goScrollFadeBottom.SetActive(false);

			m_scrollView.onValueChanged.AddListener((Vector2 vec2) =>
			{
				if(m_bScrollEnable==false)
					return;

				// GetComponentInParent checks the scroll view's own object first, so rp is
				// normally the scroll view's own rect.
				RectTransform rp = m_scrollView.GetComponentInParent<RectTransform>();
				float fIgnoreOffset = 0.01f;
				if (rp != null && m_scrollView.content != null)
				{
					// Fades only change when the content is taller than the view, that is, when
					// there is something to scroll.
					if (rp.rect.height < m_scrollView.content.rect.height)
					{
						// vec2.y is the normalized position, with 1 at the top and 0 at the
						// bottom. For example, 0.995 is above 0.99 and hides the top fade, 0.005
						// hides the bottom fade, and any value between them shows both.
						if(vec2.y > (1.0f - fIgnoreOffset))
						{
							m_goScrollFadeTop.SetActive(false);
						}
						else if (vec2.y < (fIgnoreOffset))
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

		string toggleText = m_strSortOrder[(int)m_nSearch_FriendSortOrder];
		if (m_txtSortLabel != null && toggleText != null)
			m_txtSortLabel.text = toggleText;

		SetData();

		RefreshItems();

		if (m_scrollView != null)
			m_scrollView.velocity = new Vector2(0, -1000.0f);

		Show();
	}

	/// <summary>
	/// Returns the first object named childName among root and all its descendants, including
	/// inactive ones, or null when none matches.
	/// </summary>
	GameObject FindChild(Transform root, string childName)
	{
		Transform[] childParent = root.GetComponentsInChildren<Transform>(true);

		foreach (Transform c in childParent)
		{
			if (c.name.Equals(childName))
			{
				return c.gameObject;
			}
		}

		return null;
	}

	public override void OnClose()
	{
		base.OnClose();
	}

	public override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Rebuilds the rows from fresh data on every call, whether it comes from the online toggle,
	/// the sort button or SetComponent.
	/// </summary>
	public void RefreshItems()
	{
		SetData();
		bool onlineOnly = m_togOnline.isOn;

		// 친구 리스트 갱신을 위해 기존에 Instantiate했던 템플릿 다 삭제	해준다
		foreach (Transform t in m_friendLayout.transform)
		{
			// The template is kept so it can be cloned again. Destroy only takes effect at the end
			// of the frame, so the old rows still exist while the new ones are added.
			if (t.gameObject != m_friendTemplate)
				GameObject.Destroy(t.gameObject);
		}

		#region Sort
		// Names sort ascending; player and friend levels sort highest first.
		if(m_friendList.Count > 0)
		{
			switch(m_nSearch_FriendSortOrder)
			{
				case eFriendSortOrder.SORTORDER_NAME:
				{
					m_friendList.Sort(CompareName);
				}
				break;
				case eFriendSortOrder.SORTORDER_PLAYER_LEVEL:
				{
					m_friendList.Sort(ComparePlayerLevel);
				}
				break;
				case eFriendSortOrder.SORTORDER_FRIEND_LEVEL:
				{
					m_friendList.Sort(CompareFriendLevel);
				}
				break;				
			}
		}
		#endregion

		bool bAnyOnline = false;

		for(int i=0; i<m_friendList.Count; i++)
		{
			// With the online toggle on, offline friends get no row, but they still count in
			// m_friendList.
			if(onlineOnly && m_friendList[i].bOnline == false)
				continue;

			bAnyOnline = true;

			GameObject go = (GameObject)GameObject.Instantiate(m_friendTemplate);
			go.transform.SetParent(m_friendLayout.transform, false);
			go.SetActive(true);

			Transform[] childParent = go.GetComponentsInChildren<Transform>(true);
			Text playerNameText = null;
			Text clanNameText = null;
			Image clanFrameImage = null;
			Image clanBackgroundPrim = null;
			Image clanBackgroundSec = null;
			Image clanDecalImage = null;
			Text playerLevelText = null;
			Button selectButton = null;
			GameObject levelFrame = null;
			GameObject onlineIcon = null;
			GameObject offlineIcon = null;

			foreach (Transform c in childParent)
			{
				switch (c.name)
				{
				case "txt_player_name": { playerNameText = c.GetComponent<Text>(); }break;
				case "txt_clan_name": { clanNameText = c.GetComponent<Text>(); }break;
				case "content": { selectButton = c.GetComponent<Button>(); }break;
				case "txt_player_lvl": { playerLevelText = c.GetComponent<Text>(); }break;
				case "friend_level": { levelFrame = c.gameObject; }break;
				case "icon_online": { onlineIcon = c.gameObject; } break;
				case "icon_offline": { offlineIcon = c.gameObject; } break;
				case "background_1": { clanBackgroundPrim = c.GetComponent<Image>(); } break;
				case "background_2": { clanBackgroundSec = c.GetComponent<Image>(); } break;
				case "design": { clanDecalImage = c.GetComponent<Image>(); } break;
				case "frame": { clanFrameImage = c.GetComponent<Image>(); } break;
				}
			}

			// Locals declared inside the loop, so each row's click handler captures its own name
			// and id instead of the shared index i.
			string playerName = m_friendList[i].sCharName;
			long personID = m_friendList[i].i64PersonID;
			playerNameText.text = playerName;
			playerLevelText.text = m_friendList[i].i32PlayerLevel.ToString();

			// A friend with a clan name gets that clan's frame, decal and background sprites and
			// colours; otherwise the row shows the placeholder text, empty frame and decal, and
			// colour index 0.
			if ( m_friendList[i].sClanName != String.Empty)
			{
				clanNameText.text = m_friendList[i].sClanName;
				clanFrameImage.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite((int)m_friendList[i].ui8ClanFrameID, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
				clanDecalImage.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite((int)m_friendList[i].ui8ClanDecalID, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
				clanDecalImage.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(m_friendList[i].ui8ClanDecalColorID);

				clanBackgroundPrim.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(m_friendList[i].ui8ClanBackgroundSecColorID);
				clanBackgroundSec.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite((int)m_friendList[i].ui8ClanBackgroundID, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
				clanBackgroundSec.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(m_friendList[i].ui8ClanBackgroundPriColorID);
			}
			else
			{
				clanNameText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20076");
				clanFrameImage.sprite = NrTSingleton<NewGuildManager>.Instance.GetEmptyClanFrame();
				clanDecalImage.sprite = NrTSingleton<NewGuildManager>.Instance.GetEmptyClanDecal();	
				clanDecalImage.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(0); //emptyClanColor
			}

			// SetData sets friend level to 1 for every entry, so this finds and activates the
			// child named level_1.
			string levelObj = ("level_" + m_friendList[i].i32FriendLevel.ToString());
			GameObject lastLevel = (levelFrame.transform.FindChild(levelObj) as Transform).gameObject;
			lastLevel.SetActive(true);

			if( m_friendList[i].bOnline )
			{
				onlineIcon.SetActive(true);
				offlineIcon.SetActive(false);
			}
			else
			{
				onlineIcon.SetActive(false);
				offlineIcon.SetActive(true);
			}

			selectButton.onClick.AddListener(() =>
				{
					Select(playerName, personID);
				});
		}

		// Shows the total friend count, including friends hidden by the online filter.
		m_txtNumFriends.text = m_friendList.Count.ToString();

		if(m_goScrollFadeTop != null && m_goScrollFadeBottom != null)
		{
			// The threshold of 7 is checked against the whole list, not against the rows actually
			// shown. Above it, scrolling starts with only the bottom fade showing.
			if (m_friendList.Count > 7)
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

		// bAnyOnline is true once any row has been created. An empty result shows one of two
		// messages, depending on whether the online filter is on.
		if(bAnyOnline)
		{
			m_objNoFriends.SetActive(false);
		}
		else
		{
			m_objNoFriends.SetActive(true);
			if(onlineOnly)
				m_txtNoFriends.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19967");
			else
				m_txtNoFriends.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19968");
		}
	}

	/// <summary>
	/// Clears and refills m_friendList from the friend info of the player's own character. It is
	/// called at the start of every RefreshItems.
	/// </summary>
	void SetData()
	{
		m_friendList.Clear();
		var values = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.GetFriendInfoValues();
		foreach (GAME.USER_FRIEND_INFO pair in values)
		{
			var friend = new FriendDisplayInfo();
			friend.i32FriendLevel = 1;
			friend.i32PlayerLevel = pair.i16Level;
			friend.i64PersonID = pair.nPersonID;
			friend.sCharName = TKString.NEWString(pair.szName);
			friend.sClanName = TKString.NEWString(pair.szGuildName);
			friend.ui8ClanFrameID = pair.ui8GuildFrameID;
			friend.ui8ClanFrameColorID = pair.ui8GuildFrameColorID;
			friend.ui8ClanBackgroundID = pair.ui8GuildBackgroundID;
			friend.ui8ClanBackgroundPriColorID = pair.ui8GuildBackgroundPrimaryColorID;
			friend.ui8ClanBackgroundSecColorID = pair.ui8GuildBackgroundSecondaryColorID;
			friend.ui8ClanDecalID = pair.ui8GuildDecalID;
			friend.ui8ClanDecalColorID = pair.ui8GuildDecalColorID;
			// A friend counts as online only when the play state equals 1.
			friend.bOnline = pair.i8UserPlayState == 1;

			m_friendList.Add (friend);
		}
	}

	void Select(string name, long id)
	{
	}

	int CompareName(FriendDisplayInfo a, FriendDisplayInfo b)
	{
		return  a.sCharName.CompareTo (b.sCharName);
	}

	int ComparePlayerLevel(FriendDisplayInfo a, FriendDisplayInfo b)
	{
		// b is compared with a, so higher player levels come first.
		return  b.i32PlayerLevel.CompareTo (a.i32PlayerLevel);
	}

	int CompareFriendLevel(FriendDisplayInfo a, FriendDisplayInfo b)
	{
		// Reversed like ComparePlayerLevel, so higher friend levels come first.
		return  b.i32FriendLevel.CompareTo(a.i32FriendLevel);
	}
	
	void OnSortOrderClicked()
	{
		// Steps through the order NAME, FRIEND_LEVEL, PLAYER_LEVEL. Stepping past PLAYER_LEVEL
		// reaches NONE, which is reset to NAME.
		m_nSearch_FriendSortOrder = (eFriendSortOrder)((int)m_nSearch_FriendSortOrder +1);
		if(m_nSearch_FriendSortOrder == eFriendSortOrder.SORTORDER_NONE)
			m_nSearch_FriendSortOrder = eFriendSortOrder.SORTORDER_NAME;

		string toggleText = m_strSortOrder[(int)m_nSearch_FriendSortOrder];
		if (m_txtSortLabel != null && toggleText != null)
			m_txtSortLabel.text = toggleText;

		RefreshItems ();
	}

	void OnAddFriendClicked ()
	{
		// Loads the add-friend form and passes this dialog's id to ShowOnClose, but only when the
		// form loads.
		AddFriendDlg_UGUI dlgAddFriend = (AddFriendDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.FRIEND_ADD_DLG);
		if (dlgAddFriend != null)
		{
			dlgAddFriend.ShowOnClose(G_ID_UGUI.FRIEND_DLG);
		}
	}
}
