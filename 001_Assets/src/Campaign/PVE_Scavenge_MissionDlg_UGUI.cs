/*
 * Shows the missions of one chapter in a scavenge category and starts a battle for the chosen one.
 * SetComponent must run first to find the controls. SetScavengeInfo then lays out the mission
 * toggles from the chapter data and the server's per-mission states: a state above 0 on a mission
 * unlocks the next one, and a state above 1 shows a rank. Selecting a toggle calls SetCurrMission,
 * which fills in the detail panel and saves the index in PlayerPrefs under a per-chapter key.
 * StartMissionBattle sends the open request for the current category, chapter and mission, and
 * records them on Battle.
 */
using UnityForms;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class PVE_Scavenge_MissionDlg_UGUI : Form_UGUI
{

  private SpriteManager m_spriteManager = new SpriteManager();

  public PVE_Scavenge_MissionDlg_UGUI()
  {
  }

  public override void InitializeComponent()
  {
    InstantiatePanel("Mobile/DLG_UGUI/PvE/PvE Missions", FormLayer_UGUI.MAIN);
  }

  /// <summary>
  /// Combined with the category and chapter names to form the PlayerPrefs key that holds the last
  /// selected mission of each chapter.
  /// </summary>
  private const string LAST_SELECTED_MISSION_PREFIX = "PVE_SCAVENGE_MISSIONDLG_";

  /// <summary>
  /// Zero-based index into the chapter's mission array, set by SetCurrMission and sent by
  /// StartMissionBattle.
  /// </summary>
  int m_nCurrMissionIndex;
  int m_nCurrChapterIndex;
  int m_nCurrCategoryIndex;
  Category m_categoryInfo;
  Chapter m_chapterInfo;
  List<GAME.SCAVENGE_MISSION_INFO> m_MissionInfoList;

  Button m_btnClose;
  Text m_txtRegion;
  Text m_txtStage;
  Text m_txtMissionTime;
  Text m_txtName;
  Text m_txtLevel;
  Image m_imgGrade;
  Image m_imgInfected;
  Image m_imgLock;
  Text m_txtLabelResult;
  Button m_btnScavenge;
  RawImage m_rmgMissionPhoto;
  Slider m_sliderMissionProgress;

  /// <summary>
  /// Five slots each for the unlocked and locked toggle of a mission. SetScavengeInfo indexes them
  /// by mission position, so it needs a chapter of at most five missions.
  /// </summary>
  Toggle[] m_MissionToggles = new Toggle[5];
  Toggle[] m_MissionLockedToggles = new Toggle[5];

  public override void SetComponent()
  {
    // Passing true includes inactive children, so controls that start hidden are still found by
    // name.
    Transform[] resultTransforms = Panel.GetComponentsInChildren<Transform>(true);
    foreach (Transform trans in resultTransforms)
    {
      switch (trans.name)
      {
        case "x_button":
          m_btnClose = trans.GetComponent<Button>();
          break;

        case "mission (1)":
          m_MissionToggles[0] = trans.GetComponent<Toggle>();
          break;

        case "mission (2)":
          m_MissionToggles[1] = trans.GetComponent<Toggle>();
          break;

        case "mission (3)":
          m_MissionToggles[2] = trans.GetComponent<Toggle>();
          break;

        case "mission (4)":
          m_MissionToggles[3] = trans.GetComponent<Toggle>();
          break;

        case "mission (5)":
          m_MissionToggles[4] = trans.GetComponent<Toggle>();
          break;

        case "mission (1) locked":
          m_MissionLockedToggles[0] = trans.GetComponent<Toggle>();
          break;

        case "mission (2) locked":
          m_MissionLockedToggles[1] = trans.GetComponent<Toggle>();
          break;

        case "mission (3) locked":
          m_MissionLockedToggles[2] = trans.GetComponent<Toggle>();
          break;

        case "mission (4) locked":
          m_MissionLockedToggles[3] = trans.GetComponent<Toggle>();
          break;

        case "mission (5) locked":
          m_MissionLockedToggles[4] = trans.GetComponent<Toggle>();
          break;

        case "txt_region":
          m_txtRegion = trans.GetComponent<Text>();
          break;

        case "txt_mission":
          m_txtStage = trans.GetComponent<Text>();
          break;

        case "txt_mission_time":
          m_txtMissionTime = trans.GetComponent<Text>();
          break;

        case "txt_name":
          m_txtName = trans.GetComponent<Text>();
          break;

        case "txt_lvl":
          m_txtLevel = trans.GetComponent<Text>();
          break;

        case "label_Mainresult":
          m_txtLabelResult = trans.GetComponent<Text>();
          break;

        case "btn_scavenge":
          m_btnScavenge = trans.GetComponent<Button>();
          break;

        case "img_MainGrade":
          m_imgGrade = trans.GetComponent<Image>();
          break;

        case "img_Maininfected":
          m_imgInfected = trans.GetComponent<Image>();
          break;

        case "img_Mainlock":
          m_imgLock = trans.GetComponent<Image>();
          break;

        case "mission_photo":
          m_rmgMissionPhoto = trans.GetComponent<RawImage>();
          break;

        case "Slider":
          m_sliderMissionProgress = trans.GetComponent<Slider>();
          break;
      }
    }

    // Closing first resets this PlayerPrefs key to 0.
    m_btnClose.onClick.AddListener(() =>
        {
          PlayerPrefs.SetInt("PVE_Scavenge_DistrictDlg_UGUI_last_viewed_mission", 0);
          Close();
        });

    m_btnScavenge.onClick.AddListener(StartMissionBattle);

    m_spriteManager.LoadSprites();
  }

  public override void Update()
  {
  }

  public void SetScavengeInfo(int _nCategoryID, int _nChapterIndex, List<GAME.SCAVENGE_MISSION_INFO> _missionInfo)
  {
    m_categoryInfo = MissionDataContainer.MissionDataInstance.m_campaign.GetCategoryInfo(_nCategoryID);
    m_chapterInfo = m_categoryInfo.GetChapterInfo(_nChapterIndex);
    m_nCurrChapterIndex = _nChapterIndex;
    m_nCurrCategoryIndex = _nCategoryID;
    // Keeps only the states of this category and chapter; the lookups below check both IDs again.
    m_MissionInfoList = _missionInfo.FindAll(currInfo => currInfo.i32CategoryID == _nCategoryID && currInfo.i32ChapterID == _nChapterIndex);

    m_sliderMissionProgress.value = 0.0f;

    // Each slot is first reset to locked: the locked overlay is on, the infected and grade markers
    // are off, and the toggle is not interactable. The stage label shows the chapter and mission
    // counted from one, so chapter index 1 and mission index 2 read 2-3.
    for (int itrMissions = 0; itrMissions < m_chapterInfo.m_missions.Length; itrMissions++)
    {
      m_MissionLockedToggles[itrMissions].gameObject.SetActive(true);
      GameObject infectedObj = m_MissionToggles[itrMissions].transform.Find("img_infected").gameObject;
      infectedObj.SetActive(false);
      GameObject gradeObj = m_MissionToggles[itrMissions].transform.Find("img_grade").gameObject;
      gradeObj.SetActive(false);
      m_MissionToggles[itrMissions].transform.Find("txt_stage").GetComponent<Text>().text = (_nChapterIndex + 1) + "-" + (itrMissions + 1);
      m_MissionLockedToggles[itrMissions].transform.Find("txt_stage").GetComponent<Text>().text = (_nChapterIndex + 1) + "-" + (itrMissions + 1);
      m_MissionToggles[itrMissions].interactable = false;

      Mission missionInfo = m_chapterInfo.m_missions[itrMissions].m_mission;

      // An empty slot keeps the locked look and gets no listeners.
      if (missionInfo == null)
      {
        continue;
      }

      // For later missions, walk back to the nearest earlier slot that is not empty; the walk
      // stops at index 0 even if that slot is empty. With slots A, empty, C, mission C looks up
      // the state of A at index 0.
      if (itrMissions > 0)
      {
        int prevIndex = itrMissions - 1;
        Mission prevMissionInfo = m_chapterInfo.m_missions[prevIndex].m_mission;
        while (prevMissionInfo == null && prevIndex > 0)
        {
          prevIndex--;
          prevMissionInfo = m_chapterInfo.m_missions[prevIndex].m_mission;
        }

        GAME.SCAVENGE_MISSION_INFO missionState = m_MissionInfoList.Find(delegate(GAME.SCAVENGE_MISSION_INFO currInfo)
                                                                         {
                                                                           return currInfo.i32MissionID == prevIndex
                                                                               && currInfo.i32CategoryID ==
                                                                               _nCategoryID
                                                                               && currInfo.i32ChapterID == _nChapterIndex;
                                                                         });
        if (missionState != null)
        {
          // A state above 0 on that earlier mission unlocks this one and marks it infected. The
          // loop runs upward, so the slider ends at the highest unlocked index.
          if (missionState.i32State > 0)
          {
            m_MissionToggles[itrMissions].interactable = true;
            m_MissionLockedToggles[itrMissions].gameObject.SetActive(false);
            infectedObj.SetActive(true);
            m_sliderMissionProgress.value = itrMissions;
          }
        }

        // Pressing the locked toggle shows a center system message naming the earlier mission that
        // must be beaten. prevMissionInfo is declared inside the loop body, so each listener keeps
        // its own.
        m_MissionLockedToggles[itrMissions].onValueChanged.AddListener(delegate(bool bState)
                                                                   {
                                                                     if (bState && prevMissionInfo != null)
                                                                     {
                                                                       string missionName =
                                                                           NrTSingleton<
                                                                               NrTextMgr>.Instance
                                                                               .
                                                                               GetTextFromInterface(
                                                                                   prevMissionInfo
                                                                                       .m_tkName);
                                                                       Main_UI_SystemMessage_UGUI
                                                                           .ADDMessage(string.Format("Defeat {0}", missionName), SYSTEM_MESSAGE_TYPE.CENTER_2);
                                                                     }
                                                                   });
      }
      else
      {
        // make the first mission available automatically
        m_MissionToggles[itrMissions].interactable = true;
        m_MissionLockedToggles[itrMissions].gameObject.SetActive(false);
        infectedObj.SetActive(true);
        m_sliderMissionProgress.value = itrMissions;
      }

      // A state above 1 on this mission unlocks it whatever the earlier mission's state, and
      // replaces the infected marker with a rank sprite chosen by the state.
      GAME.SCAVENGE_MISSION_INFO missionState2 = m_MissionInfoList.Find(delegate(GAME.SCAVENGE_MISSION_INFO currInfo) { return currInfo.i32MissionID == itrMissions && currInfo.i32CategoryID == _nCategoryID && currInfo.i32ChapterID == _nChapterIndex; });
      if (missionState2 != null)
      {
        if (missionState2 != null)
        {
          if (missionState2.i32State > 1)
          {
            m_MissionToggles[itrMissions].interactable = true;
            m_MissionLockedToggles[itrMissions].gameObject.SetActive(false);
            infectedObj.SetActive(false);
            gradeObj.SetActive(true);
            gradeObj.GetComponent<Image>().sprite = m_spriteManager.GetScavengeRankSprite(missionState2.i32State);
          }
        }
      }

      // A for-loop variable is shared by all iterations, so the index is copied for the listener;
      // without the copy every toggle would select the final index.
      int itrCapture = itrMissions;
      m_MissionToggles[itrMissions].onValueChanged.AddListener(delegate(bool bState)
                                                               {
                                                                 if (bState)
                                                                 {
                                                                   SetCurrMission(itrCapture);
                                                                 }
                                                               });
    }

    m_txtRegion.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(m_categoryInfo.m_tkName);
    m_txtStage.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(m_chapterInfo.m_tkName);

    // GetInt returns 0 when no key is stored, so the first mission is selected on a first visit.
    int lastMissionViewed = PlayerPrefs.GetInt(LAST_SELECTED_MISSION_PREFIX + m_categoryInfo.m_name + "_" + m_chapterInfo.m_name);
    SetCurrMission(lastMissionViewed);
    // Setting isOn raises onValueChanged when the value changes, which runs the listener above and
    // calls SetCurrMission again.
    m_MissionToggles[lastMissionViewed].isOn = true;
  }

  public void SetCurrMission(int _nMissionIndex)
  {
    // Out-of-range indexes and empty slots return without touching the detail panel or the saved
    // selection.
    if (0 > _nMissionIndex
        || _nMissionIndex >= m_chapterInfo.m_missions.Length)
    {
      return;
    }

    Mission missionInfo = m_chapterInfo.m_missions[_nMissionIndex].m_mission;

    if (missionInfo == null)
    {
      return;
    }

    // The detail panel starts locked and the checks below clear it. Unlike SetScavengeInfo, only
    // the slot at index minus one is checked, with no skipping of empty slots.
    m_imgLock.gameObject.SetActive(true);
    m_imgInfected.gameObject.SetActive(false);
    m_imgGrade.gameObject.SetActive(false);
    m_txtName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(missionInfo.m_tkName);
    m_nCurrMissionIndex = _nMissionIndex;

    if (_nMissionIndex > 0)
    {
      Mission prevMissionInfo = m_chapterInfo.m_missions[_nMissionIndex - 1].m_mission;

      GAME.SCAVENGE_MISSION_INFO missionState = m_MissionInfoList.Find(delegate(GAME.SCAVENGE_MISSION_INFO currInfo) { return currInfo.i32MissionID == _nMissionIndex - 1 && currInfo.i32CategoryID == m_nCurrCategoryIndex && currInfo.i32ChapterID == m_nCurrChapterIndex; });
      if (missionState != null)
      {
        if (missionState.i32State > 0)
        {
          m_imgLock.gameObject.SetActive(false);
          m_imgInfected.gameObject.SetActive(true);
        }
      }
    }
    else
    {
      // The first mission is never shown as locked.
      m_imgLock.gameObject.SetActive(false);
    }

    GAME.SCAVENGE_MISSION_INFO missionState2 = m_MissionInfoList.Find(delegate(GAME.SCAVENGE_MISSION_INFO currInfo) { return currInfo.i32MissionID == _nMissionIndex && currInfo.i32CategoryID == m_nCurrCategoryIndex && currInfo.i32ChapterID == m_nCurrChapterIndex; });
    if (missionState2 != null)
    {
      if (missionState2 != null)
      {
        // A state above 1 replaces both the lock and infected markers with the rank sprite,
        // matching the toggle in SetScavengeInfo.
        if (missionState2.i32State > 1)
        {
          m_imgLock.gameObject.SetActive(false);
          m_imgInfected.gameObject.SetActive(false);
          m_imgGrade.gameObject.SetActive(true);
          m_imgGrade.sprite = m_spriteManager.GetScavengeRankSprite(missionState2.i32State);
        }
      }
    }

    // The result label shows only while a rank is displayed.
    m_txtLabelResult.gameObject.SetActive(m_imgGrade.gameObject.activeSelf);

    // The mission time is shown as a question mark. The format text takes the stage label as its
    // first argument and this as its second.
    string timeString = "?";

    m_txtMissionTime.text = string.Format(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20400"),
                                              (m_nCurrChapterIndex + 1) + "-" + (_nMissionIndex + 1),
                                              timeString);

    // Saved under the per-chapter key that SetScavengeInfo reads the next time it runs.
    PlayerPrefs.SetInt(LAST_SELECTED_MISSION_PREFIX + m_categoryInfo.m_name + "_" + m_chapterInfo.m_name, _nMissionIndex);
  }

  public void StartMissionBattle()
  {
    // Stored under a separate key from the per-chapter one, and holds only the mission index.
    PlayerPrefs.SetInt("pve_scavenge_last_viewed_mission", m_nCurrMissionIndex);

    var kPacket  = new PROTOCOL.GAME.GS_BATTLE_SCAVENGE_OPEN_REQ();
        kPacket.nCategoryID = m_nCurrCategoryIndex;
        kPacket.nChapterID = m_nCurrChapterIndex;
        kPacket.nMissionID = m_nCurrMissionIndex;

    // The battle target is recorded on Battle's static fields before the request is sent.
    Battle.IsCampaign = true;
    Battle.CategoryID = m_nCurrCategoryIndex;
    Battle.ChapterID = m_nCurrChapterIndex;
    Battle.MissionID = m_nCurrMissionIndex;

    PROTOCOL.SendPacket.GetInstance()
          .SendObject(
               PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_BATTLE_SCAVENGE_OPEN_REQ,
                    (object)kPacket);
  }
}
