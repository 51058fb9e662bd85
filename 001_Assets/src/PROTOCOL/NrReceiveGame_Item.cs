using UnityEngine;
using System;
using GAME;
using System.Text;
using System.Collections.Generic;

namespace PROTOCOL
{
	partial class NrReceiveGame
	{
		public static void GS_ITEM_SET_ACK( NkDeserializePacket kDeserializePacket )
		{	
			GS_ITEM_SET_ACK pkGS_ITEM_SET_ACK = kDeserializePacket.GetPacket<GS_ITEM_SET_ACK>();	
			
			if ( pkGS_ITEM_SET_ACK.kItem.m_nPosType == (int)eITEM_POS_TYPE.ITEM_POS_SLOT )
				return;
			
			int itemUnique = 0;
			
			ITEM prevItem = NkUserInventory.GetInstance().GetItem(pkGS_ITEM_SET_ACK.kItem.m_nPosType, pkGS_ITEM_SET_ACK.kItem.m_nItemPos);
			if (prevItem != null)
			{
				itemUnique = prevItem.m_nItemUnique;
			}
			else
			{
				itemUnique = pkGS_ITEM_SET_ACK.kItem.m_nItemUnique;
			}
			

#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IOS
			int nCount = NkUserInventory.GetInstance().Get_First_ItemCnt(itemUnique);
#endif
			bool dirtyFlag = false;
			if (itemUnique == 70000)
			{
				int addAmount = 0;
				if (prevItem != null)
				{
					addAmount = pkGS_ITEM_SET_ACK.kItem.m_nItemNum - prevItem.m_nItemNum;
				}
				else
				{
					addAmount = pkGS_ITEM_SET_ACK.kItem.m_nItemNum;
				}
				Shop_Purchase_Starter_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.SHOP_PURCHASE_STARTER_DLG ) as Shop_Purchase_Starter_UGUI;
				if (form != null)
				{
					dirtyFlag = form.SetHCAmount(addAmount);
				}
			}

			if( pkGS_ITEM_SET_ACK.kItem.m_nItemUnique > 0 ) 
			{
				eITEM_TYPE eItemType = NrTSingleton<ItemManager>.Instance.GetItemTypeByItemUnique(pkGS_ITEM_SET_ACK.kItem.m_nItemUnique);

				if (dirtyFlag == false)
				{
					if( pkGS_ITEM_SET_ACK.m_SetType == 8 || pkGS_ITEM_SET_ACK.m_SetType == 4)
					{
						Shop_Purchase_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.LoadGroupForm( G_ID_UGUI.SHOP_PURCHASE_DLG ) as Shop_Purchase_UGUI;
						if (form != null)
						{
							form.SetItem( pkGS_ITEM_SET_ACK.kItem );	
						}
					}
				}

				int prevNum = (prevItem != null) ? prevItem.m_nItemNum : 0;
				NkUserInventory.GetInstance().SetInfo( pkGS_ITEM_SET_ACK.kItem, pkGS_ITEM_SET_ACK.m_SetType );
				NrTSingleton<CurrencyAddedDlgManager>.Instance.CurrencyAdded( itemUnique, prevNum, pkGS_ITEM_SET_ACK.kItem.m_nItemNum, CurrencyAddedDlgManager.CurrencyAddType.STANDARD );
				NrTSingleton<CurrencyAddedDlgManager>.Instance.OpenGUI();

				if ( itemUnique == 1337979 || itemUnique == 1337973 ) 
				{
					NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.UpdateEnergy();	
				}
			}
			else
			{
				NkUserInventory.GetInstance().ItemRemove( pkGS_ITEM_SET_ACK.kItem.m_nPosType, pkGS_ITEM_SET_ACK.kItem.m_nItemPos );
			}

			

			bool Show_Supply_Use_Resultdlg = false;
			
			//아이템
			ITEMINFO pItemInfo	=  NrTSingleton<ItemManager>.Instance.GetItemInfo(itemUnique);		
			if(pItemInfo != null && pItemInfo.m_nFunctions == (int)eITEM_SUPPLY_FUNCTION.RandomExchange)
			{
				Show_Supply_Use_Resultdlg	= true;
			}
			
