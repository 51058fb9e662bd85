using System;
using System.Collections.Generic;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;

// The request that buys the item once the server has accepted the pre-check (GS_ITEMMALL_CHECK_CAN_TRADE_ACK).
[Serializable]
public class GS_ITEMMALL_TRADE_REQ
{
	public int MallIndex;
	public char[] strReceipt = new char[0];
}

[Serializable]
public class GS_ITEMMALL_INFO_REQ
{
	public sbyte i8ItemMallType;
}

[Serializable]
public class GS_ITEMMALL_AMOUNT_REQ
{
	public long i64LootTableUnique;
}

[Serializable]
public class GS_ITEMMALL_PAWN_RESET_REQ
{
}

// The shop catalogue (filled by GS_ITEMMALL_INFO_ACK / AMOUNT_ACK / BUYCOUNT_NFY / PAWN_RESET_ACK / ITEM_DURATION_NFY)
// and the purchase of one item: SetTradeItem, the server's pre-check, then TradeItem.
public class ItemMallItemManager : NrTSingleton<ItemMallItemManager>
{
	public enum eItemMall_SellType
	{
		ITEMMALL,
	}

	public const int HC_UNIQUE = 70000;
	public const int SC_UNIQUE = 78007;
	public const int PAWNCOIN_UNIQUE = 70001;

	public Dictionary<long, List<LOOT_TABLE_AMOUNT_INFO>> m_ItemMallAmounts = new Dictionary<long, List<LOOT_TABLE_AMOUNT_INFO>>();
	public List<ITEMMALL_DURATION_INFO> m_enabledDurationItems = new List<ITEMMALL_DURATION_INFO>();
	public long m_pawnTimer;
	public int m_pawnGroup;

	private List<ITEM_MALL_ITEM> m_items = new List<ITEM_MALL_ITEM>();
	private Dictionary<int, int> m_itemGroups = new Dictionary<int, int>();
	private Dictionary<long, int> m_buyCounts = new Dictionary<long, int>();
	private ITEM_MALL_ITEM m_tradeItem;
	private eItemMall_SellType m_tradeSellType;

	private ItemMallItemManager()
	{
	}

