/*
 * Shows the local player's PvP battle history as a dialog with summary statistics and one row per
 * recorded battle. A caller fills it by passing aggregate stats to SetStats, adding records with
 * AddRecord and then calling Refresh, which clones a victory or defeat row template for each
 * record. m_records and m_recordGameObjects are kept index-aligned, which lets Update re-scan each
 * row every frame to redraw its elapsed time and revenge countdown. Row buttons send server
 * requests for retaliation info, replays or per-battle detail. The first qualifying unseen taunt
 * can pop up a separate taunt dialog while rows are built.
 */
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityForms;

public class PVP_BattleRecordsDlg_UGUI : Form_UGUI
{
	private Button m_btnBack;

	private Button m_btnAccolades;

	private Text m_lblNoBattles;

	private Text m_txtFirstBattle;

	private Text m_txtRegionRank;

	private Text m_txtOverallRank;

	private Text m_txtAttackVictories;

	private Text m_txtDefenseVictories;

	private Text m_txtTotalBattles;

	private Text m_txtBattleRatio;

	private Text m_txtSurvivorKills;

	private Text m_txtSurvivorDeaths;

	private Text m_txtMostDamageDealt;

	private Text m_txtMostDamageTaken;

	private Text m_txtMostKillsSurvivorName;

	private Text m_txtMostKillsSurvivorValue;

	private Text m_txtMostKillsSurvivorLevel;

	private Text m_txtMostKillsSurvivorDateJoined;

	private Text m_txtMostDamageSurvivorName;

	private Text m_txtMostDamageSurvivorValue;

	private Text m_txtMostDamageSurvivorLevel;

	private Text m_txtMostDamageSurvivorDateJoined;

	private GameObject m_goStatistics;

	private ScrollRect m_scrollView;

	private GameObject m_goMostKillsSurvivor;

	private GameObject m_goMostDamageSurvivor;

	private GameObject m_goDefeatRecordTemplate;

	private GameObject m_goVictoryRecordTemplate;

	private GameObject m_goScrollFadeTop;

	private GameObject m_goScrollFadeBottom;

	/// <summary>
	/// Records in the order they were added; index i matches the row object at the same index in
	/// m_recordGameObjects.
	/// </summary>
	private List<INFIBATTLE_RECORDINFO> m_records;

	private List<GameObject> m_recordGameObjects;

	/// <summary>
	/// Set by a row's results button just before the detail request is sent, so code handling the
	/// reply can find which record was asked for.
	/// </summary>
	private INFIBATTLE_RECORDINFO m_currentRecord;

	/// <summary>
	/// Starts true and is cleared after the first taunt dialog is triggered, so at most one taunt
	/// shows per dialog instance unless SetWantsTaunt re-enables it.
	/// </summary>
	private bool m_bWantsTaunt = true;

	/// <summary>
	/// The ratio colours apply only outside the thresholds; a ratio between 0.75 and 1.5 inclusive
	/// keeps whatever colour the label already had.
	/// </summary>
	private static Color GOOD_BATTLE_RATIO_COLOR = new Color(0.56f, 0.91f, 0.21f);

	private static Color BAD_BATTLE_RATIO_COLOR = new Color(0.85f, 0.23f, 0.23f);

	private static float GOOD_BATTLE_RATIO_THRESHOLD = 1.5f;

	private static float BAD_BATTLE_RATIO_THRESHOLD = 0.75f;

	public INFIBATTLE_RECORDINFO CurrentRecord
	{
		get
		{
			return this.m_currentRecord;
		}
	}

	public override void InitializeComponent()
	{
		this.ShowSceneType = FormsManager.FORM_TYPE_MAIN;
		base.InstantiatePanel("Mobile/DLG_UGUI/PvP/Battle Records", FormLayer_UGUI.MAIN);
		this.m_records = new List<INFIBATTLE_RECORDINFO>();
		this.m_recordGameObjects = new List<GameObject>();
	}

