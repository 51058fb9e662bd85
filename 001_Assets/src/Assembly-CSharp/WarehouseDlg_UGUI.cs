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

public class WarehouseDlg_UGUI : Form_UGUI
{
	public static UnityEvent s_warehouseMainOpenedEvent = new UnityEvent();

	public static UnityEvent s_warehouseSupplyExchangeOpenedEvent = new UnityEvent();

	public static UnityEvent s_warehouseSupplyReportOpenedEvent = new UnityEvent();

	private WarehouseDlg_Controls m_controls;

	private TRICKLE_INFO m_trickleInfo;

	private Dictionary<int, int> m_ownedPlusOnYourTurfTypeToRate;

	private Dictionary<int, int> m_ownedPlusOnYourTurfTypeToNumNodes;

	private Dictionary<int, int> m_ownedTypeToRate;

	private Dictionary<int, int> m_ownedTypeToNumNodes;

	private Dictionary<int, int> m_allyOwnedPlusOnYourTurfTypeToRate;

	private Dictionary<int, int> m_allyOwnedPlusOnYourTurfTypeToNumNodes;

	private Dictionary<int, int> m_onYourTurfTypeToRate;

	private Dictionary<int, int> m_onYourTurfTypeToNumNodes;

	private long[] m_setResourceValue;

	private const float m_resourceCollectedInterpTime = 1f;

	private float m_resourceCollectedInterpTimer;

	private int m_supplyIndexSrc;

	private int m_supplyIndexDest = 1;

	private int[] m_supplyItems = new int[]
	{

		40001,
		40002,
		40003,
		40004
	};

	private List<SUPPLY_REPORT_RESOURCE_INFO> m_supplyReportList = new List<SUPPLY_REPORT_RESOURCE_INFO>();

	private Dictionary<GameObject, float> m_dicNodeTimes = new Dictionary<GameObject, float>();

	private Dictionary<GameObject, int> m_dicNodeHarvestRates = new Dictionary<GameObject, int>();

	private bool m_bIsSupplyReportLoaded;