	public void Send_GS_ITEMMALL_INFO_REQ(eITEMMALL_TYPE itemMallType)
	{
		GS_ITEMMALL_INFO_REQ req = new GS_ITEMMALL_INFO_REQ();
		req.i8ItemMallType = (sbyte)itemMallType;
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_ITEMMALL_INFO_REQ, req);
	}

	// asks for the contents (GS_ITEMMALL_AMOUNT_ACK) of every catalogue item whose loot is not known yet
	public void UpdateItemQuantities()
	{
		foreach (ITEM_MALL_ITEM item in m_items)
		{
			if (!m_ItemMallAmounts.ContainsKey(item.m_nLootTableUnique))
			{
				GS_ITEMMALL_AMOUNT_REQ req = new GS_ITEMMALL_AMOUNT_REQ();
				req.i64LootTableUnique = item.m_nLootTableUnique;
				SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_ITEMMALL_AMOUNT_REQ, req);
			}
		}
	}

	// once the pawn shop's cycle is over, asks for the next one (GS_ITEMMALL_PAWN_RESET_ACK)
	public void UpdatePawnTimer()
	{
		if (PublicMethod.GetCurTime() >= m_pawnTimer)
		{
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_ITEMMALL_PAWN_RESET_REQ, new GS_ITEMMALL_PAWN_RESET_REQ());
		}
	}

	public void ClearItemMallData()
	{
		m_items.Clear();
		m_itemGroups.Clear();
	}

	public void AddItemMallData(ITEMMALL_DATA data)
	{
		ITEM_MALL_ITEM item = new ITEM_MALL_ITEM();
		item.m_Idx = data.i32Idx;
		item.m_isActive = data.i8IsActive != 0;
		item.m_isFeatured = data.i8IsFeatured != 0;
		item.m_nEventParameter = data.i32EventParameter;
		item.m_nGetMoney = data.i32GetMoney;
		item.m_nItemAmount = data.i32ItemAmount;
		item.m_nLootTableUnique = data.i32LootTableUnique;
		item.m_nMoneyType = data.i32MoneyType;
		item.m_nPrice = data.i32Price;
		item.m_nPriceTableID = data.i32PriceTableID;
		item.m_nPurchaseLimit = data.i32PurchaseLimit;
		item.m_strTextKey = TKString.NEWString(data.szTextKey);
		item.m_strTextName = TKString.NEWString(data.szTextName);
		item.m_strDescKey = TKString.NEWString(data.szDescKey);
		item.m_strImg = TKString.NEWString(data.szImg);
		item.m_strRecommendImg = TKString.NEWString(data.szRecommendImg);
		item.m_strStoreItem = TKString.NEWString(data.szStoreItem);
		m_items.RemoveAll(x => x.m_Idx == item.m_Idx);
		m_items.Add(item);
		m_itemGroups[item.m_Idx] = data.i32Group;
	}

	public void ClearItemMallBuyCount()
	{
		m_buyCounts.Clear();
	}

	public void AddItemMallBuyCountInfo(long itemMallID, int buyCount)
	{
		m_buyCounts[itemMallID] = buyCount;
	}

	public int GetBuyCount(long itemMallID)
	{
		int count;
		return m_buyCounts.TryGetValue(itemMallID, out count) ? count : 0;
	}

	public ITEM_MALL_ITEM GetItem(long itemMallID)
	{
		return m_items.Find(x => x.m_Idx == itemMallID);
	}

	public ITEM_MALL_ITEM GetItemByLootTableUnique(long lootTableUnique)
	{
		return m_items.Find(x => x.m_nLootTableUnique == lootTableUnique);
	}

	// the active items of a shop tab (9 resources, 6 battle, 10 specials, 100 daily deals, 101 pawn shop)
	public List<ITEM_MALL_ITEM> GetGroup(int group)
	{
		return m_items.FindAll(x => x.m_isActive && m_itemGroups[x.m_Idx] == group);
	}

	public List<ITEM_MALL_ITEM> GetFeaturedItems()
	{
		return m_items.FindAll(x => x.m_isActive && x.m_isFeatured);
	}

	// a bundle gives more than one kind of loot
	public bool IsBundleItem(ITEM_MALL_ITEM item)
	{
		List<LOOT_TABLE_AMOUNT_INFO> amounts;
		return m_ItemMallAmounts.TryGetValue(item.m_nLootTableUnique, out amounts) && amounts.Count > 1;
	}

	// true while the item may still be bought
	public bool IsBuyCountLimit(ITEM_MALL_ITEM item)
	{
		return item.m_nPurchaseLimit <= 0 || GetBuyCount(item.m_Idx) < item.m_nPurchaseLimit;
	}

	// the loot tables of the cheapest single-loot items giving at least `minAmount` of `itemUnique`
	// (or the largest ones if none does), at most `count` of them
	public long[] GetMinAmountItems(long itemUnique, long minAmount, int count)
	{
		List<ITEM_MALL_ITEM> offers = m_items.FindAll(x => x.m_isActive && GivesOnly(x, itemUnique) && IsBuyCountLimit(x));
		offers.Sort((a, b) => a.m_nItemAmount.CompareTo(b.m_nItemAmount));
		int first = offers.FindIndex(x => x.m_nItemAmount >= minAmount);
		if (first < 0)
		{
			first = Math.Max(0, offers.Count - count);
		}
		long[] result = new long[4];
		for (int i = 0; i < count && first + i < offers.Count && i < result.Length; i++)
		{
			result[i] = offers[first + i].m_nLootTableUnique;
		}
		return result;
	}

	bool GivesOnly(ITEM_MALL_ITEM item, long itemUnique)
	{
		List<LOOT_TABLE_AMOUNT_INFO> amounts;
		return m_ItemMallAmounts.TryGetValue(item.m_nLootTableUnique, out amounts) && amounts.Count == 1 && amounts[0].i64ItemId == itemUnique;
	}

	public string Get_ItemName(string textKey)
	{
		return NrTSingleton<NrTextMgr>.Instance.GetTextFromShop(textKey);
	}

	// the price of the next purchase: it rises with the buy count when the item has a pricing table
	public long GetPrice(ITEM_MALL_ITEM item)
	{
		PRICING_TABLE_INFO pricingInfo = NrTSingleton<NrBaseTableManager>.Instance.GetPricingTableInfo(item.m_nPriceTableID);
		if (pricingInfo != null)
		{
			return pricingInfo.GetPriceByLevelIndex(GetBuyCount(item.m_Idx));
		}
		return item.m_nPrice;
	}

	public static int GetCurrencyUnique(int moneyType)
	{
		switch ((eITEMMALL_MONEY_TYPE)moneyType)
		{
		case eITEMMALL_MONEY_TYPE.HEARTS:
			return HC_UNIQUE;
		case eITEMMALL_MONEY_TYPE.GOLD:
			return SC_UNIQUE;
		case eITEMMALL_MONEY_TYPE.ACCUMULATE_CASH:
			return PAWNCOIN_UNIQUE;
		}
		return 0;
	}

	// the client-side check of an in-game-currency price: when the player lacks the currency it says so.
	// Real-money items are paid through the store.
	public bool CanBuyItemByHeartsOrGold_Notify(ITEM_MALL_ITEM item)
	{
		if (!IsBuyCountLimit(item))
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("211"));
			return false;
		}
		int currencyUnique = GetCurrencyUnique(item.m_nMoneyType);
		if (currencyUnique == 0)
		{
			return true;
		}
		long price = GetPrice(item);
		long owned = NkUserInventory.GetInstance().GetItemCnt(currencyUnique);
		if (owned >= price)
		{
			return true;
		}
		Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5701"));
		return false;
	}

	public void SetTradeItem(ITEM_MALL_ITEM item, eItemMall_SellType sellType)
	{
		m_tradeItem = item;
		m_tradeSellType = sellType;
	}

	// the server accepted the pre-check: in-game currency items are bought at once; a real-money item is bought
	// only once the store has been paid, with the store's receipt
	public void TradeItem()
	{
		if (m_tradeItem == null || m_tradeSellType != eItemMall_SellType.ITEMMALL)
		{
			return;
		}
		ITEM_MALL_ITEM item = m_tradeItem;
		m_tradeItem = null;
		if ((eITEMMALL_MONEY_TYPE)item.m_nMoneyType != eITEMMALL_MONEY_TYPE.IAP)
		{
			SendTrade(item, string.Empty);
			return;
		}
		NrTSingleton<NrMainSystem>.Instance.m_bIsBilling = true;
		string receipt = BillingManager.Purchase(item.GetStoreItem());
		if (string.IsNullOrEmpty(receipt))
		{
			NrTSingleton<NrMainSystem>.Instance.m_bIsBilling = false;
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("211"));
			return;
		}
		PlayerPrefs.SetString(NrPrefsKey.SHOP_PRODUCT_ID, item.GetStoreItem());
		PlayerPrefs.SetString(NrPrefsKey.SHOP_RECEIPT, receipt);
		SendTrade(item, receipt);
	}

	void SendTrade(ITEM_MALL_ITEM item, string receipt)
	{
		GS_ITEMMALL_TRADE_REQ req = new GS_ITEMMALL_TRADE_REQ();
		req.MallIndex = item.m_Idx;
		TKString.StringChar(receipt, ref req.strReceipt);
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_ITEMMALL_TRADE_REQ, req);
	}

	public void TradeCheckFail(int result, string giftUserName)
	{
		m_tradeItem = null;
		Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("211"));
	}
}
