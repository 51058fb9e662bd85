/*
 * Builds and maintains the quest list screen, which shows in-progress and completed quests as rows
 * cloned from template objects inside a scroll view. SetComponent sets static texts, builds the
 * rows through SetQuestListList and pushes a screen-view entry, which OnClose pops again before
 * restoring the main HUD. ReloadQuestList lets other code rebuild an open list by destroying the
 * cloned rows and building them again. Update refreshes countdown texts for timer-state rows, and
 * selecting an in-progress row records its quest ID so the abandon button can send a transition
 * request for it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using QuestSystem;
using UnityForms;

public class QuestListDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// The quest ID the abandon button acts on. It is set when an in-progress row is toggled on,
	/// and goes back to -47 when a row is toggled off or the list is rebuilt.
	/// </summary>
	private long		m_qid = -47;

	private static readonly int contractListOutName = Animator.StringToHash("contract_list_out");

	private Animator						m_animator;
	private QuestListDlg_Controls			m_Controls;
	/// <summary>
	/// Rows keyed by quest definition ID and rebuilt from scratch by each SetQuestListList;
	/// ReloadQuestList and the two getters read them.
	/// </summary>
	private Dictionary<long, GameObject>	m_inProgressQuestGameObjects = new Dictionary<long, GameObject>();
	private Dictionary<long, GameObject>	m_completedQuestGameObjects = new Dictionary<long, GameObject>();
	/// <summary>
	/// Only rows whose current state is a timer are added, and ReloadQuestList clears this before a
	/// rebuild.
	/// </summary>
	private Dictionary<Quest, Text>			timerTextsToUpdate = new Dictionary<Quest, Text>();

	public static void ReloadQuestList(long optCheckTriggerQid)
	{ 
		QuestListDlg_UGUI tmpDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SIDEQUESTLIST_DLG) as QuestListDlg_UGUI;
		if (tmpDlg != null)
		{
			// A value of -47 always reloads. Any other ID reloads only if a row for it is shown,
			// so a call for quest 12 is ignored when no row for 12 exists.
			if (optCheckTriggerQid != -47 && tmpDlg.m_inProgressQuestGameObjects.ContainsKey(optCheckTriggerQid) == false
				&& tmpDlg.m_completedQuestGameObjects.ContainsKey(optCheckTriggerQid) == false)
			{
				return;
			}

			tmpDlg.timerTextsToUpdate.Clear();

			Transform contentTranform = tmpDlg.Panel.transform.Find("body/ScrollView/Content_Panel");

			int iChildCount = contentTranform.childCount;
			// Walks backward from the last child and stops at the first template it meets. Rows
			// cloned after the templates are destroyed, while the templates themselves survive.
			for (int i = (iChildCount - 1); i > 0; --i)
			{
				if (tmpDlg.m_Controls.m_objEventQuest == contentTranform.GetChild(i).gameObject)
					break;
				if (tmpDlg.m_Controls.m_objInProgQuest == contentTranform.GetChild(i).gameObject)
					break;
				if (tmpDlg.m_Controls.m_objCompletedQuest == contentTranform.GetChild(i).gameObject)
					break;

				Destroy(contentTranform.GetChild(i).gameObject);
			}

			// Now redraw.
			tmpDlg.SetQuestListList();
		}
	}

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Contracts/Quest_List", FormLayer_UGUI.MAIN);
		MoveCamera(Panel);

		ShowSceneType = FormsManager.FORM_TYPE_MAIN;

		m_Controls = Panel.GetComponent<QuestListDlg_Controls>();

		m_animator = m_Controls.gameObject.GetComponent<Animator>();
	}

	public override void SetComponent()
	{
		if (m_Controls.m_btnClose != null)
		{
			m_Controls.m_btnClose.onClick.AddListener(() =>
			{
				// Without an animator the form closes at once; otherwise the out-animation state
				// is set before the animated close.
				if (null == m_animator)
                {
					Close();
				}
				else
				{
					SetPopoutStateHash(contractListOutName);
					Close(true);
				}
			});
		}
		
		m_Controls.m_txtHeaderText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203071");
		m_Controls.m_txtAbandonText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203072");
		m_Controls.m_txtAbandonDisabledText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203072");
		m_Controls.m_txtNone.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203073");

		SetQuestListList();
		NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_QUESTS);
	}
	
	public override void OnClose()
	{
		base.OnClose ();
		NrTSingleton<StateTracker>.Instance.PopScreenView(eScreenViewType.eScreenViewType_QUESTS);
		Main_HUD_Dlg_UGUI tmpDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
		if( tmpDlg != null )
		{
			tmpDlg.Show();
			tmpDlg.ReturnFromDlg();
		}
	}
	
	void OnAbandon()
	{
		PROTOCOL.GAME.GS_QUESTSYS_TRANSITION_REQ req = new PROTOCOL.GAME.GS_QUESTSYS_TRANSITION_REQ();
		req.i64QuestID = m_qid;
		req.ui8TransitionEvent = 15;
		
		PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_QUESTSYS_TRANSITION_REQ, req);
	}

	void SetQuestListList()
	{
		// Without the content panel or any of the three templates, nothing is built.
		if (m_Controls.m_objContentPanel == null)
		{
			return;
		}
		if (m_Controls.m_objEventQuest == null)
		{
			return;
		}
		if (m_Controls.m_objInProgQuest == null)
		{
			return;
		}
		if (m_Controls.m_objCompletedQuest == null)
		{
			return;
		}

		// The templates stay hidden, and only their clones are shown.
		m_Controls.m_objEventQuest.SetActive(false);
		m_Controls.m_objInProgQuest.SetActive(false);
		m_Controls.m_objCompletedQuest.SetActive(false);

		List<Quest> inProgQuestList = NrTSingleton<QuestSystemManager>.Instance.GetInProgressList();
		List<Quest> completedQuestList = NrTSingleton<QuestSystemManager>.Instance.GetCompletedList();

		int iTotal = inProgQuestList.Count + completedQuestList.Count;
		// An empty list shows the none text and hides the scroll content, and any quest does the
		// reverse.
		if( m_Controls.m_txtNone != null )
		{
			m_Controls.m_txtNone.gameObject.SetActive(iTotal == 0);
		}
		if (m_Controls.m_objContentPanel != null)
		{
			m_Controls.m_objContentPanel.gameObject.SetActive(iTotal > 0);
		}

		m_qid = -47;
		m_inProgressQuestGameObjects.Clear();
		m_completedQuestGameObjects.Clear();

		GameObject inProgQuestGameObject = null;

		Image questIconImage = null;
		Text headerText = null;
		Text typeText = null;
		Text timerText = null;
		GameObject expires = null;

		for(int i = 0; i < inProgQuestList.Count; i++)
		{
			inProgQuestGameObject = Instantiate(m_Controls.m_objInProgQuest) as GameObject;
			inProgQuestGameObject.SetActive(true);
			inProgQuestGameObject.transform.SetParent(m_Controls.m_objContentPanel.transform);
			// SetParent keeps the world transform by default, which can change local scale, so the
			// scale is reset to 1.
			inProgQuestGameObject.transform.localScale = new Vector3(1,1,1);

			Transform[] trs = inProgQuestGameObject.GetComponentsInChildren<Transform>(true);
			
			foreach (Transform t in trs)
			{
				// Row parts are found by name among all descendants, inactive ones included.
				switch (t.name)
				{
				case "icon_quest"	:  questIconImage = t.GetComponent<Image>();  break;
				case "header_txt"	:  headerText = t.GetComponent<Text>();       break;
				case "type_txt"		:  typeText = t.GetComponent<Text>();         break;
				case "timer_txt"	:  timerText = t.GetComponent<Text>();        break;
				case "expires"		:  expires = t.gameObject;                  break;
				}
			}

			if (inProgQuestList[i].m_curWorldIcon)
			{
				questIconImage.sprite = inProgQuestList[i].m_curWorldIcon;
			}

			headerText.text = inProgQuestList[i].m_questDefinition.m_description;
			// The row subtitle falls back from the current state's description to the quest
			// definition's description, and then to an empty string.
			if (inProgQuestList[i].m_idsToStates[inProgQuestList[i].m_curState].m_desc != null)
			{
				typeText.text = inProgQuestList[i].m_idsToStates[inProgQuestList[i].m_curState].m_desc;
			}
			else if (inProgQuestList[i].m_questDefinition.m_description != null)
			{
				typeText.text = inProgQuestList[i].m_questDefinition.m_description;
			}
			else
			{
				typeText.text = string.Empty;
			}


			// Timer states keep their timer text visible and register it for Update, while other
			// states hide the expires object.
			if (inProgQuestList[i].m_idsToStates[inProgQuestList[i].m_curState].m_type == StateType.Timer)
			{
				timerText.gameObject.SetActive(true);
				timerTextsToUpdate.Add(inProgQuestList[i], timerText);
			}
			else
			{
				expires.SetActive(false);
			}


			// Copied into a variable declared inside the loop, so each toggle callback captures
			// its own row's ID.
			long tmpQuestId = inProgQuestList[i].m_questDefinition.m_id;

			Toggle tm = inProgQuestGameObject.GetComponent<Toggle>();
			tm.onValueChanged.AddListener((bool pValue) =>
			{
				// Turning a row on pans the territory view to the quest if that form is open, and
				// enables the abandon button for the quest. Turning it off clears the selection
				// and shows the disabled button.
				if (pValue)
				{
					// Fly camera to Quest.
					TerritoryViewDlg_UGUI tmpDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
					if(tmpDlg != null)
					{
						tmpDlg.PanToQuest(tmpQuestId);
					}

					m_qid = tmpQuestId;
					m_Controls.m_btnAbandon.onClick.AddListener(OnAbandon);
					m_Controls.m_btnAbandon.gameObject.SetActive(true);
					m_Controls.m_btnAbandonDisabled.gameObject.SetActive(false);
				}
				else
				{
					m_qid = -47;

					m_Controls.m_btnAbandon.onClick.RemoveListener(OnAbandon);
					m_Controls.m_btnAbandon.gameObject.SetActive(false);
					m_Controls.m_btnAbandonDisabled.gameObject.SetActive(true);
				}
			});

			// Indexer assignment means a second quest with the same definition ID replaces the
			// earlier entry rather than throwing.
			m_inProgressQuestGameObjects[tmpQuestId] = inProgQuestGameObject;
		}

		for (int i = 0; i < completedQuestList.Count; i++)
		{
			inProgQuestGameObject = Instantiate(m_Controls.m_objCompletedQuest) as GameObject;
			inProgQuestGameObject.SetActive(true);
			inProgQuestGameObject.transform.SetParent(m_Controls.m_objContentPanel.transform);
			inProgQuestGameObject.transform.localScale = new Vector3(1, 1, 1);

			Transform[] trs = inProgQuestGameObject.GetComponentsInChildren<Transform>(true);

			foreach (Transform t in trs)
			{
				switch (t.name)
				{
				case "icon_quest"	:  questIconImage = t.GetComponent<Image>();  break;
				case "header_txt"	:  headerText = t.GetComponent<Text>();       break;
				case "type_txt"		:  typeText = t.GetComponent<Text>();         break;
				case "timer_txt"	:  timerText = t.GetComponent<Text>();        break;
				}
			}

			if (completedQuestList[i].m_curWorldIcon)
			{
				questIconImage.sprite = completedQuestList[i].m_curWorldIcon;
			}

			// Completed rows get no toggle, and their header and timer parts are optional.
			if (headerText)
			{
				headerText.text = completedQuestList[i].m_questDefinition.m_description;
			}

			if (completedQuestList[i].m_idsToStates[completedQuestList[i].m_curState].m_desc != null)
			{
				typeText.text = completedQuestList[i].m_idsToStates[completedQuestList[i].m_curState].m_desc;
			}
			else if (completedQuestList[i].m_questDefinition.m_description != null)
			{
				typeText.text = completedQuestList[i].m_questDefinition.m_description;
			}
			else
			{
				typeText.text = string.Empty;
			}

			if (timerText)
			{
				timerText.text = string.Empty;
			}

			long tmpQuestId = completedQuestList[i].m_questDefinition.m_id;
			m_completedQuestGameObjects[tmpQuestId] = inProgQuestGameObject;
		}
	}

	public override void Update()
	{
		base.Update();
		foreach (KeyValuePair<Quest, Text> timerText in timerTextsToUpdate)
		{
			// Quests with no valid state are skipped but stay registered.
			if (timerText.Key.m_curState == Quest.INVALID_STATE)
			{
				continue;
			}
			// m_stateChangeTime is read as seconds since the Unix epoch and compared with UtcNow.
			// The end time is that moment plus the current state's duration.
			DateTime started = new DateTime(1970, 1, 1).AddSeconds(timerText.Key.m_stateChangeTime);
			DateTime ends = started.AddSeconds(timerText.Key.m_idsToStates[timerText.Key.m_curState].m_duration);

			if (DateTime.UtcNow < ends)
			{
				// Hours come from TotalHours, truncated, so a countdown longer than a day still
				// counts in hours. With 1h 5m 7s left it shows 1:05:07, and with 4m 9s left it
				// shows 4:09.
				short hours = (short)((ends - DateTime.UtcNow).TotalHours);
				short minutes = (short)((ends - DateTime.UtcNow).Minutes);
				short seconds = (short)((ends - DateTime.UtcNow).Seconds);
				if (hours > 0)
				{
					timerText.Value.text = hours.ToString() + ":" + minutes.ToString("D2") + ":" + seconds.ToString("D2");
				}
				else
				{
					timerText.Value.text = minutes.ToString() + ":" + seconds.ToString("D2");
				}

				// High urgency turns the countdown red; otherwise the sibling expire_txt label is
				// set.
				if (timerText.Key.m_idsToStates[timerText.Key.m_curState].m_urgency == UrgencyLevelType.High)
				{
					timerText.Value.color = Color.red;
				}
				else
				{
					Text typeText = timerText.Value.transform.parent.Find("expire_txt").GetComponent<Text>();
					typeText.text = "Available in";
				}
			}
			else
			{
				timerText.Value.text = "0:00";
			}
		}
	}

	public GameObject GetInProgressGameObject(long id)
	{
		// Both getters return null for an ID that has no row.
		if (m_inProgressQuestGameObjects.ContainsKey(id) == false)
		{
			return null;
		}

		return m_inProgressQuestGameObjects[id];
	}

	public GameObject GetCompletedGameObject(long id)
	{
		if (m_completedQuestGameObjects.ContainsKey(id) == false)
		{
			return null;
		}

		return m_completedQuestGameObjects[id];
	}
}
