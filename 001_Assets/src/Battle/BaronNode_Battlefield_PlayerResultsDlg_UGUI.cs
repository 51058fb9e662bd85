/*
 * Fills a pop-up with one battlefield player's results: header, level, team, points scored and
 * lost, two attack-slot icons, up to two attack rows and a list of defense rows. SetComponent
 * finds the widgets by child name, clones the attack icons, and hides the templates and both
 * attack rows. SetPlayerInfo must run next, because it stores the person ID and reads from the
 * main battlefield form the clan names that AddAttack and Refresh write into the rows. AddAttack
 * fills one of two fixed rows directly, while AddDefense only queues entries that Refresh later
 * turns into rows cloned from a template.
 */
using System.Collections.Generic;
using PROTOCOL;
using UnityEngine;
using UnityEngine.UI;
using UnityForms;

public class BaronNode_Battlefield_PlayerResultsDlg_UGUI : Form_UGUI
{
  private Button m_btnClose;
  private Text m_txtHeader;
  private Text m_txtPlayerName;
  private Text m_txtPlayerTeam;
  private Text m_txtPlayerLevel;
  private Text m_txtPointsScored;
  private Text m_txtPointsLost;
  private Text m_lblWarning;
  private Text m_lblPointsScored;
  private Text m_lblPointsLost;
  private Text m_lblAttacksLeft;
  private GameObject m_goAttackDoneTemplate;
  private GameObject m_goAttackRemainingTemplate;
  private Image m_imgAttack1;
  private Image m_imgAttack2;
  private Text m_lblAttacksBy;
  private Transform m_xformBase1;
  private Text m_txtAttackerName1;
  private Text m_txtAttackerClanName1;
  private Text m_txtDefenderName1;
  private Text m_txtDefenderClanName1;
  private Text m_txtNumPoints1;
  private Transform m_xformBase2;
  private Text m_txtAttackerName2;
  private Text m_txtAttackerClanName2;
  private Text m_txtDefenderName2;
  private Text m_txtDefenderClanName2;
  private Text m_txtNumPoints2;
  private Text m_lblAttacksAgainst;
  /// <summary>
  /// Set by SetPlayerInfo and used to look up both clan names from the battlefield form.
  /// </summary>
  private long m_personID;
  private GameObject m_goDefenseTemplate;
  /// <summary>
  /// Row objects created by Refresh; the next Refresh call destroys them before building new ones.
  /// </summary>
  private List<GameObject> m_defenseGameObjects = new List<GameObject>();
  /// <summary>
  /// Defense entries queued by AddDefense; Refresh builds one row per entry.
  /// </summary>
  private List<BARONNODE_BATTLEFIELD_ATTACK_INFO> m_defenses = new List<BARONNODE_BATTLEFIELD_ATTACK_INFO>();
  /// <summary>
  /// Both clan names start empty and stay as they were if the battlefield form is not loaded when
  /// SetPlayerInfo runs.
  /// </summary>
  private string m_playerClanName = string.Empty;
  private string m_opponentClanName = string.Empty;

  public BaronNode_Battlefield_PlayerResultsDlg_UGUI()
  {
  }

  public override void InitializeComponent()
  {
    this.ShowSceneType = FormsManager.FORM_TYPE_MAIN;
    this.InstantiatePanel("Mobile/DLG_UGUI_NEW/Territory/Pop Up Baron Player Results", FormLayer_UGUI.MAIN);
  }

