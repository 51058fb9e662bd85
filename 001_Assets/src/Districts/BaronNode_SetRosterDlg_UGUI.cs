/*
 * Shows a guild's members for a baron node roster and lets the leader choose who is in it. A
 * caller sets the node and header with SetBaronNodeInfo, feeds members through AddPlayer and calls
 * Refresh, which sorts them by roster power and builds rows from a hidden template until three
 * opted-in rows exist. Toggling a row records the leader's choice per person ID and rebuilds the
 * list. Saving either opens a confirmation dialog when starting a challenge or sends the recorded
 * choices in batches, and two acknowledgement handlers send the top three opted-in members as the
 * roster before closing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityForms;
using UnityEngine.EventSystems;
using Debug = UnityEngine.Debug;
using PROTOCOL.GAME;
using PROTOCOL;
using PROTOCOL.GUILD;
using PROTOCOL.GUILD.TERRITORY;
using GAME;
using StageHelper;


public class BaronNode_SetRosterDlg_UGUI : Form_UGUI 
{
	private Button m_btnClose;
	private Button m_btnSaveChanges;
	private Button m_btnCancel;

	private Text m_txtHeader;
	private Text m_txtSubheader;
	private Text m_lblRank;
	private Text m_lblPlayer;
	private Text m_lblMedals;
	private Text m_lblOptIn;
	private Text m_lblButtonSaveChanges;
	private Text m_lblDisclaimer;

	private ScrollRect m_scrollView;
	private GameObject m_goPlayerTemplate;
	private GameObject m_goScrollFadeTop;
	private GameObject m_goScrollFadeBottom;

	private List<PROTOCOL.BARONNODE_NEWGUILDMEMBER_INFO> m_players;
	private List<GameObject> m_playerGameObjects;
	private long m_nBaronNodeID;
	private bool m_bIsStartingBaronNodeChallenge;
	/// <summary>
	/// Holds only the leader's changed choices, one entry per person ID; toggling the same member
	/// again overwrites its entry, and OnClickSaveChanges sends these entries rather than the full
	/// list.
	/// </summary>
	private Dictionary<long, byte> m_dicLeaderRosterOptOut = new Dictionary<long, byte>();

	public override void OnClose()
	{
		// Sends a roster close request each time this close hook runs, whichever path closed the
		// form.
		GS_BARONNODE_NEWGUILD_ROSTERCLOSE_REQ req = new GS_BARONNODE_NEWGUILD_ROSTERCLOSE_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(GameID.BARONNODE_NEWGUILD_ROSTERCLOSE_REQ, req);
	}

	public override void InitializeComponent()
	{
		ShowSceneType = FormsManager.FORM_TYPE_MAIN;
		InstantiatePanel("Mobile/DLG_UGUI_NEW/Territory/Baron Player Roster", FormLayer_UGUI.MAIN);
		m_players = new List<PROTOCOL.BARONNODE_NEWGUILDMEMBER_INFO>();
		m_playerGameObjects = new List<GameObject>();
	}

	public override void SetComponent()
	{
		Transform[] pChildren = Panel.GetComponentsInChildren<Transform>(true);

		for (int i = 0; i < pChildren.Length; ++i)
		{
			switch (pChildren[i].name)
			{
			case "BTN_Close":
				m_btnClose = pChildren[i].GetComponent<Button>();
				break;

			case "BTN_Cancel":
				m_btnCancel = pChildren[i].GetComponent<Button>();
				break;

			case "Player":
				m_goPlayerTemplate = pChildren[i].gameObject;
				break;

			case "gradient_fade_top":
				m_goScrollFadeTop = pChildren[i].gameObject;
				break;

			case "gradient_fade_bottom":
				m_goScrollFadeBottom = pChildren[i].gameObject;
				break;

			case "txt_header":
				m_txtHeader = pChildren[i].GetComponent<Text>();
				break;

			case "lbl_subheader":
				m_txtSubheader = pChildren[i].GetComponent<Text>();
				break;

			case "lbl_disclaimer":
				m_lblDisclaimer = pChildren[i].GetComponent<Text>();
				break;

			case "BTN_Bottom":
				m_btnSaveChanges = pChildren[i].GetComponent<Button>();
				m_lblButtonSaveChanges = pChildren[i].FindChild("Button/txt").GetComponent<Text>();
				break;

			case "ScrollView":
				m_scrollView = pChildren[i].GetComponent<ScrollRect>();
				m_lblRank = pChildren[i].FindChild("Header/txt_rank").GetComponent<Text>();
				m_lblPlayer = pChildren[i].FindChild("Header/txt_name").GetComponent<Text>();
				m_lblMedals = pChildren[i].FindChild("Header/txt_trophies").GetComponent<Text>();
				m_lblOptIn = pChildren[i].FindChild("Header/txt_opt_in").GetComponent<Text>();
				break;
			}
		}

		m_goPlayerTemplate.SetActive(false);

		m_btnClose.onClick.AddListener(Close);
		m_btnCancel.onClick.AddListener(Close);
		m_btnSaveChanges.onClick.AddListener(OnClickSaveChanges);

		// The scroll listener is attached only when all three parts exist, which is why
		// OnListScroll uses the fade objects without null checks.
		if (m_scrollView != null && m_goScrollFadeTop != null && m_goScrollFadeBottom != null)
		{
			m_goScrollFadeTop.SetActive(false);
			m_goScrollFadeBottom.SetActive(false);
			m_scrollView.onValueChanged.AddListener(OnListScroll);
		}

		m_txtSubheader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32301");
		m_lblRank.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32302");
		m_lblPlayer.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32303");
		m_lblMedals.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32304");
		m_lblOptIn.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32305");
		m_lblButtonSaveChanges.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32306");
		m_lblDisclaimer.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32307");
	}

	public void SetBaronNodeInfo(long nBaronNodeID, string strTerritoryName)
	{
		m_nBaronNodeID = nBaronNodeID;
		string formattedText = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(
			ref formattedText,
			NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32300"),
			"TerritoryName", strTerritoryName
			);

		m_txtHeader.text = formattedText;
	}

	public void AddPlayer(PROTOCOL.BARONNODE_NEWGUILDMEMBER_INFO playerInfo)
	{
		// No duplicate check and no redraw: a member added twice gets two rows, and nothing shows
		// until Refresh runs.
		m_players.Add(playerInfo);
	}

	public void Refresh()
	{
		int nNumPlayersChecked = 0;

		// destroy all the existing game objects for the players
		for (int i = 0; i < m_playerGameObjects.Count; ++i )
		{
			GameObject player = m_playerGameObjects[i];
			// Destroy is deferred to the end of the frame, so old rows disappear after this pass
			// even when Refresh is called from one of their own toggles.
			Destroy(player);
		}

		m_playerGameObjects.Clear();

		// first we have to sort the players by power
		m_players = m_players.OrderByDescending((player) => player.i64TerritoryRosterPower).ToList();

		for (int i = 0; i < m_players.Count; ++i)
		{
			BARONNODE_NEWGUILDMEMBER_INFO memberInfo = m_players[i];

			bool bWantsInRoster = ComputeWantsInRoster(memberInfo);

			// now we duplicate the player game object
			GameObject goPlayer = Instantiate(m_goPlayerTemplate) as GameObject;
			m_playerGameObjects.Add(goPlayer);

			// add the row to the scroll view content and set it active
			goPlayer.transform.SetParent(m_goPlayerTemplate.transform.parent);
			goPlayer.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			goPlayer.SetActive(true);

			Text lblPlayerName = null;
			Text lblRank = null;
			Text lblLevel = null;
			Text lblMedals = null;
			Toggle tglOptInOrOut = null;

			// find the row's labels and toggle
			Transform[] pChildren = goPlayer.GetComponentsInChildren<Transform>(true);

			for ( int j = 0; j < pChildren.Length; ++j )
			{
				switch (pChildren[j].name)
				{
				case "txt_name":
					lblPlayerName = pChildren[j].GetComponent<Text>();
					break;

				case "txt_rank":
					lblRank = pChildren[j].GetComponent<Text>();
					break;

				case "txt_level":
					lblLevel = pChildren[j].GetComponent<Text>();
					break;

				case "txt_medal":
					lblMedals = pChildren[j].GetComponent<Text>();
					break;

				case "BTN_Toggle":
					tglOptInOrOut = pChildren[j].GetComponent<Toggle>();
					break;
				}
			}

			lblPlayerName.text = new string(memberInfo.szCharName);
			lblRank.text = TextHelper.Display(i + 1);
			lblLevel.text = TextHelper.Display(memberInfo.i16CharLevel);
			lblMedals.text = memberInfo.i64ELORank.ToString();
			// Set before the listener is attached, so initializing the toggle runs no handler.
			tglOptInOrOut.isOn = bWantsInRoster;

			tglOptInOrOut.onValueChanged.AddListener(
				(bool bWantsIn) =>
				{
					// verify if the leader wants to opt out
					if (bWantsIn == false && !CanOptOut())
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5000"), SYSTEM_MESSAGE_TYPE.SM_NOTIFY_MSG);
						// Setting isOn back to true raises onValueChanged again with true, so this
						// listener runs once more and takes the opt-in path below, which also
						// rebuilds the list.
						tglOptInOrOut.isOn = true;
						return;
					}

					memberInfo.i8HasLeaderOptedOut = (byte)(bWantsIn ? 0 : 1);
					m_dicLeaderRosterOptOut[memberInfo.i64PersonID] = memberInfo.i8HasLeaderOptedOut;
					Refresh();
				}
				);

			// Stop once we get 3 checked
			if (bWantsInRoster)
			{
				++nNumPlayersChecked;
			}

			if (nNumPlayersChecked >= 3)
			{
				break;
			}
		}

		if (m_goScrollFadeTop != null && m_goScrollFadeBottom != null)
		{
			if (m_players.Count > 2)
			{
				m_goScrollFadeBottom.SetActive(true);
				m_goScrollFadeTop.SetActive(false);
			}
			else
			{
				m_goScrollFadeBottom.SetActive(false);
				m_goScrollFadeTop.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Counts opted-in members across the whole list, not just the shown rows, and allows an
	/// opt-out only when more than three are in; e.g. four in allows one opt-out, leaving three,
	/// while three in refuses.
	/// </summary>
	private bool CanOptOut()
	{
		// make sure there are over 3 players opting in
		int nPlayersOptedIn = 0;
		for (int i = 0; i < m_players.Count; ++i)
		{
			BARONNODE_NEWGUILDMEMBER_INFO player = m_players[i];
			bool bOptedIn = ComputeWantsInRoster(player);
			if (bOptedIn)
			{
				++nPlayersOptedIn;
			}
		}

		return nPlayersOptedIn > 3;
	}

	private void OnClickSaveChanges()
	{
		// In challenge start mode the recorded opt-out choices are not sent here; the roster is
		// sent later through SendRosterSetRequest from an acknowledgement handler.
		if (m_bIsStartingBaronNodeChallenge)
		{
			// open the confirmation dialog
			BaronNode_Challenge_ConfirmationDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BARONNODE_CHALLENGE_CONFIRMATION_DLG) as BaronNode_Challenge_ConfirmationDlg_UGUI;
			dlg.SetData(m_nBaronNodeID, NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().m_nTerritoryID);
		}
		else
		{
			GS_BARONNODE_LEADER_ROSTER_OPT_OUT_REQ packet = new GS_BARONNODE_LEADER_ROSTER_OPT_OUT_REQ();
			packet.i64BaronNodeID = m_nBaronNodeID;

			int nIndex = 0;
			// Entries are packed 15 per packet: with 20 changes, one full packet is sent inside
			// the loop and the last 5 go in the send below; with exactly 15 nothing is left over,
			// and with none no packet is sent.
			foreach (KeyValuePair<long, byte> kvp in m_dicLeaderRosterOptOut)
			{
				packet.i64TargetPersonIDs[nIndex] = kvp.Key;
				packet.i8OptOutValues[nIndex] = kvp.Value;

				++nIndex;

				if (nIndex >= 15)
				{
					PROTOCOL.SendPacket.GetInstance().SendObject(GameID.BARONNODE_LEADER_ROSTER_OPT_OUT_REQ, packet);
					packet = new GS_BARONNODE_LEADER_ROSTER_OPT_OUT_REQ();
					nIndex = 0;
				}
			}

			if (nIndex > 0)
			{
				PROTOCOL.SendPacket.GetInstance().SendObject(GameID.BARONNODE_LEADER_ROSTER_OPT_OUT_REQ, packet);
			}
		}
	}

	public void SetIsStartingBaronNodeChallenge(bool bIsStartingBaronNodeChallenge)
	{
		m_bIsStartingBaronNodeChallenge = bIsStartingBaronNodeChallenge;
	}

	public void OnRecvLeaderRosterOptOutAck()
	{
		// Closes only outside challenge start mode; in that mode OnRecvOccupiedChallengeStartAck
		// or OnRecvGuildBossOpenRoomAck closes the dialog instead.
		if (!m_bIsStartingBaronNodeChallenge)
		{
			Close();
		}
	}

	public void OnRecvOccupiedChallengeStartAck()
	{
		SendRosterSetRequest();
		Close();
	}

	public void OnRecvGuildBossOpenRoomAck()
	{
		SendRosterSetRequest();
		Close();
	}

	/// <summary>
	/// Fills the packet with the first three opted-in members in current list order, which after
	/// Refresh is descending roster power; e.g. powers 900 out, 800 in, 700 in, 600 in, 500 in send
	/// the 800, 700 and 600 members. With fewer than three, the remaining slots keep the values the
	/// new packet starts with.
	/// </summary>
	public void SendRosterSetRequest()
	{
		int nAddedPlayerCount = 0;

		GS_BARONNODE_SET_ROSTER_REQ packet = new GS_BARONNODE_SET_ROSTER_REQ();
		packet.i64BaronNodeID = m_nBaronNodeID;

		for (int i = 0; i < m_players.Count; ++i)
		{
			if (nAddedPlayerCount >= 3)
			{
				break;
			}

			BARONNODE_NEWGUILDMEMBER_INFO player = m_players[i];
			bool bHasRoster = ComputeWantsInRoster(player);
			if (bHasRoster)
			{
				packet.i64MemberPersonIDs[nAddedPlayerCount] = player.i64PersonID;
				++nAddedPlayerCount;
			}
		}

		PROTOCOL.SendPacket.GetInstance().SendObject(GameID.BARONNODE_NEWGUILD_ROSTERSET_REQ, packet);
	}

	private void OnListScroll(Vector2 posVec)
	{
		RectTransform rectPanel = m_scrollView.GetComponentInParent<RectTransform>();

		float fPadding = 0.01f;
		if (rectPanel != null && m_scrollView.content != null)
		{
			// GetComponentInParent checks the object itself first, so this compares the scroll
			// view's own height with its content. With a normalized y within 0.01 of 1 the list is
			// at its top and the top fade hides, within 0.01 of 0 the bottom fade hides, and in
			// between both show; each end case leaves the other fade as it was.
			if (rectPanel.rect.height < m_scrollView.content.rect.height)
			{
				if (posVec.y > 1.0f - fPadding)
				{
					m_goScrollFadeTop.SetActive(false);
				}
				else if (posVec.y < fPadding)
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

	/// <summary>
	/// Maps the leader's opt-out byte to a roster decision: 0 forces in, 1 forces out, 2 defers to
	/// the member's own opt-out byte, and any other value counts as out; e.g. leader 2 with member
	/// 1 gives false.
	/// </summary>
	private bool ComputeWantsInRoster(BARONNODE_NEWGUILDMEMBER_INFO memberInfo)
	{
		if (memberInfo.i8HasLeaderOptedOut == 0)
		{
			// leader wants in
			return true;
		}
		else if (memberInfo.i8HasLeaderOptedOut == 1)
		{
			// leader doesn't want in
			return false;
		}
		else if (memberInfo.i8HasLeaderOptedOut == 2)
		{
			// only if the member hasn't opted out, will the member be in the roster
			return memberInfo.i8HasOptedOut == 0;
		}

		return false;
	}
}