	public override void SetComponent()
	{
		// The scan includes inactive children, so the hidden row templates are found too; if two
		// objects share a name, the last one visited wins.
		Transform[] componentsInChildren = this.Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform child in componentsInChildren)
		{
			string name = child.name;
			switch (name)
			{
			case "x_button":
				this.m_btnBack = child.GetComponent<Button>();
				break;
			case "btn_accolades":
				this.m_btnAccolades = child.GetComponent<Button>();
				break;
			case "history_defeat":
				this.m_goDefeatRecordTemplate = child.gameObject;
				break;
			case "history_victory":
				this.m_goVictoryRecordTemplate = child.gameObject;
				break;
			case "label_noBattles":
				this.m_lblNoBattles = child.GetComponent<Text>();
				break;
			case "ScrollView":
				this.m_scrollView = child.GetComponent<ScrollRect>();
				break;
			case "gradient_fade_top":
				this.m_goScrollFadeTop = child.gameObject;
				break;
			case "gradient_fade_bottom":
				this.m_goScrollFadeBottom = child.gameObject;
				break;
			// Groups that each contain a child named "txt_score" are told apart by matching the
			// group name first and then looking up the child relative to that group.
			case "statistics":
			{
				this.m_goStatistics = child.gameObject;
				this.m_txtFirstBattle = child.FindChild("Body/txt_footer").GetComponent<Text>();
				break;
			}
			case "Raid Rank Region":
			{
				this.m_txtRegionRank = child.FindChild("txt_region").GetComponent<Text>();
				this.m_txtOverallRank = child.FindChild("txt_overall").GetComponent<Text>();
				break;
			}
			case "Total Battles":
			{
				this.m_txtTotalBattles = child.FindChild("txt_total").GetComponent<Text>();
				this.m_txtBattleRatio = child.FindChild("txt_ratio").GetComponent<Text>();
				break;
			}
			case "Battle Victories":
			{
				this.m_txtAttackVictories = child.FindChild("txt_atk").GetComponent<Text>();
				this.m_txtDefenseVictories = child.FindChild("txt_def").GetComponent<Text>();
				break;
			}
			case "Kills":
			{
				this.m_txtSurvivorKills = child.FindChild("txt_score").GetComponent<Text>();
				break;
			}
			case "Deaths":
			{
				this.m_txtSurvivorDeaths = child.FindChild("txt_score").GetComponent<Text>();
				break;
			}
			case "Damage Taken":
			{
				this.m_txtMostDamageDealt = child.FindChild("txt_score").GetComponent<Text>();
				break;
			}
			case "Damage Received":
			{
				this.m_txtMostDamageTaken = child.FindChild("txt_score").GetComponent<Text>();
				break;
			}
			case "Most Kills":
			{
				this.m_goMostKillsSurvivor = child.gameObject;
				this.m_txtMostKillsSurvivorName = child.FindChild("survivor_info_kills/txt_survivor").GetComponent<Text>();
				this.m_txtMostKillsSurvivorLevel = child.FindChild("survivor_kills/txt_lvl").GetComponent<Text>();
				this.m_txtMostKillsSurvivorValue = child.FindChild("txt_kills").GetComponent<Text>();
				this.m_txtMostKillsSurvivorDateJoined = child.FindChild("survivor_info_kills/txt_date").GetComponent<Text>();
				break;
			}
			case "Most Damage":
			{
				this.m_goMostDamageSurvivor = child.gameObject;
				this.m_txtMostDamageSurvivorName = child.FindChild("survivor_info_dmg/txt_survivor").GetComponent<Text>();
				this.m_txtMostDamageSurvivorLevel = child.FindChild("survivor_dmg/txt_lvl").GetComponent<Text>();
				this.m_txtMostDamageSurvivorValue = child.FindChild("txt_dmg").GetComponent<Text>();
				this.m_txtMostDamageSurvivorDateJoined = child.FindChild("survivor_info_dmg/txt_date").GetComponent<Text>();
				break;
			}
			}
		}
		// The templates stay hidden so that only the clones made by Refresh are visible.
		this.m_goDefeatRecordTemplate.SetActive(false);
		this.m_goVictoryRecordTemplate.SetActive(false);
		this.m_btnBack.onClick.AddListener(delegate()
		{
			this.Close();
		});
		this.m_btnAccolades.onClick.AddListener(delegate()
		{
			// The request carries the person ID of the character info looked up with index 1, the
			// same lookup used elsewhere in this class.
			NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
			GS_INFIBATTLE_ACCOLADES_GET_REQ req = new GS_INFIBATTLE_ACCOLADES_GET_REQ();
			req.i64PersonID = charPersonInfo.GetPersonID();
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_INFIBATTLE_ACCOLADES_GET_REQ, req);
		});
		// Fade handling is wired only when the scroll view and both fade objects were found; the
		// fades start hidden until Refresh or scrolling decides otherwise.
		if (this.m_scrollView != null && this.m_goScrollFadeTop != null && this.m_goScrollFadeBottom != null)
		{
			this.m_goScrollFadeTop.SetActive(false);
			this.m_goScrollFadeBottom.SetActive(false);
			this.m_scrollView.onValueChanged.AddListener(new UnityAction<Vector2>(this.OnListScroll));
		}
	}

	public override void Update()
	{
		base.Update();
		// Runs every frame so the elapsed-time text and the revenge countdown on each row keep
		// advancing while the dialog is open.
		this.UpdateRetaliation();
	}

	public override void OnClose()
	{
		base.OnClose();
	}

	public void SetStats(GS_INFIBATTLE_RECORD_ACK ACK)
	{
		this.m_txtRegionRank.text = TextHelper.Display(ACK.i32CurrentRank);
		this.m_txtOverallRank.text = TextHelper.Display(ACK.i32CurrentRank);
		this.m_txtAttackVictories.text = TextHelper.Display(ACK.i32NumAttackVictories);
		this.m_txtDefenseVictories.text = TextHelper.Display(ACK.i32NumDefenseVictories);
		// Total is the sum of all four win/loss counts; when it is zero the statistics and list
		// are swapped for the no-battles label and nothing further is filled.
		int totalBattles = ACK.i32NumAttackDefeats + ACK.i32NumAttackVictories + ACK.i32NumDefenseDefeats + ACK.i32NumDefenseVictories;
		if (totalBattles == 0)
		{
			this.m_goStatistics.SetActive(false);
			this.m_scrollView.gameObject.SetActive(false);
			this.m_lblNoBattles.gameObject.SetActive(true);
			this.m_lblNoBattles.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99110");
			return;
		}
		this.m_txtTotalBattles.text = TextHelper.Display(totalBattles);
		int defeats = ACK.i32NumAttackDefeats + ACK.i32NumDefenseDefeats;
		// A zero defeat count is replaced by 1, so the ratio then equals the number of victories;
		// for example 4 victories and 0 defeats gives 4.0.
		defeats = ((defeats != 0) ? defeats : 1);
		int victories = ACK.i32NumAttackVictories + ACK.i32NumDefenseVictories;
		double battleRatio = (double)victories / (double)defeats;
		// Because defeats is at least 1 here, the ratio is zero or below only when there are no
		// victories, and that case shows interface text instead of a number.
		if (battleRatio <= 0.0)
		{
			this.m_txtBattleRatio.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("48");
		}
		else
		{
			this.m_txtBattleRatio.text = string.Format("{0:0.0}", battleRatio);
		}
		// Example: 3 victories and 2 defeats give 1.5, which is not above the good threshold, so
		// no colour is assigned; 3 victories and 1 defeat give 3.0 and turn green.
		if (battleRatio < (double)PVP_BattleRecordsDlg_UGUI.BAD_BATTLE_RATIO_THRESHOLD)
		{
			this.m_txtBattleRatio.color = PVP_BattleRecordsDlg_UGUI.BAD_BATTLE_RATIO_COLOR;
		}
		else if (battleRatio > (double)PVP_BattleRecordsDlg_UGUI.GOOD_BATTLE_RATIO_THRESHOLD)
		{
			this.m_txtBattleRatio.color = PVP_BattleRecordsDlg_UGUI.GOOD_BATTLE_RATIO_COLOR;
		}
		this.m_txtSurvivorKills.text = TextHelper.Display(ACK.i32TotalKills);
		this.m_txtSurvivorDeaths.text = TextHelper.Display(ACK.i32TotalDeaths);
		this.m_txtMostDamageDealt.text = TextHelper.Display(ACK.i32MostDamageDealt);
		this.m_txtMostDamageTaken.text = TextHelper.Display(ACK.i32MostDamageTaken);
		// The timestamp is treated as seconds since the Unix epoch and shown as a short date
		// string in the current culture.
		DateTime firstBattleDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		firstBattleDate = firstBattleDate.AddSeconds((double)ACK.i64FirstBattleTimestamp);
		string firstBattleText = string.Empty;
		// ReplaceParam takes a template string followed by a parameter name and value, and writes
		// the substituted text into firstBattleText.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref firstBattleText, new object[]
		{
			NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99100"),
			"FirstBattleDate",
			firstBattleDate.ToShortDateString()
		});
		this.m_txtFirstBattle.text = firstBattleText;
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		// Each highlight panel is filled only if the soldier ID resolves to a soldier the local
		// character still owns; otherwise that panel keeps its previous content.
		NkSoldierInfo mostKillsSoldier = charPersonInfo.GetSoldierInfoFromSolID(ACK.i64MostKillsSolID);
		if (mostKillsSoldier != null)
		{
			this.SetSurvivorPortrait(this.m_goMostKillsSurvivor, mostKillsSoldier);
			this.m_txtMostKillsSurvivorName.text = mostKillsSoldier.GetName();
			this.m_txtMostKillsSurvivorLevel.text = TextHelper.Display(mostKillsSoldier.GetLevel());
			this.m_txtMostKillsSurvivorValue.text = TextHelper.Display(ACK.i32MostKillsValue);
			// Join date uses the same epoch-seconds conversion as the first-battle date.
			DateTime joinedDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
			joinedDate = joinedDate.AddSeconds((double)ACK.i64MostKillsJoinedTimestamp);
			this.m_txtMostKillsSurvivorDateJoined.text = joinedDate.ToShortDateString();
		}
		NkSoldierInfo mostDamageSoldier = charPersonInfo.GetSoldierInfoFromSolID(ACK.i64MostDamageSolID);
		if (mostDamageSoldier != null)
		{
			this.SetSurvivorPortrait(this.m_goMostDamageSurvivor, mostDamageSoldier);
			this.m_txtMostDamageSurvivorName.text = mostDamageSoldier.GetName();
			this.m_txtMostDamageSurvivorLevel.text = TextHelper.Display(mostDamageSoldier.GetLevel());
			this.m_txtMostDamageSurvivorValue.text = TextHelper.Display(ACK.i32MostDamageValue);
			DateTime joinedDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
			joinedDate = joinedDate.AddSeconds((double)ACK.i64MostDamageJoinedTimestamp);
			this.m_txtMostDamageSurvivorDateJoined.text = joinedDate.ToShortDateString();
		}
	}

	public void AddRecord(INFIBATTLE_RECORDINFO recordInfo)
	{
		// Only stores the record; no row is built until Refresh runs.
		this.m_records.Add(recordInfo);
	}

	public void SetWantsTaunt(bool wantsTaunt)
	{
		this.m_bWantsTaunt = wantsTaunt;
	}

	public void Refresh()
	{
		// Assumes AddRecord has been called for every record beforehand; each pass clones one row
		// and appends it to m_recordGameObjects, keeping the two lists aligned for
		// UpdateRetaliation.
		for (int i = 0; i < this.m_records.Count; i++)
		{
			// This variable is declared inside the loop body, so each button delegate below
			// captures the record for its own row rather than the last one.
			INFIBATTLE_RECORDINFO infiBattleRecordInfo = this.m_records[i];
			if (this.m_bWantsTaunt)
			{
				// Taunt checking runs before the row is built, so a pending taunt dialog is loaded
				// as rows are created.
				this.CheckTauntSurvivor(ref infiBattleRecordInfo);
			}
			bool bIsWinner = false;
			bool bIsAttacker = false;
			this.GetRecordWinInfo(infiBattleRecordInfo, out bIsWinner, out bIsAttacker);
			// Winners get the victory template and everyone else the defeat template, both from
			// the local player's point of view.
			GameObject template = (!bIsWinner) ? this.m_goDefeatRecordTemplate : this.m_goVictoryRecordTemplate;
			GameObject goRecord = UnityEngine.Object.Instantiate<GameObject>(template);
			this.m_recordGameObjects.Add(goRecord);
			// Putting the clone under the template's parent places it in the same list container,
			// and the scale reset to 1 keeps it sized like the template.
			goRecord.transform.parent = template.transform.parent;
			goRecord.transform.localScale = new Vector3(1f, 1f, 1f);
			goRecord.SetActive(true);
			Text txtPlayerName = null;
			Text txtClanName = null;
			Text txtLevel = null;
			Text txtRating = null;
			Text txtResult = null;
			Text txtResultType = null;
			Text txtDate = null;
			Button btnRevenge = null;
			Button btnReplay = null;
			Button btnResults = null;
			GameObject goTimeLeft = null;
			// Controls are found by name inside the clone; every name used after this loop must
			// exist in both templates, since the results are dereferenced without null checks.
			Transform[] componentsInChildren = goRecord.GetComponentsInChildren<Transform>(true);
			foreach (Transform child in componentsInChildren)
			{
				string name = child.name;
				switch (name)
				{
				case "txt_player_name":
					txtPlayerName = child.GetComponent<Text>();
					break;
				case "txt_clan_name":
					txtClanName = child.GetComponent<Text>();
					break;
				case "txt_lvl":
					txtLevel = child.GetComponent<Text>();
					break;
				case "Ranking":
					txtRating = child.FindChild("txt_rating").GetComponent<Text>();
					break;
				case "txt_attack":
					txtResult = child.GetComponent<Text>();
					break;
				case "txt_result":
					txtResultType = child.GetComponent<Text>();
					break;
				case "txt_date":
					txtDate = child.GetComponent<Text>();
					break;
				case "btn_revenge":
					btnRevenge = child.GetComponent<Button>();
					break;
				case "btn_replay":
					btnReplay = child.GetComponent<Button>();
					break;
				case "btn_results":
					btnResults = child.GetComponent<Button>();
					break;
				case "Time":
					goTimeLeft = child.gameObject;
					break;
				}
			}
			// The row shows the opponent: the defender's details when the local player attacked,
			// otherwise the attacker's.
			if (bIsAttacker)
			{
				txtPlayerName.text = new string(infiBattleRecordInfo.szDefenceCharName);
				txtClanName.text = new string(infiBattleRecordInfo.szDefenceGuildName);
				txtLevel.text = TextHelper.Display(infiBattleRecordInfo.i16DefenceCharLevel);
				txtRating.text = TextHelper.Display(infiBattleRecordInfo.i32DefenseOldELORank);
			}
			else
			{
				txtPlayerName.text = new string(infiBattleRecordInfo.szAttackCharName);
				txtClanName.text = new string(infiBattleRecordInfo.szAttackGuildName);
				txtLevel.text = TextHelper.Display(infiBattleRecordInfo.i16AttackCharLevel);
				txtRating.text = TextHelper.Display(infiBattleRecordInfo.i32AttackOldELORank);
			}
			this.SetResult(bIsWinner, bIsAttacker, txtResult);
			this.SetResultType(bIsWinner, infiBattleRecordInfo.i8NumSurvivingWaves, txtResultType);
			this.SetTimeSinceBattle(infiBattleRecordInfo.i64BattleTime, txtDate);
			btnRevenge.onClick.AddListener(delegate()
			{
				GS_INFIBATTLE_RETALIATION_INFO_GET_REQ req = new GS_INFIBATTLE_RETALIATION_INFO_GET_REQ();
				req.i64InfinityBattleRecordID = infiBattleRecordInfo.i64InfinityBattleRecordID;
				SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_INFIBATTLE_RETALIATION_INFO_GET_REQ, req);
			});
			// Decides whether the revenge button and its countdown are visible; UpdateRetaliation
			// repeats this every frame as time passes.
			this.SetRetaliation(bIsAttacker, bIsWinner, infiBattleRecordInfo.i64InfinityBattleRecordID, infiBattleRecordInfo.i64BattleTime, btnRevenge, goTimeLeft, infiBattleRecordInfo.i8HasRetaliated);
			btnReplay.onClick.AddListener(delegate()
			{
				NrTSingleton<NkBattleReplayManager>.Instance.RequestReplayinfiBattleHttp(infiBattleRecordInfo.i64InfinityBattleRecordID);
			});
			btnResults.onClick.AddListener(delegate()
			{
				this.m_currentRecord = infiBattleRecordInfo;
				GS_INFIBATTLE_RECORD_SUBDATA_REQ req = new GS_INFIBATTLE_RECORD_SUBDATA_REQ();
				req.i64InfinityBattleRecordID = infiBattleRecordInfo.i64InfinityBattleRecordID;
				SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_INFIBATTLE_RECORD_SUBDATA_REQ, req);
			});
		}
		// With more than two records only the bottom fade starts visible, suggesting more content
		// below; with two or fewer both fades are hidden.
		if (this.m_goScrollFadeTop != null && this.m_goScrollFadeBottom != null)
		{
			if (this.m_records.Count > 2)
			{
				this.m_goScrollFadeBottom.SetActive(true);
				this.m_goScrollFadeTop.SetActive(false);
			}
			else
			{
				this.m_goScrollFadeBottom.SetActive(false);
				this.m_goScrollFadeTop.SetActive(false);
			}
		}
	}

	private void CheckTauntSurvivor(ref INFIBATTLE_RECORDINFO recordInfo)
	{
		// Returns early if taunts are switched off or this record's taunt has already been seen.
		if (!this.m_bWantsTaunt || recordInfo.i8HasSeenTaunt > 0)
		{
			return;
		}
		// A taunt character kind of zero or below means the record has no taunt to show.
		if (recordInfo.i32TauntCharKind <= 0 || recordInfo.i8HasSeenTaunt != 0)
		{
			return;
		}
		long curTime = PublicMethod.GetCurTime();
		long elapsed = 0L;
		// Elapsed time is clamped to zero when the battle time is not in the past.
		if (curTime > recordInfo.i64BattleTime)
		{
			elapsed = curTime - recordInfo.i64BattleTime;
		}
		bool bIsWinner = false;
		bool bIsAttacker = false;
		this.GetRecordWinInfo(recordInfo, out bIsWinner, out bIsAttacker);
		int validHours = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_PVP_ELO_DEFENSE_VALID_TIME);
		// The constant is read as hours; for example 24 becomes 86400 seconds.
		long validSeconds = (long)(validHours * 3600);
		// Only a defeat suffered as the defender qualifies, and only while more than 30 seconds of
		// the valid window remain.
		if (!bIsAttacker && !bIsWinner && elapsed < validSeconds - 30L)
		{
			PVP_TauntDlg_UGUI tauntDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PVP_TAUNT_DLG) as PVP_TauntDlg_UGUI;
			if (tauntDlg != null)
			{
				string taunter = new string(recordInfo.szAttackCharName);
				// An array of one default char holds only the null character, so this trims
				// trailing padding nulls from the fixed-length name buffer.
				taunter = taunter.TrimEnd(new char[1]);
				tauntDlg.SetTaunt(taunter, recordInfo.i32TauntCharKind, recordInfo.i8TauntSolGrade, recordInfo.i32TauntItemUnique);
				// Because the record is passed by ref the seen flag is written back to the
				// caller's variable, and the request tells the server the taunt has been shown.
				recordInfo.i8HasSeenTaunt = 1;
				GS_INFIBATTLE_RECORD_TAUNT_SET_REQ req = new GS_INFIBATTLE_RECORD_TAUNT_SET_REQ();
				req.i64InfinityBattleRecordID = recordInfo.i64InfinityBattleRecordID;
				req.i8HasSeenTaunt = 1;
				SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_INFIBATTLE_RECORD_TAUNT_SET_REQ, req);
			}
			// Cleared even if the taunt form failed to load, so no further record in this refresh
			// triggers another attempt.
			this.m_bWantsTaunt = false;
		}
	}

	private void UpdateRetaliation()
	{
		// Rows exist only after Refresh; until then the counts differ (for example records added
		// but not yet built) and the per-frame update does nothing.
		if (this.m_records.Count != this.m_recordGameObjects.Count)
		{
			return;
		}
		for (int i = 0; i < this.m_records.Count; i++)
		{
			INFIBATTLE_RECORDINFO infiBattleRecordInfo = this.m_records[i];
			GameObject goRecord = this.m_recordGameObjects[i];
			bool bIsWinner = false;
			bool bIsAttacker = false;
			this.GetRecordWinInfo(infiBattleRecordInfo, out bIsWinner, out bIsAttacker);
			Text txtDate = null;
			Button btnRevenge = null;
			GameObject goTimeLeft = null;
			// Re-scans the whole row hierarchy each frame to locate the three controls that change
			// over time.
			Transform[] componentsInChildren = goRecord.GetComponentsInChildren<Transform>(true);
			foreach (Transform child in componentsInChildren)
			{
				string name = child.name;
				switch (name)
				{
				case "txt_date":
					txtDate = child.GetComponent<Text>();
					break;
				case "btn_revenge":
					btnRevenge = child.GetComponent<Button>();
					break;
				case "Time":
					goTimeLeft = child.gameObject;
					break;
				}
			}
			this.SetTimeSinceBattle(infiBattleRecordInfo.i64BattleTime, txtDate);
			this.SetRetaliation(bIsAttacker, bIsWinner, infiBattleRecordInfo.i64InfinityBattleRecordID, infiBattleRecordInfo.i64BattleTime, btnRevenge, goTimeLeft, infiBattleRecordInfo.i8HasRetaliated);
		}
	}

	private void SetResult(bool bIsWinner, bool bIsAttacker, Text txtResult)
	{
		// Picks one of four interface strings from the two flags: attacker won, attacker lost,
		// defender won, defender lost.
		if (bIsAttacker)
		{
			if (bIsWinner)
			{
				txtResult.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99106");
			}
			else
			{
				txtResult.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99107");
			}
		}
		else if (bIsWinner)
		{
			txtResult.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99108");
		}
		else
		{
			txtResult.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99109");
		}
	}

	private void SetResultType(bool bIsWinner, byte numSurvivingWaves, Text txtResultType)
	{
		if (bIsWinner)
		{
			// The surviving-wave byte is read as a victory type on wins and as a defeat type on
			// losses; a value matching none of the listed cases leaves the template's text
			// unchanged.
			InfiBattleDefine.eINFIBATTLE_VICTORY_TYPE victoryType = (InfiBattleDefine.eINFIBATTLE_VICTORY_TYPE)numSurvivingWaves;
			switch (victoryType)
			{
			case InfiBattleDefine.eINFIBATTLE_VICTORY_TYPE.INFIBATTLE_VICTORY_TYPE_DEFENDER_WAVE_2:
				txtResultType.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99031");
				break;
			case InfiBattleDefine.eINFIBATTLE_VICTORY_TYPE.INFIBATTLE_VICTORY_TYPE_DEFENDER_WAVE_1:
				txtResultType.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99032");
				break;
			case InfiBattleDefine.eINFIBATTLE_VICTORY_TYPE.INFIBATTLE_VICTORY_TYPE_SURVIVOR_DEATH:
				txtResultType.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99033");
				break;
			}
		}
		else
		{
			InfiBattleDefine.eINFIBATTLE_DEFEAT_TYPE defeatType = (InfiBattleDefine.eINFIBATTLE_DEFEAT_TYPE)numSurvivingWaves;
			switch (defeatType)
			{
			case InfiBattleDefine.eINFIBATTLE_DEFEAT_TYPE.INFIBATTLE_DEFEAT_TYPE_WAVE_4:
				txtResultType.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99028");
				break;
			case InfiBattleDefine.eINFIBATTLE_DEFEAT_TYPE.INFIBATTLE_DEFEAT_TYPE_WAVE_3:
				txtResultType.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99029");
				break;
			case InfiBattleDefine.eINFIBATTLE_DEFEAT_TYPE.INFIBATTLE_DEFEAT_TYPE_SURVIVOR_DEATH:
				txtResultType.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99030");
				break;
			}
		}
	}

	private void SetTimeSinceBattle(long nBattleTime, Text txtDate)
	{
		long curTime = PublicMethod.GetCurTime();
		long elapsed = 0L;
		if (curTime > nBattleTime)
		{
			elapsed = curTime - nBattleTime;
		}
		// Only the largest non-zero unit is shown, checked days first, then hours, then minutes,
		// then raw seconds; zero elapsed time falls through to the seconds text showing 0.
		long dayFromSec = PublicMethod.GetDayFromSec(elapsed);
		long hourFromSec = PublicMethod.GetHourFromSec(elapsed);
		long minuteFromSec = PublicMethod.GetMinuteFromSec(elapsed);
		string timeText = string.Empty;
		if (dayFromSec > 0L)
		{
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref timeText, new object[]
			{
				NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99102"),
				"DaysSinceBattle",
				dayFromSec.ToString()
			});
		}
		else if (hourFromSec > 0L)
		{
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref timeText, new object[]
			{
				NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99103"),
				"HoursSinceBattle",
				hourFromSec.ToString()
			});
		}
		else if (minuteFromSec > 0L)
		{
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref timeText, new object[]
			{
				NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99104"),
				"MinutesSinceBattle",
				minuteFromSec.ToString()
			});
		}
		else
		{
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref timeText, new object[]
			{
				NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99105"),
				"SecondsSinceBattle",
				elapsed.ToString()
			});
		}
		txtDate.text = timeText;
	}

	private void SetRetaliation(bool bIsAttacker, bool bIsWinner, long nInfinityBattleRecordID, long nBattleTime, Button btnRevenge, GameObject goTimeLeft, byte i8HasRetaliated)
	{
		long curTime = PublicMethod.GetCurTime();
		long elapsed = 0L;
		if (curTime > nBattleTime)
		{
			elapsed = curTime - nBattleTime;
		}
		bool bCanRetaliate = false;
		long dayFromSec = PublicMethod.GetDayFromSec(elapsed);
		long hourFromSec = PublicMethod.GetHourFromSec(elapsed);
		long validHours = (long)COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_PVP_ELO_DEFENSE_VALID_TIME);
		long validDays = PublicMethod.GetDayFromSec(validHours * 60L * 60L);
		// Revenge is offered only when the local player defended and lost, has not retaliated yet,
		// and the elapsed day and hour values are both under those of the valid window.
		if (!bIsAttacker && !bIsWinner && i8HasRetaliated == 0 && dayFromSec < validDays && hourFromSec < validHours)
		{
			bCanRetaliate = true;
		}
		if (bCanRetaliate)
		{
			btnRevenge.gameObject.SetActive(true);
			long validSeconds = validHours * 60L * 60L;
			long remaining = validSeconds - elapsed;
			long remainingMinutes = PublicMethod.GetMinuteFromSec(remaining);
			long remainingHours = PublicMethod.GetHourFromSec(remaining);
			// The countdown text is looked up under the time object on each call, so that child
			// must exist whenever revenge is allowed.
			Text txtTimeLeft = goTimeLeft.transform.FindChild("txt_rating").GetComponent<Text>();
			// Minutes under ten get a leading zero; for example 3 remaining hours and 5 remaining
			// minutes display as 3:05.
			string leadingZero = (remainingMinutes >= 10L) ? string.Empty : "0";
			txtTimeLeft.text = string.Format("{0}:{1}{2}", remainingHours, leadingZero, remainingMinutes);
			txtTimeLeft.gameObject.SetActive(true);
		}
		else
		{
			btnRevenge.gameObject.SetActive(false);
			goTimeLeft.SetActive(false);
		}
	}

	private void SetSurvivorPortrait(GameObject goSurvivor, NkSoldierInfo solInfo)
	{
		// Looks up portrait parts by name inside the given survivor panel; the class and rank
		// images found here are dereferenced later without null checks.
		Transform[] componentsInChildren = goSurvivor.GetComponentsInChildren<Transform>(true);
		RawImage rawImage = null;
		Image imgClass = null;
		Text txtLevel = null;
		Image imgFighter = null;
		Image imgSupport = null;
		Image imgSpecialist = null;
		Image imgTank = null;
		Image[] imgRanks = new Image[6];
		foreach (Transform child in componentsInChildren)
		{
			string name = child.name;
			switch (name)
			{
			case "Portrait":
				rawImage = child.GetComponent<RawImage>();
				break;
			case "txt_lvl":
				txtLevel = child.GetComponent<Text>();
				break;
			case "img_class_fighter":
				imgFighter = child.GetComponent<Image>();
				break;
			case "img_class_support":
				imgSupport = child.GetComponent<Image>();
				break;
			case "img_class_specialist":
				imgSpecialist = child.GetComponent<Image>();
				break;
			case "img_class_tank":
				imgTank = child.GetComponent<Image>();
				break;
			case "img_rank1":
				imgRanks[0] = child.GetComponent<Image>();
				break;
			case "img_rank2":
				imgRanks[1] = child.GetComponent<Image>();
				break;
			case "img_rank3":
				imgRanks[2] = child.GetComponent<Image>();
				break;
			case "img_rank4":
				imgRanks[3] = child.GetComponent<Image>();
				break;
			case "img_rank5":
				imgRanks[4] = child.GetComponent<Image>();
				break;
			case "img_rank6":
				imgRanks[5] = child.GetComponent<Image>();
				break;
			}
		}
		// A new texture component is added to the portrait on every call; the image is shown at
		// once if SetSolImageTexture returns true, otherwise its callback shows it when loading
		// finishes.
		ItemTexture_UGUI itemTexture = rawImage.gameObject.AddComponent<ItemTexture_UGUI>();
		if (itemTexture.SetSolImageTexture(eCharImageType.SELECT, solInfo.GetCharKind(), (int)solInfo.GetRank(), false, delegate
		{
			rawImage.gameObject.SetActive(true);
		}))
		{
			rawImage.gameObject.SetActive(true);
		}
		imgFighter.gameObject.SetActive(false);
		imgSupport.gameObject.SetActive(false);
		imgSpecialist.gameObject.SetActive(false);
		imgTank.gameObject.SetActive(false);
		// All four class icons are hidden first; one is shown again only when imgClass is set,
		// based on the soldier's class code.
		if (imgClass != null)
		{
			imgClass.gameObject.SetActive(true);
			string classCode = solInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
			switch (classCode)
			{
			case "CLS_GZ_TANK":
				imgTank.gameObject.SetActive(true);
				break;
			case "CLS_GZ_FIGHTER":
				imgFighter.gameObject.SetActive(true);
				break;
			case "CLS_GZ_SUPPORT":
				imgSupport.gameObject.SetActive(true);
				break;
			case "CLS_GZ_SPECIALIST":
				imgSpecialist.gameObject.SetActive(true);
				break;
			case "CLS_GZ_COWARD":
				break;
			}
		}
		// Hides every rank image, then shows at most one; rank 1 to 5 lights imgRanks[rank - 1],
		// and any other rank leaves all six hidden.
		for (int j = 0; j < 6; j++)
		{
			imgRanks[j].gameObject.SetActive(false);
		}
		byte rank = solInfo.GetRank();
		if (0 < rank && rank < 6)
		{
			imgRanks[(int)rank - 1].gameObject.SetActive(true);
		}
	}

	private void GetRecordWinInfo(INFIBATTLE_RECORDINFO recordInfo, out bool bIsWinner, out bool bIsAttacker)
	{
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		// A win type of zero counts as an attacker win, so the flags are inverted depending on
		// which side the local player was on; for example win type 0 with the player as defender
		// gives attacker false, winner false.
		if (recordInfo.i64AttackPersonID == charPersonInfo.GetPersonID())
		{
			bIsAttacker = true;
			if (recordInfo.ui8WinType == 0)
			{
				bIsWinner = true;
			}
			else
			{
				bIsWinner = false;
			}
		}
		else
		{
			bIsAttacker = false;
			if (recordInfo.ui8WinType == 0)
			{
				bIsWinner = false;
			}
			else
			{
				bIsWinner = true;
			}
		}
	}

	private void OnListScroll(Vector2 posVec)
	{
		// GetComponentInParent checks the scroll view's own object first, so this is normally the
		// scroll view's own rect, compared against the content height below.
		RectTransform rectParent = this.m_scrollView.GetComponentInParent<RectTransform>();
		float edgeThreshold = 0.01f;
		if (rectParent != null && this.m_scrollView.content != null)
		{
			// Fades change only when the content is taller than the viewport; otherwise scrolling
			// leaves them as Refresh set them.
			if (rectParent.rect.height < this.m_scrollView.content.rect.height)
			{
				// Normalised y is 1 at the top and 0 at the bottom; within 0.01 of the top the top
				// fade is hidden, within 0.01 of the bottom the bottom fade is hidden, and in
				// between both are shown.
				if (posVec.y > 1f - edgeThreshold)
				{
					this.m_goScrollFadeTop.SetActive(false);
				}
				else if (posVec.y < edgeThreshold)
				{
					this.m_goScrollFadeBottom.SetActive(false);
				}
				else
				{
					this.m_goScrollFadeBottom.SetActive(true);
					this.m_goScrollFadeTop.SetActive(true);
				}
			}
		}
	}
}
