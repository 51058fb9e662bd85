/*
 * Drives the battle records dialog. It loads a panel, builds one toggle row per received battle
 * log and, when a row is switched on, stores that log and requests its detail record from the
 * server. OnSubData then fills the result window from the detail values and the stored log, so a
 * row must have been selected first. Victory is judged against the person whose logs were sent
 * (m_ack), while the scout and revenge checks compare against the local character. While the
 * selected match is a matchmaking one, Update recomputes the revenge button and countdown every
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PROTOCOL;
using PROTOCOL.GAME;

public class BattleLogDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Component on the instantiated panel. It stays null until InitializeComponent runs, so
	/// SetComponent and the handlers must come after it.
	/// </summary>
	BattleLogDlg_Control m_control = null;

	/// <summary>
	/// Last logs reply. Its i64PersonID decides whose side each log is viewed from, so it must be
	/// set before any row is built or any detail is shown.
	/// </summary>
	PROTOCOL.GAME.GS_BATTLE_LOGS_ACK m_ack = null;
	PROTOCOL.GAME.GS_INFIBATTLE_RECORD_SUBDATA_ACK m_subdata = null;
	/// <summary>
	/// Log of the row currently switched on. The scout lambda, the revenge click and OnSubData all
	/// read it.
	/// </summary>
	GAME.BATTLE_LOG m_currLog = null;
	/// <summary>
	/// Set by OnSubData when detail value 33 is zero. It gates the per-frame revenge refresh.
	/// </summary>
	bool m_bIsMatchmakingMatch = false;

	/// <summary>
	/// Star clones added next to the base stars. They are destroyed and rebuilt on each detail
	/// reply so repeated replies don't accumulate stars.
	/// </summary>
	GameObject m_extraStar1 = null;
	GameObject m_extraStar2 = null;

	/// <summary>
	/// Rows cloned from the scroll template, in log order. Index 0 is switched on after building.
	/// </summary>
	List<GameObject> m_vScrollObjects = new List<GameObject>();

	long m_SecondsInDay = 86400; // 24 hours * 60 minutes * 60 seconds

	/// <summary>
	/// Tint for a row's attack/defence icon on a win. m_clrLoss tints losses and also negative ELO
	/// changes.
	/// </summary>
	Color m_clrWin = new Color(0.192f, 0.666f, 0.588f);
	Color m_clrLoss = new Color(0.8f, 0.2f, 0.133f);

	public override void	InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Social/Battle_Records", FormLayer_UGUI.MAIN);
		m_control = this.Panel.GetComponent<BattleLogDlg_Control>();
	}
	public override void
	SetComponent()
	{
		// The local character's name replaces the placeholder in the footer text.
		var charpersoninfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		m_control.m_lblScrollFooter.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203059").Replace(
			"[PLAYERNAMEHERE]",
			charpersoninfo.GetCharName()
		);

		m_control.m_objScrollTemplate.SetActive(false);

		// Hides the result window until a row is selected.
		SetupInfo(null);

		m_control.m_lblMySquad.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33364"); 
		m_control.m_lblEnemySquad.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33365"); 

		m_control.m_btnClose.onClick.AddListener(Close);
		m_control.m_btnRevengeAttack.onClick.AddListener(OnClickRevengeAttack);
		m_control.m_btnScout.onClick.AddListener(() =>
		{
			// Picks whichever side of the selected log is not the local character. If the defender
			// matches or neither side matches, the attacker is chosen.
			long myPersonId = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;
			long otherPersonId;
			if (m_currLog.i64AttackerPersonID == myPersonId)
			{
				otherPersonId = m_currLog.i64DefencePersonID;
			}
			else
			{
				otherPersonId = m_currLog.i64AttackerPersonID;
			}
			OnClickScout(otherPersonId);
		});
	}

	public override void
	Update()
	{
		base.Update();

		// Runs every frame so the countdown stays current and the button hides once the window
		// passes.
		UpdateRevengeAttack();
	}

	void UpdateRevengeAttack()
	{
		if (m_bIsMatchmakingMatch)
		{
			SetupRevengeAttack(m_currLog);
		}
	}

	void OnClickRevengeAttack()
	{
		if (m_currLog == null)
		{
			return;
		}

		// The request is sent only for logs with a positive attacker ID. The attacker becomes the
		// desired target, and the log's record ID is attached.
		if (m_currLog.i64AttackerPersonID > 0)
		{
			PROTOCOL.GAME.GS_INFIBATTLE_MATCH_REQ req = new PROTOCOL.GAME.GS_INFIBATTLE_MATCH_REQ();
			req.i8Mode = 2;
			req.i64InfinityBattleRecordID = m_currLog.i64RecordID;
			req.i64DesiredTargetPersonID = m_currLog.i64AttackerPersonID;
			req.i8IsFriendlyBattle = 0;
			SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_INFIBATTLE_MATCH_REQ, req);
		}
	}

	public void ProcessBattleLogsAck(
		PROTOCOL.GAME.GS_BATTLE_LOGS_ACK ack,
		List<GAME.BATTLE_LOG> vBattleLogList)
	{
		m_ack = ack;

		// The char arrays are fixed-size and zero-padded, so trailing NULs are trimmed before
		// display.
		string szPersonName = new string(ack.szCharName).TrimEnd(new char[1] { '\0' });
		string szClanName = new string(ack.szClanName).TrimEnd(new char[1] { '\0' });

		m_control.m_txtHeader.text = szPersonName + " Battle Logs";


		// The template is turned on so the clones start active, then turned off again so only the
		// clones show.
		m_control.m_objScrollTemplate.SetActive(true);

		for (int i = 0; i < vBattleLogList.Count; ++i)
		{
			GameObject go = UnityEngine.Object.Instantiate<GameObject>(m_control.m_objScrollTemplate);
			// Parented under the template's parent so each row sits in the same scroll content.
			go.transform.SetParent(m_control.m_objScrollTemplate.transform.parent);

			m_vScrollObjects.Add(go);
			SetupScrollSlot(go, vBattleLogList[i]);			
		}

		m_control.m_objScrollTemplate.SetActive(false);

		// Switching the first row on fires its onValueChanged listener, which selects that log and
		// sends the first detail request.
		if (m_vScrollObjects.Count > 0)
		{
			m_vScrollObjects[0].GetComponent<UnityEngine.UI.Toggle>().isOn = true;
		}
	}

	public void OnSubData(PROTOCOL.GAME.GS_INFIBATTLE_RECORD_SUBDATA_ACK ack)
	{
		// Expects m_currLog and m_ack to be set, since both are dereferenced below.
		PROTOCOL.GAME.GS_INFIBATTLE_RECORD_SUBDATA_ACK ackSubData = m_subdata = ack;
		GAME.BATTLE_LOG log = m_currLog;

		// load up detailed results
		// numbers in info pane
		m_control.m_txtAmmo.text = ackSubData.i64SubDataValue[1].ToString();
		m_control.m_txtArmor.text = ackSubData.i64SubDataValue[2].ToString();
		m_control.m_txtMeds.text = ackSubData.i64SubDataValue[3].ToString();
		m_control.m_txtExplosives.text = ackSubData.i64SubDataValue[4].ToString();		

		// add extra star objects
		bool bIsVictory = false;
		if (log.ui8WinType == 0 && log.i64AttackerPersonID == m_ack.i64PersonID || // attacking won
			log.ui8WinType == 1 && log.i64DefencePersonID == m_ack.i64PersonID)    // defending won
		{
			bIsVictory = true;
		}
		else
		{
			bIsVictory = false;
		}

		// Detail value 32 is converted to a star count of 0 to 3. The layout below shows three
		// stars built from one base full star, one base empty star and up to two clones.
		int iNumStars = BattleHelper.ConvertMissionRankToStars((int)ackSubData.i64SubDataValue[32]);

		if (m_extraStar1 != null)
		{
			GameObject.Destroy(m_extraStar1);
		}
		if (m_extraStar2 != null)
		{
			GameObject.Destroy(m_extraStar2);
		}

		m_control.m_objStarFull.SetActive(true);
		m_control.m_objStarEmpty.SetActive(true);

		// Example: for 2 stars, both bases stay, a full clone is added (SetParent places it last),
		// and the empty base is then moved after it, giving full, full, empty. For 0, the full
		// base is hidden and two empty clones are added. For 3, the empty base is hidden and two
		// full clones are added.
		switch (iNumStars)
		{
			case 0:
				m_control.m_objStarFull.SetActive(false);
				m_extraStar1 = UnityEngine.Object.Instantiate<GameObject>(m_control.m_objStarEmpty);
				m_extraStar1.transform.SetParent(m_control.m_objStarEmpty.transform.parent, false);
				m_extraStar2 = UnityEngine.Object.Instantiate<GameObject>(m_control.m_objStarEmpty);
				m_extraStar2.transform.SetParent(m_control.m_objStarEmpty.transform.parent, false);
				break;

			case 1:
				m_extraStar1 = UnityEngine.Object.Instantiate<GameObject>(m_control.m_objStarEmpty);
				m_extraStar1.transform.SetParent(m_control.m_objStarEmpty.transform.parent, false);
				break;

			case 2:
				m_extraStar1 = UnityEngine.Object.Instantiate<GameObject>(m_control.m_objStarFull);
				m_extraStar1.transform.SetParent(m_control.m_objStarFull.transform.parent, false);
				m_control.m_objStarEmpty.transform.SetAsLastSibling();
				break;

			case 3:
				m_control.m_objStarEmpty.SetActive(false);
				m_extraStar1 = UnityEngine.Object.Instantiate<GameObject>(m_control.m_objStarFull);
				m_extraStar1.transform.SetParent(m_control.m_objStarFull.transform.parent, false);
				m_extraStar2 = UnityEngine.Object.Instantiate<GameObject>(m_control.m_objStarFull);
				m_extraStar2.transform.SetParent(m_control.m_objStarFull.transform.parent, false);
				break;

			// Out-of-range counts only log an error, leaving both base stars visible.
			default:
				Debug.LogError("Invalid numStars!");
				break;
		}
		
		// player/enemy info
		string szPlayerName = string.Empty;
		string szClanName = string.Empty;
		int playerLevel = -1;
		int playerOldELO = -1;
		int playerRating = -1;
		int playerRPS = -1;
		
		string szEnemyName = string.Empty;
		string szEnemyClanName = string.Empty;
		int enemyLevel = -1;
		int enemyOldELO = -1;
		int enemyWins = -1;
		int enemyRPS = -1;

		// The side is chosen against m_ack's person, not the local character. Detail values 28-29
		// belong to the attacker and 30-31 to the defender, so they swap with the side.
		if (log.i64AttackerPersonID == m_ack.i64PersonID) // player is attacker 
		{
			szPlayerName = new string(log.szAttackerCharName).TrimEnd(new char[1] { '\0' });
			szClanName = new string(log.szAttackerClanName).TrimEnd(new char[1] { '\0' });
			playerLevel = log.i16AttackerLevel;
			playerOldELO = (int)log.i64AttackerOldELO;
			playerRating = (int)ackSubData.i64SubDataValue[28];
			playerRPS = (int)ackSubData.i64SubDataValue[29];

			szEnemyName = new string(log.szDefenceCharName).TrimEnd(new char[1] { '\0' });
			szEnemyClanName = new string(log.szDefenceClanName).TrimEnd(new char[1] { '\0' });
			enemyLevel = log.i16DefenceLevel;
			enemyOldELO = (int)log.i64DefenceOldELO;
			enemyWins = (int)ackSubData.i64SubDataValue[30];
			enemyRPS = (int)ackSubData.i64SubDataValue[31];

			// show stars on victory plaque when the player is the attacker
			Transform tfStars = m_control.m_objVictory.transform.Find("Stars");
			if (tfStars != null)
			{
				tfStars.gameObject.SetActive(true);
			}
		}
		else // player is defender
		{
			szPlayerName = new string(log.szDefenceCharName).TrimEnd(new char[1] { '\0' });
			szClanName = new string(log.szDefenceClanName).TrimEnd(new char[1] { '\0' });
			playerLevel = log.i16DefenceLevel;
			playerOldELO = (int)log.i64DefenceOldELO;
			playerRating = (int)ackSubData.i64SubDataValue[30];
			playerRPS = (int)ackSubData.i64SubDataValue[31];

			szEnemyName = new string(log.szAttackerCharName).TrimEnd(new char[1] { '\0' });
			szEnemyClanName = new string(log.szAttackerClanName).TrimEnd(new char[1] { '\0' });
			enemyLevel = log.i16AttackerLevel;
			enemyOldELO = (int)log.i64AttackerOldELO;
			enemyWins = (int)ackSubData.i64SubDataValue[28];
			enemyRPS = (int)ackSubData.i64SubDataValue[29];

			// hide stars on victory plaque when the player is the defender
			Transform tfStars = m_control.m_objVictory.transform.Find("Stars");
			if (tfStars != null)
			{
				tfStars.gameObject.SetActive(false);
			}
		}

		// cache references to UI elements
		Text PlayerName = m_control.m_objPlayerInfo.transform.Find("player/info/player_txt").GetComponent<Text>();
		Text PlayerClan = m_control.m_objPlayerInfo.transform.Find("player/info/clan_txt").GetComponent<Text>();
		Text PlayerLevel = m_control.m_objPlayerInfo.transform.Find("player/level/lvl_txt").GetComponent<Text>();
		Text PlayerOldElo = m_control.m_objPlayerInfo.transform.Find("base_raid/win_txt").GetComponent<Text>();
		Text PlayerRating = m_control.m_objPlayerInfo.transform.Find("gang_ovr/ovr_txt").GetComponent<Text>();
		Text PlayerRPS = m_control.m_objPlayerInfo.transform.Find("gang_rps/rps_txt").GetComponent<Text>();
		Image PlayerRPSIcon = m_control.m_objPlayerInfo.transform.Find("gang_rps/rps_icon").GetComponent<Image>();

		Text EnemyName = m_control.m_objEnemyInfo.transform.Find("player/info/player_txt").GetComponent<Text>();
		Text EnemyClan = m_control.m_objEnemyInfo.transform.Find("player/info/clan_txt").GetComponent<Text>();
		Text EnemyLevel = m_control.m_objEnemyInfo.transform.Find("player/level/lvl_txt").GetComponent<Text>();
		Text EnemyWins = m_control.m_objEnemyInfo.transform.Find("base_raid/win_txt").GetComponent<Text>();
		Text EnemyRating = m_control.m_objEnemyInfo.transform.Find("gang_ovr/ovr_txt").GetComponent<Text>();
		Text EnemyRPS = m_control.m_objEnemyInfo.transform.Find("gang_rps/rps_txt").GetComponent<Text>();
		Image EnemyRPSIcon = m_control.m_objEnemyInfo.transform.Find("gang_rps/rps_icon").GetComponent<Image>();

		// show the appropriate plaque
		m_control.m_objVictory.SetActive(bIsVictory);
		m_control.m_objSpoilsWin.SetActive(bIsVictory);
		m_control.m_objDefeat.SetActive(!bIsVictory);
		m_control.m_objSpoilsLose.SetActive(!bIsVictory);

		// assign player/enemy info
		PlayerName.text = szPlayerName;
		PlayerClan.text = szClanName;
		PlayerLevel.text = playerLevel.ToString();
		PlayerOldElo.text = playerOldELO.ToString();
		PlayerRating.text = playerRating.ToString();
		// The stored RPS integer is cast to the enum for both the label and the icon sprite.
		PlayerRPS.text = TextHelper.GetTextFromRPS((GAME.eCharRPSType)playerRPS);
		PlayerRPSIcon.sprite = SpriteSheetCommon.GetRPSSprite((GAME.eCharRPSType)playerRPS);
		
		EnemyName.text = szEnemyName;
		EnemyClan.text = szEnemyClanName;
		EnemyLevel.text = enemyLevel.ToString();
		EnemyWins.text = enemyOldELO.ToString();
		EnemyRating.text = enemyWins.ToString();
		EnemyRPS.text = TextHelper.GetTextFromRPS((GAME.eCharRPSType)enemyRPS);
		EnemyRPSIcon.sprite = SpriteSheetCommon.GetRPSSprite((GAME.eCharRPSType)enemyRPS);

		// Zero in value 33 marks a matchmaking match. In that case the revenge state is computed
		// now and refreshed each frame; otherwise the revenge button is hidden.
		if (ack.i64SubDataValue[33] == 0)
		{		
			m_bIsMatchmakingMatch = true;
			SetupRevengeAttack(log);
		}
		else
		{
			m_bIsMatchmakingMatch = false;
			m_control.m_btnRevengeAttack.gameObject.SetActive(false);
		}
		
	}

	void SetupScrollSlot(GameObject go, GAME.BATTLE_LOG log)
	{
		var toggle = go.GetComponent<UnityEngine.UI.Toggle>();
		// Each row captures its own log, so selecting the row passes that log on.
		toggle.onValueChanged.AddListener((bool isOn) => {
			OnLogToggle(isOn, log);
		});

		var szOtherNameText = go.transform.Find("base/info/name_txt").GetComponent<Text>();
		var szOtherClanText = go.transform.Find("base/info/clan_txt").GetComponent<Text>();
		var dateText = go.transform.Find("base/date_txt").GetComponent<Text>();
		var eloText = go.transform.Find("base/base_raid/score/txt").GetComponent<Text>();
		var typeImage = go.transform.Find("base/type_img").GetComponent<UnityEngine.UI.Image>();

		bool bIsVictory = false;
		// Same win rule as in OnSubData: win type 0 with the viewed person attacking, or type 1
		// with them defending.
		if (log.ui8WinType == 0 && log.i64AttackerPersonID == m_ack.i64PersonID || // attacking won
			log.ui8WinType == 1 && log.i64DefencePersonID == m_ack.i64PersonID)    // defending won
		{
			bIsVictory = true;
		}
		else
		{
			bIsVictory = false;
		}

		// Shows the opponent's name and clan, plus an attack or defence icon, from the viewed
		// person's side.
		if (log.i64AttackerPersonID == m_ack.i64PersonID) // player is attacker 
		{
			szOtherNameText.text = new string(log.szDefenceCharName).TrimEnd(new char[1] { '\0' });
			szOtherClanText.text = new string(log.szDefenceClanName).TrimEnd(new char[1] { '\0' });

			typeImage.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_icon_Squad_Atk",
				SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		}
		else
		{
			szOtherNameText.text = new string(log.szAttackerCharName).TrimEnd(new char[1] { '\0' });
			szOtherClanText.text = new string(log.szAttackerClanName).TrimEnd(new char[1] { '\0' });

			typeImage.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_icon_Squad_Def",
				SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		}
		typeImage.color = bIsVictory ? m_clrWin : m_clrLoss;

		// Current Unix time in seconds, taken from UtcNow. The log's battle time is subtracted
		// from it to get the age, which is truncated to int.
		long lLogTime = System.Convert.ToInt64((System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds);
		long lTimeSince = (int)(lLogTime - log.i64BatleTime);

		string szTimeSince = string.Empty;
		// The age is formatted by TextHelper and substituted into the "timestring" parameter of
		// the interface text.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(
			ref szTimeSince,
			NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("600180"),
			"timestring",
			TextHelper.SecondsToTimeLeft((int)lTimeSince, false));

		dateText.text = szTimeSince;

		// The delta is new ELO minus old ELO for the viewed person's side. For example, 1200 to
		// 1212 shows "+12", a drop shows "-N" in the loss color, and zero shows "0" untinted.
		long eloDelta = 0;
		if (log.i64AttackerPersonID == m_ack.i64PersonID) // player is attacker
		{
			eloDelta = log.i64AttackerNewELO - log.i64AttackerOldELO;
		}
		else
		{
			eloDelta = log.i64DefenceNewELO - log.i64DefenceOldELO;
		}

		if (eloDelta > 0)
		{
			eloText.text = "+" + eloDelta.ToString();
		}
		else
		{
			eloText.text = eloDelta.ToString();
			if (eloDelta < 0)
			{
				eloText.color = m_clrLoss;
			}
		}
	}

	void SetupReplay(GAME.BATTLE_LOG log)
	{

	}

	void SetupRevengeAttack(GAME.BATTLE_LOG log)
	{
		// The log is null before any row is selected, and nothing is changed then.
		if (log == null)
		{
			return;
		}

		// prepare some common values
		long curTime = PublicMethod.GetCurTime();
		long elapsedSeconds = 0;

		// Elapsed time stays zero if the clock is behind the battle time, so it never goes
		// negative.
		if (curTime > log.i64BatleTime)
		{
			elapsedSeconds = curTime - log.i64BatleTime;
		}

		NrPersonInfoUser playerCharPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);

		// The attacker is compared with the local character, while victory is judged against
		// m_ack's person.
		bool bIsPlayerAttacker = log.i64AttackerPersonID == playerCharPersonInfo.GetPersonID();
		bool bIsPlayerVictor = log.ui8WinType == 0 && log.i64AttackerPersonID == m_ack.i64PersonID || log.ui8WinType == 1 && log.i64DefencePersonID == m_ack.i64PersonID;

		bool bHasBeenRetaliatedAgainst = log.ui8HasRetaliated == 1;

		// check to see if the player can attack their assailant again
		bool bCanPlayerAttackAssailantAgain = false;

		// a few things to check to see if it's revengeable
		// 1) Player was not the attacker
		// 2) Player was not the victor
		// 3) Battle has not been counter-attacked yet
		// 4) Battle was not too long ago(to avoid having log expiration and date overlapping)

		long DaysFromSec = PublicMethod.GetDayFromSec(elapsedSeconds);
		long HoursFromSec = PublicMethod.GetHourFromSec(elapsedSeconds);

		// Expiry window in hours, read from a common constant. MaxDays is the same window
		// expressed through GetDayFromSec.
		long MaxHours = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.CC_PVPLOG_EXPIRE_TIME_HOUR);
		long MaxDays = PublicMethod.GetDayFromSec(MaxHours * 60 * 60); // convert Max Hours to Days

		// Revenge is offered only when the local character did not attack, the viewed person did
		// not win, no retaliation is recorded, and both the day and hour values are under the
		// window.
		if (!bIsPlayerAttacker && !bIsPlayerVictor &&
			!bHasBeenRetaliatedAgainst &&
			DaysFromSec < MaxDays &&
			HoursFromSec < MaxHours)
		{
			bCanPlayerAttackAssailantAgain = true;
		}

		if (bCanPlayerAttackAssailantAgain)
		{
			m_control.m_btnReplay.gameObject.SetActive(false);
			m_control.m_btnRevengeAttack.gameObject.SetActive(true);

			// convert max hours to how much time is left until the next count down begins
			// ex 24 hours - 1 hour ago = 23 hours countdowm
			long maxSeconds = MaxHours * 60 * 60;
			// Example: a 24-hour window with one hour elapsed leaves 82800 seconds.
			long secondsRemaining = maxSeconds - elapsedSeconds;

			long MinutesFromSec = PublicMethod.GetMinuteFromSec(secondsRemaining);
			long HoursFromSecForCountdown = PublicMethod.GetHourFromSec(secondsRemaining);

			// Minutes below 10 get a leading zero, so 23 hours and 5 minutes reads "23:05".
			string minuteString = MinutesFromSec < 10 ? "0" : string.Empty;
			m_control.m_txtRevengeAttackTime.text = string.Format("{0}:{1}{2}", HoursFromSecForCountdown, minuteString, MinutesFromSec);
			m_control.m_txtRevengeAttackTime.gameObject.SetActive(true);
		}
		else
		{
			// no replay for now
			m_control.m_btnReplay.gameObject.SetActive(false);
			// Replay is hidden in both branches.
			m_control.m_btnRevengeAttack.gameObject.SetActive(false);
		}
	}

	void SetupInfo(GAME.BATTLE_LOG log)
	{
		// The result window is visible only while a log is selected.
		m_control.m_resultWindow.SetActive(log != null);

		if (log == null)
		{
			return;
		}
	}

	void OnLogToggle(bool isOn, GAME.BATTLE_LOG log)
	{
		// Deselection events are ignored; only the row being switched on updates the state.
		if (!isOn)
		{
			return;
		}

		m_currLog = log;

		SetupInfo(log);
		SetupReplay(log);

		// Detail request for the selected log's record ID. OnSubData reads the reply together with
		// m_currLog.
		PROTOCOL.GAME.GS_INFIBATTLE_RECORD_SUBDATA_REQ req = new PROTOCOL.GAME.GS_INFIBATTLE_RECORD_SUBDATA_REQ();
		req.i64InfinityBattleRecordID = log.i64RecordID;
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_INFIBATTLE_RECORD_SUBDATA_REQ, req);
	}

	void OnClickScout(long targetPersonId)
	{
		// Negative IDs are ignored.
		if (targetPersonId < 0) { return; }

		// Is the other person in my valley?
		TerritoryViewDlg_UGUI territoryView = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
		GameObject perspCameraObject = GameObject.Find("Main Camera");
		PerspTouchCamera perspTouchCamera = perspCameraObject.GetComponent<PerspTouchCamera>();
		// Needs the territory view form and a PerspTouchCamera on the object named "Main Camera".
		if (territoryView == null || perspTouchCamera == null) { return; }

		// Targets not present in the territory view only get a notify message.
		if (!territoryView.ContainsPerson(targetPersonId))
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6012"),
				SYSTEM_MESSAGE_TYPE.EXCLAMATION_1);
			return;
		}

		// Open the profile after the pan completes
		G_ID_UGUI[] formsToClose = { G_ID_UGUI.PROFILE_ENEMY_DLG, G_ID_UGUI.TERRITORY_VIEW_DLG };
		// Forms are closed through CloseAllAfter keyed on the main HUD, passing the enemy profile
		// and territory view IDs, before panning starts.
		NrTSingleton<FormsManager_UGUI>.Instance.CloseAllAfter(G_ID_UGUI.MAIN_HUD_DLG, formsToClose);
		territoryView.PanToPlayerByPersonId(targetPersonId, false, 0f, 0f);
		// The pan state is read right after the call; if panning is off, no profile listener is
		// added.
		if (!territoryView.m_pan_enabled) { return; } // Didn't pan; don't add the event

		// Successfully panning
		territoryView.m_panStoppedEvent.AddListener(() =>
		{
			territoryView.ActivatePlayerProfile(targetPersonId);
		});

		PlayDlgAnimator("profile_out");
	}
}
