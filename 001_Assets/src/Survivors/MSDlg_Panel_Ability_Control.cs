/*
 * Shows what it costs to upgrade one ability of a soldier and lets the player start the upgrade.
 * Setup stores the skill, prices the next level against the player's inventory, and fills in the
 * AP cost, grid icon and the current and next-level descriptions. ComputeCosts caches the six
 * costs and two flags. The click handlers read those cached values later, so Setup must run before
 * either button is pressed. When the upgrade is both allowed and affordable, the upgrade button is
 * shown and sends a train-up packet. Otherwise a look-alike disabled button is shown, and it
 * explains or opens a shop for the missing resource.
 */
using UnityEngine;
using UnityEngine.UI;
using GAME;
using BASE;
using UnityForms;

public class MSDlg_Panel_Ability_Control : MSDlg_Panel_Base_Control {
  /// <summary>
  /// Costs cached by ComputeCosts. OnBtnDisabled compares them with the inventory again to pick
  /// which shortage to report.
  /// </summary>
  private long m_currCostSC;
  private long m_currCostAmmo;
  private long m_currCostArmor;
  private long m_currCostMeds;
  private long m_currCostTnt;
  private long m_currCostRads;
  /// <summary>
  /// True only when every one of the six costs is covered by the matching inventory count.
  /// </summary>
  private bool m_bHasEnoughRes;
  private bool m_bCanLevelUp;

  public MSDlg_Skill_Control    m_msdSkillControl;
  public MSDlg_Resource_Control m_msdResourceControl;
  public Text m_txtApCost;
  public Image m_imgGrid;
  public Text m_txtDesc;
  public Text m_txtDescNext;

  public Text m_lblHeader;
  public Text m_lblNextDescHeader;

  public Button m_btnUpgrade;
  public Button m_btnDisabled;
  public Text m_lblUpgradeBtn;
  public Text m_lblUpgradeBtnDisabled;

  /// <summary>
  /// -1 until Setup runs. It is sent as the skill id in the upgrade request.
  /// </summary>
  private int m_nSkillUnique = -1;
  
  //---------------------------------------------------
  public override void Start() {
    base.Start();

    // Both buttons get listeners, but ComputeCosts keeps exactly one of them active.
    m_btnUpgrade.onClick.AddListener(OnBtnUpgrade);
    m_btnDisabled.onClick.AddListener(OnBtnDisabled);

    m_lblHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("2639");
    m_lblNextDescHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("2640");
    m_lblUpgradeBtn.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("2641");
    // Both buttons get the same label, so the player sees the same button text whether or not the
    // upgrade is possible.
    m_lblUpgradeBtnDisabled.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("2641");
  }

  //---------------------------------------------------
  public override void Update() {
    base.Update();
  }

  //---------------------------------------------------
  public override void Refresh(NkSoldierInfo solInfo) {
    // The base Refresh calls the one-argument Setup, so only the shared title block is rebuilt
    // here. Costs and descriptions keep the values from the last three-argument Setup.
    base.Refresh(solInfo);
  }

  //---------------------------------------------------
  public void Setup(NkSoldierInfo solInfo, int skillUnique, int skillLevel) {
    // Runs first because ComputeCosts reads m_nkSolInfo, which the base Setup assigns.
    base.Setup(solInfo);

    // Stored before ComputeCosts, which passes it to CanLevelUpSkill.
    m_nSkillUnique = skillUnique;
    ComputeCosts(skillLevel);

    ABILITY_INFO attackInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(skillUnique);
    m_txtApCost.text = attackInfo.m_nAPCost.ToString();
    m_imgGrid.sprite = SpriteSheetCommon.GetSpriteByGridEnum((GAME.E_ATTACK_GRID_TYPE)attackInfo.GetGridType());
    m_txtDesc.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillDESC(attackInfo.m_nSkillUnique, skillLevel, solInfo.GetPromoType());
    // Same lookup one level higher. For skillLevel 3, m_txtDesc shows level 3 and m_txtDescNext
    // shows level 4.
    m_txtDescNext.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillDESC(attackInfo.m_nSkillUnique, skillLevel + 1, solInfo.GetPromoType());
  }

