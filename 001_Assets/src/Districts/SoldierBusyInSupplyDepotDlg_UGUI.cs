/*
 * Shows a dialog saying a soldier is busy at a supply depot, and offers three choices: jump to the
 * depot, abandon it, or cancel. InitializeComponent loads the panel and caches its controls.
 * SetComponent then fills the fixed labels and wires the buttons. After that, the caller hands a
 * soldier to SetSoldierInfo, which fills the soldier card, the other soldiers on the same node and
 * the depot stats. It reads the depot stats from the open territory view dialog. Last, it records
 * the territory ID and node position that the go-to and abandon handlers use.
 */
using System;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using UnityEngine.UI;

public class SoldierBusyInSupplyDepotDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Taken from the instantiated panel in InitializeComponent. Every other method dereferences
	/// it, so InitializeComponent must run before SetComponent or SetSoldierInfo.
	/// </summary>
	private SoldierBusyInSupplyDepotDlg_Controls m_controls;

	/// <summary>
	/// Both fields start at -1 and are overwritten only at the end of SetSoldierInfo.
	/// OnClickAbandon sends whatever they hold, and OnClickGoToSupplyDepot skips panning while the
	/// position is still negative.
	/// </summary>
	private long m_territoryID = -1L;

	private int m_resourceNodePosIndex = -1;

	public SoldierBusyInSupplyDepotDlg_UGUI()
	{
	}

	/// <summary>
	/// Loads the panel prefab on the main layer and caches its controls component for the rest of
	/// the dialog.
	/// </summary>
	public override void InitializeComponent()
	{
		this.ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
		this.InstantiatePanel("Mobile/GUI/Main/Supply_Depot_Abandon", FormLayer_UGUI.MAIN);
		this.m_controls = this.Panel.GetComponent<SoldierBusyInSupplyDepotDlg_Controls>();
	}

	/// <summary>
	/// Fills the fixed labels from the interface text table by ID and attaches the button handlers.
	/// Each button caption sits on a child named btn_txt, so these lookups depend on that child
	/// name in the prefab.
	/// </summary>
	public override void SetComponent()
	{
		this.m_controls.m_btnClose.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickClose));
		this.m_controls.m_lblHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33430");
		this.m_controls.m_lblBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33431");
		this.m_controls.m_lblOtherSoldiersOnDepot.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33432");
		this.m_controls.m_lblAmountLeft.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33434");
		this.m_controls.m_lblTimeLeft.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33435");
		this.m_controls.m_lblSquadSize.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33436");
		this.m_controls.m_lblWhatYoureGetting.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32184");
		this.m_controls.m_lblAbandoningThisDepot.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33201");
		this.m_controls.m_btnGoToSupplyDepot.transform.Find("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33433");
		this.m_controls.m_btnAbandon.transform.Find("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33209");
		this.m_controls.m_btnCancel.transform.Find("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33210");
		this.m_controls.m_btnClose.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickClose));
		this.m_controls.m_btnGoToSupplyDepot.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickGoToSupplyDepot));
		this.m_controls.m_btnAbandon.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickAbandon));
		this.m_controls.m_btnCancel.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCancel));
	}

	public override void OnClose()
	{
		base.OnClose();
	}

	private void OnClickClose()
	{
		this.Close();
	}

	/// <summary>
	/// Pans the territory view to the recorded node if that view is open and a position was
	/// recorded. It then closes whichever of the character selector, squad, loadout and resource
	/// node popup dialogs is open, and finally this dialog, so the map is left in view.
	/// </summary>
	private void OnClickGoToSupplyDepot()
	{
		TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
		if (territoryViewDlg != null && this.m_resourceNodePosIndex >= 0)
		{
			territoryViewDlg.PanToResource(this.m_resourceNodePosIndex, false, 0f, 0f);
		}
		CharacterSelectorDlg_UGUI characterSelectorDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CHARACTER_SELECTOR_DLG) as CharacterSelectorDlg_UGUI;
		if (characterSelectorDlg != null)
		{
			characterSelectorDlg.Close();
		}
		ManageSquadsDlg_UGUI manageSquadsDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_SQUADS_DLG) as ManageSquadsDlg_UGUI;
		if (manageSquadsDlg != null)
		{
			manageSquadsDlg.Close();
		}
		BattleLoadoutDlg_UGUI battleLoadoutDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
		if (battleLoadoutDlg != null)
		{
			battleLoadoutDlg.Close();
		}
		PopupResourceNodeDlg_UGUI popupResourceNodeDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.POPUP_RESOURCE_NODE_DLG) as PopupResourceNodeDlg_UGUI;
		if (popupResourceNodeDlg != null)
		{
			popupResourceNodeDlg.Close();
		}
		this.Close();
	}

	/// <summary>
	/// Builds the abandon request from the recorded territory and position, with the node index
	/// fixed at 0. It sends the request and closes at once, without waiting for a reply.
	/// </summary>
	private void OnClickAbandon()
	{
		GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_REQ req = new GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_REQ();
		req.lTerritoryID = this.m_territoryID;
		req.nPositionID = this.m_resourceNodePosIndex;
		req.sNodeIndex = 0;
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_REQ, req);
		this.Close();
	}

	private void OnClickCancel()
	{
		this.Close();
	}

	/// <summary>
	/// Fills the display, then records the territory and position for the button handlers. A null
	/// soldier keeps the position at -1, so the card is left untouched and every other-soldier slot
	/// stays hidden. In that case the depot section depends on what the territory view returns for
	/// -1.
	/// </summary>
	public void SetSoldierInfo(NkSoldierInfo solInfo)
	{
		int resourceNodePosIndex = -1;
		if (solInfo != null)
		{
			resourceNodePosIndex = (int)solInfo.GetResourceNodePosIndex();
			GameObject soldier = this.m_controls.m_goSoldier;
			soldier.transform.Find("character_txt").GetComponent<Text>().text = solInfo.GetCharKindInfo().GetName();
			Text levelText = soldier.transform.FindChild("level_current").GetComponent<Text>();
			levelText.text = TextHelper.Display((int)solInfo.GetLevel());
			eCharRPSType rpsType = (eCharRPSType)solInfo.GetCharKindInfo().GetCHARKIND_INFO().nRPSType;
			soldier.transform.FindChild("rps_img").GetComponent<Image>().sprite = SpriteSheetCommon.GetRPSSprite(rpsType);
			string classCode = solInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
			soldier.transform.FindChild("class_img").GetComponent<Image>().sprite = SpriteSheetCommon.GetClassSprite(classCode);
			Color classColor = SpriteSheetCommon.GetClassColor(classCode);
			// Ranks 1 to 5 color that many stars with the class color and the rest with the off
			// color. For example, rank 3 lights star_1 to star_3 and dims star_4 and star_5. Any
			// other rank leaves the stars as they were.
			byte rank = solInfo.GetRank();
			switch (rank)
			{
			case 1:
				soldier.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
				soldier.transform.FindChild("Rank/star_2").GetComponent<Image>().color = this.m_controls.m_clrRankOff;
				soldier.transform.FindChild("Rank/star_3").GetComponent<Image>().color = this.m_controls.m_clrRankOff;
				soldier.transform.FindChild("Rank/star_4").GetComponent<Image>().color = this.m_controls.m_clrRankOff;
				soldier.transform.FindChild("Rank/star_5").GetComponent<Image>().color = this.m_controls.m_clrRankOff;
				break;
			case 2:
				soldier.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
				soldier.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
				soldier.transform.FindChild("Rank/star_3").GetComponent<Image>().color = this.m_controls.m_clrRankOff;
				soldier.transform.FindChild("Rank/star_4").GetComponent<Image>().color = this.m_controls.m_clrRankOff;
				soldier.transform.FindChild("Rank/star_5").GetComponent<Image>().color = this.m_controls.m_clrRankOff;
				break;
			case 3:
				soldier.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
				soldier.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
				soldier.transform.FindChild("Rank/star_3").GetComponent<Image>().color = classColor;
				soldier.transform.FindChild("Rank/star_4").GetComponent<Image>().color = this.m_controls.m_clrRankOff;
				soldier.transform.FindChild("Rank/star_5").GetComponent<Image>().color = this.m_controls.m_clrRankOff;
				break;
			case 4:
				soldier.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
				soldier.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
				soldier.transform.FindChild("Rank/star_3").GetComponent<Image>().color = classColor;
				soldier.transform.FindChild("Rank/star_4").GetComponent<Image>().color = classColor;
				soldier.transform.FindChild("Rank/star_5").GetComponent<Image>().color = this.m_controls.m_clrRankOff;
				break;
			case 5:
				soldier.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
				soldier.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
				soldier.transform.FindChild("Rank/star_3").GetComponent<Image>().color = classColor;
				soldier.transform.FindChild("Rank/star_4").GetComponent<Image>().color = classColor;
				soldier.transform.FindChild("Rank/star_5").GetComponent<Image>().color = classColor;
				break;
			}
			// Reuses an ItemTexture_UGUI already on the profile child, or adds one, so repeated
			// calls don't stack components.
			ItemTexture_UGUI profileTexture = this.m_controls.m_goSoldier.transform.Find("profile").GetComponent<ItemTexture_UGUI>();
			if (profileTexture == null)
			{
				profileTexture = this.m_controls.m_goSoldier.transform.Find("profile").gameObject.AddComponent<ItemTexture_UGUI>();
			}
			profileTexture.SetSolImageTexture(UnityForms.eCharImageType.HALF, solInfo.GetCharKind(), (int)solInfo.GetRank(), false, null);
		}
		// Every other-soldier slot is hidden first, so slots filled by an earlier call don't
		// linger.
		for (int i = 0; i < this.m_controls.m_goOtherSoldiers.Length; i++)
		{
			this.m_controls.m_goOtherSoldiers[i].SetActive(false);
		}
		int otherSoldierCount = 0;
		if (resourceNodePosIndex >= 0)
		{
			NkReadySolList readySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
			// Fills slots in order with each ready soldier, other than this one, on the same node
			// position. The count it builds later feeds the squad size.
			foreach (NkSoldierInfo readySol in readySolList.GetList().Values)
			{
				if (readySol.GetSolID() != solInfo.GetSolID() && (int)readySol.GetResourceNodePosIndex() == resourceNodePosIndex)
				{
					GameObject otherSoldier = this.m_controls.m_goOtherSoldiers[otherSoldierCount++];
					otherSoldier.SetActive(true);
					ItemTexture_UGUI portraitTexture = otherSoldier.transform.Find("portrait").GetComponent<ItemTexture_UGUI>();
					if (portraitTexture == null)
					{
						portraitTexture = otherSoldier.transform.Find("portrait").gameObject.AddComponent<ItemTexture_UGUI>();
					}
					portraitTexture.SetSolImageTexture(UnityForms.eCharImageType.HALF, readySol.GetCharKind(), (int)readySol.GetRank(), false, null);
				}
			}
		}
		// Depot stats come from the territory view dialog. If that dialog isn't open, or returns
		// no info for the position, the depot section keeps its previous content.
		WORLDMAP_TERRITORY_RESOURCE_INFO resourceInfo = null;
		TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
		if (territoryViewDlg != null)
		{
			resourceInfo = territoryViewDlg.GetResourceNodeInfo(resourceNodePosIndex);
		}
		if (resourceInfo != null)
		{
			string resourceName = this.GetResourceName((eRESOURCE_NODE_TYPE)resourceInfo.nResourceType);
			this.m_controls.m_txtDepotDesc.text = string.Format("{0} {1}", resourceName, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32177"));
			Slider sldTimeLeft = this.m_controls.m_sldTimeLeft;
			sldTimeLeft.maxValue = (float)resourceInfo.nTimeLimit;
			sldTimeLeft.minValue = 0f;
			sldTimeLeft.value = (float)(resourceInfo.nTimeLimit - resourceInfo.nTimeUsed);
			sldTimeLeft.transform.Find("Fill Area/Fill").GetComponent<Image>().color = SpriteSheetCommon.GetColorByResourceNodeType((eRESOURCE_NODE_TYPE)resourceInfo.nResourceType);
			Image imgResourceIcon = this.m_controls.m_imgResourceIcon;
			imgResourceIcon.sprite = SpriteSheetCommon.GetLargeSpriteByResourceNodeType((eRESOURCE_NODE_TYPE)resourceInfo.nResourceType);
			imgResourceIcon.color = SpriteSheetCommon.GetColorByResourceNodeType((eRESOURCE_NODE_TYPE)resourceInfo.nResourceType);
			Text txtTimeLeft = this.m_controls.m_txtTimeLeft;
			// Remaining time is treated as seconds. For example, 5430 left gives 5430/3600 = 1
			// hour and 5430%3600/60 = 30 minutes, shown as 1h 30m.
			int hoursLeft = (resourceInfo.nTimeLimit - resourceInfo.nTimeUsed) / 3600;
			int minutesLeft = (resourceInfo.nTimeLimit - resourceInfo.nTimeUsed) % 3600 / 60;
			txtTimeLeft.text = hoursLeft.ToString() + "h " + minutesLeft.ToString() + "m";
			Text txtAmountLeft = this.m_controls.m_txtAmountLeft;
			// Amount left is the remaining hours times the hourly harvest rate, truncated toward
			// zero. For example, 5430 seconds at a rate of 100 gives 1.508 × 100 = 150.8, shown as
			// 150.
			long amountLeft = (long)(((float)(resourceInfo.nTimeLimit - resourceInfo.nTimeUsed) / 3600f) * (float)resourceInfo.nHarvestRate);
			txtAmountLeft.text = TextHelper.Display(amountLeft);
			// Squad size adds this soldier to the others counted above. For example, two others
			// and 4 slots show 3/4.
			int squadSize = otherSoldierCount + 1;
			Text txtSquadSize = this.m_controls.m_txtSquadSize;
			txtSquadSize.text = string.Format("{0}/{1}", squadSize, (int)resourceInfo.nSlots);
			Text txtHarvestRate = this.m_controls.m_txtHarvestRate;
			txtHarvestRate.text = string.Format("+{0}/{1}", TextHelper.Display((long)resourceInfo.nHarvestRate, 10), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
			Image imgHarvestIcon = this.m_controls.m_imgHarvestIcon;
			imgHarvestIcon.sprite = SpriteSheetCommon.GetLootSpriteByResourceNodeType((eRESOURCE_NODE_TYPE)resourceInfo.nResourceType);
			// The pawn coin rate comes from a table keyed by the player's territory average level,
			// not from the depot info.
			int average_level = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryExtInfo.nAverageLevel;
			RESOURCE_NODE_RATE_INFO resourceNodeRateInfo = NrTSingleton<NrBaseTableManager>.Instance.GetResourceNodeRateInfo(average_level);
			Text txtPawnCoinRate = this.m_controls.m_txtPawnCoinRate;
			txtPawnCoinRate.text = string.Format("+{0}/{1}", TextHelper.Display(resourceNodeRateInfo.PAWN_COINS_PER_HOUR, 10), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
		}
		// Recorded only after the display is built. The abandon and go-to handlers read these
		// values.
		this.m_territoryID = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryID;
		this.m_resourceNodePosIndex = resourceNodePosIndex;
	}

	/// <summary>
	/// Maps the five listed node types to upper-cased interface text. Any other type yields an
	/// empty string, which makes the depot description start with a space.
	/// </summary>
	private string GetResourceName(eRESOURCE_NODE_TYPE resourceNodeType)
	{
		switch (resourceNodeType)
		{
		case eRESOURCE_NODE_TYPE.eRESOURCE_NODE_URANIUM:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33010").ToUpper();
		case eRESOURCE_NODE_TYPE.eRESOURCE_NODE_META:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33011").ToUpper();
		case eRESOURCE_NODE_TYPE.eRESOURCE_NODE_SYNTONIUM:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33012").ToUpper();
		case eRESOURCE_NODE_TYPE.eRESOURCE_NODE_AXRAM:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33013").ToUpper();
		case eRESOURCE_NODE_TYPE.eRESOURCE_NODE_SERRACITE:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33014").ToUpper();
		default:
			return string.Empty;
		}
	}
}
