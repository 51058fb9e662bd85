/*
 * Presents an upgrade dialog for base entity type 2 showing the current and next level, capacities
 * at both levels, owned amounts and the next level's costs. Either a live or a disabled upgrade
 * button is shown. The static CanUpgradeVault picks which one by comparing seven inventory counts
 * with the next level's costs and the current level with a cap. InitializeComponent must run
 * before SetComponent, which binds the buttons, sets fixed labels and fills the data. The live
 * button sends the upgrade request; the disabled one opens the low-currency shop for the first
 * shortfall it finds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityForms;

public class PlayerVaultUpgradeDlg_UGUI : Form_UGUI
{
    private PlayerVaultUpgradeDlg_Controls m_controls;

    public PlayerVaultUpgradeDlg_UGUI()
    {

    }

    /// <summary>
    /// Returns false if any of the seven owned counts is below its matching next-level cost, or if
    /// the current level has reached the lesser of the player level and the entity's max level.
    /// Example: player level 10 and max level 15 give a cap of 10, so current level 10 returns
    /// false, while current level 9 with every cost covered returns true.
    /// </summary>
    public static bool CanUpgradeVault()
    {
        NrMyCharInfo kMyChar = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        NkBaseEntityList kBaseEntityInfo = kMyChar.GetBaseEntityList();
        NkBaseEntityInfo kVaultInfo = kBaseEntityInfo.GetEntityInfo(2);

        int currentLevel = kVaultInfo.m_kBase.nLevel;
        int nextLevel = currentLevel + 1;
        // Costs come from the row for currentLevel + 1, the level the upgrade would reach.
        ENTITY_INFO kEntityInfo = NrTSingleton<NrBaseTableManager>.Instance.GetEntityInfo(2, currentLevel + 1);

        int costCash = kEntityInfo.GetCostSoftCurrency();
        int costSupply = kEntityInfo.GetCostHardCurrency();
        int costAmmo = kEntityInfo.GetCostResource1();
        int costArmor = kEntityInfo.GetCostResource2();
        int costMeds = kEntityInfo.GetCostResource3();
        int costExplosive = kEntityInfo.GetCostResource4();
        int costRads = kEntityInfo.GetCostResource5();

        long cash = NkUserInventory.GetInstance().Get_First_ItemCnt(78007);
        long supply = NkUserInventory.GetInstance().Get_First_ItemCnt(70000);
        long ammo = NkUserInventory.GetInstance().Get_First_ItemCnt(40001);
        long armor = NkUserInventory.GetInstance().Get_First_ItemCnt(40002);
        long meds = NkUserInventory.GetInstance().Get_First_ItemCnt(40003);
        long explosive = NkUserInventory.GetInstance().Get_First_ItemCnt(40004);
        long rads = NkUserInventory.GetInstance().Get_First_ItemCnt(40005);

        // A single shortfall in any one resource blocks the upgrade; each int cost is widened to
        // long for the comparison.
        if(cash < costCash || supply < costSupply || ammo < costAmmo || armor < costArmor || meds < costMeds || explosive < costExplosive || rads < costRads)
        {
            return false;
        }

        int CCPlayerLevel = kMyChar.GetLevel();
        int maxEntityLevel = NrTSingleton<NrBaseEntityInfoManager>.Instance.GetBaseEntityMaxLevel(2);
        int result = Mathf.Min(CCPlayerLevel, maxEntityLevel);

        // Checked only after the costs pass, so an affordable upgrade still fails here once the
        // level cap is reached.
        if(currentLevel >= result)
        {
            return false;
        }

        return true;
    }

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Main/Vault_Upgrade", FormLayer_UGUI.MAIN);
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;

        m_controls = Panel.GetComponent<PlayerVaultUpgradeDlg_Controls>();
    }

    public override void SetComponent()
    {
        m_controls.m_btnClose.onClick.AddListener(OnClickClose);
        m_controls.m_btnUpgrade.onClick.AddListener(OnClickUpgrade);
        m_controls.m_btnUpgradeDisabled.onClick.AddListener(OnClickUpgradeDisabled);
        m_controls.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33030");
        m_controls.m_txtBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33031");
        m_controls.m_lblResource.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33032");
        m_controls.m_lblResourcesRequired.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33035");
        m_controls.m_lblUpgradeButton.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33036");
        // SetData runs once here, after the listeners and fixed labels are in place, so the
        // figures reflect the state at that moment.
        SetData();
    }

    private void OnClickClose()
    {
        Close();
    }

    private void OnClickUpgrade()
    {
        // Only the entity type is sent, and affordability is not rechecked here; this button is
        // active only when CanUpgradeVault returned true during SetData.
        PROTOCOL.GAME.GS_BASE_ENTITY_UPGRADE_REQ scItemShopBuy = new PROTOCOL.GAME.GS_BASE_ENTITY_UPGRADE_REQ();
        scItemShopBuy.nEntityType = 2;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_BASE_ENTITY_UPGRADE_REQ, scItemShopBuy);
        Close();
    }

    private void OnClickUpgradeDisabled()
    {
        // Repeats the cost and count lookups of CanUpgradeVault, then sets up the shop for the
        // first shortfall, checked in order: cash, then supply.
        NrMyCharInfo kMyChar = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        NkBaseEntityList kBaseEntityInfo = kMyChar.GetBaseEntityList();
        NkBaseEntityInfo kVaultInfo = kBaseEntityInfo.GetEntityInfo(2);

        int currentLevel = kVaultInfo.m_kBase.nLevel;
        int nextLevel = currentLevel + 1;
        ENTITY_INFO kEntityInfo = NrTSingleton<NrBaseTableManager>.Instance.GetEntityInfo(2, currentLevel + 1);
       
        int costCash = kEntityInfo.GetCostSoftCurrency();
        int costSupply = kEntityInfo.GetCostHardCurrency();
        int costAmmo = kEntityInfo.GetCostResource1();
        int costArmor = kEntityInfo.GetCostResource2();
        int costMeds = kEntityInfo.GetCostResource3();
        int costExplosive = kEntityInfo.GetCostResource4();
        int costRads = kEntityInfo.GetCostResource5();

        long cash = NkUserInventory.GetInstance().Get_First_ItemCnt(78007);
        long supply = NkUserInventory.GetInstance().Get_First_ItemCnt(70000);
        long ammo = NkUserInventory.GetInstance().Get_First_ItemCnt(40001);
        long armor = NkUserInventory.GetInstance().Get_First_ItemCnt(40002);
        long meds = NkUserInventory.GetInstance().Get_First_ItemCnt(40003);
        long explosive = NkUserInventory.GetInstance().Get_First_ItemCnt(40004);
        long rads = NkUserInventory.GetInstance().Get_First_ItemCnt(40005);
        
        // The form is loaded before the branches, so every branch configures an already loaded
        // form.
        Shop_LowCurrency_UGUI _minishop = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;

        if(cash < costCash)
        {
            // Passes the item ID, owned count and required count; for example, owning 300 against
            // a cost of 500 passes 300 and 500.
            _minishop.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SC, 78007, cash, costCash);
        }
        else if(supply < costSupply)
        {
            _minishop.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_HC, 70000, supply, costSupply);
        }
        else
        {
            // Any other case, including a shortfall in one of the five remaining resources, uses
            // the supplies type with item 40001 and zero counts.
            _minishop.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SUPPLIES, 40001, 0, 0);
        }
    }  

    /// <summary>
    /// Fills every dynamic text from the entity's current level, the capacity rows at that level
    /// and the next, the inventory and the next level's costs, then shows exactly one of the two
    /// upgrade buttons.
    /// </summary>
    private void SetData()
    {
        NrMyCharInfo kMyChar = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        NkBaseEntityList kBaseEntityInfo = kMyChar.GetBaseEntityList();
        NkBaseEntityInfo kVaultInfo = kBaseEntityInfo.GetEntityInfo(2);

        int currentLevel = kVaultInfo.m_kBase.nLevel;
        int nextLevel = currentLevel + 1;

        string currentText = string.Empty;
        // The array passes the interface text, a key and its value, and the finished text comes
        // back through currentText by ref.
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref currentText, new object[] 
                                                                         { NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33033"), "CurrentLevel", currentLevel.ToString()});

        m_controls.m_txtCurrentLevel.text = currentText;

        string nextText = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref nextText, new object[]
        { NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33034"), "NextLevel", nextLevel.ToString() });

        m_controls.m_txtNextLevel.text = nextText;

        // Capacities are read for currentLevel and nextLevel; for example, level 3 shows the level
        // 3 and level 4 rows side by side.
        VAULT_INFO kVaultBefore = NrTSingleton<NrBaseTableManager>.Instance.GetVaultInfo(currentLevel);
        m_controls.m_txtCashBefore.text = TextHelper.Display(kVaultBefore.GetCapacitySoftCurrency());
        m_controls.m_txtResourcesBefore.text = TextHelper.Display(kVaultBefore.GetCapacityResource1());
        m_controls.m_txtRadsBefore.text = TextHelper.Display(kVaultBefore.GetCapacityResource5());

        VAULT_INFO kVaultAfter = NrTSingleton<NrBaseTableManager>.Instance.GetVaultInfo(nextLevel);
        m_controls.m_txtCashAfter.text = TextHelper.Display(kVaultAfter.GetCapacitySoftCurrency());
        m_controls.m_txtResourcesAfter.text = TextHelper.Display(kVaultAfter.GetCapacityResource1());
        m_controls.m_txtRadsAfter.text = TextHelper.Display(kVaultAfter.GetCapacityResource5());

        long cash = NkUserInventory.GetInstance().Get_First_ItemCnt(78007);
        long supply = NkUserInventory.GetInstance().Get_First_ItemCnt(70000);
        long ammo = NkUserInventory.GetInstance().Get_First_ItemCnt(40001);
        long armor = NkUserInventory.GetInstance().Get_First_ItemCnt(40002);
        long meds = NkUserInventory.GetInstance().Get_First_ItemCnt(40003);
        long explosive = NkUserInventory.GetInstance().Get_First_ItemCnt(40004);
        long rads = NkUserInventory.GetInstance().Get_First_ItemCnt(40005);

        m_controls.m_txtCashOwned.text = TextHelper.Display(cash);
        m_controls.m_txtAmmoOwned.text = TextHelper.Display(ammo);
        m_controls.m_txtArmorOwned.text = TextHelper.Display(armor);
        m_controls.m_txtMedsOwned.text = TextHelper.Display(meds);
        m_controls.m_txtExplosivesOwned.text = TextHelper.Display(explosive);
        m_controls.m_txtRadsOwned.text = TextHelper.Display(rads);

        ENTITY_INFO kEntityInfo = NrTSingleton<NrBaseTableManager>.Instance.GetEntityInfo(2, currentLevel + 1);

        int costCash = kEntityInfo.GetCostSoftCurrency();
        int costSupply = kEntityInfo.GetCostHardCurrency();
        int costAmmo = kEntityInfo.GetCostResource1();
        int costArmor = kEntityInfo.GetCostResource2();
        int costMeds = kEntityInfo.GetCostResource3();
        int costExplosive = kEntityInfo.GetCostResource4();
        int costRads = kEntityInfo.GetCostResource5();

        m_controls.m_txtCashRequired.text = TextHelper.Display(costCash);
        m_controls.m_txtAmmoRequired.text = TextHelper.Display(costAmmo);
        m_controls.m_txtArmorRequired.text = TextHelper.Display(costArmor);
        m_controls.m_txtMedsRequired.text = TextHelper.Display(costMeds);
        m_controls.m_txtExplosivesRequired.text = TextHelper.Display(costExplosive);
        m_controls.m_txtRadsRequired.text = TextHelper.Display(costRads);

        // The two buttons are toggled as a pair so exactly one is visible, and the disabled one
        // still takes clicks and routes them to the shop.
        if(!CanUpgradeVault())
        {
            m_controls.m_btnUpgrade.gameObject.SetActive(false);
            m_controls.m_btnUpgradeDisabled.gameObject.SetActive(true);
        }
        else
        {
            m_controls.m_btnUpgrade.gameObject.SetActive(true);
            m_controls.m_btnUpgradeDisabled.gameObject.SetActive(false);
        }
    }
}