  public override void SetComponent()
  {
    // Includes inactive children, so hidden parts of the pop-up are still found.
    Transform[] componentsInChildren = this.Panel.GetComponentsInChildren<Transform>(true);
    for (int index = 0; index < componentsInChildren.Length; ++index)
    {
      Transform transform = componentsInChildren[index];
      switch (transform.name)
      {
        case "txt_header":
          this.m_txtHeader = transform.GetComponent<Text>();
          break;
        case "lbl_warning":
          this.m_lblWarning = transform.GetComponent<Text>();
          break;
        case "txt_name":
          this.m_txtPlayerName = transform.GetComponent<Text>();
          break;
        case "txt_team":
          this.m_txtPlayerTeam = transform.GetComponent<Text>();
          break;
        case "txt_level":
          this.m_txtPlayerLevel = transform.GetComponent<Text>();
          break;
        case "BTN Close":
          this.m_btnClose = transform.GetComponent<Button>();
          break;
        case "lbl_attacks":
          this.m_lblAttacksLeft = transform.GetComponent<Text>();
          break;
        case "icon_attack_2":
          this.m_goAttackDoneTemplate = transform.gameObject;
          break;
        case "icon_attack_1":
          this.m_goAttackRemainingTemplate = transform.gameObject;
          break;
        case "lbl_points_scored":
          this.m_lblPointsScored = transform.GetComponent<Text>();
          break;
        case "lbl_points_lost":
          this.m_lblPointsLost = transform.GetComponent<Text>();
          break;
        case "Score_Gained":
          // Several widgets are reached by a path from a named container rather than by their own
          // name, because names such as txt_score occur in several places in this panel.
          this.m_txtPointsScored = transform.FindChild("txt_score").GetComponent<Text>();
          break;
        case "Score_Lost":
          this.m_txtPointsLost = transform.FindChild("txt_score").GetComponent<Text>();
          break;
        case "History":
          this.m_lblAttacksBy = transform.FindChild("Attacks/Header/txt").GetComponent<Text>();
          this.m_lblAttacksAgainst = transform.FindChild("Defenses/Header/txt_rank").GetComponent<Text>();
          break;
        case "Attacks":
          // Each attack row's base transform is mirrored by SetAttack. Its parent is the row
          // itself, and that parent is what gets shown or hidden.
          this.m_xformBase1 = transform.FindChild("attack_1/base");
          this.m_txtAttackerName1 = transform.FindChild("attack_1/txt_atk_player").GetComponent<Text>();
          this.m_txtAttackerClanName1 = transform.FindChild("attack_1/txt_atk_clan").GetComponent<Text>();
          this.m_txtDefenderName1 = transform.FindChild("attack_1/txt_def_player").GetComponent<Text>();
          this.m_txtDefenderClanName1 = transform.FindChild("attack_1/txt_def_clan").GetComponent<Text>();
          this.m_txtNumPoints1 = transform.FindChild("attack_1/txt_score").GetComponent<Text>();
          this.m_xformBase2 = transform.FindChild("attack_2/base");
          this.m_txtAttackerName2 = transform.FindChild("attack_2/txt_atk_player").GetComponent<Text>();
          this.m_txtAttackerClanName2 = transform.FindChild("attack_2/txt_atk_clan").GetComponent<Text>();
          this.m_txtDefenderName2 = transform.FindChild("attack_2/txt_def_player").GetComponent<Text>();
          this.m_txtDefenderClanName2 = transform.FindChild("attack_2/txt_def_clan").GetComponent<Text>();
          this.m_txtNumPoints2 = transform.FindChild("attack_2/txt_score").GetComponent<Text>();
          break;
        case "Defenses":
          this.m_goDefenseTemplate = transform.FindChild("Content_Panel/defense").gameObject;
          break;
      }
    }
    // Clones each icon at its own template's position; SetPlayerInfo sets the sprites.
    GameObject attack1GameObject = Object.Instantiate<GameObject>(this.m_goAttackRemainingTemplate);
    attack1GameObject.transform.parent = this.m_goAttackRemainingTemplate.transform.parent;
    attack1GameObject.transform.localPosition = this.m_goAttackRemainingTemplate.transform.localPosition;
    this.m_imgAttack1 = attack1GameObject.GetComponent<Image>();
    GameObject attack2GameObject = Object.Instantiate<GameObject>(this.m_goAttackDoneTemplate);
    attack2GameObject.transform.parent = this.m_goAttackDoneTemplate.transform.parent;
    attack2GameObject.transform.localPosition = this.m_goAttackDoneTemplate.transform.localPosition;
    this.m_imgAttack2 = attack2GameObject.GetComponent<Image>();
    this.m_btnClose.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickClose));
    this.m_goDefenseTemplate.SetActive(false);
    this.m_goAttackDoneTemplate.SetActive(false);
    this.m_goAttackRemainingTemplate.SetActive(false);
    // Both attack rows start hidden and only AddAttack shows them, so a player with fewer than two
    // attacks shows fewer rows.
    this.m_xformBase1.parent.gameObject.SetActive(false);
    this.m_xformBase2.parent.gameObject.SetActive(false);
  }

  /// <summary>
  /// Call after SetComponent and before AddAttack or Refresh, since the clan names it stores are
  /// used by both.
  /// </summary>
  public void SetPlayerInfo(BARONNODE_BATTLEFIELD_PLAYER_INFO playerInfo, string strPlayerTeam)
  {
    this.m_personID = playerInfo.i64PersonID;
    string charName = new string(playerInfo.szCharName);
    // new char[1] holds a single '\0', so this strips trailing NUL padding from the fixed-size
    // name buffer before the name is displayed or inserted into other texts.
    charName = charName.TrimEnd(new char[1]);
    string Message = string.Empty;
    // Replaces the PlayerName parameter in the localized template with the trimmed name and writes
    // the result into Message through ref.
    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref Message, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32161"), "PlayerName", charName);
    this.m_txtHeader.text = Message;
    this.m_txtPlayerName.text = charName;
    this.m_txtPlayerTeam.text = strPlayerTeam;
    this.m_txtPlayerLevel.text = TextHelper.Display((int) playerInfo.i16CharLevel);
    this.m_lblAttacksLeft.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32162");
    this.m_lblPointsScored.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32163");
    this.m_lblPointsLost.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32164");
    string Message1 = string.Empty;
    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref Message1, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32165"), "PlayerName", charName);
    this.m_lblAttacksBy.text = Message1;
    string Message2 = string.Empty;
    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref Message2, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32166"), "PlayerName", charName);
    this.m_lblAttacksAgainst.text = Message2;
    this.m_txtPointsScored.text = TextHelper.Display((int) playerInfo.i8Score);
    this.m_txtPointsLost.text = TextHelper.Display((int) playerInfo.i8MaxPointsLost);
    this.m_lblWarning.gameObject.SetActive(false);
    this.m_lblWarning.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32167");
    // The warning is hidden at the start of each call and shown only when points lost is below 3.
    // The field is a byte, so this means exactly 0, 1 or 2.
    if (playerInfo.i8MaxPointsLost < (byte) 3)
      this.m_lblWarning.gameObject.SetActive(true);
    // 0 attacks done shows two remaining icons, 1 shows the first done and the second remaining,
    // and any other count shows both done.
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
    BaronNode_BattlefieldDlg_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_DLG) as BaronNode_BattlefieldDlg_UGUI;
    if (form == null)
      return;
    // Looks up the shown player's own clan and the opposing clan by person ID. AddAttack and
    // Refresh later use them for the attacker and defender columns.
    this.m_playerClanName = form.GetClanNameByMemberPersonID(this.m_personID);
    this.m_opponentClanName = form.GetOpponentClanNameByPersonID(this.m_personID);
  }

  /// <summary>
  /// Index 0 or 1 fills and shows the matching fixed attack row, and any other index is ignored.
  /// These are attacks made by this player, so the player's clan goes on the attacker side.
  /// </summary>
  public void AddAttack(int index, BARONNODE_BATTLEFIELD_ATTACK_INFO attackInfo)
  {
    if (index == 0)
    {
      this.m_xformBase1.parent.gameObject.SetActive(true);
      this.SetAttack(this.m_txtAttackerName1, this.m_txtAttackerClanName1, this.m_txtDefenderName1, this.m_txtDefenderClanName1, this.m_txtNumPoints1, this.m_xformBase1, attackInfo, this.m_playerClanName, this.m_opponentClanName);
    }
    else
    {
      if (index != 1)
        return;
      this.m_xformBase2.parent.gameObject.SetActive(true);
      this.SetAttack(this.m_txtAttackerName2, this.m_txtAttackerClanName2, this.m_txtDefenderName2, this.m_txtDefenderClanName2, this.m_txtNumPoints2, this.m_xformBase2, attackInfo, this.m_playerClanName, this.m_opponentClanName);
    }
  }

  /// <summary>
  /// Writes one attack record into a row of widgets. The caller decides which clan name goes on
  /// each side.
  /// </summary>
  private void SetAttack(
    Text txtAttackerName,
    Text txtAttackerClanName,
    Text txtDefenderName,
    Text txtDefenderClanName,
    Text txtNumPoints,
    Transform xformBase,
    BARONNODE_BATTLEFIELD_ATTACK_INFO attackInfo,
    string attackerClanName,
    string defenderClanName)
  {
    txtAttackerName.text = new string(attackInfo.szAttackerName);
    txtAttackerClanName.text = attackerClanName;
    txtDefenderName.text = new string(attackInfo.szDefenderName);
    txtDefenderClanName.text = defenderClanName;
    txtNumPoints.text = TextHelper.Display((int) attackInfo.i8NumPointsEarned);
    // A row with zero points keeps the base at a positive x scale, and any nonzero score mirrors
    // it horizontally by negating x. Using Abs makes the result the same no matter how many times
    // a row is reused: an x of -1 becomes 1 with 0 points and stays -1 with 3 points.
    if (attackInfo.i8NumPointsEarned == (byte) 0)
      xformBase.localScale = new Vector3(Mathf.Abs(xformBase.localScale.x), xformBase.localScale.y, xformBase.localScale.z);
    else
      xformBase.localScale = new Vector3(Mathf.Abs(xformBase.localScale.x) * -1f, xformBase.localScale.y, xformBase.localScale.z);
  }

  /// <summary>
  /// Only queues the entry; nothing appears until Refresh is called.
  /// </summary>
  public void AddDefense(BARONNODE_BATTLEFIELD_ATTACK_INFO defenseInfo)
  {
    this.m_defenses.Add(defenseInfo);
  }

  public void Refresh()
  {
    // Destroys each row object recorded from earlier calls before new rows are built from the
    // queued entries.
    for (int index = 0; index < this.m_defenseGameObjects.Count; ++index)
      Object.Destroy((Object) this.m_defenseGameObjects[index]);
    for (int index = 0; index < this.m_defenses.Count; ++index)
    {
      // Each clone is parented next to the template and then activated, since the template itself
      // is hidden.
      GameObject gameObject = Object.Instantiate<GameObject>(this.m_goDefenseTemplate);
      this.m_defenseGameObjects.Add(gameObject);
      gameObject.transform.parent = this.m_goDefenseTemplate.transform.parent;
      gameObject.SetActive(true);
      Text txtAttackerName = (Text) null;
      Text txtAttackerClanName = (Text) null;
      Text txtDefenderName = (Text) null;
      Text txtDefenderClanName = (Text) null;
      Text numPoints = (Text) null;
      Transform xformBase = (Transform) null;
      // Finds the clone's widgets by name. The template must contain txt_atk_player, txt_atk_clan,
      // txt_def_player, txt_def_clan, txt_score and base, because SetAttack writes into all of
      // them.
      Transform[] componentsInChildren = gameObject.GetComponentsInChildren<Transform>(true);
      for (int index1 = 0; index1 < componentsInChildren.Length; ++index1)
      {
        Transform transform = componentsInChildren[index1];
        switch (transform.name)
        {
          case "txt_atk_player":
            txtAttackerName = transform.GetComponent<Text>();
            continue;
          case "txt_atk_clan":
            txtAttackerClanName = transform.GetComponent<Text>();
            continue;
          case "txt_def_player":
            txtDefenderName = transform.GetComponent<Text>();
            continue;
          case "txt_def_clan":
            txtDefenderClanName = transform.GetComponent<Text>();
            continue;
          case "txt_score":
            numPoints = transform.GetComponent<Text>();
            continue;
          case "base":
            xformBase = transform;
            continue;
          default:
            continue;
        }
      }
      BARONNODE_BATTLEFIELD_ATTACK_INFO attackInfo = this.m_defenses[index];
      // Defenses are attacks against this player, so the clan order is swapped: the opponent clan
      // goes in the attacker column and the player's clan in the defender column.
      this.SetAttack(txtAttackerName, txtAttackerClanName, txtDefenderName, txtDefenderClanName, numPoints, xformBase, attackInfo, this.m_opponentClanName, this.m_playerClanName);
    }
  }

  private void OnClickClose()
  {
    this.Close();
  }
}
