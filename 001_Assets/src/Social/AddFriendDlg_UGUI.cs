/*
 * Shows a panel of add-friend choices and sends the friend search and friend apply packets.
 * SetComponent finds the buttons by child name and wires their clicks. Search hides this form and
 * gives a generic search form SearchForFriend as its callback; that callback sends a lowercased
 * name search. SetCharacterList receives the results and either fills a generic player list whose
 * pick runs AddFriendByID, or shows an error on the search form. m_showOnClose lets a caller
 * choose a form to reopen when this one closes.
 */
using System;

using UnityForms;

using TPSystem;

using UnityEngine;
using UnityEngine.UI;

using PROTOCOL;
using PROTOCOL.GAME;

using GAME;

using SERVICE;

using PROTOCOL.WORLD;
using Soomla.Store;

using ServerShare = PACKET.Zone;
using Nanostray2.Zone;

public class AddFriendDlg_UGUI : Form_UGUI
{
	[SerializeField]
	Button m_btnClose;

	[SerializeField]
	Button m_btnBlackFade;

	[SerializeField]
	Button m_btnInvite;

	[SerializeField]
	Button m_btnSearch;

	[SerializeField]
	Button m_btnSuggested;

	[SerializeField]
	Button m_btnFacebook;

	
	//returns to iff not NONE
	G_ID_UGUI m_showOnClose = G_ID_UGUI.NONE;

