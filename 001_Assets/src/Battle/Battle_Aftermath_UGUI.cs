/*
 * Builds the horde-hunt aftermath screen and runs its repeat-mission countdown.
 * InitializeComponent loads the panel, caches the local character's unique id and copies the
 * battle's per-player results. SetComponent must run after it: it finds widgets by object name and
 * opens one squad panel for each valid player. SetData fills the title, level, victory or defeat,
 * wave count and reward icons, and starts the timer that Update counts down each frame before
 * trying the repeat launch once. Entry 0 of babelTowerCharInfos is treated as the party leader;
 * only that player can start a repeat, and only when IsReadyAll holds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Battle_Aftermath_UGUI : Form_UGUI
{
	/// <summary>
	/// Number of "Squad N" panels in the layout; players at index 3 or above get no panel.
	/// </summary>
	private const int TOTAL_DISPLAYABLE_SQUADS = 3;
	/// <summary>
	/// More result items than this switch the rewards to the scrolling "Content Panel 6+" container
	/// instead of the fixed one.
	/// </summary>
	private const int TOTAL_DISPLAYABLE_REWARDS = 6;
	/// <summary>
	/// Seconds the screen waits after the open time passed to SetData before the repeat launch is
	/// tried.
	/// </summary>
	private const float MAX_WAIT_TIME = 30f;

	private Button m_btnExit;
	private Text m_txtHordeName;
	private Text m_txtRecLevel;
	private Text m_txtWavesCompletedV;
	private Text m_txtWavesCompletedD;
	private Text m_txtTimeLeft;
	private GameObject[] m_goSquads;
	private SquadPanelData[] m_squadPanels;
	private GameObject m_goVictory;
	private GameObject m_goDefeat;
	private GameObject m_goRewards;
	private GameObject m_goRewardsScroll;

	/// <summary>
	/// Result items handed to SetData, kept as the same list reference.
	/// </summary>
	private List<PROTOCOL.GAME.GS_BATTLE_RESULT_ITEM> m_ItemInfoList = null;
	private short m_hordeHuntID;
	// auto repeat mission
	// We'll use this to continue the repeat-mission checks because it needs to regularly check if time has expired
	private float m_timeLeftInSec;
	private short m_myCharUnique;
	// Makes sure the repeat launch is only tried once
	private bool m_hasTriedRepeatLaunch;
	/// <summary>
	/// Raised by the leader's timeout path in Update and by OnClickExit; Update resets it to false
	/// on the check after it is raised.
	/// </summary>
	private bool m_doSendRepeatReq;

	/// <summary>
	/// Per-player battle results taken from Battle.BATTLE; a negative nCharUnique marks a slot with
	/// no player.
	/// </summary>
	public BattleBabelTowerCharInfo[] babelTowerCharInfos;

	/// <summary>
	/// Widgets and ready state for one squad panel; slots without a player leave their
	/// m_squadPanels entry null.
	/// </summary>
	private class SquadPanelData
	{
		public Text txtPlayerName;
		public Text txtKillNum;
		public Text txtDamageNum;
		public Text txtPlayAgain;
		public Button btnAddPlayAgain;
		public Text txtAddPlayAgainBtn;
		public bool isReady;
	};

	/// <summary>
	/// Must run before SetComponent, which reads babelTowerCharInfos to decide which squad panels
	/// to open.
	/// </summary>
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/DLG_UGUI/Hordes/Horde Aftermath", FormLayer_UGUI.MAIN3);
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
		ChangeSceneDestroy = false;

		NrCharUser myChar = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;
		m_myCharUnique = myChar.GetCharUnique();

		babelTowerCharInfos = Battle.BATTLE.babelCharInfo;
	}

	public override void SetComponent()
	{
		m_goSquads = new GameObject[TOTAL_DISPLAYABLE_SQUADS];
		m_squadPanels = new SquadPanelData[TOTAL_DISPLAYABLE_SQUADS];

		// Passing true includes inactive children, so widgets under hidden objects are found too;
		// a name missing from the prefab leaves its field null.
		Transform[] objs = Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform obj in objs)
		{
			switch (obj.name)
			{
				case "btn_exit": m_btnExit = obj.GetComponent<Button>(); break;
				case "txt_horde_name": m_txtHordeName = obj.GetComponent<Text>(); break;
				case "txt_levels": m_txtRecLevel = obj.GetComponent<Text>(); break;
				case "txt_waves_victory": m_txtWavesCompletedV = obj.GetComponent<Text>(); break;
				case "txt_waves_defeat": m_txtWavesCompletedD = obj.GetComponent<Text>(); break;
				case "txt_time": m_txtTimeLeft = obj.GetComponent<Text>(); break;
				case "Squad 1": m_goSquads[0] = obj.gameObject; break;
				case "Squad 2": m_goSquads[1] = obj.gameObject; break;
				case "Squad 3": m_goSquads[2] = obj.gameObject; break;
				case "Victory": m_goVictory = obj.gameObject; break;
				case "Defeat": m_goDefeat = obj.gameObject; break;
				case "Content Panel": m_goRewards = obj.gameObject; break;
				case "Content Panel 6+": m_goRewardsScroll = obj.gameObject; break;
			}
		}

		if (m_btnExit != null)
		{
			m_btnExit.onClick.AddListener(() => OnClickExit());
		}

		for (int i = 0; i < TOTAL_DISPLAYABLE_SQUADS; i++)
		{
			// Example with two players: slots 0 and 1 are shown and filled, and slot 2 is hidden
			// and keeps a null panel entry.
			if ((i < babelTowerCharInfos.Length) && (babelTowerCharInfos[i].nCharUnique >= 0))
			{
				m_goSquads[i].SetActive(true);
				InitSquadPanel(i);
			}
			else
			{
				m_goSquads[i].SetActive(false); // squad panel not needed
			}
		}
	}

	/// <summary>
	/// Finds this squad's widgets, shows the player's name, kills and damage, and turns the button
	/// into Add Friend, a hidden button or Play Again.
	/// </summary>
	private void InitSquadPanel(int index)
	{
		m_squadPanels[index] = new SquadPanelData();

		Transform[] objs = m_goSquads[index].GetComponentsInChildren<Transform>(true);
		foreach (Transform obj in objs)
		{
			switch (obj.name)
			{
				case "txt_player_name": m_squadPanels[index].txtPlayerName = obj.GetComponent<Text>(); break;
				case "txt_kills": m_squadPanels[index].txtKillNum = obj.GetComponent<Text>(); break;
				case "txt_damage": m_squadPanels[index].txtDamageNum = obj.GetComponent<Text>(); break;
				case "txt_again": m_squadPanels[index].txtPlayAgain = obj.GetComponent<Text>(); break;
				case "btn_addAccept": m_squadPanels[index].btnAddPlayAgain = obj.GetComponent<Button>(); break;
				case "btn_txt": m_squadPanels[index].txtAddPlayAgainBtn = obj.GetComponent<Text>(); break;
			}
		}

		if (m_squadPanels[index].txtPlayerName != null)
		{
			m_squadPanels[index].txtPlayerName.text = babelTowerCharInfos[index].charName;
		}
		if (m_squadPanels[index].txtDamageNum != null)
		{
			// inverse it so that damage is a positive value
			int damageTaken = -babelTowerCharInfos[index].damage;
			m_squadPanels[index].txtDamageNum.text = damageTaken.ToString();
		}
		if (m_squadPanels[index].txtKillNum != null)
		{
			m_squadPanels[index].txtKillNum.text = babelTowerCharInfos[index].kills.ToString();
		}
		if (m_squadPanels[index].btnAddPlayAgain != null)
		{
			// Copy of the slot index captured by the Add Friend listener.
			int newIndex = index;
			// other players get an 'Add Friend' button, the local player a 'Play Again' button
			if (babelTowerCharInfos[index].nCharUnique != m_myCharUnique)
			{
				bool isNotFriend = true;
				// Check if this character is a friend already
				foreach (GAME.USER_FRIEND_INFO inf in NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.GetFriendInfoValues())
				{
					if (inf.name == babelTowerCharInfos[index].charName)
					{
						isNotFriend = false;
						break;
					}
				}

				if (isNotFriend)
				{
					m_squadPanels[index].btnAddPlayAgain.onClick.AddListener(() => OnClickAddFriend(babelTowerCharInfos[index].charName, newIndex));
					Text playAgainBtnTxt = m_squadPanels[index].btnAddPlayAgain.gameObject.GetComponentInChildren<Text>();
					if (playAgainBtnTxt != null)
					{
						playAgainBtnTxt.text = "Add Friend";
					}
					Image playAgainBtnImg = m_squadPanels[index].btnAddPlayAgain.gameObject.GetComponentInChildren<Image>();
					if (playAgainBtnImg != null)
						playAgainBtnImg.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("GZ_button_normal", SpriteSheetManager.SourceFile.GZ_Texture02_2048_mobile);
				}
				else
				{
					m_squadPanels[index].btnAddPlayAgain.gameObject.SetActive(false);
				}
			}
			else
			{
				m_squadPanels[index].btnAddPlayAgain.onClick.AddListener(() => { });
				Text playAgainBtnTxt = m_squadPanels[index].btnAddPlayAgain.gameObject.GetComponentInChildren<Text>();
				if (playAgainBtnTxt != null)
				{
					playAgainBtnTxt.text = "Play Again";
				}
				Image playAgainBtnImg = m_squadPanels[index].btnAddPlayAgain.gameObject.GetComponentInChildren<Image>();
				if (playAgainBtnImg != null)
					playAgainBtnImg.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("GZ_button_green", SpriteSheetManager.SourceFile.GZ_Texture02_2048_mobile);
			}
		}
		if (m_squadPanels[index].txtPlayAgain != null)
		{
			// Every panel starts as not ready; SetPlayerReady switches it to "Yes".
			m_squadPanels[index].txtPlayAgain.text = "No";
			m_squadPanels[index].txtPlayAgain.color = Color.red;
		}
	}

	public override void Update()
	{
		// The timer may go negative. The display clamps it at 0 and pads it to two digits, so 7.6
		// seconds shows "07". The launch check waits until below -1, about one second after "00"
		// appears.
		m_timeLeftInSec -= Time.deltaTime;
		m_txtTimeLeft.text = ((int)Mathf.Max(m_timeLeftInSec, 0)).ToString("D2");
		// Once the time has elapsed, only try the repeat launch once.
		if (m_timeLeftInSec < -1f && m_hasTriedRepeatLaunch == false)
		{
			// Set before any other step, so later frames never repeat the launch attempt even when
			// it raises no request.
			m_hasTriedRepeatLaunch = true;

			// Only the leader of the babel tower battle flags the repeat request.
			short nPartyLeaderCharUnique = babelTowerCharInfos[0].nCharUnique;

			// Only when all players are ready.
			if (IsReadyAll() && m_myCharUnique == nPartyLeaderCharUnique)
			{
				// Only the leader, when every open squad panel is ready, clears the stage and
				// raises the repeat flag.
				NrTSingleton<NkClientLogic>.Instance.SetClearMiddleStage();
				m_doSendRepeatReq = true;
			}

			// remove the time left text once it's at 0
			m_txtTimeLeft.gameObject.SetActive(false);

			// when the timer finishes up, disable the local player's button.
			for (int i = 0; i < babelTowerCharInfos.Length; i++)
			{
				// Locks the local player's own panel button once the countdown is over.
				if (babelTowerCharInfos[i].nCharUnique == m_myCharUnique)
				{
					m_squadPanels[i].btnAddPlayAgain.interactable = false;
				}
			}
		}
		if (m_doSendRepeatReq)
		{
			m_doSendRepeatReq = false;
		}
	}

	/// <summary>
	/// Sets the countdown from the realtime clock. For example, openTime 100 and a current realtime
	/// of 104 leave 100 + 30 - 104 = 26 seconds. itemList must not be null, because its Count is
	/// read.
	/// </summary>
	public void SetData(bool bWin, List<PROTOCOL.GAME.GS_BATTLE_RESULT_ITEM> itemList, short recommendedLevel,
						string titleStringCode, short hordeHuntID, float openTime)
	{
		m_ItemInfoList = itemList;
		m_hordeHuntID = hordeHuntID;

		// auto repeat mission
		m_timeLeftInSec = openTime + MAX_WAIT_TIME - Time.realtimeSinceStartup;

		if (m_txtHordeName != null)
		{
			m_txtHordeName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromHordeHunt(titleStringCode);
		}
		if (m_txtRecLevel != null)
		{
			m_txtRecLevel.text = string.Format("{0}", recommendedLevel);
		}
		if (m_goVictory != null && m_goDefeat != null)
		{
			m_goVictory.SetActive(bWin);
			m_goDefeat.SetActive(!bWin);
		}

		// The second test uses UnityEngine.Object's bool conversion, which is false for a null or
		// destroyed object.
		if (m_txtWavesCompletedV != null && m_txtWavesCompletedD)
		{
			// A win adds one to the continue count. With a count of 4 and 5 total waves, a win
			// shows "5 out of 5 Waves Completed" and a defeat shows "4 out of 5".
			int CompletedWaves = Battle.BATTLE.m_nBattleContinueCount;
			int TotalWaves = Battle.BATTLE.totalWaveCount;

			if (bWin)
				CompletedWaves += 1;

			string text = string.Format("{0} out of {1} Waves Completed", CompletedWaves, TotalWaves);
			m_txtWavesCompletedV.text = text;
			m_txtWavesCompletedD.text = text;
		}

		// Only itemList decides the layout; checkpoint soldiers and items added below do not
		// count. Six items use the fixed panel, and seven use the scrolling one.
		bool expandPanel = itemList.Count > TOTAL_DISPLAYABLE_REWARDS;

		// The containers' parents are toggled so exactly one rewards area is visible.
		m_goRewards.transform.parent.gameObject.SetActive(expandPanel == false);
		m_goRewardsScroll.transform.parent.gameObject.SetActive(expandPanel);

		GameObject content = (expandPanel) ? m_goRewardsScroll : m_goRewards;
		// FindChild searches only direct children; with no ItemTemplate child, no reward icons are
		// created at all.
		Transform itemTemplate = content.transform.FindChild("ItemTemplate");

		if (itemTemplate != null)
		{
			foreach (PROTOCOL.GAME.GS_BATTLE_RESULT_ITEM item in m_ItemInfoList)
			{
				// Passing false to SetParent keeps the clone's local layout values, so it sits
				// under the template's parent like the template.
				GameObject rewardForm = GameObject.Instantiate(itemTemplate.gameObject) as GameObject;
				rewardForm.transform.SetParent(itemTemplate.parent, false);

				GenericInventoryIcon_UGUI itemForm = rewardForm.AddComponent<GenericInventoryIcon_UGUI>();
				itemForm.InitIconFromData(rewardForm, item.m_sItem, item.ItemNum);
			}

			// Add checkpoint soldiers
			foreach (GAME.SOLDIER_INFO info in Battle.BATTLE.checkpointSoldierList)
			{
				GameObject rewardForm = GameObject.Instantiate(itemTemplate.gameObject) as GameObject;
				rewardForm.transform.SetParent(itemTemplate.parent, false);

				GenericInventoryIcon_UGUI itemForm = rewardForm.AddComponent<GenericInventoryIcon_UGUI>();
				itemForm.InitIconFromData(rewardForm, info);
			}

			// Add checkpoint items
			foreach (KeyValuePair<GAME.ITEM, int> pair in Battle.BATTLE.checkpointItemList)
			{
				GameObject rewardForm = GameObject.Instantiate(itemTemplate.gameObject) as GameObject;
				rewardForm.transform.SetParent(itemTemplate.parent, false);

				GenericInventoryIcon_UGUI itemForm = rewardForm.AddComponent<GenericInventoryIcon_UGUI>();
				itemForm.InitIconFromData(rewardForm, pair.Key, pair.Value);
			}

			// Hidden after cloning so only the filled copies remain visible.
			itemTemplate.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Marks every squad panel whose player matches the id as ready and locks its button. If the
	/// local player is the leader and all open panels are now ready, it relabels the exit button
	/// "Start Game" and turns it green.
	/// </summary>
	private void SetPlayerReady(short charUnique)
	{
		for (int i = 0; i < babelTowerCharInfos.Length; i++)
		{
			if (babelTowerCharInfos[i].nCharUnique == charUnique)
			{
				m_squadPanels[i].txtPlayAgain.text = "Yes";
				m_squadPanels[i].txtPlayAgain.color = Color.green;
				m_squadPanels[i].isReady = true;
				m_squadPanels[i].btnAddPlayAgain.interactable = false;
			}
		}

		// change the texts and icons to 'Start Game' if the player is the party leader (babelTowerCharInfos[0]).
		if (babelTowerCharInfos[0].nCharUnique == m_myCharUnique && IsReadyAll())
		{
			Text btnTxt = m_btnExit.gameObject.GetComponentInChildren<Text>();
			if (btnTxt != null)
			{
				btnTxt.text = "Start Game";
			}

			Image btnImg = m_btnExit.gameObject.GetComponentInChildren<Image>();
			if (btnImg != null)
				btnImg.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("GZ_button_green", SpriteSheetManager.SourceFile.GZ_Texture02_2048_mobile);
		}
	}

	/// <summary>
	/// Null entries (slots without a player) are skipped, so a lone ready leader counts as everyone
	/// ready.
	/// </summary>
	private bool IsReadyAll()
	{
		foreach (SquadPanelData panelData in m_squadPanels)
		{
			if (panelData != null)
			{
				if (panelData.isReady == false)
					return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Always clears the middle stage first. The leader with everyone ready locks the button and
	/// raises the repeat flag; any other case just closes the form.
	/// </summary>
	private void OnClickExit()
	{
		NrTSingleton<NkClientLogic>.Instance.SetClearMiddleStage();

		// only the party leader starts the game, and only when everyone is ready
		if (IsReadyAll() && m_myCharUnique == babelTowerCharInfos[0].nCharUnique)
		{
			m_btnExit.interactable = false;
			m_doSendRepeatReq = true;
		}
		else
		{
			Close();
		}
	}

	/// <summary>
	/// Builds a friend request for the named player with world id 0 and shows a confirmation box
	/// that passes the packet to FriendConfirmation on yes. The button is disabled immediately,
	/// whatever the answer.
	/// </summary>
	private void OnClickAddFriend(string name, int index)
	{
		MsgBox_MailConfirmationDlg_UGUI msgbox = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_MAIL_CONFIRMATION) as MsgBox_MailConfirmationDlg_UGUI;
		PROTOCOL.GAME.GS_FRIEND_APPLY_REQ kPacket = new PROTOCOL.GAME.GS_FRIEND_APPLY_REQ();

		kPacket.i32WorldID = 0;
		TKString.StringChar(name, ref kPacket.name);

		string strMessage = string.Empty;

		// Fills the "charname" parameter of an interface text entry with the player's name to form
		// the prompt.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMessage, new object[] {
			NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19960"),
			"charname", name});

		msgbox.SetMsg(
			new YesDelegate(FriendConfirmation),
			kPacket,
			null, null, strMessage);

		m_squadPanels[index].btnAddPlayAgain.interactable = false;
	}

	/// <summary>
	/// Called from the confirmation box with the packet built in OnClickAddFriend; sends it as a
	/// friend-apply request.
	/// </summary>
	private void FriendConfirmation(object obj)
	{
		PROTOCOL.GAME.GS_FRIEND_APPLY_REQ kPacket = obj as PROTOCOL.GAME.GS_FRIEND_APPLY_REQ;
		PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_FRIEND_APPLY_REQ, kPacket);
	}
}
