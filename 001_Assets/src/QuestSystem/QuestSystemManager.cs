/*
 * Loads quest and classification definitions from an XML document and keeps the list of live Quest
 * objects that server notifications create, update and remove. It also drives the HUD scoring
 * panels and the map quest nodes for those quests. InitQuestSystemInfo must run first, so that
 * m_questDefintions holds the templates AddQuest looks up. AddQuest, TransitionQuest, ClaimQuest,
 * QuestTaken and DeleteQuest then change m_activeQuests and refresh the territory view and quest
 * list dialogs. UpdateQuests is polled to expire timer states and to turn kill counts into score,
 * sending increment and transition requests. InitScoring runs after each state change to reset the
 * kill baseline and to add or drop the quest's HUD panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using Instro;
using StageHelper;
using P31RestKit;
using Teldetec.Memory;
using Teldetec.Framework.Stage;
using BattleCharacterManager;
using T3Module.Mission;
using StageBuildingManager;
using ProjectTitan.QuestSystemUX;
using UnityEngine.UI;
using ActivityManagerDefine;

namespace QuestSystem
{
	public class QuestSystemManager : NrTSingleton<QuestSystemManager>
	{
		/// <summary>
		/// Cap on the number of cloned HUD scoring panels; ClonePanel stops adding once
		/// m_mapQidToPanel reaches this count.
		/// </summary>
		private const int m_maxQuestPanels = 3;
		/// <summary>
		/// Quest whose dialog ShowQuestDialog re-renders and HideQuestDialog closes when the scene
		/// changes; null leaves both as no-ops.
		/// </summary>
		public Quest m_RenderingQuest;
		private bool m_initialized;
		/// <summary>
		/// Quest templates keyed by quest id, filled by LoadXml; AddQuest builds new Quest objects
		/// only for ids found here.
		/// </summary>
		public Dictionary<long, QuestDefinition> m_questDefintions = new Dictionary<long, QuestDefinition>();
		public Dictionary<string, ClassificationDefinition> m_classificationDefintions = new Dictionary<string, ClassificationDefinition>();
		/// <summary>
		/// Live quests shared by every method here; quests removed through DeleteQuest leave this
		/// list and get state -46.
		/// </summary>
		public List<Quest> m_activeQuests = new List<Quest>();

		private QuestSystemManager() {
			m_initialized = false;

			// The lambda ignores the new scene type; OnSceneChanged asks the stage for the current
			// scene itself.
			Main.s_sceneChangeEvent.AddListener((Scene.Type s) => OnSceneChanged());
		}

		/// <summary>
		/// Check quest statuses and update if needed.
		/// </summary>
		public void UpdateQuests()
		{
			// Quests in state -46 are skipped before any state lookup, because that id is used
			// here as a removed marker rather than a defined state.
			foreach (Quest q in m_activeQuests) 
			{
				if (q.m_curState == -46) 
					continue;
				if (q.m_idsToStates [q.m_curState].m_type == StateType.Timer) 
				{
					// m_stateChangeTime is read as seconds since 1970-01-01 and compared against
					// UtcNow. For example, a change time of 1000 and a duration of 60 give an end
					// time of epoch plus 1060 seconds.
					System.DateTime startTime = new System.DateTime (1970, 1, 1).AddSeconds(q.m_stateChangeTime);
					System.DateTime endTime = startTime.AddSeconds(q.m_idsToStates [q.m_curState].m_duration);
					if (System.DateTime.UtcNow > endTime) 
					{
						// Once the timer has run out, a Terminate transition request is sent for
						// this quest and the send time is stamped in m_lastUpdatePacket.
						PROTOCOL.GAME.GS_QUESTSYS_TRANSITION_REQ kNetData = new PROTOCOL.GAME.GS_QUESTSYS_TRANSITION_REQ();
						kNetData.i64QuestID = q.m_questDefinition.m_id;
						kNetData.ui8TransitionEvent = (byte)TransitionEventType.Terminate;
						PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.eGPACKET_QUESTSYS_TRANSITION_REQ, kNetData);
						q.m_lastUpdatePacket = System.DateTime.UtcNow;
					}
				}
				if (q.m_idsToStates [q.m_curState].m_scoringDef != null && q.m_idsToStates [q.m_curState].m_scoringDef.m_enabled)
				{
					AttachPointType attachPt = q.m_idsToStates [q.m_curState].m_scoringDef.m_type;
					// Score is the starting score plus kills of the scored type since InitScoring
					// took its baseline. Example: initScore 5, initKillCount 20 and GetKills now
					// 23 give a curScore of 8.
					q.m_curScore = q.m_initScore + MovingQuest.GetKills(attachPt) - q.m_initKillCount;
					PopulateScoringPanel(q.m_questDefinition.m_id, attachPt, q.m_curScore, q.m_idsToStates[q.m_curState].m_scoringDef.m_target);
					// Only a rise in score since the last sync leads to a packet; equal or lower
					// values just refresh the panel.
					if (q.m_curScore > q.m_lastScoreSynced)
					{
						// True when a positive target has been met by the score gained since the
						// baseline, or when the score differs from the last synced value.
						bool needPktSync = (((0 < q.m_idsToStates [q.m_curState].m_scoringDef.m_target) 
							&& ((q.m_curScore - q.m_initScore) >= q.m_idsToStates [q.m_curState].m_scoringDef.m_target)) 
							|| (q.m_curScore != q.m_lastScoreSynced));
						if (needPktSync)
						{
							PROTOCOL.GAME.GS_QUESTSYS_INCREMENT_SCORE_REQ kNetData = new PROTOCOL.GAME.GS_QUESTSYS_INCREMENT_SCORE_REQ();
							kNetData.i64QuestID = q.m_questDefinition.m_id;
							kNetData.i64PersonID = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;
							// Only the difference is sent. With curScore 8 and lastScoreSynced 5,
							// ScoreAdd is 3, and after the send lastScoreSynced becomes 8.
							kNetData.i32ScoreAdd = q.m_curScore - q.m_lastScoreSynced;
							PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.eGPACKET_QUESTSYS_INCREMENT_SCORE_REQ, kNetData);

							//coding here because we don't have full quest state to compare target against on server side
							if ((0 < q.m_idsToStates [q.m_curState].m_scoringDef.m_target) 
								&& (q.m_curScore >= q.m_idsToStates [q.m_curState].m_scoringDef.m_target))
							{
								// The Victory request compares the whole curScore, not the gain,
								// against the target. With a target of 10 it fires once curScore
								// reaches 10.
								PROTOCOL.GAME.GS_QUESTSYS_TRANSITION_REQ kNetData1 = new PROTOCOL.GAME.GS_QUESTSYS_TRANSITION_REQ();
								kNetData1.i64QuestID = q.m_questDefinition.m_id;
								kNetData1.ui8TransitionEvent = (byte)TransitionEventType.Victory;
								PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.eGPACKET_QUESTSYS_TRANSITION_REQ, kNetData1);
							}
							q.m_lastScoreSynced = q.m_curScore;
							q.m_lastUpdatePacket = System.DateTime.UtcNow;
						}
					}
				}
			}
		}

		/// <summary>
		/// Collects quests owned by the local player's PersonID that are neither removed (-46), in
		/// the begin state (-49), nor in a Completed state.
		/// </summary>
		public List<Quest> GetInProgressList()
		{
			List<Quest> inprog = new List<Quest> ();
			foreach (Quest q in m_activeQuests) 
			{
				// Skipping -46 and -49 ahead of the state lookup keeps removed and begin-state
				// quests out of the in-progress view.
				if (q.m_curState == -46 || q.m_curState == -49)
					continue;
				if (q.m_idsToStates [q.m_curState].m_type == StateType.Completed)
					continue;
				if (q.m_personId == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
					inprog.Add (q);
			}
			return inprog;
		}

		/// <summary>
		/// Collects the local player's quests whose current state is of type Completed. Unlike
		/// GetInProgressList, -49 is not filtered out before the lookup.
		/// </summary>
		public List<Quest> GetCompletedList()
		{
			List<Quest> completeList = new List<Quest> ();
			foreach (Quest q in m_activeQuests) 
			{
				if (q.m_curState == -46)
					continue;
				if (q.m_idsToStates[q.m_curState].m_type == StateType.Completed)
					if (q.m_personId == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
						completeList.Add (q);
			}
			return completeList;
		}

		/// <summary>
		/// Counts the same quests that GetInProgressList would return, without building a list.
		/// </summary>
		public int GetInProgressCount()
		{
			int inProgCount = 0;
			foreach (Quest q in m_activeQuests) 
			{
				if (q.m_curState == -46 || q.m_curState == -49)
					continue;
				if (q.m_idsToStates [q.m_curState].m_type == StateType.Completed)
					continue;
				if (q.m_personId == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
					inProgCount++;
			}
			return inProgCount;
		}

		/// <summary>
		/// Counts the same quests that GetCompletedList would return.
		/// </summary>
		public int GetCompletedCount()
		{
			int completeCount = 0;
			foreach (Quest q in m_activeQuests) 
			{
				if (q.m_curState == -46)
					continue;
				if (q.m_idsToStates[q.m_curState].m_type == StateType.Completed)
					if (q.m_personId == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
						completeCount++;
			}
			return completeCount;
		}

		/// <summary>
		/// Base name of the quest XML; GetLocalFilePath places it under data/gamedata/xml/ with a
		/// .xml suffix.
		/// </summary>
		public string XML_FILE_NAME {
			get {
				return "all_quests";
			}
		}


		/// <summary>
		/// Shows the rendering quest's dialog only in the SCROLL_EDITOR scene and hides it in every
		/// other scene.
		/// </summary>
		private void OnSceneChanged()
		{
			if (Teldetec.Framework.Stage.Scene.IsCurScene (Scene.Type.SCROLL_EDITOR)) 
			{				
				ShowQuestDialog();
			}			
			else 
			{				
				HideQuestDialog();
			}
		}

		public string GetLocalFilePath()
		{
			// Produces "data/gamedata/xml/all_quests.xml", which GetExternalStoragePath may
			// rewrite in place through the ref parameter.
			string strRelativePath = string.Format ("data/{0}/{1}.xml", "gamedata/xml", this.XML_FILE_NAME);
			string outStorageType = string.Empty;
			string outURL = string.Empty;

			if (Dalvovio.ExternalStorageMap.GetExternalStoragePath (ref strRelativePath, ref outStorageType)) 
			{
				if (strRelativePath.Contains ("://")) 
				{
					// file path을 만들었으면 이미 k_strDataRootPath를 포함한 전체 경로이므로 바로 사용한다.
					outURL = strRelativePath;
				} else {
					// external로 가져와야하는 파일이지만 external이 없을 경우 다운로드 받은 패치 파일을 가져오고 패치 파일도 없을 경우 streaming에서 가져오도록 한다
					outURL = TsBundle.Option.GetProtocolRootPathWithoutData (TsBundle.Protocol.HttpPhp) + strRelativePath;
				}
			} else {
			}
			// Stays empty when GetExternalStoragePath returns false, so callers get "" rather than
			// a URL.
			return outURL;
		}

		public bool InitQuestSystemInfo( WWW xmlQuestSystemInfo )
		{
			XmlDocument doc = new XmlDocument();
			// Clearing the resolver stops the parser from fetching external DTDs or entities that
			// the downloaded text might reference.
			doc.XmlResolver = null;

			try
			{
				// Only parse errors are caught here. Exceptions thrown inside LoadXml by
				// long.Parse, int.Parse, Enum.Parse or a duplicate Dictionary.Add key escape this
				// method.
				doc.LoadXml(xmlQuestSystemInfo.text);
			}
			catch (Exception e)
			{
				TsLog.LogError("Failed! doc.Load = " + e.ToString());
				return false;
			}

			if (false == LoadXml(ref doc))
			{
				TsLog.LogError("Failed! LoadXML" );
				return false;
			}
			// Set only after both parsing and LoadXml succeed, so IsInitialized stays false on any
			// failure.
			m_initialized = true;
			return true;
		}

		public bool IsInitialized() { return m_initialized; }

		/// <summary>
		/// Creates a map node for each live quest without panning the camera. It always returns
		/// true.
		/// </summary>
		public bool InitialSetupQuestNodes(TerritoryViewDlg_UGUI dlg)
		{
			foreach (Quest quest in m_activeQuests) 
			{
				dlg.InstantiateQuestNode (quest, false);
			}
			return true;
		}

		/// <summary>
		/// Returns true only when a new Quest is created and added. Updating an existing quest, an
		/// unknown quest id and a -46 state all return false, with outQuest set to the existing
		/// quest in the first case and to null in the other two.
		/// </summary>
		public bool AddQuest(out Quest outQuest, PROTOCOL.GAME.GS_QUESTSYS_ADD_NFY ACK, List<PROTOCOL.GAME.GS_QUESTSYS_GOODS_RECORD> records, Dictionary<string, int> aliases)
		{
			// A quest already tracked under this id is refreshed in place from the notification
			// instead of being duplicated.
			foreach (Quest q in m_activeQuests)
			{
				if (q.m_questDefinition.m_id == ACK.i64QuestID)
				{
					q.m_personId = ACK.i64PersonID;
					q.m_curState = ACK.i64CurrentStateID;
					q.m_stateChangeTime = ACK.i32StateChangeTime;
					q.m_location = ACK.i16Location;
					q.m_creationTime = ACK.i32CreationTime;
					q.m_initScore = ACK.i32Score;
					q.m_occupyCharacter = ACK.i64OccupyCharacter;
					q.m_listGoods = records;
					q.m_CharacterAliases = aliases;
					outQuest = q;
					// Rebases the kill count and panel for the refreshed state, since scores start
					// again from ACK.i32Score.
					InitScoring (q);

					// Begin-state (-49) notifications leave the quest list untouched.
					if (ACK.i64CurrentStateID != -49) {
						QuestListDlg_UGUI.ReloadQuestList (ACK.i64QuestID);
					}
					return false;
				}
			}

			//look for template
			QuestDefinition qDef = null;
			if (this.m_questDefintions.ContainsKey (ACK.i64QuestID)) 
			{
				qDef = this.m_questDefintions [ACK.i64QuestID]; 
			}

			// No template for this id means no Quest can be built, so the list is reloaded with
			// -47 and nothing is added.
			if (null == qDef) 
			{
				outQuest = null;
				QuestListDlg_UGUI.ReloadQuestList (-47);
				return false;
			}

			// A notification that already carries the removed state creates nothing.
			if (ACK.i64CurrentStateID == -46) 
			{
				outQuest = null;
				return false;
			}



			// Built from the template plus the server's live fields; goods and aliases are set
			// afterwards as shared references to the passed collections.
			Quest newQuest = new Quest (qDef, ACK.i64PersonID, ACK.i64CurrentStateID, ACK.i32StateChangeTime, ACK.i16Location, ACK.i32CreationTime, ACK.i32Score, ACK.i64OccupyCharacter);
			newQuest.m_listGoods = records;
			newQuest.m_CharacterAliases = aliases;
			m_activeQuests.Add (newQuest);
			outQuest = newQuest;
			InitScoring (newQuest);
			if (ACK.i64CurrentStateID != -49) {
				QuestListDlg_UGUI.ReloadQuestList (ACK.i64QuestID);
			}
			return true;
		}

		/// <summary>
		/// Removes the first quest with this id, if there is one.
		/// </summary>
		public void DeleteQuest(long i64QuestID)
		{
			foreach (Quest q in m_activeQuests)
			{
				if (q.m_questDefinition.m_id == i64QuestID)
				{
					DeleteQuest (q);
					// The overload below removes the quest from m_activeQuests, and continuing a
					// foreach over a List after it changes throws InvalidOperationException, so
					// the loop must stop here.
					break;
				}
			}
		}
		/// <summary>
		/// Teardown order: drop the map node, remove the quest from the list, mark it -46 so
		/// InitScoring takes the destroy path and frees its HUD panel, then refresh the quest list.
		/// </summary>
		public void DeleteQuest(Quest questObj)
		{
			if (null != questObj) 
			{
				TerritoryViewDlg_UGUI mainDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
				if (false == object.ReferenceEquals (null, mainDlg)) 
				{
					mainDlg.RemoveQuestNode (questObj);
				}
				m_activeQuests.Remove (questObj);
				questObj.m_curState = -46;
				InitScoring (questObj);
				QuestListDlg_UGUI.ReloadQuestList (questObj.m_questDefinition.m_id);
			}
		}

		public void ShowQuestDialog()
		{
			if(m_RenderingQuest != null)
			{
				m_RenderingQuest.RenderQuestState();
			}
		}

		public void HideQuestDialog()
		{
			if(m_RenderingQuest != null)
			{
				m_RenderingQuest.TransitionClick(new ButtonDefinition());
			}
		}

		/// <summary>
		/// Applies a server state change to the matching quest. Nothing happens when bStateChanged
		/// is false or the id is not tracked.
		/// </summary>
		public void TransitionQuest(long i64QuestID, long i64PersonID, bool bStateChanged, long i64CurrentStateID, short i16Location, int i32StateChangeTime)
		{
			if (false == bStateChanged) 
				return;
			foreach (Quest q in m_activeQuests)
			{
				if (q.m_questDefinition.m_id == i64QuestID)
				{
					// Read before m_curState is overwritten; leaving the -49 begin state later
					// reloads the quest list with -47 instead of this quest's id.
					bool resetQuestList = (-49 == q.m_curState); //-49 means old begin state
					bool resetQuestState = false;

					// A live timer panel for this quest is destroyed and removed from the static
					// map. resetQuestState then forces RenderQuestState at the end, so the new
					// state is drawn again.
					if (Quest.m_allQuestTimerTexts.ContainsKey (q) && (null != Quest.m_allQuestTimerTexts [q].panel)) 
					{
						
						UnityEngine.Object.Destroy (Quest.m_allQuestTimerTexts [q].panel);
						Quest.m_allQuestTimerTexts.Remove (q);
						resetQuestState = true;
					}
					q.m_personId = i64PersonID;
					q.m_location = i16Location;
					q.m_stateChangeTime = i32StateChangeTime;

					// Analytics and attach-point handling run only when the new state id is
					// defined for this quest. An unknown id still becomes m_curState below.
					if (q.m_idsToStates.ContainsKey (i64CurrentStateID)) 
					{
						StateDefinition def = q.m_idsToStates [i64CurrentStateID];
						// Reported as 1 for a Completed state and as 0 otherwise.
						int questResult = 0;
						if (def.m_type == StateType.Completed)
						{
							questResult = 1;
						}
						if (i64CurrentStateID != -46)
						{
							NrTSingleton<Analytics>.Instance.SendQuestProgressEvent (q.m_questDefinition.m_id.ToString(), i64CurrentStateID, questResult);
						}
						// A new state with no attach point takes over the current state's point.
						// This must happen before m_curState is replaced on the next assignment,
						// and it writes into the shared state definition.
						if (q.m_idsToStates [i64CurrentStateID].m_attachPoint == AttachPointType.Unspecified) 
						{
							q.m_idsToStates [i64CurrentStateID].m_attachPoint = q.m_idsToStates [q.m_curState].m_attachPoint;
						}
						if (q.m_idsToStates [i64CurrentStateID].m_type == StateType.Completed) 
						{
							NrTSingleton<Analytics>.Instance.SendActivityMessage(eActivityType.eActivityType_COMPLETED_QUEST);
						}
					}

					q.m_curState = i64CurrentStateID;

					// DeleteQuest removes q from m_activeQuests, so returning at once avoids
					// continuing the foreach over a changed list.
					if (i64CurrentStateID == -46) {
						DeleteQuest (q);
						return;
					}
						

					bool bIsPanToQuestBuilding = true;
					// The camera pans to the quest building unless the new state sets
					// panOnTrans="false" in its WorldIcon.
					if ((q.m_curState != -46) && (q.m_idsToStates [q.m_curState] != null) && (q.m_idsToStates[q.m_curState].m_panOnTrans == false))
					{
						bIsPanToQuestBuilding = false;
					}

					//refresh map display
					TerritoryViewDlg_UGUI mainDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
					if (false == object.ReferenceEquals (null, mainDlg)) 
					{
						mainDlg.InstantiateQuestNode (q, bIsPanToQuestBuilding);
					}

					// A new state starts scoring from zero; InitScoring then copies 0 into
					// curScore and lastScoreSynced and takes a new kill baseline.
					q.m_initScore = 0;
					InitScoring (q);

					//refesh quest list
					if (resetQuestList && (q.m_curState != -46)) 
					{	
                        QuestListDlg_UGUI.ReloadQuestList (-47);
					} 
					else
					{
						QuestListDlg_UGUI.ReloadQuestList (i64QuestID);
					}

					//trigger loadout dlg
					if ((q.m_curState != -46) && (q.m_idsToStates [q.m_curState].m_type == StateType.Battle)) 
					{
						BattleLoadoutDlg_UGUI loadoutDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm (G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
						if (null != loadoutDlg) 
						{
							string strCharID = string.Empty;
							short ko_64_count = 0;
							short ko_8_count = 6;
							// Later filters of the same kind overwrite earlier ones. The count
							// values go through short.Parse, which throws on non-numeric subtypes.
							foreach (FilterDefinition filterDef in q.m_idsToStates [q.m_curState].m_battleFilterDefs) 
							{
								if (filterDef.m_possess == PossessType.ptCHARACTER) 
								{
									strCharID = filterDef.m_possessSubType;
								}
								else if (filterDef.m_possess == PossessType.ptMINIMUMCOUNT) 
								{
									ko_64_count = short.Parse (filterDef.m_possessSubType);
								}
								else if (filterDef.m_possess == PossessType.ptMAXIMUMCOUNT) 
								{
									ko_8_count = short.Parse (filterDef.m_possessSubType);
								}
							}

							bool influenced = false;
							Vector3 questbuilding_pos = new Vector3(0, 0, 0);
							// Placeholder of 21 NUL characters, replaced by the state's scenario
							// id only when the territory dialog exists.
							string questbuilding_name = new string('\0', 21);
							if (mainDlg != null)
							{
								influenced = mainDlg.CheckIfQuestBuildingIsInfluenced (q.m_questDefinition.m_id);
								questbuilding_pos = mainDlg.GetQuestBuildingPosition (q.m_questDefinition.m_id);
								questbuilding_name = q.m_idsToStates [q.m_curState].m_scenarioId;
							}
							loadoutDlg.QuestSetup (q, questbuilding_name, strCharID, ko_64_count, ko_8_count, influenced, questbuilding_pos);
						}
					}
					if (q.m_curState != -46 && q.m_idsToStates [q.m_curState] != null) //-46 indicates a deleted quest
					{
						// The dialog is drawn again when a timer panel was torn down above, or
						// when the new state sets clickOnTrans="true".
						if (resetQuestState || q.m_idsToStates[q.m_curState].m_clickOnTrans)
						{
							q.RenderQuestState ();
						}
					}
					return;
				}
			}
		}

		/// <summary>
		/// Assigns the quest to a person and new state, shows its dialog only if the local player
		/// now owns it, pans the map to it and rebuilds scoring.
		/// </summary>
		public void ClaimQuest(long i64QuestID, long i64PersonID, long i64CurrentStateID, short i16Location, int i32StateChangeTime)
		{
			foreach (Quest q in m_activeQuests)
			{
				if (q.m_questDefinition.m_id == i64QuestID)
				{
					q.m_personId = i64PersonID;
					q.m_curState = i64CurrentStateID;
					q.m_location = i16Location;
					q.m_stateChangeTime = i32StateChangeTime;

					if (q.m_personId == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
					{
						q.RenderQuestState ();
					}

					//refresh map display
					TerritoryViewDlg_UGUI mainDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
					if (false == object.ReferenceEquals (null, mainDlg)) 
					{
						mainDlg.InstantiateQuestNode (q, true);
					}
					InitScoring (q);
					QuestListDlg_UGUI.ReloadQuestList (-47);
					return;
				}
			}
		}
		/// <summary>
		/// Same update as ClaimQuest, but the dialog is never shown and the map does not pan.
		/// </summary>
		public void QuestTaken(long i64QuestID, long i64PersonID, long i64CurrentStateID, short i16Location, int i32StateChangeTime)
		{
			foreach (Quest q in m_activeQuests)
			{
				if (q.m_questDefinition.m_id == i64QuestID)
				{
					q.m_personId = i64PersonID;
					q.m_curState = i64CurrentStateID;
					q.m_location = i16Location;
					q.m_stateChangeTime = i32StateChangeTime;

					//refresh map display
					TerritoryViewDlg_UGUI mainDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
					if (false == object.ReferenceEquals (null, mainDlg)) 
					{
						mainDlg.InstantiateQuestNode (q, false);
					}
					InitScoring (q);
					QuestListDlg_UGUI.ReloadQuestList (-47);
					return;
				}
			}
		}


		/// <summary>
		/// Cached HUD quest-progress container and its header. They are looked up once and reused
		/// by the panel methods.
		/// </summary>
		GameObject cacheMainHudQp = null;
		GameObject cacheMainHudQpHeader = null;
		private void FindMainHudQP()
		{
			// Unity's overloaded == treats a destroyed GameObject as null, so the cache is looked
			// up again if the HUD was destroyed or not yet loaded.
			if (null == cacheMainHudQp) 
			{
				Main_HUD_Dlg_UGUI mainHudDlgUGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
				if (null != mainHudDlgUGUI) 
				{
					cacheMainHudQp = mainHudDlgUGUI.GetQuestProgress ();
					cacheMainHudQp.SetActive (true);
					// The "quest" child serves as a hidden template that ClonePanel copies for
					// each scored quest.
					cacheMainHudQp.transform.FindChild ("quest").gameObject.SetActive (false);
					cacheMainHudQpHeader = cacheMainHudQp.transform.FindChild ("header").gameObject;
				}
			}
		}
		/// <summary>
		/// Quest id to cloned scoring panel; at most m_maxQuestPanels entries.
		/// </summary>
		Dictionary<long, GameObject> m_mapQidToPanel = new Dictionary<long, GameObject>();
		private void ClonePanel(long id)
		{
			// When the cap is reached, further quests get no panel. A slot can open again after
			// InitScoring removes a panel.
			if (m_maxQuestPanels <= m_mapQidToPanel.Count)
				return;
			if (!m_mapQidToPanel.ContainsKey (id)) 
			{
				FindMainHudQP ();
				if (null != cacheMainHudQp) 
				{
					Transform templatePool = cacheMainHudQp.transform.Find ("quest");
					GameObject newPanel = (GameObject)GameObject.Instantiate (templatePool.gameObject);
					newPanel.SetActive (true);
					newPanel.transform.SetParent (cacheMainHudQp.transform);
					// Uses the container's own sibling index plus one as the clone's position
					// among the container's children.
					newPanel.transform.SetSiblingIndex (cacheMainHudQp.transform.GetSiblingIndex () + 1);
					m_mapQidToPanel [id] = newPanel;
				}
			}
		}



		/// <summary>
		/// Updates an existing panel only; quests without a cloned panel are ignored. Unlisted
		/// attach types fall back to the "SoC_error_alert" sprite.
		/// </summary>
		public void PopulateScoringPanel(long id, AttachPointType atp, int current, int total)
		{
			if (m_mapQidToPanel.ContainsKey (id))
			{
				GameObject panelObj = m_mapQidToPanel [id];
				Image icon = panelObj.transform.FindChild("icon").GetComponent<Image>();
				if (null != icon)
				{
					string str = "SoC_error_alert";
					switch (atp) 
					{
						case AttachPointType.Automobile:
							str = "SoC_contractcity_automobile";
							break;
						case AttachPointType.Drone:
							str = "SoC_contractcity_drone";
							break;
						case AttachPointType.Helicopter:
							str = "SoC_contractcity_helicopter";
							break;
						case AttachPointType.Motorcycle:
							str = "SoC_contractcity_motorcycle";
							break;
						case AttachPointType.Truck:
							str = "SoC_contractcity_truck";
							break;
						case AttachPointType.Predator_Drone:
							str = "SoC_contractcity_predatordrone";
							break;
					}
					icon.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(str, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
				}
				Text countCur = panelObj.transform.FindChild("progress/current_txt").GetComponent<Text>();
				Text countTotal = panelObj.transform.FindChild("progress/current_total").GetComponent<Text>();
				countCur.text = current.ToString();
				// Shown as "current/total", e.g. a current of 8 and a total of 10 read "8" and
				// "/10".
				countTotal.text = "/" + total.ToString();
			}
		}
		/// <summary>
		/// Clones a panel for each live quest whose current state has enabled scoring, until the
		/// cap is hit. The header is shown only if at least one panel exists.
		/// </summary>
		public void CreateScoringPanels()
		{
			FindMainHudQP ();
			foreach (Quest q in m_activeQuests) 
			{
				if (q.m_curState == -46)
					continue;
				if (q.m_idsToStates [q.m_curState].m_scoringDef == null || !q.m_idsToStates [q.m_curState].m_scoringDef.m_enabled)
					continue;
				ClonePanel (q.m_questDefinition.m_id);
			}
			if (null != cacheMainHudQpHeader)
			{
				cacheMainHudQpHeader.SetActive (0 < m_mapQidToPanel.Count);
			}
		}
		/// <summary>
		/// Only the map is cleared; the cloned GameObjects are not destroyed here, so later
		/// ClonePanel calls create new ones.
		/// </summary>
		public void DestroyScoringPanels()
		{
			m_mapQidToPanel.Clear ();
		}
		/// <summary>
		/// When the current state scores, takes a new kill baseline, sets curScore and
		/// lastScoreSynced to m_initScore and makes sure a panel exists. Otherwise it destroys the
		/// quest's panel and rebuilds panels so another quest can use the freed slot. It then shows
		/// or hides the container and header depending on whether any panel remains.
		/// </summary>
		public void InitScoring(Quest q)
		{
			bool destroy = true;
			if ((q.m_curState != -46) && (q.m_idsToStates [q.m_curState].m_scoringDef != null && q.m_idsToStates [q.m_curState].m_scoringDef.m_enabled)) 
			{
				AttachPointType attachPt = q.m_idsToStates [q.m_curState].m_scoringDef.m_type;
				// Baseline kill count; UpdateQuests subtracts it so only kills after this call add
				// to the score.
				q.m_initKillCount = MovingQuest.GetKills (attachPt);
				q.m_curScore = q.m_initScore;
				q.m_lastScoreSynced = q.m_curScore;
				destroy = false;
				ClonePanel(q.m_questDefinition.m_id);
			}

			if (destroy && (m_mapQidToPanel.ContainsKey (q.m_questDefinition.m_id))) 
			{
				GameObject.Destroy (m_mapQidToPanel [q.m_questDefinition.m_id]);
				m_mapQidToPanel.Remove (q.m_questDefinition.m_id);
				// Rerunning CreateScoringPanels lets a quest that was left out by the cap take the
				// freed slot.
				CreateScoringPanels ();
			}

			FindMainHudQP ();
			if (null != cacheMainHudQp) 
			{
				cacheMainHudQp.SetActive(m_mapQidToPanel.Count > 0);
			}
			if (null != cacheMainHudQpHeader)
			{
				cacheMainHudQpHeader.SetActive (0 < m_mapQidToPanel.Count);
			}
		}


		/// <summary>
		/// Null or empty text becomes 0; any other non-numeric text makes long.Parse throw.
		/// </summary>
		private long lexCastNullToo(string str)
		{
			if (string.IsNullOrEmpty (str)) {
				return 0;
			}
			return long.Parse (str);
		}


		/// <summary>
		/// Expects a root element named "Document". AllQuests/Quest children fill
		/// m_questDefintions, and VelocityInfo/Classification children fill
		/// m_classificationDefintions. Non-element nodes such as comments are skipped.
		/// </summary>
		private bool LoadXml( ref XmlDocument doc )
		{
			if( doc == null ) { TsLog.LogError("Failed! doc == null" ); return false; };
			if( doc.DocumentElement == null ) { TsLog.LogError("Failed! doc.DocumentElement == null" ); return false; };
			if( doc.DocumentElement.Name.Equals("Document") == false ) { TsLog.LogError("Failed! doc.DocumentElement.Name.Equals(\"Document\") == false" ); return false; };

			foreach (XmlNode node in doc.DocumentElement.ChildNodes) 
			{
				XmlElement elem = node as XmlElement;
				if (elem == null) { continue; }
				if( elem.Name.Equals("AllQuests") == true)
				{
					foreach (XmlNode questsNode in node.ChildNodes) 
					{
						XmlElement questsElem = questsNode as XmlElement;
						if (questsElem == null)
							continue;
						if (questsElem.Name.Equals ("Quest") == false) 
						{
							continue;
						}
						QuestDefinition qDef = new QuestDefinition();
						foreach (XmlNode questNode in questsNode.ChildNodes) 
						{
							XmlElement questElem = questNode as XmlElement;
							if (questElem == null)
								continue;
							if (questElem.Name.Equals ("Id")) 
							{
								qDef.m_id = lexCastNullToo (questNode.InnerText);
							} 
							else if (questElem.Name.Equals ("Desc")) 
							{
								qDef.m_description = questNode.InnerText;
							}
							else if (questElem.Name.Equals ("VirginLifetime")) 
							{
								qDef.m_virginLifetime = long.Parse (questNode.InnerText);
							}
							else if (questElem.Name.Equals ("CompletedLifetime")) 
							{
								qDef.m_completedLifetime = long.Parse (questNode.InnerText);
							}
							else if (questElem.Name.Equals ("LingerLifetime")) 
							{
								qDef.m_lingerLifetime = long.Parse (questNode.InnerText);
							}
							else if (questElem.Name.Equals ("EnergyCost")) 
							{
								qDef.m_energyCost = int.Parse (questNode.InnerText);
							}
							else if (questElem.Name.Equals ("Classification")) 
							{
								string tmpClass = questNode.InnerText;
								qDef.m_classificationsList.Add (tmpClass);
							}
							else if (questElem.Name.Equals ("Good") || questElem.Name.Equals ("Goods")) 
							{
								GoodsDefinition goodsDef = new GoodsDefinition ();
								// GetAttribute returns an empty string for a missing attribute, so
								// a Good without lootTableId makes int.Parse throw.
								goodsDef.m_LootTableId = int.Parse(questElem.GetAttribute("lootTableId"));
								goodsDef.m_id = lexCastNullToo (questNode.InnerText);
								qDef.m_goodsDefinitionsList.Add (goodsDef);                            
							}							
							else if (questElem.Name.Equals ("Aliases")) 
							{
								LoadAliasesXml (ref qDef, questNode);
							}
							else if (questElem.Name.Equals ("State")) 
							{
								LoadStateXml (ref qDef, questNode);
							}
							else if (questElem.Name.Equals ("Filter")) 
							{
								// do nothing
							} else if (questElem.Name.Equals ("Name")) 
							{
								// do nothing
							}
						}
						// Dictionary.Add throws on a repeated quest id, either within one file or
						// when loading a second time into the same manager.
						m_questDefintions.Add (qDef.m_id, qDef);
					}
				}
				else if(elem.Name.Equals( "VelocityInfo") )
				{
					foreach (XmlNode classNode in node.ChildNodes) 
					{ 
						XmlElement classElem = classNode as XmlElement;
						if (classElem == null)
							continue;
						if (classElem.Name.Equals ("Classification") == false) 
						{
							continue;
						}
						ClassificationDefinition classDef = new ClassificationDefinition();                        
						// The name is set only when the attribute is non-empty; otherwise m_name
						// keeps the value ClassificationDefinition gives it.
						if (false == string.IsNullOrEmpty (classElem.GetAttribute ("name"))) 
						{
							classDef.m_name = classElem.GetAttribute("name");
						}
						foreach (XmlNode possessNode in classNode.ChildNodes) 
						{
							XmlElement possessElem = possessNode as XmlElement;
							if (possessElem == null)
								continue;
							if (possessElem.Name.Equals ("Max")) 
							{
								classDef.m_max = short.Parse(possessNode.InnerText);
							} 
							else if (possessElem.Name.Equals ("Probability")) 
							{
								classDef.m_probability = short.Parse(possessNode.InnerText);
							}
							else if (possessElem.Name.Equals ("Ownership")) 
							{
								classDef.m_ownershipType = (OwnershipType)System.Enum.Parse(typeof (OwnershipType), possessNode.InnerText);
							}
						}                        
						// Keyed by classification name, and as with quests a repeated name throws.
						m_classificationDefintions.Add(classDef.m_name, classDef);
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Parses one State element and appends it to qDef. It returns false only for a non-element
		/// node, and LoadXml ignores the result.
		/// </summary>
		private bool LoadStateXml( ref QuestDefinition qDef, XmlNode stateNode )
		{
			XmlElement stateElem = stateNode as XmlElement;
			if (stateElem == null)
				return false;
			StateDefinition stateDef = new StateDefinition ();
			string sStateId = stateElem.GetAttribute ("id");
			// Ids ending in "state_begin" map to -49, the id that AddQuest, TransitionQuest and
			// GetInProgressList treat as the begin state. Any other id must parse as a long.
			if (sStateId.EndsWith ("state_begin")) {
				stateDef.m_id = -49; // StateID.Begin;
            } else {
				stateDef.m_id = long.Parse (stateElem.GetAttribute ("id"));
			}
			foreach (XmlNode node in stateElem.ChildNodes) {
				XmlElement elem = node as XmlElement;
				if (elem == null)
					continue;

				if (elem.Name.Equals ("Type")) {
					stateDef.m_type = (StateType)Enum.Parse (typeof(StateType), elem.InnerText);
					if (false == string.IsNullOrEmpty (elem.GetAttribute ("urgency"))) 
					{
						stateDef.m_urgency = (UrgencyLevelType)System.Enum.Parse(typeof(UrgencyLevelType), elem.GetAttribute ("urgency"));
					}
				} else if (elem.Name.Equals ("Filter")) {
					// A filter is kept only when both possessType and possessSubType are present.
					if ((string.IsNullOrEmpty (elem.GetAttribute ("possessType")) == false) && (string.IsNullOrEmpty (elem.GetAttribute ("possessSubType")) == false)) {
						FilterDefinition filterDef = new FilterDefinition ();
						filterDef.m_possess = (PossessType)System.Enum.Parse (typeof(PossessType), elem.GetAttribute ("possessType"));
						filterDef.m_possessSubType = elem.GetAttribute ("possessSubType");
						stateDef.m_battleFilterDefs.Add (filterDef);
					}

				} else if (elem.Name.Equals ("Scoring")) {
					// Scoring is enabled only with a type and at least one of duration or target.
					// Target stays at the ScoringDefinition default when omitted.
					if (!string.IsNullOrEmpty (elem.GetAttribute ("type"))) {
						if (!string.IsNullOrEmpty (elem.GetAttribute ("duration")) || !string.IsNullOrEmpty (elem.GetAttribute ("target"))) 
						{
							stateDef.m_scoringDef = new ScoringDefinition ();
							stateDef.m_scoringDef.m_enabled = true;
							stateDef.m_scoringDef.m_type = (AttachPointType)Enum.Parse (typeof(AttachPointType), elem.GetAttribute ("type"));
							if (!string.IsNullOrEmpty (elem.GetAttribute ("duration")))
							{
								stateDef.m_scoringDef.m_duration = int.Parse (elem.GetAttribute ("duration"));
							}
							if (!string.IsNullOrEmpty (elem.GetAttribute ("target"))) 
							{
								stateDef.m_scoringDef.m_target = int.Parse (elem.GetAttribute ("target"));
							}
						}
					}

				} else if (elem.Name.Equals ("Desc")) {
					stateDef.m_desc = elem.InnerText;
				} else if (elem.Name.Equals ("Dialog")) {
					foreach (XmlNode dialogNode in elem.ChildNodes) {
						XmlElement dialogElem = dialogNode as XmlElement;
						if (dialogElem == null)
							continue;
						if (dialogElem.Name.Equals ("Panel")) {
							stateDef.m_dialogPanel = dialogElem.GetAttribute ("assetId");
						} else if (dialogElem.Name.Equals ("Text")) {
							DialogDefinition dlgObj = new DialogDefinition ();
							dlgObj.m_value = dialogElem.InnerText;
							dlgObj.m_assetId = dialogElem.GetAttribute ("assetId");
							dlgObj.m_goodsId = lexCastNullToo (dialogElem.GetAttribute ("goodsId"));
							stateDef.m_dialogTextDefs.Add (dlgObj);
						} else if (dialogElem.Name.Equals ("Icon")) {
							DialogDefinition dlgIcon = new DialogDefinition ();
							dlgIcon.m_value = dialogElem.InnerText;
							dlgIcon.m_assetId = dialogElem.GetAttribute ("assetId");
							dlgIcon.m_goodsId = lexCastNullToo (dialogElem.GetAttribute ("goodsId"));
							stateDef.m_dialogIconDefs.Add (dlgIcon);
						} else if (dialogElem.Name.Equals ("Button")) {
							ButtonDefinition btnDef = new ButtonDefinition ();
							btnDef.m_event = dialogElem.GetAttribute ("event");
							btnDef.m_assetId = dialogElem.GetAttribute ("assetId");
							btnDef.m_goodsId = lexCastNullToo (dialogElem.GetAttribute ("requiresGoodsId"));
							btnDef.m_customText = dialogElem.GetAttribute ("text");
							stateDef.m_buttonDefs.Add (btnDef);
						} else if (dialogElem.Name.Equals ("Animation")) {
							stateDef.m_animationEvent = (TransitionEventType)System.Enum.Parse (typeof(TransitionEventType), dialogElem.GetAttribute ("event"));
						} else if (dialogElem.Name.Equals ("Transition")) {
							TransitionDefinition tranDef = new TransitionDefinition ();
							tranDef.m_rewardGoodsId = lexCastNullToo (dialogElem.GetAttribute ("rewardGoodsId"));
							tranDef.m_paymentGoodsId = lexCastNullToo (dialogElem.GetAttribute ("paymentGoodsId"));                            
							tranDef.m_eventType = (TransitionEventType)System.Enum.Parse (typeof(TransitionEventType), dialogElem.GetAttribute ("event"));
							tranDef.m_targetStateId = lexCastNullToo (dialogElem.InnerText); 
							stateDef.m_transitionDefinitionsList.Add (tranDef);
						}
					}    
				} else if (elem.Name.Equals ("WorldIcon")) {
					stateDef.m_worldIcon = elem.GetAttribute ("assetId");
					stateDef.m_worldIconBorder = elem.GetAttribute ("borderAssetId");
					string attachPt = elem.GetAttribute ("attachPoint");
					// Defaults apply when attributes are missing: Unspecified attach point,
					// panning on, clicking off. Only the exact text "false" or "true" changes the
					// last two.
					stateDef.m_attachPoint = AttachPointType.Unspecified;
					if (!string.IsNullOrEmpty (attachPt)) {
						stateDef.m_attachPoint = (AttachPointType)Enum.Parse (typeof(AttachPointType), attachPt); 
					}
					string panOnTrans = elem.GetAttribute ("panOnTrans");
					stateDef.m_panOnTrans = true;
					if (!string.IsNullOrEmpty (panOnTrans) && panOnTrans.Equals ("false")) {
						stateDef.m_panOnTrans = false;
					}
					string clickOnTrans = elem.GetAttribute ("clickOnTrans");
					stateDef.m_clickOnTrans = false;
					if (!string.IsNullOrEmpty (clickOnTrans) && clickOnTrans.Equals ("true")) {
						stateDef.m_clickOnTrans = true;
					}
				} else if (elem.Name.Equals ("Transition")) {
					TransitionDefinition tranDef = new TransitionDefinition ();
					tranDef.m_rewardGoodsId = lexCastNullToo(elem.GetAttribute ("rewardGoodsId"));
					tranDef.m_paymentGoodsId = lexCastNullToo(elem.GetAttribute ("paymentGoodsId"));
					tranDef.m_eventType = (TransitionEventType)System.Enum.Parse (typeof(TransitionEventType), elem.GetAttribute ("event"));
					tranDef.m_targetStateId = lexCastNullToo(elem.InnerText);
					stateDef.m_transitionDefinitionsList.Add (tranDef);
				} else if (elem.Name.Equals ("Duration")) {
					stateDef.m_duration = long.Parse (elem.InnerText);
				} else if (elem.Name.Equals ("ScenarioId")) {
					stateDef.m_scenarioId = elem.InnerText;
				} else {
					// Unknown child tags are logged and skipped, not treated as errors.
					TsLog.LogWarning ("Found XML tags that were not expected");
				}
			}
			qDef.m_stateDefinitionsList.Add (stateDef);
			return true;
		}   
		/// <summary>
		/// Appends each Character child as a name/value alias; other element names are logged and
		/// skipped.
		/// </summary>
		public void LoadAliasesXml( ref QuestDefinition qDef, XmlNode aliasesNode )
		{                                                                                   
			foreach (XmlNode aliasNode in aliasesNode.ChildNodes) {
				XmlElement aliasElem = aliasNode as XmlElement;
				if (aliasElem == null)
					continue;
				if (aliasElem.Name.Equals ("Character")) {
					CharacterAliasDefinition charAlias = new CharacterAliasDefinition();
					charAlias.m_Name = aliasElem.GetAttribute("localName");
					charAlias.m_Value = aliasElem.InnerText;
					qDef.m_characterAliasesList.Add (charAlias);
				} else {
					TsLog.LogWarning( "Unexpected alias type: \"{0}\"", aliasesNode.Value);
				}
			}
		}                                                                                                                        

		/// <summary>
		/// Returns the first live quest whose IsGivingReward is true, or null when none is.
		/// </summary>
		public Quest GetRewardingQuest()
		{
			foreach (Quest q in m_activeQuests) {
				if (q.IsGivingReward ()) {
					return q;
				}
			}
			return null;
		}
		/// <summary>
		/// Returns the first live quest with this definition id, or null; removed quests are
		/// already out of m_activeQuests.
		/// </summary>
		public Quest GetQuestFromQuestID(long questID)
		{
			foreach (Quest q in m_activeQuests) 
			{
				if (q.m_questDefinition.m_id == questID) 
				{
					return q;
				}
			}
			return null;
		}

	}
}