	/// <summary>
	/// SetComponent searches Panel, so the panel must be created here before SetComponent runs.
	/// </summary>
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/DLG_UGUI/Social/MSG_AddFriend", FormLayer_UGUI.MAIN);
		this.ShowSceneType = FormsManager.FORM_TYPE_MAIN;
    }
	
	public override void SetComponent()
	{
		// Passing true also returns inactive children, so buttons hidden in the prefab are still
		// found.
		Transform[] atrChild = Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform trChild in atrChild)
		{
			// Matching is by exact child name, so when two children share a name the one found
			// later wins.
			switch (trChild.name)
			{
				case "Blackfade":
					m_btnBlackFade = trChild.GetComponent<Button>();
					break;
				case "Close":
					m_btnClose = trChild.GetComponent<Button>();
					break;
				case "btn_fb":
					m_btnFacebook = trChild.GetComponent<Button>();
					break;
					
				case "btn_suggested":
					m_btnSuggested = trChild.GetComponent<Button>();
					break;
					
				case "btn_search":
					m_btnSearch = trChild.GetComponent<Button>();
					break;

				case "m_btnInvite":
					m_btnClose = trChild.GetComponent<Button>();
					break;

			}
		}
		// Only the blackfade button is checked for null, so the prefab must contain the other
		// buttons under the names matched above.
		m_btnClose.onClick.AddListener(() =>
		{
			Close();
		});

		if (m_btnBlackFade != null)
		{
			m_btnBlackFade.onClick.AddListener(() =>
			{
				this.Close();
			});
		}

		m_btnSearch.onClick.AddListener(() =>
		{
			OnAddFriendSearch();
		});

		m_btnSuggested.onClick.AddListener(() =>
		{
			OnAddFriendSuggested();
		});

		m_btnFacebook.onClick.AddListener(() =>
		{
			OnAddFacebookFriends();
		});
	}

	

	public override void OnClose()
	{
		// The saved form is shown before the base close runs; NONE means nothing is reopened.
		if(m_showOnClose != G_ID_UGUI.NONE)
		{
			NrTSingleton<FormsManager_UGUI>.Instance.Show(m_showOnClose);
		}
		base.OnClose ();
	}

	/// <summary>
	/// Setting NONE turns the reopen off again.
	/// </summary>
	public void ShowOnClose(G_ID_UGUI id)
	{
		m_showOnClose = id;
	}

	public void OnAddFriendSearch()
	{
		// The form is only hidden, so its m_showOnClose value and listeners survive while the
		// search form is open.
		GenericSearchDlg_UGUI dlg = (GenericSearchDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.GENERIC_SEARCH_DLG);
		if (dlg != null)
		{
			Hide();
			dlg.SetData(SearchForFriend, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19962"), G_ID_UGUI.FRIEND_ADD_DLG);
		}
	}

	public void OnAddFriendSuggested()
	{
		MsgBox_NoEventDlg_UGUI dlg = (MsgBox_NoEventDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_NO_EVENT);
		dlg.SetData(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20060") 
							, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20061"));

	}

	public void OnAddFacebookFriends()
	{
		NmFacebookManager.instance.Login();
	}

	void SearchForFriend( object obj )
	{
		// With "as", anything that is not a string becomes null.
		string sSearchText = obj as string;
		
		GS_MULTIPLE_CHAR_SEARCH_REQ sendPacket = new GS_MULTIPLE_CHAR_SEARCH_REQ();
		// The text is lowercased before it is copied into the packet's character field.
		TKString.StringChar(sSearchText.ToLower(), ref sendPacket.szCharName);
		
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_MULTIPLE_CHAR_SEARCH_REQ, sendPacket);
	}

	void AddFriendByID( object obj )
	{
		// The apply request is built from the selection's name, not from a numeric id.
		GenericSelectionInfo sel = obj as GenericSelectionInfo;
		GS_FRIEND_APPLY_REQ sendPacket = new GS_FRIEND_APPLY_REQ();
		TKString.StringChar(sel.name, ref sendPacket.name);
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_FRIEND_APPLY_REQ, sendPacket);
	}

	public void SetCharacterList(int charCount, ref CHAR_SEARCH_INFO[] charInfo)
	{
		// A count of zero, or a negative one, goes to the error branch.
		if (charCount > 0)
		{
			//close search dlg
			GenericSearchDlg_UGUI dlgSearch = (GenericSearchDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.GENERIC_SEARCH_DLG);
			if (dlgSearch != null)
			{
				// The search form's reopen target is cleared before closing it, so closing it here
				// does not bring up another form.
				dlgSearch.SetShowOnClose(G_ID_UGUI.NONE);
				dlgSearch.Close();
			}

			GenericPlayerListDlg_UGUI dlg = (GenericPlayerListDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.GENERIC_PLAYER_LIST_DLG);
			if (dlg != null)
			{
				// charInfo must hold at least charCount entries; with charCount 3, entries 0 to 2
				// are copied.
				GenericPlayerInfo[] players = new GenericPlayerInfo[charCount];
				for (int i = 0; i < charCount; i++)
				{
					players[i] = new GenericPlayerInfo();
					players[i].i64PersonID = charInfo[i].i64CharPersonID;
					players[i].i32CharLevel = charInfo[i].i32CharLevel;
					players[i].sCharName = TKString.NEWString(charInfo[i].szCharName);
					
					players[i].sClanName = TKString.NEWString(charInfo[i].szGuildName);
					players[i].ui8ClanRank = charInfo[i].ui8GuildRank;
					players[i].ui8ClanFrameID = charInfo[i].ui8GuildFrameID;
					players[i].ui8ClanFrameColorID = charInfo[i].ui8GuildFrameColorID;
					players[i].ui8ClanBackgroundID = charInfo[i].ui8GuildBackgroundID;
					players[i].ui8ClanBackgroundPriColorID = charInfo[i].ui8GuildBackgroundPrimaryColorID;
					players[i].ui8ClanBackgroundSecColorID = charInfo[i].ui8GuildBackgroundSecondaryColorID;
					players[i].ui8ClanDecalID = charInfo[i].ui8GuildDecalID;
					players[i].ui8ClanDecalColorID = charInfo[i].ui8GuildDecalColorID;
				}

				// This flag is set before SetData hands over AddFriendByID as the pick callback.
				dlg.OkEventImmediatelyClose = false;
				dlg.SetData(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19964")
					, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19963")
					, AddFriendByID
					, charCount
					, ref players
					, G_ID_UGUI.FRIEND_ADD_DLG
					, true);
			}
		}
		else
		{
			GenericSearchDlg_UGUI dlg = (GenericSearchDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.GENERIC_SEARCH_DLG);
			if (dlg != null)
			{
				// On no results the search form stays open and only shows the error text.
				dlg.SetError(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203093"));
			}
		}
	}
}
