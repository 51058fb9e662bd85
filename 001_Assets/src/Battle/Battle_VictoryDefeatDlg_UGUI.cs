/*
 * Shows the post-battle results screen for resource-node PvE, scavenge-mission PvE and base-raid
 * PvP battles, filling it from server result packets passed in through the Set/Add methods. Setup
 * runs in two passes: SetComponent caches the panel's objects, then a Configure method records the
 * battle mode and outcome and, because m_bNeedsInit is still set, only starts the victory camera.
 * Update waits for the delay or a touch and calls SetupResults, which wires buttons and tabs and
 * then calls the same Configure method again to build the full view. That second pass picks an
 * MVP, clones soldier rows and star icons from hidden templates, fills rewards and sends
 * analytics. Reward animations hold the exit button and tabs disabled through a counter that
 * EnableExit decrements, and closing sends follow-up requests such as a quest transition, a
 * scavenge city refresh or a base-swap choice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Battle_VictoryDefeatDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Battle kinds the dialog can be set to. SetupResults handles RESOURCE_NODE, SCAVENGE_PVE and
	/// BASE_RAID_PVP; any other value reaches its default branch and logs an error.
	/// </summary>
	enum eVICTORY_DEFEAT_BATTLE_MODE
	{
		CONTRACT_MISSION,
		SCAVENGE_PVE,
		BASE_RAID_PVP,
		HORDE_HUNT,
		BARON_NODE,
		BARON_NODE_PVP,
		RESOURCE_NODE,
	}

	static readonly float		s_timeBeforeLevelUp			= 3f;


	/// <summary>
	/// Label and sound references from the prefab, fetched in InitializeComponent; SetComponent and
	/// OnToggleStats need it to be set.
	/// </summary>
	Battle_VictoryDefeatDlg_Controls	m_controls					= null;

	
	/// <summary>
	/// Written by each Configure method on its first pass and read by SetupResults to repeat that
	/// same method. If no Configure method runs before Update fires, it stays CONTRACT_MISSION and
	/// SetupResults only logs an error.
	/// </summary>
	eVICTORY_DEFEAT_BATTLE_MODE			m_battleMode				= eVICTORY_DEFEAT_BATTLE_MODE.CONTRACT_MISSION;

	/// <summary>
	/// Panel objects looked up by path in SetComponent. The Configure methods toggle the victory,
	/// defeat and stat groups, and the tab toggles show or hide them later.
	/// </summary>
	GameObject	m_defeatWipe					= null;
	GameObject	m_victoryWipe					= null;
	GameObject	m_defeat						= null;
	GameObject	m_victory						= null;
	GameObject	m_victoryNode					= null;
	GameObject	m_buttons						= null;
	GameObject	m_tabButtons					= null;
	GameObject	m_statSpoils					= null;
	GameObject	m_statPvp						= null;
	GameObject	m_statNode						= null;
	GameObject	m_statNodeDefeat				= null;
	GameObject	m_statPlayer					= null;
	GameObject	m_statEnemy						= null;
	/// <summary>
	/// Hold the most recent star clone made by whichever star block ran last; every star switch
	/// overwrites them, so they do not point to every clone.
	/// </summary>
	GameObject	m_extraStar1					= null;
	GameObject	m_extraStar2					= null;
	Animator	m_defeatWipeAnimator			= null;
	Animator	m_victoryWipeAnimator			= null;

	float		m_timeToShowLevelUp				= 0f;

	/// <summary>
	/// Set the first time the stats tab is left while visible, so that its animators are switched
	/// off and the spoils sound is stopped only once.
	/// </summary>
	bool		m_spoilsAnimatorIsOff			= false;
	GameObject	m_rootSpoilsObject				= null;
	/// <summary>
	/// Starts as the scavenge spoils animator from SetComponent. ConfigureForBaseRaid replaces it
	/// with the PvP spoils animator, so PlaySpoilsAnimation and ResumeRewardAnimation act on that
	/// one afterwards.
	/// </summary>
	Animator	m_spoilsAnimator				= null;

	Button		m_btnRetry						= null;
	Button		m_btnExit						= null;
	Toggle		m_tgStats						= null;
	Toggle		m_tgCharacters					= null;
	Toggle		m_tgYou							= null;
	Toggle		m_tgEnemy						= null;

	/// <summary>
	/// Count of reward items still animating. It is set to the number of filled templates, and each
	/// EnableExit(true) call lowers it; at zero or below, the exit button and tabs are enabled
	/// again.
	/// </summary>
	int			m_numOfRewards					= 0;

	/// <summary>
	/// Controls whether PlaySpoilsAnimation may start the spoils animation. It is true in scavenge
	/// mode when at least one reward template was filled, and in base raid on a victory.
	/// </summary>
	bool		m_bSpoilsEnabled				= false;

	/// <summary>
	/// Time after which Update runs SetupResults. SetComponent sets it 1.5 s ahead; on a defeat
	/// PlayVictoryCamera moves it into the past so setup runs on the next frame.
	/// </summary>
	float		m_fEndTime						= 0.0f;
	/// <summary>
	/// True from SetComponent until Update runs SetupResults. While it is true, the Configure
	/// methods return early after the camera step, so the same method can serve as both the first
	/// and the second pass.
	/// </summary>
	bool		m_bNeedsInit					= false;
	bool		m_bIsVictory					= false;

	/// <summary>
	/// The eight spoils item slots under stats_spoils/spoils, filled in order by
	/// ConfigureForScavengePVE; SetupResults adds them and hides them first.
	/// </summary>
	List<GameObject> m_ItemTemplates					= new List<GameObject>();
	/// <summary>
	/// Result data supplied from outside before setup runs: per-soldier rows, reward items and the
	/// PvE or PvP summary. The node and scavenge modes read m_BasicInfo, and base raid reads
	/// m_PVPInfo.
	/// </summary>
	List<PROTOCOL.GAME.GS_BATTLE_RESULT_SOLDIER> m_SolInfoList		= new List<PROTOCOL.GAME.GS_BATTLE_RESULT_SOLDIER>();
	List<PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM> m_ItemInfoList	= new List<PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM>();
	PROTOCOL.GAME.GS_BATTLE_RESULT_NFY m_BasicInfo						= new PROTOCOL.GAME.GS_BATTLE_RESULT_NFY();
	PROTOCOL.GAME.GS_INFIBATTLE_RESULT_ACK	m_PVPInfo					= new PROTOCOL.GAME.GS_INFIBATTLE_RESULT_ACK();

	/// <summary>
	/// Every Animator found under the filled reward templates, so that ResumeRewardAnimation can
	/// pause or resume them together with the main spoils animator.
	/// </summary>
	List<Animator>				m_spoilsAnimatorList				= new List<Animator>();


	
	/// <summary>
	/// Creates the results panel on the MAIN layer and takes its controls component; SetComponent
	/// relies on Panel and m_controls existing.
	/// </summary>
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Battle/Results", FormLayer_UGUI.MAIN);
		SetLayer(FormLayer_UGUI.MAIN);
		m_controls = m_controls = Panel.GetComponent<Battle_VictoryDefeatDlg_Controls>();
	}
	
	
	/// <summary>
	/// Prepares the first setup pass: it starts the wait that Update checks, sets the localized
	/// labels and caches panel objects by path. Each lookup takes .gameObject at once, so a renamed
	/// child in the prefab throws here.
	/// </summary>
	public override void SetComponent()
	{
		m_fEndTime = Time.time + 1.5f;		// Extra delay to wait for camera zoom animation...could be checked by fetching the camera's animator and check isPlaying
		// Cleared by Update just before SetupResults; until then the Configure methods stop after
		// the camera step.
		m_bNeedsInit = true;

		// Translate static UI text
		m_controls.m_lblTabYourSquad.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33364");
		// Labels are filled from text-manager IDs, so the wording comes from the localization
		// table rather than from this code.
		m_controls.m_lblTabEnemySquad.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33365");
		m_controls.m_lblResultStatistics.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33366");
		m_controls.m_lblTargetDetails.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33367");
		m_controls.m_lblTurnsUsed.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33368");
		m_controls.m_lblTotalHPLeft.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33369");
		m_controls.m_lblSpoilsOfBattle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33370");


		// Get UI refs
		m_victoryWipe = Panel.transform.FindChild("Victory_campaign").gameObject;
		// These paths are relative to the panel root; m_rootSpoilsObject is the spoils child of
		// m_statSpoils and supplies the default spoils animator.
		m_defeatWipe = Panel.transform.FindChild("Defeat_campaign").gameObject;
		m_victory = Panel.transform.FindChild("Battle_Results/Victory").gameObject;
		m_victoryNode = Panel.transform.FindChild("Battle_Results/Victory_Node").gameObject;
		m_defeat = Panel.transform.FindChild("Battle_Results/Defeat").gameObject;
		m_buttons = Panel.transform.FindChild("Battle_Results/buttons").gameObject;
		m_tabButtons = Panel.transform.FindChild("Battle_Results/tab_buttons").gameObject;
		m_statSpoils = Panel.transform.FindChild("Battle_Results/stats_spoils").gameObject;
		m_statPvp = Panel.transform.FindChild("Battle_Results/stats_pvp").gameObject;
		m_statNode = Panel.transform.FindChild("Battle_Results/stats_node").gameObject;
		m_statNodeDefeat = Panel.transform.FindChild("Battle_Results/stats_node_defeat").gameObject;
		m_statPlayer = Panel.transform.FindChild("Battle_Results/stats_player").gameObject;
		m_statEnemy = Panel.transform.FindChild("Battle_Results/stats_enemy").gameObject;
		m_rootSpoilsObject = Panel.transform.FindChild("Battle_Results/stats_spoils/spoils").gameObject;
		m_defeatWipeAnimator = m_defeatWipe.GetComponent<Animator>();
		m_victoryWipeAnimator = m_victoryWipe.GetComponent<Animator>();

		m_spoilsAnimator = m_rootSpoilsObject.GetComponent<Animator>();
		// Kept disabled so that the spoils animation does not play on its own; PlaySpoilsAnimation
		// or ResumeRewardAnimation(true) turns it on.
		m_spoilsAnimator.enabled = false;
	}


	/// <summary>
	/// Starts the spoils_reward_results state on the current spoils animator, but only after a
	/// Configure pass has set m_bSpoilsEnabled. Before that, or when there are no rewards, it does
	/// nothing.
	/// </summary>
	public void PlaySpoilsAnimation()
	{
		if( m_bSpoilsEnabled )
		{
			m_spoilsAnimator.enabled = true;
			m_spoilsAnimator.Play( "spoils_reward_results" );
		}
	}


	/// <summary>
	/// Tidies up related dialogs and asks the server to refresh scavenge city data. It reads
	/// category, chapter and mission from the campaign dialog if that is open, and falls back to
	/// the mission dialog for the mission ID. Each open dialog is closed after its data is read,
	/// then the activity instance ID is popped and the base close runs.
	/// </summary>
	public override void OnClose()
	{
		int nCategory = -1;
		int nChapter = -1;
		int nMission = -1;

		// -1 marks a value that no dialog supplied; the request below chooses its flag from
		// whether nCategory stayed at -1 or below.
		CampaignDlg_UGUI pcampaignDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CAMPAIGN_DLG) as CampaignDlg_UGUI;
		if (pcampaignDlg != null)
		{
			nCategory = pcampaignDlg.GetCategory();
			nChapter = pcampaignDlg.GetChapter();
			nMission = pcampaignDlg.GetMission();
			pcampaignDlg.Close();
		}

		MissionDlg_UGUI pmissionDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MISSION_DLG) as MissionDlg_UGUI;
		if (pmissionDlg != null)
		{
			// campaign dlg와 연결안되어여서 Mission dlg에서 처리함..
			if (nMission == -1)
			{
				// Only replaces the mission ID when the campaign dialog did not supply one, so a
				// campaign mission ID takes priority.
				nMission = pmissionDlg.GetMissionID();
			}
			pmissionDlg.Close();
		}

		ManageCharactersDlg_UGUI pMcdlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG) as ManageCharactersDlg_UGUI;
		// With a category from the campaign dialog the request goes out with the manage-characters
		// flag at 0. Otherwise it is sent with flag 1 only if the manage-characters dialog is
		// open, still carrying the -1 defaults; with neither, no request is sent.
		if (nCategory >= 0)
		{
			PROTOCOL.GAME.GS_SCAVENGE_CITY_GET_REQ packet = new PROTOCOL.GAME.GS_SCAVENGE_CITY_GET_REQ();
			packet.i32CategoryID = nCategory;
			packet.i32ChapterID = nChapter;
			packet.i32MissionID = nMission;
			packet.i8IsManageCharacters = 0;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_SCAVENGE_CITY_GET_REQ, packet);
		}
		else if (pMcdlg != null)
		{
			PROTOCOL.GAME.GS_SCAVENGE_CITY_GET_REQ packet = new PROTOCOL.GAME.GS_SCAVENGE_CITY_GET_REQ();
			packet.i32CategoryID = nCategory;
			packet.i32ChapterID = nChapter;
			packet.i32MissionID = nMission;
			packet.i8IsManageCharacters = 1;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_SCAVENGE_CITY_GET_REQ, packet);
		}

		// Runs whether or not a request was sent, so each close pops exactly one activity instance
		// ID.
		NrTSingleton<StateTracker>.Instance.PopActivityInstanceID();

		base.OnClose();
	}


	/// <summary>
	/// Drives the delayed second setup pass. Once the time from SetComponent has passed, or as soon
	/// as the screen is touched, it clears the flag first and then calls SetupResults. Clearing the
	/// flag first keeps this to one run and lets the Configure method called inside build the full
	/// view instead of returning early.
	/// </summary>
	public override void Update()
	{
		if( m_bNeedsInit )
		{
			if( m_fEndTime < Time.time || Input.touchCount > 0 )
			{
				m_bNeedsInit = false;
				m_fEndTime = 0.0f;

				SetupResults();
			}
		}
	}


	/// <summary>
	/// Second-pass setup: it gathers and hides the eight spoils slots, wires the retry, exit and
	/// tab controls, and then calls the Configure method for the stored mode. That method now sees
	/// m_bNeedsInit as false and builds the whole results view.
	/// </summary>
	void SetupResults()
	{
		// Lookups use .gameObject directly, so all eight item_template children must exist under
		// stats_spoils/spoils.
		m_ItemTemplates.Add(m_statSpoils.transform.FindChild("spoils/item_template_1").gameObject);
		m_ItemTemplates.Add(m_statSpoils.transform.FindChild("spoils/item_template_2").gameObject);
		m_ItemTemplates.Add(m_statSpoils.transform.FindChild("spoils/item_template_3").gameObject);
		m_ItemTemplates.Add(m_statSpoils.transform.FindChild("spoils/item_template_4").gameObject);
		m_ItemTemplates.Add(m_statSpoils.transform.FindChild("spoils/item_template_5").gameObject);
		m_ItemTemplates.Add(m_statSpoils.transform.FindChild("spoils/item_template_6").gameObject);
		m_ItemTemplates.Add(m_statSpoils.transform.FindChild("spoils/item_template_7").gameObject);
		m_ItemTemplates.Add(m_statSpoils.transform.FindChild("spoils/item_template_8").gameObject);

		// Slots stay hidden until a reward is assigned; ConfigureForScavengePVE activates them one
		// by one.
		foreach (GameObject template in m_ItemTemplates)
			template.SetActive(false);

		// Retry starts hidden; ConfigureForScavengePVE shows it only when the current mission can
		// be found in the campaign data.
		m_btnRetry = m_buttons.transform.Find("btn_replay").GetComponent<Button>();
		if (m_btnRetry != null)
		{
			m_btnRetry.gameObject.SetActive(false);
			m_btnRetry.onClick.AddListener(OnClickRetry);
		}
		m_btnExit = m_buttons.transform.Find("btn_exit").GetComponent<Button>();
		if (m_btnExit != null)
		{
			// This is the default exit handler. ConfigureForBaseRaid removes it on a victory and
			// uses the base-swap handler instead.
			m_btnExit.onClick.AddListener(OnClickClose);
		}

		// Each tab's onValueChanged shows or hides its stat panel; EnableExit later disables and
		// re-enables these same toggles while rewards animate.
		m_tgStats = m_tabButtons.transform.Find("tab_stats_spoils").GetComponent<Toggle>();
		if(m_tgStats != null)
			m_tgStats.onValueChanged.AddListener( OnToggleStats );

		Text tabStats = m_tabButtons.transform.Find("tab_stats_spoils/txt").GetComponent<Text>();
		if (tabStats != null)
			tabStats.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203061");

		m_tgCharacters = m_tabButtons.transform.Find("tab_characters").GetComponent<Toggle>();
		if (m_tgCharacters != null)
			m_tgCharacters.onValueChanged.AddListener( OnToggleCharacters );

		Text tabCharacters = m_tabButtons.transform.Find("tab_characters/txt").GetComponent<Text>();
		if (tabCharacters != null)
			tabCharacters.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("650").ToUpper();

		m_tgYou = m_tabButtons.transform.Find("tab_you").GetComponent<Toggle>();
		if (m_tgYou != null)
			m_tgYou.onValueChanged.AddListener( OnToggleYou );

		m_tgEnemy = m_tabButtons.transform.Find("tab_enemy").GetComponent<Toggle>();
		if (m_tgEnemy != null)
			m_tgEnemy.onValueChanged.AddListener( OnToggleEnemy );

		// Reset before the Configure pass, so the first departure from the stats tab can switch
		// its animators off.
		m_spoilsAnimatorIsOff = false;


		// Repeats the Configure call made from outside, now as the full pass. Only these three
		// modes are handled here.
		switch( m_battleMode )
		{
			case eVICTORY_DEFEAT_BATTLE_MODE.RESOURCE_NODE:
				ConfigureForNodePVE();
				break;

			case eVICTORY_DEFEAT_BATTLE_MODE.SCAVENGE_PVE:
				ConfigureForScavengePVE();
				break;

			case eVICTORY_DEFEAT_BATTLE_MODE.BASE_RAID_PVP:
				ConfigureForBaseRaid();
				break;

			default:
				Debug.LogError( "Invalid Battle Results Mode: " + m_battleMode );
				break;
		}
	}


	/// <summary>
	/// After the base close, it closes any shard notifications and, if the result belongs to a
	/// quest, reports success or failure to the server. i8WinAlly equal to 0 counts as success, as
	/// in the Configure methods, and the two outcomes send different transition event codes.
	/// </summary>
	public override void Close()
	{
		base.Close();
		NrTSingleton<CharacterShardNotificationManager>.Instance.CloseAllShardNotifications();

		if( m_BasicInfo.i64QuestId > 0 ){
			bool IsSuccess = (m_BasicInfo.i8WinAlly == 0);	//내가 이겼으면 성공, 졌으면 실패
			PROTOCOL.GAME.GS_QUESTSYS_TRANSITION_REQ nfy = new PROTOCOL.GAME.GS_QUESTSYS_TRANSITION_REQ();
			nfy.i64QuestID = m_BasicInfo.i64QuestId;
			
			if(IsSuccess){
				nfy.ui8TransitionEvent = 9;
			}else{
				nfy.ui8TransitionEvent = 8;
			}
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_QUESTSYS_TRANSITION_REQ, nfy);
		}
	}


	/// <summary>
	/// Result data must be supplied before Update runs SetupResults, because the full Configure
	/// pass reads these fields and lists; adding soldiers or items later does not change a view
	/// already built.
	/// </summary>
	public void SetBasicData( PROTOCOL.GAME.GS_BATTLE_RESULT_NFY info ) { m_BasicInfo = info; }
	public void SetPVPData( PROTOCOL.GAME.GS_INFIBATTLE_RESULT_ACK info ) { m_PVPInfo = info; }
	public void AddSolData( PROTOCOL.GAME.GS_BATTLE_RESULT_SOLDIER solinfo ) { m_SolInfoList.Add( solinfo ); }
	public void AddItemData( PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM iteminfo ) { m_ItemInfoList.Add( iteminfo ); }

	/// <summary>
	/// Pauses or resumes every reward animation. Passing false disables the main spoils animator
	/// and sets its speed and every collected reward animator's speed to 0; true reverses this. It
	/// is handed to the level-up manager and to spoil items as a callback so that a level-up popup
	/// can hold the rewards still.
	/// </summary>
	public void ResumeRewardAnimation( bool resume )
	{
		if( resume )
		{
			m_spoilsAnimator.enabled = true;
			m_spoilsAnimator.speed = 1f;
			foreach( Animator rewardAnimator in m_spoilsAnimatorList )
			{
				rewardAnimator.speed = 1f;
			}
		}
		else
		{
			m_spoilsAnimator.enabled = false;
			m_spoilsAnimator.speed = 0f;
			foreach( Animator rewardAnimator in m_spoilsAnimatorList )
			{
				rewardAnimator.speed = 0f;
			}
		}
	}


	// Configure UI for node PVE victory/defeat result(s)
	public void ConfigureForNodePVE()
	{
		// Recorded so that SetupResults can call this method again for the full pass.
		m_battleMode = eVICTORY_DEFEAT_BATTLE_MODE.RESOURCE_NODE;

		// The allied side is index 0, so an i8WinAlly of 0 counts as a victory here and in the
		// other modes.
		m_bIsVictory = (m_BasicInfo.i8WinAlly == 0) ? true : false;

		// On the first pass only the camera step runs; the rest waits for SetupResults.
		if( m_bNeedsInit )
		{
			PlayVictoryCamera();
			return;
		}

		// This mode has no star rank, so -1 is sent in the rank slot; the AP values come from
		// element 0 of the ally arrays.
		NrTSingleton<Analytics>.Instance.SendBattleResults(m_bIsVictory, -1, m_BasicInfo.fBattleTime, m_BasicInfo.i32AllyGeneratedAP[0], m_BasicInfo.i32AllyActionPointsUsed[0], m_BasicInfo.iNumTurns);

		GameObject resultMode;

		// Set the victory status
		if( m_bIsVictory )
		{
			NrSound.ImmedatePlay( AudioItemTags.BGM.BATTLE_BGM_PHASE_VICTORY, AudioChannelTags.Channels.BGM );

			m_statNode.SetActive(true);
			m_statNodeDefeat.SetActive(false);

			resultMode = m_statNode;
		}
		else
		{
			NrSound.ImmedatePlay( AudioItemTags.BGM.BATTLE_BGM_PHASE_DEFEAT, AudioChannelTags.Channels.BGM );

			m_statNodeDefeat.SetActive(true);
			resultMode = m_statNodeDefeat;
		}

		// Node results use m_victoryNode instead of m_victory, and the spoils panel stays hidden
		// in this mode.
		m_statSpoils.SetActive(false);
		m_victory.SetActive( false );
		m_victoryNode.SetActive( m_bIsVictory );
		m_victoryWipe.SetActive( m_bIsVictory );
		m_defeat.SetActive( !m_bIsVictory );
		m_defeatWipe.SetActive( !m_bIsVictory );

		// Only the characters tab is offered for nodes; the you and enemy tabs are hidden.
		m_tabButtons.transform.Find( "tab_characters" ).gameObject.SetActive( true );
		m_tabButtons.transform.Find( "tab_you" ).gameObject.SetActive( false );
		m_tabButtons.transform.Find( "tab_enemy" ).gameObject.SetActive( false );


		// Set the correct things on screen
		if( m_bIsVictory )
		{
			// Victory and defeat use separate layouts with different child paths for the same
			// slider, icon and texts, so each branch looks up its own paths.
			Slider timeSlider = resultMode.transform.Find("main/Slider").GetComponent<Slider>();
			timeSlider.maxValue = m_BasicInfo.i32TimeLimit;
			timeSlider.minValue = 0;
			// The slider shows time remaining on a 0..limit scale. For example, with a limit of
			// 7200 and 1800 used, the value is 5400.
			timeSlider.value = m_BasicInfo.i32TimeLimit - m_BasicInfo.i32TimeUsed;
			timeSlider.transform.Find("Fill Area/Fill").GetComponent<Image>().color = SpriteSheetCommon.GetColorByResourceNodeType( (GAME.eRESOURCE_NODE_TYPE)m_BasicInfo.i32ResourceType );

			Image bigIcon = resultMode.transform.Find("main/rsrc_big_icon").GetComponent<Image>();
			bigIcon.sprite = SpriteSheetCommon.GetLargeSpriteByResourceNodeType( (GAME.eRESOURCE_NODE_TYPE)m_BasicInfo.i32ResourceType );
			bigIcon.color = SpriteSheetCommon.GetColorByResourceNodeType( (GAME.eRESOURCE_NODE_TYPE)m_BasicInfo.i32ResourceType );

			Text timeLeft = resultMode.transform.Find("main/time_left/txt_time").GetComponent<Text>();
			int secondsLeft = m_BasicInfo.i32TimeLimit - m_BasicInfo.i32TimeUsed;
			timeLeft.text = TextHelper.SecondsToHoursMinutesLeft( secondsLeft );

			Text amount = resultMode.transform.Find("main/amount_left/txt_amount").GetComponent<Text>();
			// Remaining seconds are converted to hours and multiplied by the hourly rate, then
			// truncated. For example, 5400 s left at a rate of 400 gives 1.5 × 400 = 600.
			int amountLeft = (int)(((m_BasicInfo.i32TimeLimit - m_BasicInfo.i32TimeUsed) / 3600f) * m_BasicInfo.i32HarvestRate);
			amount.text = TextHelper.Display( amountLeft );

			Text squadSize = resultMode.transform.Find("main/squad_size/txt_size").GetComponent<Text>();
			squadSize.text = string.Format("{0}/{1}", m_BasicInfo.NumSoldiers, m_BasicInfo.i32NodeSoldierSlots);

			Text resourceRate = resultMode.transform.Find("owned/content/reward/rsrc/rsrc_txt").GetComponent<Text>();
			resourceRate.text = string.Format("{0}/{1}", TextHelper.Display( m_BasicInfo.i32HarvestRate ), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));

			Image resourceIcon = resultMode.transform.Find("owned/content/reward/rsrc/rsrc_icon").GetComponent<Image>();
			resourceIcon.sprite = SpriteSheetCommon.GetLootSpriteByResourceNodeType( (GAME.eRESOURCE_NODE_TYPE)m_BasicInfo.i32ResourceType );

			// The pawn-coin rate comes from the rate table for the player's average territory
			// level, not from the battle packet.
			int nTerritoryLevel = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryExtInfo.nAverageLevel;
			RESOURCE_NODE_RATE_INFO pRateInfo = NrTSingleton<NrBaseTableManager>.Instance.GetResourceNodeRateInfo( nTerritoryLevel );

			Text coinRate = resultMode.transform.Find("owned/content/reward/pawn_coin/pawn_txt").GetComponent<Text>();
			coinRate.text = string.Format("{0}/{1}", TextHelper.Display( pRateInfo.PAWN_COINS_PER_HOUR ), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
		}
		else
		{
			// The defeat layout shows no squad size, reward or coin rows, only time, amount and
			// harvest rate.
			Slider timeSlider = resultMode.transform.Find("main/info/Slider").GetComponent<Slider>();
			timeSlider.maxValue = m_BasicInfo.i32TimeLimit;
			timeSlider.minValue = 0;
			timeSlider.value = m_BasicInfo.i32TimeLimit - m_BasicInfo.i32TimeUsed;
			timeSlider.transform.Find("Fill Area/Fill").GetComponent<Image>().color = SpriteSheetCommon.GetColorByResourceNodeType( (GAME.eRESOURCE_NODE_TYPE)m_BasicInfo.i32ResourceType );

			Image bigIcon = resultMode.transform.Find("main/rsrc_icon").GetComponent<Image>();
			bigIcon.sprite = SpriteSheetCommon.GetLargeSpriteByResourceNodeType( (GAME.eRESOURCE_NODE_TYPE)m_BasicInfo.i32ResourceType );
			bigIcon.color = SpriteSheetCommon.GetColorByResourceNodeType( (GAME.eRESOURCE_NODE_TYPE)m_BasicInfo.i32ResourceType );

			Text timeLeft = resultMode.transform.Find("main/info/details/time_left/txt_amount").GetComponent<Text>();
			int secondsLeft = m_BasicInfo.i32TimeLimit - m_BasicInfo.i32TimeUsed;
			timeLeft.text = TextHelper.SecondsToHoursMinutesLeft( secondsLeft );

			Text amount = resultMode.transform.Find("main/info/details/amount_left/txt_amount").GetComponent<Text>();
			int amountLeft = (int)(((m_BasicInfo.i32TimeLimit - m_BasicInfo.i32TimeUsed) / 3600f) * m_BasicInfo.i32HarvestRate);
			amount.text = TextHelper.Display( amountLeft );

			Text resourceRate = resultMode.transform.Find("main/info/details/harvest_rate/txt/main_txt").GetComponent<Text>();
			resourceRate.text = string.Format("{0}/{1}", TextHelper.Display( m_BasicInfo.i32HarvestRate ), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
		}


		// SOLDIER LISTING SETUP
		long solMVPID = 0;
		// MVP choice runs only on victory, so on a defeat solMVPID stays 0 and no row uses the MVP
		// template unless a soldier's ID is 0.
		if( m_bIsVictory )
		{
			int maxKills = 0;
			int maxDmg = 0;
			foreach( PROTOCOL.GAME.GS_BATTLE_RESULT_SOLDIER sol in m_SolInfoList )
			{
				// Only surviving soldiers can be MVP. Most kills wins, and equal kills go to more
				// damage; because both tests are strict, the earlier soldier keeps the title on a
				// full tie. For example, A (2 kills, 100 dmg), B (2 kills, 150) and C (1 kill,
				// 500) give B. A soldier with 0 kills and 0 damage never replaces the starting
				// zeros.
				if( sol.i32CurHp > 0 )
				{
					if( sol.i32Kills > maxKills )
					{
						maxKills = sol.i32Kills;
						solMVPID = sol.SolID;
						maxDmg = sol.i32DmgDealt;
					}
					else if( (sol.i32Kills == maxKills && sol.i32DmgDealt > maxDmg ) )
					{
						// A tie on kills with more damage replaces the MVP without changing
						// maxKills.
						maxDmg = sol.i32DmgDealt;
						solMVPID = sol.SolID;
					}
				}
			}
			m_defeatWipeAnimator.Play("victory_rsrc_node");
		}
		else
		{
			m_defeatWipeAnimator.Play("defeat_campaign");
		}

		// These four children serve as clone sources for the soldier rows; they are hidden after
		// cloning so only the copies stay visible.
		GameObject mvpTemplate = m_statPlayer.transform.Find("Soldiers/soldier_mvp").gameObject;
		GameObject aliveTemplate = m_statPlayer.transform.Find("Soldiers/soldier_alive").gameObject;
		GameObject deadTemplate = m_statPlayer.transform.Find("Soldiers/soldier_dead").gameObject;
		GameObject emptyTemplate = m_statPlayer.transform.Find("Soldiers/empty").gameObject;
		float fHpRemaining = 0;
		float fMaxHpTotal = 0;
		// HP totals are summed here but not shown in this mode.
		foreach (PROTOCOL.GAME.GS_BATTLE_RESULT_SOLDIER sol in m_SolInfoList)
		{
			fHpRemaining += sol.i32CurHp;
			fMaxHpTotal += sol.i32MaxHp;

			GameObject solTemplate;
			if (sol.i32CurHp > 0)
			{
				if (solMVPID == sol.SolID)
				{
					// The MVP row is moved to the top, other survivors are inserted at index 1 so
					// they follow it, and dead soldiers go to the end, with survivors placed ahead
					// of the dead in the list.
					solTemplate = Instantiate(mvpTemplate) as GameObject;	
					solTemplate.transform.SetParent(mvpTemplate.transform.parent, false);
					solTemplate.transform.SetAsFirstSibling();
				}
				else
				{
					solTemplate = Instantiate(aliveTemplate) as GameObject;	
					solTemplate.transform.SetParent(aliveTemplate.transform.parent, false);
					solTemplate.transform.SetSiblingIndex(1);
				}
			}
			else
			{
				solTemplate = Instantiate(deadTemplate) as GameObject;	
				solTemplate.transform.SetParent(deadTemplate.transform.parent, false);
				solTemplate.transform.SetAsLastSibling();
			}

			solTemplate.transform.Find("kills_txt").GetComponent<Text>().text = sol.i32Kills.ToString();

			if (sol.i32CurHp > 0)
			{
				// HP is shown as a percentage on the bar; for example, 30 of 120 gives 0.25, so
				// the value is 25.
				float fHpPercent = (float)sol.i32CurHp / (float)sol.i32MaxHp;
				solTemplate.transform.Find("HP_bar").GetComponent<Slider>().value = fHpPercent * 100f;

				solTemplate.transform.Find("HP_stat/hp_current").GetComponent<Text>().text = sol.i32CurHp.ToString();
				solTemplate.transform.Find("HP_stat/hp_total").GetComponent<Text>().text = "/" + sol.i32MaxHp.ToString();
			}
			else
			{
				solTemplate.transform.Find("killed_txt").GetComponent<Text>().text = "Killed on Wave " + sol.i32WaveDied.ToString();
			}

			// Name and class come from the player's own soldier record for this ID; the portrait
			// and star count come from the packet's kind and grade.
			NkSoldierInfo pSolInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetSoldierInfoBySolID(sol.SolID);

			solTemplate.transform.Find("character_txt").GetComponent<Text>().text = pSolInfo.GetName();

			// A new ItemTexture_UGUI is added to each clone's Portrait to load the portrait for
			// this kind and grade.
			ItemTexture_UGUI charImage = solTemplate.transform.Find("Portrait").gameObject.AddComponent<ItemTexture_UGUI>();
			charImage.SetSolImageTexture( UnityForms.eCharImageType.TYPE_PORTRAITS, sol.CharKind, sol.SolGrade );

			Image classImage = solTemplate.transform.Find("Portrait/icon_class").GetComponent<Image>();
			classImage.sprite = SpriteSheetCommon.GetClassSprite(pSolInfo.GetClassInfo().CLASSCODE);

			Text lvl = solTemplate.transform.Find("lvl_txt").GetComponent<Text>();
			lvl.text = sol.i16Level.ToString();

			// Colours the first SolGrade stars in the class colour; for example, grade 3 colours
			// star_1 to star_3, so the prefab needs at least that many Rank children.
			for (int i = 1; i <= sol.SolGrade; i++)
			{
				Image starImage = solTemplate.transform.Find("Rank/star_" + i.ToString()).GetComponent<Image>();
				starImage.color = SpriteSheetCommon.GetClassColor(pSolInfo.GetClassInfo().CLASSCODE);
			}
		}
		// Pads the list to six rows with empty slots added after all soldier rows. For example, 4
		// soldiers get 2 empties, and 6 or more soldiers get none.
		for (int i = m_SolInfoList.Count; i < 6; ++i)
		{
			GameObject solTemplate = Instantiate(emptyTemplate) as GameObject;
			solTemplate.transform.SetParent(emptyTemplate.transform.parent, false);
		}

		// Templates are hidden only after all cloning, because clones copy the source's active
		// state; hiding them earlier would make every row inactive.
		emptyTemplate.SetActive(false);
		mvpTemplate.SetActive(false);
		aliveTemplate.SetActive(false);
		deadTemplate.SetActive(false);
	}


	/// <summary>
	/// Locks or unlocks the exit button and tabs while rewards animate. Passing false disables them
	/// at once. Passing true counts one finished reward and re-enables them once m_numOfRewards
	/// reaches zero or below. For example, with 3 rewards, the third EnableExit(true) call brings
	/// the count to 0 and unlocks them. Turning off the component's enabled flag is what blocks
	/// input here.
	/// </summary>
	public void EnableExit(bool enabled)
	{
		if(!enabled) 
		{
			if (m_btnExit != null)
				m_btnExit.enabled = false;

			if(m_tgStats != null)
				m_tgStats.enabled = false;

			if(m_tgCharacters != null)
				m_tgCharacters.enabled = false;

			if(m_tgYou != null)
				m_tgYou.enabled = false;

			if(m_tgEnemy != null)
				m_tgEnemy.enabled = false;
		}
		else
		{
			// Each finished reward animation calls this through m_rewardAnimationEndCallback,
			// lowering the count by one.
			m_numOfRewards--;

			if(m_numOfRewards <= 0) 
			{
				if (m_btnExit != null)
					m_btnExit.enabled = true;

				if(m_tgStats != null)
					m_tgStats.enabled = true;

				if(m_tgCharacters != null)
					m_tgCharacters.enabled = true;

				if(m_tgYou != null)
					m_tgYou.enabled = true;

				if(m_tgEnemy != null)
					m_tgEnemy.enabled = true;
			}
		}
	}


	// Configure UI for scavenge mission PVE victory/defeat result(s)
	public void ConfigureForScavengePVE()
	{
		// Recorded so that SetupResults can call this method again for the full pass.
		m_battleMode = eVICTORY_DEFEAT_BATTLE_MODE.SCAVENGE_PVE;

		m_bIsVictory = (m_BasicInfo.i8WinAlly == 0) ? true : false;

		// On the first pass only the camera step runs; the rest waits for SetupResults.
		if( m_bNeedsInit )
		{
			PlayVictoryCamera();
			return;
		}

		m_statNodeDefeat.SetActive(false);

		// Retry button setup
		if (m_btnRetry != null)
		{
			// Retry is offered only when the campaign data holds the mission that Battle's current
			// category, chapter and mission IDs point to.
			Mission mission = MissionDataContainer.MissionDataInstance.m_campaign.GetMissionInfo(Battle.CategoryID, Battle.ChapterID, Battle.MissionID);

			if (mission != null)
				m_btnRetry.gameObject.SetActive(true);
		}

		// Set the victory status
		if( m_bIsVictory )
		{
			NrSound.ImmedatePlay( AudioItemTags.BGM.BATTLE_BGM_PHASE_VICTORY, AudioChannelTags.Channels.BGM );
		}
		else
		{
			NrSound.ImmedatePlay( AudioItemTags.BGM.BATTLE_BGM_PHASE_DEFEAT, AudioChannelTags.Channels.BGM );

			// On defeat the stats tab is hidden and the characters tab is locked, leaving the
			// player list as the only visible panel.
			Toggle tglStats = m_tabButtons.transform.Find( "tab_stats_spoils" ).GetComponent<Toggle>();
			tglStats.gameObject.SetActive( false );
			m_tabButtons.transform.Find( "tab_characters" ).GetComponent<Toggle>().interactable = false;

			m_statPlayer.SetActive( true );
		}

		m_victory.SetActive( m_bIsVictory );
		m_victoryWipe.SetActive( m_bIsVictory );
		m_defeat.SetActive( !m_bIsVictory );
		m_defeatWipe.SetActive( !m_bIsVictory );

		m_tabButtons.transform.Find( "tab_characters" ).gameObject.SetActive( true );
		m_tabButtons.transform.Find( "tab_you" ).gameObject.SetActive( false );
		m_tabButtons.transform.Find( "tab_enemy" ).gameObject.SetActive( false );


		GameObject spoils = m_statSpoils.transform.Find("spoils").gameObject;
		// The no-spoils label shows on defeat and the spoils grid on victory; the same label can
		// be set again at the end if no reward slots were filled.
		m_statSpoils.transform.Find("nospoils_lbl").gameObject.SetActive(!m_bIsVictory);

		spoils.SetActive( m_bIsVictory );


		// Analytic data
		long solMVPID = 0;
		int victoryRank = 0;

		if( m_bIsVictory )
		{
			// The star row holds one full and one empty star in the prefab; the switch clones
			// these to make three stars for the rank.
			Transform StarTransN = m_victory.transform.FindChild("Stars");
			GameObject star = StarTransN.FindChild("Star_Full").gameObject;
			GameObject star2 = StarTransN.FindChild("Star_Empty").gameObject;

			// The mission rank is converted to 0..3 stars. 0 gives three empty stars with no wipe
			// animation; 1 gives one full and two empty; 2 gives two full with the empty moved
			// last; 3 gives three full. Each of ranks 1 to 3 plays its own victory wipe.
			victoryRank = BattleHelper.ConvertMissionRankToStars( m_BasicInfo.CurrentRank );
			switch( victoryRank )
			{
				case 0:
					star.SetActive( false );

					m_extraStar1 = Instantiate(star2) as GameObject;
					m_extraStar1.transform.SetParent(star2.transform.parent, false);
					m_extraStar2 = Instantiate(star2) as GameObject;
					m_extraStar2.transform.SetParent(star2.transform.parent, false);
					break;

				case 1:
					m_extraStar1 = Instantiate(star2) as GameObject;
					m_extraStar1.transform.SetParent(star2.transform.parent, false);

					m_victoryWipeAnimator.Play("victory_1_campaign");
					break;

				case 2:
					m_extraStar1 = Instantiate(star) as GameObject;
					m_extraStar1.transform.SetParent(star.transform.parent, false);
					star2.transform.SetAsLastSibling();

					m_victoryWipeAnimator.Play("victory_2_campaign");
					break;

				case 3:
					star2.SetActive( false );

					m_extraStar1 = Instantiate(star) as GameObject;
					m_extraStar1.transform.SetParent(star.transform.parent, false);
					m_extraStar2 = Instantiate(star) as GameObject;
					m_extraStar2.transform.SetParent(star.transform.parent, false);

					m_victoryWipeAnimator.Play("victory_3_campaign");
					break;

				default:
					Debug.LogError( "Invalid numStars!" );
					break;
			}

			// Same MVP rule as for nodes: the living soldier with the most kills, and on equal
			// kills the one with more damage.
			int maxKills = 0;
			int maxDmg = 0;
			foreach( PROTOCOL.GAME.GS_BATTLE_RESULT_SOLDIER sol in m_SolInfoList )
			{
				if( sol.i32CurHp > 0 )
				{
					if( sol.i32Kills > maxKills )
					{
						maxKills = sol.i32Kills;
						solMVPID = sol.SolID;
						maxDmg = sol.i32DmgDealt;
					}
					else if( (sol.i32Kills == maxKills && sol.i32DmgDealt > maxDmg ) )
					{
						maxDmg = sol.i32DmgDealt;
						solMVPID = sol.SolID;
					}
				}
			}
		}
		else
		{
			m_defeatWipeAnimator.Play("defeat_campaign");
		}

		// The turn-rank stars follow the same 0..3 cloning scheme. In case 2 the new full star is
		// moved first so the full stars come before the empty one.
		Text turns = m_statSpoils.transform.Find("turns_used/turns_txt").GetComponent<Text>();
		if (turns != null)
		{
			turns.text = m_BasicInfo.iNumTurns.ToString();

			Transform starTransT = m_statSpoils.transform.Find("turns_used/stars");
			GameObject star3	= starTransT.FindChild("star_full").gameObject;
			GameObject star4	= starTransT.FindChild("star_empty").gameObject;

			// TurnRank is used as the star count directly, unlike the victory rank above, which is
			// converted first.
			int numStars2 = m_BasicInfo.TurnRank;
			switch( numStars2 )
			{
				case 0:
					star3.SetActive( false );

					m_extraStar1 = Instantiate(star4) as GameObject;
					m_extraStar1.transform.SetParent(star4.transform.parent, false);
					m_extraStar2 = Instantiate(star4) as GameObject;
					m_extraStar2.transform.SetParent(star4.transform.parent, false);
					break;

				case 1:
					m_extraStar1 = Instantiate(star4) as GameObject;
					m_extraStar1.transform.SetParent(star4.transform.parent, false);
					break;

				case 2:
					m_extraStar1 = Instantiate(star3) as GameObject;
					m_extraStar1.transform.SetParent(star3.transform.parent, false);
					m_extraStar1.transform.SetAsFirstSibling();
					break;

				case 3:
					star4.SetActive( false );

					m_extraStar1 = Instantiate(star3) as GameObject;
					m_extraStar1.transform.SetParent(star3.transform.parent, false);
					m_extraStar2 = Instantiate(star3) as GameObject;
					m_extraStar2.transform.SetParent(star3.transform.parent, false);
					break;

				default:
					Debug.LogError( "Invalid numStars!" );
					break;
			}
		}

		// Player stats tab
		GameObject mvpTemplate = m_statPlayer.transform.Find("Soldiers/soldier_mvp").gameObject;
		GameObject aliveTemplate = m_statPlayer.transform.Find("Soldiers/soldier_alive").gameObject;
		GameObject deadTemplate = m_statPlayer.transform.Find("Soldiers/soldier_dead").gameObject;
		GameObject emptyTemplate = m_statPlayer.transform.Find("Soldiers/empty").gameObject;
		float fHpRemaining = 0;
		float fMaxHpTotal = 0;
		// Builds the soldier list the same way as the node view, and also sums HP for the
		// remaining-health stat below.
		foreach (PROTOCOL.GAME.GS_BATTLE_RESULT_SOLDIER sol in m_SolInfoList)
		{
			fHpRemaining += sol.i32CurHp;
			fMaxHpTotal += sol.i32MaxHp;

			GameObject solTemplate;
			if (sol.i32CurHp > 0)
			{
				if (solMVPID == sol.SolID)
				{
					solTemplate = Instantiate(mvpTemplate) as GameObject;	
					solTemplate.transform.SetParent(mvpTemplate.transform.parent, false);
					solTemplate.transform.SetAsFirstSibling();
				}
				else
				{
					solTemplate = Instantiate(aliveTemplate) as GameObject;	
					solTemplate.transform.SetParent(aliveTemplate.transform.parent, false);
					solTemplate.transform.SetSiblingIndex(1);
				}
			}
			else
			{
				solTemplate = Instantiate(deadTemplate) as GameObject;	
				solTemplate.transform.SetParent(deadTemplate.transform.parent, false);
				solTemplate.transform.SetAsLastSibling();
			}

			solTemplate.transform.Find("kills_txt").GetComponent<Text>().text = sol.i32Kills.ToString();

			if (sol.i32CurHp > 0)
			{
				float fHpPercent = (float)sol.i32CurHp / (float)sol.i32MaxHp;
				solTemplate.transform.Find("HP_bar").GetComponent<Slider>().value = fHpPercent * 100f;

				solTemplate.transform.Find("HP_stat/hp_current").GetComponent<Text>().text = sol.i32CurHp.ToString();
				solTemplate.transform.Find("HP_stat/hp_total").GetComponent<Text>().text = "/" + sol.i32MaxHp.ToString();
			}
			else
			{
				solTemplate.transform.Find("killed_txt").GetComponent<Text>().text = "Killed on Wave " + sol.i32WaveDied.ToString();
			}

			NkSoldierInfo pSolInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetSoldierInfoBySolID(sol.SolID);

			solTemplate.transform.Find("character_txt").GetComponent<Text>().text = pSolInfo.GetName();

			ItemTexture_UGUI charImage = solTemplate.transform.Find("Portrait").gameObject.AddComponent<ItemTexture_UGUI>();
			charImage.SetSolImageTexture( UnityForms.eCharImageType.TYPE_PORTRAITS, sol.CharKind, sol.SolGrade );

			Image classImage = solTemplate.transform.Find("Portrait/icon_class").GetComponent<Image>();
			classImage.sprite = SpriteSheetCommon.GetClassSprite(pSolInfo.GetClassInfo().CLASSCODE);

			Text lvl = solTemplate.transform.Find("lvl_txt").GetComponent<Text>();
			lvl.text = sol.i16Level.ToString();

			for (int i = 1; i <= sol.SolGrade; i++)
			{
				Image starImage = solTemplate.transform.Find("Rank/star_" + i.ToString()).GetComponent<Image>();
				starImage.color = SpriteSheetCommon.GetClassColor(pSolInfo.GetClassInfo().CLASSCODE);
			}
		}
		for (int i = m_SolInfoList.Count; i < 6; ++i)
		{
			GameObject solTemplate = Instantiate(emptyTemplate) as GameObject;	
			solTemplate.transform.SetParent(emptyTemplate.transform.parent, false);
		}

		emptyTemplate.SetActive(false);
		mvpTemplate.SetActive(false);
		aliveTemplate.SetActive(false);
		deadTemplate.SetActive(false);

		// Iterate through each item and add it to the panel
		// Setup rewards

		int templateIndex = 0;
		// Rebuilt on every full pass so that ResumeRewardAnimation only reaches the animators of
		// the slots filled now.
		m_spoilsAnimatorList.Clear();

		Animator[] animComponents;

		// Rewards are split so that items matching the type and unique ID checked below take the
		// first slots and the rest follow.
		List<PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM> coins = new List<PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM>();
		List<PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM> others = new List<PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM>();

		foreach (PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM item in m_ItemInfoList)
		{
			// Matching items go into the first group, which skips the econ analytics event that
			// the other items send.
			if (item.i16Type == 0 && item.i32UniqueID == 3691215)
			{
				coins.Add(item);
			}
			else
			{
				others.Add(item);
			}
		}

		// This group takes slots from index 0 with no check against the slot count, unlike the
		// loop below, which stops filling after the eighth slot.
		foreach (PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM item in coins)
		{
			GameObject itemTemplate = m_ItemTemplates[templateIndex];
			SpriteSheetCommon.SetSpoilItemIcon(itemTemplate, item.i32UniqueID, item.i32Amount, "sprite", "img/gear", "mod", "soldier_shard", "patch", "text/amount_txt", true);

			SpoilItem_Controls[] ItemControlLlist = itemTemplate.GetComponentsInChildren<SpoilItem_Controls>(true) as SpoilItem_Controls[];
			foreach(SpoilItem_Controls ctl in ItemControlLlist)
			{
				// When the player has levelled up and a spoils animator exists, the item's
				// controls get shard ID -2 and the pause/resume callback; otherwise they get -1
				// and no callback.
				if( NrTSingleton<LevelUpStorageManager>.Instance.PlayerLeveledUp() &&
				    ( m_spoilsAnimator != null ) )
				{
					ctl.m_characterShardId = -2;
					ctl.m_rewardAnimationCallback = ResumeRewardAnimation;
				}
				else
				{
					ctl.m_characterShardId = -1;
					ctl.m_rewardAnimationCallback = null;
				}
				ctl.m_characterShardCount = -1;
				ctl.m_prevCharacterShardCount = -1;
				ctl.m_newCharacterShardCount = -1;
			
				// Every filled slot reports the end of its animation to EnableExit, which counts
				// toward unlocking the exit button and tabs.
				ctl.m_rewardAnimationEndCallback = EnableExit;
			}
				
			itemTemplate.SetActive(true);

			templateIndex++;

			animComponents = itemTemplate.GetComponentsInChildren<Animator>(true);
			foreach (Animator anim in animComponents)
				m_spoilsAnimatorList.Add(anim);
		}


		// Analytics are sent for each remaining item, even for those that find no free slot.
		foreach (PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM item in others)
		{
			NrTSingleton<Analytics>.Instance.SendBattleEconEvent(item.i32UniqueID, item.i32Amount);

			// Items beyond the eighth slot are not shown.
			if (templateIndex < m_ItemTemplates.Count)
			{
				GameObject itemTemplate = m_ItemTemplates[templateIndex];
				// Each handled type sets up its own icon, resets the controls' shard fields and
				// advances templateIndex; the GEAR_TYPE branch does none of this.
				if( item.i16Type == NRDataContainer.ItemInfo.eITEM_TYPE.GM_TYPE )
				{
					SpriteSheetCommon.SetSpoilItemIcon(itemTemplate, item.i32UniqueID, item.i32Amount, "sprite", "img/gear", "mod", "soldier_shard", "patch", "text/amount_txt", true);

					SpoilItem_Controls[] ItemControlLlist = itemTemplate.GetComponentsInChildren<SpoilItem_Controls>(true) as SpoilItem_Controls[];
					foreach(SpoilItem_Controls ctl in ItemControlLlist)
					{
						ctl.m_characterShardId = -1;
						ctl.m_characterShardCount = -1;
						ctl.m_prevCharacterShardCount = -1;
						ctl.m_newCharacterShardCount = -1;
						ctl.m_rewardAnimationCallback = null;
						ctl.m_rewardAnimationEndCallback = EnableExit;
					}

					templateIndex++;

					animComponents = itemTemplate.GetComponentsInChildren<Animator>(true);
					foreach (Animator anim in animComponents)
						m_spoilsAnimatorList.Add(anim);
				}
				else if( item.i16Type == NRDataContainer.ItemInfo.eITEM_TYPE.GEAR_TYPE )
				{
					// Not used
				}
				else if( item.i16Type == NRDataContainer.ItemInfo.eITEM_TYPE.CHAR_SHARD )
				{
					// Character shards also send a shard-specific analytics event, and their
					// controls keep the shard ID and amount for the item's own shard display.
					NrTSingleton<Analytics>.Instance.SendBattleShardEconEvent(item.i32UniqueID, item.i32Amount);
					SpriteSheetCommon.SetSoldierShard( itemTemplate, item.i32UniqueID, item.i32Amount, "text/amount_txt",
						"sprite", "img/gear", "mod", "patch", "soldier_shard",
						"soldier_shard/msk/portrait", true, 0 );

					SpoilItem_Controls[] ItemControlLlist = itemTemplate.GetComponentsInChildren<SpoilItem_Controls>(true) as SpoilItem_Controls[];
					foreach(SpoilItem_Controls ctl in ItemControlLlist)
					{
						ctl.m_characterShardId = item.i32UniqueID;
						ctl.m_characterShardCount = item.i32Amount;
						ctl.m_prevCharacterShardCount = -1;
						ctl.m_newCharacterShardCount = -1;
						ctl.m_rewardAnimationCallback = null;
						ctl.m_rewardAnimationEndCallback = EnableExit;
					}

					templateIndex++;

					animComponents = itemTemplate.GetComponentsInChildren<Animator>(true);
					foreach (Animator anim in animComponents)
						m_spoilsAnimatorList.Add(anim);
				}
				else if( item.i16Type == NRDataContainer.ItemInfo.eITEM_TYPE.GEAR_PATCH )
				{
					// Patches are shown by unique ID only; no amount is passed.
					SpriteSheetCommon.SetSpoilPatch(itemTemplate, item.i32UniqueID, "text/amount_txt", "sprite", "mod", "soldier_shard", "patch");

					SpoilItem_Controls[] ItemControlLlist = itemTemplate.GetComponentsInChildren<SpoilItem_Controls>(true) as SpoilItem_Controls[];
					foreach(SpoilItem_Controls ctl in ItemControlLlist)
					{
						ctl.m_characterShardId = -1;
						ctl.m_characterShardCount = -1;
						ctl.m_prevCharacterShardCount = -1;
						ctl.m_newCharacterShardCount = -1;
						ctl.m_rewardAnimationCallback = null;
						ctl.m_rewardAnimationEndCallback = EnableExit;
					}

					templateIndex++;

					animComponents = itemTemplate.GetComponentsInChildren<Animator>(true);
					foreach (Animator anim in animComponents)
						m_spoilsAnimatorList.Add(anim);
				}


				// The template at the current index is activated here for any item type once the
				// index is in range.
				itemTemplate.SetActive(true);
			}
		}

		// One animation per filled slot must finish before EnableExit unlocks the exit button and
		// tabs.
		m_numOfRewards = templateIndex;

		// Percentage of total squad HP left, shown with two decimals; for example, 450 of 600
		// gives "75.00%".
		float fRemainingHpPer = (100f * fHpRemaining / fMaxHpTotal);

		Text textTotal = m_statSpoils.transform.Find("health_reamining/turns_txt").GetComponent<Text>();
		if (textTotal != null)
		{
			textTotal.text = fRemainingHpPer.ToString("n2") + "%";

			Transform starTransH = m_statSpoils.transform.Find("health_reamining/stars");
			GameObject star5	= starTransH.FindChild("star_full").gameObject;
			GameObject star6	= starTransH.FindChild("star_empty").gameObject;

			int iHpRank = m_BasicInfo.HealthRank;
			switch( iHpRank )
			{
				case 0:
					star5.SetActive( false );

					m_extraStar1 = Instantiate(star6) as GameObject;
					m_extraStar1.transform.SetParent(star6.transform.parent, false);
					m_extraStar2 = Instantiate(star6) as GameObject;
					m_extraStar2.transform.SetParent(star6.transform.parent, false);
					break;

				case 1:
					m_extraStar1 = Instantiate(star6) as GameObject;
					m_extraStar1.transform.SetParent(star6.transform.parent, false);
					break;

				case 2:
					m_extraStar1 = Instantiate(star5) as GameObject;
					m_extraStar1.transform.SetParent(star5.transform.parent, false);
					m_extraStar1.transform.SetAsFirstSibling();
					break;

				case 3:
					star6.SetActive( false );

					m_extraStar1 = Instantiate(star5) as GameObject;
					m_extraStar1.transform.SetParent(star5.transform.parent, false);
					m_extraStar2 = Instantiate(star5) as GameObject;
					m_extraStar2.transform.SetParent(star5.transform.parent, false);
					break;

				default:
					Debug.LogError( "Invalid numStars!" );
					break;
			}
		}

		// With at least one filled slot, the exit button and tabs are locked until every reward
		// animation has ended, and PlaySpoilsAnimation is allowed to run.
		if( templateIndex > 0 )
		{
			EnableExit( false );
			m_bSpoilsEnabled = true;
		}
		else
		{
			m_bSpoilsEnabled = false;
			// With no slots filled, the no-spoils label is set to show on defeat and hide on
			// victory.
			m_statSpoils.transform.Find("nospoils_lbl").gameObject.SetActive(!m_bIsVictory);
		}

		// Sends the converted star rank (0 on defeat) along with time, AP and turn counts.
		NrTSingleton<Analytics>.Instance.SendBattleResults(m_bIsVictory, victoryRank, m_BasicInfo.fBattleTime, m_BasicInfo.i32AllyGeneratedAP[0], m_BasicInfo.i32AllyActionPointsUsed[0], m_BasicInfo.iNumTurns);
	}

	// Configure UI for campaign PVP victory/defeat result(s)
	public void ConfigureForBaseRaid()
	{
		// Recorded so that SetupResults can call this method again for the full pass.
		m_battleMode = eVICTORY_DEFEAT_BATTLE_MODE.BASE_RAID_PVP;

		// Reads the outcome from the PvP packet, not m_BasicInfo; 0 counts as victory.
		m_bIsVictory = (m_PVPInfo.i8WinAlly == 0) ? true : false;

		// On the first pass only the camera step runs; the rest waits for SetupResults.
		if( m_bNeedsInit )
		{
			PlayVictoryCamera();
			return;
		}

		m_statNodeDefeat.SetActive(false);

		// Set the victory status
		if( m_bIsVictory )
		{
			NrSound.ImmedatePlay( AudioItemTags.BGM.BATTLE_BGM_PHASE_VICTORY, AudioChannelTags.Channels.BGM );
			m_statPvp.SetActive(true);
		}
		else
		{
			NrSound.ImmedatePlay( AudioItemTags.BGM.BATTLE_BGM_PHASE_DEFEAT, AudioChannelTags.Channels.BGM );

			m_statPlayer.SetActive( true );

			// On defeat the you tab is locked, and the stats and enemy tabs are hidden, so only
			// the player list shows.
			m_tabButtons.transform.Find( "tab_you" ).GetComponent<Toggle>().interactable = false;
			
			Toggle tglStats = m_tabButtons.transform.Find( "tab_stats_spoils" ).GetComponent<Toggle>();
			tglStats.gameObject.SetActive( false );

			m_tabButtons.transform.Find( "tab_enemy" ).gameObject.SetActive( false );
		}

		m_victory.SetActive( m_bIsVictory );
		m_victoryWipe.SetActive( m_bIsVictory );
		m_defeat.SetActive( !m_bIsVictory );
		m_defeatWipe.SetActive( !m_bIsVictory );

		// Base raid shows its rewards in the PvP panel, so the scavenge spoils panel is hidden.
		m_statSpoils.SetActive(false);
		GameObject spoils = m_statPvp.transform.Find("spoils").gameObject;
		m_statPvp.transform.Find("nospoils_lbl").gameObject.SetActive(!m_bIsVictory);
		spoils.SetActive( m_bIsVictory );

		// From here on, PlaySpoilsAnimation and ResumeRewardAnimation drive the PvP spoils
		// animator instead of the scavenge one.
		m_spoilsAnimator = spoils.GetComponent<Animator>();
		m_spoilsAnimator.enabled = false;

		m_bSpoilsEnabled = m_bIsVictory ? true : false;



		// Analytic data
		Int64 solMVPIDAlly = 0;
		Int64 solMVPIDEnemy = 0;
		int victoryRank = 0;

		if( m_bIsVictory )
		{
			Transform StarTransN = m_victory.transform.FindChild("Stars");
			GameObject star = StarTransN.FindChild("Star_Full").gameObject;
			GameObject star2 = StarTransN.FindChild("Star_Empty").gameObject;

			// Same star conversion and wipe choice as in scavenge mode, but using the battle rank
			// from the PvP packet.
			victoryRank = BattleHelper.ConvertMissionRankToStars( m_PVPInfo.i32BattleRank );
			switch( victoryRank )
			{
				case 0:
					star.SetActive( false );

					m_extraStar1 = Instantiate(star2) as GameObject;
					m_extraStar1.transform.SetParent(star2.transform.parent, false);
					m_extraStar2 = Instantiate(star2) as GameObject;
					m_extraStar2.transform.SetParent(star2.transform.parent, false);
					break;

				case 1:
					m_extraStar1 = Instantiate(star2) as GameObject;
					m_extraStar1.transform.SetParent(star2.transform.parent, false);

					m_victoryWipeAnimator.Play("victory_1_campaign");
					break;

				case 2:
					m_extraStar1 = Instantiate(star) as GameObject;
					m_extraStar1.transform.SetParent(star.transform.parent, false);
					star2.transform.SetAsLastSibling();

					m_victoryWipeAnimator.Play("victory_2_campaign");
					break;

				case 3:
					star2.SetActive( false );

					m_extraStar1 = Instantiate(star) as GameObject;
					m_extraStar1.transform.SetParent(star.transform.parent, false);
					m_extraStar2 = Instantiate(star) as GameObject;
					m_extraStar2.transform.SetParent(star.transform.parent, false);

					m_victoryWipeAnimator.Play("victory_3_campaign");
					break;

				default:
					Debug.LogError( "Invalid numStars!" );
					break;
			}
			
			// Player stats tab
			int maxKillsAlly = 0;
			int maxDmgAlly = 0;
			int maxKillsEnemy = 0;
			int maxDmgEnemy = 0;

			foreach( PROTOCOL.GAME.GS_BATTLE_RESULT_SOLDIER sol in m_SolInfoList )
			{
				// MVPs are picked separately for each side among living soldiers: i8Ally 0 counts
				// as the player's side and 1 as the enemy; rows with any other value are ignored.
				// Each side uses the most-kills, then most-damage rule.
				if( sol.i32CurHp > 0 )
				{
					if( sol.i8Ally == 0 )		//my chars
					{
						if( sol.i32Kills > maxKillsAlly )
						{
							maxKillsAlly = sol.i32Kills;
							solMVPIDAlly = sol.SolID;
							maxDmgAlly = sol.i32DmgDealt;
						}
						else if( (sol.i32Kills == maxKillsAlly && sol.i32DmgDealt > maxDmgAlly ) )
						{
							maxDmgAlly = sol.i32DmgDealt;
							solMVPIDAlly = sol.SolID;
						}
					}
					else if( sol.i8Ally == 1 )	//enemy chars
					{
						if( sol.i32Kills > maxKillsEnemy )
						{
							maxKillsEnemy = sol.i32Kills;
							solMVPIDEnemy = sol.SolID;
							maxDmgEnemy = sol.i32DmgDealt;
						}
						else if( (sol.i32Kills == maxKillsEnemy && sol.i32DmgDealt > maxDmgEnemy ) )
						{
							maxDmgEnemy = sol.i32DmgDealt;
							solMVPIDEnemy = sol.SolID;
						}
					}
				}
			}
		}
		else
		{
			m_defeatWipeAnimator.Play("defeat_campaign");
		}

		// Turn stars use the same 0..3 cloning scheme as in scavenge mode, read from the PvP
		// packet.
		Text turns = m_statPvp.transform.Find("turns_used/turns_txt").GetComponent<Text>();
		if (turns != null)
		{
			turns.text = m_PVPInfo.i32NumTurns.ToString();

			Transform starTransT = m_statPvp.transform.Find("turns_used/stars");
			GameObject star3	= starTransT.FindChild("star_full").gameObject;
			GameObject star4	= starTransT.FindChild("star_empty").gameObject;

			int numStars2 = m_PVPInfo.i32TurnRank;
			switch( numStars2 )
			{
				case 0:
					star3.SetActive( false );

					m_extraStar1 = Instantiate(star4) as GameObject;
					m_extraStar1.transform.SetParent(star4.transform.parent, false);
					m_extraStar2 = Instantiate(star4) as GameObject;
					m_extraStar2.transform.SetParent(star4.transform.parent, false);
					break;

				case 1:
					m_extraStar1 = Instantiate(star4) as GameObject;
					m_extraStar1.transform.SetParent(star4.transform.parent, false);
					break;

				case 2:
					m_extraStar1 = Instantiate(star3) as GameObject;
					m_extraStar1.transform.SetParent(star3.transform.parent, false);
					m_extraStar1.transform.SetAsFirstSibling();
					break;

				case 3:
					star4.SetActive( false );

					m_extraStar1 = Instantiate(star3) as GameObject;
					m_extraStar1.transform.SetParent(star3.transform.parent, false);
					m_extraStar2 = Instantiate(star3) as GameObject;
					m_extraStar2.transform.SetParent(star3.transform.parent, false);
					break;

				default:
					Debug.LogError( "Invalid numStars!" );
					break;
			}
		}

		// Defender profile
		m_statPvp.transform.Find("player/exp/lvl").GetComponent<Text>().text = m_PVPInfo.i16DefenderLevel.ToString();
		// Defender name and guild arrive as char arrays and are turned into strings.
		m_statPvp.transform.Find("player/content/player_txt").GetComponent<Text>().text = new string( m_PVPInfo.strDefencerName );
		m_statPvp.transform.Find("player/content/clan_txt").GetComponent<Text>().text = new string( m_PVPInfo.strDefencerGuild );
		m_statPvp.transform.Find("player/raid/txt").GetComponent<Text>().text = m_PVPInfo.i32DefenseRank.ToString();
		m_statPvp.transform.Find("player/gang_rps/rps_txt").GetComponent<Text>().text = TextHelper.GetTextFromRPS( (GAME.eCharRPSType)m_PVPInfo.i32DefenderRPS );
		m_statPvp.transform.Find("player/gang_ovr/ovr_txt").GetComponent<Text>().text = m_PVPInfo.i32DefenderOVR.ToString();

		// The player list includes only i8Ally 0 soldiers, and only their HP feeds the
		// remaining-health stat.
		GameObject mvpTemplate = m_statPlayer.transform.Find("Soldiers/soldier_mvp").gameObject;
		GameObject aliveTemplate = m_statPlayer.transform.Find("Soldiers/soldier_alive").gameObject;
		GameObject deadTemplate = m_statPlayer.transform.Find("Soldiers/soldier_dead").gameObject;
		GameObject emptyTemplate = m_statPlayer.transform.Find("Soldiers/empty").gameObject;
		float fHpRemainingAlly = 0;
		float fMaxHpTotalAlly = 0;
		int allySolCount = 0;
		foreach (PROTOCOL.GAME.GS_BATTLE_RESULT_SOLDIER sol in m_SolInfoList)
		{
			// Enemy rows are skipped here and built into m_statEnemy below.
			if( sol.i8Ally != 0 )
				continue;
			allySolCount++;
			fHpRemainingAlly += sol.i32CurHp;
			fMaxHpTotalAlly += sol.i32MaxHp;

			GameObject solTemplate;
			if (sol.i32CurHp > 0)
			{
				if (solMVPIDAlly == sol.SolID)
				{
					solTemplate = Instantiate(mvpTemplate) as GameObject;	
					solTemplate.transform.SetParent(mvpTemplate.transform.parent, false);
					solTemplate.transform.SetAsFirstSibling();
				}
				else
				{
					solTemplate = Instantiate(aliveTemplate) as GameObject;	
					solTemplate.transform.SetParent(aliveTemplate.transform.parent, false);
					solTemplate.transform.SetSiblingIndex(1);
				}
			}
			else
			{
  				solTemplate = Instantiate(deadTemplate) as GameObject;	
				solTemplate.transform.SetParent(deadTemplate.transform.parent, false);
				solTemplate.transform.SetAsLastSibling();
			}

			solTemplate.transform.Find("kills_txt").GetComponent<Text>().text = sol.i32Kills.ToString();

			if (sol.i32CurHp > 0)
			{
				float fHpPercent = (float)sol.i32CurHp / (float)sol.i32MaxHp;
				solTemplate.transform.Find("HP_bar").GetComponent<Slider>().value = fHpPercent * 100f;

				solTemplate.transform.Find("HP_stat/hp_current").GetComponent<Text>().text = sol.i32CurHp.ToString();
				solTemplate.transform.Find("HP_stat/hp_total").GetComponent<Text>().text = "/" + sol.i32MaxHp.ToString();
			}
			else
			{
				// In PvP, dead rows say "Dead" instead of the wave they fell on.
				solTemplate.transform.Find("killed_txt").GetComponent<Text>().text = "Dead";
			}

			NkSoldierInfo pSolInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetSoldierInfoBySolID(sol.SolID);

			solTemplate.transform.Find("character_txt").GetComponent<Text>().text = pSolInfo.GetName();

			ItemTexture_UGUI charImage = solTemplate.transform.Find("Portrait").gameObject.AddComponent<ItemTexture_UGUI>();
			charImage.SetSolImageTexture( UnityForms.eCharImageType.TYPE_PORTRAITS, sol.CharKind, sol.SolGrade );

			Image classImage = solTemplate.transform.Find("Portrait/icon_class").GetComponent<Image>();
			classImage.sprite = SpriteSheetCommon.GetClassSprite(pSolInfo.GetClassInfo().CLASSCODE);

			Text lvl = solTemplate.transform.Find("lvl_txt").GetComponent<Text>();
			lvl.text = sol.i16Level.ToString();

			for (int i = 1; i <= sol.SolGrade; i++)
			{
				Image starImage = solTemplate.transform.Find("Rank/star_" + i.ToString()).GetComponent<Image>();
				starImage.color = SpriteSheetCommon.GetClassColor(pSolInfo.GetClassInfo().CLASSCODE);
			}
		}
		// Padding counts only allied rows; for example, 5 allies get one empty slot.
		for (int i = allySolCount; i < 6; ++i)
		{
			GameObject solTemplate = Instantiate(emptyTemplate) as GameObject;	
			solTemplate.transform.SetParent(emptyTemplate.transform.parent, false);
		}

		emptyTemplate.SetActive(false);
		mvpTemplate.SetActive(false);
		aliveTemplate.SetActive(false);
		deadTemplate.SetActive(false);

		// enemy
		mvpTemplate = m_statEnemy.transform.Find("Soldiers/soldier_mvp").gameObject;
		// The enemy panel has its own set of templates, cloned in the same way.
		aliveTemplate = m_statEnemy.transform.Find("Soldiers/soldier_alive").gameObject;
		deadTemplate = m_statEnemy.transform.Find("Soldiers/soldier_dead").gameObject;
		emptyTemplate = m_statEnemy.transform.Find("Soldiers/empty").gameObject;
		int enemySolCount = 0;
		foreach (PROTOCOL.GAME.GS_BATTLE_RESULT_SOLDIER sol in m_SolInfoList)
		{
			if( sol.i8Ally != 1 )
				continue;
			
			enemySolCount++;
			
			GameObject solTemplate;
			if (sol.i32CurHp > 0)
			{
				if (solMVPIDEnemy == sol.SolID)
				{
					solTemplate = Instantiate(mvpTemplate) as GameObject;	
					solTemplate.transform.SetParent(mvpTemplate.transform.parent, false);
					solTemplate.transform.SetAsFirstSibling();
				}
				else
				{
					solTemplate = Instantiate(aliveTemplate) as GameObject;	
					solTemplate.transform.SetParent(aliveTemplate.transform.parent, false);
					solTemplate.transform.SetSiblingIndex(1);
				}
			}
			else
			{
				solTemplate = Instantiate(deadTemplate) as GameObject;	
				solTemplate.transform.SetParent(deadTemplate.transform.parent, false);
				solTemplate.transform.SetAsLastSibling();
			}

			solTemplate.transform.Find("kills_txt").GetComponent<Text>().text = sol.i32Kills.ToString();

			// Enemy rows fill the HP bar and HP text even when the soldier is dead, and add "Dead"
			// below them when HP is 0 or less.
			float fHpPercent = (float)sol.i32CurHp / (float)sol.i32MaxHp;
			solTemplate.transform.Find("HP_bar").GetComponent<Slider>().value = fHpPercent * 100f;

			solTemplate.transform.Find("HP_stat/hp_current").GetComponent<Text>().text = sol.i32CurHp.ToString();
			solTemplate.transform.Find("HP_stat/hp_total").GetComponent<Text>().text = "/" + sol.i32MaxHp.ToString();

			if ( sol.i32CurHp <= 0)
			{
				solTemplate.transform.Find("killed_txt").GetComponent<Text>().text = "Dead";
			}

			// Enemy names and classes come from the character-kind table, since these soldiers are
			// not in the player's own soldier records.
			solTemplate.transform.Find("character_txt").GetComponent<Text>().text = NrTSingleton<NrCharKindInfoManager>.Instance.GetName( (int)sol.CharKind );

			ItemTexture_UGUI charImage = solTemplate.transform.Find("Portrait").gameObject.AddComponent<ItemTexture_UGUI>();
			charImage.SetSolImageTexture( UnityForms.eCharImageType.TYPE_PORTRAITS, sol.CharKind, sol.SolGrade );

			Image classImage = solTemplate.transform.Find("Portrait/icon_class").GetComponent<Image>();
			classImage.sprite = SpriteSheetCommon.GetClassSprite(NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo( (int)sol.CharKind ).GetCHARKIND_CLASSINFO().CLASSCODE);

			Text lvl = solTemplate.transform.Find("lvl_txt").GetComponent<Text>();
			lvl.text = sol.i16Level.ToString();

			for (int i = 1; i <= sol.SolGrade; i++)
			{
				Image starImage = solTemplate.transform.Find("Rank/star_" + i.ToString()).GetComponent<Image>();
				NrCharKindInfo pKind = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo( (int)sol.CharKind );
				starImage.color = SpriteSheetCommon.GetClassColor(pKind.GetCHARKIND_CLASSINFO().CLASSCODE);
			}
		}
		// Pads the enemy list to six rows as well.
		for (int i = enemySolCount; i < 6; ++i)
		{
			GameObject solTemplate = Instantiate(emptyTemplate) as GameObject;	
			solTemplate.transform.SetParent(emptyTemplate.transform.parent, false);
		}

		emptyTemplate.SetActive(false);
		mvpTemplate.SetActive(false);
		aliveTemplate.SetActive(false);
		deadTemplate.SetActive(false);

		// Setup rewards
		int si32StolenAmount = 0;

		// The six PvP reward slots are filled by position: the first shows battle points and the
		// next five show the five stolen-resource amounts.
		Text stl1 = m_statPvp.transform.Find("spoils/item_template_1/text/amount_txt").GetComponent<Text>();
		Text stl2 = m_statPvp.transform.Find("spoils/item_template_2/text/amount_txt").GetComponent<Text>();
		Text stl3 = m_statPvp.transform.Find("spoils/item_template_3/text/amount_txt").GetComponent<Text>();
		Text stl4 = m_statPvp.transform.Find("spoils/item_template_4/text/amount_txt").GetComponent<Text>();
		Text stl5 = m_statPvp.transform.Find("spoils/item_template_5/text/amount_txt").GetComponent<Text>();
		Text stl6 = m_statPvp.transform.Find("spoils/item_template_6/text/amount_txt").GetComponent<Text>();

		stl1.text = m_PVPInfo.i32BattlePoints.ToString();
		stl2.text = m_PVPInfo.i32StolenResource1.ToString();
		stl3.text = m_PVPInfo.i32StolenResource2.ToString();
		stl4.text = m_PVPInfo.i32StolenResource3.ToString();
		stl5.text = m_PVPInfo.i32StolenResource4.ToString();
		stl6.text = m_PVPInfo.i32StolenResource5.ToString();

		// An econ event goes out only for each resource type with a positive stolen amount, each
		// under its own fixed ID.
		if( m_PVPInfo.i32StolenResource1 > 0 )
		{
			si32StolenAmount = m_PVPInfo.i32StolenResource1;
			NrTSingleton<Analytics>.Instance.SendPVPRaidEconEvent(40001,si32StolenAmount);
		}
		if( m_PVPInfo.i32StolenResource2 > 0 )
		{
			si32StolenAmount = m_PVPInfo.i32StolenResource2;
			NrTSingleton<Analytics>.Instance.SendPVPRaidEconEvent(40002,si32StolenAmount);
		}
		if( m_PVPInfo.i32StolenResource3 > 0 )
		{
			si32StolenAmount = m_PVPInfo.i32StolenResource3;
			NrTSingleton<Analytics>.Instance.SendPVPRaidEconEvent(40003,si32StolenAmount);
		}
		if( m_PVPInfo.i32StolenResource4 > 0 )
		{
			si32StolenAmount = m_PVPInfo.i32StolenResource4;
			NrTSingleton<Analytics>.Instance.SendPVPRaidEconEvent(40004,si32StolenAmount);
		}
		if( m_PVPInfo.i32StolenResource5 > 0 )
		{
			si32StolenAmount = m_PVPInfo.i32StolenResource5;
			NrTSingleton<Analytics>.Instance.SendPVPRaidEconEvent(40005,si32StolenAmount);
		}

		if( m_PVPInfo.i64StolenSoftCurrency > 0 )
		{
			si32StolenAmount = (int)m_PVPInfo.i64StolenSoftCurrency;
		}

		// Sends the PvP time, AP and turn counts with the converted rank (0 on defeat).
		NrTSingleton<Analytics>.Instance.SendBattleResults(m_bIsVictory, victoryRank, m_PVPInfo.fBattleTime, m_PVPInfo.i32AllyGeneratedAP[0], m_PVPInfo.i32AllyActionPointsUsed[0], m_PVPInfo.i32NumTurns);

		Color redColor = new Color(193f/255f,57f/255f,45f/255f);
		Color greyColor = new Color(218f/255f,218f/255f,218f/255f);

		// ELO CODE
		
		if( m_PVPInfo.i32BattlePoints > 0 )
			m_statPvp.transform.Find("base_raid/win_txt/txt").GetComponent<Text>().text = m_PVPInfo.i32BattlePoints.ToString();
		else
		{
			// Battle points of 0 or below make the win text red and hide the plus sign; the text
			// itself is replaced a few lines below.
			m_statPvp.transform.Find("base_raid/win_txt/txt").GetComponent<Text>().color = redColor;
			m_statPvp.transform.Find("base_raid/win_txt/+").gameObject.SetActive(false);
		}

		// The attack-rank change from the packet is added to the player's stored
		// InfinityBattle_ELO, so each full pass applies it once more.
		int i32EloNow = m_PVPInfo.i32AttackRank;
		NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.InfinityBattle_ELO += i32EloNow;

		// This is the same text object as above, so the rank change replaces any battle-points
		// text. Only the size is written; the sign label carries the direction.
		Text eloText3 = m_statPvp.transform.Find("base_raid/win_txt/txt").GetComponent<Text>();
		eloText3.text = Mathf.Abs(i32EloNow).ToString();
		// A negative change turns the plus label into a red "-": for example, -12 shows as "- 12"
		// in red. A zero change shows grey with no sign. A positive change leaves the colour and
		// sign set by the battle-points check above.
		if( i32EloNow < 0 )
		{
			eloText3.color = redColor;

			Text eloMinus2 = m_statPvp.transform.Find("base_raid/win_txt/+").GetComponent<Text>();
			eloMinus2.text = "-";
			eloMinus2.color = redColor;
		}
		else if( i32EloNow == 0 )
		{
			eloText3.color = greyColor;

			m_statPvp.transform.Find("base_raid/win_txt/+").gameObject.SetActive(false);
		}

		// Remaining-health percentage for allied soldiers only, shown with two decimals next to
		// its rank stars.
		float fRemainingHpPer = (100f * fHpRemainingAlly / fMaxHpTotalAlly);

		Text textTotal = m_statPvp.transform.Find("health_reamining/turns_txt").GetComponent<Text>();
		if (textTotal != null)
		{
			textTotal.text = fRemainingHpPer.ToString("n2") + "%";

			Transform starTransT2 = m_statPvp.transform.Find("health_reamining/stars");
			GameObject star5	= starTransT2.FindChild("star_full").gameObject;
			GameObject star6	= starTransT2.FindChild("star_empty").gameObject;

			// Health rank stars follow the same 0..3 cloning scheme as the other ratings.
			int iHpRank = m_PVPInfo.i32HealthRank;
			switch( iHpRank )
			{
				case 0:
					star5.SetActive( false );

					m_extraStar1 = Instantiate(star6) as GameObject;
					m_extraStar1.transform.SetParent(star6.transform.parent, false);
					m_extraStar2 = Instantiate(star6) as GameObject;
					m_extraStar2.transform.SetParent(star6.transform.parent, false);
					break;

				case 1:
					m_extraStar1 = Instantiate(star6) as GameObject;
					m_extraStar1.transform.SetParent(star6.transform.parent, false);
					break;

				case 2:
					m_extraStar1 = Instantiate(star5) as GameObject;
					m_extraStar1.transform.SetParent(star5.transform.parent, false);
					m_extraStar1.transform.SetAsFirstSibling();
					break;

				case 3:
					star6.SetActive( false );

					m_extraStar1 = Instantiate(star5) as GameObject;
					m_extraStar1.transform.SetParent(star5.transform.parent, false);
					m_extraStar2 = Instantiate(star5) as GameObject;
					m_extraStar2.transform.SetParent(star5.transform.parent, false);
					break;

				default:
					Debug.LogError( "Invalid numStars!" );
					break;
			}
		}

		if( m_bIsVictory )
		{
			m_btnExit = m_buttons.transform.Find("btn_exit").GetComponent<Button>();
			if (m_btnExit != null)
			{
				// On a victory the default close handler is removed so that the exit button goes
				// through the base-swap question first.
				m_btnExit.onClick.RemoveAllListeners();
				m_btnExit.onClick.AddListener(OnClickCloseBaseRaidVictory);
			}
		}
	}

	/// <summary>
	/// Opens the campaign retry dialog; the results dialog itself stays open.
	/// </summary>
	void OnClickRetry()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm( G_ID_UGUI.CAMPAIGN_RETRY_DLG );
	}


	/// <summary>
	/// Handles exit. If a level-up is pending, it hands control to the level-up manager with the
	/// reward pause/resume callback and returns, leaving this dialog open so a later click checks
	/// again. Otherwise it closes the battle simulation popup if open; else it shows the baron node
	/// results and sets the next scene tab; else it clears the middle stage and sets a win or loss
	/// tip on the loading screen. It then closes this dialog in all three cases.
	/// </summary>
	void OnClickClose()
	{
		if (NrTSingleton<LevelUpStorageManager>.Instance.PlayerLeveledUp())
		{
			NrTSingleton<LevelUpStorageManager>.Instance.ValidateLevelUp(ResumeRewardAnimation);
			return;
		}

		Battle_SimulationDlg_UGUI dlgBS = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_SIMULATION_POPUP_DLG) as Battle_SimulationDlg_UGUI;
		BaronNode_BattleResultDlg_UGUI dlgBn = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BARONNODE_BATTLE_RESULTS_DLG) as BaronNode_BattleResultDlg_UGUI;
		if (dlgBS != null)
			dlgBS.Close();
		else if (dlgBn != null)
		{
			dlgBn.Show();
			NrTSingleton<Globals>.Instance.sceneChange = Globals.eDlg.BaronControlTab;
		}
		else
		{
			NrTSingleton<NkClientLogic>.Instance.SetClearMiddleStage();

			LoadingDlg_UGUI dlgLoading = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.DLG_LOADINGPAGE) as LoadingDlg_UGUI;
			if (dlgLoading != null)
			{
				if( m_bIsVictory )
				{
					dlgLoading.SetLoadingScreenText( NrLoadPageScreen.GetRandomLoadingTextTip(NrLoadPageScreen.eLoadingTextType.BATTLE_WIN, string.Empty) );
				}
				else
				{
					dlgLoading.SetLoadingScreenText( NrLoadPageScreen.GetRandomLoadingTextTip(NrLoadPageScreen.eLoadingTextType.BATTLE_LOSS, string.Empty) );
				}
			}
		}

		Close();
	}

	/// <summary>
	/// Closes straight away when the packet says no base swap is on offer; otherwise it asks with a
	/// yes/no box whose answers go to BaseSwapRequested or BaseSwapDeclined.
	/// </summary>
	void OnClickCloseBaseRaidVictory()
	{
		if( m_PVPInfo.bNoBaseSwap )
		{
			OnClickClose();
		}
		else
		{
			MsgBoxDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm( G_ID_UGUI.MSGBOX_DLG ) as MsgBoxDlg_UGUI;
			dlg.SetButtonText( MsgBoxDlg_UGUI.eButtonText_Type.BtnTextType_YesNo );
			dlg.SetMsg( BaseSwapRequested, null, BaseSwapDeclined, null, "Base Swap", "Do you want to swap bases with your opponent?", eMsgType.MB_OK_CANCEL);
		}
	}


	/// <summary>
	/// Sends a swap request with choice 1 and leaves the dialog open; SwapComplete closes it when
	/// called.
	/// </summary>
	void BaseSwapRequested( object obj )
	{
		PROTOCOL.GAME.GS_BATTLE_BASESWAP_REQ kReq = new PROTOCOL.GAME.GS_BATTLE_BASESWAP_REQ();
		kReq.nChoice = 1;
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_BATTLE_BASESWAP_REQ, kReq );
	}


	/// <summary>
	/// Sends choice 0 and then goes through the normal close path, including its level-up check.
	/// </summary>
	void BaseSwapDeclined( object obj )
	{
		PROTOCOL.GAME.GS_BATTLE_BASESWAP_REQ kReq = new PROTOCOL.GAME.GS_BATTLE_BASESWAP_REQ();
		kReq.nChoice = 0;
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_BATTLE_BASESWAP_REQ, kReq );

		OnClickClose();
	}


	/// <summary>
	/// Public close entry for the accepted-swap path; it uses the same logic as the exit button.
	/// </summary>
	public void SwapComplete()
	{
		OnClickClose();
	}


	/// <summary>
	/// Shows or hides the player list as the characters tab changes.
	/// </summary>
	void OnToggleCharacters( bool isActive )
	{
		m_statPlayer.SetActive( isActive );
	}


	/// <summary>
	/// Shows or hides the stat panel for the current mode. The first time that panel is left while
	/// visible, every active animator under it is disabled, the spoils sound object is turned off,
	/// and m_spoilsAnimatorIsOff stops this from repeating. Outside PvP and node modes, a pending
	/// level-up is also passed to the level-up manager at that point.
	/// </summary>
	void OnToggleStats( bool isActive )
	{
		if(m_battleMode == eVICTORY_DEFEAT_BATTLE_MODE.BASE_RAID_PVP )
		{
			if( m_statPvp.activeSelf && isActive == false && m_spoilsAnimatorIsOff == false )
			{
				Animator animatorTemp = m_statPvp.GetComponent<Animator>() as Animator;
				if (animatorTemp != null)
				{
					animatorTemp.enabled = false;
				}

				// GetComponentsInChildren without includeInactive returns animators on active
				// objects only, including one on the panel itself.
				Animator[] anims = m_statPvp.GetComponentsInChildren<Animator>();
				foreach (Animator anim in anims)
				{
					anim.enabled = false;
				}

				m_controls.m_sndSpoils.SetActive(false);

				m_spoilsAnimatorIsOff = true;
			}

			m_statPvp.SetActive(isActive);
		}
		else if(m_battleMode == eVICTORY_DEFEAT_BATTLE_MODE.RESOURCE_NODE )
		{
			// Node mode only toggles its panel; it has no spoils animation to stop.
			m_statNode.SetActive( isActive );
		}
		else
		{
			if( m_statSpoils.activeSelf && isActive == false && m_spoilsAnimatorIsOff == false )
			{
				Animator animatorTemp = m_statSpoils.GetComponent<Animator>() as Animator;
				if (animatorTemp != null)
				{
					animatorTemp.enabled = false;
				}

				Animator[] anims = m_statSpoils.GetComponentsInChildren<Animator>();
				foreach (Animator anim in anims)
				{
					anim.enabled = false;
				}

				if( NrTSingleton<LevelUpStorageManager>.Instance.PlayerLeveledUp() )
				{
					NrTSingleton<LevelUpStorageManager>.Instance.ValidateLevelUp( ResumeRewardAnimation );
				}

				m_controls.m_sndSpoils.SetActive(false);

				m_spoilsAnimatorIsOff = true;
			}

			m_statSpoils.SetActive(isActive);
		}
	}


	void OnToggleYou( bool isActive )
	{
		m_statPlayer.SetActive( isActive );
	}


	void OnToggleEnemy( bool isActive )
	{
		m_statEnemy.SetActive( isActive );
	}


	/// <summary>
	/// Searches the whole subtree, inactive objects and root included, and returns the first object
	/// whose name matches exactly, or null if none does. Unlike Transform.Find, it takes a bare
	/// name, not a path.
	/// </summary>
	GameObject FindChild(Transform root, string childName)
	{
		Transform[] childTransforms = root.GetComponentsInChildren<Transform>(true);
		foreach(Transform transform in childTransforms)
		{
			if (transform.name.Equals(childName)) 
			{
				return transform.gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// On a victory, plays the victory animation on each character in the list returned by
	/// GetAllyCharList(0); on a defeat it does nothing.
	/// </summary>
	public void PlayVictoryAnimations()
	{
		if (m_bIsVictory == true)
		{
			List<NkBattleChar> allyList = NrTSingleton<NkBattleCharManager>.Instance.GetAllyCharList(0);			// main characters

			foreach (NkBattleChar allyBattleChar in allyList)
			{
			    allyBattleChar.m_k3DChar.GetCharAnimator().PlayVictoryAnimation();
			}
		}
	}


	/// <summary>
	/// First-pass step called by each Configure method. On a victory it plays the ally victory
	/// animations, hides HP bars and frames the camera on the allies with the fixed angle, timing
	/// and offsets below, while the 1.5 s wait from SetComponent runs. On a defeat it moves
	/// m_fEndTime one second into the past, so Update runs SetupResults on the next frame with no
	/// wait.
	/// </summary>
	public void PlayVictoryCamera()
	{
		if (m_bIsVictory == true)
		{
			List<NkBattleChar> allyList = NrTSingleton<NkBattleCharManager>.Instance.GetAllyCharList(0);			// main characters

			float angle = 1.6f;
			float panTime = 0.1f;
			float zoomTime = 1.3f;
			float zoomInTime = 1f;
			Vector3 vFinalPosRel = new Vector3(-4.5f, -3, 3.2f);
			Vector3 vFinalTarRel = new Vector3(-1, 0.8f, 1);

			PlayVictoryAnimations();

			Battle.BATTLE.HideAllHpBars();
			DynamicCamera.FrameCameraForVictory(allyList, null, angle, panTime, zoomTime, zoomInTime, vFinalPosRel, vFinalTarRel);
		}
		else
			m_fEndTime = Time.time - 1f;
	}
}
