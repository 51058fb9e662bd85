/*
 * Shows one battlefield player's name, level, score, team label and two attack-slot icons, and
 * decides whether the viewing client may attack that player. SetComponent must run first: it finds
 * the widgets by child name, clones the two attack icon templates and wires up the buttons.
 * SetPlayerInfo then stores the shown player, the client's own record, the node ID and the
 * challenge start time, which the button handlers and the attack window check read later. The
 * arrow and back buttons pass control to the main battlefield form when it is loaded, Results
 * sends a stats request packet, and Attack opens the attack form.
 */
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using UnityEngine.UI;
using UnityForms;

public class BaronNode_Battlefield_PlayerDlg_UGUI : Form_UGUI
{
  private Button m_btnLeftArrow;
  private Button m_btnRightArrow;
  private Text m_txtName;
  private Text m_txtTeam;
  private Text m_txtLevel;
  private Text m_txtScore;
  private Button m_btnBack;
  private Button m_btnSquad;
  private Button m_btnAttack;
  private Button m_btnResults;
  private GameObject m_goAttackDoneTemplate;
  private GameObject m_goAttackRemainingTemplate;
  private Image m_imgAttack1;
  private Image m_imgAttack2;
  private string m_strTeam;
  /// <summary>
  /// The player currently shown; OnClickAttack passes it on, and OnClickResults and GetPlayerInfo
  /// read it.
  /// </summary>
  private BARONNODE_BATTLEFIELD_PLAYER_INFO m_playerInfo;
  /// <summary>
  /// The viewing client's own record. Its person ID decides the squad button caption, and its
  /// attacks-done count can hide the Attack button.
  /// </summary>
  private BARONNODE_BATTLEFIELD_PLAYER_INFO m_clientPlayerInfo;
  private long m_nBaronNodeID;
  /// <summary>
  /// Start of the challenge, in the same units as PublicMethod.GetCurTime; UpdateAttackEligibility
  /// measures elapsed time from this value.
  /// </summary>
  private long m_challengeStartedTimestamp;

  public BaronNode_Battlefield_PlayerDlg_UGUI()
  {
  }

  public override void InitializeComponent()
  {
    this.ShowSceneType = FormsManager.FORM_TYPE_MAIN;
    this.InstantiatePanel("Mobile/DLG_UGUI_NEW/Territory/Baron Battlefield Player", FormLayer_UGUI.MAIN);
  }

