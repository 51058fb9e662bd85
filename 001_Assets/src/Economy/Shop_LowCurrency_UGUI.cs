/*
 * Drives a popup that offers quick purchases when the player lacks a currency or resource.
 * SetComponent must run first: it finds the panel's widgets, clones a fourth item slot and wires
 * the buttons. SetMiniShopType then picks which of the four slots are visible and which loot-table
 * ids fill them, and SetItemInfo draws each filled slot. Clicking a slot stores the item in
 * m_purchasedItem and opens the purchase confirmation dialog. ShowReceivedLoot reads that stored
 * item afterwards, so a slot must have been clicked before it is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Shop_LowCurrency_UGUI : Form_UGUI
{
	// Buttons
	Button m_btnClose;
	Button m_btnShop;

	/// <summary>
	/// Slot objects for the offered items; index 3 does not exist in the prefab and is cloned from
	/// index 2 in SetComponent.
	/// </summary>
	private GameObject[]	m_goItemsTemplate = new GameObject[4];
	/// <summary>
	/// Loot-table unique ids, one per slot; a 0 marks a slot that SetMiniShopType skips when
	/// filling.
	/// </summary>
	private long[]			m_itemList = new long[4];

	private Text			m_txtHeader;
	private Text			m_txtInsufficiency;
	private Shop_LowCurrency_UGUI.MINISHOP_TYPE	m_miniShopType;
	private int m_currResourceAmt;
	private int m_neededResourceAmt;

	public enum MINISHOP_TYPE
	{
		MINISHOP_HC,
		MINISHOP_SC,
		MINISHOP_BATTLE,
		MINISHOP_SUPPLIES,
		MINISHOP_SHIELD,
		MINISHOP_DEPOT,
	};

	/// <summary>
	/// The item from the most recent slot click; ShowReceivedLoot and ShowYouObtainedUI read it to
	/// decide what to show.
	/// </summary>
	ITEM_MALL_ITEM			m_purchasedItem;

	private GameObject		m_goReceivedHeading;
	private Text			m_txtReceivedItemsComplete;
	/// <summary>
	/// Icon slots for the received-items strip; ShowYouObtainedUI fills at most six, in the order
	/// the loot entries are listed.
	/// </summary>
	private GameObject[]	m_goReceivedItems = new GameObject[6];

	// Due Troops dlg needs to have a specific way to close the mini shop popup
	public QuestSystem.Quest	m_openedQuest;

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Shop/Shop_LowCurrency", FormLayer_UGUI.MAIN);
	}

	/// <summary>
	/// Walks every descendant, including inactive ones because of the true argument, so the hidden
	/// "received" strip is found too. The code after the loop uses the fields set in both cases, so
	/// both the "received" and "content" children must exist.
	/// </summary>
	public override void SetComponent()
	{
		// Set component
		Transform[] trms = this.Panel.GetComponentsInChildren<Transform>(true);

		foreach( Transform child in trms )
		{
			switch( child.name )
			{
				case "received":
				{
					m_txtReceivedItemsComplete = child.Find("txt_tap").GetComponent<Text>();
					m_txtReceivedItemsComplete.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop( "10202" );//"Tap Here";
					// Tapping anywhere on the received strip hides it and then runs the full
					// OnClose path.
					child.GetComponent<Button>().onClick.AddListener( delegate{	CloseReceivedWindow();} );
					m_goReceivedHeading = child.gameObject;
					for (int ii = 0; ii < 6; ++ii)
					{
						// Children named item_template_1 to item_template_6 map to array indices 0
						// to 5.
						m_goReceivedItems[ii] = child.Find(string.Format("spoils/item_template_{0}", ii+1)).gameObject;
					}

				} break;

				case "content":
				{
					m_btnClose = (Button)child.Find("header/close/btn_close").GetComponent<Button>();
					m_btnShop = (Button)child.Find("buttons/btn_shop").GetComponent<Button>();
					m_txtHeader = child.Find("header/txt_header").GetComponent<Text>();
					m_txtInsufficiency = child.Find("desc_lbl").GetComponent<Text>();
					m_goItemsTemplate[0] = child.Find("options/item_1").gameObject;
					m_goItemsTemplate[1] = child.Find("options/item_2").gameObject;
					m_goItemsTemplate[2] = child.Find("options/item_3").gameObject;
					// The clone has the third slot's layout and content until SetItemInfo
					// overwrites it. Passing true to SetParent keeps its world position when it
					// joins the same container.
					m_goItemsTemplate[3] = GameObject.Instantiate(m_goItemsTemplate[2]);
					m_goItemsTemplate[3].transform.SetParent(m_goItemsTemplate[2].transform.parent.transform, true );
				} break;
			}
		}

		m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop("20000");

		// Each slot's button is bound to a handler for its own fixed index, so slot n always buys
		// m_itemList[n-1].
		m_goItemsTemplate[0].GetComponent<Button>().onClick.AddListener(delegate { ConfirmPurchase1(); });
		m_goItemsTemplate[1].GetComponent<Button>().onClick.AddListener(delegate { ConfirmPurchase2(); });
		m_goItemsTemplate[2].GetComponent<Button>().onClick.AddListener(delegate { ConfirmPurchase3(); });
		m_goItemsTemplate[3].GetComponent<Button>().onClick.AddListener(delegate { ConfirmPurchase4(); });

		// Clears every id so that no slot holds an id until SetMiniShopType assigns one.
		for (int ii = 0; ii < 4; ++ii )
		{
			m_itemList[ii] = 0;
		}

		// Set component event
		m_btnClose.onClick.AddListener( delegate {Close(); } );
		m_btnShop.onClick.AddListener(delegate { LoadShop();});
	}

	/// <summary>
	/// Before closing, asks the clan input, enemy profile and matchmaking forms to refresh their
	/// buttons so they reflect the new balance. Each refresh is skipped when the lookup for that
	/// form gives null.
	/// </summary>
	public override void OnClose()
	{
		ClanInputFieldDlg_UGUI clanDlg = (ClanInputFieldDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_INPUT_DLG);
		if (clanDlg != null)
		{
			clanDlg.Refresh();
		}

		ProfileEnemyDlg_UGUI profileEnemyDlg = (ProfileEnemyDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PROFILE_ENEMY_DLG);
		if (profileEnemyDlg != null)
		{
			profileEnemyDlg.RefreshAttackButton();
		}

		MatchmakingDlg_UGUI matchmakingDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MATCHMAKING_DLG) as MatchmakingDlg_UGUI;

		if (matchmakingDlg != null)
		{
			matchmakingDlg.UpdateAttackButton();
		}

		Close();
	}

	/// <summary>
	/// resourceAmt is the shortfall: needed 500 with 120 on hand gives 380, which is passed to
	/// GetMinAmountItems with the number of visible slots. The message fills the "currency"
	/// parameter of the shop text template with the lower-cased resource text.
	/// </summary>
	public void SetMiniShopType(MINISHOP_TYPE miniShopType, int resourceType, long currResourceAmt, long neededResourceAmt)
	{
		m_miniShopType = miniShopType;
		long resourceAmt = (neededResourceAmt - currResourceAmt);

		string strInsufficientMsg = string.Empty;

		string strItemName = string.Empty;
		string strText = string.Empty;
		string strItemExplain = string.Empty;
		SpriteSheetCommon.GetItemTooltipStrings(resourceType, ref strItemName, ref strText, ref strItemExplain);

		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strInsufficientMsg, NrTSingleton<NrTextMgr>.Instance.GetTextFromShop("20011"), "currency", strText.ToLower());

		switch (miniShopType)
		{
			case MINISHOP_TYPE.MINISHOP_HC:
			{
				m_goItemsTemplate[0].SetActive(true);
				m_goItemsTemplate[1].SetActive(true);
				m_goItemsTemplate[2].SetActive(false);
				m_goItemsTemplate[3].SetActive(false);
				// This case replaces the whole m_itemList array with the manager's result. The
				// fill loop below therefore runs over the returned array's length, not a fixed
				// four.
				m_itemList = NrTSingleton<ItemMallItemManager>.Instance.GetMinAmountItems(70000, resourceAmt, 2);
				m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop("20001");
			} break;

			case MINISHOP_TYPE.MINISHOP_SC:
			{
				m_goItemsTemplate[0].SetActive(true);
				m_goItemsTemplate[1].SetActive(true);
				m_goItemsTemplate[2].SetActive(true);
				m_goItemsTemplate[3].SetActive(false);
				m_itemList = NrTSingleton<ItemMallItemManager>.Instance.GetMinAmountItems(78007, resourceAmt, 3);
				m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop("20002");
			} break;

			case MINISHOP_TYPE.MINISHOP_BATTLE:
			{
				m_goItemsTemplate[0].SetActive(true);
				m_goItemsTemplate[1].SetActive(true);
				m_goItemsTemplate[2].SetActive(true);
				m_goItemsTemplate[3].SetActive(false);
				// Fixed ids are written into the existing array; any index not assigned here keeps
				// whatever value it already held.
				m_itemList[0] = 16204;
				m_itemList[1] = 16205;
				m_itemList[2] = 16206;
				m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop("20003");
			} break;

			// The supplies, shield and depot cases do not set the header, so it keeps its previous
			// text: either the text set in SetComponent or the text from an earlier call.
			case MINISHOP_TYPE.MINISHOP_SUPPLIES:
			{
				m_goItemsTemplate[0].SetActive(true);
				m_goItemsTemplate[1].SetActive(true);
				m_goItemsTemplate[2].SetActive(true);
				m_goItemsTemplate[3].SetActive(false);
				m_itemList[0] = 16301;
				m_itemList[1] = 16302;
				m_itemList[2] = 16303;
			} break;

			case MINISHOP_TYPE.MINISHOP_SHIELD:
			{
				m_goItemsTemplate[0].SetActive(true);
				m_goItemsTemplate[1].SetActive(true);
				m_goItemsTemplate[2].SetActive(true);
				m_goItemsTemplate[3].SetActive(true);
				m_itemList[0] = 16200;
				m_itemList[1] = 16201;
				m_itemList[2] = 16202;
				m_itemList[3] = 16203;
			} break;

			// All slots are hidden, but m_itemList is left as it was, so the loop below can still
			// fill slots that are not visible.
			case MINISHOP_TYPE.MINISHOP_DEPOT:
			{
				m_goItemsTemplate[0].SetActive(false);
				m_goItemsTemplate[1].SetActive(false);
				m_goItemsTemplate[2].SetActive(false);
				m_goItemsTemplate[3].SetActive(false);
			} break;
		}

		m_txtInsufficiency.text = strInsufficientMsg;

		// Skips zero ids and fills every other slot from the item the manager returns for that
		// loot-table id.
		for (int ii = 0; ii < m_itemList.GetLength(0); ++ii )
		{
			if (m_itemList[ii] == 0) continue;
			SetItemInfo(ii, NrTSingleton<ItemMallItemManager>.Instance.GetItemByLootTableUnique(m_itemList[ii]));
		}
	}

	/// <summary>
	/// Fills one slot: art sprite, name, an optional amount, and a price chosen by the item's money
	/// type. A pricing-table entry, when present, replaces the base price with the price for the
	/// player's current buy count.
	/// </summary>
	private void SetItemInfo(int infoIndex, ITEM_MALL_ITEM mallItem)
	{
		PRICING_TABLE_INFO pricingInfo = NrTSingleton<NrBaseTableManager>.Instance.GetPricingTableInfo(mallItem.m_nPriceTableID);
		int buyCount = NrTSingleton<ItemMallItemManager>.Instance.GetBuyCount(mallItem.m_Idx);
		Sprite sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(mallItem.m_strImg, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_Art_2048);
		m_goItemsTemplate[infoIndex].transform.Find("msk/art").GetComponent<Image>().sprite = sprite;
		m_goItemsTemplate[infoIndex].transform.Find("name_txt").GetComponent<Text>().text = NrTSingleton<ItemMallItemManager>.Instance.Get_ItemName(mallItem.m_strTextKey);
		// The amount label is only written when the amount is positive; otherwise it keeps its
		// earlier text, which may come from the prefab or from the slot that was cloned.
		if (mallItem.m_nItemAmount > 0)
			m_goItemsTemplate[infoIndex].transform.Find("amount_txt").GetComponent<Text>().text = "x"+TextHelper.Display(mallItem.m_nItemAmount);

		switch ((GAME.eITEMMALL_MONEY_TYPE)mallItem.m_nMoneyType)
		{
			case GAME.eITEMMALL_MONEY_TYPE.IT_MM_REAL:
			{
				m_goItemsTemplate[infoIndex].transform.Find("price/price_txt").gameObject.SetActive(true);
				m_goItemsTemplate[infoIndex].transform.Find("price/currency").gameObject.SetActive(false);
				// Prices are stored in hundredths: 499 becomes 4.99, and "{0:C2}" formats it in
				// the current culture's currency format.
				float price = (float)mallItem.m_nPrice / (float)100.0f;
				if (pricingInfo != null)
					price = (float)pricingInfo.GetPriceByLevelIndex(buyCount) / (float)100.0f;
				m_goItemsTemplate[infoIndex].transform.Find("price/price_txt").GetComponent<Text>().text = string.Format("{0:C2}", price);
			} break;

			case GAME.eITEMMALL_MONEY_TYPE.IT_MM_NGUI_HERO_CASH:
			{
				// For a currency price, the plain price label is hidden and the currency group,
				// with its icon and amount, is shown instead.
				m_goItemsTemplate[infoIndex].transform.Find("price/price_txt").gameObject.SetActive(false);
				m_goItemsTemplate[infoIndex].transform.Find("price/currency").gameObject.SetActive(true);
				long curPrice = mallItem.m_nPrice;
				if (pricingInfo != null)
					curPrice = pricingInfo.GetPriceByLevelIndex(buyCount);

				m_goItemsTemplate[infoIndex].transform.Find("price/currency/price_txt").GetComponent<Text>().text = TextHelper.Display(curPrice);

				// The icon is taken from the same item unique that SetMiniShopType uses for the HC
				// case, so the cost icon matches that currency.
				m_goItemsTemplate[infoIndex].transform.Find("price/currency/hc").GetComponent<Image>().sprite = SpriteSheetCommon.GetSpriteByItemUnique(70000);
			} break;

			case GAME.eITEMMALL_MONEY_TYPE.IT_MM_NGUI_SUPPLY_CASH:
			{
				m_goItemsTemplate[infoIndex].transform.Find("price/price_txt").gameObject.SetActive(false);
				m_goItemsTemplate[infoIndex].transform.Find("price/currency").gameObject.SetActive(true);
				long curPrice = mallItem.m_nPrice;
				if (pricingInfo != null)
					curPrice = pricingInfo.GetPriceByLevelIndex(buyCount);

				m_goItemsTemplate[infoIndex].transform.Find("price/currency/price_txt").GetComponent<Text>().text = TextHelper.Display(curPrice);

				// This uses the same "hc" image node as the hero-cash case; only the sprite
				// differs, and it comes from the item unique used in the SC case.
				m_goItemsTemplate[infoIndex].transform.Find("price/currency/hc").GetComponent<Image>().sprite = SpriteSheetCommon.GetSpriteByItemUnique(78007);
			} break;
		}		
	}

	/// <summary>
	/// Records the chosen item for later display and hands it to the main shop form when that form
	/// is open. It then opens the confirmation dialog, tagging the purchase as coming from the mini
	/// shop. The next three handlers do the same for indices 1 to 3.
	/// </summary>
	private void ConfirmPurchase1()
	{
		ITEM_MALL_ITEM item = NrTSingleton<ItemMallItemManager>.Instance.GetItemByLootTableUnique(m_itemList[0]);
		m_purchasedItem = item;

		Shop_Main_Dlg_UGUI shopMainDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_MAIN_DLG) as Shop_Main_Dlg_UGUI;
		if (shopMainDlg != null)
		{
			shopMainDlg.m_outOfCurrencyItem = item;	
		}

		Shop_Confirm_Purchase_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_DLG) as Shop_Confirm_Purchase_UGUI;
		Sprite mallSprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(item.m_strImg, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_Art_2048);
		dlg.SetItem(item, mallSprite, false, eShopPurchaseSource.eShopPurchaseSource_MINI_SHOP);
	}

	private void ConfirmPurchase2()
	{
		ITEM_MALL_ITEM item = NrTSingleton<ItemMallItemManager>.Instance.GetItemByLootTableUnique(m_itemList[1]);
		m_purchasedItem = item;

		Shop_Main_Dlg_UGUI shopMainDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_MAIN_DLG) as Shop_Main_Dlg_UGUI;
		if (shopMainDlg != null)
		{
			shopMainDlg.m_outOfCurrencyItem = item;
		}

		Shop_Confirm_Purchase_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_DLG) as Shop_Confirm_Purchase_UGUI;
		Sprite mallSprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(item.m_strImg, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_Art_2048);
		dlg.SetItem(item, mallSprite, false, eShopPurchaseSource.eShopPurchaseSource_MINI_SHOP);
	}

	private void ConfirmPurchase3()
	{
		ITEM_MALL_ITEM item = NrTSingleton<ItemMallItemManager>.Instance.GetItemByLootTableUnique(m_itemList[2]);
		m_purchasedItem = item;

		Shop_Main_Dlg_UGUI shopMainDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_MAIN_DLG) as Shop_Main_Dlg_UGUI;
		if (shopMainDlg != null)
		{
			shopMainDlg.m_outOfCurrencyItem = item;
		}

		Shop_Confirm_Purchase_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_DLG) as Shop_Confirm_Purchase_UGUI;
		Sprite mallSprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(item.m_strImg, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_Art_2048);
		dlg.SetItem(item, mallSprite, false, eShopPurchaseSource.eShopPurchaseSource_MINI_SHOP);
	}

	private void ConfirmPurchase4()
	{
		ITEM_MALL_ITEM item = NrTSingleton<ItemMallItemManager>.Instance.GetItemByLootTableUnique(m_itemList[3]);

		m_purchasedItem = item;

		Shop_Main_Dlg_UGUI shopMainDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_MAIN_DLG) as Shop_Main_Dlg_UGUI;
		if (shopMainDlg != null)
		{
			shopMainDlg.m_outOfCurrencyItem = item;
		}

		Shop_Confirm_Purchase_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_DLG) as Shop_Confirm_Purchase_UGUI;
		Sprite mallSprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(item.m_strImg, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_Art_2048);

		dlg.SetItem(item, mallSprite, false, eShopPurchaseSource.eShopPurchaseSource_MINI_SHOP);
	}

	/// <summary>
	/// Closes this popup before the main shop form is loaded.
	/// </summary>
	private void LoadShop()
	{
		Close();
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_MAIN_DLG);
	}

	/// <summary>
	/// Hides the tap prompt and the strip, then runs OnClose so the other forms refresh before this
	/// popup closes.
	/// </summary>
	private void CloseReceivedWindow()
	{
		m_txtReceivedItemsComplete.gameObject.SetActive(false);
		m_goReceivedHeading.SetActive(false);
		OnClose();
	}

	public void ShowReceivedLoot()
	{
		// Real-money purchases are shown in a separate completion dialog; every other money type
		// is shown in this panel's own received strip.
		if (m_purchasedItem.m_nMoneyType == (int)GAME.eITEMMALL_MONEY_TYPE.IT_MM_REAL)
		{
			ShopPurchaseCompleteDlg_UGUI purchaseCompleteMsg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_PURCHASE_COMPLETE_DLG) as ShopPurchaseCompleteDlg_UGUI;
			if (purchaseCompleteMsg != null)
			{
				purchaseCompleteMsg.SetItemInfo(m_purchasedItem);
				purchaseCompleteMsg.Refresh();
			}
		}
		else // IT_MM_NGUI_HERO_CASH or IT_MM_NGUI_SUPPLY_CASH
		{
			ShowYouObtainedUI();
			return;
		}
	}

	/// <summary>
	/// Hides all six icons, then shows one per loot entry of the purchased item's loot table, set
	/// up according to the entry's type, and stops after six. An entry whose type matches none of
	/// the four branches still turns on its slot, which keeps its earlier contents.
	/// </summary>
	private void ShowYouObtainedUI()
	{
		m_goReceivedHeading.SetActive(true);

		foreach (GameObject itemObj in m_goReceivedItems)
		{
			itemObj.SetActive(false);
		}

		List<GAME.LOOT_TABLE_AMOUNT_INFO> itemList = NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts[m_purchasedItem.m_nLootTableUnique];
		int idx = 0;
		foreach( GAME.LOOT_TABLE_AMOUNT_INFO item in itemList )
		{
			if (item.i8ItemType == 1) //eREWARD_TYPE_GEAR
			{
				SpriteSheetCommon.SetSpoilItemIcon(m_goReceivedItems[idx], (int)item.i64ItemId, item.i32Amount,
					"img", "img/gear", "raw_img", "soldier_shard", "patch", "text/amount_txt", true);
			}
			else if (item.i8ItemType == 2) //eREWARD_TYPE_EQUIP_1TIME
			{
				int charKind = 0;
				// The entry's id is a pairing id; the lookup writes the matching character kind
				// into charKind, which is then used to draw a soldier-shard icon.
				NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId((int)item.i64ItemId, out charKind);
				SpriteSheetCommon.SetSoldierShard(m_goReceivedItems[idx], charKind, item.i32Amount, "text/amount_txt", "img", "img/gear", 
					"raw_img", "patch/", "soldier_shard", "soldier_shard/msk/portrait", true, 0);
			}
			else if (item.i8ItemType == 3) //eREWARD_TYPE_EQUIP_PERMANENT
			{
				int charKind = 0;
				NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId((int)item.i64ItemId, out charKind);
				SpriteSheetCommon.SetSoldierShard(m_goReceivedItems[idx], charKind, item.i32Amount, "text/amount_txt", "img", "img/gear", 
					"raw_img", "patch/", "soldier_shard", "soldier_shard/msk/portrait", true, 0);
			}
			else if (item.i8ItemType == 4) //eREWARD_TYPE_PATCH
			{
				SpriteSheetCommon.SetSpoilPatch(m_goReceivedItems[idx], (int)item.i64ItemId, "text/amount_txt", "img",
					"raw_img", "soldier_shard", "patch");
			}
			m_goReceivedItems[idx].SetActive(true);
			idx++;

			// Caps the display at the six prepared slots; any further entries are not shown.
			if (idx >= 6) break;
		}

		m_txtReceivedItemsComplete.gameObject.SetActive(false);

	}
}
