/*
 * Shows a confirmation dialog for buying a shop bundle: it lists the bundle's contents, shows only
 * the price button that matches the item's currency, and sends a trade-check request when the
 * player confirms. InitializeComponent loads the panel, and SetComponent then caches its child
 * widgets and wires the buttons. SetItem must run before the buttons do anything, because
 * PurchaseItem returns early while m_purchaseItem is null. SetItem stores the item and purchase
 * source that PurchaseItem and ShowReceivedLoot later read. After a purchase, ShowReceivedLoot
 * either opens a separate completion dialog or fills the six reward slots on this panel, and
 * closing the dialog restores the main HUD.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using inapp;
using System.Collections.Generic;
using PROTOCOL;

public class Shop_Confirm_Purchase_Bundle_UGUI : Form_UGUI
{
    private Button m_btnClose;

    private Text m_txtHeader;
	private Text	m_txtBundleHeader;

    private Text m_txtItemName;
    private Text m_txtItemDesc;
    private RawImage m_imItemImage;

    private Button m_btnConfirmSC;
    private Button m_btnConfirmHC;
    private Button m_btnConfirmCash;

    private Text m_txtCostSC;
    private Text m_txtCostHC;
    private Text m_txtCostCash;

    private VerticalLayoutGroup m_vlgPackageList;
    private GameObject m_goPackageItemTemplate;

    /// <summary>
    /// Holds the enum's _COUNT value until SetItem replaces it; PurchaseItem forwards whatever
    /// value is held here to the state tracker.
    /// </summary>
    eShopPurchaseSource m_shopPurchaseSource = eShopPurchaseSource.eShopPurchaseSource_COUNT;

    private Text m_txtReceivedItemsComplete;
    private GameObject m_goReceivedHeading;
    /// <summary>
    /// Six reward slots, filled from the "received" panel in SetComponent; ShowYouObtainedUI stops
    /// placing rewards once all six are used.
    /// </summary>
    private GameObject[] m_goReceivedItems = new GameObject[6];

    /// <summary>
    /// Null until SetItem runs; PurchaseItem checks for null, but ShowReceivedLoot and
    /// ShowYouObtainedUI read it directly, so they need SetItem to have run first.
    /// </summary>
    private ITEM_MALL_ITEM m_purchaseItem;

    public override void InitializeComponent()
    {

        InstantiatePanel("Mobile/GUI/Shop/Bundle_Confirm", FormLayer_UGUI.MAIN);
    }

    public override void SetComponent()
    {
        // Passing true includes inactive children, so hidden parts such as the "received" panel
        // are still found; the panel's own transform is in the array too. Children are matched by
        // name alone, so if two children share a name, the later one overwrites the cached fields.
        Transform[] childTransforms = Panel.GetComponentsInChildren<Transform>(true);
        foreach (Transform trans in childTransforms)
        {
            switch(trans.name)
            {
                case "received":
                    {
                        m_txtReceivedItemsComplete = trans.Find("txt_tap").GetComponent<Text>();
                        m_txtReceivedItemsComplete.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop("10202");


                        // Tapping anywhere on the received-items panel closes the whole dialog.
                        trans.GetComponent<Button>().onClick.AddListener(Close);

                        m_goReceivedHeading = trans.gameObject;
                        for (int i = 0; i < 6; i++)
                        {
                            // Array slots are 0-based but the prefab names are 1-based, so slot 0
                            // maps to item_template_1 and slot 5 to item_template_6.
                            m_goReceivedItems[i] = trans.Find(string.Format("spoils/item_template_{0}", i + 1)).gameObject;
                        }
                        
                    }
                    break;

                case "content":
                    {
                        m_txtHeader = trans.Find("header/txt_header").GetComponent<Text>();
						m_txtBundleHeader = trans.Find("bundle_header/txt").GetComponent<Text>();

                        m_txtItemName = trans.Find("msk/name_txt").GetComponent<Text>();
                        m_txtItemDesc = trans.Find("msk/desc_txt").GetComponent<Text>();
                        m_imItemImage = trans.Find("msk/art").GetComponent<RawImage>();
                        m_vlgPackageList = trans.Find("ScrollView/Content_Panel").GetComponent<VerticalLayoutGroup>();
                        m_goPackageItemTemplate = trans.Find("ScrollView/Content_Panel/item").gameObject;
                        m_btnClose = trans.Find("header/close/btn_close").GetComponent<Button>();
                    }
                    break;

                case "buttons":
                    {
                        m_btnConfirmSC = trans.Find("btn_sc").GetComponent<Button>();
                        m_btnConfirmHC = trans.Find("btn_hc").GetComponent<Button>();
                        m_btnConfirmCash = trans.Find("btn_cash").GetComponent<Button>();
                        m_txtCostSC = trans.Find("btn_sc/btn_txt").GetComponent<Text>();
                        m_txtCostHC = trans.Find("btn_hc/btn_txt").GetComponent<Text>();
                        m_txtCostCash = trans.Find("btn_cash/btn_txt").GetComponent<Text>();
                    }
                    break;
            }
        }

		// This runs after the loop and relies on a child named "content" having been found;
		// otherwise m_txtBundleHeader is still null here.
		m_txtBundleHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop("30000");

        // The template should not be displayed
        m_goPackageItemTemplate.gameObject.SetActive(false);
        // Resets the source so a reused dialog does not carry over the previous caller's value
        // before SetItem runs.
        m_shopPurchaseSource = eShopPurchaseSource.eShopPurchaseSource_COUNT;

        m_btnClose.onClick.AddListener(Close);
        // All three confirm buttons share one handler; SetItem leaves only one of them visible,
        // and PurchaseItem decides what to do from the item's money type rather than from which
        // button was pressed.
        m_btnConfirmSC.onClick.AddListener(PurchaseItem);
        m_btnConfirmHC.onClick.AddListener(PurchaseItem);
        m_btnConfirmCash.onClick.AddListener(PurchaseItem);
    }

	public override void OnClose ()
	{
		// The base close runs first; then the main HUD is shown again and told it has returned
		// from a dialog, but only if that form exists.
		base.OnClose ();

		Main_HUD_Dlg_UGUI main = FormsManager_UGUI.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
		if(main != null)
		{
			main.Show();
			main.ReturnFromDlg();
		}
	}


    public void SetItem(ITEM_MALL_ITEM itemMallInfo, eShopPurchaseSource shopPurchaseSource)
    {
        m_shopPurchaseSource = shopPurchaseSource;
        m_purchaseItem = itemMallInfo;

        // When the item has a pricing table, the price comes from the step at the player's current
        // buy count; otherwise the flat m_nPrice is used. PurchaseItem repeats this lookup, so the
        // shown price and the requested price match as long as the buy count does not change in
        // between.
        PRICING_TABLE_INFO pricingInfo = NrTSingleton<NrBaseTableManager>.Instance.GetPricingTableInfo(m_purchaseItem.m_nPriceTableID);
        int buyCount = NrTSingleton<ItemMallItemManager>.Instance.GetBuyCount(m_purchaseItem.m_Idx);

        m_txtHeader.text = NrTSingleton<ItemMallItemManager>.Instance.Get_ItemName(m_purchaseItem.m_strTextKey);
        m_txtItemName.text = NrTSingleton<ItemMallItemManager>.Instance.Get_ItemName(m_purchaseItem.m_strTextKey);
        m_txtItemDesc.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop(m_purchaseItem.m_strDescKey);

        // Reuses an existing ItemTexture_UGUI if one is present, so calling SetItem again does not
        // add a second component to the same object.
        ItemTexture_UGUI t = m_imItemImage.gameObject.GetComponent<ItemTexture_UGUI>();
        if (t == null)
        {
            t = m_imItemImage.gameObject.AddComponent<ItemTexture_UGUI>();
        }
        t.SetGachaPanelImageTexture(m_purchaseItem.m_strImg);

        // Each listed money type turns on exactly one confirm button and writes its cost label. A
        // money type not listed here leaves the buttons as they were.
        switch ((GAME.eITEMMALL_MONEY_TYPE)itemMallInfo.m_nMoneyType)
        {
            case GAME.eITEMMALL_MONEY_TYPE.CASH:
                {
                    m_btnConfirmSC.gameObject.SetActive(false);
                    m_btnConfirmHC.gameObject.SetActive(false);
                    m_btnConfirmCash.gameObject.SetActive(true);

                    // Cash prices are stored in hundredths, so 1999 becomes 19.99, and {0:C2}
                    // formats it as currency with two decimals under the current culture.
                    float price = (float)m_purchaseItem.m_nPrice / 100.0f;
                    if (pricingInfo != null)
                    {
                        int discountedCash = pricingInfo.GetPriceByLevelIndex(buyCount);
                        price = (float)discountedCash / 100.0f;
                    }
                    m_txtCostCash.text = string.Format("{0:C2}", price);
                }
                break;
            case GAME.eITEMMALL_MONEY_TYPE.HEART:
                {
                    m_btnConfirmSC.gameObject.SetActive(false);
                    m_btnConfirmHC.gameObject.SetActive(true);
                    m_btnConfirmCash.gameObject.SetActive(false);

                    long price = m_purchaseItem.m_nPrice;
                    if (pricingInfo != null)
                    {
                        price = pricingInfo.GetPriceByLevelIndex(buyCount);
                    }
                    m_txtCostHC.text = price.ToString();
                }
                break;
            case GAME.eITEMMALL_MONEY_TYPE.GOLD:
                {
                    m_btnConfirmSC.gameObject.SetActive(true);
                    m_btnConfirmHC.gameObject.SetActive(false);
                    m_btnConfirmCash.gameObject.SetActive(false);

                    long price = m_purchaseItem.m_nPrice;
                    if (pricingInfo != null)
                    {
                        price = pricingInfo.GetPriceByLevelIndex(buyCount);
                    }
                    m_txtCostSC.text = price.ToString();
                }
                break;
            case GAME.eITEMMALL_MONEY_TYPE.COIN:
                {
                    // COIN reuses the soft-currency button and swaps its icon for the sprite of
                    // item unique 70001, the same unique PurchaseItem counts for COIN purchases.
                    Image buttonImage = m_btnConfirmSC.transform.Find("btn_icon").GetComponent<Image>();
                    buttonImage.sprite = SpriteSheetCommon.GetSpriteByItemUnique(70001);

                    m_btnConfirmSC.gameObject.SetActive(true);
                    m_btnConfirmHC.gameObject.SetActive(false);
                    m_btnConfirmCash.gameObject.SetActive(false);

                    long price = m_purchaseItem.m_nPrice;
                    if (pricingInfo != null)
                    {
                        price = pricingInfo.GetPriceByLevelIndex(buyCount);
                    }
                    m_txtCostSC.text = price.ToString();
                }
                break;
        }


		// The bundle's contents come from the loot amount list stored under the item's loot table
		// unique.
		List<GAME.LOOT_TABLE_AMOUNT_INFO> lootInfo = NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts[m_purchaseItem.m_nLootTableUnique];

        for (int i = 0; i < lootInfo.Count; ++i)
        {
            // Entries with zero or negative amounts are skipped before a clone is made, so they
            // never reach the list.
            if (lootInfo[i].i32Amount <= 0)
            {
                continue;
            }

            // The row is cloned before its reward type is known; if no name is found for it below,
            // the clone is destroyed.
            GameObject packageItem = Instantiate<GameObject>(m_goPackageItemTemplate);
            string strItemName = string.Empty;
            string strItemKindName = string.Empty;
            string strItemDescription = string.Empty;
            int characterKind = 0;

            switch(lootInfo[i].i8ItemType)
            {
                case (int)GAME.eLOOT_REWARD_TYPE.KIND_ITEM: //1
                    {
                        // The item's name, kind name and description are returned through the ref
                        // parameters; only the name decides whether the row is kept.
                        SpriteSheetCommon.GetItemTooltipStrings((int)lootInfo[i].i64ItemId, ref strItemKindName, ref strItemName, ref strItemDescription);
                        // Item ids from 9100 to 9400 inclusive use the enhancement-material
                        // texture, and every other item id uses a sprite from the sprite sheet.
                        if ((lootInfo[i].i64ItemId >= 9100L) && (lootInfo[i].i64ItemId <= 9400L))
                        {
                            packageItem.transform.FindChild("reward/enhancement").gameObject.SetActive(true);
                            t = packageItem.transform.FindChild("reward/enhancement").GetComponent<ItemTexture_UGUI>();
                            if (t == null)
                            {
                                t = packageItem.transform.FindChild("reward/enhancement").gameObject.AddComponent<ItemTexture_UGUI>();
                            }
                            t.SetEnhanceMaterialImageTexture((int)lootInfo[i].i64ItemId);
                        }
                        else
                        {
                            packageItem.transform.FindChild("reward/spoil").gameObject.SetActive(true);

                            Image img = packageItem.transform.FindChild("reward/spoil").GetComponent<Image>();
                            img.sprite = SpriteSheetCommon.GetSpriteByItemUnique((int)lootInfo[i].i64ItemId);

                            switch((int)lootInfo[i].i64ItemId)
                            {
                                // These five uniques also get a tint from SpriteSheetCommon; other
                                // items keep the image's existing color.
                                case 40001:
                                case 40002:
                                case 40003:
                                case 40004:
                                case 40005:
                                    {
                                        img.color = SpriteSheetCommon.GetColorByItemUnique((int)lootInfo[i].i64ItemId);
                                    }
                                    break;
                            }
                        }
                    }
                    break;

                case (int)GAME.eLOOT_REWARD_TYPE.CHARACTER: //2
                    {
                        // For character rewards, the loot id is treated as a pairing id and
                        // resolved to a character kind, which gives both the name and the small
                        // portrait.
                        NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId((int)lootInfo[i].i64ItemId, out characterKind);
                        strItemName = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(characterKind).GetName();

                        packageItem.transform.FindChild("reward/soldier_shard").gameObject.SetActive(true);
                        t = packageItem.transform.FindChild("reward/soldier_shard/msk/portrait").GetComponent<ItemTexture_UGUI>();
                        if (t == null)
                        {
                            t = packageItem.transform.FindChild("reward/soldier_shard/msk/portrait").gameObject.AddComponent<ItemTexture_UGUI>();
                        }
                        t.SetSolImageTexture(UnityForms.eCharImageType.SMALL, characterKind, 1, false, null);
                    }
                    break;

                case (int)GAME.eLOOT_REWARD_TYPE.CHARACTER_REPLACE_TEXT: //3
                    {
                        // Same as the character case, except that the tooltip text keyed "9900" is
                        // appended after a space to the character's name.
                        NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId((int)lootInfo[i].i64ItemId, out characterKind);

                        string strText = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9900");
                        strItemName =  NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(characterKind).GetName() + " " + strText;

                        packageItem.transform.FindChild("reward/soldier_shard").gameObject.SetActive(true);
                        t = packageItem.transform.FindChild("reward/soldier_shard/msk/portrait").GetComponent<ItemTexture_UGUI>();
                        if (t == null)
                        {
                            t = packageItem.transform.FindChild("reward/soldier_shard/msk/portrait").gameObject.AddComponent<ItemTexture_UGUI>();
                        }
                        t.SetSolImageTexture(UnityForms.eCharImageType.SMALL, characterKind, 1, false, null);
                    }
                    break;

                case (int)GAME.eLOOT_REWARD_TYPE.PATCH: //4
                    {
                        strItemName = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9902");

                        packageItem.transform.FindChild("reward/patch").gameObject.SetActive(true);
                        t = packageItem.transform.FindChild("reward/patch/img").GetComponent<ItemTexture_UGUI>();
                        if (t == null)
                        {
                            t = packageItem.transform.FindChild("reward/patch/img").gameObject.AddComponent<ItemTexture_UGUI>();
                        }
                        // For patch rewards, the name is the fixed tooltip text "9902", and the
                        // image is loaded from the patch's asset path.
                        PATCH_INFO pi = NrTSingleton<PatchManager>.Instance.GetPatchInfo((int)lootInfo[i].i64ItemId);
                        t.SetPatchImageTexture(UnityForms.eCharImageType.SMALL, pi.ASSET_PATH, false);
                    }
                    break;

                // Unknown reward types leave the name empty, so the clone is destroyed by the
                // check below.
                default:
                    break;
            }

            // An empty name, whether from an unknown type or from a lookup that returned nothing,
            // discards the row so that no nameless entry is shown.
            if (strItemName != string.Empty)
            {
                packageItem.transform.FindChild("name_txt").GetComponent<Text>().text = strItemName;
            }
            else
            {
                Destroy(packageItem);
                continue;
            }

            // Amounts are shown with an "x" prefix; for example, an amount of 5 reads "x" followed
            // by TextHelper.Display(5).
            packageItem.transform.FindChild("amount_txt").GetComponent<Text>().text = string.Format("x{0}", TextHelper.Display(lootInfo[i].i32Amount));
            // Passing false keeps the clone's local transform values, so it lays out like the
            // hidden template under the same vertical layout group. Each new row is added after
            // the children already there.
            packageItem.transform.SetParent(m_goPackageItemTemplate.transform.parent.transform, false);
            packageItem.SetActive(true);
        }
    }

    void PurchaseItem()
    {
        //
        // Can't buy an item that's not set.
        //
        if (m_purchaseItem == null)
        {
            return;
        }

        // If the currency check fails, the manager handles any notification itself and nothing is
        // sent.
        if (!NrTSingleton<ItemMallItemManager>.Instance.CanBuyItemByHeartsOrGold_Notify(m_purchaseItem))
        {
            return;
        }

        // The product id is built from the mall index; for example, index 12 gives "shop_12".
        string productId = "shop_" + m_purchaseItem.m_Idx.ToString();
        long requiredCount = 0;
        int requiredProductId = 0;

        PRICING_TABLE_INFO pricingInfo = NrTSingleton<NrBaseTableManager>.Instance.GetPricingTableInfo(m_purchaseItem.m_nPriceTableID);
        int buyCount = NrTSingleton<ItemMallItemManager>.Instance.GetBuyCount(m_purchaseItem.m_Idx);

        long price = m_purchaseItem.m_nPrice;
        if (pricingInfo != null)
        {
            price = pricingInfo.GetPriceByLevelIndex(buyCount);
        }

        // For HEART, GOLD and COIN, the player's held count of that currency's item unique is sent
        // along with the price. CASH sends zero for both and sets the final flag to true. Any
        // other money type pushes no purchase request, but the code below still runs and the
        // packet is still sent.
        switch ((GAME.eITEMMALL_MONEY_TYPE)m_purchaseItem.m_nMoneyType)
        {
            case GAME.eITEMMALL_MONEY_TYPE.HEART:
                {
                    requiredProductId = 70000;
                    requiredCount = NkUserInventory.GetInstance().GetItemCnt((ushort)requiredProductId);
                    NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_IAP, requiredCount, price, requiredProductId, productId, false, false, false);
                }
                break;
            case GAME.eITEMMALL_MONEY_TYPE.GOLD:
                {
                    requiredProductId = 78007;
                    requiredCount = NkUserInventory.GetInstance().GetItemCnt((ushort)requiredProductId);
                    NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_IAP, requiredCount, price, requiredProductId, productId, false, false, false);
                }
                break;
            case GAME.eITEMMALL_MONEY_TYPE.COIN:
                {
                    requiredProductId = 70001;
                    requiredCount = NkUserInventory.GetInstance().GetItemCnt((ushort)requiredProductId);
                    NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_IAP, requiredCount, price, requiredProductId, productId, false, false, false);
                }
                break;
            case GAME.eITEMMALL_MONEY_TYPE.CASH:
                {
                    NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_IAP, requiredCount, price, requiredProductId, productId, false, false, true);
                }
                break;
            default:
                break;
        }

        // The purchase source, cached resources, cached shards and trade item are all recorded
        // before the check packet goes out. The method only sends the check request and does not
        // complete the purchase itself.
        NrTSingleton<StateTracker>.Instance.PushShopPurchaseSource(m_shopPurchaseSource);


        NrTSingleton<StateTracker>.Instance.CacheResources();
        NrTSingleton<StateTracker>.Instance.CacheShards();
        NrTSingleton<ItemMallItemManager>.Instance.SetTradeItem(m_purchaseItem, ItemMallItemManager.eItemMall_SellType.ITEMMALL);

        PROTOCOL.GAME.GS_ITEMMALL_CHECK_CAN_TRADE_REQ packet = new PROTOCOL.GAME.GS_ITEMMALL_CHECK_CAN_TRADE_REQ();
        packet.MallIndex = m_purchaseItem.m_Idx;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_ITEMMALL_CHECK_CAN_TRADE_REQ, packet);
    }

    public void ShowReceivedLoot()
    {
        // Cash purchases open the separate purchase-complete dialog for this item; every other
        // money type shows the rewards inside this panel.
        if (m_purchaseItem.m_nMoneyType == (int)GAME.eITEMMALL_MONEY_TYPE.CASH)
        {
            ShopPurchaseCompleteDlg_UGUI dlg = FormsManager_UGUI.Instance.LoadForm(G_ID_UGUI.SHOP_PURCHASE_COMPLETE_DLG) as ShopPurchaseCompleteDlg_UGUI;
            if (dlg != null)
            {
                dlg.SetItemInfo(m_purchaseItem);
                dlg.Refresh();
            }
        }
        else
        {
            ShowYouObtainedUI();
        }
    }

    private void ShowYouObtainedUI()
	{
		//
		// Always show the heading
		//
		m_goReceivedHeading.SetActive(true);

		//
		// Hide the old template objects
		//
		foreach(GameObject template in m_goReceivedItems)
		{
			// All six slots are hidden first, so a slot that is not refilled does not keep showing
			// a reward from an earlier purchase.
			template.SetActive(false);
		}
			
		List<GAME.LOOT_TABLE_AMOUNT_INFO>lootInfo = NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts[m_purchaseItem.m_nLootTableUnique];
		int activeItems = 0;

		// If any reward is a character, only character rewards fill the slots; otherwise only
		// countable kind items do. For example, a bundle with one character entry and three item
		// entries shows a single slot.
		bool shouldShowShards = false;
		foreach(GAME.LOOT_TABLE_AMOUNT_INFO item in lootInfo)
		{
			if(item.i8ItemType == (byte)GAME.eLOOT_REWARD_TYPE.CHARACTER)
			{
				shouldShowShards = true;
				break;
			}
		}
			
		foreach(GAME.LOOT_TABLE_AMOUNT_INFO item in lootInfo)
		{
			if(shouldShowShards)
			{
				if(item.i8ItemType == (byte)GAME.eLOOT_REWARD_TYPE.CHARACTER)
				{
					int pairingID = 0;
					// The out value stored in pairingID is what GetCharKindFromPairingId returns,
					// and it is what SetSoldierShard and GetSoldierInfoFromCharKind are given.
					NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId((int)item.i64ItemId, out pairingID);
					SpriteSheetCommon.SetSoldierShard(
						m_goReceivedItems[activeItems],
						pairingID,
						item.i32Amount,
						"text/amount_txt",
						"img",
						"img/gear",
						"raw_img",
						"patch/",
						"soldier_shard",
						"soldier_shard/msk/portrait",
						true, 0);
						
					// Get the player's shards
					int playerShards = 0;
        	        // The soldier is looked up through the person info fetched with argument 1; if
        	        // no soldier matches, the starting shard count stays 0.
        	        NrPersonInfoUser p = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
					NkSoldierInfo soldierInfo = p.GetSoldierInfoFromCharKind (pairingID);
					if (soldierInfo != null) 
					{
						playerShards = soldierInfo.GetShards ();
					}
										
					// Initialize the animation controller
					SpoilItem_Controls[] spoilController = m_goReceivedItems[activeItems].GetComponentsInChildren<SpoilItem_Controls>(true);
					// Every animation controller under the slot gets the same before and after
					// counts; for example, holding 12 shards and receiving 5 animates from 12 to
					// 17. The current count is set to -1 and both callbacks are cleared.
					foreach (SpoilItem_Controls scontroller in spoilController) 
					{
						scontroller.m_characterShardId = pairingID;
						scontroller.m_characterShardCount = -1;
						scontroller.m_prevCharacterShardCount = playerShards;
						scontroller.m_newCharacterShardCount = playerShards + item.i32Amount;
						scontroller.m_rewardAnimationCallback = null;
						scontroller.m_rewardAnimationEndCallback = null;
					}
					
					m_goReceivedItems[activeItems].SetActive(true);
					++activeItems;
				}
			}
			else
			{
				if(item.i8ItemType == (byte)GAME.eLOOT_REWARD_TYPE.KIND_ITEM)
				{
								
					ITEMINFO itemInfo = NrTSingleton<ItemManager>.Instance.GetItemInfo((int)item.i64ItemId);
					// Only items with known info and the countable item type take a slot; any
					// other kind item is skipped without using one.
					if(itemInfo != null && itemInfo.m_nItemType == (int)GAME.ITEM_TYPE.COUNTABLE)
					{
						// Countable Item
						SpriteSheetCommon.SetSpoilItemIcon(
							m_goReceivedItems[activeItems],
							(int)item.i64ItemId,
							item.i32Amount,
							"img",
							"img/gear",
							"raw_img",
							"soldier_shard",
							"patch",
							"text/amount_txt", //Text used to calculate prefab offset, isn't an actual text item
							true);
						
						m_goReceivedItems[activeItems].SetActive(true);
						++activeItems;
					}
				}
			}
			// activeItems only grows when a slot is filled, so after six filled slots every
			// remaining loot entry is left out.
			if(activeItems >= 6)
            {
                break; //Don't try to set too many items on here!
            }
		}
	}
}
