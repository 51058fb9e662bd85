/*
 * Handles the server's district and world-map replies and notifications. Each handler first reads
 * its header packet from the deserializer, then reads any trailing records one after another, with
 * counts taken from the header, and hands the data to whichever UGUI form FormsManager_UGUI
 * reports as open. Reads must follow the order of records in the stream, so the order of GetPacket
 * calls is part of the wire format. Some handlers also update shared state: the local character
 * info in NkCharManager, pending requests in StateTracker, and the queues BattleStartQueue,
 * BattleEndQueue and SwapBaseQueue. Clone copies packet objects that must outlive the packet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;
using UnityEngine;
using UnityEngine.Events;

namespace PROTOCOL
{
	partial class NrReceiveGame
	{
		/// <summary>
		/// A UnityEvent subclass whose listeners receive a single int.
		/// </summary>
		public class BattleEndedEvent : UnityEvent<int> { }

		public static void GS_WORLDMAP_TERRITORY_LIST_ACK(NkDeserializePacket kDeserializePacket)
		{
			// The header carries nTerritoryCount, and exactly that many WORLDMAP_TERRITORY_INFO
			// records follow it in the stream.
			GS_WORLDMAP_TERRITORY_LIST_ACK ack = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_LIST_ACK>();

			TerritoryListDlg_UGUI territoryListDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_LIST_DLG) as TerritoryListDlg_UGUI;
			if (territoryListDlg != null)
			{
				// Clearing before adding makes each reply replace the dialog's list instead of
				// adding to it.
				territoryListDlg.ClearTerritories();

			}

			// The records are read even when the dialog is closed, so the deserializer still moves
			// past every record of this reply.
			for (int i = 0; i < ack.nTerritoryCount; ++i)
			{
				WORLDMAP_TERRITORY_INFO territory = kDeserializePacket.GetPacket<WORLDMAP_TERRITORY_INFO>();

				// if territory list dlg aint open dont add
				if (territoryListDlg != null)
				{
					territoryListDlg.AddTerritory(territory);
				}

			}

			// if territory list dlg aint open dont refresh
			if (territoryListDlg != null)
			{
				territoryListDlg.Refresh();
			}
		}

		// search results should be added to the leaderboard dlg table

		public static void GS_WORLDMAP_TERRITORY_SEARCH_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_WORLDMAP_TERRITORY_SEARCH_ACK ack = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_SEARCH_ACK>();

			LeaderboardsDlg_UGUI leaderboardDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.LEADERBOARDS_DLG) as LeaderboardsDlg_UGUI;
			if (leaderboardDlg != null) // leaderboard is open
			{
				// The search-result form is used only while the leaderboard is open; if that form
				// is closed, the territory records are not read here.
				TerritorySearchResultDlg_UGUI territorySearchResultDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_SEARCH_RESULT_DLG) as TerritorySearchResultDlg_UGUI;

				if (territorySearchResultDlg != null)
				{
					for (int i = 0; i < ack.nTerritoryCount; ++i)
					{
						WORLDMAP_TERRITORY_INFO territory = kDeserializePacket.GetPacket<WORLDMAP_TERRITORY_INFO>();

						territorySearchResultDlg.AddTerritory(territory);
					}
					territorySearchResultDlg.DisplayResults();
				}
			}
			else
			{
				// With no leaderboard open, the results replace the territory list's contents, in
				// the same clear, add, refresh order as GS_WORLDMAP_TERRITORY_LIST_ACK.
				TerritoryListDlg_UGUI territoryListDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_LIST_DLG) as TerritoryListDlg_UGUI;
				if (territoryListDlg != null)
				{
					territoryListDlg.ClearTerritories();

					for (int i = 0; i < ack.nTerritoryCount; ++i)
					{
						WORLDMAP_TERRITORY_INFO territory = kDeserializePacket.GetPacket<WORLDMAP_TERRITORY_INFO>();

						territoryListDlg.AddTerritory(territory);
					}
					territoryListDlg.Refresh();
				}
			}
		}

		public static void GS_WORLDMAP_TERRITORY_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_WORLDMAP_TERRITORY_INFO_ACK ack = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_INFO_ACK>();

			// Only the extended info of the local character's own territory is stored, and as a
			// Clone copy rather than the packet's own object.
			if (ack.extendedInfo.nTerritoryID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryID)
			{
				NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryExtInfo = Clone(ack.extendedInfo);
			}

			List<WORLDMAP_TERRITORY_PLAYER_INFO> playerInfoList = new List<WORLDMAP_TERRITORY_PLAYER_INFO>();
			List<WORLDMAP_TERRITORY_RESOURCE_INFO> resourceInfoList = new List<WORLDMAP_TERRITORY_RESOURCE_INFO>();
			// Resource records come before player records in the stream, so these two loops must
			// stay in this order.
			for (int i = 0; i < ack.nNumResources; ++i)
			{
				WORLDMAP_TERRITORY_RESOURCE_INFO info = kDeserializePacket.GetPacket<WORLDMAP_TERRITORY_RESOURCE_INFO>();
				resourceInfoList.Add(info);
			}
			for (int i = 0; i < ack.nNumPlayers; ++i)
			{
				WORLDMAP_TERRITORY_PLAYER_INFO info = kDeserializePacket.GetPacket<WORLDMAP_TERRITORY_PLAYER_INFO>();
				playerInfoList.Add(info);
			}


			Teldetec.Framework.Stage.Scene.Type sceneType = Teldetec.Framework.Stage.Scene.CurScene;

			TerritoryViewDlg_UGUI territoryView = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;

			PVE_Scavenge_RegionDlg_UGUI pveScavengeView = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PVE_SCAVENGE_REGION_DLG) as PVE_Scavenge_RegionDlg_UGUI;

			// Three cases: the district view is open and no scavenge region view is open, so the
			// data is applied now; the district view is closed, so the data is stored; both views
			// are open, so nothing is done with the data.
			if (pveScavengeView == null && territoryView != null)
			{
				territoryView.m_influenceSelect.SetDistrictLevel(ack.extendedInfo.nAverageLevel);


				territoryView.OnTerritoryInfo(ack, playerInfoList, resourceInfoList);
				// Example: if the resource threshold is 10 and the local level is 12, the baron
				// node, every resource node and every base camp are created, and then node player
				// info is requested. At level 9 only the filtered base camps are shown.
				int resourceMinCharLevel = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.MINIMUM_CHAR_LEVEL_FOR_RESOURCE_NODES);
				if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetLevel() >= resourceMinCharLevel)
				{
					territoryView.InstantiateBaronNode();
					foreach (WORLDMAP_TERRITORY_RESOURCE_INFO info in resourceInfoList)
					{
						territoryView.InstantiateResourceNode(info);
					}

					foreach (WORLDMAP_TERRITORY_PLAYER_INFO info in playerInfoList)
					{
						territoryView.InstantiateBaseCamp(info);
					}

					territoryView.SendResourceNodePlayerInfoRequest();
				}
				else
				{
					// Example of the filter below: with a player-base threshold of 10, a level 7
					// base is skipped unless its nPersonID is the local player's.
					int playerMinCharLevel = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.MINIMUM_CHAR_LEVEL_FOR_PLAYER_BASES);
					foreach (WORLDMAP_TERRITORY_PLAYER_INFO info in playerInfoList)
					{
						// the local player should always see their base, even if they are below the playerMinCharLevel
						if (info.nPersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID ||
							info.nLevel >= playerMinCharLevel)
						{
							territoryView.InstantiateBaseCamp(info);
						}
					}
				}

				// These two calls come after every node and base camp has been created.
				territoryView.InfoReceived();
				territoryView.PanHomeOnEntry();

			}
			else if (territoryView == null)
			{
				// the stage asks for the info before it loads the map, which takes it then
				TerritoryViewDlg_UGUI.KeepTerritoryInfo(ack, resourceInfoList, playerInfoList);
			}


		}

		public static void GS_COOLDOWN_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_COOLDOWN_ACK ack = kDeserializePacket.GetPacket<GS_COOLDOWN_ACK>();

			List<COOLDOWN_INFO> cooldownList = new List<COOLDOWN_INFO>();

			// nCooldowns COOLDOWN_INFO records follow the header. They are always read, and are
			// forwarded only if the district view is open.
			for (int i = 0; i < ack.nCooldowns; ++i)
			{
				COOLDOWN_INFO info = kDeserializePacket.GetPacket<COOLDOWN_INFO>();
				cooldownList.Add(info);
			}

			TerritoryViewDlg_UGUI territoryView = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;

			if (territoryView != null)
			{
				territoryView.OnCooldownInfo(cooldownList);
			}
		}

		public static void GS_WORLDMAP_TERRITORY_MOVE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_WORLDMAP_TERRITORY_MOVE_ACK ack = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_MOVE_ACK>();

			// The territory ID and the analytics district are set from the ack before its result
			// is checked, so they are updated even on the -5 (district full) failure.
			NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().m_nTerritoryID = ack.nNewTerritoryID;

			NrTSingleton<Analytics>.Instance.SetDistrictID(ack.nNewTerritoryID);

			if (ack.result == -5) // E_RESULT_FAILED_MAX_CHAR_IN_TERRITORY
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5055"), SYSTEM_MESSAGE_TYPE.IMPORTANT_MGR); // "That district is already full"

			}

			TerritoryViewDlg_UGUI territoryView = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;

			if(territoryView != null)
			{
				territoryView.On_GS_WORLDMAP_TERRITORY_MOVE_ACK(ack);
			}

		}

		public static void GS_WORLDMAP_TERRITORY_LEVEL_UP_MOVE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_WORLDMAP_TERRITORY_LEVEL_UP_MOVE_NFY nfy = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_LEVEL_UP_MOVE_NFY>();

			bool curSceneIsDistrict = false;
			// The stored territory ID changes only while the district view scene is active. The
			// promotion is queued in either case, and the flag tells the manager which case
			// applied.
			if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TERRITORY_VIEW)
			{
				curSceneIsDistrict = true;
				NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().m_nTerritoryID = nfy.nNewTerritoryID;
				NrTSingleton<Analytics>.Instance.SetDistrictID(nfy.nNewTerritoryID);
			}

			NrTSingleton<TerritoryPromotionManager>.Instance.EnqueuePromotion(nfy, curSceneIsDistrict);
		}

		public static void GS_WORLDMAP_TERRITORY_NAME_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_WORLDMAP_TERRITORY_NAME_ACK ack = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_NAME_ACK>();

			TerritoryViewDlg_UGUI territoryView = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			if (territoryView != null)
			{
				territoryView.OnTerritoryNameChange(ack);
			}
		}

		public static void GS_WORLDMAP_TERRITORY_PLAYER_LIST_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_WORLDMAP_TERRITORY_PLAYER_LIST_ACK ack = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_PLAYER_LIST_ACK>();

			// LoadForm is used rather than GetForm, so this reply opens the player list dialog
			// itself instead of needing it to be open already.
			TerritoryPlayerListDlg_UGUI playerListDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.TERRITORY_PLAYER_LIST_DLG) as TerritoryPlayerListDlg_UGUI;
			if (playerListDlg != null)
			{
				playerListDlg.Show();
				playerListDlg.ClearPlayers();

				// nPlayerCount player records follow the header, and they are read only when the
				// form loaded.
				for (int i = 0; i < ack.nPlayerCount; ++i)
				{
					WORLDMAP_TERRITORY_PLAYER_INFO info = kDeserializePacket.GetPacket<WORLDMAP_TERRITORY_PLAYER_INFO>();

					playerListDlg.AddPlayer(info);
				}

				playerListDlg.Refresh();
			}
		}

		public static void GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_ACK ack = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_ACK>();

			TerritoryViewDlg_UGUI territoryView = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			if (territoryView != null)
			{
				// After the view handles the abandon, both abandon confirmation dialogs are closed
				// if they are open, whichever one started the request.
				territoryView.On_GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_ACK(ack);
			}

			SupplyDepotAbandonDlg_UGUI supplyDepotAbandonDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SUPPLY_DEPOT_ABANDON_DLG) as SupplyDepotAbandonDlg_UGUI;
			if (supplyDepotAbandonDlg != null)
			{
				supplyDepotAbandonDlg.Close();
			}

			ResourceNodeAbandonDlg_UGUI resourceNodeAbandonDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.RESOURCE_NODE_ABANDON_DLG) as ResourceNodeAbandonDlg_UGUI;
			if (resourceNodeAbandonDlg != null)
			{
				resourceNodeAbandonDlg.Close();
			}
		}

		public static void GS_WORLDMAP_TERRITORY_RESOURCE_ENGAGE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_WORLDMAP_TERRITORY_RESOURCE_ENGAGE_ACK ack = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_RESOURCE_ENGAGE_ACK>();

			// Any nonzero result cancels the pending node battle: the Battle flags are reset, and
			// the battle request and activity instance ID pushed to StateTracker are popped. A
			// zero result needs no work here.
			if (ack.i32Result != 0)
			{
				Battle.IsResourceNode = false;
				Battle.NodePlateLayout = 0;

				NrTSingleton<StateTracker>.Instance.PopBattleRequest();
				NrTSingleton<StateTracker>.Instance.PopActivityInstanceID();

				// -2 gets its own message; every other nonzero result gets the generic connection
				// message.
				if (ack.i32Result == -2)
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6019"), SYSTEM_MESSAGE_TYPE.IMPORTANT_MGR); // "This territory is currently taking attacks!"
				}
				else
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5664"), SYSTEM_MESSAGE_TYPE.IMPORTANT_MGR); // "Unable to connect to node.  Please try again."
				}
			}
		}

		public static void GS_WORLDMAP_TERRITORY_RESOURCE_DELETE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_WORLDMAP_TERRITORY_RESOURCE_DELETE_NFY nfy = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_RESOURCE_DELETE_NFY>();

			TerritoryViewDlg_UGUI territoryView = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			WORLDMAP_TERRITORY_RESOURCE_INFO resource = null;
			if (territoryView != null)
			{
				// The removed node's info is returned by the view and is null when the view is
				// closed, which also suppresses the notification below.
				resource = territoryView.DeleteResourceNode(nfy.nPositionID, nfy.lTerrritoryID);
			}

			// The node is removed from the map in any scene, but the stolen-node notification is
			// shown only in the district view.
			if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TERRITORY_VIEW)
				return;

			long myPersonID = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;
			// The notification appears when the local player held any of the node's three person
			// slots.
			if (resource != null && (resource.lPerson1ID == myPersonID || resource.lPerson2ID == myPersonID || resource.lPerson3ID == myPersonID))
			{
				Notif_ResourceNodeStolen_UGUI notif = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.NOTIF_RESOURCE_NODE_STOLEN_DLG) as Notif_ResourceNodeStolen_UGUI;
				if (notif != null)
				{
					notif.InitializeDelete(nfy);
				}
			}
		}

		public static void GS_WORLDMAP_TERRITORY_RESOURCE_ADD_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_WORLDMAP_TERRITORY_RESOURCE_ADD_NFY nfy = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_RESOURCE_ADD_NFY>();

			// One resource record follows the header and is read even when the view is closed.
			WORLDMAP_TERRITORY_RESOURCE_INFO resource = kDeserializePacket.GetPacket<WORLDMAP_TERRITORY_RESOURCE_INFO>();

			TerritoryViewDlg_UGUI territoryView = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			if (territoryView != null)
			{
				territoryView.AddResourceNode(resource, nfy.lTerrritoryID);
			}

		}

		public static void GS_WORLDMAP_TERRITORY_RESOURCE_UPDATE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_WORLDMAP_TERRITORY_RESOURCE_UPDATE_NFY nfy = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_RESOURCE_UPDATE_NFY>();

			// The updated resource record follows the header and is always read, because the
			// ownership check below uses it.
			WORLDMAP_TERRITORY_RESOURCE_INFO resource = kDeserializePacket.GetPacket<WORLDMAP_TERRITORY_RESOURCE_INFO>();

			TerritoryViewDlg_UGUI territoryView = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			if (territoryView != null)
			{
				territoryView.UpdateResourceNode(resource, nfy.lTerrritoryID);
			}

			if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TERRITORY_VIEW)
				return;

			long myPersonID = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;
			// Shows the stolen notice only when the local player was among the three previous
			// owners and is in none of the three new slots. Example: previous owner 2 is the local
			// player and the new slots hold three other IDs, so the notice opens. If the local
			// player is still in slot 3, it does not.
			if ((nfy.i64PrevOwner1 == myPersonID || nfy.i64PrevOwner2 == myPersonID || nfy.i64PrevOwner3 == myPersonID) &&
				resource.lPerson1ID != myPersonID && resource.lPerson2ID != myPersonID && resource.lPerson3ID != myPersonID)
			{
				Notif_ResourceNodeStolen_UGUI notif = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.NOTIF_RESOURCE_NODE_STOLEN_DLG) as Notif_ResourceNodeStolen_UGUI;
				if (notif != null)
				{
					notif.InitializeUpdate(nfy, resource);
				}
			}
		}

		public static void GS_WORLDMAP_TERRITORY_PAGE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_WORLDMAP_TERRITORY_PAGE_ACK ack = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_PAGE_ACK>();

			// The list dialog is closed and the search dialog is loaded in its place.
			TerritoryListDlg_UGUI territoryListDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_LIST_DLG) as TerritoryListDlg_UGUI;
			if (territoryListDlg != null)
			{
				territoryListDlg.Close();
			}

			TerritorySearchDlg_UGUI searchDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.TERRITORY_SEARCH_DLG) as TerritorySearchDlg_UGUI;
			if (searchDlg != null)
			{
				// Each extended-info record is filed under ack.i32Page, and positions are
				// generated only after the whole page has been added. The refresh then uses
				// i64TerritoryID.
				for (Int32 i = 0; i < ack.i32NumTerritories; ++i)
				{
					WORLDMAP_TERRITORY_EXTENDED_INFO info = kDeserializePacket.GetPacket<WORLDMAP_TERRITORY_EXTENDED_INFO>();

					searchDlg.AddTerritory(ack.i32Page, info);
				}
				searchDlg.GenerateTerritoryPositions(ack.i32Page);
				searchDlg.Refresh(ack.i64TerritoryID);
			}
		}

		public static void GS_WORLDMAP_TERRITORY_FILTER_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_WORLDMAP_TERRITORY_FILTER_ACK ack = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_FILTER_ACK>();

			TerritorySearchDlg_UGUI searchDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_SEARCH_DLG) as TerritorySearchDlg_UGUI;
			if (searchDlg != null)
			{
				// Only the value 1 counts as true; 0 and any other value give false.
				Boolean bJoinable = ack.i8FoundJoinableTerritories == 1 ? true : false;
				searchDlg.SetFilterResults(ack.i32FilterMatchCount, bJoinable);

				// The dialog jumps straight to a territory only when exactly one territory matches
				// and the ack names a positive territory ID.
				if (ack.i64TerritoryID > 0 && ack.i32FilterMatchCount == 1)
				{
					searchDlg.GoToTerritory(ack.i64TerritoryID);
				}
			}
		}

		public static void GS_WORLDMAP_TERRITORY_MOVE_BASE_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_WORLDMAP_TERRITORY_MOVE_BASE_ACK ack = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_MOVE_BASE_ACK>();

			if(ack.i32Result == 0) // success
			{
				TerritoryViewDlg_UGUI territoryDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
				if(territoryDlg != null)
				{
					NrMyCharInfo myInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
					// The local player's base is moved on the map to the slot index sent by the
					// server, inside the territory ID already stored for the local character.
					territoryDlg.MovePlayerBaseToEmptySpot(myInfo.m_PersonID, myInfo.m_nTerritoryID, ack.ui8NewPositionIndex);
				}

				// analytics - record purchase
				PurchaseRequest request = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
				// The pending purchase is popped only if the one StateTracker returns is a base
				// move, so a different pending purchase is left in place.
				if (request != null && request.m_purchaseType == ePurchaseType.ePurchaseType_MOVE_BASE)
				{
					NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
					NrTSingleton<Analytics>.Instance.SendMoveBaseEconSinkEvent(request);
				}

				NrTSingleton<Analytics>.Instance.SendActivityMessage(eActivityType.eActivityType_MOVE_BASE);
			}
			else
			{
				// On failure the pending base-move purchase is still popped so it does not stay
				// pending, but no economy or activity events are sent.
				PurchaseRequest request = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
				if (request != null && request.m_purchaseType == ePurchaseType.ePurchaseType_MOVE_BASE)
				{
					NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
				}

				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5780"), SYSTEM_MESSAGE_TYPE.IMPORTANT_MGR);
				//"Unable to move your base right now.  Try again in a few minutes."
			}
		}

		public static void GS_WORLDMAP_TERRITORY_CONDENSED_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_WORLDMAP_TERRITORY_CONDENSED_INFO_ACK ack = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_CONDENSED_INFO_ACK>();

			// Replies with a nonzero result are dropped without any message.
			if(ack.i32Result == 0) // check for success
			{
				TerritoryInfoDlg_UGUI infoDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_INFO_DLG) as TerritoryInfoDlg_UGUI;
				if(infoDlg != null)
				{
					infoDlg.OnRecv_GS_WORLDMAP_TERRITORY_CONDENSED_INFO_ACK(ack);
				}
			}
		}

		/// <summary>
		/// Scales NextDouble's [0, 1) value into [minimum, maximum). With 0 and 1 this is
		/// NextDouble cast to float.
		/// </summary>
		static float NextFloat(System.Random random)
		{
			double minimum = 0d;
			double maximum = 1d;
			return (float)(random.NextDouble() * (maximum - minimum) + minimum);
		}

		public static void GS_SCAVENGE_CITY_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_SCAVENGE_CITY_GET_ACK ack = kDeserializePacket.GetPacket<GS_SCAVENGE_CITY_GET_ACK>();
			// cache city info
			List<SCAVENGE_MISSION_INFO> missionList = new List<SCAVENGE_MISSION_INFO>();
			// The three lists are filled in step, so index i in missionList, lootList and
			// rewardList always describes the same mission.
			List<List<LOOT_REWARD_INFO>> rewardList = new List<List<LOOT_REWARD_INFO>>();
			List<LOOT_TABLE_INFO> lootList = new List<LOOT_TABLE_INFO>();

			for (int i = 0; i < ack.i32MissionCount; ++i)
			{
				// Stream layout for each mission: one PVE_MISSION_DATA, then one LOOT_TABLE_INFO,
				// then i8ItemCount LOOT_REWARD_INFO records. For example, two missions with 3 and
				// 0 items make 2 + 2 + 3 records.
				PVE_MISSION_DATA missionData = kDeserializePacket.GetPacket<PVE_MISSION_DATA>();

				SCAVENGE_MISSION_INFO missionInfo = new SCAVENGE_MISSION_INFO();

				missionInfo.i32CategoryID = missionData.i32CategoryID;
				missionInfo.i32ChapterID = missionData.i32ChapterID;
				missionInfo.i32MissionID = missionData.i32MissionID;
				// The 16-bit state is stored in the wider 32-bit field.
				missionInfo.i32State = missionData.i16State;


				LOOT_TABLE_INFO lootInfo = kDeserializePacket.GetPacket<LOOT_TABLE_INFO>();
				lootList.Add(lootInfo);

				List<LOOT_REWARD_INFO> missionRewards = new List<LOOT_REWARD_INFO>();

				for (int j = 0; j < missionData.i8ItemCount; ++j)
				{
					LOOT_REWARD_INFO reward = kDeserializePacket.GetPacket<LOOT_REWARD_INFO>();

					missionRewards.Add( reward );
				}

				rewardList.Add(missionRewards);

				missionList.Add(missionInfo);
			}

			// The reward data is parsed and cached in CampaignManager before any dialog is given
			// the lists.
			NrTSingleton<CampaignManager>.Instance.ParseRewardData(rewardList);
			NrTSingleton<CampaignManager>.Instance.CacheData(missionList, lootList, rewardList);

			// if not in manage character open genericDlgWindow
			TerritoryViewDlg_UGUI territoryView = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			// i8IsManageCharacters picks the target: 0 sends the data to the district view and 1
			// to the manage characters dialog. Any other value reaches neither.
			if (territoryView != null && ack.i8IsManageCharacters == 0)
			{
				territoryView.ProcessScavengeCityAck(ack, missionList, lootList, rewardList);
			}

			ManageCharactersDlg_UGUI manageDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG) as ManageCharactersDlg_UGUI;
			if(manageDlg != null && ack.i8IsManageCharacters == 1)
			{
				manageDlg.ProcessScavengeCityAck(ack, missionList, lootList, rewardList);
			}
		}

		public static void GS_WORLDMAP_TERRITORY_MOVE_BASE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_WORLDMAP_TERRITORY_MOVE_BASE_NFY nfy = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_MOVE_BASE_NFY>();

			TerritoryViewDlg_UGUI territoryView = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;

			// When the view is closed or has no valid map, nothing past the header is read and the
			// move is not applied.
			if(territoryView != null && territoryView.ValidMap())
			{
				WORLDMAP_TERRITORY_PLAYER_INFO newPlayerInfo = null;
				// A result of -1 means this person has no base on the map yet. In that case a
				// trailing player record is read so the view can create the base; otherwise null
				// is passed.
				int baseIndex = territoryView.GetBaseIndexFromPersonId(nfy.i64PersonID);
				if (baseIndex == -1)
				{
					newPlayerInfo = kDeserializePacket.GetPacket<WORLDMAP_TERRITORY_PLAYER_INFO>();
				}

				territoryView.UpdateMoveBase(nfy, newPlayerInfo);
			}
		}

		public static void GS_WORLDMAP_TERRITORY_REMOVE_BASE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_WORLDMAP_TERRITORY_REMOVE_BASE_NFY nfy = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_REMOVE_BASE_NFY>();

			TerritoryViewDlg_UGUI territoryView = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;

			if (territoryView != null && territoryView.ValidMap())
			{
				// The enemy profile check below runs even when the map is not valid, so a profile
				// of the removed player is closed either way.
				territoryView.RemovePlayerFromMap(nfy.i64RemovePersonId);
			}
			ProfileEnemyDlg_UGUI _profileEnemy = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PROFILE_ENEMY_DLG) as ProfileEnemyDlg_UGUI;
			if (_profileEnemy != null)
			{
				if (_profileEnemy.PlayerID == nfy.i64RemovePersonId)
				{
					_profileEnemy.Close();
				}
			}
		}

		public static void GS_WORLDMAP_TERRITORY_PLAYER_BASE_SWAP_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_WORLDMAP_TERRITORY_PLAYER_BASE_SWAP_NFY nfy = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_PLAYER_BASE_SWAP_NFY>();

			TerritoryViewDlg_UGUI territoryView = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;

			// With a ready map the swap is applied now. Otherwise it is queued in SwapBaseQueue
			// only if one of the two swapped persons is the character returned by GetChar(1).
			if (territoryView != null && territoryView.ValidMap())
			{
				territoryView.UpdatePlayerBases(nfy);
			}
			else
			{
				NrCharUser _char = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;
				if (_char != null)
				{
					long userID = _char.GetPersonID();
					if (userID == nfy.i64Person1ID || userID == nfy.i64Person2ID)
					{
						SwapBaseQueue.Add(nfy);
					}
				}
			}
		}

		public static void GS_WORLDMAP_TERRITORY_BATTLE_START_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_WORLDMAP_TERRITORY_BATTLE_START_NFY nfy = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_BATTLE_START_NFY>();

			long _personId = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;
			// Battles the local player started are not queued; all others go to BattleStartQueue.
			if (nfy.i64AttackPersonID != _personId)
			{
				BattleStartQueue.Add(nfy);
			}
		}

		public static void GS_WORLDMAP_TERRITORY_BATTLE_END_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_WORLDMAP_TERRITORY_BATTLE_END_NFY nfy = kDeserializePacket.GetPacket<GS_WORLDMAP_TERRITORY_BATTLE_END_NFY>();

			// If a start for the same attacker and defender is still queued, the first such start
			// is removed and the end is dropped. Example: a start queued for attacker 5 against
			// defender 9 is removed when the matching end arrives, and nothing is added to
			// BattleEndQueue.
			for (int i = 0; i < BattleStartQueue.Count; ++i)
			{
				GS_WORLDMAP_TERRITORY_BATTLE_START_NFY attack = BattleStartQueue[i];
				if (attack.i64AttackPersonID == nfy.i64AttackPersonID && attack.i64DefensePersonID == nfy.i64DefensePersonID)
				{
					BattleStartQueue.RemoveAt(i);
					return;
				}
			}

			// With no matching queued start, the end is queued unless the local player was the
			// attacker.
			long _personId = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;
			if (nfy.i64AttackPersonID != _personId)
			{
				BattleEndQueue.Add(nfy);
			}
		}

		public static T Clone<T>(T source) // not fast at all, but deep copies
		{
			// Throws for any type not marked serializable, even when source is null, because this
			// check runs first.
			if (!typeof(T).IsSerializable)
			{
				throw new Exception("The type must be serializable.");
			}

			// Don't serialize a null object, simply return the default for that object
			if (object.ReferenceEquals(source, null))
				return default(T);

			// The copy is built through Activator.CreateInstance, so T needs a parameterless
			// constructor; the fields are then filled in by PacketCopy.Copy.
			T copy = (T)Activator.CreateInstance(typeof(T));
			PacketCopy.Copy(source, copy);
			return copy;
		}
	}
}