  //---------------------------------------------------
  private void ComputeCosts(int skillLevel) {
    m_bCanLevelUp = m_nkSolInfo.CanLevelUpSkill(m_nSkillUnique);

    m_currCostSC = m_nkSolInfo.GetSoftCurrencyCostForSkillLevel(skillLevel);
    m_nkSolInfo.GetResCostForSkillLevel(skillLevel, out m_currCostAmmo, out m_currCostArmor, out m_currCostMeds, out m_currCostTnt, out m_currCostRads);

    // Starts true and any single shortfall clears it. There is no early exit, so all six costs are
    // compared. Example: an ammo cost of 50 against 40 in stock sets it false even if everything
    // else is covered.
    m_bHasEnoughRes = true;

    if(m_currCostSC > NkUserInventory.GetInstance().GetItemCnt(78007)) {
      m_bHasEnoughRes = false;
    }
    if(m_currCostAmmo > NkUserInventory.GetInstance().GetItemCnt(40001)) {
      m_bHasEnoughRes = false;
    }
    if(m_currCostArmor > NkUserInventory.GetInstance().GetItemCnt(40002)) {
      m_bHasEnoughRes = false;
    }
    if(m_currCostMeds > NkUserInventory.GetInstance().GetItemCnt(40003)) {
      m_bHasEnoughRes = false;
    }
    if(m_currCostTnt > NkUserInventory.GetInstance().GetItemCnt(40004)) {
      m_bHasEnoughRes = false;
    }
    if(m_currCostRads > NkUserInventory.GetInstance().GetItemCnt(40005)) {
      m_bHasEnoughRes = false;
    }

    // The last argument is the inverse flag, meaning "not enough resources", and it is passed to
    // the resource display.
    m_msdResourceControl.Setup(m_currCostSC, m_currCostAmmo, m_currCostArmor, m_currCostMeds, m_currCostTnt, m_currCostRads, m_bHasEnoughRes == false);

    // Requires both conditions. The two SetActive calls use opposite values, so exactly one button
    // is visible.
    bool showUpgradeBtn = m_bHasEnoughRes && m_bCanLevelUp;
    m_btnUpgrade.gameObject.SetActive(showUpgradeBtn);
    m_btnDisabled.gameObject.SetActive(showUpgradeBtn == false);
  }

  //---------------------------------------------------
  private void OnBtnUpgrade() {
    PROTOCOL.GAME.GS_SOLDIER_TRAINUP_REQ solUpgradeReq = new PROTOCOL.GAME.GS_SOLDIER_TRAINUP_REQ();
    solUpgradeReq.i64SolID = m_nkSolInfo.GetSolID();
    solUpgradeReq.i32SkillUnique = m_nSkillUnique;
    // The target level is read from the soldier at click time and raised by one. It is not the
    // skillLevel passed to Setup.
    solUpgradeReq.i32SkillLevel = m_nkSolInfo.GetBattleSkillLevelFromUnique(m_nSkillUnique) + 1;
    PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_SOLDIER_TRAINUP_REQ, solUpgradeReq);
  }

  //---------------------------------------------------
  private void OnBtnDisabled() {
    // A blocked level-up takes priority. If the soldier also lacks resources, only this notice
    // appears and no shop opens.
    if(m_bCanLevelUp == false) {
      Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6005"), SYSTEM_MESSAGE_TYPE.INFO_MESSAGE);
      return;
    }
    
    if(m_bHasEnoughRes == false) {
      // The else-if chain reports only the first shortage, in the order soft currency, ammo,
      // armor, meds, TNT, rads. Soft currency uses the SC shop type and the other five use the
      // supplies type. Each call passes the item id, the current count and the needed amount.
      Shop_LowCurrency_UGUI shopLowCurrency = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
      if(m_currCostSC > NkUserInventory.GetInstance().GetItemCnt(78007)) {
        shopLowCurrency.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SC, 78007, NkUserInventory.GetInstance().GetItemCnt(78007), m_currCostSC);
      }
      else if(m_currCostAmmo > NkUserInventory.GetInstance().GetItemCnt(40001)) {
        shopLowCurrency.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SUPPLIES, 40001, NkUserInventory.GetInstance().GetItemCnt(40001), m_currCostAmmo);
      }
      else if(m_currCostArmor > NkUserInventory.GetInstance().GetItemCnt(40002)) {
        shopLowCurrency.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SUPPLIES, 40002, NkUserInventory.GetInstance().GetItemCnt(40002), m_currCostArmor);
      }
      else if(m_currCostMeds > NkUserInventory.GetInstance().GetItemCnt(40003)) {
        shopLowCurrency.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SUPPLIES, 40003, NkUserInventory.GetInstance().GetItemCnt(40003), m_currCostMeds);
      }
      else if(m_currCostTnt > NkUserInventory.GetInstance().GetItemCnt(40004)) {
        shopLowCurrency.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SUPPLIES, 40004, NkUserInventory.GetInstance().GetItemCnt(40004), m_currCostTnt);
      }
      else if(m_currCostRads > NkUserInventory.GetInstance().GetItemCnt(40005)) {
        shopLowCurrency.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SUPPLIES, 40005, NkUserInventory.GetInstance().GetItemCnt(40005), m_currCostRads);
      }
    }
  }
}