  public override void SetComponent()
  {
    // Passing true includes inactive children, so widgets that start hidden are still found. If
    // two children share a name, the last one visited wins.
    Transform[] componentsInChildren = this.Panel.GetComponentsInChildren<Transform>(true);
    for (int index = 0; index < componentsInChildren.Length; ++index)
    {
      Transform transform = componentsInChildren[index];
      switch (transform.name)
      {
        case "left_arrow":
          this.m_btnLeftArrow = transform.GetComponent<Button>();
          break;
        case "right_arrow":
          this.m_btnRightArrow = transform.GetComponent<Button>();
          break;
        case "txt_name":
          this.m_txtName = transform.GetComponent<Text>();
          break;
        case "txt_team":
          this.m_txtTeam = transform.GetComponent<Text>();
          break;
        case "txt_level":
          this.m_txtLevel = transform.GetComponent<Text>();
          break;
        case "txt_score":
          this.m_txtScore = transform.GetComponent<Text>();
          break;
        case "BTN_Back":
          this.m_btnBack = transform.GetComponent<Button>();
          break;
        case "BTN_Stats":
          this.m_btnSquad = transform.GetComponent<Button>();
          break;
        case "BTN_Chat":
          this.m_btnAttack = transform.GetComponent<Button>();
          break;
        case "BTN_Info":
          this.m_btnResults = transform.GetComponent<Button>();
          break;
        case "icon_attack_1":
          this.m_goAttackRemainingTemplate = transform.gameObject;
          break;
        case "icon_attack_2":
          this.m_goAttackDoneTemplate = transform.gameObject;
          break;
      }
    }
    // The two visible icons are clones placed at the templates' positions under the same parent.
    // Which template each clone comes from does not affect the final look, because SetPlayerInfo
    // overwrites both sprites.
    GameObject attack1GameObject = Object.Instantiate<GameObject>(this.m_goAttackDoneTemplate);
    attack1GameObject.transform.parent = this.m_goAttackDoneTemplate.transform.parent;
    attack1GameObject.transform.localPosition = this.m_goAttackRemainingTemplate.transform.localPosition;
    this.m_imgAttack1 = attack1GameObject.GetComponent<Image>();
    GameObject attack2GameObject = Object.Instantiate<GameObject>(this.m_goAttackRemainingTemplate);
    attack2GameObject.transform.parent = this.m_goAttackRemainingTemplate.transform.parent;
    attack2GameObject.transform.localPosition = this.m_goAttackDoneTemplate.transform.localPosition;
    this.m_imgAttack2 = attack2GameObject.GetComponent<Image>();
    // The templates are hidden after cloning, so only the clones are visible and the originals
    // serve only as sprite sources.
    this.m_goAttackDoneTemplate.SetActive(false);
    this.m_goAttackRemainingTemplate.SetActive(false);
    this.m_btnBack.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickBack));
    this.m_btnSquad.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickSquad));
    this.m_btnAttack.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickAttack));
    this.m_btnResults.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickResults));
    this.m_btnLeftArrow.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickLeftArrow));
    this.m_btnRightArrow.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickRightArrow));
    // Button captions are localized interface texts looked up by ID. The squad caption is set
    // later in SetPlayerInfo because it depends on whose record is shown.
    this.m_btnBack.transform.FindChild("txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1663");
    this.m_btnAttack.transform.FindChild("txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32158");
    this.m_btnResults.transform.FindChild("txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32159");
  }

  public override void Update()
  {
    // Checks the attack window again on each Update call, so the button's interactable state
    // follows the clock without a new SetPlayerInfo call.
    this.UpdateAttackEligibility();
  }

  /// <summary>
  /// Call after SetComponent. Whether the Attack button is shown is decided in three steps that
  /// must stay in this order: the team rule shows or hides it, the client's two-attack limit can
  /// then only hide it, and UpdateAttackEligibility finally decides whether it can be pressed.
  /// </summary>
  public void SetPlayerInfo(
    BARONNODE_BATTLEFIELD_PLAYER_INFO playerInfo,
    bool bIsChallenger,
    long playerClanID,
    string strPlayerClanName,
    BARONNODE_BATTLEFIELD_PLAYER_INFO clientPlayerInfo,
    bool bIsClientChallengerOrOwner,
    long nBaronNodeID,
    long challengeStartTime)
  {
    this.m_playerInfo = playerInfo;
    this.m_clientPlayerInfo = clientPlayerInfo;
    this.m_nBaronNodeID = nBaronNodeID;
    this.m_challengeStartedTimestamp = challengeStartTime;
    this.m_txtName.text = new string(playerInfo.szCharName);
    this.m_txtLevel.text = playerInfo.i16CharLevel.ToString();
    this.m_txtScore.text = playerInfo.i8Score.ToString();
    this.m_strTeam = string.Empty;
    // The client's own guild ID. When it equals the shown player's clan ID, the shown player is on
    // the client's side.
    long guildId = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
    // When the client is a participant, the team label is relative to the client and only players
    // from another clan can be attacked. Otherwise the label names the challenger or the other
    // side, and no attack is offered.
    if (bIsClientChallengerOrOwner)
    {
      if (playerClanID == guildId)
      {
        this.m_strTeam = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32154");
        this.m_btnAttack.gameObject.SetActive(false);
      }
      else
      {
        this.m_strTeam = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32155");
        this.m_btnAttack.gameObject.SetActive(true);
      }
    }
    else
    {
      if (bIsChallenger)
        this.m_strTeam = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32123");
      else
        this.m_strTeam = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32124");
      this.m_btnAttack.gameObject.SetActive(false);
    }
    this.m_txtTeam.text = this.m_strTeam;
    if (playerInfo.i64PersonID == clientPlayerInfo.i64PersonID)
      this.m_btnSquad.transform.FindChild("txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32156");
    else
      this.m_btnSquad.transform.FindChild("txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32157");
    // Icon states: 0 attacks done shows two remaining icons, 1 shows one done and then one
    // remaining, and any other count, including values above 2, shows two done.
    if (playerInfo.i8NumAttacksDone == (byte) 0)
    {
      this.m_imgAttack1.sprite = this.m_goAttackRemainingTemplate.GetComponent<Image>().sprite;
      this.m_imgAttack2.sprite = this.m_goAttackRemainingTemplate.GetComponent<Image>().sprite;
    }
    else if (playerInfo.i8NumAttacksDone == (byte) 1)
    {
      this.m_imgAttack1.sprite = this.m_goAttackDoneTemplate.GetComponent<Image>().sprite;
      this.m_imgAttack2.sprite = this.m_goAttackRemainingTemplate.GetComponent<Image>().sprite;
    }
    else
    {
      this.m_imgAttack1.sprite = this.m_goAttackDoneTemplate.GetComponent<Image>().sprite;
      this.m_imgAttack2.sprite = this.m_goAttackDoneTemplate.GetComponent<Image>().sprite;
    }
    // This uses the client's own count, not the shown player's. A client with 2 or more attacks
    // done cannot attack anyone, even an opponent whose button was shown above.
    if (clientPlayerInfo.i8NumAttacksDone >= (byte) 2)
      this.m_btnAttack.gameObject.SetActive(false);
    this.UpdateAttackEligibility();
  }

  /// <summary>
  /// Only toggles interactable; SetPlayerInfo decides whether the button is shown at all.
  /// </summary>
  private void UpdateAttackEligibility()
  {
    long curTime = PublicMethod.GetCurTime();
    long num = 0L;
    // If the current time is not after the start, elapsed stays 0, so a start time in the future
    // leaves the button disabled.
    if (curTime > this.m_challengeStartedTimestamp)
      num = curTime - this.m_challengeStartedTimestamp;
    // The button is enabled only while elapsed is in [600, 1200). Example: with a start of 1000, a
    // current time of 1700 gives 700 and enables it, while 2200 gives 1200 and disables it.
    if (num >= 600L)
    {
      if (num < 1200L)
      {
        this.m_btnAttack.interactable = true;
      }
      else
      {
        this.m_btnAttack.interactable = false;
      }
    }
    else
    {
      this.m_btnAttack.interactable = false;
    }
  }

  private void OnClickBack()
  {
    // Closes this form first, then re-centres the main battlefield camera if that form is loaded.
    // If it is not loaded, the form simply closes.
    this.Close();
    if ((object) (NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_DLG) as BaronNode_BattlefieldDlg_UGUI) == null)
      return;
    (NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_DLG) as BaronNode_BattlefieldDlg_UGUI).FocusCameraOnCenter();
  }

  private void OnClickSquad()
  {
    // Acts only when the shown player is the client itself, which matches the squad caption chosen
    // in SetPlayerInfo.
    if (this.m_playerInfo.i64PersonID != this.m_clientPlayerInfo.i64PersonID)
      return;
    NrTSingleton<Globals>.Instance.sceneChange = Globals.eDlg.Battlefield;
    int int32 = PlayerPrefs.GetInt("pvp_squad_last_viewed");
  }

  private void OnClickAttack()
  {
    // If LoadForm does not return an attack form of the expected type, nothing happens. The attack
    // form receives both the target's record and the client's record.
    BaronNode_Battlefield_AttackDlg_UGUI battlefieldAttackDlgUgui = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_ATTACK_DLG) as BaronNode_Battlefield_AttackDlg_UGUI;
    if (battlefieldAttackDlgUgui == null)
      return;
    battlefieldAttackDlgUgui.SetPlayerInfo(this.m_playerInfo, this.m_clientPlayerInfo);
  }

  private void OnClickResults()
  {
    // Requests stats for the shown player on this node. Nothing in this method changes the screen.
    GS_BARONNODE_BATTLEFIELD_PLAYER_STATS_REQ data = new GS_BARONNODE_BATTLEFIELD_PLAYER_STATS_REQ();
    data.i64TargetPersonID = this.m_playerInfo.i64PersonID;
    data.i64BaronNodeID = this.m_nBaronNodeID;
    SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_BARONNODE_BATTLEFIELD_PLAYER_STATS_REQ, (object) data);
  }

  /// <summary>
  /// The arrows ask the main battlefield form to select the previous or next player. They do
  /// nothing if that form is not loaded.
  /// </summary>
  private void OnClickLeftArrow()
  {
    if ((NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_DLG) as BaronNode_BattlefieldDlg_UGUI) == null)
      return;
    (NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_DLG) as BaronNode_BattlefieldDlg_UGUI).SelectPrevious();
  }

  private void OnClickRightArrow()
  {
    if ((NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_DLG) as BaronNode_BattlefieldDlg_UGUI) == null)
      return;
    (NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_DLG) as BaronNode_BattlefieldDlg_UGUI).SelectNext();
  }

  public BARONNODE_BATTLEFIELD_PLAYER_INFO GetPlayerInfo()
  {
    return this.m_playerInfo;
  }

  /// <summary>
  /// Returns the label built by the last SetPlayerInfo call, or null if it has not run yet.
  /// </summary>
  public string GetPlayerTeamString()
  {
    return this.m_strTeam;
  }
}
