/*
 * Runs the matchmaking screen. It builds the panel and wires its buttons, then each frame
 * refreshes energy, currency and the auto-refresh countdown, and sends a refresh request when the
 * countdown runs out. A refresh, paid or automatic, records a purchase with StateTracker and sends
 * a refresh packet. Refresh then takes up to three opponent IDs and requests one profile for each.
 * Each profile ACK is appended to m_profiles, and when the count matches the ID count, a coroutine
 * fills the slots by index and plays the in animation. m_personIDs, m_profiles and m_currentIndex
 * carry the state between these steps, so SetOpponentInfo must run before the ACKs arrive.
 */
using System.Collections;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using UnityEngine.UI;

public class MatchmakingDlg_UGUI : Form_UGUI
{
	private const float OUT_ANIM_WAIT_TIME = 0.5f;
	/// <summary>
	/// Seconds both coroutines wait, counted by adding Time.deltaTime. The no-opponents text is
	/// delayed this long, and the out animation is waited on for at most this long.
	/// </summary>
	private const float NO_OPPONENTS_MSG_WAIT_TIME = 0.5f;

	/// <summary>
	/// Widget references fetched from the instantiated panel; every other method dereferences it
	/// without a check.
	/// </summary>
	private MatchmakingDlg_Controls	m_controls;

	/// <summary>
	/// True from a refresh request until about one second later. It blocks a repeat RequestRefresh
	/// and auto-refresh, and the refresh button is disabled for that span.
	/// </summary>
	private bool m_bWaitingOnRefresh;
	/// <summary>
	/// Time.time at which the pending refresh was sent, read by UpdateWaitingOnRefresh to end the
	/// one-second lockout.
	/// </summary>
	private float m_fWaitingOnRefreshStartTime;
	/// <summary>
	/// Time accumulated in PlayMatchmakingInAnimCoroutine; reset to zero when it finishes so the
	/// next run gets the full wait.
	/// </summary>
	private float m_fWaitingOnOutAnimTime;
	/// <summary>
	/// Time accumulated in ShowNoOpponentsMsgCoroutine; reset after each wait.
	/// </summary>
	private float m_fWaitingOnNoOpponentsMsgTime;
	/// <summary>
	/// Set when a refresh returns no opponents, which stops auto-refresh until the next
	/// RequestRefresh clears it.
	/// </summary>
	private bool m_bNoOpponentsFound;

	/// <summary>
	/// Loads the matchmaking panel into the main layer and caches its controls; SetComponent reads
	/// m_controls, so it must run after this.
	/// </summary>
	public override void InitializeComponent()
	{
		this.ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
		this.InstantiatePanel("Mobile/GUI/Main/Matchmaking", FormLayer_UGUI.MAIN);
		m_controls = this.Panel.GetComponent<MatchmakingDlg_Controls>();
	}

