/*
 * Displays a territory's summary and sends move requests for the player. A caller asks for the
 * data with RequestTerritoryInfoByPersonID or RequestTerritoryInfoByTerritoryID. The server's
 * reply arrives in OnRecv_GS_WORLDMAP_TERRITORY_CONDENSED_INFO_ACK, which stores the territory ID
 * and eligible level range, fills the labels and shows the form that SetComponent hid. Every
 * frame, Update calls UpdateFreeMove, which uses CanDoFreeMove and IsAllowedToMoveByLevel to pick
 * one of four move buttons and the cooldown countdown. The move buttons send
 * GS_WORLDMAP_TERRITORY_MOVE_REQ for the stored territory ID, so they depend on the reply having
 * arrived first.
 */
using UnityEngine;
using UnityForms;
using GAME;
using PROTOCOL.GAME;
using UnityEngine.UI;

public class TerritoryInfoDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Width of the eligible band above the minimum level: a territory of level 10 accepts levels
	/// 10 through 14 inclusive. It is not used when the minimum is 0.
	/// </summary>
	private const int MAX_LEVEL_OFFSET = 4;

	TerritoryInfoDlg_Controls m_controls;

	#region Territory Info
	/// <summary>
	/// Set only by the info reply; until then it is 0, and a move request would carry 0 as the
	/// target.
	/// </summary>
	long m_territoryID;
	/// <summary>
	/// Inclusive level bounds from the reply, read every frame by IsAllowedToMoveByLevel and on
	/// disabled-button clicks by GetLevelRestrictionText.
	/// </summary>
	int m_territoryMinLevel;
	int m_territoryMaxLevel;
	#endregion

	#region Form

	// Constructor
	public TerritoryInfoDlg_UGUI ()
	{
	}

	public override void InitializeComponent ()
	{
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
		// Controller 부착 // InstantiatePanel 의 Resource Path 는 PLATFORM 에 따라 변경 됨.
		InstantiatePanel ("Mobile/GUI/Main/District_Info", FormLayer_UGUI.MAIN);
		// Every later method reaches the UI through m_controls, so the panel prefab must carry a
		// TerritoryInfoDlg_Controls component.
		m_controls = Panel.GetComponent<TerritoryInfoDlg_Controls>();
	}

	public override void SetComponent()
	{
		m_controls.m_btnClose.onClick.AddListener (OnClickClose);
		m_controls.m_btnFreeMove.onClick.AddListener (OnClickFreeMove);
		m_controls.m_btnFreeMoveDisabled.onClick.AddListener (OnClickFreeMoveDisabled);
		m_controls.m_btnPaidMove.onClick.AddListener (OnClickPaidMove);
		m_controls.m_btnPaidMoveDisabled.onClick.AddListener (OnClickPaidMoveDisabled);

		// set texts
		m_controls.m_lblHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33410");
		m_controls.m_lblAveragePlayerLevel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33412");
		m_controls.m_lblPopulation.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33413");
		m_controls.m_lblPopulationTotal.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33414");
		m_controls.m_lblPopulationAllies.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33415");
		m_controls.m_lblSupplyDepots.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33416");
		m_controls.m_lblSupplyDepotsTotal.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33414");
		m_controls.m_lblSupplyDepotsOccupied.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33417");
		m_controls.m_lblFreeMoveDisclaimer.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33418");
		m_controls.m_lblFreeMoveIn.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33419");
		m_controls.m_lblAbleToMove.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33420");

		// set button texts
		m_controls.m_btnFreeMove.transform.FindChild ("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33423");
		m_controls.m_btnFreeMoveDisabled.transform.FindChild ("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33423");
		// Sets button visibility now, so it is already right before the first frame's Update.
		UpdateFreeMove ();

		// The paid button's cost label is filled once, here, and only if the free move is
		// unavailable at setup.
		if (CanDoFreeMove () == false) {
			int nDiamondCost = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.disrict_move_cost);
			m_controls.m_btnPaidMove.transform.FindChild("btn_txt").GetComponent<Text>().text = TextHelper.Display(nDiamondCost);
		}

		// Stays hidden until the info reply calls Show.
		Hide ();
	}

	public override void Update ()
	{
		// Runs each frame so the countdown text and the free/paid switch follow the clock without
		// any event.
		UpdateFreeMove ();
		base.Update ();
	}

	private void UpdateFreeMove()
	{
		bool bInLevelRange = IsAllowedToMoveByLevel ();

		// In each branch exactly one of the four move buttons is active. The cooldown chooses the
		// free or paid pair, and within that pair the level check picks the enabled or disabled
		// look.
		if (CanDoFreeMove ()) {
			m_controls.m_btnFreeMove.gameObject.SetActive (bInLevelRange);
			m_controls.m_btnFreeMoveDisabled.gameObject.SetActive (!bInLevelRange);
			m_controls.m_btnPaidMove.gameObject.SetActive (false);
			m_controls.m_btnPaidMoveDisabled.gameObject.SetActive (false);

			m_controls.m_goFreeMoveDisclaimer.SetActive (true);

			m_controls.m_goOptionCooldown.SetActive (false);
			m_controls.m_goOptionEmpty.SetActive (true);
		}
		else {
			m_controls.m_btnFreeMove.gameObject.SetActive (false);
			m_controls.m_btnFreeMoveDisabled.gameObject.SetActive (false);
			m_controls.m_btnPaidMove.gameObject.SetActive (bInLevelRange);
			m_controls.m_btnPaidMoveDisabled.gameObject.SetActive (!bInLevelRange);

			m_controls.m_goFreeMoveDisclaimer.SetActive (false);

			m_controls.m_goOptionCooldown.SetActive (true);
			m_controls.m_goOptionEmpty.SetActive (false);

			NrMyCharInfo kCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			long lLastFreeMoveTime = kCharInfo.GetCharDetail ((int)GAME.CHARACTERDETAIL_INDEX.LAST_DISTRICTMOVE_TIME);
			long curTime = (long)PROTOCOL.PublicMethod.GetCurTime ();
			// Remaining cooldown: with the last move at 1000 and now 50000, elapsed is 49000 and
			// 86400 - 49000 = 37400 is passed on as seconds. A negative result is clamped to 0.
			long diffTime = 86400L - (curTime - lLastFreeMoveTime);
			if (diffTime < 0)
				diffTime = 0;
			m_controls.m_txtFreeMoveTime.text = TextHelper.SecondsToTimeLeft ((int)diffTime, false);
		}
	}

	#endregion

	#region UI Events

	private void OnClickClose()
	{
		Close ();
	}

	private void OnClickFreeMove()
	{
		RequestDistrictMove ();
		// Disables the Button component after sending, so further clicks on it are ignored.
		m_controls.m_btnFreeMove.enabled = false;
	}

	private void OnClickFreeMoveDisabled()
	{
		// Reached only while the free move is available but the level is out of range, so the
		// message names the bound the player misses.
		Main_UI_SystemMessage_UGUI.ADDMessage (GetLevelRestrictionText(), SYSTEM_MESSAGE_TYPE.IMPORTANT_SYSTEM_MSG);
	}

	private void OnClickPaidMove()
	{
		RequestDistrictMove (1); // premium flat fee, not free (as TerritorySearchDlg_UGUI's paid move)
		m_controls.m_btnPaidMove.enabled = false;
	}

	private void OnClickPaidMoveDisabled()
	{
		// This button is shown for a level mismatch, but the handler also checks holdings. With
		// enough of item 70000 it shows the level message; otherwise it opens the low-currency
		// shop with the held count and the cost, and closes this form.
		int nDiamondCost = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.disrict_move_cost);
		int nHave = NkUserInventory.instance.Get_First_ItemCnt(70000);
		if (nHave >= nDiamondCost) {  // If sufficient diamond cost
			Main_UI_SystemMessage_UGUI.ADDMessage (GetLevelRestrictionText(), SYSTEM_MESSAGE_TYPE.IMPORTANT_SYSTEM_MSG);
		}
		else {
			Shop_LowCurrency_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm (G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
			dlg.SetMiniShopType (Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_HC, 70000, nHave, nDiamondCost);
			Close ();
		}
	}

	/// <summary>
	/// The free path uses the default UPDATE_LAST_FREEMOVE_TIME purchase type and the paid path
	/// passes 1. The target is whatever m_territoryID the last reply stored.
	/// </summary>
	private void RequestDistrictMove(byte purchaseType = (byte)eDISTRICT_CHANGE_PURCHASE_TYPE.UPDATE_LAST_FREEMOVE_TIME)
	{
		GS_WORLDMAP_TERRITORY_MOVE_REQ kPacket = new GS_WORLDMAP_TERRITORY_MOVE_REQ ();
		kPacket.nNewTerritoryID = m_territoryID;
		kPacket.nPurchaseType = purchaseType;
		PROTOCOL.SendPacket.GetInstance().SendObject ((PROTOCOL.GAME.ID.eGAME_PACKET_ID)PACKETID.ePACKET_ID.GS_WORLDMAP_TERRITORY_MOVE_REQ, kPacket);
	}

	#endregion

	#region Helpers

	bool IsAllowedToMoveByLevel()
	{
		NrMyCharInfo kCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		int lv = (int)kCharInfo.GetLevel ();
		// Both bounds are inclusive: with range 10-14, levels 10 and 14 pass, and 9 and 15 fail.
		if (lv < m_territoryMinLevel || lv > m_territoryMaxLevel)
			return false;
		return true;
	}

	private string GetLevelRestrictionText()
	{
		NrMyCharInfo kCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
		if (kCharInfo.GetLevel () < m_territoryMinLevel) {
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33421");
		}
		else if (kCharInfo.GetLevel () > m_territoryMaxLevel) {
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33422");
		}
		else {
			// Empty when the level is inside the range. The callers run from disabled buttons,
			// which UpdateFreeMove shows only for an out-of-range level.
			return string.Empty;
		}
	}

	bool CanDoFreeMove()
	{
		NrMyCharInfo kCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		long lLastFreeMoveTime = kCharInfo.GetCharDetail ((int)GAME.CHARACTERDETAIL_INDEX.LAST_DISTRICTMOVE_TIME);
		long curTime = (long)PROTOCOL.PublicMethod.GetCurTime ();
		long diffTime = 0;

		// Elapsed stays 0 when the clock reads at or before the stored time, so a future timestamp
		// counts as still on cooldown.
		if (curTime > lLastFreeMoveTime)
			diffTime = curTime - lLastFreeMoveTime;

		// The test is strictly greater: at exactly 86400 elapsed the free move is still
		// unavailable, and UpdateFreeMove shows a remaining time of 0.
		if (diffTime > 86400L)
			return true;

		return false;
	}

	#endregion

	#region Interface

	/// <summary>
	/// Only one key is meaningful per call; the public wrappers pass 0 for the other.
	/// </summary>
	private void RequestTerritoryInfo(long personID, long territoryID)
	{
		GS_WORLDMAP_TERRITORY_CONDENSED_INFO_REQ kPacket = new GS_WORLDMAP_TERRITORY_CONDENSED_INFO_REQ ();
		kPacket.i64DistrictPersonID = personID;
		kPacket.i64TerritoryID = territoryID;
		PROTOCOL.SendPacket.GetInstance().SendObject ((PROTOCOL.GAME.ID.eGAME_PACKET_ID)PACKETID.ePACKET_ID.GS_WORLDMAP_TERRITORY_CONDENSED_INFO_REQ, kPacket);
	}

	/// <summary>
	/// Requests the territory info.
	/// </summary>
	/// <param name="personID">Person ID.</param>
	public void RequestTerritoryInfoByPersonID(long personID)
	{
		RequestTerritoryInfo (personID, 0L);
	}

	/// <summary>
	/// Requests the territory info.
	/// </summary>
	/// <param name="territoryID">Territory ID.</param>
	public void RequestTerritoryInfoByTerritoryID(long territoryID)
	{
		RequestTerritoryInfo (0L, territoryID);
	}

	/// <summary>
	/// Raises the recv territory condensed info ack event.
	/// </summary>
	/// <param name="ACK">ACK.</param>
	public void OnRecv_GS_WORLDMAP_TERRITORY_CONDENSED_INFO_ACK(GS_WORLDMAP_TERRITORY_CONDENSED_INFO_ACK ACK)
	{
		// set received info to class
		m_territoryID = ACK.i64TerritoryID;
		m_territoryMinLevel = ACK.i32TerritoryLevel;
		// A minimum of 0 opens the band up to char_level_max - 1. Otherwise it spans
		// MAX_LEVEL_OFFSET levels above the minimum, so 20 gives 20-24.
		m_territoryMaxLevel = (m_territoryMinLevel == 0)
			? (COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.char_level_max) - 1)	// -1 for "1" start
			: (m_territoryMinLevel + MAX_LEVEL_OFFSET);
		// set page with received info
		m_controls.m_txtTerritoryName.text = new string(ACK.szTerritoryName);
		// Shows the same bounds that IsAllowedToMoveByLevel checks, since the minimum is the
		// reply's territory level.
		m_controls.m_txtEligibleLevels.text = string.Format("{0} {1}-{2}",
			NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33411"),
			ACK.i32TerritoryLevel, m_territoryMaxLevel);
		m_controls.m_txtAveragePlayerLevel.text = TextHelper.Display(ACK.i32AveragePlayerLevel);
		m_controls.m_txtPopulationTotal.text = TextHelper.Display(ACK.i32NumTotalPlayers);
		m_controls.m_txtPopulationAllies.text = TextHelper.Display(ACK.i32NumAllies);
		m_controls.m_txtSupplyDepotsTotal.text = TextHelper.Display(ACK.i32NumTotalResourceNodes);
		m_controls.m_txtSupplyDepotsOccupied.text = TextHelper.Display(ACK.i32NumOccupiedResourceNodes);
		NrMyCharInfo kCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
		// Chooses the able/unable panel once per reply with the same inclusive bounds. Unlike the
		// move buttons, it is not refreshed each frame.
		if (kCharInfo.GetLevel () < ACK.i32TerritoryLevel) {
			m_controls.m_goOptionAbleToMove.SetActive (false);
			m_controls.m_goOptionUnableToMove.SetActive (true);
			m_controls.m_lblUnableToMove.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33421");
		}
		else if (kCharInfo.GetLevel() > m_territoryMaxLevel) {
			m_controls.m_goOptionAbleToMove.SetActive (false);
			m_controls.m_goOptionUnableToMove.SetActive (true);
			m_controls.m_lblUnableToMove.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33422");
		} 
		else {
			m_controls.m_goOptionAbleToMove.SetActive (true);
			m_controls.m_goOptionUnableToMove.SetActive (false);
		}

		// Show runs only after every field is set, so the form first appears with this reply's
		// data.
		Show ();
	}

	#endregion
}
