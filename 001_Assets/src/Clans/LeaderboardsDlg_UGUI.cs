/*
 * Shows a leaderboard dialog with two independent tab choices: a filter (district, global, clan or
 * friends) and a board type (overall rating or base raids). Each change of either tab runs
 * TabSwitch, which relabels the columns and calls the Retrieve method for that combination; that
 * method sends a request packet unless its board is already shown. The public Set methods take the
 * returned rows and clone a row template once per entry into the content panel. Eight "is set"
 * flags record which board fills the panel, and every Set call clears all eight and raises its
 * own. A reward countdown, supplied by SetTimeLeft and ticked down in Update, is shown for the
 * base-raid boards. The dialog hides the main HUD while open and shows it again on close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using SBGameScene;

using PROTOCOL;
using PROTOCOL.BASE;
using PROTOCOL.GAME;

public class LeaderboardsDlg_UGUI : Form_UGUI
{
	#region CONSTANTS
	public enum eBOARD_FILTER_TOG
	{
		eDISTRICT,
		eGLOBAL,
		eCLAN,
		eFRIENDS
	}

	private enum eBOARD_TYPE_TOG
	{
		eOVERALL_RATING,
		eBASE_RAIDS,
	}

	#endregion

	/// <summary>
	/// Starts as eFRIENDS while m_eBoardFilter starts at eDISTRICT, so the first TabSwitch always
	/// sees a change and pushes a screen view. OnClose pops using this value, which by then is the
	/// last filter TabSwitch handled.
	/// </summary>
	private eBOARD_FILTER_TOG m_previousBoardFilter = eBOARD_FILTER_TOG.eFRIENDS;

	private LeaderboardsDlg_Controls m_controls;
	/// <summary>
	/// Keeps its default, the first enum member eDISTRICT, until a filter toggle is switched on, so
	/// the initial load in SetComponent shows the district board.
	/// </summary>
	private eBOARD_FILTER_TOG m_eBoardFilter;
	private eBOARD_TYPE_TOG m_eBoardType = eBOARD_TYPE_TOG.eBASE_RAIDS;

	/// <summary>
	/// Whole seconds left per leaderboard scope, stored by SetTimeLeft and reduced by one per
	/// elapsed second in Update, never below zero.
	/// </summary>
	int m_timeRemainingGlobal = 0;
	int m_timeRemainingDistrict = 0;
	int m_timeRemainingClan = 0;
	/// <summary>
	/// Accumulates Time.deltaTime between one-second ticks; the fraction above one second is
	/// carried over rather than discarded.
	/// </summary>
	private float m_secondTimer = 0;

	/// <summary>
	/// At most one of these eight flags is true after any Set call, and it names the board whose
	/// rows currently fill the content panel; Retrieve and Set both return early when their own
	/// flag is already true.
	/// </summary>
	private bool m_isPlayerOverallSet;
	private bool m_isPlayerBaseRaidsSet;

	private bool m_isFriendOverallSet;
	private bool m_isFriendBaseRaidsSet;

	private bool m_isDistrictOverallSet;
	private bool m_isDistrictBaseRaidsSet;

	private bool m_isClanOverallSet;
	private bool m_isClanBaseRaidsSet;

	private List<GameObject> m_playersOverallList;
	private List<GameObject> m_playersBaseRaidsList;

	private List<GameObject> m_friendOverallList;
	private List<GameObject> m_friendBaseRaidsList;

	private List<GameObject> m_districtOverallList;
	private List<GameObject> m_districtBaseRaidsList;

	private List<GameObject> m_clanOverallList;

	private List<GameObject> m_clanBaseRaidsList;

	public LeaderboardsDlg_UGUI()
	{
	}

	/// <summary>
	/// Must run before SetComponent, which uses m_controls for every listener and label. The player
	/// and clan row templates are hidden because they stay in the content panel and are only used
	/// as sources for Instantiate.
	/// </summary>
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Social/Leaderboard", FormLayer_UGUI.MAIN);

		m_controls = Panel.GetComponent<LeaderboardsDlg_Controls>();

		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;

		m_playersOverallList = new List<GameObject>();
		m_playersBaseRaidsList = new List<GameObject>();

		m_friendOverallList = new List<GameObject>();
		m_friendBaseRaidsList = new List<GameObject>();

		m_districtOverallList = new List<GameObject>();
		m_districtBaseRaidsList = new List<GameObject>();

		m_clanOverallList = new List<GameObject>();
		m_clanBaseRaidsList = new List<GameObject>();

		m_controls.m_goPlayer.gameObject.SetActive(false);
		m_controls.m_goClan.gameObject.SetActive(false);

	}

	/// <summary>
	/// Wires the toggles and buttons, fills the static labels, loads the first board, requests the
	/// reward countdown and hides the HUD.
	/// </summary>
	public override void SetComponent()
	{
		m_controls.m_btnClose.onClick.AddListener(() => { Close(); });

		m_controls.m_txtDialogHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32008"); // TEXT: GUILD LEADERBOARD
		m_controls.m_txtToggleDistrict.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202034"); //TEXT:  District
		m_controls.m_txtToggleGlobal.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32401"); // TEXT: Global
		m_controls.m_txtToggleClan.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32402"); // TEXT: Clan
		m_controls.m_txtToggleFriends.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32007"); // TEXT: Friends
		m_controls.m_txtColumnHeadRank.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32047"); // TEXT: Rank
		m_controls.m_txtColumnHeadPlayer.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32101"); // TEXT: Player
		m_controls.m_txtColumnHeadScore.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202035"); // TEXT: Base Raids
		m_controls.m_txtNoneLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("2017"); // TEXT: NONE
		m_controls.m_txtTgTypeHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202037"); // Rules
		m_controls.m_txtTgTypeBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202038"); // List the amount of base raids.
		m_controls.m_txtRewardButton.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202040");
		m_controls.m_txtRewardResetLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202041");
		m_controls.m_txtRewardSeasonLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202042");
		
		// A toggle group fires onValueChanged with false for the toggle being switched off and
		// true for the one switched on; acting only on true keeps each switch to a single
		// TabSwitch call.
		m_controls.m_tglDistrict.onValueChanged.AddListener((bool pValue) =>
		{
			if(pValue)
				SetFilterTab(eBOARD_FILTER_TOG.eDISTRICT);
		});

		m_controls.m_tglGlobal.onValueChanged.AddListener((bool pValue) =>
		{
			if (pValue)
				SetFilterTab(eBOARD_FILTER_TOG.eGLOBAL);
		});

		m_controls.m_tglClan.onValueChanged.AddListener((bool pValue) =>
		{
			if (pValue)
				SetFilterTab(eBOARD_FILTER_TOG.eCLAN);
		});

		m_controls.m_tglFriends.onValueChanged.AddListener((bool pValue) =>
		{
			if (pValue)
				SetFilterTab(eBOARD_FILTER_TOG.eFRIENDS);
		});

		m_controls.m_tglRaid.onValueChanged.AddListener((bool pValue) =>
		{
			if (pValue)
				SetTypeTab(eBOARD_TYPE_TOG.eBASE_RAIDS);
		});

		m_controls.m_tglOvr.onValueChanged.AddListener((bool pValue) =>
		{
			if (pValue)
				SetTypeTab(eBOARD_TYPE_TOG.eOVERALL_RATING);
		});

		m_controls.m_goOptButton.GetComponent<Button>().onClick.AddListener(() => { OnClickRewards(); });

		// With m_eBoardFilter still at its default this loads the district base-raid board before
		// the player touches any tab.
		SetTypeTab(eBOARD_TYPE_TOG.eBASE_RAIDS);

		// request time left
		GS_LEADERBOARD_TIME_LEFT_REQ req = new GS_LEADERBOARD_TIME_LEFT_REQ();
		// The countdown fields stay at zero, shown as such by UpdateTimer, until SetTimeLeft
		// stores the values.
		SendPacket.GetInstance().SendObject((ushort)PROTOCOL_GAME.CG_LEADERBOARD_TIME_LEFT_REQ, req);

		// Hide the Main HUD Dialog
		Main_HUD_Dlg_UGUI main_HUD_Dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
		if (null != main_HUD_Dlg)
		{
			main_HUD_Dlg.Hide();
		}
	}

	/// <summary>
	/// Pops the screen view pushed by TabSwitch for the current filter, then restores the HUD that
	/// SetComponent hid.
	/// </summary>
	public override void OnClose()
	{
		base.OnClose();

		NrTSingleton<StateTracker>.Instance.PopScreenView(eScreenViewType.eScreenViewType_LEADERBOARDS, m_previousBoardFilter.ToString());

		// Show the Main HUD Dialog
		Main_HUD_Dlg_UGUI main_HUD_Dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
		if (null != main_HUD_Dlg)
		{
			main_HUD_Dlg.Show();
			main_HUD_Dlg.ReturnFromDlg();
		}
	}

	/// <summary>
	/// Removes at most one second per frame. Example: a 2.5 s frame leaves m_secondTimer at 1.5
	/// after the subtraction, so the next frame removes another second; a frame total of exactly
	/// 1.0 does not tick because the test is strict.
	/// </summary>
	public override void Update()
	{
		m_secondTimer += Time.deltaTime;
		if (m_secondTimer > 1.0f)
		{
			m_secondTimer -= 1.0f;
			m_timeRemainingGlobal--;
			m_timeRemainingGlobal = Mathf.Max(0, m_timeRemainingGlobal);
			m_timeRemainingDistrict--;
			m_timeRemainingDistrict = Mathf.Max(0, m_timeRemainingDistrict);
			m_timeRemainingClan--;
			m_timeRemainingClan = Mathf.Max(0, m_timeRemainingClan);
			UpdateTimer();
		}
	}

	/// <summary>
	/// Both setters store one half of the selection and rerun TabSwitch, which always reads both
	/// halves together.
	/// </summary>
	private void SetFilterTab(eBOARD_FILTER_TOG eValue)
	{
		m_eBoardFilter = eValue;
		TabSwitch();
	}

	private void SetTypeTab(eBOARD_TYPE_TOG eValue)
	{
		m_eBoardType = eValue;
		TabSwitch();
	}

	/// <summary>
	/// Every filter branch sets the name column header, then chooses the score header and rules
	/// text by board type and calls the matching Retrieve; the global filter maps to the player
	/// boards and only the clan filter uses the clan-name header.
	/// </summary>
	private void TabSwitch()
	{
		switch (m_eBoardFilter)
		{
			case eBOARD_FILTER_TOG.eCLAN:

				m_controls.m_txtColumnHeadPlayer.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32102"); // TEXT: Clan

				switch (m_eBoardType)
				{
					case eBOARD_TYPE_TOG.eOVERALL_RATING:
						m_controls.m_txtColumnHeadScore.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202036");
						m_controls.m_txtTgTypeBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202039");
						RetrieveClanOverall();
						break;
					case eBOARD_TYPE_TOG.eBASE_RAIDS:
						m_controls.m_txtColumnHeadScore.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202035");
						m_controls.m_txtTgTypeBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202038");
						RetrieveClanBaseRaids();
						break;
				}

				break;

			case eBOARD_FILTER_TOG.eDISTRICT:

				m_controls.m_txtColumnHeadPlayer.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32101"); // TEXT: Player

				switch (m_eBoardType)
				{
					case eBOARD_TYPE_TOG.eOVERALL_RATING:
						m_controls.m_txtColumnHeadScore.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202036");
						m_controls.m_txtTgTypeBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202039");
						RetrieveDistrictOverall();
						break;
					case eBOARD_TYPE_TOG.eBASE_RAIDS:
						m_controls.m_txtColumnHeadScore.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202035");
						m_controls.m_txtTgTypeBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202038");
						RetrieveDistrictBaseRaids();
						break;
				}

				break;

			case eBOARD_FILTER_TOG.eFRIENDS:

				m_controls.m_txtColumnHeadPlayer.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32101"); // TEXT: Player


				switch (m_eBoardType)
				{
					case eBOARD_TYPE_TOG.eOVERALL_RATING:
						m_controls.m_txtColumnHeadScore.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202036");
						m_controls.m_txtTgTypeBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202039");
						RetrieveFriendOverall();
						break;
					case eBOARD_TYPE_TOG.eBASE_RAIDS:
						m_controls.m_txtColumnHeadScore.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202035");
						m_controls.m_txtTgTypeBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202038");
						RetrieveFriendBaseRaids();
						break;
				}

				break;


			case eBOARD_FILTER_TOG.eGLOBAL:

				m_controls.m_txtColumnHeadPlayer.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32101"); // TEXT: Player

				switch (m_eBoardType)
				{
					case eBOARD_TYPE_TOG.eOVERALL_RATING:
						m_controls.m_txtColumnHeadScore.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202036");
						m_controls.m_txtTgTypeBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202039");
						RetrievePlayerOverall();
						break;
					case eBOARD_TYPE_TOG.eBASE_RAIDS:
						m_controls.m_txtColumnHeadScore.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202035");
						m_controls.m_txtTgTypeBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202038");
						RetrievePlayerBaseRaids();
						break;
				}

				break;
		}

		// Only filter changes push a screen view; switching between overall and base raids under
		// the same filter pushes nothing.
		if (m_previousBoardFilter != m_eBoardFilter)
			NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_LEADERBOARDS, m_eBoardFilter.ToString());

		m_previousBoardFilter = m_eBoardFilter;
	}

	/// <summary>
	/// If this board's flag is true its rows are already on screen and no request is sent.
	/// Otherwise the old rows are removed and the empty label is shown until SetPlayerOverall hides
	/// it.
	/// </summary>
	private void RetrievePlayerOverall()
	{
		if (m_isPlayerOverallSet == true)
		{
			return;
		}

		DeleteClones();

		m_controls.m_txtNoneLabel.gameObject.SetActive(true);

		GS_LEADERBOARD_PLAYER_OVERALL_REQ req = new GS_LEADERBOARD_PLAYER_OVERALL_REQ();
		SendPacket.GetInstance().SendObject((ushort)PROTOCOL_GAME.CG_LEADERBOARD_PLAYER_OVERALLREQ, req);
	}

	private void RetrievePlayerBattleDominance()
	{


	}

	/// <summary>
	/// Same request pattern as RetrievePlayerOverall, for the global base-raid board.
	/// </summary>
	private void RetrievePlayerBaseRaids()
	{
		if (m_isPlayerBaseRaidsSet == true)
		{
			return;
		}

		DeleteClones();

		m_controls.m_txtNoneLabel.gameObject.SetActive(true);

		GS_LEADERBOARD_PLAYER_BASE_RAIDS_REQ req = new GS_LEADERBOARD_PLAYER_BASE_RAIDS_REQ();
		SendPacket.GetInstance().SendObject((ushort)PROTOCOL_GAME.CG_LEADERBOARD_PLAYER_BASE_RAIDSREQ, req);
	}

	/// <summary>
	/// Same request pattern as RetrievePlayerOverall, for the friends overall board.
	/// </summary>
	private void RetrieveFriendOverall()
	{
		if (m_isFriendOverallSet == true)
		{
			return;
		}

		DeleteClones();

		m_controls.m_txtNoneLabel.gameObject.SetActive(true);

		GS_LEADERBOARD_FRIEND_OVERALL_REQ req = new GS_LEADERBOARD_FRIEND_OVERALL_REQ();
		SendPacket.GetInstance().SendObject((ushort)PROTOCOL_GAME.CG_LEADERBOARD_FRIEND_OVERALLREQ, req);
	}

	/// <summary>
	/// Same request pattern as RetrievePlayerOverall, for the friends base-raid board.
	/// </summary>
	private void RetrieveFriendBaseRaids()
	{
		if (m_isFriendBaseRaidsSet == true)
		{
			return;
		}

		DeleteClones();

		m_controls.m_txtNoneLabel.gameObject.SetActive(true);

		GS_LEADERBOARD_FRIEND_BASE_RAIDS_REQ req = new GS_LEADERBOARD_FRIEND_BASE_RAIDS_REQ();
		SendPacket.GetInstance().SendObject((ushort)PROTOCOL_GAME.CG_LEADERBOARD_FRIEND_BASE_RAIDSREQ, req);
	}

	/// <summary>
	/// Same request pattern as RetrievePlayerOverall, for the district overall board.
	/// </summary>
	private void RetrieveDistrictOverall()
	{
		if (m_isDistrictOverallSet == true)
		{
			return;
		}

		DeleteClones();

		m_controls.m_txtNoneLabel.gameObject.SetActive(true);

		GS_LEADERBOARD_DISTRICT_OVERALL_REQ req = new GS_LEADERBOARD_DISTRICT_OVERALL_REQ();
		SendPacket.GetInstance().SendObject((ushort)PROTOCOL_GAME.CG_LEADERBOARD_DISTRICT_OVERALLREQ, req);
	}

	/// <summary>
	/// Same request pattern as RetrievePlayerOverall, for the district base-raid board.
	/// </summary>
	private void RetrieveDistrictBaseRaids()
	{
		if (m_isDistrictBaseRaidsSet == true)
		{
			return;
		}

		DeleteClones();

		m_controls.m_txtNoneLabel.gameObject.SetActive(true);

		GS_LEADERBOARD_DISTRICT_BASE_RAIDS_REQ req = new GS_LEADERBOARD_DISTRICT_BASE_RAIDS_REQ();
		SendPacket.GetInstance().SendObject((ushort)PROTOCOL_GAME.CG_LEADERBOARD_DISTRICT_BASE_RAIDSREQ, req);
	}

	/// <summary>
	/// Same request pattern as RetrievePlayerOverall, for the clan overall board.
	/// </summary>
	private void RetrieveClanOverall()
	{
		if (m_isClanOverallSet == true)
		{
			return;
		}

		DeleteClones();

		m_controls.m_txtNoneLabel.gameObject.SetActive(true);

		GS_LEADERBOARD_CLAN_OVERALL_REQ req = new GS_LEADERBOARD_CLAN_OVERALL_REQ();
		SendPacket.GetInstance().SendObject((ushort)PROTOCOL_GAME.CG_LEADERBOARD_CLAN_OVERALLREQ, req);
	}

	private void RetrieveClanBattleDominance()
	{


	}

	/// <summary>
	/// Same request pattern as RetrievePlayerOverall, for the clan base-raid board.
	/// </summary>
	private void RetrieveClanBaseRaids()
	{
		if (m_isClanBaseRaidsSet == true)
		{
			return;
		}

		DeleteClones();

		m_controls.m_txtNoneLabel.gameObject.SetActive(true);

		GS_LEADERBOARD_CLAN_BASE_RAIDS_REQ req = new GS_LEADERBOARD_CLAN_BASE_RAIDS_REQ();
		SendPacket.GetInstance().SendObject((ushort)PROTOCOL_GAME.CG_LEADERBOARD_CLAN_BASE_RAIDSREQ, req);
	}


	private void RetrieveClanRecord()
	{


	}

	/// <summary>
	/// Called by every Set method just before it raises its own flag, which is what keeps the
	/// one-flag-at-a-time rule and lets UpdateTimer pick a countdown from the flags alone.
	/// </summary>
	private void ResetAllFlags()
	{
		m_isPlayerOverallSet = false;
		m_isPlayerBaseRaidsSet = false;

		m_isFriendOverallSet = false;
		m_isFriendBaseRaidsSet = false;

		m_isDistrictOverallSet = false;
		m_isDistrictBaseRaidsSet = false;

		m_isClanOverallSet = false;
		m_isClanBaseRaidsSet = false;
	}

	/// <summary>
	/// Hides the empty label even when iCount is zero, leaving the panel blank. The flags are reset
	/// only after the rows are built, so the early return above tests the state from before this
	/// call. All reward options are hidden for this board.
	/// </summary>
	public void SetPlayerOverall(int iCount, ref GAME.LEADERBOARD_PLAYER_DATA[] playerArray)
	{
		if (m_isPlayerOverallSet == true)
		{
			return;
		}

		m_controls.m_txtNoneLabel.gameObject.SetActive(false);

		DisplayPlayers(iCount, ref playerArray, m_playersOverallList);

		ResetAllFlags();

		m_isPlayerOverallSet = true;

		m_controls.m_goOptButton.SetActive(false);
		m_controls.m_goOptReward.SetActive(false);
		m_controls.m_goOptSeason.SetActive(false);
	}

	/// <summary>
	/// Shows the rewards button and season row but not the reset row. UpdateTimer runs after the
	/// flag is raised so it selects the global countdown.
	/// </summary>
	public void SetPlayerBaseRaids(int iCount, ref GAME.LEADERBOARD_PLAYER_DATA[] playerArray)
	{
		if (m_isPlayerBaseRaidsSet == true)
		{
			return;
		}

		m_controls.m_txtNoneLabel.gameObject.SetActive(false);

		DisplayPlayers(iCount, ref playerArray, m_playersBaseRaidsList);

		ResetAllFlags();

		m_isPlayerBaseRaidsSet = true;
		
		m_controls.m_goOptButton.SetActive(true);
		m_controls.m_goOptReward.SetActive(false);
		m_controls.m_goOptSeason.SetActive(true);
		UpdateTimer();
	}

	/// <summary>
	/// Same flow as SetPlayerOverall for the friends overall board, with all reward options hidden.
	/// </summary>
	public void SetFriendOverall(int iCount, ref GAME.LEADERBOARD_PLAYER_DATA[] playerArray)
	{
		if (m_isFriendOverallSet == true)
		{
			return;
		}

		m_controls.m_txtNoneLabel.gameObject.SetActive(false);

		DisplayPlayers(iCount, ref playerArray, m_friendOverallList);

		ResetAllFlags();

		m_isFriendOverallSet = true;
		m_controls.m_goOptButton.SetActive(false);
		m_controls.m_goOptReward.SetActive(false);
		m_controls.m_goOptSeason.SetActive(false);
	}

	/// <summary>
	/// Same flow as SetPlayerOverall for the friends base-raid board; unlike the other base-raid
	/// boards it hides every reward option and starts no timer update.
	/// </summary>
	public void SetFriendBaseRaids(int iCount, ref GAME.LEADERBOARD_PLAYER_DATA[] playerArray)
	{
		if (m_isFriendBaseRaidsSet == true)
		{
			return;
		}

		m_controls.m_txtNoneLabel.gameObject.SetActive(false);

		DisplayPlayers(iCount, ref playerArray, m_friendBaseRaidsList);

		ResetAllFlags();

		m_isFriendBaseRaidsSet = true;
		m_controls.m_goOptButton.SetActive(false);
		m_controls.m_goOptReward.SetActive(false);
		m_controls.m_goOptSeason.SetActive(false);
	}

	/// <summary>
	/// Same flow as SetPlayerOverall for the district overall board, with all reward options
	/// hidden.
	/// </summary>
	public void SetDistrictOverall(int iCount, ref GAME.LEADERBOARD_PLAYER_DATA[] playerArray)
	{
		if (m_isDistrictOverallSet == true)
		{
			return;
		}

		m_controls.m_txtNoneLabel.gameObject.SetActive(false);

		DisplayPlayers(iCount, ref playerArray, m_districtOverallList);

		ResetAllFlags();

		m_isDistrictOverallSet = true;

		m_controls.m_goOptButton.SetActive(false);
		m_controls.m_goOptReward.SetActive(false);
		m_controls.m_goOptSeason.SetActive(false);
	}

	/// <summary>
	/// Shows the rewards button and reset row but not the season row; UpdateTimer then selects the
	/// district countdown from the freshly raised flag.
	/// </summary>
	public void SetDistrictBaseRaids(int iCount, ref GAME.LEADERBOARD_PLAYER_DATA[] playerArray)
	{
		if (m_isDistrictBaseRaidsSet == true)
		{
			return;
		}

		m_controls.m_txtNoneLabel.gameObject.SetActive(false);

		DisplayPlayers(iCount, ref playerArray, m_districtBaseRaidsList);

		ResetAllFlags();

		m_isDistrictBaseRaidsSet = true;

		m_controls.m_goOptButton.SetActive(true);
		m_controls.m_goOptReward.SetActive(true);
		m_controls.m_goOptSeason.SetActive(false);
		UpdateTimer();
	}

	/// <summary>
	/// Same flow as SetPlayerOverall, but rows come from DisplayClans and all reward options are
	/// hidden.
	/// </summary>
	public void SetClanOverall(int iCount, ref GAME.LEADERBOARD_CLAN_DATA[] clanArray)
	{
		if (m_isClanOverallSet == true)
		{
			return;
		}

		m_controls.m_txtNoneLabel.gameObject.SetActive(false);

		DisplayClans(iCount, ref clanArray, m_clanOverallList);

		ResetAllFlags();

		m_isClanOverallSet = true;
		m_controls.m_goOptButton.SetActive(false);
		m_controls.m_goOptReward.SetActive(false);
		m_controls.m_goOptSeason.SetActive(false);
	}

	public void SetClanBattleDominance(int iCount, ref GAME.LEADERBOARD_CLAN_DATA[] clanArray)
	{

	}

	/// <summary>
	/// After ResetAllFlags neither player nor district base-raid flag is true, so UpdateTimer falls
	/// through to the clan countdown.
	/// </summary>
	public void SetClanBaseRaids(int iCount, ref GAME.LEADERBOARD_CLAN_DATA[] clanArray)
	{
		if (m_isClanBaseRaidsSet == true)
		{
			return;
		}

		m_controls.m_txtNoneLabel.gameObject.SetActive(false);

		DisplayClans(iCount, ref clanArray, m_clanBaseRaidsList);

		ResetAllFlags();

		m_isClanBaseRaidsSet = true;
		m_controls.m_goOptButton.SetActive(true);
		m_controls.m_goOptReward.SetActive(true);
		m_controls.m_goOptSeason.SetActive(false);

		UpdateTimer();
	}
	public void SetClanExperience(int iCount, ref GAME.LEADERBOARD_CLAN_DATA[] clanArray)
	{

	}

	/// <summary>
	/// Removes every child of the content panel except the empty label and the two row templates.
	/// Object.Destroy takes effect at the end of the frame, so destroying children inside this
	/// foreach does not disturb the iteration, and the old rows still exist until then.
	/// </summary>
	private void DeleteClones()
	{
		foreach (Transform child in m_controls.m_goContentPanel.transform)
		{
			// Keep the empty label and the row templates
			if( ( child.gameObject != m_controls.m_txtNoneLabel.gameObject ) &&
				( child.gameObject != m_controls.m_goPlayer ) && 
				( child.gameObject != m_controls.m_goClan ) )
			{
				Destroy(child.gameObject);
			}
		}
	}

	/// <summary>
	/// Clones the player template iCount times in array order, so the shown rank is the array index
	/// plus one and iCount must not exceed the array length. The list parameter is not read or
	/// filled here.
	/// </summary>
	private void DisplayPlayers(
		int iCount
		, ref GAME.LEADERBOARD_PLAYER_DATA[] playerArray
		, List<GameObject> leaderboardList)
	{
		DeleteClones();

		for (int i = 0; i < iCount; ++i)
		{
			// A fresh local per iteration, so each toggle listener below captures its own row's
			// person ID rather than the last one.
			GAME.LEADERBOARD_PLAYER_DATA playerData = playerArray[i];

			GameObject goInstance = GameObject.Instantiate(m_controls.m_goPlayer);

			goInstance.transform.SetParent(m_controls.m_goContentPanel.transform, false);
			goInstance.SetActive(true);

			// rank
			goInstance.transform.Find("rank_txt").GetComponent<Text>().text = (i + 1).ToString();

			// level
			goInstance.transform.Find("exp/lvl").GetComponent<Text>().text = TextHelper.Display(playerData.nCharLevel);

			// player name
			goInstance.transform.Find("player/content/player_txt").GetComponent<Text>().text = new string(playerData.szCharName);

			// clan name
			goInstance.transform.Find("player/content/clan_txt").GetComponent<Text>().text = new string(playerData.szGuildName);

			// score
			goInstance.transform.Find("raid/txt").GetComponent<Text>().text = playerData.nScore.ToString();

			Toggle toggle = goInstance.GetComponent<Toggle>();
			if(null != toggle)
			{
				// The listener ignores the bool, so it calls OnPlayerSelected on any change of the
				// toggle, on as well as off.
				toggle.onValueChanged.AddListener((bool selected) =>
				{
					OnPlayerSelected(playerData.nCharPersonID);
				});
			}
		}
	}

	/// <summary>
	/// Opens the own-profile dialog when the ID matches the local character, otherwise the enemy
	/// profile dialog, which receives the ID cast to int; the own-profile dialog gets no setup call
	/// here.
	/// </summary>
	public void OnPlayerSelected(long personID)
	{
		if (personID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
		{
			ProfileYoursDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PROFILE_YOURS_DLG) as ProfileYoursDlg_UGUI;
		}
		else
		{
			ProfileEnemyDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PROFILE_ENEMY_DLG) as ProfileEnemyDlg_UGUI;
			if (null != dlg)
			{
				dlg.Setup((int)personID, ProfileEnemyDlg_UGUI.PlayerDlgEntryPoint.UI);
			}
		}
	}

	/// <summary>
	/// Same clone-per-entry layout as DisplayPlayers using the clan template, with rank, name,
	/// score and an emblem built from three byte indices.
	/// </summary>
	private void DisplayClans(
		int iCount
		, ref GAME.LEADERBOARD_CLAN_DATA[] clanArray
		, List<GameObject> leaderboardList)
	{
		DeleteClones();

		for (int i = 0; i < iCount; ++i)
		{
			GameObject goInstance = GameObject.Instantiate(m_controls.m_goClan);

			goInstance.transform.SetParent(m_controls.m_goContentPanel.transform, false);
			goInstance.SetActive(true);

			// Copied to a loop local so each row's listener captures its own guild ID.
			long GuildID = clanArray[i].nGuildID;

			Toggle toggle = goInstance.GetComponent<Toggle>();
			if (null != toggle)
			{
				toggle.onValueChanged.AddListener((bool selected) =>
				{
					OnClanSelected(GuildID);
				});
			}

			// rank
			goInstance.transform.Find("rank_txt").GetComponent<Text>().text = (i + 1).ToString();

			// clan name
			goInstance.transform.Find("clan_txt").GetComponent<Text>().text = new string(clanArray[i].szGuildName);

			// score
			goInstance.transform.Find("raid/txt").GetComponent<Text>().text = clanArray[i].nScore.ToString();

			// Clan Emblem
			byte nBackgroundId = clanArray[i].ui8GuildBackgroundPrimaryColorID;
			byte nMarkColorId = clanArray[i].ui8GuildDecalColorID;
			byte nMarkId = clanArray[i].ui8GuildDecalID;

			// Palette indices are bounds-checked against the color tables; an index out of range
			// leaves the clone with the template's color.
			if (nBackgroundId < GAME.CommonDefine.GUI_COLOR_CLAN_BACKGROUND.Length)
			{
				goInstance.transform.Find("clan_img").GetComponent<Image>().color = GAME.CommonDefine.GUI_COLOR_CLAN_BACKGROUND[nBackgroundId];
			}

			// Only decal IDs 1 to 10 select a sprite, e.g. 3 gives "SoC_clanicon_3"; any other ID
			// keeps the template's sprite.
			if (1 <= nMarkId && nMarkId <= 10)
			{
				string spriteName = string.Format("SoC_clanicon_{0}", nMarkId.ToString());
				goInstance.transform.Find("clan_img/sigil_img").GetComponent<Image>().sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(spriteName, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_Art_2048);
			}
			if (nMarkColorId < GAME.CommonDefine.GUI_COLOR_CLAN_SIGIL.Length)
			{
				goInstance.transform.Find("clan_img/sigil_img").GetComponent<Image>().color = GAME.CommonDefine.GUI_COLOR_CLAN_SIGIL[nMarkColorId];
			}
		}
	}

	/// <summary>
	/// Only sends the clan detail request; nothing is opened from here.
	/// </summary>
	public void OnClanSelected(long nclanID)
	{
		GS_NEWGUILD_DETAILINFO_REQ kPacket = new GS_NEWGUILD_DETAILINFO_REQ();
		kPacket.i64GuildID = nclanID;
		SendPacket.GetInstance().SendObject((ushort)PROTOCOL_GAME.CG_NEWGUILD_DETAILINFO_REQ, kPacket);
	}

	/// <summary>
	/// Finds the first row whose strToFind child text equals strMyName (culture-sensitive
	/// string.Compare), then derives a vertical scroll position for it; the x value is computed but
	/// only y is applied.
	/// </summary>
	private void CalcNormalizedPosition(ScrollRect scrollView, string strMyName, string strToFind, List<GameObject> goList)
	{
		int i = 0;
		for (i = 0; i < goList.Count; i++)
		{
			string temp = goList[i].transform.Find(strToFind).GetComponent<Text>().text;
			if (string.Compare(strMyName, temp) == 0)
			{
				break;
			}
		}

		// Half the scroll rect size, used as the effective viewport in every ratio below.
		Vector2 viewportSize = scrollView.GetComponent<RectTransform>().rect.size * 0.5f;
		RectTransform content = scrollView.content;
		Vector2 contentSize = content.rect.size;
		RectTransform itemToFocus = goList[i].GetComponent<RectTransform>();
		Vector3 localItemPosition = content.InverseTransformPoint(itemToFocus.position);
		localItemPosition += new Vector3(itemToFocus.rect.size.x, itemToFocus.rect.size.y, 0) * 0.25f;
		// Example: content height 1000, scroll rect height 400 (half 200), item at local y -400
		// with height 100: y becomes -375, the ratio is -375 / -(1000 - 200) = 0.46875, giving 1 -
		// 0.46875 = 0.53125.
		Vector2 calculatedNormalizedPos = new Vector2(Mathf.Clamp01(localItemPosition.x / (contentSize.x - viewportSize.x)),
			1 - Mathf.Clamp01(localItemPosition.y / -(contentSize.y - viewportSize.y)));
		Vector2 normalizedIncrement = new Vector2(viewportSize.x / contentSize.x, viewportSize.y / contentSize.y);

		// account for the last of the lists
		calculatedNormalizedPos.y += calculatedNormalizedPos.y * normalizedIncrement.y;

		scrollView.verticalNormalizedPosition = Mathf.Clamp01(calculatedNormalizedPos.y);
	}

	/// <summary>
	/// In ScrollRect a vertical normalized position of 1 is the top of the content.
	/// </summary>
	private void RefreshScrollView(ScrollRect scrollView)
	{
		scrollView.verticalNormalizedPosition = 1.0f;
	}

	public void OnTerritorySearch()
	{
	}

	private void SearchForTerritory(System.Object obj)
	{
	}

	private void FilterByMyTerritory()
	{
	}

	public void FilterByTerritory(long TerritoryID, string TerritoryName)
	{
	}

	private void FilterByFriends()
	{
	}

	private void RemoveAllFilters()
	{
	}

	/// <summary>
	/// Builds and returns a new empty list on each call.
	/// </summary>
	private List<GameObject> GetLeaderboardList()
	{
		List<GameObject> retList = new List<GameObject>();
		return retList;

	}

	/// <summary>
	/// Searches the whole hierarchy under root, root itself and inactive objects included, and
	/// returns the first exact name match in GetComponentsInChildren order, or null.
	/// </summary>
	GameObject FindChild(Transform root, string childName)
	{
		Transform[] ts = root.GetComponentsInChildren<Transform>(true);

		foreach (Transform t in ts)
		{
			if (t.name.Equals(childName))
			{
				return t.gameObject;
			}
		}

		return null;
	}

	private void OnUpdateFilterLeft()
	{


	}

	private void OnUpdateFilterRight()
	{

	}

	private void SetTerritoryText(string strTerritoryName)
	{


	}

	/// <summary>
	/// i is a zero-based rank: 0, 1 and 2 get the third, second and first star sprites with the
	/// wreath shown; any later rank gets the first star sprite with the wreath hidden. Nothing
	/// changes if either argument is null.
	/// </summary>
	private void SetRankIcon(Image imgRank, GameObject goWreath, int i)
	{
		if (imgRank != null && goWreath != null)
		{
			switch (i)
			{
				case 0:
					imgRank.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("GZ_friendstar_3", SpriteSheetManager.SourceFile.GZ_Texture01_2048_mobile);
					goWreath.SetActive(true);
					break;
				case 1:
					imgRank.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("GZ_friendstar_2", SpriteSheetManager.SourceFile.GZ_Texture01_2048_mobile);
					goWreath.SetActive(true);
					break;
				case 2:
					imgRank.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("GZ_friendstar_1", SpriteSheetManager.SourceFile.GZ_Texture01_2048_mobile);
					goWreath.SetActive(true);
					break;
				default:
					imgRank.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("GZ_friendstar_1", SpriteSheetManager.SourceFile.GZ_Texture01_2048_mobile);
					goWreath.SetActive(false);
					break;
			}
		}
	}

	/// <summary>
	/// The long second counts are cast to int. Zeroing the accumulator makes the next decrement
	/// come a full second after the new values arrive.
	/// </summary>
	public void SetTimeLeft(long i64GlobalSeconds, long i64DistrictSeconds, long i64ClanSeconds)
	{
		m_timeRemainingGlobal = (int)i64GlobalSeconds;
		m_timeRemainingDistrict = (int)i64DistrictSeconds;
		m_timeRemainingClan = (int)i64ClanSeconds;

		m_secondTimer = 0;

		UpdateTimer();
	}

	/// <summary>
	/// Chooses the countdown from the raised flag: global for the global base-raid board, district
	/// for the district one, and the clan countdown in every other case, overall boards included.
	/// Both reward labels get the same value.
	/// </summary>
	private void UpdateTimer()
	{
		int iTime = 0;
		if (m_isPlayerBaseRaidsSet)
		{
			iTime = m_timeRemainingGlobal;
		}
		else if (m_isDistrictBaseRaidsSet)
		{
			iTime = m_timeRemainingDistrict;
		}
		else
		{
			iTime = m_timeRemainingClan;
		}


		m_controls.m_txtRewardResetValue.text = TextHelper.SecondsToHoursMinutesLeft(iTime);
		m_controls.m_txtRewardSeasonValue.text = TextHelper.SecondsToHoursMinutesLeft(iTime);
	}

	/// <summary>
	/// Passes the current filter so the rewards dialog knows which scope it is showing.
	/// </summary>
	void OnClickRewards()
	{
		LeaderboardRewardsDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.LEADERBOARD_REWARDS_DLG) as LeaderboardRewardsDlg_UGUI;
		dlg.SetRewards(m_eBoardFilter);
	}
}
