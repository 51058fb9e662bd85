/*
 * Runs the campaign screen: while it is open it hides the main HUD, loads the chapter-select form
 * and takes over the camera, and it builds one clickable slot for each mission of the chosen
 * category and chapter. Progress data comes in through SetInfoList as three lists that share one
 * index. SetupDlg must be called after it, because every lookup walks those lists. Each slot's
 * click handler opens the mission form with the data captured for that slot. The intro panel shows
 * either a locked notice or a chapter intro whose start button reports progress to the server, and
 * OnClose undoes the camera, chapter-select and HUD changes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityForms;
using GameMessage;
using Holoville.HOTween;
using TsBundle;

public class CampaignDlg_UGUI : Form_UGUI
{
   /// <summary>
   /// Report the current selection; each stays -1 until SetupDlg or a mission click sets it.
   /// </summary>
   public int GetCategory() { return m_nCategoryID; }
   public int GetChapter() { return m_nChapterID; }
   public int GetMission() { return m_nMissionID; }

   /// <summary>
   /// -1 means nothing is selected yet.
   /// </summary>
   private int m_nCategoryID = -1;
   private int m_nChapterID = -1;
   private int m_nMissionID = -1;

   /// <summary>
   /// Hides the main HUD here; OnClose shows it again, so the two must stay paired.
   /// </summary>
   public override void InitializeComponent()
   {
      InstantiatePanel("Mobile/GUI/Main/Campaign_New", FormLayer_UGUI.MAIN);

      m_control = Panel.GetComponent<CampaignDlg_Control>();

      // hide hud
      Main_HUD_Dlg_UGUI mainhud = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
      if (mainhud != null)
      {
         mainhud.Hide();
      }

      //chapter select
      m_chapterSelect = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CHAPTER_SELECT_DLG) as ChapterSelectDlg_UGUI;

      //camera
      GameObject cameraObject = GameObject.Find("Main Camera");
      m_perspCamera = cameraObject.GetComponent<PerspTouchCamera>();
   }

   //기본셋팅
   public override void SetComponent()
   {
      // Clones are parented to the template's own parent, so they join the same layout container
      // as the template.
      m_objMissionPanel = m_control.m_objExampleMission.transform.parent.gameObject;

      m_control.m_togNormal.onValueChanged.AddListener(OnTogNormal);
      m_control.m_togHard.onValueChanged.AddListener(OnTogHard);
      m_control.m_btnHard.onClick.AddListener(OnBtnHardLocked);
      m_control.m_btnBattleTickets.onClick.AddListener(OnBattleTicketClicked);
      m_control.m_btnInfo.onClick.AddListener(OnInfoClicked);

      m_control.m_lblHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196043");
      m_control.m_lblTogNormal.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196044");
      m_control.m_lblTogHard.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196045");
      m_control.m_lblBtnHard.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196045");

      // Templates are hidden so only clones show; a clone keeps its source's inactive state, which
      // is why SetupMissionSlot activates each one.
      m_control.m_objExampleMission.SetActive(false);
      m_control.m_objExampleMissionLocked.SetActive(false);

      // pve energy
      m_control.m_pveEnergy.SetComponent(true);

      m_control.m_btnExit.onClick.AddListener(OnCloseBtn);
      m_control.m_btnExit.enabled = true;

      UpdateEnergy();
      UpdateTickets();

      // Hands PanToCurrentChapter to the control as its slide-in callback, so the map pans to the
      // selected chapter's building.
      m_control.m_campaignSlideInCallback = PanToCurrentChapter;

      // Moves the camera onto the panel body and plays the slide-in; the slide-out state name is
      // what the form plays on popout.
      MoveCamera(Panel.transform.Find("body").gameObject, true);
      PlayDlgAnimator("campaign_slide_in");
      SetPopoutStateName("campaign_slide_out");
   }
   //매 프레임

   public override void Update()
   {
      // Refreshed every frame so the ticket count follows inventory changes made elsewhere.
      UpdateTickets();

      base.Update();
   }

   /// <summary>
   /// Linear search that needs all three IDs to match. It returns null when the server sent no
   /// entry, which SetupMissions treats as locked. It needs SetInfoList to have run first.
   /// </summary>
   private GAME.SCAVENGE_MISSION_INFO FindMissionInfo( int categoryID, int chapterID, int missionID )
   {
      for( int i = 0; i < m_vMissionInfo.Count; ++i )
      {
         GAME.SCAVENGE_MISSION_INFO info = m_vMissionInfo[i];

         if( info.i32MissionID != missionID )
            continue;
         if( info.i32ChapterID != chapterID )
            continue;
         if( info.i32CategoryID != categoryID )
            continue;

         return m_vMissionInfo[i];
      }

      return null;
   }

   /// <summary>
   /// Same search, but it returns the spoils list at the matching index, so m_vPotentialSpoils must
   /// stay index-aligned with m_vMissionInfo.
   /// </summary>
   private List<PROTOCOL.LOOT_REWARD_INFO> FindPotentialSpoils( int categoryID, int chapterID, int missionID )
   {
      for( int i = 0; i < m_vMissionInfo.Count; ++i )
      {
         GAME.SCAVENGE_MISSION_INFO info = m_vMissionInfo[i];

         if( info.i32MissionID != missionID )
            continue;
         if( info.i32ChapterID != chapterID )
            continue;
         if( info.i32CategoryID != categoryID )
            continue;

         return m_vPotentialSpoils[i];
      }

      return null;
   }

   /// <summary>
   /// Same search again, returning the loot table at the matching index of the parallel list.
   /// </summary>
   private PROTOCOL.LOOT_TABLE_INFO FindLootTableInfo( int categoryID, int chapterID, int missionID )
   {
      for( int i = 0; i < m_vMissionInfo.Count; ++i )
      {
         GAME.SCAVENGE_MISSION_INFO info = m_vMissionInfo[i];

         if( info.i32MissionID != missionID )
            continue;
         if( info.i32ChapterID != chapterID )
            continue;
         if( info.i32CategoryID != categoryID )
            continue;

         return m_vLootTableInfoList[i];
      }
      return null;
   }

   /// <summary>
   /// A chapter counts as unlocked when any of its missions has state 1 or higher. Otherwise only
   /// chapter 0 of category 0 is open, so a new player can always start.
   /// </summary>
   private bool IsChapterUnlocked( int categoryID, int chapterID )
   {
      for( int i = 0; i < m_vMissionInfo.Count; ++i )
      {
         if( m_vMissionInfo[i].i32State < 1 || m_vMissionInfo[i].i32ChapterID != chapterID || m_vMissionInfo[i].i32CategoryID != categoryID )
            continue;

         return true;
      }

      return categoryID == 0 && 0 == chapterID;   // unlock chapter 1 only on first category
   }

   //get스캐빈지 정보
   public void SetInfoList(List<GAME.SCAVENGE_MISSION_INFO> infoList, List<PROTOCOL.LOOT_TABLE_INFO> lootTableInfoList, List<List<PROTOCOL.LOOT_REWARD_INFO>> potentialSpoilsList)
   {
      // The lists are kept by reference and read by index, so all three must have the same length
      // and order.
      m_vMissionInfo = infoList;
      m_vPotentialSpoils = potentialSpoilsList;
      m_vLootTableInfoList = lootTableInfoList;
      bool bHardUnlocked = false;
      // Hard mode opens as soon as any category-1 mission reaches state 1 or higher.
      for( int i = 0; i < m_vMissionInfo.Count; ++i )
      {
         if( m_vMissionInfo[i].i32CategoryID == 1 )// hard mission.
         {
            if( m_vMissionInfo[i].i32State >= 1 )
            {
               bHardUnlocked = true; break;
            }
         }
      }
      // Exactly one of the two is visible: the locked button shows a message, and the toggle
      // switches category.
      m_control.m_btnHard.gameObject.SetActive(!bHardUnlocked);
      m_control.m_togHard.gameObject.SetActive(bHardUnlocked);
   }

   //셋업 다이얼
   public void SetupDlg(int _nCategoryID, int maxNumberOfCampaignBuildings, int _nChapterID = -1, int _nMissionID = -1)
   {
      // Stores the category and chapter before building slots, because SetupMissions and the intro
      // read these fields.
      m_nCategoryID = _nCategoryID;
      Category categoryInfo = MissionDataContainer.MissionDataInstance.m_campaign.GetCategoryInfo(_nCategoryID);
      m_nChapterID = _nChapterID;
      m_maxCampaignBuildings = maxNumberOfCampaignBuildings;

      // Create mission slots
      if (_nChapterID < categoryInfo.m_chapters.Length && _nChapterID > -1)
      {
         SetupMissions(_nChapterID);

         // if mission dialog is present reset the dialog.
         if (_nMissionID != -1 && this.m_vMissionObjects.Count > _nMissionID)
         {
            // Runs the slot's own click handler, which opens the mission form and records
            // m_nMissionID. The ID is used as a slot-list position here.
            m_vMissionObjects[_nMissionID].GetComponent<Button>().onClick.Invoke();

            // Also refreshes the battle simulation popup with the current loot data for the same
            // mission.
            Battle_SimulationDlg_UGUI dialog = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_SIMULATION_POPUP_DLG) as Battle_SimulationDlg_UGUI;
            List<PROTOCOL.LOOT_REWARD_INFO> potentialSpoils = FindPotentialSpoils(_nCategoryID, _nChapterID, _nMissionID);
            PROTOCOL.LOOT_TABLE_INFO lootTableInfo = FindLootTableInfo(_nCategoryID, _nChapterID, _nMissionID);
            if (dialog != null)
               dialog.SetPVEData(_nCategoryID,_nChapterID, _nMissionID, lootTableInfo, potentialSpoils );
         }
      }
      else
      {
         ClearMissionList();
      }

      //chapter select panel 
      if (_nChapterID != -1)
         SetNextChapterPanel();

      // Always refreshes the intro panel for the new category and chapter.
      SetupIntroWindows();
   }

   private void SetNextChapterPanel()
   {
      // Passes the body's on-screen size. For example, a sizeDelta of 800×600 at scale 0.5 gives
      // 400×300.
      Transform m_body = this.Panel.transform.FindChild("body");
      RectTransform rect = m_body.GetComponent<RectTransform>();
      Vector2 sizeDelta = rect.sizeDelta;
      Vector3 scale = rect.localScale;
      sizeDelta.x *= scale.x;
      sizeDelta.y *= scale.y;
      m_chapterSelect.SetUpDialog(this, this.m_maxCampaignBuildings, m_nCategoryID, m_nChapterID, sizeDelta);
      // Disable camera input while this is active
      m_perspCamera.EnableInputOutsideGUI(false);
   }

   //스태미나 업데이트
   public void UpdateEnergy()
   {
      // The max energy depends on the player's level; the recharge percentage is passed through
      // for display.
      NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
      long energy = kMyCharInfo.GetPVEEnergy();
      long maxEnergy = NrTSingleton<NkLevelManager>.Instance.GetMaxPVEEnergy("PLAYER", kMyCharInfo.GetLevel());
      m_control.m_pveEnergy.UpdateEnergy(energy, maxEnergy, kMyCharInfo.GetPercentPVERecharge());
   }

   //배틀티켓 업데이트 
   public void UpdateTickets()
   {
      if (m_control.m_txtBattleTickets != null)
      {
         // Counts a single fixed inventory item as the battle tickets.
         int battleTicketCount = NkUserInventory.instance.GetItemCnt(8675309);
         m_control.m_txtBattleTickets.text = Convert.ToString(battleTicketCount);
      }
   }

   //배틀티켓 버튼

   public void OnBattleTicketClicked()
   {
   }

   //챕터 셋업
   private void SetupMissions(int chapterId)
   {
      // An unknown chapter returns early and leaves the existing slots in place.
      Chapter chapterInfo = MissionDataContainer.MissionDataInstance.m_campaign.GetChapterInfo(m_nCategoryID, chapterId);
      if (chapterInfo == null)
         return;

      ClearMissionList();

      for (int i = 0; i < chapterInfo.m_missions.Length; ++i)
      {
         Mission missionInfo = chapterInfo.m_missions[i].m_mission;
         // Null entries are skipped but still advance i, so mission IDs follow array position, not
         // slot count. For example, missions [A, null, C] give IDs 0 and 2 but only two slots.
         if (missionInfo == null)
            continue;

         GAME.SCAVENGE_MISSION_INFO scavengeInfo = FindMissionInfo(m_nCategoryID, chapterId, i);
         List<PROTOCOL.LOOT_REWARD_INFO> potentialSpoils = FindPotentialSpoils(m_nCategoryID, chapterId, i);
         PROTOCOL.LOOT_TABLE_INFO lootTableInfo = FindLootTableInfo(m_nCategoryID, chapterId, i);
         GameObject slot = null;

         bool bLocked = true;
         // Unlocked when the server reports state 1 or higher, or for the very first mission of
         // category 0.
         if ((scavengeInfo != null && scavengeInfo.i32State >= 1) || (m_nCategoryID == 0 && chapterId == 0 && i == 0))
         {
            bLocked = false;
         }
         // Gives an unlocked mission without server data a placeholder record, so the star display
         // and the mission form get a non-null object.
         if (scavengeInfo == null && !bLocked)
            scavengeInfo = new GAME.SCAVENGE_MISSION_INFO { i32CategoryID = m_nCategoryID, i32ChapterID = chapterId, i32MissionID = i };

         if (bLocked)
            slot = (GameObject)GameObject.Instantiate(m_control.m_objExampleMissionLocked);
         else
            slot = (GameObject)GameObject.Instantiate(m_control.m_objExampleMission);

         SetupMissionSlot(slot, missionInfo, i, scavengeInfo, lootTableInfo, potentialSpoils, bLocked);
      }

      // Scrolling is enabled only when there are more than four slots.
      m_control.m_scrlMissions.enabled = m_vMissionObjects.Count > 4;
   }

   //미션리스트 초기화
   private void ClearMissionList()
   {
      // Destroys the slot objects themselves, not just the list entries, so a rebuild leaves no
      // orphans in the panel.
      for (int i = 0; i < m_vMissionObjects.Count; ++i)
         GameObject.Destroy(m_vMissionObjects[i]);
      m_vMissionObjects.Clear();
   }

   //미션슬롯 셋업
   private void SetupMissionSlot(GameObject slot, Mission missionInfo, int missionIndex,
                                 GAME.SCAVENGE_MISSION_INFO scavengeInfo, PROTOCOL.LOOT_TABLE_INFO lootTableInfo, List<PROTOCOL.LOOT_REWARD_INFO> potentialSpoils, bool bLocked)
   {
      // Passing false keeps the template's local layout values instead of preserving its world
      // position.
      slot.transform.SetParent(m_objMissionPanel.transform, false);
      slot.SetActive(true);
      m_vMissionObjects.Add(slot);

      Button btn = slot.GetComponent<Button>();
      Text name_txt = slot.transform.FindChild("name/mission_txt").GetComponent<Text>();
      Text level_txt = slot.transform.FindChild("name/level_txt").GetComponent<Text>();
      Text energy_txt = slot.transform.FindChild("energy/pve_energy_txt").GetComponent<Text>();
      Image art_img = slot.transform.FindChild("art").GetComponent<Image>();
      RawImage patch_img = slot.transform.FindChild("patch/img_patch").GetComponent<RawImage>();

      // Locked slots come from a different template and get no stars.
      if (!bLocked)
      {
         // Fill in star status
         Image[] stars = new Image[3];
         stars[0] = slot.transform.FindChild("stars/Star_Full/star").GetComponent<Image>();
         stars[1] = slot.transform.FindChild("stars/Star_Full(1)/star").GetComponent<Image>();
         stars[2] = slot.transform.FindChild("stars/Star_Full(2)/star").GetComponent<Image>();

         int fillFactor = 0;

         // Maps progress states to 1–3 stars; any other state leaves fillFactor at 0.
         switch ((GAME.eMISSION_STATE_TYPE)scavengeInfo.i32State)
         {
            case GAME.eMISSION_STATE_TYPE.ESMT_FIRST_GOOD:
               fillFactor = 1;
               break;
            case GAME.eMISSION_STATE_TYPE.ESMT_SECOND_PERFECT:
               fillFactor = 2;
               break;
            case GAME.eMISSION_STATE_TYPE.ESMT_FINAL_COMPLETE:
               fillFactor = 3;
               break;
         }

         for (int i = 0; i < 3; ++i)
         {
            stars[i].gameObject.SetActive(true);
            // Lights the first fillFactor stars. For example, fillFactor 2 lights stars 0 and 1
            // and dims star 2.
            bool fill = i <= (fillFactor - 1);
            if (fill)
               stars[i].color = m_control.m_clrStarOn;
            else
               stars[i].color = m_control.m_clrStarOff;
         }
      }

      name_txt.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(missionInfo.m_tkName);
      level_txt.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(missionInfo.m_tkHeader);

      // The displayed cost depends on the category difficulty: Normal uses the normal cost,
      // anything else the hard cost.
      if (MissionDataContainer.MissionDataInstance.m_campaign.GetCategoryInfo(m_nCategoryID).m_categoryDifficulty == MissionDifficulty.Normal)
      {
         energy_txt.text = missionInfo.m_energyCost.ToString();
      }
      else
      {
         energy_txt.text = missionInfo.m_hardEnergyCost.ToString();

      }
      art_img.sprite = SpriteSheetCommon.GetMissionBG(missionInfo.m_bgImage);
      
      GameObject patch = patch_img.gameObject;
      // Reuses the texture component when the template already has one.
      ItemTexture_UGUI tex = patch.GetComponent<ItemTexture_UGUI>();
      if (tex == null)
         tex = patch.AddComponent<ItemTexture_UGUI>();
      tex.SetPatchImageTexture(eCharImageType.SMALL, missionInfo.m_patchImg, false); // Texture

      // Defaults mean no shard to show and nothing claimable.
      int soldierPairingId = -1;
      byte claimAvailable = 0;
      if (potentialSpoils != null)
      {
         // Only the first piece-type reward is used; its unique ID is converted into a soldier
         // pairing ID, and its loot state is kept.
         foreach (PROTOCOL.LOOT_REWARD_INFO reward in potentialSpoils)
         {
            if (reward.i8LootType == (short)PROTOCOL.Item.eLoot_Type.PIECE)
            {
               NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId(reward.i32LootUniqueID, out soldierPairingId);
               claimAvailable = reward.i8LootState;
               break;
            }
         }
      }
      
      // The shard is shown only for unlocked slots that have a positive pairing ID.
      if( soldierPairingId > 0 && !bLocked )
      {
         GameObject soldierShard = (GameObject)slot.transform.FindChild("item_template_1").gameObject;
         SpriteSheetCommon.SetSoldierShard( soldierShard, soldierPairingId, 0, "text/amount_txt", "img", "img/gear", "raw_img", "patch", "soldier_shard", "soldier_shard/msk/portrait", false, claimAvailable );
      }

      // The lambda captures this slot's values, so each button opens the mission form with its own
      // data.
      btn.onClick.AddListener(() =>
         {
            if (bLocked)
            {
               // bLocked = campaign difficulty locked, mission locked.
               Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6003"), SYSTEM_MESSAGE_TYPE.QUEUE_MSG);
               return;
            }

            // Track building info
            TerritoryViewDlg_UGUI territoryDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
            if (territoryDlg != null)
            {
               // Reports the building tied to this chapter to the state tracker before the mission
               // form opens.
               bool influenced = territoryDlg.CheckIfCampaignBuildingIsInfluenced(m_nChapterID);
               Vector3 pos = territoryDlg.GetCampaignBuildingPosition(m_nChapterID);
               NrTSingleton<StateTracker>.Instance.TrackBuildingInfo(influenced, pos);
            }

            MissionDlg_UGUI dialog = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MISSION_DLG) as MissionDlg_UGUI;
            // The mission ID is recorded only after the form has been set up.
            dialog.SetupDlg(missionInfo, missionIndex, scavengeInfo, lootTableInfo, potentialSpoils);
            m_nMissionID = missionIndex;
         }
      );

   }

   //공용 버튼 모움
   #region OnClickButton
   private void OnTogNormal(bool value)
   {
      // Toggle groups also fire with false for the toggle being turned off; only the newly
      // selected one rebuilds. The chapter is kept and the mission selection is dropped.
      if (value)
         SetupDlg(0, this.m_maxCampaignBuildings, this.m_nChapterID);
   }

   private void OnTogHard(bool value)
   {
      if (value)
         SetupDlg(1, this.m_maxCampaignBuildings, this.m_nChapterID);
   }

   private void OnBtnHardLocked()
   {
      // Shown when hard mode is still locked, because this button replaces the hard toggle.
      Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6001"), SYSTEM_MESSAGE_TYPE.QUEUE_MSG);
   }

   /// <summary>
   /// Undoes InitializeComponent and SetNextChapterPanel: closes chapter select, restores the
   /// camera, re-enables camera input and brings the HUD back.
   /// </summary>
   public override void OnClose()
   {
      //HUD show again
      base.OnClose();
      m_chapterSelect.Close();

      RestoreCamera();

      // Re-enable camera mouse input
      m_perspCamera.EnableInputOutsideGUI(true);

      Main_HUD_Dlg_UGUI mainhud = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
      if (mainhud != null)
      {
         mainhud.Show();
         mainhud.ReturnFromDlg();
      }
   }
   #endregion

   void OnCloseBtn()
   {
      Close();
   }
#region GET_COMPONENT;
   //챕터 오브젝트(식별용
   public GameObject GetChapterGameObject(int index)
   {
      // Out-of-range indices return null instead of throwing.
      if (0 > index || m_vChaperObjects.Count <= index)
         return null;

      return m_vChaperObjects[index];
   }
   //미션 오브젝트(식별용
   public GameObject GetMissionGameObject(int index)
   {
      if (0 > index || m_vMissionObjects.Count <= index)
         return null;

      return m_vMissionObjects[index];
   }

   //게임 수령
   public void ModifyLootItemStatus(int lootTableUnique, long lootItemUnique, short lootType, byte claimAvailable, int priceOfRefresh)
   {
      // Replace old data with new data
      for (int i = 0; i != m_vLootTableInfoList.Count; ++i)
      {
         if (lootTableUnique == m_vLootTableInfoList[i].i32LootTableUniqueID)
         {
            for (int j = 0; j < m_vPotentialSpoils[i].Count; ++j)
            {
               if (lootItemUnique == m_vPotentialSpoils[i][j].i32LootUniqueID && lootType == m_vPotentialSpoils[i][j].i8LootType)
               {
                  m_vPotentialSpoils[i][j].i8LootState = claimAvailable;
                  m_vPotentialSpoils[i][j].i32RefreshPrice = priceOfRefresh;
               }
            }
            break;
         }
      }

      // Setup mission displays with new data
      SetupMissions(m_nChapterID);
   }
#endregion
   ////////////////////////////////////////////////////////////////////////////////////////////
   public override void Close()
   {
      base.Close();
   }

   /// <summary>
   /// Does nothing when the territory view form is not open.
   /// </summary>
   public void PanToCurrentChapter()
   {
      TerritoryViewDlg_UGUI territoryDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
      if (territoryDlg != null)
      {
         territoryDlg.PanToCampaignBuilding(m_nChapterID);
      }
   }

   private void SetupIntroWindows(bool showInfo = false)
   {
      // Listeners are cleared first, so repeated calls do not stack handlers.
      m_control.m_btnIntroStart.onClick.RemoveAllListeners();
      m_control.m_btnIntroLockedStart.onClick.RemoveAllListeners();
      m_control.m_btnIntroClose.onClick.RemoveAllListeners();
      Chapter chapterInfo = MissionDataContainer.MissionDataInstance.m_campaign.GetChapterInfo(this.m_nCategoryID, this.m_nChapterID);
      // With no chapter selected, both intro panels are hidden.
      if (chapterInfo == null)
      {
         m_control.m_objIntro.SetActive(false);
         m_control.m_objIntroLocked.SetActive(false);
         return;
      }
      bool chapterUnlocked = IsChapterUnlocked(m_nCategoryID, m_nChapterID);

	   //locked
      if (!chapterUnlocked)
      {
         m_control.m_objIntro.SetActive(false);
         m_control.m_objIntroLocked.SetActive(true);

         m_control.m_btnIntroLockedStart.onClick.AddListener(OnIntroStart);

         Text l_btnText = m_control.m_btnIntroLockedStart.GetComponentInChildren<Text>();
         if (null != l_btnText)
         {
            l_btnText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("600216");
         }

         // Chapter numbers are shown 1-based; for example, ID 2 shows as the label followed by
         // "3".
         m_control.m_txtIntroLockedChapterNum.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("666") + ' ' + (m_nChapterID + 1).ToString();
         m_control.m_txtIntroLockedChapterName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(chapterInfo.m_tkName);
         m_control.m_txtIntroLockedChapterDesc.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("600215");

         LoadChapterIntroImage();//load image!

      }
      //unlocked
      else
      {
         m_control.m_objIntroLocked.SetActive(false);

         // The stored value is one past the highest chapter started, so a value of 3 marks
         // chapters 0–2 as played.
         long maxChapterPlayed = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetCharSubData(GAME.eCHAR_SUBDATA.CAMPAIGN_MAX_CHAPTER);
         bool alreadyPlayed = maxChapterPlayed > m_nChapterID;
         // Played chapters skip the intro unless the info button asked for it.
         if (alreadyPlayed && !showInfo)
         {
            m_control.m_objIntro.SetActive(false);
            return;
         }

         m_control.m_objIntro.SetActive(true);
         // Animations
         Animator anim = m_control.m_objIntro.GetComponent<Animator>();
         if (null != anim)
         {
            anim.enabled = true;
            anim.Play(eDlgAnimState.chapter_reset.ToString());
         }

         // New chapters get a start button and played ones a close button.
         m_control.m_btnIntroStart.gameObject.SetActive(!alreadyPlayed);
         m_control.m_btnIntroClose.gameObject.SetActive(alreadyPlayed);
         m_control.m_btnIntroStart.onClick.AddListener(OnIntroStart);
         m_control.m_btnIntroClose.onClick.AddListener(OnInfoCloseClicked);

         Text l_btnText = m_control.m_btnIntroStart.GetComponentInChildren<Text>();
         if (null != l_btnText)
         {
            l_btnText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("600216");
         }

         m_control.m_txtIntroChapterNum.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("666") + ' ' + (m_nChapterID + 1).ToString();
         m_control.m_txtIntroChapterName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(chapterInfo.m_tkName);
         m_control.m_txtIntroChapterDesc.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(chapterInfo.m_tkDesc);

         // Async load
         LoadChapterIntroImage();

      }

   }

   private void OnIntroStart()
   {
      // Progress is reported only when the unlocked intro is showing.
      if (m_control.m_objIntro.activeSelf)
      {
         // Every category shares max level in clear, use normal mode since it's available for all players
         PROTOCOL.GAME.GS_CHARACTER_SUBDATA_REQ sendPacket = new PROTOCOL.GAME.GS_CHARACTER_SUBDATA_REQ();
         sendPacket.kCharSubData.nSubDataType = ( int )GAME.eCHAR_SUBDATA.CAMPAIGN_MAX_CHAPTER;
         // Stores chapter+1, the value the already-played check in SetupIntroWindows compares
         // against.
         sendPacket.kCharSubData.nSubDataValue = this.m_nChapterID + 1;
         PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.eGAME_PACKET_ID.CHARACTER_SUBDATA_REQ, sendPacket );

         // Plays the unlock animation when there is an animator; otherwise it hides the panel at
         // once.
         Animator anim = m_control.m_objIntro.GetComponent<Animator>();
         if (null != anim)
         {
            anim.enabled = true;
            anim.Play(eDlgAnimState.chapter_unlock.ToString());
         }
         else
         {
            m_control.m_objIntro.SetActive(false);
         }
      }
      else if (m_control.m_objIntroLocked.activeSelf)
      {
         // The locked panel's button only posts a notice.
         Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("600217"), SYSTEM_MESSAGE_TYPE.QUEUE_MSG);

      }

   }

   private void LoadChapterIntroImage()
   {
      string resName;

      // Zero-pads chapters below 10. For example, chapter 0 gives "ui_campaign_ch01" and chapter 9
      // gives "ui_campaign_ch10".
      resName = "ui_campaign_ch";
      if (10 > m_nChapterID + 1) resName += '0';
      resName += (m_nChapterID + 1).ToString();
      string fileName = "ui/campaign/" + resName + NrTSingleton<UIDataManager>.Instance.AddFilePath + Option.extAsset;

      WWWItem wItem = Holder.TryGetOrCreateBundle(fileName, GameMessage.MsgHandler.HandleReturn<string>("UIBundleStackName"));
      wItem.SetItemType(ItemType.GUI);
      // The texture is applied to whichever intro panel is active when the download finishes, not
      // when it was requested.
      wItem.SetCallback((IDownloadedItem in_wItem, object in_obj) =>
      {
         Debug.Log(WWWItem.StateWI.Failed == wItem.wiState);
         if (WWWItem.StateWI.Failed != wItem.wiState)
         {
            if (m_control.m_objIntro.activeSelf)
               m_control.m_imgIntroImg.texture = in_wItem.mainAsset as Texture2D;
            else if (m_control.m_objIntroLocked.activeSelf)
               m_control.m_imgIntroLockedImg.texture = in_wItem.mainAsset as Texture2D;
         }
      });

      // Queues the bundle in the before-loading download group.
      TsImmortal.bundleService.RequestDownloadCoroutine(wItem, DownGroup.BEFORE_LOADING);
   }

   private void OnInfoClicked()
   {
      // Forces the intro to show even for chapters already played.
      SetupIntroWindows(true);
   }

   private void OnInfoCloseClicked()
   {
      m_control.m_objIntro.SetActive(false);
   }


   #region DECLARE_VAR

   /// <summary>
   /// Holds every UI reference of the panel, looked up in InitializeComponent.
   /// </summary>
   private CampaignDlg_Control m_control;

   private List<UnityEngine.UI.Toggle> m_togChapterToggles = new List<UnityEngine.UI.Toggle>();

   private List<GameObject> m_vChaperObjects = new List<GameObject>();
   /// <summary>
   /// Slots created by SetupMissions, in creation order; GetMissionGameObject and SetupDlg index
   /// into this list.
   /// </summary>
   private List<GameObject> m_vMissionObjects = new List<GameObject>();

   private GameObject m_objChapterPanel;
   private GameObject m_objMissionPanel;

   //스캐빈지 미션
   private List<GAME.SCAVENGE_MISSION_INFO> m_vMissionInfo;
   private List<List<PROTOCOL.LOOT_REWARD_INFO>> m_vPotentialSpoils;
   private List<PROTOCOL.LOOT_TABLE_INFO> m_vLootTableInfoList;

   private GameObject m_objBG;

   private int m_maxCampaignBuildings;

   private GameObject m_chapterSelectPanel;
   private float m_originalWidth = 1.0f;
   private float m_panelWidth;

   /// <summary>
   /// Loaded in InitializeComponent, set up in SetNextChapterPanel and closed in OnClose.
   /// </summary>
   private ChapterSelectDlg_UGUI m_chapterSelect;
   private PerspTouchCamera m_perspCamera;
   #endregion
}
