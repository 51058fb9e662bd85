/*
 * Shows the profile panel for another player. Setup records the target and where the panel was
 * opened from, highlights the target's base through an InfluenceSelect, and sends a profile
 * request and a battle-log request. OnProfileAck and ProcessBattleLogsAck then fill the panel from
 * the replies. OnSubData fills each log row later as its own reply arrives, matched by record ID
 * through m_BattleLogGameObjects. The entry point, clan match, district match, PvP energy, player
 * level and strike cooldown together decide which single action the attack button performs and
 * whether its enabled or disabled copy is shown.
 */
using System.Collections.Generic;
using GAME;
using UnityEngine;
using UnityEngine.UI;

public class ProfileEnemyDlg_UGUI : Form_UGUI
{
  /// <summary>
  /// Caps the number of rows ProcessBattleLogsAck builds; longer lists are cut, so 8 logs give 5
  /// rows and 5 sub-data requests.
  /// </summary>
  private const int m_totalBattleLogsToShow = 5;

  private ProfileEnemyDlg_Control m_control;

  /// <summary>
  /// Copied from ack.ui8PvPEnergyCost, or forced to 0 for a same-clan target, and sent back
  /// unchanged in the match request; SetupAttackButton and OnBtnAttackDisabled compare it with the
  /// player's PvP energy.
  /// </summary>
  private byte m_energyRequired = 0;
  private int m_stealableSoftCurrency = 0;

  /// <summary>
  /// Filled by OnProfileAck; UpdateAbundantSupplies compares these five amounts to pick which
  /// resource icons to show.
  /// </summary>
  private int m_stealableResource1 = 0;
  private int m_stealableResource2 = 0;
  private int m_stealableResource3 = 0;
  private int m_stealableResource4 = 0;
  private int m_stealableResource5 = 0;

  /// <summary>
  /// Filled by OnProfileAck from the profile reply; the button and clan logic read them, so any
  /// refresh before the first reply sees these defaults.
  /// </summary>
  private bool m_isShieldActive = false;
  private bool m_isDefenseSquadValid = false;
  private bool m_isFriendly = false;
  private bool m_hasClan = false;
  private int m_raidReputation = 0;

  /// <summary>
  /// -1 means no target is set; GoToTerritoryView and SetupAttackButton both test for it. Setup
  /// assigns it, while m_territoryID only comes from the profile reply and is sent in the match
  /// request.
  /// </summary>
  private long m_playerID = -1;
  private long m_territoryID = -1;
  private string m_playerName = string.Empty;

  /// <summary>
  /// Looked up from the "Main Camera" object by UpdateAnimationInfo and GoToTerritoryView; OnClose
  /// turns its outside-GUI input back on, undoing the disable made for the TERRITORY entry point.
  /// </summary>
  private PerspTouchCamera m_perspCamera = null;

  // Descriptions of scrollview elements in this dlg are stored here and destroyed when new data is loaded
  private Dictionary<long, GameObject> m_BattleLogGameObjects;

  /// <summary>
  /// TERRITORY plays the side slide-in and pans the camera to the target's base; UI plays the
  /// centred animation and makes SCOUT and VISIT move to the territory view.
  /// </summary>
  public enum PlayerDlgEntryPoint
  {
    TERRITORY = 0,
    UI,
  }

  /// <summary>
  /// Reset to TERRITORY by OnClose and by OnPanToBuildingComplete, so the next Setup or the arrival
  /// on the map starts in territory mode.
  /// </summary>
  private PlayerDlgEntryPoint m_entryPoint = PlayerDlgEntryPoint.TERRITORY;

  /// <summary>
  /// Chosen by SetupAttackButton and dispatched by OnBtnAttack; SCOUT and VISIT both end in
  /// GoToTerritoryView.
  /// </summary>
  private enum AttackButtonAction
  {
    ATTACK = 0,
    SCOUT,
    FRIENDLY,
    VISIT,
  }

  private AttackButtonAction m_attackButtonType = AttackButtonAction.ATTACK;
  /// <summary>
  /// Either the selector passed to Setup or the territory view's own; Close uses it to reselect its
  /// home base.
  /// </summary>
  private InfluenceSelect m_influenceSelect = null;

  /// <summary>
  /// Set by comparing district names in OnProfileAck; when false the move-district button appears,
  /// and in the UI entry point an enemy gets the disabled scout button.
  /// </summary>
  private bool m_isInSameDistrict = true;
    
  /// <summary>
  /// Tints for the battle-type icon of each log row, chosen from isVictory in SetupScrollSlot.
  /// </summary>
  private Color m_clrWin = new Color(49f / 255f, 170f / 255f, 150f / 255f); //#31aa96ff
  private Color m_clrLoss = new Color(204f / 255f, 51f / 255f, 34f / 255f); //#cc3322ff
    
  public ProfileEnemyDlg_UGUI()
  {
  }

  /// <summary>
  /// Stays -1 until Setup assigns a target.
  /// </summary>
  public long PlayerID
  {
    get { return m_playerID; }
  }

// Form functions ---------------
  public override void Close()
  {
    //If selected, unselect.
    if (m_influenceSelect != null)
    {
      // Selects whatever GetHomeBase returns, which replaces the target selection made in Setup;
      // runs before the base close.
      TerritoryBuildingObject homeBase = m_influenceSelect.GetHomeBase();
      m_influenceSelect.Select(homeBase);
    }

    RestoreCamera();

    base.Close();
  }