	/// <summary>
	/// Wires handlers, localizes the fixed labels, hides the opponent slots and picks which refresh
	/// button to show.
	/// </summary>
	public override void SetComponent()
	{
		m_controls.m_btnClose.onClick.AddListener(() => { OnClickClose(); });
		m_controls.m_btnRefresh.onClick.AddListener(() => { OnClickRefresh(); });
		m_controls.m_btnRefreshDisabled.onClick.AddListener(() => { OnClickRefreshDisabled(); });
		m_controls.m_btnSoftCurrency.onClick.AddListener(() => { OnClickSoftCurrency(); });
		m_controls.m_btnPVPEnergy.onClick.AddListener(() => { OnClickPVPEnergy(); });
		m_controls.m_lblHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33280");
		m_controls.m_lblNewOpponentsIn.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33281");
		m_controls.m_lblRefreshNow.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33282");
		m_controls.m_txtNoOpponents.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33286");
        // One attack energy cost per opponent slot, indexed like m_goOpponents; SetUIProfile and
        // UpdateAttackButton index it, so it must exist first.
        m_energyCosts = new byte[m_controls.m_goOpponents.Length];

        for (int i = 0; i < m_controls.m_goOpponents.Length; ++i)
        {
			// Slots stay hidden until a profile fills them in SetUIProfile.
			m_controls.m_goOpponents[i].SetActive(false);
		}

		// Update data at the beginning as well.
		UpdatePVPEnergy();
		UpdateSoftCurrency();
		UpdateRefreshPrice();
		// Exactly one of the two refresh buttons is active. The disabled-looking one still takes
		// clicks, routed to OnClickRefreshDisabled.
		if(!CanAffordToRefresh())
		{
			m_controls.m_btnRefresh.gameObject.SetActive(false);
			m_controls.m_btnRefreshDisabled.gameObject.SetActive(true);
		}
		else
		{
			m_controls.m_btnRefresh.gameObject.SetActive(true);
			m_controls.m_btnRefreshDisabled.gameObject.SetActive(false);
		}

		// Paired with PopScreenView in OnClose.
		NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_MATCHMAKING);
	}

	#region Handlers

	public override void OnClose()
	{
		base.OnClose();
		NrTSingleton<StateTracker>.Instance.PopScreenView(eScreenViewType.eScreenViewType_MATCHMAKING);
	}

	private void OnClickClose()
	{
		Close();
	}

	private void OnClickRefresh()
	{
		// Affordability is checked again at click time, since currency can change after the button
		// was chosen. If short, the low-currency shop opens with the owned count and the price
		// needed.
		if(CanAffordToRefresh())
		{
			RequestRefresh();
		}
		else
		{
			Shop_LowCurrency_UGUI cdlg = (Shop_LowCurrency_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG);
			cdlg.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SC, 78007, NkUserInventory.GetInstance().Get_First_ItemCnt(78007), GetRefreshPrice());
		}
	}

	private void OnClickRefreshDisabled()
	{
		// The disabled button also shows after a refresh with no opponents, so the player may be
		// able to afford it; in that case a notify message appears instead of a refresh.
		if(CanAffordToRefresh())
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("270"), SYSTEM_MESSAGE_TYPE.NORMAL_MESSAGE);
		}
		else
		{
			Shop_LowCurrency_UGUI cdlg = (Shop_LowCurrency_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG);
			cdlg.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SC, 78007, NkUserInventory.GetInstance().Get_First_ItemCnt(78007), GetRefreshPrice());
		}
	}

	private void RequestRefresh()
	{
		// Ignores calls during the one-second lockout, so double clicks and auto-refresh cannot
		// send two requests.
		if(!m_bWaitingOnRefresh)
		{
			m_bNoOpponentsFound = false;
			m_bWaitingOnRefresh = true;
			// Only the Button component is disabled: it stays visible but ignores clicks until
			// UpdateWaitingOnRefresh re-enables it.
			m_controls.m_btnRefresh.enabled = false;
			m_fWaitingOnRefreshStartTime = Time.time;
			
			long price = GetRefreshPrice();
			// The owned count and price are snapshotted into the purchase request here; Refresh
			// later pops that record and passes it to analytics.
			long owned = NkUserInventory.instance.Get_First_ItemCnt(78007);
			NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_MATCHMAKING, owned, price, 78007, "0_0", false, false, false);

			GS_INFIBATTLE_MATCHMAKING_REFRESH_REQ req = new GS_INFIBATTLE_MATCHMAKING_REFRESH_REQ();
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_INFIBATTLE_MATCHMAKING_REFRESH_REQ, req);
		}
	}

	private void OnClickSoftCurrency()
	{
		Shop_LowCurrency_UGUI cdlg = (Shop_LowCurrency_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG);
		// Opened from the header, so no owned count or price is passed, unlike the refresh paths.
		cdlg.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SC, 78007, 0, 0);
	}

	private void OnClickPVPEnergy()
	{
		Shop_LowCurrency_UGUI cdlg = (Shop_LowCurrency_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG);
		cdlg.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_BATTLE, 1337979, 0, 0);
	}

	private void OnClickProfile(long personID)
	{
		// The as-cast yields null if the loaded form is another type, which the check below guards
		// against.
		ProfileEnemyDlg_UGUI profile = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PROFILE_ENEMY_DLG) as ProfileEnemyDlg_UGUI;
		
		if(profile != null)
		{
			profile.Setup((int)personID, ProfileEnemyDlg_UGUI.PlayerDlgEntryPoint.UI, null);
		}
	}

	private void OnClickAttack(long personID, int defensePower, int elo, long territoryID, byte energyRequired)
	{
		// These should never be the case since we check on screen update.

		if(energyRequired > NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().GetPVPEnergy())
		{
			Shop_LowCurrency_UGUI cdlg = (Shop_LowCurrency_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG);
			cdlg.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_BATTLE, 1337979, 0, 0);
		}
		else
		{
			// Match request against this opponent and territory, with mode and friendly flag both
			// zero.
			GS_INFIBATTLE_MATCH_REQ req = new GS_INFIBATTLE_MATCH_REQ();
			req.i64DesiredTargetPersonID = personID;
			req.i8Mode = 0;
			req.i64TargetTerritoryID = territoryID;
			req.i8IsFriendlyBattle = 0;

			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_INFIBATTLE_MATCH_REQ, req);
		}
	}

	#endregion

	#region UI Update

	/// <summary>
	/// UpdateAutoRefresh reads m_bWaitingOnRefresh before UpdateWaitingOnRefresh may clear it, so
	/// an expired lockout only allows auto-refresh from the next frame.
	/// </summary>
	public override void Update()
	{
        UpdatePVPEnergy();
		UpdateSoftCurrency();
		UpdateRefreshTimer();
		UpdateAutoRefresh();
		UpdateWaitingOnRefresh();

		base.Update();
	}

	/// <summary>
	/// Compares the time since the server-stored last refresh against the configured period.
	/// Example: with 4 hours the threshold is 14400 s; 10000 s elapsed returns false, 15000 s
	/// returns true.
	/// </summary>
	private bool ShouldDoAutoRefresh()
	{
		if(m_bNoOpponentsFound)
		{
			return false;
		}

		NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;

		long lastRefreshTime = charInfo.GetCharSubData(GAME.eCHAR_SUBDATA.LAST_MATCHMAKING_REFRESH_TIME);
		int autoRefreshHours = COMMON_CONSTANT_Manager.GetInstance ().GetValue (GAME.eCOMMON_CONSTANT.MATCHMAKING_AUTO_REFRESH);
		long timeNow = PROTOCOL.PublicMethod.GetCurTime();
		
		long timeElapsedUtc = 0;
		// A last-refresh time ahead of the current time leaves elapsed at zero instead of going
		// negative.
		if(timeNow > lastRefreshTime)
		{
			timeElapsedUtc = timeNow - lastRefreshTime;
		}

		// A stored time of zero makes elapsed huge, so the first auto-refresh fires. After that,
		// this stops it from firing again each time the lockout ends while the stored time is
		// still zero.
		if(lastRefreshTime == 0 && m_numTimesAutoRefreshed > 0)
		{
			return false;
		}

		if(timeElapsedUtc < (autoRefreshHours * 3600))
		{
			return false;
		}

		return true;
	}

	private string GetTimeLeftUntilAutoRefresh()
	{
		NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		
		long lastRefreshTime = charInfo.GetCharSubData(GAME.eCHAR_SUBDATA.LAST_MATCHMAKING_REFRESH_TIME);
		int autoRefreshHours = COMMON_CONSTANT_Manager.GetInstance ().GetValue (GAME.eCOMMON_CONSTANT.MATCHMAKING_AUTO_REFRESH);
		long timeNow = PROTOCOL.PublicMethod.GetCurTime();
		
		long timeElapsedUtc = 0;
		if(timeNow > lastRefreshTime)
		{
			timeElapsedUtc = timeNow - lastRefreshTime;
		}

		// Example: 4 hours with 5000 s elapsed gives 14400 - 5000 = 9400 s left; past the deadline
		// the value clamps to 0.
		long secondsUntilAutoRefresh = (autoRefreshHours * 3600) - timeElapsedUtc;
		secondsUntilAutoRefresh = (secondsUntilAutoRefresh < 0) ? (0) : (secondsUntilAutoRefresh);

		string timeLeft = TextHelper.SecondsToHoursMinutesLeft((int)secondsUntilAutoRefresh);
		return timeLeft;
	}

	/// <summary>
	/// Pushes current energy, the level-based maximum and the recharge percent to the energy widget
	/// each frame.
	/// </summary>
	private void UpdatePVPEnergy()
	{
		NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		
		long curPvPEnergy = charInfo.GetPVPEnergy();
		long maxPvPEnergy = NrTSingleton<NkLevelManager>.Instance.GetMaxPVPEnergy("PLAYER", charInfo.GetLevel());
		
		m_controls.m_pvpEnergy.UpdateEnergy(curPvPEnergy, maxPvPEnergy, charInfo.GetPercentPVPRecharge(), false);
	}

	private void UpdateSoftCurrency()
	{
		// Same inventory item id that CanAffordToRefresh and RequestRefresh count.
		int owned = NkUserInventory.GetInstance().Get_First_ItemCnt(78007);
		m_controls.m_txtOwnedSoftCurrency.text = TextHelper.Display(owned);
	}

	private void UpdateRefreshPrice()
	{
		// Update UI
		long refreshPrice = GetRefreshPrice();
		m_controls.m_txtRefreshPrice.text = TextHelper.Display(refreshPrice);

		// The disabled refresh button has its own price label under child btn_txt, so both buttons
		// show the same number.
		Transform parentTransform = m_controls.m_btnRefreshDisabled.transform.Find("btn_txt");
		parentTransform.GetComponent<Text>().text = TextHelper.Display(refreshPrice);
	}

	private void UpdateWaitingOnRefresh()
	{
		// Releases the lockout one second after the request whether or not Refresh ran, so the
		// button cannot stay disabled.
		if(m_bWaitingOnRefresh)
		{
			// Remote possibility that we get the ACK but the scene gets unloaded. We reset the button here.
			if (Time.time - m_fWaitingOnRefreshStartTime > 1.0f)
			{
				m_bWaitingOnRefresh = false;
				m_controls.m_btnRefresh.enabled = true;
				m_fWaitingOnRefreshStartTime = 0.0f;
			}
		}
	}

	private void UpdateRefreshTimer()
	{
		string refreshTimer = GetTimeLeftUntilAutoRefresh();
		m_controls.m_txtRefreshTimeLeft.text = refreshTimer;
	}

	/// <summary>
	/// m_numTimesAutoRefreshed counts only automatic requests; ShouldDoAutoRefresh uses it for the
	/// zero-timestamp case.
	/// </summary>
	private void UpdateAutoRefresh()
	{
		if(ShouldDoAutoRefresh() && !m_bWaitingOnRefresh)
		{
			RequestRefresh();
			m_numTimesAutoRefreshed++;
		}
	}

	/// <summary>
	/// Equal amounts count as affordable.
	/// </summary>
	private bool CanAffordToRefresh()
	{
		long refreshPrice = GetRefreshPrice();
		long owned = NkUserInventory.instance.Get_First_ItemCnt(78007);

		return (owned >= refreshPrice);
	}

	/// <summary>
	/// Takes the pricing table row chosen by a common constant, then indexes it by the character's
	/// refresh-cost sub-data value, so the price follows that server-kept index.
	/// </summary>
	private long GetRefreshPrice()
	{
		NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;

		int pricingTableIndex = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.MATCHMAKING_REFRESH_PRICING_TABLE_INDEX);
		PRICING_TABLE_INFO pricingEntry = NrTSingleton<NrBaseTableManager>.Instance.GetPricingTableInfo(pricingTableIndex);

		long multiplierIndex = charInfo.GetCharSubData(GAME.eCHAR_SUBDATA.CHAR_SUBDATA_MATCHMAKING_REFRESH_COST_MULTIPLIER);
		long refreshPrice = pricingEntry.GetPriceByLevelIndex ((int)multiplierIndex);
	
		return refreshPrice;
	}

	#endregion

	#region Recv

	/// <summary>
	/// Handles a refresh result: settles the pending purchase record, starts the out animation,
	/// loads new opponents, reprices, and swaps the refresh buttons.
	/// </summary>
	public void Refresh(long opponentPersonID1, long opponentPersonID2, long opponentPersonID3)
	{
		PurchaseRequest purchaseRequestInfo = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();

		// Only a matchmaking-type record is popped, so any other pending purchase stays with
		// StateTracker.
		if(purchaseRequestInfo != null && purchaseRequestInfo.m_purchaseType == ePurchaseType.ePurchaseType_MATCHMAKING)
		{
			NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
			NrTSingleton<Analytics>.Instance.SendMatchmakingEconSinkEvent(purchaseRequestInfo);
		}

		m_controls.m_animOpponents.Play("matchmaking_out", 0, 0.0f);
		// Must run before the count check below, because it rebuilds m_personIDs.
		SetOpponentInfo(opponentPersonID1, opponentPersonID2, opponentPersonID3);
		// The price is recomputed from the current refresh-cost sub-data value.
		UpdateRefreshPrice();

		// With no valid IDs, the disabled refresh button is shown and m_bNoOpponentsFound stops
		// auto-refresh.
		if(m_personIDs.Count == 0)
		{
			m_bNoOpponentsFound = true;
			m_controls.m_btnRefresh.gameObject.SetActive(false);
			m_controls.m_btnRefreshDisabled.gameObject.SetActive(true);
		}
		else
		{
			m_controls.m_btnRefresh.gameObject.SetActive(true);
			m_controls.m_btnRefreshDisabled.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Resets the collection state and keeps only positive IDs. Example: (12, 0, 34) gives
	/// m_personIDs [12, 34] and two profile requests, so two ACKs complete the set.
	/// </summary>
	public void SetOpponentInfo(long opponentPersonID1, long opponentPersonID2, long opponentPersonID3)
	{
		m_personIDs.Clear();
		m_profiles.Clear();
		m_currentIndex = 0;

		if(opponentPersonID1 > 0)
		{
			m_personIDs.Add(opponentPersonID1);
		}
		if(opponentPersonID2 > 0)
		{
			m_personIDs.Add(opponentPersonID2);
		}
		if(opponentPersonID3 > 0)
		{
			m_personIDs.Add(opponentPersonID3);
		}
		
		// Requests go out in m_personIDs order. SetUIProfile pairs m_profiles[i] with
		// m_personIDs[i] by position, which assumes the ACKs arrive in request order.
		if(opponentPersonID1 > 0)
		{
			SendProfileRequest(opponentPersonID1);
		}
		if(opponentPersonID2 > 0)
		{
			SendProfileRequest(opponentPersonID2);
		}
		if(opponentPersonID3 > 0)
		{
			SendProfileRequest(opponentPersonID3);
		}

		m_controls.m_txtNoOpponents.gameObject.SetActive(false);
		// Hides the no-opponents text now and shows it only after the delay, based on m_personIDs
		// at that moment.
		m_controls.StartCoroutine(ShowNoOpponentsMsgCoroutine());
	}

	/// <summary>
	/// Number of profile ACKs received since the last SetOpponentInfo; reset to zero once the set
	/// is complete.
	/// </summary>
	private int m_currentIndex;
	private List<long> m_personIDs = new List<long>();
	private List<GS_CHAR_PROFILE_ACK> m_profiles = new List<GS_CHAR_PROFILE_ACK>();
	/// <summary>
	/// Last-shown attack cost per slot, read by UpdateAttackButton; a never-filled slot keeps 0.
	/// </summary>
	private byte[] m_energyCosts;
	/// <summary>
	/// Automatic refreshes sent while this form exists.
	/// </summary>
	private int m_numTimesAutoRefreshed;

	/// <summary>
	/// Collects one profile. When the count equals the number of requested IDs, the coroutine fills
	/// every slot; the counter resets so the next set starts at zero.
	/// </summary>
	public void OnRecv_GS_CHAR_PROFILE_ACK(GS_CHAR_PROFILE_ACK ACK)
	{
		m_profiles.Add(ACK);
		++m_currentIndex;

		if(m_currentIndex == m_personIDs.Count)
		{
			m_currentIndex = 0;
			m_controls.StartCoroutine(PlayMatchmakingInAnimCoroutine());
		}
	}

	/// <summary>
	/// Fills one slot from m_profiles[index] and m_personIDs[index]; index must be below both
	/// counts and below m_goOpponents.Length.
	/// </summary>
	private void SetUIProfile(int index)
	{
		GS_CHAR_PROFILE_ACK ACK = m_profiles[index];

		// Stored so UpdateAttackButton can recheck this slot later without the profile, which is
		// cleared after filling.
		m_energyCosts[index] = ACK.ui8PvPEnergyCost;

		long personID = m_personIDs[index];
		long territoryID = ACK.i64TerritoryID;

		GameObject opponent = m_controls.m_goOpponents[index];
		opponent.transform.SetParent(m_controls.m_goOpponents[index].transform.parent);
		opponent.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		opponent.SetActive(true);
		
		// Update Text Fields
		opponent.transform.FindChild("player/level/lvl_txt").GetComponent<Text>().text = TextHelper.Display(ACK.i16CharLevel);
		
		// The fixed-size char buffers are padded with '\0', so trailing nulls are trimmed before
		// display.
		string name = new string(ACK.szCharName);
		name = name.TrimEnd('\0');
		opponent.transform.FindChild("player/info/player_txt").GetComponent<Text>().text = name;
		
		string clanName = new string(ACK.szClanName);
		clanName = clanName.TrimEnd('\0');
		opponent.transform.FindChild("player/info/clan_txt").GetComponent<Text>().text = clanName;
		
		GAME.eCharRPSType defenseRPS = (GAME.eCharRPSType)ACK.i32DefenseRPS;
		opponent.transform.FindChild("gang_rps/rps_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromRPS((short)defenseRPS);
		opponent.transform.FindChild("gang_rps/rps_icon").GetComponent<Image>().sprite = SpriteSheetCommon.GetRPSSprite(defenseRPS);

		opponent.transform.FindChild("gang_ovr/ovr_txt").GetComponent<Text>().text = TextHelper.Display(ACK.i32DefensePower);

		opponent.transform.FindChild("base_raid/win_txt").GetComponent<Text>().text = TextHelper.Display(ACK.i32ELO);

		int largestResourceValue = 0;
		// RNT_Max is only a start value; GetLargestStealableResource always overwrites both
		// outputs.
		GAME.eRESOURCE_NODE_TYPE resourceType = GAME.eRESOURCE_NODE_TYPE.RNT_Max;
		GetLargestStealableResource(ACK, ref largestResourceValue, ref resourceType);
		opponent.transform.FindChild("rsrc_icon/win_txt").GetComponent<Text>().text = TextHelper.Display(largestResourceValue);
		opponent.transform.FindChild("rsrc_icon/icon").GetComponent<Image>().sprite = SpriteSheetCommon.GetSpriteByResourceNodeType(resourceType);
		opponent.transform.FindChild("rsrc_icon/icon").GetComponent<Image>().color = SpriteSheetCommon.GetColorByResourceNodeType(resourceType);

		opponent.transform.FindChild("requirement/alignment/desc_icon").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33283");
		opponent.transform.FindChild("requirement/alignment/energy_txt").GetComponent<Text>().text = TextHelper.Display(ACK.ui8PvPEnergyCost);

		opponent.transform.FindChild("buttons/btn_profile/btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33284");
		opponent.transform.FindChild("buttons/btn_profile").GetComponent<Button>().onClick.AddListener(() => { OnClickProfile(personID); });

		opponent.transform.FindChild("buttons/btn_attack/btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33285");
		opponent.transform.FindChild("buttons/btn_attack_disabled/btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33285");

		// Slots are reused on every refresh, so old listeners are removed first; otherwise one
		// click would also attack earlier opponents.
		opponent.transform.FindChild("buttons/btn_attack_disabled").GetComponent<Button>().onClick.RemoveAllListeners();
		opponent.transform.FindChild("buttons/btn_attack_disabled").GetComponent<Button>().onClick.AddListener(() => { OnClickAttack(personID, ACK.i32DefensePower, ACK.i32ELO, territoryID, ACK.ui8PvPEnergyCost); });
		opponent.transform.FindChild("buttons/btn_attack").GetComponent<Button>().onClick.RemoveAllListeners();
		opponent.transform.FindChild("buttons/btn_attack").GetComponent<Button>().onClick.AddListener(() => { OnClickAttack(personID, ACK.i32DefensePower, ACK.i32ELO, territoryID, ACK.ui8PvPEnergyCost); });
		
		// This only switches to the disabled button when energy is short; UpdateAttackButton
		// handles both directions.
		if(ACK.ui8PvPEnergyCost > NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().GetPVPEnergy())
		{
			opponent.transform.FindChild("buttons/btn_attack_disabled").gameObject.SetActive(true);
			opponent.transform.FindChild("buttons/btn_attack").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Re-checks every slot against current energy using the stored costs. A slot never filled has
	/// cost 0, so it shows the normal attack button.
	/// </summary>
	public void UpdateAttackButton()
	{
		for (int i = 0; i < m_controls.m_goOpponents.Length; ++i)
		{
			GameObject opponent = m_controls.m_goOpponents[i];

			if(m_energyCosts[i] > NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().GetPVPEnergy())
			{
				opponent.transform.FindChild("buttons/btn_attack_disabled").gameObject.SetActive(true);
				opponent.transform.FindChild("buttons/btn_attack").gameObject.SetActive(false);
			}
			else
			{
				opponent.transform.FindChild("buttons/btn_attack_disabled").gameObject.SetActive(false);
				opponent.transform.FindChild("buttons/btn_attack").gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Waits while the out animation state is current, capped by the accumulated time, then fills
	/// each slot and plays the in animation. At 60 fps the 0.5 s cap is about 30 frames.
	/// </summary>
	private IEnumerator PlayMatchmakingInAnimCoroutine()
	{
		AnimatorStateInfo stateInfo = m_controls.m_animOpponents.GetCurrentAnimatorStateInfo(0);
		while(stateInfo.IsName("matchmaking_out") && m_fWaitingOnOutAnimTime < NO_OPPONENTS_MSG_WAIT_TIME)
		{
			m_fWaitingOnOutAnimTime += Time.deltaTime;
			yield return true;
		}

		for(int i = 0; i < m_personIDs.Count; ++i)
		{
			SetUIProfile(i);
		}

		// Emptied so the next refresh's ACKs start at index 0.
		m_profiles.Clear();
		m_fWaitingOnOutAnimTime = 0.0f;
		m_controls.m_animOpponents.Play("matchmaking_in");
	}

	/// <summary>
	/// Waits the delay, then shows the no-opponents text only if m_personIDs is still empty.
	/// </summary>
	private IEnumerator ShowNoOpponentsMsgCoroutine()
	{
		while(m_fWaitingOnNoOpponentsMsgTime < NO_OPPONENTS_MSG_WAIT_TIME)
		{
			m_fWaitingOnNoOpponentsMsgTime += Time.deltaTime;
			yield return true;
		}
		m_fWaitingOnNoOpponentsMsgTime = 0.0f;

		if(m_personIDs.Count == 0)
		{
			m_controls.m_txtNoOpponents.gameObject.SetActive(true);
		}
		else
		{
			m_controls.m_txtNoOpponents.gameObject.SetActive(false);
		}
	}

	private void SendProfileRequest(long personID)
	{
		// Non-positive IDs send nothing.
		if (personID > 0)
		{
			GS_CHAR_PROFILE_REQ req = new GS_CHAR_PROFILE_REQ();
			req.i64PersonID = personID;
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_CHAR_PROFILE_REQ, req);
		}
	}

	/// <summary>
	/// Picks the largest of five stealable amounts, each tied to a fixed resource type. Comparisons
	/// are strict, so a tie keeps the earlier type. Example: (100, 300, 300, 50, 0) gives 300 with
	/// RNT_GEM.
	/// </summary>
	private void GetLargestStealableResource(GS_CHAR_PROFILE_ACK ACK, ref int largestResourceValue, ref GAME.eRESOURCE_NODE_TYPE resourceType)
	{
		largestResourceValue = ACK.i32StealableResource1;
		resourceType = GAME.eRESOURCE_NODE_TYPE.RNT_GOLD;

		if(ACK.i32StealableResource2 > largestResourceValue)
		{
			largestResourceValue = ACK.i32StealableResource2;
			resourceType = GAME.eRESOURCE_NODE_TYPE.RNT_GEM;
		}
		if(ACK.i32StealableResource3 > largestResourceValue)
		{
			largestResourceValue = ACK.i32StealableResource3;
			resourceType = GAME.eRESOURCE_NODE_TYPE.RNT_CASH;
		}
		if(ACK.i32StealableResource4 > largestResourceValue)
		{
			largestResourceValue = ACK.i32StealableResource4;
			resourceType = GAME.eRESOURCE_NODE_TYPE.RNT_STAMINA;
		}
		if(ACK.i32StealableResource5 > largestResourceValue)
		{
			largestResourceValue = ACK.i32StealableResource5;
			resourceType = GAME.eRESOURCE_NODE_TYPE.RNT_BATTLECNT;
		}
	}

	#endregion
}
