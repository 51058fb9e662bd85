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
			NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_DLG);
			NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(G_ID_UGUI.SHOP_BUY_LOADING_DLG);
			GS_ITEMMALL_TRADE_ACK packet = kDeserializePacket.GetPacket<GS_ITEMMALL_TRADE_ACK>();
			if (packet.m_nResult == 0)
			{
				NrTSingleton<ItemMallItemManager>.Instance.AddItemMallBuyCountInfo(packet.m_MallIndex, packet.i32BuyCount);
				ITEM_MALL_ITEM item = NrTSingleton<ItemMallItemManager>.Instance.GetItem(packet.m_MallIndex);
				if (item != null)
				{
					string text = TKString.NEWString(packet.strGiftCharName);
					if (text != string.Empty)
					{
						string format = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format, new object[]
						{
							NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("706"),
							"targetname",
							text,
							"Product",
							NrTSingleton<NrTextMgr>.Instance.GetTextFromItem(item.m_strTextName)
						});
						Main_UI_SystemMessage_UGUI.ADDMessage(format);
					}
					else
					{
						Main_HUD_Dlg_UGUI main_HUD_Dlg_UGUI = (Main_HUD_Dlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG);
						if (main_HUD_Dlg_UGUI != null)
						{
							main_HUD_Dlg_UGUI.ShowStartPackButton(false);
							main_HUD_Dlg_UGUI.SetValuePackButton();
						}
						Shop_Main_Dlg_UGUI shop_Main_Dlg_UGUI = (Shop_Main_Dlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_MAIN_DLG);
						Shop_Confirm_Purchase_Bundle_UGUI shop_Confirm_Purchase_Bundle_UGUI = (Shop_Confirm_Purchase_Bundle_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_BUNDLE_DLG);
						if (shop_Confirm_Purchase_Bundle_UGUI != null)
						{
							shop_Confirm_Purchase_Bundle_UGUI.ShowReceivedLoot();
							if (shop_Main_Dlg_UGUI != null)
							{
								shop_Main_Dlg_UGUI.RefreshShop();
							}
						}
						else if (shop_Main_Dlg_UGUI != null)
						{
							shop_Main_Dlg_UGUI.ShowReceivedLoot();
						}
						Shop_LowCurrency_UGUI shop_LowCurrency_UGUI = (Shop_LowCurrency_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG);
						if (shop_LowCurrency_UGUI != null)
						{
							shop_LowCurrency_UGUI.ShowReceivedLoot();
						}
					}
					if (item.m_nMoneyType != 1)
					{
						PurchaseRequest purchaseRequestInfo = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
						if (purchaseRequestInfo != null && purchaseRequestInfo.m_purchaseType == ePurchaseType.ePurchaseType_IAP && !purchaseRequestInfo.m_usesCash)
						{
							NrTSingleton<Analytics>.Instance.SendIAPEconSinkEvent(purchaseRequestInfo);
							NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
							string categoryId = "shop_purchase";
							if (purchaseRequestInfo.m_currencyItemUnique == 70001L)
							{
								categoryId = "depot_shop_purchase";
							}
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
							List<LOOT_TABLE_AMOUNT_INFO> source = NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts[item.m_nLootTableUnique];
							foreach (LOOT_TABLE_AMOUNT_INFO current in source)
							{
								if (current.i8ItemType == 1)
								{
									NrTSingleton<Analytics>.Instance.SendIAPEconEvent((int)current.i64ItemId, current.i32Amount, purchaseRequestInfo.m_purchaseTarget, categoryId, placement);
								}
								else
								{
									NrTSingleton<Analytics>.Instance.SendIAPShardEconEvent((int)current.i64ItemId, current.i32Amount, purchaseRequestInfo.m_purchaseTarget, categoryId, placement);
								}
							}
						}
					}
					if (item.m_nMoneyType == 1)
					{
						PurchaseRequest purchaseRequestInfo2 = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
						if (purchaseRequestInfo2 != null && purchaseRequestInfo2.m_purchaseType == ePurchaseType.ePurchaseType_IAP && purchaseRequestInfo2.m_usesCash)
						{
							string storeId = "store_id";
							storeId = "google_play";
							string placement2 = "shop";
							switch (NrTSingleton<StateTracker>.Instance.GetShopPurchaseSource())
							{
							case eShopPurchaseSource.eShopPurchaseSource_MAIN_HUD:
								placement2 = "main_hud";
								break;
							case eShopPurchaseSource.eShopPurchaseSource_MINI_SHOP:
								placement2 = "mini_shop";
								break;
							case eShopPurchaseSource.eShopPurchaseSource_SHOP:
								placement2 = "shop";
								break;
							default:
								placement2 = "unknown";
								break;
							}
							string text2 = TKString.NEWString(packet.strTransactionID);
							NrTSingleton<Analytics>.Instance.SendIAPPurchaseEvent(purchaseRequestInfo2, (!(text2 != string.Empty)) ? "invalid_shop_receipt" : text2, placement2);
							NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
							List<LOOT_TABLE_AMOUNT_INFO> source2 = NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts[item.m_nLootTableUnique];
							foreach (LOOT_TABLE_AMOUNT_INFO current2 in source2)
							{
								if (current2.i8ItemType == 1)
								{
									NrTSingleton<Analytics>.Instance.SendIAPEconEvent((int)current2.i64ItemId, current2.i32Amount, purchaseRequestInfo2.m_purchaseTarget, "in_app_purchase", placement2);
								}
								else
								{
									NrTSingleton<Analytics>.Instance.SendIAPShardEconEvent((int)current2.i64ItemId, current2.i32Amount, purchaseRequestInfo2.m_purchaseTarget, "in_app_purchase", placement2);
								}
							}
						}
						if (BillingManager.eBillingType == BillingManager.eBillingManager_Type.BillingManager_Google)
						{
							BillingManager_Google billingManager_Google = BillingManager_Google.Instance.GetComponent<BillingManager_Google>();
							if (billingManager_Google != null)
							{
								billingManager_Google.ConsumeProduct(item.GetStoreItem());
							}
						}
						else if (BillingManager.eBillingType == BillingManager.eBillingManager_Type.BillingManager_TStore)
						{
							BillingManager_TStore billingManager_TStore = BillingManager_TStore.Instance.GetComponent<BillingManager_TStore>();
							if (billingManager_TStore != null)
							{
								billingManager_TStore.ClearData();
							}
						}
						if (PlayerPrefs.GetString(NrPrefsKey.SHOP_PRODUCT_ID).Equals(packet.m_MallIndex.ToString()))
						{
							PlayerPrefs.SetString(NrPrefsKey.SHOP_RECEIPT, string.Empty);
							PlayerPrefs.SetString(NrPrefsKey.SHOP_PRODUCT_ID, string.Empty);
						}
					}
					if (packet.m_MallIndex == 5001L)
					{
						Shop_Purchase_Starter_UGUI shop_Purchase_Starter_UGUI = (Shop_Purchase_Starter_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_PURCHASE_STARTER_DLG);
					}
				}
			}
			else
			{
				PurchaseRequest purchaseRequestInfo3 = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
				if (purchaseRequestInfo3 != null && purchaseRequestInfo3.m_purchaseType == ePurchaseType.ePurchaseType_IAP)
				{
					NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
				}
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("211"));
				if (BillingManager.eBillingType == BillingManager.eBillingManager_Type.BillingManager_Google)
				{
					BillingManager_Google billingManager_Google2 = BillingManager_Google.Instance.GetComponent<BillingManager_Google>();
					if (billingManager_Google2 != null && billingManager_Google2.m_RecoveryItem != null)
					{
						billingManager_Google2.ConsumeProduct();
					}
				}
				else if (BillingManager.eBillingType == BillingManager.eBillingManager_Type.BillingManager_TStore)
				{
					BillingManager_TStore billingManager_TStore2 = BillingManager_TStore.Instance.GetComponent<BillingManager_TStore>();
					if (billingManager_TStore2 != null)
					{
						billingManager_TStore2.ClearData();
					}
				}
			}
			NrTSingleton<NrMainSystem>.Instance.m_bIsBilling = false;
		}

		public static void GS_ITEMMALL_NEXT_PAWN_CYCLE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_ITEMMALL_NEXT_PAWN_CYCLE_ACK packet = kDeserializePacket.GetPacket<GS_ITEMMALL_NEXT_PAWN_CYCLE_ACK>();
			if (packet.i32Result == 0)
			{
				Shop_Main_Dlg_UGUI shop_Main_Dlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_MAIN_DLG) as Shop_Main_Dlg_UGUI;
				if (shop_Main_Dlg_UGUI != null)
				{
					shop_Main_Dlg_UGUI.RefreshPawnShop();
				}
			}
		}

		public static void GS_ITEMMALL_BUYCOUNT_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_ITEMMALL_BUYCOUNT_NFY packet = kDeserializePacket.GetPacket<GS_ITEMMALL_BUYCOUNT_NFY>();
			NrTSingleton<ItemMallItemManager>.Instance.AddItemMallBuyCountInfo(packet.i64ItemMallID, packet.i32BuyCount);
		}

		public static void GS_ITEM_DURATION_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_ITEM_DURATION_NFY packet = kDeserializePacket.GetPacket<GS_ITEM_DURATION_NFY>();
			ITEM_MALL_ITEM item = NrTSingleton<ItemMallItemManager>.Instance.GetItem(packet.i64ItemIdx);
			ITEMMALL_DURATION_INFO iTEMMALL_DURATION_INFO = new ITEMMALL_DURATION_INFO();
			iTEMMALL_DURATION_INFO.i32LootTableUnique = (int)item.m_nLootTableUnique;
			iTEMMALL_DURATION_INFO.i64EndTime = packet.i64EndTime;
			NrTSingleton<ItemMallItemManager>.Instance.m_enabledDurationItems.Add(iTEMMALL_DURATION_INFO);
			Main_HUD_Dlg_UGUI main_HUD_Dlg_UGUI = (Main_HUD_Dlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG);
			if (main_HUD_Dlg_UGUI != null)
			{
				main_HUD_Dlg_UGUI.ShowStartPackButton(false);
				main_HUD_Dlg_UGUI.SetValuePackButton();
			}
		}

		public static void GS_ITEMMALL_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_ITEMMALL_INFO_ACK packet = kDeserializePacket.GetPacket<GS_ITEMMALL_INFO_ACK>();
			NrTSingleton<ItemMallItemManager>.Instance.ClearItemMallData();
			for (int i = 0; i < (int)packet.i16Count; i++)
			{
				ITEMMALL_DATA packet2 = kDeserializePacket.GetPacket<ITEMMALL_DATA>();
				NrTSingleton<ItemMallItemManager>.Instance.AddItemMallData(packet2);
			}
			if (packet.i8Login == 1)
			{
				NrTSingleton<ItemMallItemManager>.Instance.ClearItemMallBuyCount();
			}
			for (int i = 0; i < (int)packet.i16BuyCount; i++)
			{
				ITEMMALLBUYCOUNT_INFO packet3 = kDeserializePacket.GetPacket<ITEMMALLBUYCOUNT_INFO>();
				NrTSingleton<ItemMallItemManager>.Instance.AddItemMallBuyCountInfo(packet3.i64ItemMallID, packet3.i32BuyCount);
			}
			Main_HUD_Dlg_UGUI main_HUD_Dlg_UGUI = (Main_HUD_Dlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG);
			if (main_HUD_Dlg_UGUI != null)
			{
				main_HUD_Dlg_UGUI.ShowStartPackButton(false);
				main_HUD_Dlg_UGUI.SetValuePackButton();
			}
		}

		public static void GS_ITEMMALL_AMOUNT_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_ITEMMALL_AMOUNT_ACK packet = kDeserializePacket.GetPacket<GS_ITEMMALL_AMOUNT_ACK>();
			if (NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts.ContainsKey(packet.i64LootTableUnique))
			{
				NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts[packet.i64LootTableUnique].Clear();
			}
			for (int i = 0; i < packet.i32NumItems; i++)
			{
				LOOT_TABLE_AMOUNT_INFO packet2 = kDeserializePacket.GetPacket<LOOT_TABLE_AMOUNT_INFO>();
				if (packet.i32NumItems == 1)
				{
					NrTSingleton<ItemMallItemManager>.Instance.GetItemByLootTableUnique(packet.i64LootTableUnique).m_nItemAmount = packet2.i32Amount;
				}
				if (!NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts.ContainsKey(packet.i64LootTableUnique))
				{
					NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts[packet.i64LootTableUnique] = new List<LOOT_TABLE_AMOUNT_INFO>();
				}
				NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts[packet.i64LootTableUnique].Add(packet2);
			}
		}

		public static void GS_ITEMMALL_PAWN_RESET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_ITEMMALL_PAWN_RESET_ACK packet = kDeserializePacket.GetPacket<GS_ITEMMALL_PAWN_RESET_ACK>();
			NrTSingleton<ItemMallItemManager>.Instance.m_pawnTimer = packet.i64ResetTimer;
			NrTSingleton<ItemMallItemManager>.Instance.m_pawnGroup = (int)packet.i16CurrGroup;
			Shop_Main_Dlg_UGUI shop_Main_Dlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_MAIN_DLG) as Shop_Main_Dlg_UGUI;
			if (shop_Main_Dlg_UGUI != null)
			{
				shop_Main_Dlg_UGUI.RefreshPawnShop();
			}
		}

		public static void GS_BILLINGCHECK_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_BILLINGCHECK_ACK packet = kDeserializePacket.GetPacket<GS_BILLINGCHECK_ACK>();
			if (packet.i32Result == 0)
			{
				ITEM_MALL_ITEM item = NrTSingleton<ItemMallItemManager>.Instance.GetItem(packet.i64ItemMallIndex);
				if (item != null)
				{
					PRICING_TABLE_INFO pricingTableInfo = NrTSingleton<NrBaseTableManager>.Instance.GetPricingTableInfo(item.m_nPriceTableID);
					int buyCount = NrTSingleton<ItemMallItemManager>.Instance.GetBuyCount(item.m_Idx);
					long num = item.m_nPrice;
					if (pricingTableInfo != null)
					{
						num = pricingTableInfo.GetPriceByLevelIndex(buyCount);
					}
					double num2 = (double)num * 0.01;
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
			if (myCharInfo != null)
			{
				for (int i = 0; i < packet.nDataCount; i++)
				{
					CHARACTER_SUBDATA packet2 = kDeserializePacket.GetPacket<CHARACTER_SUBDATA>();
					myCharInfo.SetCharSubData((int)packet2.nSubDataType, packet2.nSubDataValue);
					if (packet2.nSubDataType == 2)
					{
						NrTSingleton<NkLocalPushManager>.Instance.SetPush(eLOCAL_PUSH_TYPE.eLOCAL_PUSH_ENERGY_FULL_COMPLETE, 0L);
					}
					else if (packet2.nSubDataType >= 8 && packet2.nSubDataType < 17)
					{
						myCharInfo.SetCharSubData((int)packet2.nSubDataType, packet2.nSubDataValue);
					}
					else if (packet2.nSubDataType == 28)
					{
						myCharInfo.SetSubData_Warning((int)packet2.nSubDataType, packet2.nSubDataValue);
					}
					else if (packet2.nSubDataType == 49)
					{
						myCharInfo.SetCharSubData((int)packet2.nSubDataType, packet2.nSubDataValue);
						Main_HUD_Dlg_UGUI main_HUD_Dlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
						if (main_HUD_Dlg_UGUI != null)
						{
							main_HUD_Dlg_UGUI.UpdateShieldTime();
						}
					}
					else if (packet2.nSubDataType == 63)
					{
						myCharInfo.SetCharSubData((int)packet2.nSubDataType, packet2.nSubDataValue);
						PlayerVaultDlg_UGUI playerVaultDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PLAYER_VAULT_DLG) as PlayerVaultDlg_UGUI;
					}
					else if ((packet2.nSubDataType >= 52 && packet2.nSubDataType <= 56) || (packet2.nSubDataType >= 75 && packet2.nSubDataType <= 79))
					{
						WarehouseDlg_UGUI warehouseDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.WAREHOUSE_DLG) as WarehouseDlg_UGUI;
						if (warehouseDlg_UGUI != null)
						{
							warehouseDlg_UGUI.RefreshCollectionData();
						}
						PlayerWalletDlg_UGUI playerWalletDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PLAYER_WALLET_DLG) as PlayerWalletDlg_UGUI;
						if (playerWalletDlg_UGUI != null)
						{
							playerWalletDlg_UGUI.RefreshResourcesInWarehouse();
						}
					}
					else if (packet2.nSubDataType == 68)
					{
						WarehouseDlg_UGUI warehouseDlg_UGUI2 = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.WAREHOUSE_DLG) as WarehouseDlg_UGUI;
						if (warehouseDlg_UGUI2 != null)
						{
							warehouseDlg_UGUI2.RefreshLevelAndProtection();
						}
						WarehouseUpgradeDlg_UGUI warehouseUpgradeDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.WAREHOUSE_UPGRADE_DLG) as WarehouseUpgradeDlg_UGUI;
						if (warehouseUpgradeDlg_UGUI != null)
						{
							warehouseUpgradeDlg_UGUI.OnUpgradeSuccess();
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
                for (int i = 0; i < packet.nCount; i++)
                {
                    CHAR_DETAIL_INFO packet2 = kDeserializePacket.GetPacket<CHAR_DETAIL_INFO>();
                    myCharInfo.SetCharDetail((int)packet2.nType, packet2.nValue);
                }
            }
        }

		public static void GS_CHAR_MONTHDATA_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_CHAR_MONTHDATA_NFY packet = kDeserializePacket.GetPacket<GS_CHAR_MONTHDATA_NFY>();
			NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
			if (myCharInfo != null)
			{
				for (int i = 0; i < packet.nCount; i++)
				{
					CHAR_MONTHDATA_INFO packet2 = kDeserializePacket.GetPacket<CHAR_MONTHDATA_INFO>();
					myCharInfo.SetCharMonthData((int)packet2.nType, packet2.nValue);
				}
			}
		}

		public static void GS_CHAR_ACTIVITY_UPDATE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_CHAR_ACTIVITY_UPDATE_NFY packet = kDeserializePacket.GetPacket<GS_CHAR_ACTIVITY_UPDATE_NFY>();
			Main_HUD_Dlg_UGUI main_HUD_Dlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
			if (main_HUD_Dlg_UGUI != null)
			{
				main_HUD_Dlg_UGUI.UpdateEnergy();
			}
			CampaignDlg_UGUI campaignDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CAMPAIGN_DLG) as CampaignDlg_UGUI;
			if (campaignDlg_UGUI != null)
			{
				campaignDlg_UGUI.UpdateEnergy();
			}
			MissionDlg_UGUI missionDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MISSION_DLG) as MissionDlg_UGUI;
			if (missionDlg_UGUI != null)
			{
				missionDlg_UGUI.UpdateResources();
			}
			MissionFindDlg_UGUI missionFindDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MISSION_FIND_DLG) as MissionFindDlg_UGUI;
			if (missionFindDlg_UGUI != null)
			{
				missionFindDlg_UGUI.UpdateEnergy();
			}
			ProfileEnemyDlg_UGUI profileEnemyDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PROFILE_ENEMY_DLG) as ProfileEnemyDlg_UGUI;
			if (profileEnemyDlg_UGUI != null)
			{
				profileEnemyDlg_UGUI.UpdateEnergy();
			}
			Battle_SimulationDlg_UGUI battle_SimulationDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_SIMULATION_POPUP_DLG) as Battle_SimulationDlg_UGUI;
			if (battle_SimulationDlg_UGUI != null)
			{
				battle_SimulationDlg_UGUI.UpdateResources();
			}
			BattleLoadoutDlg_UGUI battleLoadoutDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
			if (battleLoadoutDlg_UGUI != null)
			{
				battleLoadoutDlg_UGUI.UpdateEnergy();
			}
			CampaignRetryDlg_UGUI campaignRetryDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CAMPAIGN_RETRY_DLG) as CampaignRetryDlg_UGUI;
			if (campaignRetryDlg_UGUI != null)
			{
				campaignRetryDlg_UGUI.UpdateEnergy();
			}
		}
			
		public static void GS_RESET_ENERGY_RECHARGE_TIME_NFY(NkDeserializePacket kDeserializedPacket)
		{
			GS_RESET_ENERGY_RECHARGE_TIME_NFY packet = kDeserializedPacket.GetPacket<GS_RESET_ENERGY_RECHARGE_TIME_NFY>();
			if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo != null)
			{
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
			ITEM item = NkUserInventory.GetInstance().GetItem(70005);
			NkUserInventory.GetInstance().SetItemNum(item.m_nPosType, item.m_nItemPos, (int)packet.RemainingFuel);
		}

		public static void GS_PLAYER_DATA_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PLAYER_DATA_NFY packet = kDeserializePacket.GetPacket<GS_PLAYER_DATA_NFY>();
			long exp = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetExp();
			if (exp != -1L)
			{
				long num = packet.i64PlyerXP;
				NrTSingleton<Analytics>.Instance.SendPlayerExp(num, exp);
			}
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.UpdatePlayerLevelAndXP(packet.i32PlayerLevel, packet.i64PlyerXP);
		}

		
		public static void GS_PLAYER_LEVEL_UP_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PLAYER_LEVEL_UP_NFY packet = kDeserializePacket.GetPacket<GS_PLAYER_LEVEL_UP_NFY>();
			int maxPVEEnergy = (int)NrTSingleton<NkLevelManager>.Instance.GetMaxPVEEnergy("PLAYER", packet.i32CurLevel);
			int maxPVPEnergy = (int)NrTSingleton<NkLevelManager>.Instance.GetMaxPVPEnergy("PLAYER", packet.i32CurLevel);
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.UpdateEnergy();
			List<GS_BATTLE_REWARD_ITEM> list = new List<GS_BATTLE_REWARD_ITEM>();
			for (int i = 0; i < packet.i32NumRewards; i++)
			{
				list.Add(kDeserializePacket.GetPacket<GS_BATTLE_REWARD_ITEM>());
			}
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.PlayerLevel = (short)packet.i32CurLevel;
			NrTSingleton<LevelUpStorageManager>.Instance.PushLevelUp(packet.i32PrevLevel, packet.i32CurLevel, list);
			s_playerLevelUp.Invoke();
		}

		////////////////////////////////////////////////////////////////
		//	Pathfinding & Movement Functions
		////////////////////////////////////////////////////////////////

		public static void GS_CHAR_FINDPATH_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_CHAR_FINDPATH_ACK packet = kDeserializePacket.GetPacket<GS_CHAR_FINDPATH_ACK>();
			NrCharBase charByCharUnique = NrTSingleton<NkCharManager>.Instance.GetCharByCharUnique(packet.CharUnique);
			if (charByCharUnique == null)
			{
				return;
			}
			charByCharUnique.m_kCharMove.ClearPath();
			for (int i = 0; i < packet.PathCount; i++)
			{
				GS_CHAR_PATH packet2 = kDeserializePacket.GetPacket<GS_CHAR_PATH>();
				charByCharUnique.m_kCharMove.AddPath(new Vector3(packet2.Pos.x, packet2.Pos.y, packet2.Pos.z));
			}
			if (!NrTSingleton<NkClientLogic>.Instance.IsMovable())
			{
				charByCharUnique.m_kCharMove.MoveStop(false, false);
			}
			else
			{
				charByCharUnique.m_kCharMove.ProcessCharMove(true);
			}
		}

		public static void GS_CHAR_MOVE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_CHAR_MOVE_ACK packet = kDeserializePacket.GetPacket<GS_CHAR_MOVE_ACK>();
			Update_GS_CHAR_MOVE_ACK(packet);
		}
	}
}