  /// <summary>
  /// Undoes what opening did: pops the screen view pushed in Setup, resets the entry point, shows
  /// the HUD again (it was hidden in SetComponent or GoToTerritoryView), and re-enables camera
  /// input.
  /// </summary>
  public override void OnClose()
  {
    base.OnClose();

      NrTSingleton<StateTracker>.Instance.PopScreenView(eScreenViewType.eScreenViewType_PLAYER_PROFILE);

    m_entryPoint = PlayerDlgEntryPoint.TERRITORY;
    Main_HUD_Dlg_UGUI mainHudDialog = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
    if (mainHudDialog != null)
    {
      mainHudDialog.Show();
      mainHudDialog.ReturnFromDlg();
    }

      if (m_perspCamera != null)
      {
          m_perspCamera.EnableInputOutsideGUI(true);
      }
  }

  /// <summary>
  /// Loads the panel prefab and caches its control component; SetComponent and every later UI call
  /// depend on m_control being set here.
  /// </summary>
  public override void InitializeComponent()
  {
    InstantiatePanel("Mobile/GUI/Social/Player_Profile", FormLayer_UGUI.MAIN);
    m_control = Panel.GetComponent<ProfileEnemyDlg_Control>();
  }

    /// <summary>
    /// Wires the buttons and hides the log template so only its clones are ever visible. It hides
    /// the HUD while the panel is open and keeps the panel inactive until OnProfileAck activates
    /// it. It also creates the dictionary that SetupScrollSlot and OnSubData need, so it must run
    /// before any battle-log reply.
    /// </summary>
    public override void SetComponent()
    {
        m_control.SetComponentCommon();

        m_control.m_btnClose.onClick.AddListener(() => { Close(); });
        m_control.m_btnAttack.onClick.AddListener(() => { OnBtnAttack(); });
        m_control.m_btnAttackDisabled.onClick.AddListener(() => { OnBtnAttackDisabled(); });

        m_control.m_btnMoveDistrict.onClick.AddListener(() => { OnMoveToDistrict(); });
        m_control.m_btnEnergy.onClick.AddListener(() => { OnBtnEnergy(); });

        // The info and records toggles each just show or hide their own section, following the
        // toggle's value.
        m_control.m_btnInfo.onValueChanged.AddListener(value => OnInfoClicked(value));
        m_control.m_btnRecords.onValueChanged.AddListener(value => OnLogsClicked(value));

        m_control.m_btnClanInvite.onClick.AddListener(() => { OnClanInvite(); });
        m_control.m_btnClanKick.onClick.AddListener(() => { OnClanKick(); });
        m_control.m_btnClanRank.onClick.AddListener(() => { OnClanRank(); });

        m_control.m_objLogTemplate.SetActive(false);

        Main_HUD_Dlg_UGUI mHudDialog = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
        if (mHudDialog != null)
        {
            mHudDialog.Hide();
        }

        Panel.SetActive(false);

        m_BattleLogGameObjects = new Dictionary<long, GameObject>();
    }


// Update functions ---------------
  public override void Update()
  {
    base.Update();
  }



// Network functions ---------------
  public void SendRequests()
  {
    // This request will also update captain and stealable resource information.
    PROTOCOL.GAME.GS_CHAR_PROFILE_REQ sendPacket = new PROTOCOL.GAME.GS_CHAR_PROFILE_REQ();
    // Both requests are keyed on m_playerID, so it must already be set; Setup assigns it before
    // calling this method.
    sendPacket.i64PersonID = m_playerID;
    PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_CHAR_PROFILE_REQ, sendPacket);

