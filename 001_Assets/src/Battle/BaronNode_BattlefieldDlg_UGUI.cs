/*
 * Shows a clan-versus-clan battlefield map: one column of player buttons for the challenger clan
 * on the left and one for the owner clan on the right, with a separate HUD for clan totals and a
 * countdown. Callers pass the challenge data to SetChallengeInfo, add players with
 * AddChallengerInfo and AddOwnerInfo, and then call Refresh, which clones a hidden button template
 * for each player and sums scores and attacks. Clicking a button opens the player dialog through
 * SelectPlayer and pans the map to that button. Update runs the pan animation and the countdown
 * each frame.
 */
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using UnityEngine.UI;
using UnityForms;

public class BaronNode_BattlefieldDlg_UGUI : Form_UGUI
{
	private const float ICON_WIDTH = 150f;
	private const float ICON_HEIGHT = 150f;
	private const float PAN_SECS = 0.5f;

	/// <summary>
	/// HUD controls come from m_goBattlefieldHUD, which is a separate object from Panel, so they
	/// are bound in SetBattlefieldHUD rather than in SetComponent.
	/// </summary>
	private Button m_btnBack;
	private Button m_btnInfo;
	private Button m_btnChat;
	private Button m_btnStats;

	private Text m_txtButtonBack;
	private Text m_txtButtonInfo;
	private Text m_txtButtonChat;
	private Text m_txtButtonStats;

	private GameObject m_goBattlefieldHUD;

	/// <summary>
	/// Hidden prototypes that CreatePlayerGameObject clones; a clone takes the template's parent.
	/// </summary>
	private GameObject m_goChallengerButtonTemplate;
	private GameObject m_goOwnerButtonTemplate;
	private GameObject m_goYouButtonTemplate;

	// Challenger clan:
	private Text m_lblChallenger;
	private Text m_txtChallengerClanName;
	private Text m_txtChallengerClanScore;
	private Text m_txtChallengerClanAttacks;
	private Button m_btnChallengerClanInfo;

	// Owner clan:
	private Text m_lblOwner;
	private Text m_txtOwnerClanName;
	private Text m_txtOwnerClanScore;
	private Text m_txtOwnerClanAttacks;
	private Button m_btnOwnerClanInfo;

	// Challenge End Time:
	private Text m_lblChallengeEndTime;
	private Text m_txtChallengeEndTime;

	private ScrollRect m_scrollRect;

	private RectTransform m_xformMap;

	/// <summary>
	/// Set by SetChallengeInfo; the stats request and the player dialog read the node ID, and
	/// SelectPlayer and the clan-info buttons read the clan IDs and names.
	/// </summary>
	private long m_nBaronNodeID = 0;
	private long m_challengerClanID = 0;
	private string m_challengerClanName = string.Empty;
	private long m_ownerClanID = 0;
	private string m_ownerClanName = string.Empty;

	/// <summary>
	/// The end timestamp drives the countdown; the start timestamp is only passed on to the player
	/// dialog.
	/// </summary>
	private long m_challengeEndsTimestamp = 0;
	private long m_challengeStartedTimestamp = 0;

	/// <summary>
	/// Filled in arrival order by AddChallengerInfo and AddOwnerInfo. That order sets each button's
	/// map position and the cycle order of SelectPrevious and SelectNext.
	/// </summary>
	private List<BARONNODE_BATTLEFIELD_PLAYER_INFO> m_challengers = new List<BARONNODE_BATTLEFIELD_PLAYER_INFO>();
	private List<BARONNODE_BATTLEFIELD_PLAYER_INFO> m_owners = new List<BARONNODE_BATTLEFIELD_PLAYER_INFO>();

	// Person id -> view
	private Dictionary<long, GameObject> m_playerGameObjectMap = new Dictionary<long, GameObject>();

