/*
 * Shows a confirmation popup for one item-mall product and starts its purchase.
 * InitializeComponent loads the panel. SetComponent then finds the child widgets by name and wires
 * the close button and all three confirm buttons. SetItem fills in the name, art, the single price
 * button that matches the product's money type and one text line per package entry. PurchaseItem
 * depends on SetItem having stored the product: it recomputes the price, records the purchase with
 * StateTracker, marks the trade item, sends a can-trade check and closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityForms;
using GAME;
using PROTOCOL.GAME;
using PROTOCOL;

public class Shop_Confirm_Purchase_UGUI : Form_UGUI
{
	#region[Protocol]

	#endregion

	#region[Variable]

	UnityEngine.UI.Button		m_btnClose;
	UnityEngine.UI.Text			m_txtItemName;
	UnityEngine.UI.Image		m_imItemImage;

	//	아이템
	GameObject					m_goSingle;
	UnityEngine.UI.RawImage		m_imgItemEnhancementTexture;
	//	병사 조각
	GameObject					m_goShardTexture;
	UnityEngine.UI.RawImage		m_imgShardTexture;

	/// <summary>
	/// All three confirm buttons call PurchaseItem. SetItem shows only the one matching the
	/// product's money type.
	/// </summary>
	UnityEngine.UI.Button		m_btnConfirmSC;
	UnityEngine.UI.Button		m_btnConfirmHC;
	UnityEngine.UI.Button		m_btnConfirmCash;



	UnityEngine.UI.Text			m_txtCostSC;
	UnityEngine.UI.Text			m_txtCostHC;
	UnityEngine.UI.Text			m_txtCostCash;

	/// <summary>
	/// The template text is hidden in SetComponent. SetItem clones it once per loot entry and adds
	/// each clone under the template's parent.
	/// </summary>
	UnityEngine.UI.VerticalLayoutGroup m_vlgPackageList;
	UnityEngine.UI.Text			m_txtPackageItemTemplate;



	// 클릭 시점
	eShopPurchaseSource			m_shopPurchaseSource;
	static private Dictionary<string, int> s_cachedIndices = null;



	// 구입을 요청할 아이템
	ITEM_MALL_ITEM m_purchaseItem;

	#endregion
	#region[Property]

	#endregion

	#region[Method]

	/// <summary>
	/// SetComponent reads Panel, so this must run first.
	/// </summary>
	public	override void		InitializeComponent()
	{
		base.InstantiatePanel("Mobile/GUI/Shop/Shop_Confirm", FormLayer_UGUI.MAIN);
	}

	public override void SetComponent()
	{
		// Passing true also returns inactive children, so widgets hidden in the prefab are still
		// found. Every transform whose name matches a case runs that case.
		Transform[] trfms = Panel.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < trfms.Length; ++i)
		{
			switch (trfms[i].name)
			{
			// Paths are relative to the "content" node. If a path is missing, Find returns null
			// and the chained GetComponent throws a NullReferenceException.
			case "content":
				// header
				m_txtItemName = trfms[i].Find("name_txt").GetComponent<UnityEngine.UI.Text>();

				// bundle
				m_imItemImage = trfms[i].Find("bundle/msk/art").GetComponent<UnityEngine.UI.Image>();

				m_goSingle = trfms[i].Find("bundle/msk/single").gameObject;
				m_imgItemEnhancementTexture = trfms[i].Find("bundle/msk/single/enhancement").GetComponent<UnityEngine.UI.RawImage>();
				m_goShardTexture = trfms[i].Find("bundle/msk/single/soldier_shard").gameObject;
				m_imgShardTexture = trfms[i].Find("bundle/msk/single/soldier_shard/msk/portrait").GetComponent<UnityEngine.UI.RawImage>();


				m_vlgPackageList = trfms[i].Find("bundle/unlock_list").GetComponent<UnityEngine.UI.VerticalLayoutGroup>();
				m_txtPackageItemTemplate = trfms[i].Find("bundle/unlock_list/txt_1").GetComponent<UnityEngine.UI.Text>();

				// close
				m_btnClose = trfms[i].Find("header/close/btn_close").GetComponent<UnityEngine.UI.Button>();
				break;
			case "vip_bonus":
				trfms[i].gameObject.SetActive(false);
				break;
			case "buttons":
				m_btnConfirmSC = trfms[i].Find("btn_sc").GetComponent<UnityEngine.UI.Button>();
				m_btnConfirmHC = trfms[i].Find("btn_hc").GetComponent<UnityEngine.UI.Button>();
				m_btnConfirmCash = trfms[i].Find("btn_cash").GetComponent<UnityEngine.UI.Button>();
				m_txtCostSC = trfms[i].Find("btn_sc/btn_txt").GetComponent<UnityEngine.UI.Text>();
				m_txtCostHC = trfms[i].Find("btn_hc/btn_txt").GetComponent<UnityEngine.UI.Text>();
				m_txtCostCash = trfms[i].Find("btn_cash/btn_txt").GetComponent<UnityEngine.UI.Text>();
				break;
			}
		}

		// The template itself stays hidden so only its filled-in clones appear in the list.
		m_txtPackageItemTemplate.gameObject.SetActive(false);
		// 이벤트 연결.
		m_btnClose.onClick.AddListener(Close);

		m_btnConfirmSC.onClick.AddListener(PurchaseItem);
		m_btnConfirmHC.onClick.AddListener(PurchaseItem);
		m_btnConfirmCash.onClick.AddListener(PurchaseItem);

		// Starts at the enum's COUNT member until SetItem overwrites it with the real source.
		m_shopPurchaseSource = eShopPurchaseSource.eShopPurchaseSource_COUNT;
	}


	// ITEM_MALL_ITEM 정보와 sprite를 이용해서 컴포넌트 설정해주어야 한다.
	public	void SetItem(ITEM_MALL_ITEM itemMallInfo, UnityEngine.Sprite itemSprite, bool useSingle, eShopPurchaseSource shopPurchaseSource)
	{
		// Stores the source and product that PurchaseItem later reads, so SetItem must run before
		// any confirm button is pressed.
		m_shopPurchaseSource = shopPurchaseSource;

		m_purchaseItem = itemMallInfo;

		// When this pricing row exists, every branch below uses GetPriceByLevelIndex(buyCount)
		// instead of the flat m_nPrice, so the shown price follows how many times this product was
		// bought.
		PRICING_TABLE_INFO pricingInfo = NrTSingleton<NrBaseTableManager>.Instance.GetPricingTableInfo(m_purchaseItem.m_nPriceTableID);
		int buyCount = NrTSingleton<ItemMallItemManager>.Instance.GetBuyCount(m_purchaseItem.m_Idx);

		// 이름과 이미지 갱신.
		m_imItemImage.sprite = itemSprite;

		// When useSingle is false, the single-item art is left in whatever state it already has.
		if (useSingle == true)
		{
			m_goSingle.SetActive(true);

			// 재료 enhancement ui_enhancement_material_1_0
			if (m_purchaseItem.m_strImg.StartsWith("ui_enhancement") == true)
			{
				// Images whose name starts with "ui_enhancement" get an enhancement texture keyed
				// by the loot table unique. All others take the shard branch.
				m_imgItemEnhancementTexture.enabled = true;
				// Reuses an existing ItemTexture_UGUI and adds one only the first time, so
				// repeated SetItem calls do not stack components.
				ItemTexture_UGUI itemTex = m_imgItemEnhancementTexture.gameObject.GetComponent<ItemTexture_UGUI>();
				if (itemTex == null)
				{
					itemTex = m_imgItemEnhancementTexture.gameObject.AddComponent<ItemTexture_UGUI>();
				}
				itemTex.SetEnhanceMaterialImageTexture((int)m_purchaseItem.m_nLootTableUnique);
			}
			// 병사 조각
			else
			{
				m_goShardTexture.SetActive(true);
				ItemTexture_UGUI shardSolTex = m_imgShardTexture.gameObject.GetComponent<ItemTexture_UGUI>();
				if (shardSolTex == null)
				{
					shardSolTex = m_imgShardTexture.gameObject.AddComponent<ItemTexture_UGUI>();
				}
				// m_strImg is parsed as an integer here. A non-numeric value makes Convert.ToInt32
				// throw FormatException.
				shardSolTex.SetSolImageTexture(eCharImageType.SMALL, System.Convert.ToInt32(m_purchaseItem.m_strImg), 1, false, null);
			}
		}

		m_txtItemName.text = NrTSingleton<ItemMallItemManager>.Instance.Get_ItemName(m_purchaseItem.m_strTextKey);

		// 가격
		switch ((GAME.eITEMMALL_MONEY_TYPE)itemMallInfo.m_nMoneyType)
		{
		case GAME.eITEMMALL_MONEY_TYPE.IAP:
			m_btnConfirmSC.gameObject.SetActive (false);
			m_btnConfirmHC.gameObject.SetActive (false);
			m_btnConfirmCash.gameObject.SetActive (true);

			// IAP prices are stored in hundredths, e.g. m_nPrice 499 becomes 4.99. "{0:C2}" then
			// formats that with the current culture's currency symbol and two decimals.
			float purchasePrice = ((float)m_purchaseItem.m_nPrice) / 100f;
			if (pricingInfo != null)
			{
				purchasePrice = pricingInfo.GetPriceByLevelIndex(buyCount) / 100f;
			}
			m_txtCostCash.text = string.Format("{0:C2}", purchasePrice);
			break;
		case GAME.eITEMMALL_MONEY_TYPE.HEARTS:
			m_btnConfirmSC.gameObject.SetActive (false);
			m_btnConfirmHC.gameObject.SetActive (true);

			m_btnConfirmCash.gameObject.SetActive(false);

			// Hearts and the two branches below show the raw price as a whole number, with no
			// division by 100.
			long purchaseHeartPrice = m_purchaseItem.m_nPrice;
			if (pricingInfo != null)
			{
				purchaseHeartPrice = pricingInfo.GetPriceByLevelIndex(buyCount);
			}
			m_txtCostHC.text = (purchaseHeartPrice).ToString ();
			break;
		case GAME.eITEMMALL_MONEY_TYPE.GOLD:
			m_btnConfirmSC.gameObject.SetActive (true);
			m_btnConfirmHC.gameObject.SetActive (false);

			m_btnConfirmCash.gameObject.SetActive(false);

			long purchaseGoldPrice = m_purchaseItem.m_nPrice;
			if (pricingInfo != null)
			{
				purchaseGoldPrice = pricingInfo.GetPriceByLevelIndex(buyCount);
			}
			m_txtCostSC.text = (purchaseGoldPrice).ToString ();
			break;
		case GAME.eITEMMALL_MONEY_TYPE.ACCUMULATE_CASH :
			// This type reuses the SC button and swaps its icon to the sprite for item unique
			// 70001.
			m_btnConfirmSC.transform.Find("btn_icon").GetComponent<UnityEngine.UI.Image>().sprite = SpriteSheetCommon.GetSpriteByItemUnique(70001);
			m_btnConfirmSC.gameObject.SetActive (true);
			m_btnConfirmHC.gameObject.SetActive (false);

			m_btnConfirmCash.gameObject.SetActive(false);

			long purchasePremiumTicket = m_purchaseItem.m_nPrice;
			if (pricingInfo != null)
			{
				purchasePremiumTicket = pricingInfo.GetPriceByLevelIndex(buyCount);
			}
			m_txtCostSC.text = (purchasePremiumTicket).ToString ();
			break;
		}

		// Each loot entry of this product's loot table becomes one line of package text.
		List<LOOT_TABLE_AMOUNT_INFO> lootTableAmountInfos = NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts[m_purchaseItem.m_nLootTableUnique];
		for (int i = 0; i < lootTableAmountInfos.Count; ++i)
		{
			// A fresh clone per entry. It is destroyed below if no label text is found.
			GameObject itemText = Instantiate(m_txtPackageItemTemplate.gameObject) as GameObject;
			string itemName = string.Empty;
			string itemInfoFull = string.Empty;
			string itemDescription = string.Empty;

			int charIndex = 0;

			switch (lootTableAmountInfos[i].i8ItemType)
			{
			case (int)eLOOT_TABLE_ITEM_TYPE.ITEM:		// 아이템
				SpriteSheetCommon.GetItemTooltipStrings((int)lootTableAmountInfos[i].i64ItemId, ref itemName, ref itemInfoFull, ref itemDescription);
				break;
			case (int)eLOOT_TABLE_ITEM_TYPE.SOLDIER:		// 병사
				// The entry's id is a pairing id, which is converted to a character index before
				// its name is looked up.
				NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId((int)lootTableAmountInfos[i].i64ItemId, out charIndex);
				itemInfoFull = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(charIndex).GetName();
				break;
			case (int)eLOOT_TABLE_ITEM_TYPE.SHARD:			// 병사 조각
				NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId((int)lootTableAmountInfos[i].i64ItemId, out charIndex);
				string shardText = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9903"); // 조각들
				// An amount of exactly 1 uses the tooltip text "9900" in place of "9903".
				if (lootTableAmountInfos[i].i32Amount == 1)
				{
					shardText = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9900");    // 조각
				}
				itemInfoFull = string.Format("{0} {1}", NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(charIndex).GetName(), shardText);
				break;
			case (int)eLOOT_TABLE_ITEM_TYPE.HEART:			// 하트
				// An amount of 1 uses tooltip text "9902"; any other amount uses "9904".
				if (lootTableAmountInfos[i].i32Amount == 1)
				{
					itemInfoFull = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9902");
				}
				else
				{
					itemInfoFull = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9904");
				}
				break;

			default:
				break;
			}

			// Unhandled types fall to default and leave the label empty. Those clones are
			// destroyed and skipped, so they never reach the list.
			if(itemInfoFull != string.Empty)
			{
				// The line is the amount passed through TextHelper.Display, a space, then the
				// label. For a shard entry with amount 5 this gives "5 <name> <shard text>".
				itemText.GetComponent<UnityEngine.UI.Text>().text = string.Format("{0} {1}", TextHelper.Display(lootTableAmountInfos[i].i32Amount), itemInfoFull);
			}
			else
			{
				Destroy(itemText);
				continue;
			}
			// worldPositionStays false keeps the clone's local layout, so the vertical layout
			// group positions it.
			itemText.transform.SetParent(m_txtPackageItemTemplate.transform.parent.transform, false);
			itemText.SetActive(true);
		}
	}

	/// <summary>
	/// The price is recomputed at click time from the current buy count rather than read back from
	/// the button text.
	/// </summary>
	void PurchaseItem()
	{
		// Does nothing if SetItem never stored a product.
		if (m_purchaseItem == null)
		{
			return;
		}

		// A false result from this check ends the purchase before any request is pushed or sent.
		if (NrTSingleton<ItemMallItemManager>.Instance.CanBuyItemByHeartsOrGold_Notify(m_purchaseItem) == false)
		{
			return;
		}

		// 구매 구분.
		string orderId = "shop_" + m_purchaseItem.m_Idx.ToString();
		//구매할 때의 보유 화폐 - 예전 버전에서는 구매 화폐가 전부 현재 보유 화폐 였지만, 가격변동으로 인해 구매 화폐와 보유 화폐가 달라질 수 있으므로 보유 화폐를 구분하기 위해 따로 넣는다.
		long currentHoldAmount = 0;
		//구매화폐는 보유 화폐와 구매 화폐가 다른 경우에 사용한다. ex)구매화폐 - 영웅의 증표, 보유화폐 - 전투력
		int purchaseType = 0;


		PRICING_TABLE_INFO pricingInfo = NrTSingleton<NrBaseTableManager>.Instance.GetPricingTableInfo(m_purchaseItem.m_nPriceTableID);
		int buyCount = NrTSingleton<ItemMallItemManager>.Instance.GetBuyCount(m_purchaseItem.m_Idx);
		long itemPrice = m_purchaseItem.m_nPrice;
		if (pricingInfo != null)
		{
			// 구입 횟수에 따라서 가격을 변경한다.
			itemPrice = pricingInfo.GetPriceByLevelIndex(buyCount);
		}


		// For the three in-game money types, purchaseType holds the item unique whose inventory
		// count is recorded as the held amount. IAP leaves both at 0 and passes true as the last
		// flag.
		switch((eITEMMALL_MONEY_TYPE)m_purchaseItem.m_nMoneyType)
		{
		case eITEMMALL_MONEY_TYPE.HEARTS:		// 영웅의 증표
			{
				purchaseType = 70000;
				currentHoldAmount = NkUserInventory.GetInstance().GetItemCnt(purchaseType);
				NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_IAP, currentHoldAmount, itemPrice, purchaseType, orderId, false, false, false);
			}
			break;

		case eITEMMALL_MONEY_TYPE.GOLD:		// 원정 티겟
			{
				purchaseType = 78007;
				currentHoldAmount = NkUserInventory.GetInstance().GetItemCnt(purchaseType);
				NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_IAP, currentHoldAmount, itemPrice, purchaseType, orderId, false, false, false);
			}
			break;
		
		case eITEMMALL_MONEY_TYPE.ACCUMULATE_CASH :	// 프리미엄 원정 티겟
			{
				purchaseType = 70001;
				currentHoldAmount = NkUserInventory.GetInstance().GetItemCnt(purchaseType);
				NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_IAP, currentHoldAmount, itemPrice,purchaseType, orderId, false, false, false);
			}
			break;
		
		case eITEMMALL_MONEY_TYPE.IAP:
			{
				NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_IAP, currentHoldAmount, itemPrice, purchaseType, orderId, false, false, true);
			}
			break;

		// Any other money type pushes no purchase request, yet the source, caches and can-trade
		// request below still go out.
		default:
			break;
		}

		// The source, the resource cache and the shard cache are pushed only after the purchase
		// request above.
		NrTSingleton<StateTracker>.Instance.PushShopPurchaseSource(m_shopPurchaseSource);

		NrTSingleton<StateTracker>.Instance.CacheResources();
		NrTSingleton<StateTracker>.Instance.CacheShards();


		// The trade item is set before the can-trade request is sent.
		NrTSingleton<ItemMallItemManager>.Instance.SetTradeItem(m_purchaseItem, ItemMallItemManager.eItemMall_SellType.ITEMMALL);

		// 패키지 상품에 한해서 추가 거래 가능 상태인지 확인 후 구매하도록 한다.
		GS_ITEMMALL_CHECK_CAN_TRADE_REQ req = new GS_ITEMMALL_CHECK_CAN_TRADE_REQ();
		// The request carries only the mall index.
		req.MallIndex = m_purchaseItem.m_Idx;
		PROTOCOL.SendPacket.GetInstance().SendObject(ID.eGAME_PACKET_ID.GS_ITEMMALL_CHECK_CAN_TRADE_REQ, (object)req);

		// 닫기.
		Close();
	}

	#endregion
}
