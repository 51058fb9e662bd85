/*
 * Runs the warehouse upgrade popup. InitializeComponent loads the prefab and fetches its controls,
 * and SetComponent then wires the buttons and fills the fixed labels, so it relies on m_controls
 * already being set. Each frame, Update recomputes the level and protection values, the cost,
 * which upgrade button is shown and the owned soft currency, all read live from the character
 * info, the base table and the inventory. Clicking upgrade disables the button, records a purchase
 * request and sends an upgrade packet; the button stays disabled until OnUpgradeSuccess turns it
 * back on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityForms;
using PROTOCOL;
using PROTOCOL.GAME;
using GAME;

public class WarehouseUpgradeDlg_UGUI : Form_UGUI
{
	private WarehouseUpgradeDlg_Controls m_controls = null;

	public override void InitializeComponent()
	{
		ShowSceneType = FormsManager.FORM_TYPE_MAIN;

        InstantiatePanel("Mobile/GUI/Main/Warehouse_upgrade", FormLayer_UGUI.MAIN);
		m_controls = Panel.GetComponent<WarehouseUpgradeDlg_Controls>();
	}

	public override void SetComponent()
	{
		// 닫기
		m_controls.m_btnClose.onClick.AddListener(OnClickClose);

		// 고철
		m_controls.m_btnSoftCurrency.onClick.AddListener(OnClickSoftCurrency);

        // 업그레이드
        m_controls.m_btnUpgrade.onClick.AddListener(OnClickUpgrade);
		m_controls.m_btnUpgradeDisabled.onClick.AddListener(OnClickUpgradeDisabled);

        // 텍스트
        m_controls.m_lblHeader.text                = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33330");
        m_controls.m_lblBody.text                  = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33331");
        m_controls.m_lblWarehouseLevel.text        = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33332");
        m_controls.m_lblProtectedResources.text    = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33333");
        m_controls.m_lblMaxLevelReachedHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33334");
        m_controls.m_lblMaxLevelReachedBody.text   = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33335");

        UpdateSoftCurrency();
	}

	private void OnClickClose()
	{
		Close();
	}

	private void OnClickSoftCurrency()
	{
		// Opens the low-currency mini shop for soft currency with the owned amount and a required
		// amount of 0.
		Shop_LowCurrency_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
        form.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SC, MONEY_BASIC_IDX.ePRIME_MONEY_SOFTCURRENCY, NkUserInventory.GetInstance().Get_First_ItemCnt(MONEY_BASIC_IDX.ePRIME_MONEY_SOFTCURRENCY), 0);
	}

	private void OnClickUpgrade()
	{
        // 타이밍이슈로 인해 이벤트가 겹쳐서 날라올수 있으니 더블클릭방지
        m_controls.m_btnUpgrade.enabled = false;

        int upgradeCost  = GetUpgradeCost();
        long softCurrency = NkUserInventory.instance.Get_First_ItemCnt(MONEY_BASIC_IDX.ePRIME_MONEY_SOFTCURRENCY);
		// The purchase is recorded with the StateTracker before the packet goes out, using the
		// balance and cost as they are at the moment of the click.
		NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_WAREHOUSE_UPGRADE, softCurrency, upgradeCost, (int)MONEY_BASIC_IDX.ePRIME_MONEY_SOFTCURRENCY, "player_warehouse", false, false, false);

		// 창고 업그레이드 요청
		GS_WAREHOUSE_UPGRADE_REQ packet = new GS_WAREHOUSE_UPGRADE_REQ();
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_WAREHOUSE_UPGRADE_REQ, packet);
	}

	private void OnClickUpgradeDisabled()
	{
		// At max level this shows a notice; below max with too little currency it opens the shop
		// with the upgrade cost as the required amount; otherwise the click does nothing.
		if (IsAtMaxLevel())
		{
			Main_UI_SystemMessage_UGUI.ADDMessage( NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5778"), SYSTEM_MESSAGE_TYPE.QUEST_MESSAGE );
		}
		else if ( !CanAffordToUpgrade() )
		{
			Shop_LowCurrency_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
            form.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SC, MONEY_BASIC_IDX.ePRIME_MONEY_SOFTCURRENCY, NkUserInventory.GetInstance().Get_First_ItemCnt(MONEY_BASIC_IDX.ePRIME_MONEY_SOFTCURRENCY), GetUpgradeCost());
		}
	}

	/// <summary>
	/// Runs every frame, so the popup follows level, table and currency changes without any
	/// explicit refresh.
	/// </summary>
	public override void Update()
	{
		UpdateUpgradeValues();
		UpdateUpgradeButton();
		UpdateSoftCurrency();
		base.Update();
	}

	private bool IsAtMaxLevel()
	{
		NrMyCharInfo charInfo         = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		short        currentLevel     = (short)charInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_LEVEL);
		// A stored level of 0 or less counts as level 1; the same rule is repeated in
		// GetUpgradeCost and UpdateUpgradeValues.
		currentLevel = (currentLevel <= 0) ? (short)1 : currentLevel;
		// The warehouse is capped by the character's own level: a warehouse at level 5 with a
		// character at level 5 is at max.
		return (currentLevel >= charInfo.GetLevel());
	}

	private int GetUpgradeCost()
	{
 		NrMyCharInfo charInfo     = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		short        currentLevel = (short)charInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_LEVEL);
		currentLevel = (currentLevel <= 0) ? (short)1 : currentLevel;
		// At max level the cost is looked up for the current level, not the next one.
		short nextLevel = IsAtMaxLevel() ? currentLevel : (short)(currentLevel + 1);

		// If the table has no row for the level, int.MaxValue is returned, so CanAffordToUpgrade
		// is false for any balance.
		int upgradeCost = int.MaxValue;
		WAREHOUSE_LEVEL_INFO nextInfo = NrTSingleton<NrBaseTableManager>.Instance.GetWarehouseInfo(nextLevel);
		if (nextInfo != null)
		{
			upgradeCost = nextInfo.GetUpgradeCost();
		}
		return upgradeCost;
	}

	private bool CanAffordToUpgrade()
	{
		int upgradeCost  = GetUpgradeCost();
		int softCurrency = NkUserInventory.GetInstance().Get_First_ItemCnt(MONEY_BASIC_IDX.ePRIME_MONEY_SOFTCURRENCY);
		// Affordable when the balance is at least the cost: 500 owned against a cost of 500 is
		// enough.
		return (softCurrency >= upgradeCost);
	}

	private void UpdateUpgradeValues()
	{
		NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		short currentLevel    = (short)charInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_LEVEL);
		currentLevel = (currentLevel <= 0) ? (short)1 : currentLevel;

		WAREHOUSE_LEVEL_INFO currentInfo = NrTSingleton<NrBaseTableManager>.Instance.GetWarehouseInfo(currentLevel);
		if (currentInfo != null)
		{
			m_controls.m_txtCurrentLevel.text = TextHelper.Display(currentLevel);
			m_controls.m_txtCurrentProtection.text = string.Format("{0}%", currentInfo.GetProtectionPercent());
		}

		// When the table has no row for the next level, the next-level, next-protection and cost
		// texts are not updated and keep whatever they showed before.
		short nextLevel = (short)(currentLevel + 1);
		WAREHOUSE_LEVEL_INFO nextInfo = NrTSingleton<NrBaseTableManager>.Instance.GetWarehouseInfo(nextLevel);
		if (nextInfo != null)
		{
			m_controls.m_txtNextLevel.text = TextHelper.Display(nextLevel);
			m_controls.m_txtNextProtection.text = string.Format("{0}%", nextInfo.GetProtectionPercent());
			m_controls.m_txtUpgradeCost.text = TextHelper.Display(nextInfo.GetUpgradeCost());
			m_controls.m_txtUpgradeDisabledCost.text = TextHelper.Display(nextInfo.GetUpgradeCost());
		}
	}

	private void UpdateUpgradeButton()
	{
		bool canAfford = CanAffordToUpgrade();
		// Only one of the two upgrade buttons is active at a time; the max-level overlay is set
		// separately and can show on top of either.
		m_controls.m_btnUpgrade.         gameObject.SetActive(canAfford);
		m_controls.m_btnUpgradeDisabled. gameObject.SetActive(!canAfford);

 		bool isAtMaxLevel = IsAtMaxLevel();
		m_controls.m_goMaxLevelReached.    SetActive(isAtMaxLevel);
	}

	private void UpdateSoftCurrency()
	{
		int softCurrency = NkUserInventory.GetInstance().Get_First_ItemCnt(MONEY_BASIC_IDX.ePRIME_MONEY_SOFTCURRENCY);
		m_controls.m_txtOwnedSoftCurrency.text = TextHelper.Display(softCurrency);
	}

	// Callback 함수들
	public void OnUpgradeSuccess()
	{
        // 업글 버튼 다시 활성화
        m_controls.m_btnUpgrade.enabled = true;
	}
}
