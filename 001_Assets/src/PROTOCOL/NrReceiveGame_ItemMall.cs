/*
 * Packet receive handlers for the item mall, the shop, character data, energy, player level and
 * movement. Each static handler takes the packet deserializer, reads a header packet, then reads
 * any counted sub-records from the same stream in order, so the order and count of GetPacket calls
 * must match what the server sent. Shared client state lives in singletons: ItemMallItemManager
 * holds mall data, buy counts, loot amounts, duration items and the pawn timer, and StateTracker
 * holds pending purchase requests. Dialogs are looked up through FormsManager_UGUI and refreshed
 * only when they are open.
 */
using System;
using System.Collections.Generic;
using GAME;
using NKC;
using PROTOCOL;
using PROTOCOL.GAME;
using Protocol;
using ResourceExtract;
using uGUI_Sample03;
using UnityEngine;
using UnityEngine.Events;
using WebCommon;
using PROTOCOL.GUILD;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		////////////////////////////////////////////////////////////////
		//	Item Mall Functions
		////////////////////////////////////////////////////////////////
		public static void GS_ITEMMALL_TRADE_ACK(NkDeserializePacket kDeserializePacket)
		{
			// Both purchase dialogs close before the packet is even read, so they close on success
			// and on failure alike.
			NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_DLG);
			NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(G_ID_UGUI.SHOP_BUY_LOADING_DLG);
			GS_ITEMMALL_TRADE_ACK packet = kDeserializePacket.GetPacket<GS_ITEMMALL_TRADE_ACK>();
			// A result of zero is success. Any other value takes the failure branch, which pops an
			// IAP request, shows a notify text and clears pending billing data. m_bIsBilling is
			// reset at the end on both paths.
			if (packet.m_nResult == 0)
			{
				// The buy count is recorded before the item lookup. It is updated even when the
				// mall index has no local item, in which case the rest of the success branch is
				// skipped.
				NrTSingleton<ItemMallItemManager>.Instance.AddItemMallBuyCountInfo(packet.m_MallIndex, packet.i32BuyCount);
				ITEM_MALL_ITEM item = NrTSingleton<ItemMallItemManager>.Instance.GetItem(packet.m_MallIndex);
				if (item != null)
				{
					// A non-empty gift name sends the purchase to another character. Only a system
					// message is shown, and the HUD and loot displays below are left alone.
					string giftCharName = TKString.NEWString(packet.strGiftCharName);
					if (giftCharName != string.Empty)
					{
						string message = string.Empty;
						// The template comes first, followed by key and value pairs. "targetname"
						// is filled with the gift receiver and "Product" with the localized item
						// name.
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
						{
							NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("706"),
							"targetname",
							giftCharName,
							"Product",
							NrTSingleton<NrTextMgr>.Instance.GetTextFromItem(item.m_strTextName)
						});
						Main_UI_SystemMessage_UGUI.ADDMessage(message);
					}
					else
					{
						// The start pack button is hidden and the pack button value is refreshed,
						// so the HUD reflects the new purchase.
						Main_HUD_Dlg_UGUI mainHudDlg = (Main_HUD_Dlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG);
						if (mainHudDlg != null)
						{
							mainHudDlg.ShowStartPackButton(false);
							mainHudDlg.SetValuePackButton();
						}
						Shop_Main_Dlg_UGUI shopMainDlg = (Shop_Main_Dlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_MAIN_DLG);
						Shop_Confirm_Purchase_Bundle_UGUI bundleConfirmDlg = (Shop_Confirm_Purchase_Bundle_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_BUNDLE_DLG);
						// Loot is shown in either the bundle confirm dialog, with the shop
						// refreshed behind it, or in the shop main dialog. It is never shown in
						// both.
						if (bundleConfirmDlg != null)
						{
							bundleConfirmDlg.ShowReceivedLoot();
							if (shopMainDlg != null)
							{
								shopMainDlg.RefreshShop();
							}
						}
						else if (shopMainDlg != null)
						{
							shopMainDlg.ShowReceivedLoot();
						}
						// The low currency dialog shows the loot on its own, whichever of the
						// dialogs above was used.
						Shop_LowCurrency_UGUI lowCurrencyDlg = (Shop_LowCurrency_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG);
						if (lowCurrencyDlg != null)
						{
							lowCurrencyDlg.ShowReceivedLoot();
						}
					}
					// The analytics path is chosen by money type. Any type other than 1 reports a
					// request that is not marked m_usesCash, and type 1 takes the block below. A
					// pending request that doesn't match its branch's conditions is not popped and
					// stays on the tracker.
					if (item.m_nMoneyType != 1)
					{
						PurchaseRequest purchaseRequest = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
						if (purchaseRequest != null && purchaseRequest.m_purchaseType == ePurchaseType.ePurchaseType_IAP && !purchaseRequest.m_usesCash)
						{
							NrTSingleton<Analytics>.Instance.SendIAPEconSinkEvent(purchaseRequest);
							NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
							string categoryId = "shop_purchase";
							// The category switches only when the currency item unique equals the
							// literal 70001. Every other currency keeps "shop_purchase".
							if (purchaseRequest.m_currencyItemUnique == 70001L)
							{
								categoryId = "depot_shop_purchase";
							}
							string placement = "shop";
							// Placement is mapped from where the purchase started. For example,
							// MINI_SHOP gives "mini_shop" and any unlisted source gives "unknown".
							// The cash branch repeats this mapping, so change both together.
							switch (NrTSingleton<StateTracker>.Instance.GetShopPurchaseSource())
							{
							case eShopPurchaseSource.eShopPurchaseSource_MAIN_HUD:
								placement = "main_hud";
								break;
							case eShopPurchaseSource.eShopPurchaseSource_MINI_SHOP:
								placement = "mini_shop";
								break;
							case eShopPurchaseSource.eShopPurchaseSource_SHOP:
								placement = "shop";
								break;
							default:
								placement = "unknown";
								break;
							}
							// The loot amounts for this item are expected to have been stored
							// already by GS_ITEMMALL_AMOUNT_ACK, which fills this collection keyed
							// by loot table unique.
							List<LOOT_TABLE_AMOUNT_INFO> amounts = NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts[item.m_nLootTableUnique];
							foreach (LOOT_TABLE_AMOUNT_INFO amount in amounts)
							{
								// Item type 1 is reported through SendIAPEconEvent and every other
								// type through the shard event. The 64-bit item id is narrowed to
								// int for both calls.
								if (amount.i8ItemType == 1)
								{
									NrTSingleton<Analytics>.Instance.SendIAPEconEvent((int)amount.i64ItemId, amount.i32Amount, purchaseRequest.m_purchaseTarget, categoryId, placement);
								}
								else
								{
									NrTSingleton<Analytics>.Instance.SendIAPShardEconEvent((int)amount.i64ItemId, amount.i32Amount, purchaseRequest.m_purchaseTarget, categoryId, placement);
								}
							}
						}
					}
					if (item.m_nMoneyType == 1)
					{
						PurchaseRequest purchaseRequest = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
						// Only an IAP request marked m_usesCash is reported here. It is popped
						// right after the purchase event is sent, so it cannot be reported twice.
						if (purchaseRequest != null && purchaseRequest.m_purchaseType == ePurchaseType.ePurchaseType_IAP && purchaseRequest.m_usesCash)
						{
							string storeId = "store_id";
							storeId = "google_play";
							string placement = "shop";
							switch (NrTSingleton<StateTracker>.Instance.GetShopPurchaseSource())
							{
							case eShopPurchaseSource.eShopPurchaseSource_MAIN_HUD:
								placement = "main_hud";
								break;
							case eShopPurchaseSource.eShopPurchaseSource_MINI_SHOP:
								placement = "mini_shop";
								break;
							case eShopPurchaseSource.eShopPurchaseSource_SHOP:
								placement = "shop";
								break;
							default:
								placement = "unknown";
								break;
							}
							string transactionId = TKString.NEWString(packet.strTransactionID);
							// An empty transaction id from the packet is sent as
							// "invalid_shop_receipt". Otherwise the id is passed through
							// unchanged.
							NrTSingleton<Analytics>.Instance.SendIAPPurchaseEvent(purchaseRequest, (!(transactionId != string.Empty)) ? "invalid_shop_receipt" : transactionId, placement);
							NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
							List<LOOT_TABLE_AMOUNT_INFO> amounts = NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts[item.m_nLootTableUnique];
							foreach (LOOT_TABLE_AMOUNT_INFO amount in amounts)
							{
								if (amount.i8ItemType == 1)
								{
									// Every loot entry of a cash purchase uses the fixed category
									// "in_app_purchase" instead of the shop categories above.
									NrTSingleton<Analytics>.Instance.SendIAPEconEvent((int)amount.i64ItemId, amount.i32Amount, purchaseRequest.m_purchaseTarget, "in_app_purchase", placement);
								}
								else
								{
									NrTSingleton<Analytics>.Instance.SendIAPShardEconEvent((int)amount.i64ItemId, amount.i32Amount, purchaseRequest.m_purchaseTarget, "in_app_purchase", placement);
								}
							}
						}
						// After a type 1 purchase, the active billing manager finishes with the
						// store item. The Google manager consumes the product for this item, and
						// the other billing type clears its data.
						if (BillingManager.eBillingType == BillingManager.eBillingManager_Type.BillingManager_Google)
						{
							BillingManager_Google googleBilling = BillingManager_Google.Instance.GetComponent<BillingManager_Google>();
							if (googleBilling != null)
							{
								googleBilling.ConsumeProduct(item.GetStoreItem());
							}
						}
						else if (BillingManager.eBillingType == BillingManager.eBillingManager_Type.BillingManager_TStore)
						{
							BillingManager_TStore tStoreBilling = BillingManager_TStore.Instance.GetComponent<BillingManager_TStore>();
							if (tStoreBilling != null)
							{
								tStoreBilling.ClearData();
							}
						}
						// The saved receipt and product id are cleared only when the stored id
						// equals this mall index as a string. For example, a stored "1234" with
						// m_MallIndex 1234 clears both, while a pending receipt for another
						// product is kept for later.
						if (PlayerPrefs.GetString(NrPrefsKey.SHOP_PRODUCT_ID).Equals(packet.m_MallIndex.ToString()))
						{
							PlayerPrefs.SetString(NrPrefsKey.SHOP_RECEIPT, string.Empty);
							PlayerPrefs.SetString(NrPrefsKey.SHOP_PRODUCT_ID, string.Empty);
						}
					}
					// A mall index equal to the literal 5001 also loads the starter purchase form,
					// after all the other handling.
					if (packet.m_MallIndex == 5001L)
					{
						Shop_Purchase_Starter_UGUI starterDlg = (Shop_Purchase_Starter_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_PURCHASE_STARTER_DLG);
					}
				}
			}
			else
			{
				// Failure pops only IAP requests. Any other pending request type stays on the
				// tracker.
				PurchaseRequest purchaseRequest = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
				if (purchaseRequest != null && purchaseRequest.m_purchaseType == ePurchaseType.ePurchaseType_IAP)
				{
					NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
				}
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("211"));
				if (BillingManager.eBillingType == BillingManager.eBillingManager_Type.BillingManager_Google)
				{
					BillingManager_Google googleBilling = BillingManager_Google.Instance.GetComponent<BillingManager_Google>();
					// On failure, the Google manager consumes only when m_RecoveryItem is set, and
					// it uses the parameterless ConsumeProduct overload instead of the
					// item-specific one.
					if (googleBilling != null && googleBilling.m_RecoveryItem != null)
					{
						googleBilling.ConsumeProduct();
					}
				}
				else if (BillingManager.eBillingType == BillingManager.eBillingManager_Type.BillingManager_TStore)
				{
					BillingManager_TStore tStoreBilling = BillingManager_TStore.Instance.GetComponent<BillingManager_TStore>();
					if (tStoreBilling != null)
					{
						tStoreBilling.ClearData();
					}
				}
			}
			// The billing flag is cleared after both branches, so a new purchase can start
			// whatever the result was.
			NrTSingleton<NrMainSystem>.Instance.m_bIsBilling = false;
		}

		public static void GS_ITEMMALL_NEXT_PAWN_CYCLE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_ITEMMALL_NEXT_PAWN_CYCLE_ACK packet = kDeserializePacket.GetPacket<GS_ITEMMALL_NEXT_PAWN_CYCLE_ACK>();
			// On success only the open shop's pawn section is refreshed. Nothing from the packet
			// is stored here.
			if (packet.i32Result == 0)
			{
				Shop_Main_Dlg_UGUI shopMainDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_MAIN_DLG) as Shop_Main_Dlg_UGUI;
				if (shopMainDlg != null)
				{
					shopMainDlg.RefreshPawnShop();
				}
			}
		}

		public static void GS_ITEMMALL_BUYCOUNT_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_ITEMMALL_BUYCOUNT_NFY packet = kDeserializePacket.GetPacket<GS_ITEMMALL_BUYCOUNT_NFY>();
			// This uses the same AddItemMallBuyCountInfo as the trade and info handlers, so
			// server-pushed counts and purchase results update the same records.
			NrTSingleton<ItemMallItemManager>.Instance.AddItemMallBuyCountInfo(packet.i64ItemMallID, packet.i32BuyCount);
		}

		public static void GS_ITEM_DURATION_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_ITEM_DURATION_NFY packet = kDeserializePacket.GetPacket<GS_ITEM_DURATION_NFY>();
			// The mall item's loot table unique, narrowed to int, is paired with the server end
			// time. The pair is appended, so each notification adds a new entry to
			// m_enabledDurationItems.
			ITEM_MALL_ITEM item = NrTSingleton<ItemMallItemManager>.Instance.GetItem(packet.i64ItemIdx);
			ITEMMALL_DURATION_INFO durationInfo = new ITEMMALL_DURATION_INFO();
			durationInfo.i32LootTableUnique = (int)item.m_nLootTableUnique;
			durationInfo.i64EndTime = packet.i64EndTime;
			NrTSingleton<ItemMallItemManager>.Instance.m_enabledDurationItems.Add(durationInfo);
			Main_HUD_Dlg_UGUI mainHudDlg = (Main_HUD_Dlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG);
			if (mainHudDlg != null)
			{
				mainHudDlg.ShowStartPackButton(false);
				mainHudDlg.SetValuePackButton();
			}
		}

		public static void GS_ITEMMALL_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_ITEMMALL_INFO_ACK packet = kDeserializePacket.GetPacket<GS_ITEMMALL_INFO_ACK>();
			// All mall data is cleared and then rebuilt from i16Count ITEMMALL_DATA records. The
			// buy count records follow them in the stream, so these two loops must keep this
			// order.
			NrTSingleton<ItemMallItemManager>.Instance.ClearItemMallData();
			for (int i = 0; i < (int)packet.i16Count; i++)
			{
				ITEMMALL_DATA mallData = kDeserializePacket.GetPacket<ITEMMALL_DATA>();
				NrTSingleton<ItemMallItemManager>.Instance.AddItemMallData(mallData);
			}
			// Buy counts are wiped only when i8Login is 1. Otherwise the incoming counts are
			// passed to AddItemMallBuyCountInfo alongside the entries already held.
			if (packet.i8Login == 1)
			{
				NrTSingleton<ItemMallItemManager>.Instance.ClearItemMallBuyCount();
			}
			for (int i = 0; i < (int)packet.i16BuyCount; i++)
			{
				ITEMMALLBUYCOUNT_INFO buyCountInfo = kDeserializePacket.GetPacket<ITEMMALLBUYCOUNT_INFO>();
				NrTSingleton<ItemMallItemManager>.Instance.AddItemMallBuyCountInfo(buyCountInfo.i64ItemMallID, buyCountInfo.i32BuyCount);
			}
			Main_HUD_Dlg_UGUI mainHudDlg = (Main_HUD_Dlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG);
			if (mainHudDlg != null)
			{
				mainHudDlg.ShowStartPackButton(false);
				mainHudDlg.SetValuePackButton();
			}
		}

		public static void GS_ITEMMALL_AMOUNT_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_ITEMMALL_AMOUNT_ACK packet = kDeserializePacket.GetPacket<GS_ITEMMALL_AMOUNT_ACK>();
			// An existing list for this loot table is emptied but kept, then refilled. With zero
			// items, an existing list ends empty and no list is created for a new key.
			if (NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts.ContainsKey(packet.i64LootTableUnique))
			{
				NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts[packet.i64LootTableUnique].Clear();
			}
			for (int i = 0; i < packet.i32NumItems; i++)
			{
				LOOT_TABLE_AMOUNT_INFO amountInfo = kDeserializePacket.GetPacket<LOOT_TABLE_AMOUNT_INFO>();
				// When the packet carries exactly one record, its amount is also copied onto the
				// mall item found by loot table unique. For example, a single record of 500 sets
				// m_nItemAmount to 500, while two or more records leave that field untouched.
				if (packet.i32NumItems == 1)
				{
					NrTSingleton<ItemMallItemManager>.Instance.GetItemByLootTableUnique(packet.i64LootTableUnique).m_nItemAmount = amountInfo.i32Amount;
				}
				// The list is created lazily on the first record for a key that has never been
				// seen.
				if (!NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts.ContainsKey(packet.i64LootTableUnique))
				{
					NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts[packet.i64LootTableUnique] = new List<LOOT_TABLE_AMOUNT_INFO>();
				}
				NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts[packet.i64LootTableUnique].Add(amountInfo);
			}
		}

		public static void GS_ITEMMALL_PAWN_RESET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_ITEMMALL_PAWN_RESET_ACK packet = kDeserializePacket.GetPacket<GS_ITEMMALL_PAWN_RESET_ACK>();
			// The reset timer and current group are stored first, so RefreshPawnShop reads the new
			// values.
			NrTSingleton<ItemMallItemManager>.Instance.m_pawnTimer = packet.i64ResetTimer;
			NrTSingleton<ItemMallItemManager>.Instance.m_pawnGroup = (int)packet.i16CurrGroup;
			Shop_Main_Dlg_UGUI shopMainDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_MAIN_DLG) as Shop_Main_Dlg_UGUI;
			if (shopMainDlg != null)
			{
				shopMainDlg.RefreshPawnShop();
			}
		}

		public static void GS_BILLINGCHECK_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_BILLINGCHECK_ACK packet = kDeserializePacket.GetPacket<GS_BILLINGCHECK_ACK>();
			if (packet.i32Result == 0)
			{
				// On success the price is worked out starting from m_nPrice. If the item has a
				// pricing table, the price is replaced by the table's entry for the current buy
				// count; for example, a buy count of 2 reads GetPriceByLevelIndex(2).
				ITEM_MALL_ITEM item = NrTSingleton<ItemMallItemManager>.Instance.GetItem(packet.i64ItemMallIndex);
				if (item != null)
				{
					PRICING_TABLE_INFO pricingTableInfo = NrTSingleton<NrBaseTableManager>.Instance.GetPricingTableInfo(item.m_nPriceTableID);
					int buyCount = NrTSingleton<ItemMallItemManager>.Instance.GetBuyCount(item.m_Idx);
					long price = item.m_nPrice;
					if (pricingTableInfo != null)
					{
						price = pricingTableInfo.GetPriceByLevelIndex(buyCount);
					}
					double num2 = (double)price * 0.01;
				}
			}
		}

		////////////////////////////////////////////////////////////////
		//	Character & Money Functions	
		////////////////////////////////////////////////////////////////

		public static void GS_CHARACTER_SUBDATA_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_CHARACTER_SUBDATA_ACK packet = kDeserializePacket.GetPacket<GS_CHARACTER_SUBDATA_ACK>();
			NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
			// When the character info is missing, none of the sub-data records are read from the
			// stream.
			if (myCharInfo != null)
			{
				for (int i = 0; i < packet.nDataCount; i++)
				{
					CHARACTER_SUBDATA subData = kDeserializePacket.GetPacket<CHARACTER_SUBDATA>();
					// Every record is stored before the type checks. The else-if chain below adds
					// at most one extra action for each record.
					myCharInfo.SetCharSubData((int)subData.nSubDataType, subData.nSubDataValue);
					if (subData.nSubDataType == 2)
					{
						// Type 2 sets the energy-full local push with a time argument of 0L.
						NrTSingleton<NkLocalPushManager>.Instance.SetPush(eLOCAL_PUSH_TYPE.eLOCAL_PUSH_ENERGY_FULL_COMPLETE, 0L);
					}
					else if (subData.nSubDataType >= 8 && subData.nSubDataType < 17)
					{
						myCharInfo.SetCharSubData((int)subData.nSubDataType, subData.nSubDataValue);
					}
					else if (subData.nSubDataType == 28)
					{
						// Type 28 is also passed to SetSubData_Warning after the normal store.
						myCharInfo.SetSubData_Warning((int)subData.nSubDataType, subData.nSubDataValue);
					}
					else if (subData.nSubDataType == 49)
					{
						myCharInfo.SetCharSubData((int)subData.nSubDataType, subData.nSubDataValue);
						// Type 49 refreshes the shield time on the HUD, if it is open.
						Main_HUD_Dlg_UGUI mainHudDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
						if (mainHudDlg != null)
						{
							mainHudDlg.UpdateShieldTime();
						}
					}
					else if (subData.nSubDataType == 63)
					{
						myCharInfo.SetCharSubData((int)subData.nSubDataType, subData.nSubDataValue);
						PlayerVaultDlg_UGUI playerVaultDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PLAYER_VAULT_DLG) as PlayerVaultDlg_UGUI;
					}
					else if ((subData.nSubDataType >= 52 && subData.nSubDataType <= 56) || (subData.nSubDataType >= 75 && subData.nSubDataType <= 79))
					{
						WarehouseDlg_UGUI warehouseDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.WAREHOUSE_DLG) as WarehouseDlg_UGUI;
						if (warehouseDlg != null)
						{
							warehouseDlg.RefreshCollectionData();
						}
						PlayerWalletDlg_UGUI playerWalletDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PLAYER_WALLET_DLG) as PlayerWalletDlg_UGUI;
						if (playerWalletDlg != null)
						{
							playerWalletDlg.RefreshResourcesInWarehouse();
						}
					}
					else if (subData.nSubDataType == 68)
					{
						// Type 68 refreshes the warehouse level and protection, and tells an open
						// upgrade dialog that the upgrade succeeded.
						WarehouseDlg_UGUI warehouseDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.WAREHOUSE_DLG) as WarehouseDlg_UGUI;
						if (warehouseDlg != null)
						{
							warehouseDlg.RefreshLevelAndProtection();
						}
						WarehouseUpgradeDlg_UGUI warehouseUpgradeDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.WAREHOUSE_UPGRADE_DLG) as WarehouseUpgradeDlg_UGUI;
						if (warehouseUpgradeDlg != null)
						{
							warehouseUpgradeDlg.OnUpgradeSuccess();
						}
					}
				}
			}
		}

		public static void GS_CHAR_DETAIL_INFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_CHAR_DETAIL_INFO_NFY packet = kDeserializePacket.GetPacket<GS_CHAR_DETAIL_INFO_NFY>();
			NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
			if (myCharInfo != null)
			{
                // Each detail record is a type and value pair stored with SetCharDetail. The count
                // loop only runs while character info exists.
                for (int i = 0; i < packet.nCount; i++)
                {
                    CHAR_DETAIL_INFO detail = kDeserializePacket.GetPacket<CHAR_DETAIL_INFO>();
                    myCharInfo.SetCharDetail((int)detail.nType, detail.nValue);
                }
            }
        }

		public static void GS_CHAR_MONTHDATA_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_CHAR_MONTHDATA_NFY packet = kDeserializePacket.GetPacket<GS_CHAR_MONTHDATA_NFY>();
			NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
			if (myCharInfo != null)
			{
				// Month data is stored by type in the same way as the detail records, one record
				// for each entry counted.
				for (int i = 0; i < packet.nCount; i++)
				{
					CHAR_MONTHDATA_INFO monthData = kDeserializePacket.GetPacket<CHAR_MONTHDATA_INFO>();
					myCharInfo.SetCharMonthData((int)monthData.nType, monthData.nValue);
				}
			}
		}

		public static void GS_CHAR_ACTIVITY_UPDATE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_CHAR_ACTIVITY_UPDATE_NFY packet = kDeserializePacket.GetPacket<GS_CHAR_ACTIVITY_UPDATE_NFY>();
			// The packet contents are not used. Each open form that shows energy or resources is
			// refreshed, and closed forms are skipped.
			Main_HUD_Dlg_UGUI mainHudDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
			if (mainHudDlg != null)
			{
				mainHudDlg.UpdateEnergy();
			}
			CampaignDlg_UGUI campaignDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CAMPAIGN_DLG) as CampaignDlg_UGUI;
			if (campaignDlg != null)
			{
				campaignDlg.UpdateEnergy();
			}
			MissionDlg_UGUI missionDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MISSION_DLG) as MissionDlg_UGUI;
			if (missionDlg != null)
			{
				missionDlg.UpdateResources();
			}
			MissionFindDlg_UGUI missionFindDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MISSION_FIND_DLG) as MissionFindDlg_UGUI;
			if (missionFindDlg != null)
			{
				missionFindDlg.UpdateEnergy();
			}
			ProfileEnemyDlg_UGUI profileEnemyDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PROFILE_ENEMY_DLG) as ProfileEnemyDlg_UGUI;
			if (profileEnemyDlg != null)
			{
				profileEnemyDlg.UpdateEnergy();
			}
			Battle_SimulationDlg_UGUI simulationDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_SIMULATION_POPUP_DLG) as Battle_SimulationDlg_UGUI;
			if (simulationDlg != null)
			{
				simulationDlg.UpdateResources();
			}
			BattleLoadoutDlg_UGUI battleLoadoutDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
			if (battleLoadoutDlg != null)
			{
				battleLoadoutDlg.UpdateEnergy();
			}
			CampaignRetryDlg_UGUI campaignRetryDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CAMPAIGN_RETRY_DLG) as CampaignRetryDlg_UGUI;
			if (campaignRetryDlg != null)
			{
				campaignRetryDlg.UpdateEnergy();
			}
		}
			
		public static void GS_RESET_ENERGY_RECHARGE_TIME_NFY(NkDeserializePacket kDeserializedPacket)
		{
			GS_RESET_ENERGY_RECHARGE_TIME_NFY packet = kDeserializedPacket.GetPacket<GS_RESET_ENERGY_RECHARGE_TIME_NFY>();
			if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo != null)
			{
				// The energy item unique selects the PVE or the PVP recharge time. Any other value
				// is ignored, and so is the whole packet when m_kMyCharInfo is null.
				if (packet.i32EnergyItemUnique == 1337973)
				{
					NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.SetPVERechargeTime(packet.i64ServerTime, packet.i64RechargeTime);
				}
				else if (packet.i32EnergyItemUnique == 1337979)
				{
					NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.SetPVPRechargeTime(packet.i64ServerTime, packet.i64RechargeTime);
				}
			}
		}

		public static void GS_CHAR_USE_FUEL_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_CHAR_USE_FUEL_NFY packet = kDeserializePacket.GetPacket<GS_CHAR_USE_FUEL_NFY>();
			// The inventory item with unique 70005 is looked up, and the count at its position is
			// set to the remaining fuel, narrowed to int.
			ITEM item = NkUserInventory.GetInstance().GetItem(70005);
			NkUserInventory.GetInstance().SetItemNum(item.m_nPosType, item.m_nItemPos, (int)packet.RemainingFuel);
		}

		public static void GS_PLAYER_DATA_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PLAYER_DATA_NFY packet = kDeserializePacket.GetPacket<GS_PLAYER_DATA_NFY>();
			// The old XP is read before UpdatePlayerLevelAndXP overwrites it. Analytics is sent
			// only when it is not -1, with the new and old XP as arguments.
			long exp = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetExp();
			if (exp != -1L)
			{
				long newExp = packet.i64PlyerXP;
				NrTSingleton<Analytics>.Instance.SendPlayerExp(newExp, exp);
			}
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.UpdatePlayerLevelAndXP(packet.i32PlayerLevel, packet.i64PlyerXP);
		}

		
		public static void GS_PLAYER_LEVEL_UP_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PLAYER_LEVEL_UP_NFY packet = kDeserializePacket.GetPacket<GS_PLAYER_LEVEL_UP_NFY>();
			int maxPVEEnergy = (int)NrTSingleton<NkLevelManager>.Instance.GetMaxPVEEnergy("PLAYER", packet.i32CurLevel);
			int maxPVPEnergy = (int)NrTSingleton<NkLevelManager>.Instance.GetMaxPVPEnergy("PLAYER", packet.i32CurLevel);
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.UpdateEnergy();
			// The reward records follow the header in the stream and are read in count order. With
			// zero rewards, an empty list is queued.
			List<GS_BATTLE_REWARD_ITEM> rewards = new List<GS_BATTLE_REWARD_ITEM>();
			for (int i = 0; i < packet.i32NumRewards; i++)
			{
				rewards.Add(kDeserializePacket.GetPacket<GS_BATTLE_REWARD_ITEM>());
			}
			// The level is stored as a short before the level-up is queued.
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.PlayerLevel = (short)packet.i32CurLevel;
			NrTSingleton<LevelUpStorageManager>.Instance.PushLevelUp(packet.i32PrevLevel, packet.i32CurLevel, rewards);
			// The static s_playerLevelUp event fires last, after the level is set and the level-up
			// entry is queued.
			s_playerLevelUp.Invoke();
		}

		////////////////////////////////////////////////////////////////
		//	Pathfinding & Movement Functions
		////////////////////////////////////////////////////////////////

		public static void GS_CHAR_FINDPATH_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_CHAR_FINDPATH_ACK packet = kDeserializePacket.GetPacket<GS_CHAR_FINDPATH_ACK>();
			NrCharBase character = NrTSingleton<NkCharManager>.Instance.GetCharByCharUnique(packet.CharUnique);
			// For an unknown character the handler returns without reading the path records.
			if (character == null)
			{
				return;
			}
			// The old path is cleared first, so the received points replace it instead of
			// extending it.
			character.m_kCharMove.ClearPath();
			for (int i = 0; i < packet.PathCount; i++)
			{
				GS_CHAR_PATH path = kDeserializePacket.GetPacket<GS_CHAR_PATH>();
				character.m_kCharMove.AddPath(new Vector3(path.Pos.x, path.Pos.y, path.Pos.z));
			}
			// If the client logic doesn't allow movement, the character is stopped with the new
			// path in place. Otherwise it starts moving along the path at once.
			if (!NrTSingleton<NkClientLogic>.Instance.IsMovable())
			{
				character.m_kCharMove.MoveStop(false, false);
			}
			else
			{
				character.m_kCharMove.ProcessCharMove(true);
			}
		}

		public static void GS_CHAR_MOVE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_CHAR_MOVE_ACK packet = kDeserializePacket.GetPacket<GS_CHAR_MOVE_ACK>();
			// Handling of the decoded packet is delegated to Update_GS_CHAR_MOVE_ACK.
			Update_GS_CHAR_MOVE_ACK(packet);
		}
	}
}
