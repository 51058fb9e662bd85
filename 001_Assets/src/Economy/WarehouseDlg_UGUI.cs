/*
 * Runs a three-tab warehouse dialog: a collection tab that totals income rates per resource type
 * from the territory view's nodes and collects stored resources, a supply-exchange tab that trades
 * one of four supply items for another at a tax and a currency cost, and a supply-report tab that
 * lists depots. SetComponent wires every control and sets up each tab once, and Update then ticks
 * all three tabs every frame, whether or not they are visible. Most figures come from shared
 * singletons (character sub-data, inventory, constant and trickle tables) and from the territory
 * view dialog, which is checked for null wherever it is fetched. The public
 * OnRecv_GS_WAREHOUSE_COLLECT_ACK, ClearSupplyReport, AddResourceNode and RefreshSupplyReport
 * methods take in results and fill the fields that the per-frame code then animates.
 */
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityForms;

/// <summary>
/// Follows the Form_UGUI lifecycle: InitializeComponent loads the panel and control references,
/// SetComponent wires them, Update ticks each frame, and OnClose tears down.
/// </summary>
public class WarehouseDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Raised by OnToggleWarehouse each time the collection tab turns on. It is static, so its
	/// listeners are shared by every instance of this dialog.
	/// </summary>
	public static UnityEvent s_warehouseMainOpenedEvent = new UnityEvent();

	/// <summary>
	/// Raised by OnToggleSupplyExchange each time the exchange tab turns on.
	/// </summary>
	public static UnityEvent s_warehouseSupplyExchangeOpenedEvent = new UnityEvent();

	/// <summary>
	/// Raised by OnToggleSupplyReport each time the report tab turns on, after the first-time
	/// report request.
	/// </summary>
	public static UnityEvent s_warehouseSupplyReportOpenedEvent = new UnityEvent();

	/// <summary>
	/// Control references taken from the panel in InitializeComponent; every other method
	/// dereferences it, so none of them may run before that.
	/// </summary>
	private WarehouseDlg_Controls m_controls;

	/// <summary>
	/// Trickle table row chosen by the territory's average level in SetComponent_Collection. It may
	/// be null, in which case district rates count as zero and no node takes the influenced path.
	/// </summary>
	private TRICKLE_INFO m_trickleInfo;

	/// <summary>
	/// The eight dictionaries below map a resource type index 0–4 to either a summed rate or a
	/// count of contributing nodes. They form four buckets: influenced nodes the player owns, owned
	/// nodes that are not influenced, influenced nodes an ally owns, and other influenced nodes.
	/// RefreshCollectionData rebuilds them and OpenResourceTooltip reads them.
	/// </summary>
	private Dictionary<int, int> m_ownedPlusOnYourTurfTypeToRate;

	private Dictionary<int, int> m_ownedPlusOnYourTurfTypeToNumNodes;

	private Dictionary<int, int> m_ownedTypeToRate;

	private Dictionary<int, int> m_ownedTypeToNumNodes;

	private Dictionary<int, int> m_allyOwnedPlusOnYourTurfTypeToRate;

	private Dictionary<int, int> m_allyOwnedPlusOnYourTurfTypeToNumNodes;

	private Dictionary<int, int> m_onYourTurfTypeToRate;

	private Dictionary<int, int> m_onYourTurfTypeToNumNodes;

	/// <summary>
	/// Amounts waiting in the warehouse for item uniques 40001–40005, at indices 0–4, filled by
	/// RefreshResourcesInWarehouse. They are not re-read while the collect animation runs, so they
	/// keep the pre-collect amounts that Update_Collection scales down.
	/// </summary>
	private long[] m_setResourceValue;

	/// <summary>
	/// Length in seconds of the collect count-down animation.
	/// </summary>
	private const float m_resourceCollectedInterpTime = 1f;

	/// <summary>
	/// Seconds left in that animation. It is above zero only between
	/// OnRecv_GS_WAREHOUSE_COLLECT_ACK and the frame the timer runs out.
	/// </summary>
	private float m_resourceCollectedInterpTimer;

	/// <summary>
	/// Indices into m_supplyItems for the item given and the item received. They start at 0 and 1
	/// so the two differ, and CheckSupplyDest keeps them apart.
	/// </summary>
	private int m_supplyIndexSrc;

	private int m_supplyIndexDest = 1;

	/// <summary>
	/// The four item uniques the exchange cycles through. 40005 is collected by the warehouse but
	/// is not among them.
	/// </summary>
	private int[] m_supplyItems = new int[]
	{

		40001,
		40002,
		40003,
		40004
	};

	/// <summary>
	/// Report entries gathered by AddResourceNode and turned into rows by RefreshSupplyReport.
	/// </summary>
	private List<SUPPLY_REPORT_RESOURCE_INFO> m_supplyReportList = new List<SUPPLY_REPORT_RESOURCE_INFO>();

	/// <summary>
	/// Seconds remaining for each report row, keyed by the row object and counted down every frame
	/// by UpdateNodeTimeLeft.
	/// </summary>
	private Dictionary<GameObject, float> m_dicNodeTimes = new Dictionary<GameObject, float>();

	/// <summary>
	/// Harvest rate for each report row, used with the remaining time to estimate the amount left.
	/// It holds the same keys as m_dicNodeTimes.
	/// </summary>
	private Dictionary<GameObject, int> m_dicNodeHarvestRates = new Dictionary<GameObject, int>();

	/// <summary>
	/// Set once RefreshSupplyReport has built the list; while it is true, switching to the report
	/// tab sends no new request.
	/// </summary>
	private bool m_bIsSupplyReportLoaded;

	/// <summary>
	/// The slider snaps to steps of one twentieth of its maximum; see Update_SupplyExchange.
	/// </summary>
	private const int NUM_SLIDER_NOTCHES = 20;

	/// <summary>
	/// Creates empty dictionaries and a five-slot amount array. The dictionaries have no keys until
	/// RefreshCollectionData seeds them, so OpenResourceTooltip must not run before that.
	/// </summary>
	public WarehouseDlg_UGUI()
	{
		this.m_ownedPlusOnYourTurfTypeToRate = new Dictionary<int, int>();
		this.m_ownedPlusOnYourTurfTypeToNumNodes = new Dictionary<int, int>();
		this.m_ownedTypeToRate = new Dictionary<int, int>();
		this.m_ownedTypeToNumNodes = new Dictionary<int, int>();
		this.m_allyOwnedPlusOnYourTurfTypeToRate = new Dictionary<int, int>();
		this.m_allyOwnedPlusOnYourTurfTypeToNumNodes = new Dictionary<int, int>();
		this.m_onYourTurfTypeToRate = new Dictionary<int, int>();
		this.m_onYourTurfTypeToNumNodes = new Dictionary<int, int>();
		this.m_setResourceValue = new long[5];
	}

	/// <summary>
	/// Localises the collection labels and wires the collection buttons. It then picks the trickle
	/// row from the territory's average level and fills in rates, level and stored amounts.
	/// m_trickleInfo must be set before RefreshCollectionData, which reads it.
	/// </summary>
	public void SetComponent_Collection()
	{
		this.m_controls.m_lblResourceName1.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33010").ToUpper();
		this.m_controls.m_lblResourceName2.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33011").ToUpper();
		this.m_controls.m_lblResourceName3.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33012").ToUpper();
		this.m_controls.m_lblResourceName4.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33013").ToUpper();
		this.m_controls.m_lblResourcesDelivered.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33308");
		this.m_controls.m_lblWarehouseLevel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33309");
		this.m_controls.m_lblSuppliesProtectedPct.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33310");
		this.m_controls.m_lblCollectLocked.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33313");
		this.m_controls.m_lblResourceTooltipWhatImGetting.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33304");
		this.m_controls.m_lblResourceTooltipDistrict.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33305");
		this.m_controls.m_btnCollect.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33311");
		this.m_controls.m_btnCollectDisabled.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33311");
		this.m_controls.m_btnUpgrade.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33312");
		this.m_controls.m_btnCollect.onClick.AddListener(new UnityAction(this.OnClickCollect));
		this.m_controls.m_btnCollectDisabled.onClick.AddListener(new UnityAction(this.OnClickCollectDisabled));
		this.m_controls.m_btnUpgrade.onClick.AddListener(new UnityAction(this.OnClickUpgrade));
		// Each resource button passes a fixed node type, whose integer value is the dictionary key
		// the tooltip reads.
		this.m_controls.m_btnResource1.onClick.AddListener(delegate
		{
			this.OpenResourceTooltip(eRESOURCE_NODE_TYPE.RESOURCE_NODE_TYPE_OIL);
		});
		this.m_controls.m_btnResource2.onClick.AddListener(delegate
		{
			this.OpenResourceTooltip(eRESOURCE_NODE_TYPE.RESOURCE_NODE_TYPE_BULLION);
		});
		this.m_controls.m_btnResource3.onClick.AddListener(delegate
		{
			this.OpenResourceTooltip(eRESOURCE_NODE_TYPE.RESOURCE_NODE_TYPE_PAWNCOIN);
		});
		this.m_controls.m_btnResource4.onClick.AddListener(delegate
		{
			this.OpenResourceTooltip(eRESOURCE_NODE_TYPE.RESOURCE_NODE_TYPE_MUSHROOM);
		});
		this.m_controls.m_btnResourceTooltipClose.onClick.AddListener(new UnityAction(this.CloseResourceTooltip));
		// Level 1 is used when the territory view is closed or has no territory info, so
		// GetTrickleInfo always receives a level.
		int averageLevel = 1;
		TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
		if (territoryViewDlg != null)
		{
			GS_WORLDMAP_TERRITORY_INFO_ACK territoryInfo = territoryViewDlg.GetTerritoryInfo();
			if (territoryInfo != null)
			{
				averageLevel = territoryInfo.extendedInfo.nAverageLevel;
			}
		}
		this.m_trickleInfo = NrTSingleton<NrBaseTableManager>.Instance.GetTrickleInfo(averageLevel);
		this.RefreshCollectionData();
		this.RefreshLevelAndProtection();
		this.RefreshResourcesInWarehouse();
	}

	/// <summary>
	/// Runs every frame. With no animation running, it re-reads stored amounts so the labels and
	/// collect button follow the character data. During the one-second animation, it scales the
	/// frozen pre-collect amounts by the fraction of time left. The warehouse figures fall toward
	/// zero while the wallet shows owned minus the same figure, rising to the full owned amount.
	/// </summary>
	public void Update_Collection()
	{
		if (this.m_resourceCollectedInterpTimer <= 0f)
		{
			this.RefreshResourcesInWarehouse();
		}
		else
		{
			PlayerWalletDlg_UGUI playerWalletDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PLAYER_WALLET_DLG) as PlayerWalletDlg_UGUI;
			this.m_resourceCollectedInterpTimer -= Time.deltaTime;
			// On the frame the timer runs out, the wallet goes back to updating itself; the
			// warehouse labels are re-read on the next frame through the first branch.
			if (this.m_resourceCollectedInterpTimer <= 0f)
			{
				this.m_resourceCollectedInterpTimer = 0f;
				if (playerWalletDlg != null)
				{
					playerWalletDlg.AutoUpdateValues = true;
				}
			}
			else
			{
				// The fraction falls from 1 to 0. Example: with 0.25 s left and 400 stored, the
				// warehouse label shows 400 × 0.25 = 100 and the wallet shows owned − 100.
				float interpFraction = this.m_resourceCollectedInterpTimer / m_resourceCollectedInterpTime;
				long[] interpValues = new long[]
				{

					(long)(this.m_setResourceValue[0] * interpFraction),

					(long)(this.m_setResourceValue[1] * interpFraction),

					(long)(this.m_setResourceValue[2] * interpFraction),

					(long)(this.m_setResourceValue[3] * interpFraction),

					(long)(this.m_setResourceValue[4] * interpFraction)
				};
				this.m_controls.m_txtResourceInWarehouse1.text = TextHelper.Display(interpValues[0]);
				this.m_controls.m_txtResourceInWarehouse2.text = TextHelper.Display(interpValues[1]);
				this.m_controls.m_txtResourceInWarehouse3.text = TextHelper.Display(interpValues[2]);
				this.m_controls.m_txtResourceInWarehouse4.text = TextHelper.Display(interpValues[3]);
				// The wallet is driven for all five uniques, including 40005, which has no
				// warehouse label in this dialog.
				if (playerWalletDlg != null)
				{
					playerWalletDlg.OverrideResourcesOwnedText(40001, playerWalletDlg.GetResourceOwned(40001) - interpValues[0]);
					playerWalletDlg.OverrideResourcesOwnedText(40002, playerWalletDlg.GetResourceOwned(40002) - interpValues[1]);
					playerWalletDlg.OverrideResourcesOwnedText(40003, playerWalletDlg.GetResourceOwned(40003) - interpValues[2]);
					playerWalletDlg.OverrideResourcesOwnedText(40004, playerWalletDlg.GetResourceOwned(40004) - interpValues[3]);
					playerWalletDlg.OverrideResourcesOwnedText(40005, playerWalletDlg.GetResourceOwned(40005) - interpValues[4]);
				}
			}
		}
	}

	/// <summary>
	/// Logs the activity and sends an empty collect request. Nothing changes locally until
	/// OnRecv_GS_WAREHOUSE_COLLECT_ACK runs.
	/// </summary>
	private void OnClickCollect()
	{
		NrTSingleton<Analytics>.Instance.SendActivityMessage(eActivityType.eActivityType_COLLECT_WAREHOUSE);
		GS_WAREHOUSE_COLLECT_REQ nmg = new GS_WAREHOUSE_COLLECT_REQ();
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_WAREHOUSE_COLLECT_REQ, nmg);
	}

	/// <summary>
	/// Shown in place of the collect button, it explains why collection is blocked. It uses the
	/// attack notice when the territory view reports the base under attack, and the other notice
	/// otherwise, including when the view is closed.
	/// </summary>
	private void OnClickCollectDisabled()
	{
		TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
		if (territoryViewDlg != null && territoryViewDlg.BaseUnderAttack)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5775"), SYSTEM_MESSAGE_TYPE.POPUP_MESSAGE);
		}
		else
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5785"), SYSTEM_MESSAGE_TYPE.POPUP_MESSAGE);
		}
	}

	/// <summary>
	/// Opens the warehouse upgrade form through the forms manager.
	/// </summary>
	private void OnClickUpgrade()
	{
		WarehouseUpgradeDlg_UGUI warehouseUpgradeDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.WAREHOUSE_UPGRADE_DLG) as WarehouseUpgradeDlg_UGUI;
	}

	/// <summary>
	/// Shows the per-type breakdown for one resource. Each dictionary is indexed directly, so the
	/// type must be one of the keys 0–4 seeded by RefreshCollectionData, or a KeyNotFoundException
	/// is thrown. A rate row's parent is hidden when its rate is zero or less, and the node count
	/// appears only when it is positive.
	/// </summary>
	private void OpenResourceTooltip(eRESOURCE_NODE_TYPE resourceNodeType)
	{
		this.m_controls.m_goResourceTooltip.SetActive(true);
		this.m_controls.m_imgResourceTooltip.sprite = SpriteSheetCommon.GetSpriteByResourceNodeType(resourceNodeType);
		this.m_controls.m_imgResourceTooltip.color = SpriteSheetCommon.GetColorByResourceNodeType(resourceNodeType);
		int ownedPlusOnYourTurfNodes = this.m_ownedPlusOnYourTurfTypeToNumNodes[(int)resourceNodeType];
		this.m_controls.m_lblResourceTooltipOwnedPlusOnYourTurf.text = string.Format("{0}{1}", NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32185"), this.GetNumNodesString(ownedPlusOnYourTurfNodes));
		int ownedNodes = this.m_ownedTypeToNumNodes[(int)resourceNodeType];
		this.m_controls.m_lblResourceTooltipOwned.text = string.Format("{0}{1}", NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32186"), this.GetNumNodesString(ownedNodes));
		int allyOwnedPlusOnYourTurfNodes = this.m_allyOwnedPlusOnYourTurfTypeToNumNodes[(int)resourceNodeType];
		this.m_controls.m_lblResourceTooltipAllyOwnedPlusOnYourTurf.text = string.Format("{0}{1}", NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32188"), this.GetNumNodesString(allyOwnedPlusOnYourTurfNodes));
		int onYourTurfNodes = this.m_onYourTurfTypeToNumNodes[(int)resourceNodeType];
		this.m_controls.m_lblResourceTooltipOnYourTurf.text = string.Format("{0}{1}", NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32187"), this.GetNumNodesString(onYourTurfNodes));
		long districtRate = 0L;
		// With no trickle row, the district rate stays 0 and its row is hidden below.
		if (this.m_trickleInfo != null)
		{
			districtRate = this.m_trickleInfo.GetDistrictTrickle(resourceNodeType);
		}
		this.m_controls.m_txtResourceTooltipDistrict.text = string.Format("{0}/{1}", TextHelper.Display(districtRate), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
		long ownedPlusOnYourTurfRate = (long)this.m_ownedPlusOnYourTurfTypeToRate[(int)resourceNodeType];
		this.m_controls.m_txtResourceTooltipOwnedPlusOnYourTurf.text = string.Format("{0}/{1}", TextHelper.Display(ownedPlusOnYourTurfRate), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
		long ownedRate = (long)this.m_ownedTypeToRate[(int)resourceNodeType];
		this.m_controls.m_txtResourceTooltipOwned.text = string.Format("{0}/{1}", TextHelper.Display(ownedRate), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
		long allyOwnedPlusOnYourTurfRate = (long)this.m_allyOwnedPlusOnYourTurfTypeToRate[(int)resourceNodeType];
		this.m_controls.m_txtResourceTooltipAllyOwnedPlusOnYourTurf.text = string.Format("{0}/{1}", TextHelper.Display(allyOwnedPlusOnYourTurfRate), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
		long onYourTurfRate = (long)this.m_onYourTurfTypeToRate[(int)resourceNodeType];
		this.m_controls.m_txtResourceTooltipOnYourTurf.text = string.Format("{0}/{1}", TextHelper.Display(onYourTurfRate), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
		this.m_controls.m_txtResourceTooltipDistrict.transform.parent.gameObject.SetActive(districtRate > 0L);
		this.m_controls.m_txtResourceTooltipOwnedPlusOnYourTurf.transform.parent.gameObject.SetActive(ownedPlusOnYourTurfRate > 0L);
		this.m_controls.m_txtResourceTooltipOwned.transform.parent.gameObject.SetActive(ownedRate > 0L);
		this.m_controls.m_txtResourceTooltipAllyOwnedPlusOnYourTurf.transform.parent.gameObject.SetActive(allyOwnedPlusOnYourTurfRate > 0L);
		this.m_controls.m_txtResourceTooltipOnYourTurf.transform.parent.gameObject.SetActive(onYourTurfRate > 0L);
	}

	private void CloseResourceTooltip()
	{
		this.m_controls.m_goResourceTooltip.SetActive(false);
	}

	/// <summary>
	/// Example: 3 gives " (3)". A count of 0 or less gives an empty string, so the label shows only
	/// its caption.
	/// </summary>
	private string GetNumNodesString(int numNodes)
	{
		if (numNodes <= 0)
		{
			return string.Empty;
		}
		return string.Format(" ({0})", numNodes);
	}

	/// <summary>
	/// Reads stored amounts for all five uniques but shows only the first four. The live collect
	/// button is shown only when at least one of the five amounts is positive and the territory
	/// view reports no attack; otherwise the disabled one is shown. The cooldown lock overlay is
	/// decided separately, so it can appear over either button.
	/// </summary>
	private void RefreshResourcesInWarehouse()
	{
		NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		this.m_setResourceValue[0] = this.GetToCollectResourceValue(40001);
		this.m_setResourceValue[1] = this.GetToCollectResourceValue(40002);
		this.m_setResourceValue[2] = this.GetToCollectResourceValue(40003);
		this.m_setResourceValue[3] = this.GetToCollectResourceValue(40004);
		this.m_setResourceValue[4] = this.GetToCollectResourceValue(40005);
		this.m_controls.m_txtResourceInWarehouse1.text = TextHelper.Display(this.m_setResourceValue[0]);
		this.m_controls.m_txtResourceInWarehouse2.text = TextHelper.Display(this.m_setResourceValue[1]);
		this.m_controls.m_txtResourceInWarehouse3.text = TextHelper.Display(this.m_setResourceValue[2]);
		this.m_controls.m_txtResourceInWarehouse4.text = TextHelper.Display(this.m_setResourceValue[3]);
		bool hasResourcesToCollect = false;
		if (this.m_setResourceValue[0] > 0L || this.m_setResourceValue[1] > 0L || this.m_setResourceValue[2] > 0L || this.m_setResourceValue[3] > 0L || this.m_setResourceValue[4] > 0L)
		{
			hasResourcesToCollect = true;
		}
		bool baseUnderAttack = false;
		TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
		if (territoryViewDlg != null && territoryViewDlg.BaseUnderAttack)
		{
			baseUnderAttack = true;
		}
		if (!hasResourcesToCollect || baseUnderAttack)
		{
			this.m_controls.m_btnCollect.gameObject.SetActive(false);
			this.m_controls.m_btnCollectDisabled.gameObject.SetActive(true);
		}
		else
		{
			this.m_controls.m_btnCollect.gameObject.SetActive(true);
			this.m_controls.m_btnCollectDisabled.gameObject.SetActive(false);
		}
		// While on cooldown, the overlay shows the remaining-time string. This method re-runs
		// every frame outside the collect animation, so the string stays current.
		if (WarehouseHelper.CanCollectAfterCooldown())
		{
			this.m_controls.m_goCollectLocked.SetActive(false);
		}
		else
		{
			this.m_controls.m_goCollectLocked.SetActive(true);
			this.m_controls.m_txtCollectLocked.text = WarehouseHelper.GetTimeUntilNextCollectString();
		}
	}

	/// <summary>
	/// Rebuilds the four rate buckets from the territory view's node array and writes total rates
	/// for the first four types. A node is owned when the player's id is in any of its three owner
	/// slots. Influenced nodes add a bonus to all five types, chosen by ally ownership, then the
	/// player's own ownership, then neither. Nodes that are not influenced count only when owned,
	/// and only toward their own type.
	/// </summary>
	public void RefreshCollectionData()
	{
		NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		WORLDMAP_TERRITORY_RESOURCE_INFO[] resourceInfos = null;
		TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
		if (territoryViewDlg != null)
		{
			resourceInfos = territoryViewDlg.GetTerritoryResourceInfoArray();
		}
		// Clearing and then reseeding keys 0–4 with zero lets the += and ++ below, and the tooltip
		// lookups, find every key even when no node contributes.
		this.m_ownedPlusOnYourTurfTypeToRate.Clear();
		this.m_ownedPlusOnYourTurfTypeToNumNodes.Clear();
		this.m_ownedTypeToRate.Clear();
		this.m_ownedTypeToNumNodes.Clear();
		this.m_allyOwnedPlusOnYourTurfTypeToRate.Clear();
		this.m_allyOwnedPlusOnYourTurfTypeToNumNodes.Clear();
		this.m_onYourTurfTypeToRate.Clear();
		this.m_onYourTurfTypeToNumNodes.Clear();
		this.m_ownedPlusOnYourTurfTypeToRate.Add(0, 0);
		this.m_ownedPlusOnYourTurfTypeToRate.Add(1, 0);
		this.m_ownedPlusOnYourTurfTypeToRate.Add(2, 0);
		this.m_ownedPlusOnYourTurfTypeToRate.Add(3, 0);
		this.m_ownedPlusOnYourTurfTypeToRate.Add(4, 0);
		this.m_ownedPlusOnYourTurfTypeToNumNodes.Add(0, 0);
		this.m_ownedPlusOnYourTurfTypeToNumNodes.Add(1, 0);
		this.m_ownedPlusOnYourTurfTypeToNumNodes.Add(2, 0);
		this.m_ownedPlusOnYourTurfTypeToNumNodes.Add(3, 0);
		this.m_ownedPlusOnYourTurfTypeToNumNodes.Add(4, 0);
		this.m_ownedTypeToRate.Add(0, 0);
		this.m_ownedTypeToRate.Add(1, 0);
		this.m_ownedTypeToRate.Add(2, 0);
		this.m_ownedTypeToRate.Add(3, 0);
		this.m_ownedTypeToRate.Add(4, 0);
		this.m_ownedTypeToNumNodes.Add(0, 0);
		this.m_ownedTypeToNumNodes.Add(1, 0);
		this.m_ownedTypeToNumNodes.Add(2, 0);
		this.m_ownedTypeToNumNodes.Add(3, 0);
		this.m_ownedTypeToNumNodes.Add(4, 0);
		this.m_allyOwnedPlusOnYourTurfTypeToRate.Add(0, 0);
		this.m_allyOwnedPlusOnYourTurfTypeToRate.Add(1, 0);
		this.m_allyOwnedPlusOnYourTurfTypeToRate.Add(2, 0);
		this.m_allyOwnedPlusOnYourTurfTypeToRate.Add(3, 0);
		this.m_allyOwnedPlusOnYourTurfTypeToRate.Add(4, 0);
		this.m_allyOwnedPlusOnYourTurfTypeToNumNodes.Add(0, 0);
		this.m_allyOwnedPlusOnYourTurfTypeToNumNodes.Add(1, 0);
		this.m_allyOwnedPlusOnYourTurfTypeToNumNodes.Add(2, 0);
		this.m_allyOwnedPlusOnYourTurfTypeToNumNodes.Add(3, 0);
		this.m_allyOwnedPlusOnYourTurfTypeToNumNodes.Add(4, 0);
		this.m_onYourTurfTypeToRate.Add(0, 0);
		this.m_onYourTurfTypeToRate.Add(1, 0);
		this.m_onYourTurfTypeToRate.Add(2, 0);
		this.m_onYourTurfTypeToRate.Add(3, 0);
		this.m_onYourTurfTypeToRate.Add(4, 0);
		this.m_onYourTurfTypeToNumNodes.Add(0, 0);
		this.m_onYourTurfTypeToNumNodes.Add(1, 0);
		this.m_onYourTurfTypeToNumNodes.Add(2, 0);
		this.m_onYourTurfTypeToNumNodes.Add(3, 0);
		this.m_onYourTurfTypeToNumNodes.Add(4, 0);
		// The array is null when the territory view is closed. All buckets then stay at zero, and
		// the totals come only from the district trickle.
		if (resourceInfos != null)
		{
			for (int i = 0; i < resourceInfos.Length; i++)
			{
				WORLDMAP_TERRITORY_RESOURCE_INFO resourceInfo = resourceInfos[i];
				if (resourceInfo != null)
				{
					bool isOwned = false;
					if (resourceInfo.lPerson1ID == kMyCharInfo.m_PersonID || resourceInfo.lPerson2ID == kMyCharInfo.m_PersonID || resourceInfo.lPerson3ID == kMyCharInfo.m_PersonID)
					{
						isOwned = true;
					}
					if (territoryViewDlg != null)
					{
						// Influence is considered only when there is a trickle row; without one,
						// owned nodes fall through to the plain owned branch.
						if (this.m_trickleInfo != null && territoryViewDlg.CheckIfResourceBuildingIsInfluenced(resourceInfo))
						{
							// Ally ownership is tested before the player's own, so a node that
							// matches both is counted only as ally-owned.
							bool isOwnedByAlly = territoryViewDlg.IsResourceNodeOwnedByAlly(resourceInfo);
							int[] trickleBonusIndices = this.m_trickleInfo.GetTrickleBonusIndices((eRESOURCE_NODE_TYPE)resourceInfo.nResourceType);
							// Walks all five types, so the bonus index array must have at least
							// five entries.
							for (int j = 0; j < 5; j++)
							{
								int bonusIndex = trickleBonusIndices[j];
								if (isOwnedByAlly)
								{
									int allyOwnedRate = this.m_trickleInfo.GetInfluenceTrickle(bonusIndex) + this.m_trickleInfo.GetInfluenceClanBonusTrickle(bonusIndex);
									this.m_allyOwnedPlusOnYourTurfTypeToRate[j] += allyOwnedRate;
									// A node counts toward a type only when it adds a positive
									// rate there, so one influenced node can be counted under
									// several types.
									if (allyOwnedRate > 0)
									{
										this.m_allyOwnedPlusOnYourTurfTypeToNumNodes[j]++;
									}
								}
								else if (isOwned)
								{
									int ownedRate = this.m_trickleInfo.GetInfluenceHeldBonusTrickle(bonusIndex);
									// Example: an influenced oil node owned by the player, with
									// harvest rate 30 and held bonus 5 for oil, adds 35 to type 0.
									// It adds only the held bonus to the other types.
									if (j == (int)resourceInfo.nResourceType)
									{
										ownedRate += (int)resourceInfo.nHarvestRate;
									}
									this.m_ownedPlusOnYourTurfTypeToRate[j] += ownedRate;
									if (ownedRate > 0)
									{
										this.m_ownedPlusOnYourTurfTypeToNumNodes[j]++;
									}
								}
								else
								{
									int onYourTurfRate = this.m_trickleInfo.GetInfluenceTrickle(bonusIndex);
									this.m_onYourTurfTypeToRate[j] += onYourTurfRate;
									if (onYourTurfRate > 0)
									{
										this.m_onYourTurfTypeToNumNodes[j]++;
									}
								}
							}
						}
						else if (isOwned)
						{
							// Example: an owned oil node that is not influenced, with harvest rate
							// 30, adds 30 to key 0 and 1 to its count; the other types are
							// untouched.
							this.m_ownedTypeToRate[(int)resourceInfo.nResourceType] += (int)resourceInfo.nHarvestRate;
							this.m_ownedTypeToNumNodes[(int)resourceInfo.nResourceType]++;
						}
					}
				}
			}
		}
		// Each type's total is the sum of its four buckets plus the district trickle; only the
		// first four types have a label to write.
		long oilRate = (long)this.m_ownedPlusOnYourTurfTypeToRate[0];
		long bullionRate = (long)this.m_ownedPlusOnYourTurfTypeToRate[1];
		long pawnCoinRate = (long)this.m_ownedPlusOnYourTurfTypeToRate[2];
		long mushroomRate = (long)this.m_ownedPlusOnYourTurfTypeToRate[3];
		long merchantPawnCoinRate = (long)this.m_ownedPlusOnYourTurfTypeToRate[4];
		oilRate += (long)this.m_ownedTypeToRate[0];
		bullionRate += (long)this.m_ownedTypeToRate[1];
		pawnCoinRate += (long)this.m_ownedTypeToRate[2];
		mushroomRate += (long)this.m_ownedTypeToRate[3];
		merchantPawnCoinRate += (long)this.m_ownedTypeToRate[4];
		oilRate += (long)this.m_allyOwnedPlusOnYourTurfTypeToRate[0];
		bullionRate += (long)this.m_allyOwnedPlusOnYourTurfTypeToRate[1];
		pawnCoinRate += (long)this.m_allyOwnedPlusOnYourTurfTypeToRate[2];
		mushroomRate += (long)this.m_allyOwnedPlusOnYourTurfTypeToRate[3];
		merchantPawnCoinRate += (long)this.m_allyOwnedPlusOnYourTurfTypeToRate[4];
		oilRate += (long)this.m_onYourTurfTypeToRate[0];
		bullionRate += (long)this.m_onYourTurfTypeToRate[1];
		pawnCoinRate += (long)this.m_onYourTurfTypeToRate[2];
		mushroomRate += (long)this.m_onYourTurfTypeToRate[3];
		merchantPawnCoinRate += (long)this.m_onYourTurfTypeToRate[4];
		if (this.m_trickleInfo != null)
		{
			oilRate += this.m_trickleInfo.GetDistrictTrickle(eRESOURCE_NODE_TYPE.RESOURCE_NODE_TYPE_OIL);
			bullionRate += this.m_trickleInfo.GetDistrictTrickle(eRESOURCE_NODE_TYPE.RESOURCE_NODE_TYPE_BULLION);
			pawnCoinRate += this.m_trickleInfo.GetDistrictTrickle(eRESOURCE_NODE_TYPE.RESOURCE_NODE_TYPE_PAWNCOIN);
			mushroomRate += this.m_trickleInfo.GetDistrictTrickle(eRESOURCE_NODE_TYPE.RESOURCE_NODE_TYPE_MUSHROOM);
			merchantPawnCoinRate += this.m_trickleInfo.GetDistrictTrickle(eRESOURCE_NODE_TYPE.RESOURCE_NODE_TYPE_PAWNCOIN_MERCHANT);
		}
		this.m_controls.m_txtResourceRateTotal1.text = string.Format("{0}/{1}", TextHelper.Display(oilRate), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
		this.m_controls.m_txtResourceRateTotal2.text = string.Format("{0}/{1}", TextHelper.Display(bullionRate), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
		this.m_controls.m_txtResourceRateTotal3.text = string.Format("{0}/{1}", TextHelper.Display(pawnCoinRate), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
		this.m_controls.m_txtResourceRateTotal4.text = string.Format("{0}/{1}", TextHelper.Display(mushroomRate), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
	}

	/// <summary>
	/// Shows the warehouse level and the protection percent from the level table. A level of 0 or
	/// less is treated as 1, and the percent is 0 when the table has no row. Default float
	/// formatting is used, so 25 shows as "25%".
	/// </summary>
	public void RefreshLevelAndProtection()
	{
		NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		short warehouseLevel = (short)kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_LEVEL);
		warehouseLevel = ((warehouseLevel <= 0) ? (short)1 : warehouseLevel);
		float protectionPercent = 0f;
		WAREHOUSE_LEVEL_INFO warehouseInfo = NrTSingleton<NrBaseTableManager>.Instance.GetWarehouseInfo(warehouseLevel);
		if (warehouseInfo != null)
		{
			protectionPercent = warehouseInfo.GetProtectionPercent();
		}
		this.m_controls.m_txtWarehouseLevel.text = TextHelper.Display(warehouseLevel);
		this.m_controls.m_txtSuppliesProtectedPct.text = string.Format("{0}%", protectionPercent);
	}

	/// <summary>
	/// Stops the wallet's own updates and starts the one-second count-down that Update_Collection
	/// plays. The animation starts from the amounts already in m_setResourceValue, which are not
	/// re-read until the timer ends.
	/// </summary>
	public void OnRecv_GS_WAREHOUSE_COLLECT_ACK()
	{
		PlayerWalletDlg_UGUI playerWalletDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PLAYER_WALLET_DLG) as PlayerWalletDlg_UGUI;
		if (playerWalletDlg != null)
		{
			playerWalletDlg.AutoUpdateValues = false;
		}
		this.m_resourceCollectedInterpTimer = m_resourceCollectedInterpTime;
	}

	/// <summary>
	/// Maps an item unique to its two collectable sub-data values and returns their sum; any other
	/// unique returns 0. The cases 40001–40005 line up with indices 0–4 of m_setResourceValue.
	/// </summary>
	public long GetToCollectResourceValue(int resourceUnique)
	{
		NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		switch (resourceUnique)
		{
		case 40001:
		{
			long collectable = kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_OIL);
			return collectable + kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_MAX_OIL);
		}
		case 40002:
		{
			long collectable = kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_GOLD);
			return collectable + kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_MAX_GOLD);
		}
		case 40003:
		{
			long collectable = kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_PAWNCOIN);
			return collectable + kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_MAX_PAWNCOIN);
		}
		case 40004:
		{
			long collectable = kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_MUSHROOM);
			return collectable + kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_MAX_MUSHROOM);
		}
		case 40005:
		{
			long collectable = kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_MERCHANT_PAWNCOIN);
			return collectable + kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_MAX_MERCHANT_PAWNCOIN);
		}
		default:
			return 0L;
		}
	}

	/// <summary>
	/// Localises the exchange labels, filling the tax percent into the TaxValue parameter, then
	/// wires the arrows and exchange buttons. The slider is reset before its value listener is
	/// added, so that reset does not call OnExchangeAmountChanged; RefreshSupplyExchange is called
	/// explicitly instead.
	/// </summary>
	private void SetComponent_SupplyExchange()
	{
		this.m_controls.m_lblSelectSupplyToExchange.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33315");
		this.m_controls.m_lblSelectWantedSupply.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33316");
		string taxText = string.Empty;
		int taxPercent = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_SUPPLY_EXCHANGE_TAX_PCT);
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref taxText, new object[]
		{
			NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33317"),
			"TaxValue",
			TextHelper.Display(taxPercent)
		});
		this.m_controls.m_lblSupplyExchangeTax.text = taxText;
		this.m_controls.m_btnLeftArrowSrc.onClick.AddListener(new UnityAction(this.OnClickLeftArrowSrc));
		this.m_controls.m_btnRightArrowSrc.onClick.AddListener(new UnityAction(this.OnClickRightArrowSrc));
		this.m_controls.m_btnLeftArrowDest.onClick.AddListener(new UnityAction(this.OnClickLeftArrowDest));
		this.m_controls.m_btnRightArrowDest.onClick.AddListener(new UnityAction(this.OnClickRightArrowDest));
		this.m_controls.m_btnExchange.onClick.AddListener(new UnityAction(this.OnClickExchange));
		this.m_controls.m_btnExchangeDisabled.onClick.AddListener(new UnityAction(this.OnClickExchangeDisabled));
		this.ResetSupplyExchangeSlider();
		this.m_controls.m_sldExchangeAmount.onValueChanged.AddListener(new UnityAction<float>(this.OnExchangeAmountChanged));
		this.RefreshSupplyExchange();
	}

	/// <summary>
	/// Snaps the slider each frame down to whole notches of maxValue/20, with a notch of at least
	/// 1. The maximum itself is never snapped, so the full owned amount stays selectable. Example:
	/// a max of 95 gives notch 4, so 37 becomes 9 × 4 = 36; a max of 10 gives notch 1, so every
	/// whole value is kept.
	/// </summary>
	private void Update_SupplyExchange()
	{
		if (this.m_controls.m_sldExchangeAmount.value != this.m_controls.m_sldExchangeAmount.maxValue)
		{
			int notchSize = Mathf.Max(1, (int)(this.m_controls.m_sldExchangeAmount.maxValue / NUM_SLIDER_NOTCHES));
			int notchCount = (int)(this.m_controls.m_sldExchangeAmount.value / (float)notchSize);
			int snappedValue = notchSize * notchCount;
			// Writing a changed value raises the slider's onValueChanged, which refreshes the
			// exchange preview.
			this.m_controls.m_sldExchangeAmount.value = (float)snappedValue;
		}
	}

	/// <summary>
	/// Moves the source item left, wrapping from 0 to the last index, and pushes the destination
	/// off it in the same direction. It then refreshes and resets the slider to the new source's
	/// owned count.
	/// </summary>
	private void OnClickLeftArrowSrc()
	{
		this.m_supplyIndexSrc--;
		if (this.m_supplyIndexSrc < 0)
		{
			this.m_supplyIndexSrc = this.m_supplyItems.Length - 1;
		}
		this.CheckSupplyDest(true);
		this.RefreshSupplyExchange();
		// The reset comes after the refresh. Setting the value to 0 raises onValueChanged when the
		// value was not already 0, which refreshes the preview again.
		this.ResetSupplyExchangeSlider();
	}

	private void OnClickRightArrowSrc()
	{
		this.m_supplyIndexSrc++;
		if (this.m_supplyIndexSrc >= this.m_supplyItems.Length)
		{
			this.m_supplyIndexSrc = 0;
		}
		this.CheckSupplyDest(false);
		this.RefreshSupplyExchange();
		this.ResetSupplyExchangeSlider();
	}

	/// <summary>
	/// Destination arrows leave the slider alone, because its range depends only on the source
	/// item.
	/// </summary>
	private void OnClickLeftArrowDest()
	{
		this.m_supplyIndexDest--;
		if (this.m_supplyIndexDest < 0)
		{
			this.m_supplyIndexDest = this.m_supplyItems.Length - 1;
		}
		this.CheckSupplyDest(true);
		this.RefreshSupplyExchange();
	}

	private void OnClickRightArrowDest()
	{
		this.m_supplyIndexDest++;
		if (this.m_supplyIndexDest >= this.m_supplyItems.Length)
		{
			this.m_supplyIndexDest = 0;
		}
		this.CheckSupplyDest(false);
		this.RefreshSupplyExchange();
	}

	private void OnExchangeAmountChanged(float newValue)
	{
		this.RefreshSupplyExchange();
	}

	/// <summary>
	/// Recomputes the cost from the slider as ceil(amount / unit) × price; for example, 250 with
	/// unit 100 and price 5 costs ceil(2.5) × 5 = 15. When the supply count and the count of item
	/// 78007 both cover the trade, it records both spends, caches state and sends the request. If
	/// only the currency is short it opens the shop; if only the supply is short it does nothing.
	/// </summary>
	private void OnClickExchange()
	{
		int exchangeAmount = (int)this.m_controls.m_sldExchangeAmount.value;
		int exchangeUnit = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_SUPPLY_EXCHANGE_SC);
		int unitPrice = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_SUPPLY_EXCHANGE_SC_PRICE);
		int softCurrencyCost = (int)Mathf.Ceil((float)exchangeAmount / (float)exchangeUnit) * unitPrice;
		int ownedSupply = NkUserInventory.instance.Get_First_ItemCnt(this.m_supplyItems[this.m_supplyIndexSrc]);
		int ownedSoftCurrency = NkUserInventory.instance.Get_First_ItemCnt(78007);
		if (ownedSupply >= exchangeAmount && ownedSoftCurrency >= softCurrencyCost)
		{
			// Two purchase records: the supply given with its owned count and amount, and the
			// currency spent with its owned count and cost. Each is tagged with the destination
			// unique as a string.
			NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_WAREHOUSE_EXCHANGE, ownedSupply, exchangeAmount, this.m_supplyItems[this.m_supplyIndexSrc], this.m_supplyItems[this.m_supplyIndexDest].ToString(), false, false, false);
			NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_WAREHOUSE_EXCHANGE, ownedSoftCurrency, softCurrencyCost, 78007, this.m_supplyItems[this.m_supplyIndexDest].ToString(), false, false, false);
			NrTSingleton<StateTracker>.Instance.CacheResources();
			NrTSingleton<StateTracker>.Instance.CacheShards();
			GS_WAREHOUSE_SUPPLY_EXCHANGE_REQ req = new GS_WAREHOUSE_SUPPLY_EXCHANGE_REQ();
			req.i32ItemUniqueSrc = this.m_supplyItems[this.m_supplyIndexSrc];
			req.i32ItemUniqueDest = this.m_supplyItems[this.m_supplyIndexDest];
			req.i32ExchangeAmount = exchangeAmount;
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_WAREHOUSE_SUPPLY_EXCHANGE_REQ, req);
		}
		else if (ownedSoftCurrency < softCurrencyCost)
		{
			// The shop opens with the owned and required currency counts so the shortfall is
			// known.
			Shop_LowCurrency_UGUI lowCurrencyShop = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
			lowCurrencyShop.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SC, 78007, ownedSoftCurrency, (long)softCurrencyCost);
		}
	}

	/// <summary>
	/// Explains why the disabled button is shown. The checks run in order: short currency opens the
	/// shop, short supply shows one notice, and a zero amount shows another. If none of these
	/// applies, nothing appears.
	/// </summary>
	private void OnClickExchangeDisabled()
	{
		int exchangeAmount = (int)this.m_controls.m_sldExchangeAmount.value;
		int exchangeUnit = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_SUPPLY_EXCHANGE_SC);
		int unitPrice = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_SUPPLY_EXCHANGE_SC_PRICE);
		int softCurrencyCost = (int)Mathf.Ceil((float)exchangeAmount / (float)exchangeUnit) * unitPrice;
		int ownedSupply = NkUserInventory.instance.Get_First_ItemCnt(this.m_supplyItems[this.m_supplyIndexSrc]);
		int ownedSoftCurrency = NkUserInventory.instance.Get_First_ItemCnt(78007);
		if (ownedSoftCurrency < softCurrencyCost)
		{
			Shop_LowCurrency_UGUI lowCurrencyShop = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
			lowCurrencyShop.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SC, 78007, ownedSoftCurrency, (long)softCurrencyCost);
		}
		else if (ownedSupply < exchangeAmount)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5773"), SYSTEM_MESSAGE_TYPE.POPUP_MESSAGE);
		}
		else if (exchangeAmount == 0)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5774"), SYSTEM_MESSAGE_TYPE.POPUP_MESSAGE);
		}
	}

	/// <summary>
	/// When the indices collide after a move, steps the destination one more place in the arrow's
	/// direction and wraps it into range. With more than one item, source and destination therefore
	/// always differ. Example: the source moves right onto 1 while the destination is 1, so the
	/// destination becomes 2; a destination pushed past index 3 wraps to 0.
	/// </summary>
	private void CheckSupplyDest(bool leftArrow)
	{
		if (this.m_supplyItems.Length > 1 && this.m_supplyIndexSrc == this.m_supplyIndexDest)
		{
			if (leftArrow)
			{
				this.m_supplyIndexDest--;
			}
			else
			{
				this.m_supplyIndexDest++;
			}
		}
		if (this.m_supplyIndexDest < 0)
		{
			this.m_supplyIndexDest = this.m_supplyItems.Length - 1;
		}
		if (this.m_supplyIndexDest >= this.m_supplyItems.Length)
		{
			this.m_supplyIndexDest = 0;
		}
	}

	/// <summary>
	/// Updates the preview: amounts given and received, both icons, the fill colour, and the cost
	/// on both buttons. The live button is enabled only when supply and currency cover the trade
	/// and the amount is positive. The received amount is truncated: 95 at 10% tax gives 95 × 0.9 =
	/// 85.5, shown as 85.
	/// </summary>
	public void RefreshSupplyExchange()
	{
		int exchangeAmount = (int)this.m_controls.m_sldExchangeAmount.value;
		int taxPercent = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_SUPPLY_EXCHANGE_TAX_PCT);
		float afterTaxRatio = 1f - (float)taxPercent / 100f;
		int destAmount = (int)((float)exchangeAmount * afterTaxRatio);
		this.m_controls.m_txtExchangeAmountSrc.text = TextHelper.Display(exchangeAmount);
		this.m_controls.m_txtExchangeAmountDest.text = TextHelper.Display(destAmount);
		this.m_controls.m_imgSupplyExchangeSrc.color = SpriteSheetCommon.GetColorByItemUnique(this.m_supplyItems[this.m_supplyIndexSrc]);
		this.m_controls.m_imgSupplyExchangeSrc.sprite = SpriteSheetCommon.GetSpriteByItemUnique(this.m_supplyItems[this.m_supplyIndexSrc]);
		this.m_controls.m_imgSupplyExchangeDest.color = SpriteSheetCommon.GetColorByItemUnique(this.m_supplyItems[this.m_supplyIndexDest]);
		this.m_controls.m_imgSupplyExchangeDest.sprite = SpriteSheetCommon.GetSpriteByItemUnique(this.m_supplyItems[this.m_supplyIndexDest]);
		// The slider fill takes the colour of the source item.
		this.m_controls.m_sldExchangeAmount.transform.Find("Fill Area/Fill").GetComponent<Image>().color = SpriteSheetCommon.GetColorByItemUnique(this.m_supplyItems[this.m_supplyIndexSrc]);
		int exchangeUnit = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_SUPPLY_EXCHANGE_SC);
		int unitPrice = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_SUPPLY_EXCHANGE_SC_PRICE);
		int softCurrencyCost = (int)Mathf.Ceil((float)exchangeAmount / (float)exchangeUnit) * unitPrice;
		this.m_controls.m_btnExchange.transform.Find("btn_txt").GetComponent<Text>().text = TextHelper.Display(softCurrencyCost);
		this.m_controls.m_btnExchangeDisabled.transform.Find("btn_txt").GetComponent<Text>().text = TextHelper.Display(softCurrencyCost);
		int ownedSupply = NkUserInventory.instance.Get_First_ItemCnt(this.m_supplyItems[this.m_supplyIndexSrc]);
		int ownedSoftCurrency = NkUserInventory.instance.Get_First_ItemCnt(78007);
		if (ownedSupply >= exchangeAmount && ownedSoftCurrency >= softCurrencyCost && exchangeAmount > 0)
		{
			this.m_controls.m_btnExchange.gameObject.SetActive(true);
			this.m_controls.m_btnExchangeDisabled.gameObject.SetActive(false);
		}
		else
		{
			this.m_controls.m_btnExchange.gameObject.SetActive(false);
			this.m_controls.m_btnExchangeDisabled.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Sets the range from 0 to the owned count of the source item, so the slider never offers more
	/// than the inventory holds; an owned count of 0 gives a range of 0 to 0.
	/// </summary>
	public void ResetSupplyExchangeSlider()
	{
		this.m_controls.m_sldExchangeAmount.value = 0f;
		this.m_controls.m_sldExchangeAmount.minValue = 0f;
		this.m_controls.m_sldExchangeAmount.maxValue = (float)NkUserInventory.instance.Get_First_ItemCnt(this.m_supplyItems[this.m_supplyIndexSrc]);
	}

	/// <summary>
	/// Localises the report headings and hides both the row template and the empty notice until
	/// RefreshSupplyReport decides what to show.
	/// </summary>
	private void SetComponent_SupplyReport()
	{
		this.m_controls.m_lblSuppliesAndPawnCoins.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33318");
		this.m_controls.m_lblHarvestRate.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33319");
		this.m_controls.m_lblTimeLeft.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33320");
		this.m_controls.m_lblAmountLeft.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33321");
		this.m_controls.m_lblSupplyReportNoDepots.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33326");
		this.m_controls.m_goSupplyDepotTemplate.SetActive(false);
		this.m_controls.m_goSupplyReportNoDepots.SetActive(false);
	}

	private void Update_SupplyReport()
	{
		this.UpdateNodeTimeLeft();
	}

	/// <summary>
	/// Requests the report only until the first list has been built.
	/// </summary>
	private void Open_SupplyReport()
	{
		if (!this.m_bIsSupplyReportLoaded)
		{
			this.RequestSupplyReport();
		}
	}

	/// <summary>
	/// Searches the territory view's node array in order for the entry with the given position
	/// index and resource type. It returns null when the view is closed, the array is null, or
	/// nothing matches.
	/// </summary>
	private WORLDMAP_TERRITORY_RESOURCE_INFO GetNodeFromTerritoryView(int positionIndex, int resourceType)
	{
		WORLDMAP_TERRITORY_RESOURCE_INFO[] resourceInfos = null;
		TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
		if (territoryViewDlg != null)
		{
			resourceInfos = territoryViewDlg.GetTerritoryResourceInfoArray();
		}
		if (resourceInfos != null)
		{
			for (int i = 0; i < resourceInfos.Length; i++)
			{
				WORLDMAP_TERRITORY_RESOURCE_INFO resourceInfo = resourceInfos[i];
				if (resourceInfo != null)
				{
					if (resourceInfo.nPositionIndex == positionIndex && resourceInfo.nResourceType == resourceType)
					{
						return resourceInfo;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Subtracts the frame time from every row's seconds. The new values go into a separate
	/// dictionary first, because writing to m_dicNodeTimes while enumerating it can invalidate the
	/// enumerator.
	/// </summary>
	private void UpdateNodeTimeLeft()
	{
		Dictionary<GameObject, float> updatedNodeTimes = new Dictionary<GameObject, float>();
		foreach (KeyValuePair<GameObject, float> nodeTime in this.m_dicNodeTimes)
		{
			float timeLeft = nodeTime.Value;
			updatedNodeTimes.Add(nodeTime.Key, timeLeft - Time.deltaTime);
		}
		foreach (KeyValuePair<GameObject, float> updatedNodeTime in updatedNodeTimes)
		{
			this.m_dicNodeTimes[updatedNodeTime.Key] = updatedNodeTime.Value;
		}
		this.RefreshNodeTimeLeft();
	}

	/// <summary>
	/// Writes the time left and estimated amount for each row. The amount is whole minutes, from
	/// rounded seconds, times harvest rate over 60; for example, 5400 s at rate 120 gives 90 × 2 =
	/// 180. The lookup in m_dicNodeHarvestRates relies on both dictionaries holding the same rows.
	/// </summary>
	private void RefreshNodeTimeLeft()
	{
		foreach (KeyValuePair<GameObject, float> nodeTime in this.m_dicNodeTimes)
		{
			GameObject nodeObject = nodeTime.Key;
			float secondsLeft = nodeTime.Value;
			int minutesLeft = (int)(Mathf.Round(secondsLeft) / 60f);
			Text timeLeftText = nodeObject.transform.Find("time_left/main_txt").GetComponent<Text>();
			timeLeftText.text = TextHelper.SecondsToSingleValueTimeLeft((int)secondsLeft);
			int harvestRate = this.m_dicNodeHarvestRates[nodeObject];
			Text amountText = nodeObject.transform.Find("amount_txt").GetComponent<Text>();
			amountText.text = TextHelper.Display((long)Mathf.Round((float)minutesLeft * ((float)harvestRate / 60f)));
		}
	}

	/// <summary>
	/// Asks for the report with the flag to delete lost or depleted entries set. No rows are built
	/// here; RefreshSupplyReport builds them from the entries given to AddResourceNode.
	/// </summary>
	private void RequestSupplyReport()
	{
		GS_WAREHOUSE_SUPPLY_REPORT_REQ req = new GS_WAREHOUSE_SUPPLY_REPORT_REQ();
		req.bShouldDeleteLostOrDepleted = true;
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_WAREHOUSE_SUPPLY_REPORT_REQ, req);
	}

	/// <summary>
	/// Empties the entry list and destroys every sibling of the row template, keeping the template
	/// itself for cloning. Object.Destroy takes effect at the end of the frame.
	/// </summary>
	public void ClearSupplyReport()
	{
		this.m_supplyReportList.Clear();
		foreach (Transform transform in this.m_controls.m_goSupplyDepotTemplate.transform.parent)
		{
			if (transform.gameObject != this.m_controls.m_goSupplyDepotTemplate)
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
		}
	}

	public void AddResourceNode(SUPPLY_REPORT_RESOURCE_INFO resourceInfo)
	{
		this.m_supplyReportList.Add(resourceInfo);
	}

	/// <summary>
	/// Builds one row for each entry whose state is 1, 2 or 4, skipping all other states. Each row
	/// takes its harvest rate and seconds left (limit minus used) from the matching territory node,
	/// or 0 for both when none matches. Earlier rows are not removed here, so ClearSupplyReport
	/// must run first to avoid duplicates. The empty notice is shown when no row was built.
	/// </summary>
	public void RefreshSupplyReport()
	{
		this.m_dicNodeTimes.Clear();
		this.m_dicNodeHarvestRates.Clear();
		for (int i = 0; i < this.m_supplyReportList.Count; i++)
		{
			SUPPLY_REPORT_RESOURCE_INFO reportInfo = this.m_supplyReportList[i];
			if (reportInfo.ui8NodeState == 1 || reportInfo.ui8NodeState == 2 || reportInfo.ui8NodeState == 4)
			{
				int harvestRate = 0;
				float timeLeft = 0f;
				// node is declared inside the loop, so each click handler below captures its own
				// entry.
				WORLDMAP_TERRITORY_RESOURCE_INFO node = this.GetNodeFromTerritoryView(reportInfo.i32PositionIndex, reportInfo.i32ResourceType);
				if (node != null)
				{
					harvestRate = (int)node.nHarvestRate;
					timeLeft = (float)(node.nTimeLimit - node.nTimeUsed);
				}
				GameObject supplyDepot = UnityEngine.Object.Instantiate<GameObject>(this.m_controls.m_goSupplyDepotTemplate);
				// SetParent keeps the world position by default, which can change local scale, so
				// the scale is reset to 1. The clone is then activated, since the template itself
				// is inactive.
				supplyDepot.transform.SetParent(this.m_controls.m_goSupplyDepotTemplate.transform.parent);
				supplyDepot.transform.localScale = new Vector3(1f, 1f, 1f);
				supplyDepot.SetActive(true);
				Image resourceImage = supplyDepot.transform.Find("rsrc_img").GetComponent<Image>();
				resourceImage.color = SpriteSheetCommon.GetColorByResourceNodeType((eRESOURCE_NODE_TYPE)reportInfo.i32ResourceType);
				resourceImage.sprite = SpriteSheetCommon.GetSpriteByResourceNodeType((eRESOURCE_NODE_TYPE)reportInfo.i32ResourceType);
				Text supplyText = supplyDepot.transform.Find("supply_txt").GetComponent<Text>();
				supplyText.text = TextHelper.Display(reportInfo.i32ResourceCollected);
				Text pawnCoinText = supplyDepot.transform.Find("pawn_txt").GetComponent<Text>();
				pawnCoinText.text = TextHelper.Display(reportInfo.i32PawnCoinsCollected);
				Text harvestRateText = supplyDepot.transform.Find("harvest_rate/main_txt").GetComponent<Text>();
				harvestRateText.text = string.Format("{0}/{1}", TextHelper.Display((long)harvestRate), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
				supplyDepot.transform.Find("depot_lost/txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33323");
				supplyDepot.transform.Find("depot_lost/lbl").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33324");
				supplyDepot.transform.Find("depot_empty/txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33325");
				supplyDepot.transform.Find("depot_empty/lbl").GetComponent<Text>().text = string.Empty;
				// State 1 shows neither overlay. Clicking asks for confirmation and passes the
				// node through the message box to OnConfirmVisitSupplyDepot.
				if (reportInfo.ui8NodeState == 1)
				{
					supplyDepot.transform.Find("depot_lost").gameObject.SetActive(false);
					supplyDepot.transform.Find("depot_empty").gameObject.SetActive(false);
					if (node != null)
					{
						supplyDepot.GetComponent<DalvovioButton>().onClick.AddListener(delegate
						{
							TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
							if (territoryViewDlg != null)
							{
								MsgBoxDlg_UGUI msgBox = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG) as MsgBoxDlg_UGUI;
								msgBox.SetMsg(new YesDelegate(this.OnConfirmVisitSupplyDepot), node, null, null, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33327"), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33328"), eMsgType.MB_OK_CANCEL);
							}
							else
							{
								Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("720"), SYSTEM_MESSAGE_TYPE.CENTER_MESSAGE);
							}
						});
					}
					else
					{
						supplyDepot.GetComponent<DalvovioButton>().onClick.AddListener(delegate
						{
							Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("720"), SYSTEM_MESSAGE_TYPE.CENTER_MESSAGE);
						});
					}
				}
				else if (reportInfo.ui8NodeState == 2)
				{
					// State 2 shows the lost overlay. Clicking closes this dialog and pans the
					// territory view to the node at once, with no confirmation.
					supplyDepot.transform.Find("depot_lost").gameObject.SetActive(true);
					supplyDepot.transform.Find("depot_empty").gameObject.SetActive(false);
					if (node != null)
					{
						supplyDepot.GetComponent<DalvovioButton>().onClick.AddListener(delegate
						{
							TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
							if (territoryViewDlg != null)
							{
								this.Close();
								territoryViewDlg.PanToResource((int)node.nPositionIndex, false, 0f, 0f);
							}
							else
							{
								Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("720"), SYSTEM_MESSAGE_TYPE.CENTER_MESSAGE);
							}
						});
					}
					else
					{
						supplyDepot.GetComponent<DalvovioButton>().onClick.AddListener(delegate
						{
							Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("720"), SYSTEM_MESSAGE_TYPE.CENTER_MESSAGE);
						});
					}
				}
				else if (reportInfo.ui8NodeState == 4)
				{
					// State 4 shows the empty overlay, and clicking only shows notice 720, whether
					// or not a node matched.
					supplyDepot.transform.Find("depot_lost").gameObject.SetActive(false);
					supplyDepot.transform.Find("depot_empty").gameObject.SetActive(true);
					supplyDepot.GetComponent<DalvovioButton>().onClick.AddListener(delegate
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("720"), SYSTEM_MESSAGE_TYPE.CENTER_MESSAGE);
					});
				}
				// Time and rate are registered for every built row, including rows with no
				// matching node, which start from 0.
				this.m_dicNodeTimes.Add(supplyDepot, timeLeft);
				this.m_dicNodeHarvestRates.Add(supplyDepot, harvestRate);
			}
		}
		// Fills the time and amount text at once rather than waiting for the next frame.
		this.RefreshNodeTimeLeft();
		if (this.m_dicNodeTimes.Count == 0)
		{
			this.m_controls.m_goSupplyReportNoDepots.SetActive(true);
		}
		// Marks the report as loaded so later tab switches skip the request.
		this.m_bIsSupplyReportLoaded = true;
	}

	/// <summary>
	/// Callback given to the message box; the object is the node passed to SetMsg in
	/// RefreshSupplyReport.
	/// </summary>
	public void OnConfirmVisitSupplyDepot(object obj)
	{
		this.VisitSupplyDepot((WORLDMAP_TERRITORY_RESOURCE_INFO)obj);
	}

	/// <summary>
	/// Closes this dialog before panning. It falls back to notice 720 if the territory view has
	/// closed since the row was built.
	/// </summary>
	private void VisitSupplyDepot(WORLDMAP_TERRITORY_RESOURCE_INFO node)
	{
		TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
		if (territoryViewDlg != null)
		{
			this.Close();
			territoryViewDlg.PanToResource((int)node.nPositionIndex, false, 0f, 0f);
		}
		else
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("720"), SYSTEM_MESSAGE_TYPE.CENTER_MESSAGE);
		}
	}

	/// <summary>
	/// Loads the panel into the main layer and takes its control component; SetComponent and every
	/// other method rely on the m_controls set here.
	/// </summary>
	public override void InitializeComponent()
	{
		this.ShowSceneType = FormsManager.FORM_TYPE_MAIN;
		base.InstantiatePanel("Mobile/GUI/Main/Warehouse", FormLayer_UGUI.MAIN);
		this.m_controls = this.Panel.GetComponent<WarehouseDlg_Controls>();
	}

	/// <summary>
	/// Wires the shared controls and shows either the report tab or its locked button, depending on
	/// the character's level against the unlock constant. It then shows the wallet and sets up the
	/// three tabs in order. The collection tab goes first, so the rate dictionaries are seeded
	/// before any tooltip can open.
	/// </summary>
	public override void SetComponent()
	{
		this.m_controls.m_btnClose.onClick.AddListener(new UnityAction(this.OnClickClose));
		this.m_controls.m_btnSoftCurrency.onClick.AddListener(new UnityAction(this.OnClickSoftCurrency));
		this.m_controls.m_btnSupplyReportLocked.onClick.AddListener(new UnityAction(this.OnClickSupplyReportLocked));
		this.m_controls.m_tglWarehouse.onValueChanged.AddListener(new UnityAction<bool>(this.OnToggleWarehouse));
		this.m_controls.m_tglSupplyExchange.onValueChanged.AddListener(new UnityAction<bool>(this.OnToggleSupplyExchange));
		this.m_controls.m_tglSupplyReport.onValueChanged.AddListener(new UnityAction<bool>(this.OnToggleSupplyReport));
		this.m_controls.m_lblHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33300");
		this.m_controls.m_tglWarehouse.transform.FindChild("viewing_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33300");
		this.m_controls.m_tglSupplyExchange.transform.FindChild("viewing_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33301");
		this.m_controls.m_tglSupplyReport.transform.FindChild("viewing_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33302");
		this.m_controls.m_btnSupplyReportLocked.transform.FindChild("viewing_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33302");
		NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		int supplyReportUnlockLevel = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_WAREHOUSE_SUPPLY_REPORT_UNLOCK_LEVEL);
		if (kMyCharInfo.GetLevel() >= supplyReportUnlockLevel)
		{
			this.m_controls.m_tglSupplyReport.gameObject.SetActive(true);
			this.m_controls.m_btnSupplyReportLocked.gameObject.SetActive(false);
		}
		else
		{
			this.m_controls.m_tglSupplyReport.gameObject.SetActive(false);
			this.m_controls.m_btnSupplyReportLocked.gameObject.SetActive(true);
		}
		this.UpdateSoftCurrency();
		PlayerWalletDlg_UGUI.ShowWallet();
		this.SetComponent_Collection();
		this.SetComponent_SupplyExchange();
		this.SetComponent_SupplyReport();
		NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_WAREHOUSE);
	}

	/// <summary>
	/// Ticks every tab each frame, visible or not, after refreshing the currency label.
	/// </summary>
	public override void Update()
	{
		this.UpdateSoftCurrency();
		this.Update_Collection();
		this.Update_SupplyExchange();
		this.Update_SupplyReport();
		base.Update();
	}

	/// <summary>
	/// Hides the wallet shown in SetComponent and pops the screen view pushed there.
	/// </summary>
	public override void OnClose()
	{
		PlayerWalletDlg_UGUI.HideWallet();
		base.OnClose();
		NrTSingleton<StateTracker>.Instance.PopScreenView(eScreenViewType.eScreenViewType_WAREHOUSE);
	}

	private void OnClickClose()
	{
		this.Close();
	}

	/// <summary>
	/// Opens the low-currency shop for item 78007 with the current count and a required amount of
	/// 0.
	/// </summary>
	private void OnClickSoftCurrency()
	{
		Shop_LowCurrency_UGUI lowCurrencyShop = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
		lowCurrencyShop.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SC, 78007, NkUserInventory.GetInstance().Get_First_ItemCnt(78007), 0L);
	}

	/// <summary>
	/// Wired only to the locked button in this class. It re-checks the level, and shows the message
	/// only while the level is still below the unlock level, which is filled into the
	/// UnlockLevelFullDistricts parameter.
	/// </summary>
	private void OnClickSupplyReportLocked()
	{
		int unlockLevel = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_WAREHOUSE_SUPPLY_REPORT_UNLOCK_LEVEL);
		if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetLevel() < unlockLevel)
		{
			string message = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
			{
				NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5770"),
				"UnlockLevelFullDistricts",
				TextHelper.Display(unlockLevel)
			});
			Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.POPUP_MESSAGE);
			return;
		}
	}

	/// <summary>
	/// Shows or hides the collection section to match the toggle, and raises the static event only
	/// when the toggle turns on.
	/// </summary>
	public void OnToggleWarehouse(bool bIsOn)
	{
		this.m_controls.m_goWarehouse.SetActive(bIsOn);
		if (bIsOn)
		{
			WarehouseDlg_UGUI.s_warehouseMainOpenedEvent.Invoke();
		}
	}

	public void OnToggleSupplyExchange(bool bIsOn)
	{
		this.m_controls.m_goSupplyExchange.SetActive(bIsOn);
		if (bIsOn)
		{
			WarehouseDlg_UGUI.s_warehouseSupplyExchangeOpenedEvent.Invoke();
		}
	}

	/// <summary>
	/// Turning the report tab on requests the report the first time, before raising the event.
	/// </summary>
	public void OnToggleSupplyReport(bool bIsOn)
	{
		this.m_controls.m_goSupplyReport.SetActive(bIsOn);
		if (bIsOn)
		{
			this.Open_SupplyReport();
			WarehouseDlg_UGUI.s_warehouseSupplyReportOpenedEvent.Invoke();
		}
	}

	/// <summary>
	/// Shows the count of item 78007; Update calls this every frame.
	/// </summary>
	private void UpdateSoftCurrency()
	{
		int ownedSoftCurrency = NkUserInventory.GetInstance().Get_First_ItemCnt(78007);
		this.m_controls.m_txtOwnedSoftCurrency.text = TextHelper.Display((long)ownedSoftCurrency);
	}

	/// <summary>
	/// Setting isOn raises the toggle's onValueChanged when the state changes, so the matching
	/// OnToggle handler runs and shows that section.
	/// </summary>
	public void SetWarehouseTab()
	{
		this.m_controls.m_tglWarehouse.isOn = true;
	}

	public void SetSupplyExchangeTab()
	{
		this.m_controls.m_tglSupplyExchange.isOn = true;
	}

	/// <summary>
	/// Through OnToggleSupplyReport, this also requests the report the first time.
	/// </summary>
	public void SetSupplyReportTab()
	{
		this.m_controls.m_tglSupplyReport.isOn = true;
	}
}