	/// <summary>
	/// Layout cursors for CreatePlayerGameObject: the count is the number of buttons already placed
	/// on that side, and the pair count is the vertical row step. Refresh resets both to zero.
	/// </summary>
	private int m_challengerCount = 0;
	private int m_challengerPairCount = 0;

	private int m_ownerCount = 0;
	private int m_ownerPairCount = 0;

	/// <summary>
	/// Both are written only by SelectPlayer, so SelectPrevious and SelectNext cycle within the
	/// side of the last player chosen.
	/// </summary>
	private bool m_bIsChallengerSelected = false;
	private BARONNODE_BATTLEFIELD_PLAYER_INFO m_selectedPlayerInfo = null;

	/// <summary>
	/// Pan state read by UpdateCameraPan; it is set by FocusCameraOnCenter and FocusCameraOnPlayer.
	/// </summary>
	private bool m_isPanningCamera = false;
	private float m_panStartTime = 0f;
	private Vector3 m_panStartPoint = Vector3.zero;
	private Vector3 m_panEndPoint = Vector3.zero;

	public BaronNode_BattlefieldDlg_UGUI()
	{
	}

	/// <summary>
	/// The map panel and the HUD are two separate resources. The HUD is not part of Panel, so
	/// OnClose destroys it on its own.
	/// </summary>
	public override void InitializeComponent()
	{
		ShowSceneType = FormsManager.FORM_TYPE_MAIN;
		InstantiatePanel("Mobile/DLG_UGUI_NEW/Territory/Baron Battlefield Map", FormLayer_UGUI.MAIN);

		m_goBattlefieldHUD = NrTSingleton<FormsManager_UGUI>.Instance.CreateUIFromResource("Mobile/DLG_UGUI_NEW/Territory/Baron Battlefield", FormLayer_UGUI.MAIN);
	}

	public override void SetComponent()
	{
		// Finds the three button templates and the scroll area by object name, including inactive
		// children. If any of them is missing, the SetActive calls below throw.
		Transform[] componentsInChildren = Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform obj in componentsInChildren)
		{
			switch (obj.name)
			{
				case "Btn_Challenger":
					m_goChallengerButtonTemplate = obj.gameObject;
					break;
				case "Btn_Owners":
					m_goOwnerButtonTemplate = obj.gameObject;
					break;
				case "Btn_You":
					m_goYouButtonTemplate = obj.gameObject;
					break;
				case "Scrollbox":
					m_scrollRect = obj.GetComponent<ScrollRect>();
					m_xformMap = obj.FindChild("Map").GetComponent<RectTransform>();
					break;
			}
		}

		// Hides the templates so that only the clones made by Refresh are visible.
		m_goChallengerButtonTemplate.SetActive(false);
		m_goOwnerButtonTemplate.SetActive(false);
		m_goYouButtonTemplate.SetActive(false);

		// BattlefieldHUD prefab:

