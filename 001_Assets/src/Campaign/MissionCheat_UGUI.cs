/*
 * Builds a debug panel that lists the chapters of one campaign category and the missions of the
 * selected chapter, and sends an unlock chat command when a mission slot is clicked. SetComponent
 * hides the template slots, uses their parents as containers, wires the normal/hard toggles and
 * then calls SetupDlg(0). SetupDlg rebuilds the chapter slots and calls SetupMissions for chapter
 * 0. Each chapter toggle later calls SetupMissions with its own index. m_nCategoryID and
 * m_nChapterID are set by these two methods and read by the mission buttons at click time, so a
 * command carries whatever those fields hold when the button is pressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionCheat_UGUI : Form_UGUI
{
  public class ChapterSlot
  {
    public Text m_lblHeader;
    public Text m_lblMain;
    public Toggle m_tog;
  }

  /// <summary>
  /// Controls component found on the instantiated panel; InitializeComponent sets it and every
  /// later setup step reads it.
  /// </summary>
  private CampaignDlg_Control m_control;
  /// <summary>
  /// Chapter slot clones currently shown; SetupDlg destroys and clears them before rebuilding, and
  /// GetChapterGameObject indexes into this list.
  /// </summary>
  private List<GameObject> m_vChaperObjects = new List<GameObject>();
  private GameObject m_objChapterPanel;
  /// <summary>
  /// Toggles of the chapter slots, added in the same order as m_vChaperObjects and cleared
  /// alongside it.
  /// </summary>
  private List<Toggle> m_togChapterToggles = new List<Toggle>();
  /// <summary>
  /// Mission slot clones for the current chapter; ClearMissionList destroys them before each
  /// rebuild.
  /// </summary>
  private List<GameObject> m_vMissionObjects = new List<GameObject>();
  private GameObject m_objMissionPanel;
  /// <summary>
  /// Category, chapter and mission IDs start at -1 until SetupDlg and SetupMissions assign them.
  /// </summary>
  private int m_nCategoryID = -1;
  private int m_nChapterID = -1;
  private int m_nMissionID = -1;
  /// <summary>
  /// m_vMissionInfo, m_vPotentialSpoils and m_vLootTableInfoList are read as parallel lists: the
  /// Find methods use the index of a match in m_vMissionInfo to read the other two.
  /// </summary>
  private List<GAME.SCAVENGE_MISSION_INFO> m_vMissionInfo;
  private List<List<PROTOCOL.LOOT_REWARD_INFO>> m_vPotentialSpoils;
  private List<PROTOCOL.LOOT_TABLE_INFO> m_vLootTableInfoList;
  private GameObject m_objBG;
  private int m_maxCampaignBuildings;
  private GameObject m_chapterSelectPanel;
  private float m_panelWidth;
  private float m_originalWidth = 1f;
  private ChapterSelectDlg_UGUI m_chapterSelect;
  private PerspTouchCamera m_perspCamera;

  public int GetCategory()
  {
    return this.m_nCategoryID;
  }

  public int GetChapter()
  {
    return this.m_nChapterID;
  }

  public int GetMission()
  {
    return this.m_nMissionID;
  }

  /// <summary>
  /// Loads the cheat panel prefab onto the main form layer and caches its CampaignDlg_Control;
  /// SetComponent reads that reference, so this must run first.
  /// </summary>
  public override void InitializeComponent()
  {
    this.InstantiatePanel("Mobile/GUI/Debug/CampaignCheat", FormLayer_UGUI.MAIN);
    this.m_control = this.Panel.GetComponent<CampaignDlg_Control>();
  }

  public override void SetComponent()
  {
    // The example slots' parents are the containers that SetupChapterSlot and SetupMissionSlot
    // attach clones to.
    this.m_objChapterPanel = this.m_control.m_objExampleChapter.transform.parent.gameObject;
    this.m_objMissionPanel = this.m_control.m_objExampleMission.transform.parent.gameObject;
    this.m_control.m_togNormal.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.OnTogNormal));
    this.m_control.m_togHard.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.OnTogHard));
    this.m_control.m_btnHard.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnBtnHardLocked));
    this.m_control.m_lblHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196043");
    this.m_control.m_lblTogNormal.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196044");
    this.m_control.m_lblTogHard.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196045");
    // The hard toggle and the hard button show the same interface text.
    this.m_control.m_lblBtnHard.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196045");
    // Templates are hidden so only clones appear; each clone is set active when it is attached.
    this.m_control.m_objExampleChapter.SetActive(false);
    this.m_control.m_objExampleChapterLocked.SetActive(false);
    this.m_control.m_objExampleMission.SetActive(false);
    this.m_control.m_objExampleMissionLocked.SetActive(false);

    this.m_control.m_pveEnergy.SetComponent(true);

    this.m_control.m_btnExit.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClose));
    this.m_control.m_btnExit.enabled = true;

    // Opens on category 0; the toggles later switch between categories 0 and 1.
    this.SetupDlg(0);
  }

  /// <summary>
  /// Linear scan for the entry matching all three IDs; returns null when none matches or the list
  /// is empty.
  /// </summary>
  private GAME.SCAVENGE_MISSION_INFO FindMissionInfo(int categoryID, int chapterID, int missionID)
  {
    for (int i = 0; i < this.m_vMissionInfo.Count; i++)
    {
      GAME.SCAVENGE_MISSION_INFO missionInfo = this.m_vMissionInfo[i];
      if (missionInfo.i32MissionID == missionID && missionInfo.i32ChapterID == chapterID && missionInfo.i32CategoryID == categoryID)
      {
        return this.m_vMissionInfo[i];
      }
    }
    return null;
  }

  /// <summary>
  /// Same scan as FindMissionInfo, but returns the spoils list stored at the matching index of the
  /// parallel list.
  /// </summary>
  private List<PROTOCOL.LOOT_REWARD_INFO> FindPotentialSpoils(int categoryID, int chapterID, int missionID)
  {
    for (int i = 0; i < this.m_vMissionInfo.Count; i++)
    {
      GAME.SCAVENGE_MISSION_INFO missionInfo = this.m_vMissionInfo[i];
      if (missionInfo.i32MissionID == missionID && missionInfo.i32ChapterID == chapterID && missionInfo.i32CategoryID == categoryID)
      {
        return this.m_vPotentialSpoils[i];
      }
    }
    return null;
  }

  /// <summary>
  /// Same scan, returning the loot table entry at the matching index; null when no mission matches.
  /// </summary>
  private PROTOCOL.LOOT_TABLE_INFO FindLootTableInfo(int categoryID, int chapterID, int missionID)
  {
    for (int i = 0; i < this.m_vMissionInfo.Count; i++)
    {
      GAME.SCAVENGE_MISSION_INFO missionInfo = this.m_vMissionInfo[i];
      if (missionInfo.i32MissionID == missionID && missionInfo.i32ChapterID == chapterID && missionInfo.i32CategoryID == categoryID)
      {
        return this.m_vLootTableInfoList[i];
      }
    }
    return null;
  }

  private bool IsChapterUnlocked(int categoryID, int chapterID)
  {
    return false;
  }
  /// <summary>
  /// Replaces the chapter list with the chapters of the given category, then builds the missions of
  /// the first chapter.
  /// </summary>
  public void SetupDlg(int _nCategoryID)
  {
    int nToggleSelectIndex = -1;
    int selectedIndex = -1;
    this.m_nCategoryID = _nCategoryID;
    // Destroy is deferred to the end of the frame, but the lists are cleared right away so new
    // slots start from index 0.
    for (int i = 0; i < this.m_vChaperObjects.Count; i++)
    {
      UnityEngine.Object.Destroy(this.m_vChaperObjects[i]);
    }

    this.m_vChaperObjects.Clear();
    this.m_togChapterToggles.Clear();
    Category categoryInfo = MissionDataContainer.MissionDataInstance.m_campaign.GetCategoryInfo(_nCategoryID);
    int chapterCount = 0;
    int slotIndex = 0;
    chapterCount = categoryInfo.m_chapters.Length;
    int chapterIndex = 0;
    // chapterIndex counts only non-null chapter entries, so for entries [A, null, B] chapter B
    // gets index 1 although its array position is 2.
    for (; slotIndex < chapterCount; slotIndex++)
    {
      Chapter chapter = categoryInfo.m_chapters[slotIndex].m_chapter;
      if (chapter == null)
      {
        continue;
      }
      if (chapterIndex == nToggleSelectIndex)
      {
        selectedIndex = chapterIndex;
      }
      if (this.IsChapterUnlocked(_nCategoryID, chapterIndex))
      {
        GameObject slot = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objExampleChapter);
        this.SetupChapterSlot(slot, chapter, chapterIndex);
      }
      else
      {
        GameObject slot2 = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objExampleChapter);
        this.SetupChapterSlot(slot2, chapter, chapterIndex);
      }
      chapterIndex++;
    }
    // Scrolling is enabled only with more than three chapter slots; with three or fewer the scroll
    // rect stays disabled.
    this.m_control.m_scrlChapters.enabled = (this.m_vChaperObjects.Count > 3);
    // SetupMissions runs only when the category has at least one chapter entry, and selectedIndex
    // falls back to 0.
    if (categoryInfo.m_chapters.Length > 0)
    {
      if (selectedIndex == -1)
      {
        selectedIndex = 0;
      }
      this.SetupMissions(selectedIndex);
    }
  }
  /// <summary>
  /// Sets m_nChapterID first, then rebuilds the mission list; if the chapter lookup returns null it
  /// returns before clearing, leaving the previous mission slots in place.
  /// </summary>
  private void SetupMissions(int chapterId)
  {
    this.m_nChapterID = chapterId;
    Chapter chapterInfo = MissionDataContainer.MissionDataInstance.m_campaign.GetChapterInfo(this.m_nCategoryID, chapterId);
    if (chapterInfo == null)
    {
      return;
    }
    this.ClearMissionList();
    for (int i = 0; i < chapterInfo.m_missions.Length; i++)
    {
      // The index passed on is the array position with null entries included, so for missions [A,
      // null, B] the button of B sends 2.
      Mission mission = chapterInfo.m_missions[i].m_mission;
      if (mission == null)
      {
        continue;
      }
      GameObject slot = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objExampleMission);
      this.SetupMissionSlot(slot, mission, i);
    }
    // Scrolling turns on only with more than four mission slots.
    this.m_control.m_scrlMissions.enabled = (this.m_vMissionObjects.Count > 4);
  }
  private void ClearMissionList()
  {
    for (int i = 0; i < this.m_vMissionObjects.Count; i++)
    {
      UnityEngine.Object.Destroy(this.m_vMissionObjects[i]);
    }
    this.m_vMissionObjects.Clear();
  }
  /// <summary>
  /// Attaches a chapter clone under the chapter panel, records it and its toggle, fills name and
  /// description from text keys, and hooks the toggle to rebuild the missions.
  /// </summary>
  private void SetupChapterSlot(GameObject slot, Chapter info, int _chapterIndex)
  {
    // Passing false keeps the clone's local layout values instead of preserving its world
    // position.
    slot.transform.SetParent(this.m_objChapterPanel.transform, false);
    slot.SetActive(true);
    this.m_vChaperObjects.Add(slot);
    Toggle toggle = slot.GetComponent<Toggle>();
    // These child paths must exist in the template: FindChild returns null for a missing path and
    // the GetComponent call would then throw.
    Text levelText = slot.transform.FindChild("name/level_txt").GetComponent<Text>();
    Text missionText = slot.transform.FindChild("name/mission_txt").GetComponent<Text>();
    Text currentText = slot.transform.FindChild("progress_number/total/current").GetComponent<Text>();
    Text totalText = slot.transform.FindChild("progress_number/total").GetComponent<Text>();
    Slider progressBar = slot.transform.FindChild("progress_bar").GetComponent<Slider>();
    this.m_togChapterToggles.Add(toggle);
    levelText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(info.m_tkName);
    missionText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(info.m_tkDesc);
    // Only the switch-on event rebuilds the missions; _chapterIndex is a parameter, so each
    // closure keeps its own slot's index.
    toggle.onValueChanged.AddListener(delegate (bool value)
    {
        if (value)
        {
            this.SetupMissions(_chapterIndex);
        }
    });
  }
  /// <summary>
  /// Locked variant: a button whose click only shows a notify message instead of opening the
  /// chapter.
  /// </summary>
  private void SetupChapterLockedSlot(GameObject slot, Chapter info)
  {
    slot.transform.SetParent(this.m_objChapterPanel.transform, false);
    slot.SetActive(true);
    this.m_vChaperObjects.Add(slot);
    Button button = slot.GetComponent<Button>();
    Text levelText = slot.transform.FindChild("level_txt").GetComponent<Text>();
    levelText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(info.m_tkName);
    button.onClick.AddListener(delegate
    {
      Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6002"), SYSTEM_MESSAGE_TYPE.NOTIFY_MSG);
    });
  }
  /// <summary>
  /// Fills a mission clone with name, header, energy cost, background art and patch image, and
  /// makes a click send the unlock command for that mission.
  /// </summary>
  private void SetupMissionSlot(GameObject slot, Mission missionInfo, int missionIndex)
  {
    slot.transform.SetParent(this.m_objMissionPanel.transform, false);
    slot.SetActive(true);
    this.m_vMissionObjects.Add(slot);
    Button button = slot.GetComponent<Button>();
    Text missionText = slot.transform.FindChild("name/mission_txt").GetComponent<Text>();
    Text levelText = slot.transform.FindChild("name/level_txt").GetComponent<Text>();
    Text energyText = slot.transform.FindChild("energy/pve_energy_txt").GetComponent<Text>();
    Image artImage = slot.transform.FindChild("art").GetComponent<Image>();
    RawImage rawImgPatch = slot.transform.FindChild("patch/img_patch").GetComponent<RawImage>();
    missionText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(missionInfo.m_tkName);
    levelText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(missionInfo.m_tkHeader);
    energyText.text = missionInfo.m_energyCost.ToString();
    // Image
    artImage.sprite = SpriteSheetCommon.GetMissionBG(missionInfo.m_bgImage);
    // Patch Image

    GameObject imgObject = rawImgPatch.gameObject;
    // Reuses an ItemTexture_UGUI already on the patch image, adding one only when the clone lacks
    // it.
    ItemTexture_UGUI itemImage = imgObject.GetComponent<ItemTexture_UGUI>();
    if (itemImage == null)
    {
        itemImage = imgObject.AddComponent<ItemTexture_UGUI>();
    }
    itemImage.SetPatchImageTexture(global::UnityForms.eCharImageType.GREAT, missionInfo.m_patchImg, false);

    // Update Mission
    button.onClick.AddListener(delegate
    {
        // Category and chapter are read from the fields at click time, while missionIndex is fixed
        // when the slot is built.
        SendMissionUnlockCheat(m_nCategoryID, m_nChapterID, missionIndex);
    });
  }

  /// <summary>
  /// Sends the command as a normal chat message; for category 1, chapter 2, mission 0 the text is
  /// "/gmissionunlock 0 1 2 0".
  /// </summary>
  private void SendMissionUnlockCheat(int cat, int chapter, int mission)
  {
    NrTSingleton<ChatManager>.Instance.SendMessage( CHAT_TYPE.CT_NORMAL, "/gmissionunlock 0 " + cat + " " + chapter + " " + mission);
  }
    
  /// <summary>
  /// The toggle handlers react only to being switched on, so a toggle going off does not trigger a
  /// second rebuild.
  /// </summary>
  private void OnTogNormal(bool value)
  {
    if (value)
    {
      this.SetupDlg(0);
    }
  }
  private void OnTogHard(bool value)
  {
    if (value)
    {
      this.SetupDlg(1);
    }
  }
  /// <summary>
  /// Shows a notify message instead of changing category.
  /// </summary>
  private void OnBtnHardLocked()
  {
    Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6001"), SYSTEM_MESSAGE_TYPE.NOTIFY_MSG);
  }
  private void OnClose()
  {
    this.Close();
  }
  /// <summary>
  /// Returns null for an index below 0 or past the last chapter slot, for example index 3 when
  /// three slots exist.
  /// </summary>
  public GameObject GetChapterGameObject(int index)
  {
    if (0 > index || this.m_vChaperObjects.Count <= index)
    {
      return null;
    }
    return this.m_vChaperObjects[index];
  }
  public GameObject GetMissionGameObject(int index)
  {
    if (0 > index || this.m_vMissionObjects.Count <= index)
    {
      return null;
    }
    return this.m_vMissionObjects[index];
  }
  public override void Close()
  {
    base.Close();
  }
}