    PROTOCOL.GAME.GS_BATTLE_LOGS_REQ sendBattleLogPacket = new PROTOCOL.GAME.GS_BATTLE_LOGS_REQ();
    sendBattleLogPacket.i64PlayerID = m_playerID;
    PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_BATTLE_LOGS_REQ, sendBattleLogPacket);
  }

  /// <summary>
  /// Order matters: the target fields are set first, then a selector is chosen, the target's base
  /// is highlighted, and the requests go out using m_playerID. Last, a screen view is pushed, which
  /// OnClose pops.
  /// </summary>
  public void Setup(long nPlayerId, PlayerDlgEntryPoint entryPoint, InfluenceSelect influence = null)
  {
      TerritoryViewDlg_UGUI territoryViewDialog = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;

      m_entryPoint = entryPoint;
      m_isInSameDistrict = true;
      m_playerID = nPlayerId;
      if (influence == null)
      {
          // Without an explicit selector, falls back to the territory view's one; it stays null
          // when no territory view form exists, and Close then skips the reselect.
          m_influenceSelect = (territoryViewDialog != null) ? territoryViewDialog.m_influenceSelect : null;
      }
      else
      {
          m_influenceSelect = influence;
      }

      if (m_influenceSelect != null && territoryViewDialog != null)
      {
          // Converts the person ID to that player's base index in the territory view and selects
          // it.
          m_influenceSelect.SelectPlayerIndex(territoryViewDialog.GetBaseIndexFromPersonId(nPlayerId));
      }

      // Request info 
      SendRequests();

      // The person ID is passed as text along with the screen view type.
      NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_PLAYER_PROFILE, nPlayerId.ToString());
  }

  public void OnProfileAck(PROTOCOL.GAME.GS_CHAR_PROFILE_ACK ack)
  {
    // The panel first becomes visible here, on the profile reply, rather than in Setup.
    Panel.SetActive(true);

    // Server strings arrive as fixed char arrays padded with '\0', so the padding is trimmed
    // before use and comparison.
    string playerName = new string(ack.szCharName).TrimEnd('\0');
    m_playerName = playerName;
    m_territoryID = ack.i64TerritoryID;
    m_control.SetupCommon(ack);
    
    m_stealableSoftCurrency = ack.i32StealableSoftCurrency;
    m_stealableResource1 = ack.i32StealableResource1;
    m_stealableResource2 = ack.i32StealableResource2;
    m_stealableResource3 = ack.i32StealableResource3;
    m_stealableResource4 = ack.i32StealableResource4;
    m_stealableResource5 = ack.i32StealableResource5;

    UpdateCaptainPortrait(ack);
    // Must follow the stealable copies above, because UpdateAbundantSupplies reads those fields.
    UpdateAbundantSupplies();
    
    m_isShieldActive = (ack.i8IsShieldActive == 1);
    m_isDefenseSquadValid = (ack.i8IsDefenseSquadValid == 1);

    //Check if player is in same district.
    string strMyDistrict = new string(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryExtInfo.szName);
    strMyDistrict = strMyDistrict.TrimEnd('\0');

    string strTargetDistrict = new string(ack.szTerritoryName);
    strTargetDistrict = strTargetDistrict.TrimEnd('\0');

    // An exact ordinal comparison of the two trimmed district names; any difference in spelling or
    // case counts as another district.
    m_isInSameDistrict = strMyDistrict.Equals(strTargetDistrict);

    //Check if player is in same clan.
    string clanName = new string(ack.szClanName);
    // Trims padding from both ends; an empty result means the target has no clan.
    clanName = clanName.Trim('\0');

    m_hasClan = (ack.szClanName != null && string.Empty != clanName);
    // Same clan only when the trimmed name equals the viewer's guild name exactly; without a clan
    // the target is never friendly.
    m_isFriendly = m_hasClan ? (NrTSingleton<NewGuildManager>.Instance.GetGuildName() == clanName.ToString()) : false;

    m_raidReputation = ack.i32ELO;

    // Display common elements for both conditions
    m_control.m_lblAttack.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196067").Replace("[PLAYERNAMEHERE]", playerName);
    
    // Sparring against a clanmate costs nothing: a reply cost of 3 is kept for an enemy but
    // becomes 0 for a clanmate, and the label and later energy checks use this value.
    m_energyRequired = (m_isFriendly ? (byte)0 : ack.ui8PvPEnergyCost);
    m_control.m_txtAttack.text = TextHelper.Display(m_energyRequired);

    m_control.m_objAttack.SetActive(!m_isFriendly);
    m_control.m_objSpar.SetActive(m_isFriendly);

    m_control.m_btnMoveDistrict.gameObject.SetActive(!m_isInSameDistrict);

    m_control.m_objAllyBG.SetActive(m_isFriendly);
    m_control.m_objEnemyBG.SetActive(!m_isFriendly);

    m_control.m_objSupplies.SetActive(!m_isFriendly);

    // Must come after m_energyRequired, m_isFriendly and m_isInSameDistrict are set, since the
    // button choice reads all three.
    SetupAttackButton(m_influenceSelect);

    UpdateClanButtons((NewGuildDefine.eNEWGUILD_MEMBER_RANK)ack.i16ClanRank);

    // Picks the in and out animations and, for the TERRITORY entry point, pans to the target's
    // base.
    UpdateAnimationInfo();
  }

    /// <summary>
    /// Rebuilds the log list from the reply, viewed from ack.i64PersonID. It deletes the old rows,
    /// clones the template for up to five logs and sends one sub-data request per row; OnSubData
    /// fills those rows in later.
    /// </summary>
    public void ProcessBattleLogsAck(PROTOCOL.GAME.GS_BATTLE_LOGS_ACK ack, List<BATTLE_LOG> vBattleLogList)
    {
        string playerName = new string(ack.szCharName).TrimEnd('\0');
        string clanName = new string(ack.szClanName).TrimEnd('\0');

        m_control.m_txtHeader.text = playerName.ToUpper();
        // The template is switched on only for this rebuild, so that the clones made from it start
        // active; it is hidden again at the end.
        m_control.m_objLogTemplate.SetActive(true);
        // Walks the template's siblings from the last child to the first and destroys every child
        // except the template itself.
        int index = m_control.m_objLogTemplate.transform.parent.childCount;
        while (0 < index)
        {
            index--;

            Transform child = m_control.m_objLogTemplate.transform.parent.GetChild(index);
            if (child.gameObject != m_control.m_objLogTemplate)
            {
                Object.Destroy(child.gameObject);
            }
        }
        // After the clear, sub-data replies for records of the previous list no longer find a row
        // and are ignored.
        m_BattleLogGameObjects.Clear();

        for (int i = 0; i < vBattleLogList.Count && i < m_totalBattleLogsToShow; ++i)
        {
            GameObject logSlot = Object.Instantiate(m_control.m_objLogTemplate);
            // Passing false keeps the template's local layout values instead of its world
            // position.
            logSlot.transform.SetParent(m_control.m_objLogTemplate.transform.parent, false);

            SetupScrollSlot(logSlot, vBattleLogList[i], ack.i64PersonID);
            
            PROTOCOL.GAME.GS_INFIBATTLE_RECORD_SUBDATA_REQ sendPacket = new PROTOCOL.GAME.GS_INFIBATTLE_RECORD_SUBDATA_REQ();
            sendPacket.i64InfinityBattleRecordID = vBattleLogList[i].i64RecordID;

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_INFIBATTLE_RECORD_SUBDATA_REQ, sendPacket);
        }

        m_control.m_objLogTemplate.SetActive(false);
    }

  /// <summary>
  /// Fills in a row's overall text once its sub-data reply arrives; replies whose record ID has no
  /// row, such as those for a list that has since been rebuilt, change nothing.
  /// </summary>
  public void OnSubData(PROTOCOL.GAME.GS_INFIBATTLE_RECORD_SUBDATA_ACK ack)
  {
      if (m_BattleLogGameObjects.ContainsKey(ack.i64RecordID))
      {
          GameObject data = m_BattleLogGameObjects[ack.i64RecordID];

          Text overall = data.transform.FindChild("base/ovr/ovr_txt").GetComponent<Text>();
          if (overall != null)
          {
              overall.text = ack.i64SubDataValue[28].ToString();
          }
      }
  }

    /// <summary>
    /// Fills one log row from the viewpoint of personID. It shows the opponent's name, clan and
    /// level and the viewed player's own rating change. The icon marks the attacking or defending
    /// role and is tinted by the result, then the row is registered under its record ID.
    /// </summary>
    private void SetupScrollSlot(GameObject go, BATTLE_LOG log, long personID)
    {
        Text player = go.transform.FindChild("base/player/content/player_txt").GetComponent<Text>();
        Text clan = go.transform.FindChild("base/player/content/clan_txt").GetComponent<Text>();
        Text score = go.transform.FindChild("base/base_raid/score/txt").GetComponent<Text>();
        Text level = go.transform.FindChild("base/player/exp/lvl").GetComponent<Text>();
        Image type = go.transform.FindChild("base/type_img").GetComponent<Image>();

        // WinType 0 counts as a win for the attacker and 1 as a win for the defender; any other
        // value is shown as a loss.
        bool isVictory = (log.ui8WinType == 0 && log.i64AttackerPersonID == personID) ||
                         (log.ui8WinType == 1 && log.i64DefencePersonID == personID);

        long opponentDiff = 0;

        // Any log where personID is not the attacker is treated as a defence, taking the
        // defender's rating change and the attacker's details.
        if (log.i64AttackerPersonID == personID)
        {
            opponentDiff = log.i64AttackerNewELO - log.i64AttackerOldELO;
            player.text = (new string(log.szDefenceCharName)).TrimEnd('\0');
            clan.text = (new string(log.szDefenceClanName)).TrimEnd('\0');
            type.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_icon_Squad_Atk", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
            level.text = log.i16DefenceLevel.ToString();
        }
        else
        {
            opponentDiff = log.i64DefenceNewELO - log.i64DefenceOldELO;
            player.text = (new string(log.szAttackerCharName)).TrimEnd('\0');
            clan.text = (new string(log.szAttackerClanName)).TrimEnd('\0');
            type.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_icon_Squad_Def", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
            level.text = log.i16AttackerLevel.ToString();
        }
        type.color = isVictory ? m_clrWin : m_clrLoss;

        // Only gains get an explicit plus sign: 1200 to 1215 shows "+15", 1200 to 1190 shows
        // "-10", and no change shows "0".
        if (opponentDiff > 0)
        {
            score.text = "+" + opponentDiff.ToString();
        }
        else
        {
            score.text = opponentDiff.ToString();
        }

        // The first row for a record ID wins; a repeated ID is still shown, but OnSubData only
        // updates the first row.
        if (!m_BattleLogGameObjects.ContainsKey(log.i64RecordID))
        {
            m_BattleLogGameObjects.Add(log.i64RecordID, go);
        }
    }

  /// <summary>
  /// Runs the action chosen by SetupAttackButton. A real attack is refused, with a ticker message,
  /// if the target's shield is up, if the viewer's base is under attack, or if a strike cooldown on
  /// the target is still running; otherwise a match request is sent.
  /// </summary>
  private void OnBtnAttack()
  {
    switch (m_attackButtonType)
    {
    case AttackButtonAction.ATTACK:
      if (m_isShieldActive)
      {
        Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("2998"), SYSTEM_MESSAGE_TYPE.TICKER_MESSAGE);
        return;
      }
      TerritoryViewDlg_UGUI territoryViewDialog = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
      if (territoryViewDialog != null)
      {
          if (territoryViewDialog.BaseUnderAttack == true)
          {
              Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6014"), SYSTEM_MESSAGE_TYPE.TICKER_MESSAGE);
              return;
          }

          bool isBuildingInfluenced = territoryViewDialog.CheckIfBaseBuildingIsInfluenced(m_playerID);
          Vector3 position = territoryViewDialog.GetBaseBuildingPosition(m_playerID);
          NrTSingleton<StateTracker>.Instance.TrackBuildingInfo(isBuildingInfluenced, position);

          COOLDOWN_INFO coolDown = territoryViewDialog.GetCooldownInfo(m_playerID);
          if (coolDown != null)
          {
              // Current UTC time in whole seconds since 1970, compared directly with the
              // cooldown's m_lUTCTime.
              long utcNowSec = (long)((System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds);

              int cooldownDuration = 0; ;
              // Type 2 uses the light-strike duration and type 3 the heavy one; any other type
              // leaves the duration at 0 and never blocks.
              if (coolDown.m_nType == 2)
              {
                  cooldownDuration = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.LIGHT_STRIKE_COOLDOWN);
              }
              else if (coolDown.m_nType == 3)
              {
                  cooldownDuration = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.HEAVY_STRIKE_COOLDOWN);
              }

              // The duration is in hours. With a duration of 4 the window is 14400 seconds, so a
              // strike 10000 seconds ago blocks and one 15000 seconds ago does not.
              if (cooldownDuration > 0 && (utcNowSec - coolDown.m_lUTCTime) < (cooldownDuration * 60 * 60))
              {
                  Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6020"), SYSTEM_MESSAGE_TYPE.TICKER_MESSAGE);
                  return;
              }
          }
      }

      // If no territory view form exists, the base-under-attack and cooldown checks above are
      // skipped and the request goes straight out.
      PROTOCOL.GAME.GS_INFIBATTLE_MATCH_REQ sendPacket = new PROTOCOL.GAME.GS_INFIBATTLE_MATCH_REQ();
      sendPacket.i8Mode = 3;
      sendPacket.ui8PvPEnergyCost = m_energyRequired;
      sendPacket.i64DesiredTargetPersonID = m_playerID;
      sendPacket.i64TargetTerritoryID = m_territoryID;
      sendPacket.i8IsFriendlyBattle = 0;
      PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_INFIBATTLE_MATCH_REQ, sendPacket);
      break;
    case AttackButtonAction.FRIENDLY:
        // The practice flag is set before the start request is sent. The request carries the
        // viewer's ID, the target's ID and the reputation value from the profile reply.
        SurvivorPositioningHelper.m_bIsPracticeBattle = true;
        TerritoryViewDlg_UGUI terrViewDialog = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
        if (terrViewDialog != null)
        {
            bool isBuildingInfluenced = terrViewDialog.CheckIfBaseBuildingIsInfluenced(m_playerID);
            Vector3 position = terrViewDialog.GetBaseBuildingPosition(m_playerID);
            NrTSingleton<StateTracker>.Instance.TrackBuildingInfo(isBuildingInfluenced, position);
        }
        PROTOCOL.GAME.GS_INFIBATTLE_PRACTICE_START_REQ sendPacketPractice = new PROTOCOL.GAME.GS_INFIBATTLE_PRACTICE_START_REQ();
        sendPacketPractice.i64PersonID = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;
        sendPacketPractice.i64TargetPersonID = m_playerID;
        sendPacketPractice.i32Rank = m_raidReputation;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_INFIBATTLE_PRACTICE_START_REQ, sendPacketPractice);
      break;
    // Both SCOUT and VISIT do nothing unless the panel was opened from the UI entry point.
    case AttackButtonAction.SCOUT:
      GoToTerritoryView();
      break;
    case AttackButtonAction.VISIT:
      GoToTerritoryView(); 
      break;
    }
  }

  /// <summary>
  /// Explains why the disabled button is shown by testing the causes in order: level (ATTACK and
  /// FRIENDLY only), then strike cooldown, then the action-specific reason. The first cause that
  /// applies shows its message and stops. An attack with enough energy still gets a notice,
  /// covering cases such as a base that is not influenced.
  /// </summary>
  private void OnBtnAttackDisabled()
  {
      // Check player level requirement.
      if (m_attackButtonType == AttackButtonAction.ATTACK || m_attackButtonType == AttackButtonAction.FRIENDLY)
      {
          int playerLevelRequirement = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.LVL_UNLOCK_PVP_DISTRIC);
          if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetLevel() < playerLevelRequirement)
          {
              string text = string.Empty;
              NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5715"),
                  "UnlockLevelPVPDistricts", TextHelper.Display(playerLevelRequirement));
              Main_UI_SystemMessage_UGUI.ADDMessage(text);
              return;
          }
      }
      
      // Check player cooldown.
      TerritoryViewDlg_UGUI territoryViewDialog = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
      if (territoryViewDialog != null)
      {
          COOLDOWN_INFO coolDown = territoryViewDialog.GetCooldownInfo(m_playerID);
          if (coolDown != null)
          {
              long utcNowSec = (long)((System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds);

              int cooldownDuration = 0; ;
              if (coolDown.m_nType == 2)
              {
                  cooldownDuration = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.LIGHT_STRIKE_COOLDOWN);
              }
              else if (coolDown.m_nType == 3)
              {
                  cooldownDuration = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.HEAVY_STRIKE_COOLDOWN);
              }

              if (cooldownDuration > 0 && (utcNowSec - coolDown.m_lUTCTime) < (cooldownDuration * 60 * 60))
              {
                  Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6020"), SYSTEM_MESSAGE_TYPE.TICKER_MESSAGE);
                  return;
              }
          }
      }

      switch (m_attackButtonType)
      {
          case AttackButtonAction.ATTACK:
              // Too little energy opens the low-currency shop instead of showing a notice.
              if (m_energyRequired > NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().GetPVPEnergy())
              {
                  Shop_LowCurrency_UGUI dialog = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
                  dialog.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_BATTLE, 1337979, 0L, 0L);
              }
              else
              {
                  Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6009"), SYSTEM_MESSAGE_TYPE.TICKER_MESSAGE);
              }
              break;
          case AttackButtonAction.SCOUT:
              Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6010"), SYSTEM_MESSAGE_TYPE.TICKER_MESSAGE);
              break;
      }
  }

  private void OnBtnEnergy()
  {
    NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_ENERGY_PURCHASE);
  }

  private void OnMoveToDistrict()
  {
    // Opens the territory info form and asks it to load the district of the viewed player.
    TerritoryInfoDlg_UGUI territoryInfoDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.TERRITORY_INFO_DLG) as TerritoryInfoDlg_UGUI;
    
    if (territoryInfoDlg != null)
    {
      territoryInfoDlg.RequestTerritoryInfoByPersonID(m_playerID);
    }
  }

  /// <summary>
  /// Asks for confirmation with the target's name in upper case; only the yes button runs
  /// KickMember.
  /// </summary>
  private void OnClanKick()
  {
    MsgBoxDlg_UGUI pop = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG) as MsgBoxDlg_UGUI;
    string text = string.Empty;
    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, new object[]
    {
      NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1311"),
      "targetname",
      m_playerName.ToUpper()
    });

    pop.SetMsg(new YesDelegate(KickMember), null, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("350").ToUpper(), text, eMsgType.CUSTOM_MSG_TWO_BUTTON);
  }

  /// <summary>
  /// Does nothing when the target is the viewer. Otherwise the discharge request is sent only if
  /// the clan manager's IsDischargeMember check passes for the viewer's own ID.
  /// </summary>
  private void KickMember(object obj)
  {
    if (m_playerID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
    {
      return; // Can't kick self
    }

    if (NrTSingleton<NewGuildManager>.Instance.IsDischargeMember(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID))
    {
      PROTOCOL.GAME.GS_NEWGUILD_MEMBER_DISCHARGE_REQ request = new PROTOCOL.GAME.GS_NEWGUILD_MEMBER_DISCHARGE_REQ();
      request.i64DischargePersonID = m_playerID;
      PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_NEWGUILD_MEMBER_DISCHARGE_REQ, request);
    }
  }

  private void OnClanInvite()
  {
    // The name only comes from the profile reply, so before that reply arrives it is empty and no
    // invite is sent.
    string charName = m_playerName;

    if (!string.IsNullOrEmpty(charName))
    {
      PROTOCOL.GAME.GS_NEWGUILD_INVITE_REQ request = new PROTOCOL.GAME.GS_NEWGUILD_INVITE_REQ();
      TKString.StringChar(charName, ref request.strCharName); // converting to char array

      PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_NEWGUILD_INVITE_REQ, request);
    }
  }

  private void OnClanRank()
  {
    // Opens the clan member options for the viewed player, passing the clan manager's member entry
    // for m_playerID.
    ClanMemberOptions_UGUI menu = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CLAN_MEMBER_OPTIONS_DLG) as ClanMemberOptions_UGUI;
    if (menu != null)
    {
        menu.SetMemberInfo(NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(m_playerID));
    }
  }

    private void OnInfoClicked(bool isClicked)
    {
        m_control.m_objInfo.SetActive(isClicked);
    }

    private void OnLogsClicked(bool isClicked)
    {
        m_control.m_objLogs.SetActive(isClicked);
    }

  // General functions ---------------
  private void OnPanToBuildingComplete()
  {
    // Runs when the pan started by GoToTerritoryView stops. The panel switches to territory mode,
    // recomputes the button for the map, then replays the side animation and pans again.
    m_entryPoint = PlayerDlgEntryPoint.TERRITORY;
    SetupAttackButton(m_influenceSelect);
    UpdateAnimationInfo();
  }

  /// <summary>
  /// Moves from the centred UI panel to the map. It needs the UI entry point, a target, the
  /// territory view form, the camera and the target's presence on the map, and stops silently or
  /// with a notice otherwise. It then closes other forms and pans, and it stops if panning is
  /// disabled. Finally it hides the HUD, waits for the pan-stopped event and plays the out
  /// animation.
  /// </summary>
  private void GoToTerritoryView()
  {
    if (m_entryPoint != PlayerDlgEntryPoint.UI)
    {
      return;
    }

    if (m_playerID == -1)
    {
      return;
    }

    TerritoryViewDlg_UGUI territoryViewDialog = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
    GameObject mainCameraObj = GameObject.Find("Main Camera");
    m_perspCamera = mainCameraObj.GetComponent<PerspTouchCamera>();
    if (territoryViewDialog == null || null == m_perspCamera)
    {
      return;
    }

    if (territoryViewDialog.ContainsPerson(m_playerID) == false)
    {
        Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6012"), SYSTEM_MESSAGE_TYPE.DELAY_MESSAGE);

        return;
    }

    CloseExtraDialogs();

    territoryViewDialog.PanToPlayerByPersonId(m_playerID, false, 0f, 0f);
    if (territoryViewDialog.m_pan_enabled == false)
    {
        return;
    }

    Main_HUD_Dlg_UGUI mainHudDialog = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
    if (mainHudDialog != null)
    {
      mainHudDialog.LeaveFromSubButton();
      mainHudDialog.Hide();
    }
    
    territoryViewDialog.m_panStoppedEvent.AddListener(OnPanToBuildingComplete);

    PlayDlgAnimator("profile_out");
  }

  private void CloseExtraDialogs()
  {
    // Only this panel and the territory view survive among the forms opened after the main HUD.
    G_ID_UGUI[] exceptionIds = new G_ID_UGUI[] { G_ID_UGUI.PROFILE_ENEMY_DLG, G_ID_UGUI.TERRITORY_VIEW_DLG };
    //"Close" any forms that should be hidden as this dlg is about to transition from buidling mode to side mode.

    NrTSingleton<FormsManager_UGUI>.Instance.CloseAllAfter(G_ID_UGUI.MAIN_HUD_DLG, exceptionIds);
  }

  public void UpdateEnergy()
  {
	
  }

  public void RefreshAttackButton()
  {
    // Recomputes the button with the stored selector, using the current energy, level and cooldown
    // state.
    SetupAttackButton(m_influenceSelect);
  }

  /// <summary>
  /// Decides the button's action, label and which of its enabled or disabled copies is shown. It
  /// starts as an invalid ATTACK and shows the remaining cooldown if one is running. In territory
  /// mode a clanmate gets FRIENDLY; otherwise ATTACK is valid only when the home base is
  /// influenced, energy suffices and no cooldown runs. In UI mode the result is VISIT, FRIENDLY or
  /// SCOUT.
  /// </summary>
  private void SetupAttackButton(InfluenceSelect influence = null)
  {
    m_attackButtonType = AttackButtonAction.ATTACK;
    bool attackActionValid = false;
    bool hasEnoughEnergy = (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetPVPEnergy() >= m_energyRequired);

    // Update state of attack button via cool down option.
    bool cooldownActive = false;
    TerritoryViewDlg_UGUI territoryViewDialog = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
    if (territoryViewDialog != null)
    {
        COOLDOWN_INFO coolDown = territoryViewDialog.GetCooldownInfo(m_playerID);
        if (coolDown != null)
        {
            long utcNowSec = (long)((System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds);

            int cooldownDuration = 0; ;
            if (coolDown.m_nType == 2)
            {
                cooldownDuration = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.LIGHT_STRIKE_COOLDOWN);
            }
            else if (coolDown.m_nType == 3)
            {
                cooldownDuration = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.HEAVY_STRIKE_COOLDOWN);
            }

            if (cooldownDuration > 0 && (utcNowSec - coolDown.m_lUTCTime) < (cooldownDuration * 60 * 60))
            {
                cooldownActive = true;
                m_control.m_objRequirement.SetActive(false);
                m_control.m_objCooldown.SetActive(true);

                // Display cooldown remaining time.
                long remainingCooldownTime = (coolDown.m_lUTCTime + cooldownDuration * 60 * 60) - utcNowSec;
                m_control.m_txtCooldownRemaining.text = TextHelper.SecondsToTimeLeft((int)remainingCooldownTime, false);
            }
        }
    }

    if (m_entryPoint == PlayerDlgEntryPoint.TERRITORY)
    {
      if (m_isFriendly)
      {
        m_attackButtonType = AttackButtonAction.FRIENDLY;
      }
      else if (null != influence && m_playerID != -1) //Not -1 if actually set to target a base.
      {
        TerritoryBuildingObject homeBase = influence.GetHomeBase();
        if (homeBase != null)
        {
          attackActionValid = (influence.IsInfluenced(homeBase) && hasEnoughEnergy && !cooldownActive);
        }
      }
    }
    else if (m_entryPoint == PlayerDlgEntryPoint.UI)
    {
      if (m_isFriendly)
      {
        if (m_isInSameDistrict )
        {
          m_attackButtonType = AttackButtonAction.VISIT;
        }
        else
        {
          m_attackButtonType = AttackButtonAction.FRIENDLY;
        }
      }
      else //unfriendly and not allied
      {
        m_attackButtonType = AttackButtonAction.SCOUT;
        // Scouting is only offered in the same district; elsewhere the disabled copy explains why
        // when clicked.
        m_control.m_btnAttack.gameObject.SetActive(m_isInSameDistrict);
        m_control.m_btnAttackDisabled.gameObject.SetActive(!m_isInSameDistrict);
      }
    }

    switch (m_attackButtonType)
    {
      case AttackButtonAction.ATTACK:
        m_control.m_lblBtnAttack.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196068");
        break;
      case AttackButtonAction.FRIENDLY:
          m_control.m_lblBtnAttack.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196074");
          attackActionValid = true;
        break;
      case AttackButtonAction.SCOUT:
        m_control.m_lblBtnAttack.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196073");
        break;
      case AttackButtonAction.VISIT:
        m_control.m_lblBtnAttack.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196075");
        break;
    }

    // The disabled copy always carries the same label as the enabled one.
    m_control.m_lblBtnAttackDisabled.text = m_control.m_lblBtnAttack.text;

    // The level check only applies to FRIENDLY and ATTACK. Below the required level it always
    // shows the disabled copy, whatever attackActionValid says. SCOUT and VISIT keep the
    // visibility set earlier.
    if (m_attackButtonType == AttackButtonAction.FRIENDLY || m_attackButtonType == AttackButtonAction.ATTACK)
    {
        // Check player level requirement.
        int playerLevelRequirement = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.LVL_UNLOCK_PVP_DISTRIC);
        if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetLevel() < playerLevelRequirement)
        {
            m_control.m_btnAttack.gameObject.SetActive(false);
            m_control.m_btnAttackDisabled.gameObject.SetActive(true);
        }
        else
        {
            m_control.m_btnAttack.gameObject.SetActive(attackActionValid);
            m_control.m_btnAttackDisabled.gameObject.SetActive(!attackActionValid);
        }
    }
  }

  /// <summary>
  /// TERRITORY plays the side-in state and stores side-out as the popout state, while UI uses the
  /// centred pair. In territory mode it also disables camera input outside the GUI, which OnClose
  /// turns back on, and pans to the target's base if a target is set.
  /// </summary>
  private void UpdateAnimationInfo()
  {
    if (m_entryPoint == PlayerDlgEntryPoint.TERRITORY)
    {
      PlayDlgAnimator("profile_side_in");
      SetPopoutStateName("profile_side_out");
    }
    else if (m_entryPoint == PlayerDlgEntryPoint.UI)
    {
      PlayDlgAnimator("profile_in");
      SetPopoutStateName("profile_out");
    }

    if (m_entryPoint == PlayerDlgEntryPoint.TERRITORY)
    {
      GameObject mainCameraObj = GameObject.Find("Main Camera");
      m_perspCamera = mainCameraObj.GetComponent<PerspTouchCamera>();
      if (null != m_perspCamera)
      {
        m_perspCamera.EnableInputOutsideGUI(false);
      }

      if (m_playerID != -1)
      {
        TerritoryViewDlg_UGUI territoryViewDialog = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
        if (territoryViewDialog != null)
        {
          territoryViewDialog.PanToPlayerByPersonId(m_playerID, false, 1.0f, 0.75f);
        }
      }
    }
  }

  /// <summary>
  /// For a clanmate, a master or sub-master sees the rank button, and sees the kick button only
  /// when the target's rank value is below 4: rank 3 shows kick, rank 4 hides it. For anyone else,
  /// invite is shown only when the viewer is in a clan with a guild ID above 0, holds master,
  /// sub-master or officer, and the target has no clan.
  /// </summary>
  private void UpdateClanButtons(NewGuildDefine.eNEWGUILD_MEMBER_RANK playerRank)
  {
    if (m_isFriendly)
    {
      bool isMaster = NrTSingleton<NewGuildManager>.Instance.IsMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID);
      bool isSubMaster = NrTSingleton<NewGuildManager>.Instance.IsSubMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID);

      m_control.m_btnClanKick.gameObject.SetActive((isMaster || isSubMaster) && ((int)playerRank < 4));
      m_control.m_btnClanRank.gameObject.SetActive(isMaster || isSubMaster);
      m_control.m_btnClanInvite.gameObject.SetActive(false);
    }
    else
    {
      m_control.m_btnClanKick.gameObject.SetActive(false);
      m_control.m_btnClanRank.gameObject.SetActive(false);
      m_control.m_btnClanInvite.gameObject.SetActive(false);

      if (NrTSingleton<NewGuildManager>.Instance.GetGuildID() > 0)
      {
        bool isMaster = NrTSingleton<NewGuildManager>.Instance.IsMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID);
        bool isSubMaster = NrTSingleton<NewGuildManager>.Instance.IsSubMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID);
        bool isOfficer = NrTSingleton<NewGuildManager>.Instance.IsOfficer(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID);

        if (isMaster || isSubMaster || isOfficer)
        {
          m_control.m_btnClanInvite.gameObject.SetActive(!m_hasClan);
        }
      }
    }
  }

    /// <summary>
    /// Collects every resource tied for the largest amount, in order. With {5,9,9,2,0}, index 0
    /// adds 40001, then 9 clears that and adds 40002, and the tie adds 40003, leaving two IDs and
    /// the "2_icons" group. All zeros tie five ways and use "5_icons".
    /// </summary>
    private void UpdateAbundantSupplies()
    {
        List<int> indices = new List<int>();
        int[] values = { m_stealableResource1, m_stealableResource2, m_stealableResource3, m_stealableResource4, m_stealableResource5 };

        int maxIndex = 0;
        for (int i = 0; i < values.Length; ++i)
        {
            if (values[i] >= values[maxIndex])
            {
                if (values[i] > values[maxIndex])
                {
                    indices.Clear();
                    // 40001 - 40005 map to resources at index 0 - 4.
                    indices.Add(40001 + i);
                    maxIndex = i;
                }
                else
                {
                    indices.Add(40001 + i);
                }
            }
        }

        // The group is chosen by how many resources tied; if no such child exists, no icons are
        // set.
        Transform icons = m_control.m_objSupplies.transform.Find(string.Format("{0}_icons", indices.Count));
        if (icons != null)
        {
            GameObject go = icons.gameObject;
            go.SetActive(true);

            int resource_id;
            for (int i = 0; i < indices.Count; i++)
            {
                resource_id = indices[i];
                go = icons.Find(string.Format("rsrc_icon_{0}", i + 1)).gameObject;
                go.GetComponent<Image>().sprite = SpriteSheetCommon.GetSpriteByItemUnique(resource_id);
                go.GetComponent<Image>().color = SpriteSheetCommon.GetColorByItemUnique(resource_id);
                go.SetActive(true);
            }
        }
    }

    private void UpdateCaptainPortrait(PROTOCOL.GAME.GS_CHAR_PROFILE_ACK ack)
    {
        // The portrait is shown only when the captain's kind is known to the kind manager;
        // otherwise it is hidden.
        if(NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(ack.i32CaptainCharKind) != null)
        {
            m_control.m_portSoldier.gameObject.SetActive(true);

            NkSoldierInfo info = new NkSoldierInfo();
            info.Set(ack.i64CaptainSolID, ack.i32CaptainCharKind, ack.i16CaptainLevel, ack.i8CaptainRank);
                
            m_control.m_portSoldier.Setup(info);
        }
        else
        {
            m_control.m_portSoldier.gameObject.SetActive(false);
        }
    }

    public void UpdateRank()
    {
        // Reads the rank from the local clan manager rather than the profile reply; if the target
        // is not found as a member, the text stays as it was.
        NewGuildMember member = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(m_playerID);
        if (member != null)
        {
            m_control.m_txtClanRank.text = member.GetRankText();
        }
    }
}