			if (itemUnique == 1337973 || itemUnique == 1337979)
			{
				Main_HUD_Dlg_UGUI mainHudDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.MAIN_HUD_DLG ) as Main_HUD_Dlg_UGUI;
				if (mainHudDlg != null)
				{
					mainHudDlg.UpdateEnergy();
				}

				CampaignDlg_UGUI campaignDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.CAMPAIGN_DLG ) as CampaignDlg_UGUI;
				if (campaignDlg != null)
				{
					campaignDlg.UpdateEnergy();
				}

				MissionDlg_UGUI missionDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.MISSION_DLG ) as MissionDlg_UGUI;
				if (missionDlg != null)
				{
					missionDlg.UpdateResources();
				}

				MissionFindDlg_UGUI missionFindDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.MISSION_FIND_DLG ) as MissionFindDlg_UGUI;
				if (missionFindDlg != null)
				{
					missionFindDlg.UpdateEnergy();
				}

				ProfileEnemyDlg_UGUI profileEnemyDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.PROFILE_ENEMY_DLG ) as ProfileEnemyDlg_UGUI;
				if (profileEnemyDlg != null)
				{
					profileEnemyDlg.UpdateEnergy();
				}

				Battle_SimulationDlg_UGUI simulationDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.BATTLE_SIMULATION_POPUP_DLG ) as Battle_SimulationDlg_UGUI;
				if (simulationDlg != null)
				{
					simulationDlg.UpdateResources();
				}

				BattleLoadoutDlg_UGUI battleLoadoutDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.BATTLE_LOADOUT_DLG ) as BattleLoadoutDlg_UGUI;
				if (battleLoadoutDlg != null)
				{
					battleLoadoutDlg.UpdateEnergy();
				}

				MatchmakingDlg_UGUI matchmakingDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.MATCHMAKING_DLG ) as MatchmakingDlg_UGUI;
				if (matchmakingDlg != null)
				{
					matchmakingDlg.UpdateAttackButton();
				}

				CampaignRetryDlg_UGUI campaignRetryDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.CAMPAIGN_RETRY_DLG ) as CampaignRetryDlg_UGUI;
				if (campaignRetryDlg != null)
				{
					campaignRetryDlg.UpdateEnergy();
				}

			}
			
			//Home Dlg
			Main_HUD_Dlg_UGUI form1 = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.MAIN_HUD_DLG ) as Main_HUD_Dlg_UGUI;
			if (form1 != null)
			{
				form1.UpdateCurrentResources();
			}

			PlayerWalletDlg_UGUI playerWalletDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PLAYER_WALLET_DLG) as PlayerWalletDlg_UGUI;
			if (playerWalletDlg != null)
			{
				playerWalletDlg.RefreshResourcesOwned();
			}

			// 모의전 다이얼로그
			Battle_SimulationDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.BATTLE_SIMULATION_POPUP_DLG ) as Battle_SimulationDlg_UGUI;
			if (dlg != null)
			{
				dlg.UpdateResources();
			}
			
			MissionDlg_UGUI missionDlg2 = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.MISSION_DLG ) as MissionDlg_UGUI;
			if (missionDlg2 != null)
			{
				missionDlg2.UpdateResources();
			}
				
			Shop_Main_Dlg_UGUI shopMainDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.SHOP_MAIN_DLG ) as Shop_Main_Dlg_UGUI;
			if (shopMainDlg != null)
			{
				shopMainDlg.UpdateCurrency();
			}

			WarehouseDlg_UGUI warehouse = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.WAREHOUSE_DLG ) as WarehouseDlg_UGUI;
			if (warehouse != null)
			{
				warehouse.RefreshSupplyExchange();
			}

            #if UNITY_EDITOR || UNITY_ANDROID || UNITY_IOS
			int nCount_After = NkUserInventory.GetInstance().Get_First_ItemCnt(itemUnique);
			if (nCount_After < nCount)
			{
				if (itemUnique == 78007
				|| itemUnique == 70000
				|| itemUnique == 3141592)
				{
					BlackMarketDlg_UGUI shopDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.BLACK_MARKET_DLG ) as BlackMarketDlg_UGUI;
					if (shopDlg != null)
					{
						shopDlg.RefreshCurrency(itemUnique);
					}
				}
			}
            #endif

			SurvivorSatelliteTruck_UGUI survivorSatelliteTruck = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.SURVIVORSATELLITETRUCK_DLG ) as SurvivorSatelliteTruck_UGUI;
			if (survivorSatelliteTruck != null)
			{
				survivorSatelliteTruck.SetCurrencyText();
			}

			AchievementsDlg_UGUI achievement = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.ACHIEVEMENT_DLG ) as AchievementsDlg_UGUI;
			if (achievement != null)
			{
				achievement.UpdateCurrentResources();
			}

			if (itemUnique >= 40001 && itemUnique <= 40005)
			{
				if (warehouse != null)
				{
					warehouse.ResetSupplyExchangeSlider();
				}
			}

			ManageCharactersDlg_UGUI manageCharacterDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.MANAGE_CHARACTERS_DLG) as ManageCharactersDlg_UGUI;
			if (manageCharacterDlg != null)
			{
				manageCharacterDlg.SetupEnhanceTab();
			}

			if (pItemInfo == null)
				return;

			if(pItemInfo.m_nItemType == (int)eITEM_TYPE.QUEST_ITEM_TYPE_NONE)
			{
				SoldierEvents.s_soldierPromotionMaterialObtainedEvent.Invoke();
			}

			if (pItemInfo.m_nItemType == (int)eITEM_TYPE.QUEST_ITEM_TYPE_SUPPLY)
			{
				SoldierEvents.s_soldierSupplyObtainedEvent.Invoke();
			}
		}
		
		public static void GS_SET_ITEM_SLOT_ACK( NkDeserializePacket kDeserializePacket)
		{
			GS_SET_ITEM_SLOT_ACK pkGS_SET_ITEM_SLOT_ACK = kDeserializePacket.GetPacket<GS_SET_ITEM_SLOT_ACK>();
			Debug.Log("GS_SET_ITEM_SLOT_ACK = nBuildingLevel : " + pkGS_SET_ITEM_SLOT_ACK.nBuildingLevel);

		}		
		
		public static void GS_ITEM_SOL_SET_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_ITEM_SOL_SET_ACK pkGS_ITEM_SOL_SET_ACK = kDeserializePacket.GetPacket<GS_ITEM_SOL_SET_ACK>();
			
			NrCharUser pkCharUser = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;
			if( pkCharUser == null ) return;
			
			NkSoldierInfo pkSoldierInfo = pkCharUser.GetPersonInfo().GetSoldierInfoFromSolID(pkGS_ITEM_SOL_SET_ACK.nSolID);
			if( pkSoldierInfo == null )
				return;

			if( pkGS_ITEM_SOL_SET_ACK.kItem == null )
				return;
			
			pkSoldierInfo.RemoveItem( pkGS_ITEM_SOL_SET_ACK.kItem.m_nItemPos );

			if( pkGS_ITEM_SOL_SET_ACK.kItem.m_nItemID != 0 )
			{
				pkSoldierInfo.SetItem( pkGS_ITEM_SOL_SET_ACK.kItem );
			}

			pkSoldierInfo.UpdateSoldierStatInfo();
		}
		
		public static void GS_ITEM_MOVE_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_ITEM_MOVE_ACK pkACK = kDeserializePacket.GetPacket<GS_ITEM_MOVE_ACK>();

			ClickBlockerDlg_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.CLICK_BLOCKER_DLG ) as ClickBlockerDlg_UGUI;
			if (form != null)
			{
				form.OnAck( pkACK );
			}

			if (pkACK.m_nResult == 0)
			{
				if (NrTSingleton<UnityForms.FormsManager>.Instance.IsShow( G_ID.WAREHOUSE_INVENTORY_DLG ) == true)
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("218"), SYSTEM_MESSAGE_TYPE.SHORT_DELAY);
				}

				BattleLoadoutDlg_UGUI battleLoadoutDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.BATTLE_LOADOUT_DLG ) as BattleLoadoutDlg_UGUI;
				if (battleLoadoutDlg != null)
				{
					battleLoadoutDlg.RefreshEquippedGear();
				}
			}
			else
			{
				if (pkACK.m_nResult == -5)
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5053"), SYSTEM_MESSAGE_TYPE.CONFIRM_L);
				}
				else
				if (pkACK.m_nResult == -10)
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5054"), SYSTEM_MESSAGE_TYPE.CONFIRM_L);
				}
			}
		}


		public static void GS_ITEM_COMPOUND_EQUIP_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_ITEM_COMPOUND_EQUIP_ACK pkGS_ITEM_COMPOUND_EQUIP_ACK = kDeserializePacket.GetPacket<GS_ITEM_COMPOUND_EQUIP_ACK>();
			if (pkGS_ITEM_COMPOUND_EQUIP_ACK.m_nResult == 0)
			{
				BattleLoadoutDlg_UGUI battleLoadoutDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
				if(battleLoadoutDlg != null)
				{
					battleLoadoutDlg.RefreshEquippedGear();
				}
			}
		}
        
		public static void GS_ITEM_INVEN_SORT_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_ITEM_INVEN_SORT_ACK pkGS_ITEM_INVEN_SORT_ACK = kDeserializePacket.GetPacket<GS_ITEM_INVEN_SORT_ACK>();
			ITEM[] itemlist = new ITEM[pkGS_ITEM_INVEN_SORT_ACK.m_shCount];

			//먼저 받아온뒤 
			for( int i=0; i<pkGS_ITEM_INVEN_SORT_ACK.m_shCount; ++i )
			{
				itemlist[i] = kDeserializePacket.GetPacket<ITEM>();
			}

			if (pkGS_ITEM_INVEN_SORT_ACK.m_shCount > 0)
			{
				//기존 탭을 비워버리고 
				NkUserInventory.GetInstance().Get_Tab_List_Clear(itemlist[0].m_nPosType);

				// 인벤 아이템리스트를 SET해준다
				Protocol_Item.Sort_Item_Clear();
				for (int i = 0; i < itemlist.Length; ++i)
				{
					NkUserInventory.GetInstance().SetInfo(itemlist[i], -1);
					Protocol_Item.Set_Sort_Item(itemlist[i]);
				}
			}
		}
		
		public static void GS_ITEMS_DELETE_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_ITEMS_DELETE_ACK pkACK = kDeserializePacket.GetPacket<GS_ITEMS_DELETE_ACK>();

			int itemUnique = 0;
			
			if( pkACK.m_nResult == 0 ){
				ITEM item = NkUserInventory.GetInstance().GetItem(pkACK.m_byPosType, pkACK.m_shPosItem);
				if (item != null) {
					itemUnique = item.m_nItemUnique;
				}

				if (!NkUserInventory.GetInstance().ItemRemove((int)pkACK.m_byPosType, pkACK.m_shPosItem))
				{
					Debug.LogWarning("--------- NrReceiveGame_Item.cs -- GS_ITEMS_DELETE_ACK -- pkACK.m_byPosType -- " + pkACK.m_byPosType  + " -- " + Environment.TickCount );
					Debug.LogWarning("--------- NrReceiveGame_Item.cs -- GS_ITEMS_DELETE_ACK -- pkACK.m_shPosItem -- " + pkACK.m_shPosItem  + " -- " + Environment.TickCount );
				}
			}
			
			Main_HUD_Dlg_UGUI mainHudDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.MAIN_HUD_DLG ) as Main_HUD_Dlg_UGUI;
			if (mainHudDlg != null)
			{
				mainHudDlg.UpdateCurrentResources();
			}
			
			// 모의전 다이얼로그
			Battle_SimulationDlg_UGUI simulationDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.BATTLE_SIMULATION_POPUP_DLG ) as Battle_SimulationDlg_UGUI;			
			if (simulationDlg != null)
			{
				simulationDlg.UpdateResources();
			}
			
			MissionDlg_UGUI missionDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.MISSION_DLG ) as MissionDlg_UGUI;
			if (missionDlg != null)
			{
				missionDlg.UpdateResources();
			}

			AchievementsDlg_UGUI achievementDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.ACHIEVEMENT_DLG ) as AchievementsDlg_UGUI;
			if (achievementDlg != null)
			{
				achievementDlg.UpdateCurrentResources();
			}

			if (itemUnique == 1337979 || itemUnique == 1337973) 
			{
				NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.UpdateEnergy();
			}
		}
		
		public static void GS_ITEMS_REMOVE_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_ITEMS_REMOVE_ACK pkGS_ITEMS_REMOVE_ACK = kDeserializePacket.GetPacket<GS_ITEMS_REMOVE_ACK>();
			if (pkGS_ITEMS_REMOVE_ACK.Result == 0)
			{
				int itemUnique = 0;
				ITEM item = NkUserInventory.GetInstance().GetItem(pkGS_ITEMS_REMOVE_ACK.PosType, pkGS_ITEMS_REMOVE_ACK.ItemPos);
				if (item != null) {
					itemUnique = item.m_nItemUnique;
				}
				NkUserInventory.GetInstance().ItemRemove((int)pkGS_ITEMS_REMOVE_ACK.PosType, pkGS_ITEMS_REMOVE_ACK.ItemPos, pkGS_ITEMS_REMOVE_ACK.i16ItemNum);
                
				bool Show_Supply_Use_Resultdlg = false;
				
				//아이템
				ITEMINFO pItemInfo = NrTSingleton<ItemManager>.Instance.GetItemInfo(itemUnique);
                if (pItemInfo != null && pItemInfo.m_nFunctions == (int)eITEM_SUPPLY_FUNCTION.RandomExchange)
                {
                    Show_Supply_Use_Resultdlg = true;
                }
			}
		}
		
		// 아이템 정보 변경에 대한 통보
		public static void GS_ITEM_UPDATE_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_ITEM_UPDATE_NFY pkACK = kDeserializePacket.GetPacket<GS_ITEM_UPDATE_NFY>();
			for( byte i = 0; i < pkACK.m_nCount; ++i ){
				ITEM item = kDeserializePacket.GetPacket<ITEM>();
				
				string TEXT = string.Empty;
				
				switch( (E_ITEM_CREATE_TYPE)pkACK.m_nCreateType )
				{
					//구매
				case E_ITEM_CREATE_TYPE.PURCHASE_FUND:
					{
						SurvivorSatelliteTruck_UGUI survivorSatelliteTruck = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.SURVIVORSATELLITETRUCK_DLG ) as SurvivorSatelliteTruck_UGUI;
						if (survivorSatelliteTruck != null)
						{
							GachaSCResultDlg_UGUI gachaSCResultDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm( G_ID_UGUI.GATCHA_SC_RESULT_DLG ) as GachaSCResultDlg_UGUI;
							if (gachaSCResultDlg_UGUI != null)
							{
								gachaSCResultDlg_UGUI.SetGachaResultWpnID((short)item.m_nItemID);
							}
						}
					}
					break;
				case E_ITEM_CREATE_TYPE.DETACH_DRAW:
				case E_ITEM_CREATE_TYPE.INSTALL_DRAW:
					{
					}
					break;
				case E_ITEM_CREATE_TYPE.QUEST_REWARD:
					{
						NrTSingleton<CTextParser>.Instance.ReplaceParam( ref TEXT, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("339") , "targetname" , NrTSingleton<ItemManager>.Instance.GetItemNameByItemUnique(item), "count" , pkACK.m_nItemCount.ToString());
					}
					break;
				case E_ITEM_CREATE_TYPE.EXCHANGE_DRAW_SPECIAL:
				case E_ITEM_CREATE_TYPE.EXCHANGE_DRAW_BASIC:
					{
						NrMyCharInfo pkCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
						pkCharInfo.SetCharDetail((short)pkACK.m_nCharDetailType, pkACK.m_nDetailValue );
						
						NrTSingleton<CTextParser>.Instance.ReplaceParam( ref TEXT, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("339") , "targetname" , NrTSingleton<ItemManager>.Instance.GetItemNameByItemUnique(item), "count" , pkACK.m_nItemCount.ToString());
					}
					break;
				case E_ITEM_CREATE_TYPE.EXCHANGE_DRAW_EVENT:
					break;
				case E_ITEM_CREATE_TYPE.USE:
					{
						NrTSingleton<CTextParser>.Instance.ReplaceParam( ref TEXT, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("625") , "itemname" , NrTSingleton<ItemManager>.Instance.GetItemNameByItemUnique(item), "count" , pkACK.m_nItemCount.ToString());
					}
					break;
				case E_ITEM_CREATE_TYPE.BONUS:
					Battle.BATTLE.checkpointItemList.Add(new KeyValuePair<ITEM, int>(item, pkACK.m_nItemCount));
					break;
				default:
					break;
				}
				
				if( TEXT != string.Empty )
					Main_UI_SystemMessage_UGUI.ADDMessage( TEXT, SYSTEM_MESSAGE_TYPE.SHORT_DELAY );
			}
		}
		
		// 아이템 속성 변경에 대한 통보
		public static void GS_ITEM_PROPERTY_UPDATE_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_ITEM_PROPERTY_UPDATE_NFY pkACK = kDeserializePacket.GetPacket<GS_ITEM_PROPERTY_UPDATE_NFY>();
			
			ITEM item = NkUserInventory.GetInstance().GetItem( pkACK.m_nPosType, pkACK.m_nItemPos );
			if( item != null ){
				switch( (eITEM_PROPERTY)pkACK.m_byPROPERTY_IDX ){
				case eITEM_PROPERTY.COUNT:
					item.m_nItemNum = (short)pkACK.m_lVAR;
					break;
				case eITEM_PROPERTY.GRADE:
					item.m_nRank = (int)pkACK.m_lVAR;
					break;
					//내구도
				case eITEM_PROPERTY.DURABILLITY:
					item.m_nDurability = (byte)pkACK.m_lVAR;
					break;
					//봉인
				case eITEM_PROPERTY.SEAL:
					item.m_nSealInfo = (byte)pkACK.m_lVAR;
					break;
				}
			}
		}
		
        //축하 안내 메시지
		public static void GS_CONGRATULATORY_MESSAGE_NFY( NkDeserializePacket kDeserializePacket ){
		}
		
		//퀘스트 그룹 보상 응답
		public static void GS_QUEST_GROUP_REWARD_ACK( NkDeserializePacket kDeserializePacket ) {
		}
		
		// 슬롯 개방 변경
		public static void GS_ITEM_ENABLE_SLOT_NFY( NkDeserializePacket kDeserializePacket ) {
		}
		
		// 슬롯 1개 확장
		public static void GS_ITEM_ENABLE_SLOT_ADD_ACK( NkDeserializePacket kDeserializePacket ) {
		}
		
		// 레벨제한 감소
		public static void GS_ITEM_USELEVEL_DEC_ACK( NkDeserializePacket kDeserializePacket ) {
		}
		
		// 아이템 교환2
		public static void GS_EXCHANGE_ITEM_ACK( NkDeserializePacket kDeserializePacket ) {
		}
		
		// 아이템 서플라이 사용 응답
		public static void GS_ITEM_SUPPLY_USE_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_ITEM_SUPPLY_USE_ACK pkGS_ITEM_SUPPLY_USE_ACK = kDeserializePacket.GetPacket<GS_ITEM_SUPPLY_USE_ACK>();
			
			//아이템
			eITEM_SUPPLY_FUNCTION eFunctionIdx = Protocol_Item.Get_Item_Supplies_Function_Index(pkGS_ITEM_SUPPLY_USE_ACK.m_nItemUnique);	
			if(pkGS_ITEM_SUPPLY_USE_ACK.m_nResult == 0)
			{
				NrPersonInfoUser UserPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo( 1 );
				NkSoldierInfo pkSoldierInfo = UserPersonInfo.GetSoldierInfoFromSolID(pkGS_ITEM_SUPPLY_USE_ACK.m_nDestSolID);
				if( pkSoldierInfo == null )
					return;

				NrSoldierList pkSoldierList = NrTSingleton<NkCharManager>.Instance.GetCharSoldierList(1);
				switch(eFunctionIdx)
				{
				case eITEM_SUPPLY_FUNCTION.HP_RECOVERY:
					pkSoldierList.AddHP(pkGS_ITEM_SUPPLY_USE_ACK.m_shPara2, pkGS_ITEM_SUPPLY_USE_ACK.m_nParaArray1);
					break;
				case eITEM_SUPPLY_FUNCTION.HP_RECOVERY_RATE:
					break;
				case eITEM_SUPPLY_FUNCTION.HP_ACTIVE_SKILL:
					pkSoldierList.AddHP(pkGS_ITEM_SUPPLY_USE_ACK.m_shPara2, pkGS_ITEM_SUPPLY_USE_ACK.m_nParaArray1);
					break;
				case eITEM_SUPPLY_FUNCTION.GAIN_RANDOM_SOLDIER_EXP:
					{
						ITEMINFO pItemInfo = NrTSingleton<ItemManager>.Instance.GetItemInfo(pkGS_ITEM_SUPPLY_USE_ACK.m_nItemUnique);
						if(pItemInfo != null)
						{
							string TEXT = string.Empty;
							
							string txt_exp = pItemInfo.m_nParam[0].ToString();
							
							string txt = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("359");
							
							NrTSingleton<CTextParser>.Instance.ReplaceParam( ref TEXT, txt , "targetname1" , pkSoldierInfo.GetName(), "targetname2" , txt_exp);
							
							// 경험치를 얻었습니다.
							Main_UI_SystemMessage_UGUI.ADDMessage(TEXT, SYSTEM_MESSAGE_TYPE.DEFAULT_L);
						}
					}
					break;
				case eITEM_SUPPLY_FUNCTION.INCREASE_WORK_TIME:
					{
						ITEMINFO pItemInfo = NrTSingleton<ItemManager>.Instance.GetItemInfo(pkGS_ITEM_SUPPLY_USE_ACK.m_nItemUnique);
						if(pItemInfo != null)
						{
							string TEXT = string.Empty;
							string txt_speeduptime = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("274");
							int IncTime = (pItemInfo.m_nParam[0] / 60);
							NrTSingleton<CTextParser>.Instance.ReplaceParam( ref TEXT, txt_speeduptime , "timestring" , IncTime.ToString());
							
							Main_UI_SystemMessage_UGUI.ADDMessage(TEXT, SYSTEM_MESSAGE_TYPE.DEFAULT_L);
						}
					}
					break;
				case eITEM_SUPPLY_FUNCTION.ADD_KILL_POINT_B:
					{
						ITEMINFO pItemInfo = NrTSingleton<ItemManager>.Instance.GetItemInfo(pkGS_ITEM_SUPPLY_USE_ACK.m_nItemUnique);
						if(pItemInfo != null)
						{
							NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_Money = pkGS_ITEM_SUPPLY_USE_ACK.m_ni64CurrnetMoney;
							
							string TEXT = string.Empty;
							string txt_addNode = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("478");
							int IncTime = (pItemInfo.m_nParam[0]);
							NrTSingleton<CTextParser>.Instance.ReplaceParam( ref TEXT, txt_addNode , "targetname" , NrTSingleton<ItemManager>.Instance.GetItemNameByItemUnique(pkGS_ITEM_SUPPLY_USE_ACK.m_nItemUnique), "money", ANNUALIZED.Convert(IncTime) );
							
							Main_UI_SystemMessage_UGUI.ADDMessage(TEXT, SYSTEM_MESSAGE_TYPE.DEFAULT_L);
						}
					}
					break;
					
				case eITEM_SUPPLY_FUNCTION.SWITCH_ALL_TEAM_POSITION:
					// 팀 내모든 자리 바꾸기
					break;
					
				case eITEM_SUPPLY_FUNCTION.FIND_SPECIFIC_TROOP:
				{
					NrCharBase pkCharKey = NrTSingleton<NkCharManager>.Instance.GetCharByCharUnique( (short)pkGS_ITEM_SUPPLY_USE_ACK.m_shPara1);
					if ( pkCharKey == null ) return;
					NrCharBase pkCharUser = NrTSingleton<NkCharManager>.Instance.GetChar( 1);
					if ( pkCharUser == null ) return;

					pkCharUser.MoveTo( pkCharKey.GetCharObject().transform.position );
					NrTSingleton<NkClientLogic>.Instance.SetPickChar( pkCharKey );
				}
					break;
					
				case eITEM_SUPPLY_FUNCTION.PARTS_DUPLICATION:
					// 부품재생성
					break;
				}
				
				string strMaterialCode = NrTSingleton<ItemManager>.Instance.GetItemMaterialCode(pkGS_ITEM_SUPPLY_USE_ACK.m_nItemUnique);
				if (!string.IsNullOrEmpty(strMaterialCode))
				{
				}

				

				eITEM_TYPE eItemType = NrTSingleton<ItemManager>.Instance.GetItemTypeByItemUnique(pkGS_ITEM_SUPPLY_USE_ACK.m_nItemUnique);

				if (eItemType == eITEM_TYPE.QUEST_ITEM_TYPE_COMPOUND)
				{
					Battle_Control_Dlg_UGUI battleControlDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.BATTLE_CONTROL_DLG ) as Battle_Control_Dlg_UGUI;
					if (battleControlDlg != null)
					{
						battleControlDlg.OnCompoundUsed();
					}
				}
			}
			else
			{
				switch(eFunctionIdx)
				{
				case eITEM_SUPPLY_FUNCTION.FIND_SPECIFIC_TROOP	: // 특정 부대 찾기
					{
						Main_UI_SystemMessage_UGUI.ADDMessage( NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("455"), SYSTEM_MESSAGE_TYPE.DEFAULT_L );
						
						NrCharBase pkCharUser = NrTSingleton<NkCharManager>.Instance.GetChar( 1);
						if ( pkCharUser == null ) return;
						pkCharUser.MakeChatText( NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo( "20223" ), true);
					}
					break;
				case eITEM_SUPPLY_FUNCTION.INCREASE_WORK_TIME:

					string txt_speeduptime = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("314");

					Main_UI_SystemMessage_UGUI.ADDMessage(txt_speeduptime, SYSTEM_MESSAGE_TYPE.CONFIRM_L);

					break;					
				}
			}
		}
		
		// 아이템 서플라이 사용 취소
		public static void GS_ITEM_SUPPLY_CANCEL_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_ITEM_SUPPLY_CANCEL_NFY pkGS_ITEM_SUPPLY_CANCEL_NFY = kDeserializePacket.GetPacket<GS_ITEM_SUPPLY_CANCEL_NFY>();
			
			eITEM_SUPPLY_FUNCTION eFunctionIdx = (eITEM_SUPPLY_FUNCTION)pkGS_ITEM_SUPPLY_CANCEL_NFY.m_nSupplyFunction;
			switch(eFunctionIdx)
			{
			case eITEM_SUPPLY_FUNCTION.HP_RECOVERY:
				break;
			case eITEM_SUPPLY_FUNCTION.GAIN_RANDOM_SOLDIER_EXP:
				break;
			}
		}	
		
	}
}