	private const int NUM_SLIDER_NOTCHES = 20;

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
		int num = 1;
		TerritoryViewDlg_UGUI territoryViewDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
		if (territoryViewDlg_UGUI != null)
		{
			GS_WORLDMAP_TERRITORY_INFO_ACK territoryInfo = territoryViewDlg_UGUI.GetTerritoryInfo();
			if (territoryInfo != null)
			{
				num = territoryInfo.extendedInfo.nAverageLevel;
			}
		}
		this.m_trickleInfo = NrTSingleton<NrBaseTableManager>.Instance.GetTrickleInfo(num);
		this.RefreshCollectionData();
		this.RefreshLevelAndProtection();
		this.RefreshResourcesInWarehouse();
	}

	public void Update_Collection()
	{
		if (this.m_resourceCollectedInterpTimer <= 0f)
		{
			this.RefreshResourcesInWarehouse();
		}
		else
		{
			PlayerWalletDlg_UGUI playerWalletDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PLAYER_WALLET_DLG) as PlayerWalletDlg_UGUI;
			this.m_resourceCollectedInterpTimer -= Time.deltaTime;
			if (this.m_resourceCollectedInterpTimer <= 0f)
			{
				this.m_resourceCollectedInterpTimer = 0f;
				if (playerWalletDlg_UGUI != null)
				{
					playerWalletDlg_UGUI.AutoUpdateValues = true;
				}
			}
			else
			{
				float num = this.m_resourceCollectedInterpTimer / m_resourceCollectedInterpTime;
				long[] array = new long[]
				{

					(long)(this.m_setResourceValue[0] * num),

					(long)(this.m_setResourceValue[1] * num),

					(long)(this.m_setResourceValue[2] * num),

					(long)(this.m_setResourceValue[3] * num),

					(long)(this.m_setResourceValue[4] * num)
				};
				this.m_controls.m_txtResourceInWarehouse1.text = TextHelper.Display(array[0]);
				this.m_controls.m_txtResourceInWarehouse2.text = TextHelper.Display(array[1]);
				this.m_controls.m_txtResourceInWarehouse3.text = TextHelper.Display(array[2]);
				this.m_controls.m_txtResourceInWarehouse4.text = TextHelper.Display(array[3]);
				if (playerWalletDlg_UGUI != null)
				{
					playerWalletDlg_UGUI.OverrideResourcesOwnedText(40001, playerWalletDlg_UGUI.GetResourceOwned(40001) - array[0]);
					playerWalletDlg_UGUI.OverrideResourcesOwnedText(40002, playerWalletDlg_UGUI.GetResourceOwned(40002) - array[1]);
					playerWalletDlg_UGUI.OverrideResourcesOwnedText(40003, playerWalletDlg_UGUI.GetResourceOwned(40003) - array[2]);
					playerWalletDlg_UGUI.OverrideResourcesOwnedText(40004, playerWalletDlg_UGUI.GetResourceOwned(40004) - array[3]);
					playerWalletDlg_UGUI.OverrideResourcesOwnedText(40005, playerWalletDlg_UGUI.GetResourceOwned(40005) - array[4]);
				}
			}
		}
	}

	private void OnClickCollect()
	{
		NrTSingleton<Analytics>.Instance.SendActivityMessage(eActivityType.eActivityType_COLLECT_WAREHOUSE);
		GS_WAREHOUSE_COLLECT_REQ nmg = new GS_WAREHOUSE_COLLECT_REQ();
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_WAREHOUSE_COLLECT_REQ, nmg);
	}

	private void OnClickCollectDisabled()
	{
		TerritoryViewDlg_UGUI territoryViewDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
		if (territoryViewDlg_UGUI != null && territoryViewDlg_UGUI.BaseUnderAttack)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5775"), SYSTEM_MESSAGE_TYPE.POPUP_MESSAGE);
		}
		else
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5785"), SYSTEM_MESSAGE_TYPE.POPUP_MESSAGE);
		}
	}

	private void OnClickUpgrade()
	{
		WarehouseUpgradeDlg_UGUI warehouseUpgradeDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.WAREHOUSE_UPGRADE_DLG) as WarehouseUpgradeDlg_UGUI;
	}

	private void OpenResourceTooltip(eRESOURCE_NODE_TYPE resourceNodeType)
	{
		this.m_controls.m_goResourceTooltip.SetActive(true);
		this.m_controls.m_imgResourceTooltip.sprite = SpriteSheetCommon.GetSpriteByResourceNodeType(resourceNodeType);
		this.m_controls.m_imgResourceTooltip.color = SpriteSheetCommon.GetColorByResourceNodeType(resourceNodeType);
		int numNodes = this.m_ownedPlusOnYourTurfTypeToNumNodes[(int)resourceNodeType];
		this.m_controls.m_lblResourceTooltipOwnedPlusOnYourTurf.text = string.Format("{0}{1}", NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32185"), this.GetNumNodesString(numNodes));
		int numNodes2 = this.m_ownedTypeToNumNodes[(int)resourceNodeType];
		this.m_controls.m_lblResourceTooltipOwned.text = string.Format("{0}{1}", NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32186"), this.GetNumNodesString(numNodes2));
		int numNodes3 = this.m_allyOwnedPlusOnYourTurfTypeToNumNodes[(int)resourceNodeType];
		this.m_controls.m_lblResourceTooltipAllyOwnedPlusOnYourTurf.text = string.Format("{0}{1}", NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32188"), this.GetNumNodesString(numNodes3));
		int numNodes4 = this.m_onYourTurfTypeToNumNodes[(int)resourceNodeType];
		this.m_controls.m_lblResourceTooltipOnYourTurf.text = string.Format("{0}{1}", NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32187"), this.GetNumNodesString(numNodes4));
		long num = 0L;
		if (this.m_trickleInfo != null)
		{
			num = this.m_trickleInfo.GetDistrictTrickle(resourceNodeType);
		}
		this.m_controls.m_txtResourceTooltipDistrict.text = string.Format("{0}/{1}", TextHelper.Display(num), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
		long num2 = (long)this.m_ownedPlusOnYourTurfTypeToRate[(int)resourceNodeType];
		this.m_controls.m_txtResourceTooltipOwnedPlusOnYourTurf.text = string.Format("{0}/{1}", TextHelper.Display(num2), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
		long num3 = (long)this.m_ownedTypeToRate[(int)resourceNodeType];
		this.m_controls.m_txtResourceTooltipOwned.text = string.Format("{0}/{1}", TextHelper.Display(num3), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
		long num4 = (long)this.m_allyOwnedPlusOnYourTurfTypeToRate[(int)resourceNodeType];
		this.m_controls.m_txtResourceTooltipAllyOwnedPlusOnYourTurf.text = string.Format("{0}/{1}", TextHelper.Display(num4), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
		long num5 = (long)this.m_onYourTurfTypeToRate[(int)resourceNodeType];
		this.m_controls.m_txtResourceTooltipOnYourTurf.text = string.Format("{0}/{1}", TextHelper.Display(num5), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
		this.m_controls.m_txtResourceTooltipDistrict.transform.parent.gameObject.SetActive(num > 0L);
		this.m_controls.m_txtResourceTooltipOwnedPlusOnYourTurf.transform.parent.gameObject.SetActive(num2 > 0L);
		this.m_controls.m_txtResourceTooltipOwned.transform.parent.gameObject.SetActive(num3 > 0L);
		this.m_controls.m_txtResourceTooltipAllyOwnedPlusOnYourTurf.transform.parent.gameObject.SetActive(num4 > 0L);
		this.m_controls.m_txtResourceTooltipOnYourTurf.transform.parent.gameObject.SetActive(num5 > 0L);
	}

	private void CloseResourceTooltip()
	{
		this.m_controls.m_goResourceTooltip.SetActive(false);
	}

	private string GetNumNodesString(int numNodes)
	{
		if (numNodes <= 0)
		{
			return string.Empty;
		}
		return string.Format(" ({0})", numNodes);
	}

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
		bool flag = false;
		if (this.m_setResourceValue[0] > 0L || this.m_setResourceValue[1] > 0L || this.m_setResourceValue[2] > 0L || this.m_setResourceValue[3] > 0L || this.m_setResourceValue[4] > 0L)
		{
			flag = true;
		}
		bool flag2 = false;
		TerritoryViewDlg_UGUI territoryViewDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
		if (territoryViewDlg_UGUI != null && territoryViewDlg_UGUI.BaseUnderAttack)
		{
			flag2 = true;
		}
		if (!flag || flag2)
		{
			this.m_controls.m_btnCollect.gameObject.SetActive(false);
			this.m_controls.m_btnCollectDisabled.gameObject.SetActive(true);
		}
		else
		{
			this.m_controls.m_btnCollect.gameObject.SetActive(true);
			this.m_controls.m_btnCollectDisabled.gameObject.SetActive(false);
		}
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

	public void RefreshCollectionData()
	{
		NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		WORLDMAP_TERRITORY_RESOURCE_INFO[] array = null;
		TerritoryViewDlg_UGUI territoryViewDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
		if (territoryViewDlg_UGUI != null)
		{
			array = territoryViewDlg_UGUI.GetTerritoryResourceInfoArray();
		}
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
		if (array != null)
		{
			for (int i = 0; i < array.Length; i++)
			{
				WORLDMAP_TERRITORY_RESOURCE_INFO wORLDMAP_TERRITORY_RESOURCE_INFO = array[i];
				if (wORLDMAP_TERRITORY_RESOURCE_INFO != null)
				{
					bool flag = false;
					if (wORLDMAP_TERRITORY_RESOURCE_INFO.lPerson1ID == kMyCharInfo.m_PersonID || wORLDMAP_TERRITORY_RESOURCE_INFO.lPerson2ID == kMyCharInfo.m_PersonID || wORLDMAP_TERRITORY_RESOURCE_INFO.lPerson3ID == kMyCharInfo.m_PersonID)
					{
						flag = true;
					}
					if (territoryViewDlg_UGUI != null)
					{
						if (this.m_trickleInfo != null && territoryViewDlg_UGUI.CheckIfResourceBuildingIsInfluenced(wORLDMAP_TERRITORY_RESOURCE_INFO))
						{
							bool flag2 = territoryViewDlg_UGUI.IsResourceNodeOwnedByAlly(wORLDMAP_TERRITORY_RESOURCE_INFO);
							int[] trickleBonusIndices = this.m_trickleInfo.GetTrickleBonusIndices((eRESOURCE_NODE_TYPE)wORLDMAP_TERRITORY_RESOURCE_INFO.nResourceType);
							for (int j = 0; j < 5; j++)
							{
								int num = trickleBonusIndices[j];
								if (flag2)
								{
									int num2 = this.m_trickleInfo.GetInfluenceTrickle(num) + this.m_trickleInfo.GetInfluenceClanBonusTrickle(num);
									this.m_allyOwnedPlusOnYourTurfTypeToRate[j] += num2;
									if (num2 > 0)
									{
										this.m_allyOwnedPlusOnYourTurfTypeToNumNodes[j]++;
									}
								}
								else if (flag)
								{
									int num3 = this.m_trickleInfo.GetInfluenceHeldBonusTrickle(num);
									if (j == (int)wORLDMAP_TERRITORY_RESOURCE_INFO.nResourceType)
									{
										num3 += (int)wORLDMAP_TERRITORY_RESOURCE_INFO.nHarvestRate;
									}
									this.m_ownedPlusOnYourTurfTypeToRate[j] += num3;
									if (num3 > 0)
									{
										this.m_ownedPlusOnYourTurfTypeToNumNodes[j]++;
									}
								}
								else
								{
									int num4 = this.m_trickleInfo.GetInfluenceTrickle(num);
									this.m_onYourTurfTypeToRate[j] += num4;
									if (num4 > 0)
									{
										this.m_onYourTurfTypeToNumNodes[j]++;
									}
								}
							}
						}
						else if (flag)
						{
							this.m_ownedTypeToRate[(int)wORLDMAP_TERRITORY_RESOURCE_INFO.nResourceType] += (int)wORLDMAP_TERRITORY_RESOURCE_INFO.nHarvestRate;
							this.m_ownedTypeToNumNodes[(int)wORLDMAP_TERRITORY_RESOURCE_INFO.nResourceType]++;
						}
					}
				}
			}
		}
		long num5 = (long)this.m_ownedPlusOnYourTurfTypeToRate[0];
		long num6 = (long)this.m_ownedPlusOnYourTurfTypeToRate[1];
		long num7 = (long)this.m_ownedPlusOnYourTurfTypeToRate[2];
		long num8 = (long)this.m_ownedPlusOnYourTurfTypeToRate[3];
		long num9 = (long)this.m_ownedPlusOnYourTurfTypeToRate[4];
		num5 += (long)this.m_ownedTypeToRate[0];
		num6 += (long)this.m_ownedTypeToRate[1];
		num7 += (long)this.m_ownedTypeToRate[2];
		num8 += (long)this.m_ownedTypeToRate[3];
		num9 += (long)this.m_ownedTypeToRate[4];
		num5 += (long)this.m_allyOwnedPlusOnYourTurfTypeToRate[0];
		num6 += (long)this.m_allyOwnedPlusOnYourTurfTypeToRate[1];
		num7 += (long)this.m_allyOwnedPlusOnYourTurfTypeToRate[2];
		num8 += (long)this.m_allyOwnedPlusOnYourTurfTypeToRate[3];
		num9 += (long)this.m_allyOwnedPlusOnYourTurfTypeToRate[4];
		num5 += (long)this.m_onYourTurfTypeToRate[0];
		num6 += (long)this.m_onYourTurfTypeToRate[1];
		num7 += (long)this.m_onYourTurfTypeToRate[2];
		num8 += (long)this.m_onYourTurfTypeToRate[3];
		num9 += (long)this.m_onYourTurfTypeToRate[4];
		if (this.m_trickleInfo != null)
		{
			num5 += this.m_trickleInfo.GetDistrictTrickle(eRESOURCE_NODE_TYPE.RESOURCE_NODE_TYPE_OIL);
			num6 += this.m_trickleInfo.GetDistrictTrickle(eRESOURCE_NODE_TYPE.RESOURCE_NODE_TYPE_BULLION);
			num7 += this.m_trickleInfo.GetDistrictTrickle(eRESOURCE_NODE_TYPE.RESOURCE_NODE_TYPE_PAWNCOIN);
			num8 += this.m_trickleInfo.GetDistrictTrickle(eRESOURCE_NODE_TYPE.RESOURCE_NODE_TYPE_MUSHROOM);
			num9 += this.m_trickleInfo.GetDistrictTrickle(eRESOURCE_NODE_TYPE.RESOURCE_NODE_TYPE_PAWNCOIN_MERCHANT);
		}
		this.m_controls.m_txtResourceRateTotal1.text = string.Format("{0}/{1}", TextHelper.Display(num5), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
		this.m_controls.m_txtResourceRateTotal2.text = string.Format("{0}/{1}", TextHelper.Display(num6), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
		this.m_controls.m_txtResourceRateTotal3.text = string.Format("{0}/{1}", TextHelper.Display(num7), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
		this.m_controls.m_txtResourceRateTotal4.text = string.Format("{0}/{1}", TextHelper.Display(num8), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
	}

	public void RefreshLevelAndProtection()
	{
		NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		short num = (short)kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_LEVEL);
		num = ((num <= 0) ? (short)1 : num);
		float num2 = 0f;
		WAREHOUSE_LEVEL_INFO warehouseInfo = NrTSingleton<NrBaseTableManager>.Instance.GetWarehouseInfo(num);
		if (warehouseInfo != null)
		{
			num2 = warehouseInfo.GetProtectionPercent();
		}
		this.m_controls.m_txtWarehouseLevel.text = TextHelper.Display(num);
		this.m_controls.m_txtSuppliesProtectedPct.text = string.Format("{0}%", num2);
	}

	public void OnRecv_GS_WAREHOUSE_COLLECT_ACK()
	{
		PlayerWalletDlg_UGUI playerWalletDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PLAYER_WALLET_DLG) as PlayerWalletDlg_UGUI;
		if (playerWalletDlg_UGUI != null)
		{
			playerWalletDlg_UGUI.AutoUpdateValues = false;
		}
		this.m_resourceCollectedInterpTimer = m_resourceCollectedInterpTime;
	}

	public long GetToCollectResourceValue(int resourceUnique)
	{
		NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		switch (resourceUnique)
		{
		case 40001:
		{
			long num = kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_OIL);
			return num + kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_MAX_OIL);
		}
		case 40002:
		{
			long num2 = kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_GOLD);
			return num2 + kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_MAX_GOLD);
		}
		case 40003:
		{
			long num3 = kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_PAWNCOIN);
			return num3 + kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_MAX_PAWNCOIN);
		}
		case 40004:
		{
			long num4 = kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_MUSHROOM);
			return num4 + kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_MAX_MUSHROOM);
		}
		case 40005:
		{
			long num5 = kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_MERCHANT_PAWNCOIN);
			return num5 + kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_COLLECTABLE_MAX_MERCHANT_PAWNCOIN);
		}
		default:
			return 0L;
		}
	}

	private void SetComponent_SupplyExchange()
	{
		this.m_controls.m_lblSelectSupplyToExchange.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33315");
		this.m_controls.m_lblSelectWantedSupply.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33316");
		string text = string.Empty;
		int value = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_SUPPLY_EXCHANGE_TAX_PCT);
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, new object[]
		{
			NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33317"),
			"TaxValue",
			TextHelper.Display(value)
		});
		this.m_controls.m_lblSupplyExchangeTax.text = text;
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

	private void Update_SupplyExchange()
	{
		if (this.m_controls.m_sldExchangeAmount.value != this.m_controls.m_sldExchangeAmount.maxValue)
		{
			int num = Mathf.Max(1, (int)(this.m_controls.m_sldExchangeAmount.maxValue / NUM_SLIDER_NOTCHES));
			int num2 = (int)(this.m_controls.m_sldExchangeAmount.value / (float)num);
			int num3 = num * num2;
			this.m_controls.m_sldExchangeAmount.value = (float)num3;
		}
	}

	private void OnClickLeftArrowSrc()
	{
		this.m_supplyIndexSrc--;
		if (this.m_supplyIndexSrc < 0)
		{
			this.m_supplyIndexSrc = this.m_supplyItems.Length - 1;
		}
		this.CheckSupplyDest(true);
		this.RefreshSupplyExchange();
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

	private void OnClickExchange()
	{
		int num = (int)this.m_controls.m_sldExchangeAmount.value;
		int value = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_SUPPLY_EXCHANGE_SC);
		int value2 = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_SUPPLY_EXCHANGE_SC_PRICE);
		int num2 = (int)Mathf.Ceil((float)num / (float)value) * value2;
		int num3 = NkUserInventory.instance.Get_First_ItemCnt(this.m_supplyItems[this.m_supplyIndexSrc]);
		int num4 = NkUserInventory.instance.Get_First_ItemCnt(78007);
		if (num3 >= num && num4 >= num2)
		{
			NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_WAREHOUSE_EXCHANGE, num3, num, this.m_supplyItems[this.m_supplyIndexSrc], this.m_supplyItems[this.m_supplyIndexDest].ToString(), false, false, false);
			NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_WAREHOUSE_EXCHANGE, num4, num2, 78007, this.m_supplyItems[this.m_supplyIndexDest].ToString(), false, false, false);
			NrTSingleton<StateTracker>.Instance.CacheResources();
			NrTSingleton<StateTracker>.Instance.CacheShards();
			GS_WAREHOUSE_SUPPLY_EXCHANGE_REQ gS_WAREHOUSE_SUPPLY_EXCHANGE_REQ = new GS_WAREHOUSE_SUPPLY_EXCHANGE_REQ();
			gS_WAREHOUSE_SUPPLY_EXCHANGE_REQ.i32ItemUniqueSrc = this.m_supplyItems[this.m_supplyIndexSrc];
			gS_WAREHOUSE_SUPPLY_EXCHANGE_REQ.i32ItemUniqueDest = this.m_supplyItems[this.m_supplyIndexDest];
			gS_WAREHOUSE_SUPPLY_EXCHANGE_REQ.i32ExchangeAmount = num;
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_WAREHOUSE_SUPPLY_EXCHANGE_REQ, gS_WAREHOUSE_SUPPLY_EXCHANGE_REQ);
		}
		else if (num4 < num2)
		{
			Shop_LowCurrency_UGUI shop_LowCurrency_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
			shop_LowCurrency_UGUI.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SC, 78007, num4, (long)num2);
		}
	}

	private void OnClickExchangeDisabled()
	{
		int num = (int)this.m_controls.m_sldExchangeAmount.value;
		int value = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_SUPPLY_EXCHANGE_SC);
		int value2 = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_SUPPLY_EXCHANGE_SC_PRICE);
		int num2 = (int)Mathf.Ceil((float)num / (float)value) * value2;
		int num3 = NkUserInventory.instance.Get_First_ItemCnt(this.m_supplyItems[this.m_supplyIndexSrc]);
		int num4 = NkUserInventory.instance.Get_First_ItemCnt(78007);
		if (num4 < num2)
		{
			Shop_LowCurrency_UGUI shop_LowCurrency_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
			shop_LowCurrency_UGUI.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SC, 78007, num4, (long)num2);
		}
		else if (num3 < num)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5773"), SYSTEM_MESSAGE_TYPE.POPUP_MESSAGE);
		}
		else if (num == 0)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5774"), SYSTEM_MESSAGE_TYPE.POPUP_MESSAGE);
		}
	}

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

	public void RefreshSupplyExchange()
	{
		int num = (int)this.m_controls.m_sldExchangeAmount.value;
		int value = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_SUPPLY_EXCHANGE_TAX_PCT);
		float num2 = 1f - (float)value / 100f;
		int num3 = (int)((float)num * num2);
		this.m_controls.m_txtExchangeAmountSrc.text = TextHelper.Display(num);
		this.m_controls.m_txtExchangeAmountDest.text = TextHelper.Display(num3);
		this.m_controls.m_imgSupplyExchangeSrc.color = SpriteSheetCommon.GetColorByItemUnique(this.m_supplyItems[this.m_supplyIndexSrc]);
		this.m_controls.m_imgSupplyExchangeSrc.sprite = SpriteSheetCommon.GetSpriteByItemUnique(this.m_supplyItems[this.m_supplyIndexSrc]);
		this.m_controls.m_imgSupplyExchangeDest.color = SpriteSheetCommon.GetColorByItemUnique(this.m_supplyItems[this.m_supplyIndexDest]);
		this.m_controls.m_imgSupplyExchangeDest.sprite = SpriteSheetCommon.GetSpriteByItemUnique(this.m_supplyItems[this.m_supplyIndexDest]);
		this.m_controls.m_sldExchangeAmount.transform.Find("Fill Area/Fill").GetComponent<Image>().color = SpriteSheetCommon.GetColorByItemUnique(this.m_supplyItems[this.m_supplyIndexSrc]);
		int value2 = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_SUPPLY_EXCHANGE_SC);
		int value3 = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_SUPPLY_EXCHANGE_SC_PRICE);
		int num4 = (int)Mathf.Ceil((float)num / (float)value2) * value3;
		this.m_controls.m_btnExchange.transform.Find("btn_txt").GetComponent<Text>().text = TextHelper.Display(num4);
		this.m_controls.m_btnExchangeDisabled.transform.Find("btn_txt").GetComponent<Text>().text = TextHelper.Display(num4);
		int num5 = NkUserInventory.instance.Get_First_ItemCnt(this.m_supplyItems[this.m_supplyIndexSrc]);
		int num6 = NkUserInventory.instance.Get_First_ItemCnt(78007);
		if (num5 >= num && num6 >= num4 && num > 0)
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

	public void ResetSupplyExchangeSlider()
	{
		this.m_controls.m_sldExchangeAmount.value = 0f;
		this.m_controls.m_sldExchangeAmount.minValue = 0f;
		this.m_controls.m_sldExchangeAmount.maxValue = (float)NkUserInventory.instance.Get_First_ItemCnt(this.m_supplyItems[this.m_supplyIndexSrc]);
	}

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

	private void Open_SupplyReport()
	{
		if (!this.m_bIsSupplyReportLoaded)
		{
			this.RequestSupplyReport();
		}
	}

	private WORLDMAP_TERRITORY_RESOURCE_INFO GetNodeFromTerritoryView(int positionIndex, int resourceType)
	{
		WORLDMAP_TERRITORY_RESOURCE_INFO[] array = null;
		TerritoryViewDlg_UGUI territoryViewDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
		if (territoryViewDlg_UGUI != null)
		{
			array = territoryViewDlg_UGUI.GetTerritoryResourceInfoArray();
		}
		if (array != null)
		{
			for (int i = 0; i < array.Length; i++)
			{
				WORLDMAP_TERRITORY_RESOURCE_INFO wORLDMAP_TERRITORY_RESOURCE_INFO = array[i];
				if (wORLDMAP_TERRITORY_RESOURCE_INFO != null)
				{
					if (wORLDMAP_TERRITORY_RESOURCE_INFO.nPositionIndex == positionIndex && wORLDMAP_TERRITORY_RESOURCE_INFO.nResourceType == resourceType)
					{
						return wORLDMAP_TERRITORY_RESOURCE_INFO;
					}
				}
			}
		}
		return null;
	}

	private void UpdateNodeTimeLeft()
	{
		Dictionary<GameObject, float> dictionary = new Dictionary<GameObject, float>();
		foreach (KeyValuePair<GameObject, float> current in this.m_dicNodeTimes)
		{
			float num = current.Value;
			dictionary.Add(current.Key, num - Time.deltaTime);
		}
		foreach (KeyValuePair<GameObject, float> current2 in dictionary)
		{
			this.m_dicNodeTimes[current2.Key] = current2.Value;
		}
		this.RefreshNodeTimeLeft();
	}

	private void RefreshNodeTimeLeft()
	{
		foreach (KeyValuePair<GameObject, float> current in this.m_dicNodeTimes)
		{
			GameObject key = current.Key;
			float value = current.Value;
			int num = (int)(Mathf.Round(value) / 60f);
			Text component = key.transform.Find("time_left/main_txt").GetComponent<Text>();
			component.text = TextHelper.SecondsToSingleValueTimeLeft((int)value);
			int num2 = this.m_dicNodeHarvestRates[key];
			Text component2 = key.transform.Find("amount_txt").GetComponent<Text>();
			component2.text = TextHelper.Display((long)Mathf.Round((float)num * ((float)num2 / 60f)));
		}
	}

	private void RequestSupplyReport()
	{
		GS_WAREHOUSE_SUPPLY_REPORT_REQ gS_WAREHOUSE_SUPPLY_REPORT_REQ = new GS_WAREHOUSE_SUPPLY_REPORT_REQ();
		gS_WAREHOUSE_SUPPLY_REPORT_REQ.bShouldDeleteLostOrDepleted = true;
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_WAREHOUSE_SUPPLY_REPORT_REQ, gS_WAREHOUSE_SUPPLY_REPORT_REQ);
	}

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

	public void RefreshSupplyReport()
	{
		this.m_dicNodeTimes.Clear();
		this.m_dicNodeHarvestRates.Clear();
		for (int i = 0; i < this.m_supplyReportList.Count; i++)
		{
			SUPPLY_REPORT_RESOURCE_INFO sUPPLY_REPORT_RESOURCE_INFO = this.m_supplyReportList[i];
			if (sUPPLY_REPORT_RESOURCE_INFO.ui8NodeState == 1 || sUPPLY_REPORT_RESOURCE_INFO.ui8NodeState == 2 || sUPPLY_REPORT_RESOURCE_INFO.ui8NodeState == 4)
			{
				int num = 0;
				float num2 = 0f;
				WORLDMAP_TERRITORY_RESOURCE_INFO node = this.GetNodeFromTerritoryView(sUPPLY_REPORT_RESOURCE_INFO.i32PositionIndex, sUPPLY_REPORT_RESOURCE_INFO.i32ResourceType);
				if (node != null)
				{
					num = (int)node.nHarvestRate;
					num2 = (float)(node.nTimeLimit - node.nTimeUsed);
				}
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.m_controls.m_goSupplyDepotTemplate);
				gameObject.transform.SetParent(this.m_controls.m_goSupplyDepotTemplate.transform.parent);
				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				gameObject.SetActive(true);
				Image component = gameObject.transform.Find("rsrc_img").GetComponent<Image>();
				component.color = SpriteSheetCommon.GetColorByResourceNodeType((eRESOURCE_NODE_TYPE)sUPPLY_REPORT_RESOURCE_INFO.i32ResourceType);
				component.sprite = SpriteSheetCommon.GetSpriteByResourceNodeType((eRESOURCE_NODE_TYPE)sUPPLY_REPORT_RESOURCE_INFO.i32ResourceType);
				Text component2 = gameObject.transform.Find("supply_txt").GetComponent<Text>();
				component2.text = TextHelper.Display(sUPPLY_REPORT_RESOURCE_INFO.i32ResourceCollected);
				Text component3 = gameObject.transform.Find("pawn_txt").GetComponent<Text>();
				component3.text = TextHelper.Display(sUPPLY_REPORT_RESOURCE_INFO.i32PawnCoinsCollected);
				Text component4 = gameObject.transform.Find("harvest_rate/main_txt").GetComponent<Text>();
				component4.text = string.Format("{0}/{1}", TextHelper.Display((long)num), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
				gameObject.transform.Find("depot_lost/txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33323");
				gameObject.transform.Find("depot_lost/lbl").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33324");
				gameObject.transform.Find("depot_empty/txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33325");
				gameObject.transform.Find("depot_empty/lbl").GetComponent<Text>().text = string.Empty;
				if (sUPPLY_REPORT_RESOURCE_INFO.ui8NodeState == 1)
				{
					gameObject.transform.Find("depot_lost").gameObject.SetActive(false);
					gameObject.transform.Find("depot_empty").gameObject.SetActive(false);
					if (node != null)
					{
						gameObject.GetComponent<DalvovioButton>().onClick.AddListener(delegate
						{
							TerritoryViewDlg_UGUI territoryViewDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
							if (territoryViewDlg_UGUI != null)
							{
								MsgBoxDlg_UGUI msgBoxDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG) as MsgBoxDlg_UGUI;
								msgBoxDlg_UGUI.SetMsg(new YesDelegate(this.OnConfirmVisitSupplyDepot), node, null, null, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33327"), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33328"), eMsgType.MB_OK_CANCEL);
							}
							else
							{
								Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("720"), SYSTEM_MESSAGE_TYPE.CENTER_MESSAGE);
							}
						});
					}
					else
					{
						gameObject.GetComponent<DalvovioButton>().onClick.AddListener(delegate
						{
							Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("720"), SYSTEM_MESSAGE_TYPE.CENTER_MESSAGE);
						});
					}
				}
				else if (sUPPLY_REPORT_RESOURCE_INFO.ui8NodeState == 2)
				{
					gameObject.transform.Find("depot_lost").gameObject.SetActive(true);
					gameObject.transform.Find("depot_empty").gameObject.SetActive(false);
					if (node != null)
					{
						gameObject.GetComponent<DalvovioButton>().onClick.AddListener(delegate
						{
							TerritoryViewDlg_UGUI territoryViewDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
							if (territoryViewDlg_UGUI != null)
							{
								this.Close();
								territoryViewDlg_UGUI.PanToResource((int)node.nPositionIndex, false, 0f, 0f);
							}
							else
							{
								Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("720"), SYSTEM_MESSAGE_TYPE.CENTER_MESSAGE);
							}
						});
					}
					else
					{
						gameObject.GetComponent<DalvovioButton>().onClick.AddListener(delegate
						{
							Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("720"), SYSTEM_MESSAGE_TYPE.CENTER_MESSAGE);
						});
					}
				}
				else if (sUPPLY_REPORT_RESOURCE_INFO.ui8NodeState == 4)
				{
					gameObject.transform.Find("depot_lost").gameObject.SetActive(false);
					gameObject.transform.Find("depot_empty").gameObject.SetActive(true);
					gameObject.GetComponent<DalvovioButton>().onClick.AddListener(delegate
					{
						Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("720"), SYSTEM_MESSAGE_TYPE.CENTER_MESSAGE);
					});
				}
				this.m_dicNodeTimes.Add(gameObject, num2);
				this.m_dicNodeHarvestRates.Add(gameObject, num);
			}
		}
		this.RefreshNodeTimeLeft();
		if (this.m_dicNodeTimes.Count == 0)
		{
			this.m_controls.m_goSupplyReportNoDepots.SetActive(true);
		}
		this.m_bIsSupplyReportLoaded = true;
	}

	public void OnConfirmVisitSupplyDepot(object obj)
	{
		this.VisitSupplyDepot((WORLDMAP_TERRITORY_RESOURCE_INFO)obj);
	}

	private void VisitSupplyDepot(WORLDMAP_TERRITORY_RESOURCE_INFO node)
	{
		TerritoryViewDlg_UGUI territoryViewDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
		if (territoryViewDlg_UGUI != null)
		{
			this.Close();
			territoryViewDlg_UGUI.PanToResource((int)node.nPositionIndex, false, 0f, 0f);
		}
		else
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("720"), SYSTEM_MESSAGE_TYPE.CENTER_MESSAGE);
		}
	}

	public override void InitializeComponent()
	{
		this.ShowSceneType = FormsManager.FORM_TYPE_MAIN;
		base.InstantiatePanel("Mobile/GUI/Main/Warehouse", FormLayer_UGUI.MAIN);
		this.m_controls = this.Panel.GetComponent<WarehouseDlg_Controls>();
	}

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
		int value = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_WAREHOUSE_SUPPLY_REPORT_UNLOCK_LEVEL);
		if (kMyCharInfo.GetLevel() >= value)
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

	public override void Update()
	{
		this.UpdateSoftCurrency();
		this.Update_Collection();
		this.Update_SupplyExchange();
		this.Update_SupplyReport();
		base.Update();
	}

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

	private void OnClickSoftCurrency()
	{
		Shop_LowCurrency_UGUI shop_LowCurrency_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
		shop_LowCurrency_UGUI.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SC, 78007, NkUserInventory.GetInstance().Get_First_ItemCnt(78007), 0L);
	}

	private void OnClickSupplyReportLocked()
	{
		int value = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_WAREHOUSE_SUPPLY_REPORT_UNLOCK_LEVEL);
		if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetLevel() < value)
		{
			string empty = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[]
			{
				NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5770"),
				"UnlockLevelFullDistricts",
				TextHelper.Display(value)
			});
			Main_UI_SystemMessage_UGUI.ADDMessage(empty, SYSTEM_MESSAGE_TYPE.POPUP_MESSAGE);
			return;
		}
	}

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

	public void OnToggleSupplyReport(bool bIsOn)
	{
		this.m_controls.m_goSupplyReport.SetActive(bIsOn);
		if (bIsOn)
		{
			this.Open_SupplyReport();
			WarehouseDlg_UGUI.s_warehouseSupplyReportOpenedEvent.Invoke();
		}
	}

	private void UpdateSoftCurrency()
	{
		int num = NkUserInventory.GetInstance().Get_First_ItemCnt(78007);
		this.m_controls.m_txtOwnedSoftCurrency.text = TextHelper.Display((long)num);
	}

	public void SetWarehouseTab()
	{
		this.m_controls.m_tglWarehouse.isOn = true;
	}

	public void SetSupplyExchangeTab()
	{
		this.m_controls.m_tglSupplyExchange.isOn = true;
	}

	public void SetSupplyReportTab()
	{
		this.m_controls.m_tglSupplyReport.isOn = true;
	}
}