		SetBattlefieldHUD();
	}

	private void SetBattlefieldHUD()
	{
		// Binds the HUD controls by object name. Both clan groups use the same child paths,
		// including lbl_challenger, and differ only in which fields they fill.
		Transform[] componentsInChildren = m_goBattlefieldHUD.GetComponentsInChildren<Transform>(true);
		foreach (Transform obj in componentsInChildren)
		{
			switch (obj.name)
			{
				case "BTN_Back":
					m_btnBack = obj.GetComponent<Button>();
					m_txtButtonBack = obj.FindChild("txt").GetComponent<Text>();
					break;
				case "BTN_Info":
					m_btnInfo = obj.GetComponent<Button>();
					break;
				case "BTN_Chat":
					m_btnChat = obj.GetComponent<Button>();
					break;
				case "BTN_Stats":
					m_btnStats = obj.GetComponent<Button>();
					break;
				case "Left":
					m_txtButtonInfo = obj.FindChild("BTN_Info/txt").GetComponent<Text>();
					m_txtButtonChat = obj.FindChild("BTN_Chat/txt").GetComponent<Text>();
					m_txtButtonStats = obj.FindChild("BTN_Stats/txt").GetComponent<Text>();
					break;
				case "Timer":
					m_lblChallengeEndTime = obj.FindChild("lbl").GetComponent<Text>();
					m_txtChallengeEndTime = obj.FindChild("txt").GetComponent<Text>();
					break;
				case "Clan_Left":
					m_lblChallenger = obj.FindChild("lbl_challenger").GetComponent<Text>();
					m_txtChallengerClanName = obj.FindChild("txt_clanname").GetComponent<Text>();
					m_txtChallengerClanScore = obj.FindChild("Score/txt_score").GetComponent<Text>();
					m_txtChallengerClanAttacks = obj.FindChild("Attacks/txt_attacks").GetComponent<Text>();
					m_btnChallengerClanInfo = obj.FindChild("BTN_Info").GetComponent<Button>();
					break;
				case "Clan_Right":
					m_lblOwner = obj.FindChild("lbl_challenger").GetComponent<Text>();
					m_txtOwnerClanName = obj.FindChild("txt_clanname").GetComponent<Text>();
					m_txtOwnerClanScore = obj.FindChild("Score/txt_score").GetComponent<Text>();
					m_txtOwnerClanAttacks = obj.FindChild("Attacks/txt_attacks").GetComponent<Text>();
					m_btnOwnerClanInfo = obj.FindChild("BTN_Info").GetComponent<Button>();
					break;
			}
		}

		// Listeners are added once here. The texts are fixed interface strings looked up by ID.
		m_btnBack.onClick.AddListener(OnClickBack);
		m_btnInfo.onClick.AddListener(OnClickInfo);
		m_btnChat.onClick.AddListener(OnClickChat);
		m_btnStats.onClick.AddListener(OnClickStats);

		m_txtButtonBack.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1663"); // Back
		m_txtButtonInfo.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("2281"); // Info
		m_txtButtonChat.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1344"); // Chat
		m_txtButtonStats.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32046"); // Stats

		m_lblChallenger.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32198"); // Challenger
		m_lblOwner.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32199"); // Owner

		m_btnChallengerClanInfo.onClick.AddListener(OnClickChallengerClanInfo);
		m_btnOwnerClanInfo.onClick.AddListener(OnClickOwnerClanInfo);
	}

	public override void Update()
	{
		// The pan runs before the countdown. They share no state, so the order does not affect the
		// result.
		UpdateCameraPan();
		UpdateChallengeEndTime();
	}

	public override void OnClose()
	{
		// Destroys the HUD created in InitializeComponent, then closes the player dialog if it is
		// loaded, so that it does not outlive the map.
		UnityEngine.Object.Destroy(m_goBattlefieldHUD);

		// Also close the player dialog if it is showing:
		BaronNode_Battlefield_PlayerDlg_UGUI playerDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_PLAYER_DLG) as BaronNode_Battlefield_PlayerDlg_UGUI;
		if (playerDlg != null)
		{
			playerDlg.Close();
		}
	}

	/// <summary>
	/// Stores the challenge data. The end time is the creation timestamp plus two 600 offsets: a
	/// creation value of 1000 gives an end of 2200, in the same units as PublicMethod.GetCurTime.
	/// The countdown is refreshed at once so the HUD is correct before the next Update.
	/// </summary>
	public void SetChallengeInfo(long baronNodeID, long challengerClanID, string challengerClanName, long ownerClanID, string ownerClanName, long challengeCreatedTimestamp)
	{
		m_nBaronNodeID = baronNodeID;
		m_challengerClanID = challengerClanID;
		m_challengerClanName = challengerClanName;
		m_ownerClanID = ownerClanID;
		m_ownerClanName = ownerClanName;
		m_challengeEndsTimestamp = challengeCreatedTimestamp + 600L + 600L;
		m_challengeStartedTimestamp = challengeCreatedTimestamp;

		UpdateChallengeEndTime();
	}

	/// <summary>
	/// Only appends to the list. Nothing is shown until Refresh, and duplicates are not filtered.
	/// </summary>
	public void AddChallengerInfo(BARONNODE_BATTLEFIELD_PLAYER_INFO challengerInfo)
	{
		m_challengers.Add(challengerInfo);
	}

	public void AddOwnerInfo(BARONNODE_BATTLEFIELD_PLAYER_INFO ownerInfo)
	{
		m_owners.Add(ownerInfo);
	}

	public void Refresh()
	{
		// Resets the layout cursors so the first player on each side again lands at the middle
		// row.
		m_challengerCount = 0;
		m_challengerPairCount = 0;
		m_ownerCount = 0;
		m_ownerPairCount = 0;

		m_txtChallengerClanName.text = m_challengerClanName;
		m_txtOwnerClanName.text = m_ownerClanName;

		int totalChallengerScore = 0;
		int totalChallengerAttacks = 0;
		// Builds one button per player and sums i8Score and i8NumAttacksDone for each side's HUD
		// totals.
		for (int i = 0; i < m_challengers.Count; i++)
		{
			BARONNODE_BATTLEFIELD_PLAYER_INFO pkPlayerInfo = m_challengers[i];
			InstantiatePlayer(pkPlayerInfo, true);

			totalChallengerScore += pkPlayerInfo.i8Score;
			totalChallengerAttacks += pkPlayerInfo.i8NumAttacksDone;
		}

		int totalOwnerScore = 0;
		int totalOwnerAttacks = 0;
		for (int i = 0; i < m_owners.Count; i++)
		{
			BARONNODE_BATTLEFIELD_PLAYER_INFO pkPlayerInfo = m_owners[i];
			InstantiatePlayer(pkPlayerInfo, false);

			totalOwnerScore += pkPlayerInfo.i8Score;
			totalOwnerAttacks += pkPlayerInfo.i8NumAttacksDone;
		}

		// Scores are shown as two digits separated by spaces. A total of 7 shows as "0   7" and 42
		// shows as "4   2"; only the first two characters are used.
		string strScore = totalChallengerScore.ToString();
		if (totalChallengerScore < 10)
			m_txtChallengerClanScore.text = "0" + "   " + strScore;
		else
			m_txtChallengerClanScore.text = strScore[0].ToString() + "   " + strScore[1].ToString();

		strScore = totalOwnerScore.ToString();
		if (totalOwnerScore < 10)
			m_txtOwnerClanScore.text = "0" + "   " + strScore;
		else
			m_txtOwnerClanScore.text = strScore[0].ToString() + "   " + strScore[1].ToString();

		m_txtChallengerClanAttacks.text = totalChallengerAttacks.ToString();
		m_txtOwnerClanAttacks.text = totalOwnerAttacks.ToString();
	}

	public void SelectPrevious()
	{
		// Works on the side of the current selection. If the selected player is not found in that
		// list, nothing changes.
		List<BARONNODE_BATTLEFIELD_PLAYER_INFO> pkPlayerList = m_bIsChallengerSelected ? m_challengers : m_owners;

		if (pkPlayerList.Count == 0)
			return;

		for (int i = 0; i < pkPlayerList.Count; ++i)
		{
			BARONNODE_BATTLEFIELD_PLAYER_INFO pkPlayerInfo = pkPlayerList[i];

			if (pkPlayerInfo.i64PersonID == m_selectedPlayerInfo.i64PersonID)
			{
				// The current player is at the beginning of the list.
				if (i == 0)
				{
					SelectPlayer(pkPlayerList[pkPlayerList.Count - 1], m_bIsChallengerSelected);
				}
				// There is an existing player before the current player.
				else
				{
					SelectPlayer(pkPlayerList[i - 1], m_bIsChallengerSelected);
				}

				break;
			}
		}
	}

	public void SelectNext()
	{
		List<BARONNODE_BATTLEFIELD_PLAYER_INFO> pkPlayerList = m_bIsChallengerSelected ? m_challengers : m_owners;

		if (pkPlayerList.Count == 0)
			return;

		for (int i = 0; i < pkPlayerList.Count; ++i)
		{
			BARONNODE_BATTLEFIELD_PLAYER_INFO pkPlayerInfo = pkPlayerList[i];

			if (pkPlayerInfo.i64PersonID == m_selectedPlayerInfo.i64PersonID)
			{
				// The current player is at the end of the list.
				if (i == pkPlayerList.Count - 1)
				{
					SelectPlayer(pkPlayerList[0], m_bIsChallengerSelected);
				}
				// There is an existing player after the current player.
				else
				{
					SelectPlayer(pkPlayerList[i + 1], m_bIsChallengerSelected);
				}

				break;
			}
		}
	}

	/// <summary>
	/// Records the selection, then loads or reuses the player dialog. The dialog gets the chosen
	/// player, the clan context, and the info for the GetChar(1) character, which is null if that
	/// character is on neither side. Finally the map pans to the chosen button.
	/// </summary>
	private void SelectPlayer(BARONNODE_BATTLEFIELD_PLAYER_INFO playerInfo, bool bIsChallenger)
	{
		m_selectedPlayerInfo = playerInfo;
		m_bIsChallengerSelected = bIsChallenger;

		long playerClanID = bIsChallenger ? m_challengerClanID : m_ownerClanID;
		string playerClanName = bIsChallenger ? m_challengerClanName : m_ownerClanName;

		NrCharUser pkCharUser = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;
		NrPersonInfoBase pkPersonInfo = pkCharUser.GetPersonInfo();

		// Both lookups scan the challengers first and the owners second.
		bool bIsChallengerOrOwner = IsChallengerOrOwner(pkPersonInfo.GetPersonID());
		BARONNODE_BATTLEFIELD_PLAYER_INFO userPlayerInfo = FindPlayerInfoByPersonID(pkPersonInfo.GetPersonID());

		BaronNode_Battlefield_PlayerDlg_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_PLAYER_DLG) as BaronNode_Battlefield_PlayerDlg_UGUI;
		form.SetPlayerInfo(playerInfo, bIsChallenger, playerClanID, playerClanName, userPlayerInfo, bIsChallengerOrOwner, m_nBaronNodeID, m_challengeStartedTimestamp);

		FocusCameraOnPlayer(playerInfo.i64PersonID);
	}

	/// <summary>
	/// Chooses the template and places the new button. The GetChar(1) character's own entry always
	/// uses the "You" template, whichever side it is on.
	/// </summary>
	private GameObject CreatePlayerGameObject(bool bIsChallenger, NrCharUser pkChar, BARONNODE_BATTLEFIELD_PLAYER_INFO playerInfo)
	{
		GameObject newPlayerGameObject = null;

		GameObject templateObject = null;
		if (pkChar.GetPersonID() == playerInfo.i64PersonID)
		{
			templateObject = m_goYouButtonTemplate;
		}
		else if (bIsChallenger)
		{
			templateObject = m_goChallengerButtonTemplate;
		}
		else
		{
			templateObject = m_goOwnerButtonTemplate;
		}

		int leftOrRight = 0;
		float x = 0f;
		float y = 0f;
		if (bIsChallenger)
		{
			// Even counts go below and odd counts go above. Worked for challengers: count 0 gives
			// (-225, 0) and the pair count becomes 1; count 1 gives (-150, 150); count 2 gives
			// (-150, -150) and the pair count becomes 2; count 3 gives (-225, 300); count 4 gives
			// (-225, -300). Owners mirror this with positive x.
			leftOrRight = m_challengerCount % 2 == 0 ? -1 : +1;
			y = m_challengerPairCount * leftOrRight * ICON_WIDTH;
			x = m_challengerPairCount % 2 == 0 ? -(ICON_WIDTH * 1.5f) : -ICON_WIDTH;
			if (m_challengerCount % 2 == 0)
			{
				m_challengerPairCount++;
			}
		}
		else
		{
			leftOrRight = m_ownerCount % 2 == 0 ? -1 : +1;
			y = m_ownerPairCount * leftOrRight * ICON_WIDTH;
			x = m_ownerPairCount % 2 == 0 ? (ICON_WIDTH * 1.5f) : ICON_WIDTH;
			if (m_ownerCount % 2 == 0)
			{
				m_ownerPairCount++;
			}
		}

		// Places the clone under the template's parent and at a local position, so x and y are in
		// the map's coordinate space.
		newPlayerGameObject = UnityEngine.Object.Instantiate<GameObject>(templateObject);
		newPlayerGameObject.transform.parent = templateObject.transform.parent;
		newPlayerGameObject.transform.localPosition = new Vector3(x, y, 0f);
		newPlayerGameObject.SetActive(true);

		GameObject iconRight = null;
		GameObject iconCenter = null;
		GameObject iconLeft = null;

		// For owners, the left and right icons are swapped, so the icon fill order mirrors the
		// challengers' layout.
		if (bIsChallenger)
		{
			iconRight = newPlayerGameObject.transform.FindChild("icon_right").gameObject;
			iconCenter = newPlayerGameObject.transform.FindChild("icon_center").gameObject;
			iconLeft = newPlayerGameObject.transform.FindChild("icon_left").gameObject;
		}
		else
		{
			iconRight = newPlayerGameObject.transform.FindChild("icon_left").gameObject;
			iconCenter = newPlayerGameObject.transform.FindChild("icon_center").gameObject;
			iconLeft = newPlayerGameObject.transform.FindChild("icon_right").gameObject;
		}

		GameObject[] iconArray = new GameObject[] { iconRight, iconCenter, iconLeft };

		// Marks the first i8MaxPointsLost icons as broken, capped at three. For example, a value
		// of 2 breaks the challenger's right and center icons, or the owner's left and center
		// icons; 0 leaves all three whole.
		for (int i = 1; i <= 3; ++i)
		{
			GameObject icon = iconArray[i - 1];
			if (playerInfo.i8MaxPointsLost >= i)
			{
				icon.transform.FindChild("icon_whole").gameObject.SetActive(false);
				icon.transform.FindChild("icon_broken").gameObject.SetActive(true);
			}
		}

		// The count goes up only after placement, so the next call sees the next slot.
		if (bIsChallenger)
		{
			m_challengerCount++;
		}
		else
		{
			m_ownerCount++;
		}

		return newPlayerGameObject;
	}

	private void InstantiatePlayer(BARONNODE_BATTLEFIELD_PLAYER_INFO playerInfo, bool bIsChallenger)
	{
		// The character is needed so CreatePlayerGameObject can pick the "You" template for the
		// matching entry.
		NrCharUser pkChar = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;

		GameObject gameObject = CreatePlayerGameObject(bIsChallenger, pkChar, playerInfo);

		// Dictionary.Add throws when a person ID already has a button, so each person may appear
		// only once across both sides between map rebuilds.
		m_playerGameObjectMap.Add(playerInfo.i64PersonID, gameObject);

		// Set the name of the player.
		Text playerNameText = null;
		// Searches every descendant and keeps the last Text component named txt_name.
		Transform[] componentsInChildren = gameObject.GetComponentsInChildren<Transform>(true);
		foreach (Transform obj in componentsInChildren)
		{
			switch (obj.name)
			{
				case "txt_name":
					playerNameText = obj.GetComponent<Text>();
					break;
			}
		}

		if (playerNameText != null)
		{
			// szCharName is a character array and is turned into a string as is, with no trimming.
			playerNameText.text = new string(playerInfo.szCharName);
		}

		Button playerButton = gameObject.GetComponent<Button>();

		if (playerButton != null)
		{
			// The lambda captures this call's playerInfo and bIsChallenger, so each button selects
			// its own player.
			playerButton.onClick.AddListener(() =>
			{
				SelectPlayer(playerInfo, bIsChallenger);
			});
		}
	}

	/// <summary>
	/// Returns true if the person appears on either side; it matches the lists by person ID only.
	/// </summary>
	private bool IsChallengerOrOwner(long personID)
	{
		for (int i = 0; i < m_challengers.Count; ++i)
		{
			BARONNODE_BATTLEFIELD_PLAYER_INFO player = m_challengers[i];

			if (personID == player.i64PersonID)
			{
				return true;
			}
		}

		for (int i = 0; i < m_owners.Count; ++i)
		{
			BARONNODE_BATTLEFIELD_PLAYER_INFO player = m_owners[i];

			if (personID == player.i64PersonID)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the first matching entry, checking challengers before owners, or null if there is
	/// none.
	/// </summary>
	private BARONNODE_BATTLEFIELD_PLAYER_INFO FindPlayerInfoByPersonID(long personID)
	{
		for (int i = 0; i < m_challengers.Count; ++i)
		{
			BARONNODE_BATTLEFIELD_PLAYER_INFO player = m_challengers[i];

			if (personID == player.i64PersonID)
			{
				return player;
			}
		}

		for (int i = 0; i < m_owners.Count; ++i)
		{
			BARONNODE_BATTLEFIELD_PLAYER_INFO player = m_owners[i];

			if (personID == player.i64PersonID)
			{
				return player;
			}
		}

		return null;
	}

	/// <summary>
	/// Moves the map linearly over PAN_SECS. For example, 0.25 s into a pan the map is halfway.
	/// Once the time is past, it snaps to the end point and stops.
	/// </summary>
	private void UpdateCameraPan()
	{
		if (m_isPanningCamera)
		{
			float elapsedTime = Time.time - m_panStartTime;
			if (elapsedTime <= PAN_SECS)
			{
				Vector3 vLerpedPosition = Vector3.Lerp(m_panStartPoint, m_panEndPoint, elapsedTime / PAN_SECS);
				m_xformMap.localPosition = vLerpedPosition;
			}
			else
			{
				m_xformMap.localPosition = m_panEndPoint;
				m_isPanningCamera = false;
			}
		}
	}

	private void UpdateChallengeEndTime()
	{
		// The remaining time stays 0 once the end timestamp has passed, which shows the ended
		// label with empty time text.
		long serverTimestamp = PublicMethod.GetCurTime();

		long nTimeLeft = 0;
		if (m_challengeEndsTimestamp > serverTimestamp)
		{
			nTimeLeft = m_challengeEndsTimestamp - serverTimestamp;
		}

		string strTimeLeft = string.Empty;

		m_lblChallengeEndTime.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32087"); // Baron ended
		if (nTimeLeft > 0)
		{
			// The remaining time is cast to int before formatting.
			strTimeLeft = TextHelper.SecondsToTimeLeft((int)nTimeLeft, false);
			m_lblChallengeEndTime.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32086"); // Time left
		}
		m_txtChallengeEndTime.text = strTimeLeft;
	}

	/// <summary>
	/// Closing runs OnClose, which also removes the HUD and the player dialog.
	/// </summary>
	private void OnClickBack()
	{
		Close();
	}

	private void OnClickInfo()
	{
	}

	/// <summary>
	/// Opens the chat dialog with the clan tab active.
	/// </summary>
	private void OnClickChat()
	{
		ChatDlg_UGUI chatDlg = (ChatDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CHAT_DLG);
		chatDlg.SetTabClanActive();
	}

	/// <summary>
	/// Sends a full-stats request for the node stored by SetChallengeInfo. Nothing in this class
	/// handles a reply.
	/// </summary>
	private void OnClickStats()
	{
		GS_BARONNODE_BATTLEFIELD_FULL_STATS_REQ pktStatsReq = new GS_BARONNODE_BATTLEFIELD_FULL_STATS_REQ();
		pktStatsReq.i64BaronNodeID = m_nBaronNodeID;
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GU_BARONNODE_BATTLEFIELD_FULL_STATS_REQ, pktStatsReq);
	}

	private void OnClickChallengerClanInfo()
	{
		RequestClanInfo(m_challengerClanID);
	}

	private void OnClickOwnerClanInfo()
	{
		RequestClanInfo(m_ownerClanID);
	}

	/// <summary>
	/// Both clan-info buttons share this request; they differ only in the clan ID sent.
	/// </summary>
	private void RequestClanInfo(long nClanID)
	{
		GS_NEWGUILD_DETAILINFO_REQ pktInfoReq = new GS_NEWGUILD_DETAILINFO_REQ();
		pktInfoReq.i64GuildID = nClanID;
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GU_NEWGUILD_DETAILINFO_REQ, pktInfoReq);
	}

	/// <summary>
	/// Turns the scroll rect back on, which FocusCameraOnPlayer turned off, and pans the map back
	/// to its origin while keeping its z.
	/// </summary>
	public void FocusCameraOnCenter()
	{
		m_scrollRect.enabled = true;

		m_isPanningCamera = true;
		m_panStartTime = Time.time;
		m_panStartPoint = m_xformMap.localPosition;
		m_panEndPoint = new Vector3(0f, 0f, m_xformMap.localPosition.z);
	}

	/// <summary>
	/// Unknown person IDs are ignored. The target is the negated button position, which brings the
	/// button to the map parent's origin. For example, a button at (-150, 150) moves the map to
	/// (150, -150). Scrolling is disabled so dragging does not fight the pan.
	/// </summary>
	public void FocusCameraOnPlayer(long nPersonID)
	{
		if (m_playerGameObjectMap.ContainsKey(nPersonID))
		{
			GameObject focusedGameObject = m_playerGameObjectMap[nPersonID];

			m_scrollRect.enabled = false;

			m_isPanningCamera = true;
			m_panStartTime = Time.time;
			m_panStartPoint = m_xformMap.localPosition;
			m_panEndPoint = new Vector3(-focusedGameObject.transform.localPosition.x, -focusedGameObject.transform.localPosition.y, m_xformMap.localPosition.z);
		}
	}

	/// <summary>
	/// Checks challengers first, so a person on both lists gets the challenger clan name. Returns
	/// an empty string for someone not on the battlefield.
	/// </summary>
	public string GetClanNameByMemberPersonID(long personID)
	{
		for (int i = 0; i < m_challengers.Count; ++i)
		{
			BARONNODE_BATTLEFIELD_PLAYER_INFO player = m_challengers[i];

			if (personID == player.i64PersonID)
			{
				return m_challengerClanName;
			}
		}

		for (int i = 0; i < m_owners.Count; ++i)
		{
			BARONNODE_BATTLEFIELD_PLAYER_INFO player = m_owners[i];

			if (personID == player.i64PersonID)
			{
				return m_ownerClanName;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Returns the other side's clan name for the person: the owner name for a challenger and the
	/// challenger name for an owner. It returns an empty string when the person is on neither list.
	/// </summary>
	public string GetOpponentClanNameByPersonID(long personID)
	{
		for (int i = 0; i < m_challengers.Count; ++i)
		{
			BARONNODE_BATTLEFIELD_PLAYER_INFO player = m_challengers[i];

			if (personID == player.i64PersonID)
			{
				return m_ownerClanName;
			}
		}

		for (int i = 0; i < m_owners.Count; ++i)
		{
			BARONNODE_BATTLEFIELD_PLAYER_INFO player = m_owners[i];

			if (personID == player.i64PersonID)
			{
				return m_challengerClanName;
			}
		}

		return string.Empty;
	}
}
