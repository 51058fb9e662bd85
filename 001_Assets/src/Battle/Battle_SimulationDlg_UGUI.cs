/*
 * Drives a popup that runs a simulated PvE battle for one mission, spending a battle ticket and
 * PvE energy, and then shows the rewards it produced. SetComponent must run first: it binds the UI
 * and hides every reward slot. SetPVEData then picks the mission, its energy cost and the loot
 * preview, and ShowPotential draws that preview. A battle click checks energy and tickets, locks
 * the exits, sends the open request and hands off to the battle-result handler. Results arrive
 * through AddItemData and are drawn by ShowRewards. The exits unlock again as each reward
 * animation reports back through EnableExit.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.BASE;
using PROTOCOL.SERVER;
using PROTOCOL.GAME;
using GameMessage;
using SimpleJSON;

public class Battle_SimulationDlg_UGUI : Form_UGUI
{
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Battle/Popup_Battle_SIM" , FormLayer_UGUI.MAIN);
		this.SetLayer(FormLayer_UGUI.MAIN);
	}

	public override void SetComponent()
	{
		// Each Find path is a fixed location in the prefab loaded by InitializeComponent, so
		// renaming a node in that prefab breaks the matching lookup here.
		m_txtBattleTickets = Panel.transform.Find("popup/content/header/Right/bt/txt").GetComponent<Text>();
		m_pveEnergy.m_txtEnergy = Panel.transform.Find("popup/content/header/Right/pve_energy/txt")
		.GetComponent<Text>() as Text;
		m_pveEnergy.m_txtEnergyCap = Panel.transform.Find("popup/content/header/Right/pve_energy/total_txt")
		.GetComponent<Text>() as Text;
		m_pveEnergy.m_sldEnergy = Panel.transform.Find("popup/content/header/Right/pve_energy/Slider")
		.GetComponent<Slider>() as Slider;
		m_pveEnergy.m_btnEnergy = Panel.transform.Find("popup/content/header/Right/pve_energy")
		.GetComponent<Button>() as Button;
		m_txtEnergyCost = Panel.transform.Find("popup/content/requirement/alignment/energy_txt")
		.GetComponent<Text>() as Text;
		m_btnTicket = Panel.transform.Find("popup/content/header/Right/bt").GetComponent<Button>() as Button;

		m_btnTicket.onClick.AddListener( () => {OnBtnTicket();});
		// Clicking the energy cost line opens the energy purchase box, so it offers the same route
		// as the header energy widget.
		Panel.transform.Find("popup/content/requirement").GetComponent<Button>().onClick.AddListener( () => {OnBtnEnergy();});
		
		Transform popupContent = Panel.transform.FindChild("popup/content");
		m_potential = popupContent.FindChild("potential").gameObject;
		m_rewards = popupContent.FindChild("rewards").gameObject;
		m_spoilsRootObject = m_rewards.transform.FindChild("rewards_received/spoils").gameObject;
		m_spoilsAnimator = m_spoilsRootObject.GetComponent<Animator>();
		// The reward countdown and the animator list are reset here, so a rebound panel starts
		// with no pending reward animations.
		m_numOfRewards = 0;
		m_spoilsAnimatorList.Clear();
		
		// The seven templates are the only reward slots ShowRewards ever fills; list order is
		// display order.
		m_ItemTemplates.Add(m_rewards.transform.FindChild("rewards_received/spoils/item_template_1").gameObject);
		m_ItemTemplates.Add(m_rewards.transform.FindChild("rewards_received/spoils/item_template_2").gameObject);
		m_ItemTemplates.Add(m_rewards.transform.FindChild("rewards_received/spoils/item_template_3").gameObject);
		m_ItemTemplates.Add(m_rewards.transform.FindChild("rewards_received/spoils/item_template_4").gameObject);
		m_ItemTemplates.Add(m_rewards.transform.FindChild("rewards_received/spoils/item_template_5").gameObject);
		m_ItemTemplates.Add(m_rewards.transform.FindChild("rewards_received/spoils/item_template_6").gameObject);
		m_ItemTemplates.Add(m_rewards.transform.FindChild("rewards_received/spoils/item_template_7").gameObject);

		foreach (GameObject templates in m_ItemTemplates)
		{
			templates.SetActive(false);
		}

		// Four preview slots cap how many potential spoils PopulatePotentialItems can show.
		m_PotentialItems.Add(m_potential.transform.FindChild("spoils/item_template_1").gameObject);
		m_PotentialItems.Add(m_potential.transform.FindChild("spoils/item_template_2").gameObject);
		m_PotentialItems.Add(m_potential.transform.FindChild("spoils/item_template_3").gameObject);
		m_PotentialItems.Add(m_potential.transform.FindChild("spoils/item_template_4").gameObject);

		foreach (GameObject templates in m_PotentialItems)
		{
			templates.SetActive(false);
		}

		m_btnClose = popupContent.transform.Find("header/btn_close").GetComponent<DalvovioButton>() as DalvovioButton;
		if (m_btnClose != null)
		{
			m_btnClose.onClick.AddListener(() => { OnClickClose();});
		}

		m_btnBattle = popupContent.transform.Find("buttons/btn_sim").GetComponent<DalvovioButton>() as DalvovioButton;
		if (m_btnBattle != null)
		{
			m_btnBattle.onClick.AddListener(() => { OnClickBattle();});
		}

		m_btnDisabledBattle = popupContent.transform.Find("buttons/btn_sim_disabled").GetComponent<DalvovioButton>() as DalvovioButton;
		if (m_btnDisabledBattle != null)
		{
			// The disabled-looking battle button still runs OnClickBattle, so a click on it can
			// still open the shop when tickets or energy are short.
			m_btnDisabledBattle.onClick.AddListener(() => { OnClickBattle(); });
		}

		// The refresh block is optional; when any node is absent, m_refreshShardContents or the
		// button stays null and refresh is never wired.
		if(m_potential != null)
		{
			Transform refresh = m_potential.transform.FindChild("refresh");
			
			if(refresh != null)
			{
				m_refreshShardContents = refresh.gameObject;

				Transform btnRefresh = refresh.FindChild("btn_purchase");
				if(btnRefresh != null)
				{
					Transform refreshText = btnRefresh.FindChild("btn_txt");
					if(refreshText != null)
					{
						m_txtRefreshButton = refreshText.GetComponent<Text>();
					}

					DalvovioButton[] buttons = btnRefresh.GetComponents<DalvovioButton>();
					if(buttons.Length > 0)
					{
						m_refreshButton = buttons[0];
						m_refreshButton.onClick.AddListener(() => { 
							OnClickRefreshShard();
						});
					}
				}
			}
		}

		m_pveEnergy.SetComponent(true);

		// At this point the ids are still -1, so the battle button state shown now depends on what
		// GetMissionInfo returns for unset ids; SetPVEData refreshes it later.
		UpdateResources();
	}

	/// <summary>
	/// Closing is deferred while a level-up is pending; ValidateLevelUp receives
	/// ResumeRewardAnimation so the paused reward animation can continue, and the popup stays open.
	/// </summary>
	void OnClickClose()
	{
		if(NrTSingleton<LevelUpStorageManager>.Instance.PlayerLeveledUp())
		{
			NrTSingleton<LevelUpStorageManager>.Instance.ValidateLevelUp(ResumeRewardAnimation);
			return;
		}

		ClearRewards();
		this.Close();
	}

	public void UpdateResources()
	{
		UpdateTickets();
		UpdateEnergy();
	}

	/// <summary>
	/// Shard notifications raised while the popup was open are dismissed after the base form
	/// closes.
	/// </summary>
	public override void Close()
	{
		base.Close();
		NrTSingleton<CharacterShardNotificationManager>.Instance.CloseAllShardNotifications();
	}

	/// <summary>
	/// Pauses or resumes the whole reward display by setting animator speed to 0 or 1 on the spoils
	/// root and on every slot animator gathered by ShowRewards. Nothing changes when the root
	/// animator is missing.
	/// </summary>
	public void ResumeRewardAnimation(bool resume)
	{
		if(m_spoilsAnimator != null)
		{
			if(resume)
			{
				m_spoilsAnimator.speed = 1.0f;

				foreach(Animator animator in m_spoilsAnimatorList)
				{
					animator.speed = 1.0f;
				}
			}
			else
			{
				m_spoilsAnimator.speed = 0.0f;
				
				foreach(Animator animator in m_spoilsAnimatorList)
				{
					animator.speed = 0.0f;
				}
			}
		}
	}

	/// <summary>
	/// Locking is immediate. Unlocking counts down m_numOfRewards, one reward animation per call,
	/// and re-enables the buttons only when the count reaches zero or below. Example: three shown
	/// rewards set the count to 3; the three end callbacks take it to 2, 1 and 0, and only the
	/// third call unlocks the buttons.
	/// </summary>
	public void EnableExit(bool enable)
	{
		if(!enable)
		{
			m_btnBattle.interactable = enable;
			m_btnDisabledBattle.interactable = enable;
			m_btnClose.interactable = enable;
		}
		else
		{
			m_numOfRewards--;
			if(m_numOfRewards <= 0)
			{
				m_btnDisabledBattle.interactable = enable;
				m_btnBattle.interactable = enable;
				m_btnClose.interactable = enable;
			}
		}
	}

	/// <summary>
	/// Order matters here: notifications close first, then a pending level-up blocks the battle.
	/// Next the mission must be fully chosen and exist. Energy is checked before tickets, and only
	/// then is anything sent.
	/// </summary>
	private void OnClickBattle()
	{
		NrTSingleton<CharacterShardNotificationManager>.Instance.CloseAllShardNotifications();

		if(NrTSingleton<LevelUpStorageManager>.Instance.PlayerLeveledUp())
		{
			NrTSingleton<LevelUpStorageManager>.Instance.ValidateLevelUp(ResumeRewardAnimation);
			return;
		}

		if (m_categoryId != -1 && m_chapterId != -1 && m_missionId != -1)
		{
			NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			Mission mission = MissionDataContainer.MissionDataInstance.m_campaign.GetMissionInfo(m_categoryId, m_chapterId, m_missionId);
			if (mission == null)
				return;

			// With too little energy, the shop offers the energy pack if the cached ticket count
			// shows tickets remain; otherwise it offers tickets, since both are missing.
			if (!myCharInfo.IsEnableBattleUsePVEEnergy(m_energyRequired))
			{
				if(m_currentTicketCount > 0)
				{
					Shop_LowCurrency_UGUI miniShop = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
					miniShop.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_BATTLE,
					                         PVE_ENERGY_PACK_ID,
					                         0,
					                         0);
				}
				else
				{
					Shop_LowCurrency_UGUI miniShop = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
					miniShop.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_BATTLE,
					                         PVE_BATTLE_TICKET_ID,
					                         0,
					                         0);
				}
				return;
			}
			
			// The live inventory count is used here rather than m_currentTicketCount, so the
			// battle proceeds whenever a ticket is actually held.
			if (NkUserInventory.instance.GetItemCnt(PVE_BATTLE_TICKET_ID) > 0)
			{				
				// Exits are locked before the request is sent, so the popup cannot be closed or
				// re-triggered while the battle result is pending.
				EnableExit(false);

				NrTSingleton<StateTracker>.Instance.PushBattleSim();
				
				// The ticket count is captured before the request, so the recorded purchase
				// carries the balance as it was before spending one ticket. The reference key
				// joins the ids with underscores; for example category 2, chapter 5 and mission 3
				// give "2_5_3".
				int itemCountSnapshot = NkUserInventory.instance.GetItemCnt(PVE_BATTLE_TICKET_ID);
				NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_BATTLE_SIM, itemCountSnapshot, 1, PVE_BATTLE_TICKET_ID, m_categoryId + "_" + m_chapterId + "_" + m_missionId, false, false, false);
				NrTSingleton<StateTracker>.Instance.CacheResources();
				NrTSingleton<StateTracker>.Instance.CacheShards();
				
				// The last viewed category and chapter are saved and the saved mission is reset to
				// 0, so scavenge screens reopen at this chapter.
				PlayerPrefs.SetInt ("pve_scavenge_last_viewed_category", m_categoryId);
				PlayerPrefs.SetInt ("PVE_Scavenge_DistrictDlg_UGUI_last_viewed_mission", m_chapterId);
				PlayerPrefs.SetInt ("pve_scavenge_last_viewed_mission", 0);
				
				GS_BATTLE_SIMULATION_OPEN_REQ req = new GS_BATTLE_SIMULATION_OPEN_REQ();
				req.nCategoryID = m_categoryId;
				req.nChapterID = m_chapterId;
				req.nMissionID = m_missionId;
				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GSBattleSimulationOpenReq, req);

				NrMyCharInfo info = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
				if (info != null)
				{
					// Auto battle is switched on for the user's character before the result
					// handler runs, so the simulated battle plays without input.
					info.SetAutoBattle(E_BF_AUTO_TYPE.AUTO);
				}
				
				MsgHandler.Handle("Rcv_BATTLE_RESULT");
			}
			else
			{
				Shop_LowCurrency_UGUI miniShop = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
				miniShop.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_BATTLE,
				                         PVE_BATTLE_TICKET_ID,
				                         0,
				                         0);
			}
		}
	}

	/// <summary>
	/// Compares the refresh price stored by ToggleRefresh with the first cash item count. When the
	/// price fits (price 20, balance 30), a purchase is recorded and the refresh request sent.
	/// Otherwise (price 50, balance 30) the currency shop opens with both numbers.
	/// </summary>
	private void OnClickRefreshShard()
	{
		long hardCoins = NkUserInventory.GetInstance().Get_First_ItemCnt(CASH_ITEM_ID);

		if(m_priceOfRefresh <= hardCoins)
		{
			NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_REFRESH_SHARD, hardCoins, m_priceOfRefresh, CASH_ITEM_ID, m_categoryId + "_" + m_chapterId + "_" + m_missionId, false, false, false);

			GS_REFRESH_SHARD_REQ req = new GS_REFRESH_SHARD_REQ();
			req.i32CategoryID = m_categoryId;
			req.i32ChapterID = m_chapterId;
			req.i32MissionID = m_missionId;
			SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GSRefreshShardReq, req);
		}
		else
		{
			Shop_LowCurrency_UGUI miniShop = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
			miniShop.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_HC, CASH_ITEM_ID, hardCoins, m_priceOfRefresh);
		}
	}

	/// <summary>
	/// Must be called before ShowPotential or ModifyLootItemStatus, since it sets the ids and the
	/// loot list they read. The mission lookup is dereferenced without a null check, so the ids
	/// must name an existing mission.
	/// </summary>
	public void SetPVEData(int categoryId, int chapterId, int missionId, LOOT_TABLE_INFO lootTableInfo, List<LOOT_REWARD_INFO> potentialSpoils)
	{
		m_categoryId = categoryId;
		m_chapterId = chapterId;
		m_missionId = missionId;
		m_potentialSpoils = potentialSpoils;
		m_lootTableInfo = lootTableInfo;

		Mission mission = MissionDataContainer.MissionDataInstance.m_campaign.GetMissionInfo(m_categoryId, m_chapterId, m_missionId);
		m_energyRequired = mission.m_energyCost;
		// Missions in a HARD category use their hard energy cost instead of the normal cost; this
		// value gates OnClickBattle and UpdateEnergy.
		if (MissionDataContainer.MissionDataInstance.m_campaign.GetCategoryInfo(m_categoryId).m_categoryDifficulty == CategoryInfo.CategoryDifficulty.HARD)
		{
			m_energyRequired = mission.m_hardEnergyCost;
		}
		
		m_txtEnergyCost.text = m_energyRequired.ToString();

		UpdateResources();
	}

	/// <summary>
	/// Caches the ticket count used by OnClickBattle and UpdateEnergy and shows the matching battle
	/// button. Nothing runs when the ticket text was not found.
	/// </summary>
	public void UpdateTickets()
	{
		if(m_txtBattleTickets != null)
		{
			m_currentTicketCount = NkUserInventory.instance.GetItemCnt(PVE_BATTLE_TICKET_ID);
			m_txtBattleTickets.text = Convert.ToString(m_currentTicketCount);
			
			if(m_currentTicketCount > 0)
			{
				m_btnBattle.gameObject.SetActive(true);
				m_btnDisabledBattle.gameObject.SetActive(false);
			}
			else
			{
				m_btnBattle.gameObject.SetActive(false);
				m_btnDisabledBattle.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Runs after UpdateTickets inside UpdateResources, so its button choice wins. The battle
	/// button appears only when the mission exists, energy suffices and the cached ticket count is
	/// above zero.
	/// </summary>
	public void UpdateEnergy()
	{
		NrMyCharInfo info = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		
		long currentPVEEnergy = info.GetPVEEnergy();
		long maxPVEEnergy = NrTSingleton<NkLevelManager>.Instance.GetMaxPVEEnergy("PLAYER", info.GetLevel());
		// The value from GetPercentPVERecharge is passed as the widget's third argument.
		float secondsLeft = info.GetPercentPVERecharge();
		m_pveEnergy.UpdateEnergy(currentPVEEnergy, maxPVEEnergy, secondsLeft, false);

		Mission mission = MissionDataContainer.MissionDataInstance.m_campaign.GetMissionInfo(m_categoryId, m_chapterId, m_missionId);
		if (mission == null || !info.IsEnableBattleUsePVEEnergy(m_energyRequired) || m_currentTicketCount <= 0)
		{
			m_btnBattle.gameObject.SetActive(false);
			m_btnDisabledBattle.gameObject.SetActive(true);
		}
		else
		{
			m_btnBattle.gameObject.SetActive(true);
			m_btnDisabledBattle.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Preview and results share the popup body, so the results panel is hidden before the preview
	/// slots are filled.
	/// </summary>
	public void ShowPotential()
	{
		m_potential.SetActive(true);
		m_rewards.SetActive(false);
		PopulatePotentialItems();
	}

	/// <summary>
	/// Builds the results from everything queued by AddItemData. Items of type ITEM with
	/// PRIORITY_REWARD_ITEM_ID are placed first; all others follow in arrival order.
	/// </summary>
	public void ShowRewards()
	{
		m_rewards.SetActive(true);
		Transform mRewardsSpoils = m_rewards.transform.Find("rewards_received/spoils");
		mRewardsSpoils.gameObject.SetActive(true);
		int counter = 0;
		m_spoilsAnimatorList.Clear();
		
		Animator[] animators;

		List<GS_BATTLE_REWARD_ITEM> charShardList = new List<GS_BATTLE_REWARD_ITEM>();
		List<GS_BATTLE_REWARD_ITEM> itemList = new List<GS_BATTLE_REWARD_ITEM>();
		foreach (GS_BATTLE_REWARD_ITEM item in m_ItemInfoList)
		{
			if(item.i16Type == (int)WsUserItemInfo.EWsUserItemType.ITEM && item.i32UniqueID == PRIORITY_REWARD_ITEM_ID)
			{
				charShardList.Add(item);
			}
			else
			{
				itemList.Add(item);
			}

			// This running total is replaced by the slot count below whenever at least one slot is
			// filled.
			m_numOfRewards++;
		}

		// This is the same underscore-joined reference key sent with purchases, reused here for
		// analytics.
		string lootReference = m_categoryId + "_" + m_chapterId + "_" + m_missionId;
		foreach (GS_BATTLE_REWARD_ITEM item in charShardList)
		{
			// Priority items take template slots from index 0 with no bound check against the
			// seven templates, and they send no analytics event.
			GameObject go = m_ItemTemplates[counter];
			SpriteSheetCommon.SetSpoilItemIcon(go, item.i32UniqueID, item.i32Amount, "img", "img/gear", "raw_img", "soldier_shard", "patch", "text/amount_txt", true);

			SpoilItem_Controls[] spoilScripts = go.GetComponentsInChildren<SpoilItem_Controls>(true);

			foreach (SpoilItem_Controls script in spoilScripts)
			{
				// With a level-up pending, the slot gets the placeholder id and
				// ResumeRewardAnimation, so its animation can pause until the level-up is
				// validated.
				if(NrTSingleton<LevelUpStorageManager>.Instance.PlayerLeveledUp() && m_spoilsAnimator != null)
				{
					script.m_characterShardId = (int)PlayerSimInfo.SimItemType.LEVEL_UP_PLACEHOLDER;
					script.m_rewardAnimationCallback = ResumeRewardAnimation;
				}
				else
				{
					script.m_characterShardId = (int)PlayerSimInfo.SimItemType.NONE;
					script.m_rewardAnimationCallback = null;
				}
				script.m_characterShardCount = (int)PlayerSimInfo.SimItemType.NONE;
				script.m_prevCharacterShardCount = (int)PlayerSimInfo.SimItemType.NONE;
				script.m_newCharacterShardCount = (int)PlayerSimInfo.SimItemType.NONE;
				script.m_rewardAnimationEndCallback = EnableExit;
			}

			go.SetActive(true);

			animators = go.GetComponentsInChildren<Animator>(true);
			foreach(Animator animator in animators)
			{
				m_spoilsAnimatorList.Add(animator);
			}

			counter++;
		}

		// An analytics event is sent for every non-priority item, including items that find no
		// free template.
		foreach (GS_BATTLE_REWARD_ITEM item in itemList)
		{
			NrTSingleton<Analytics>.Instance.SendSimBattleEconEvent(item.i32UniqueID, item.i32Amount, lootReference);

			if (counter < m_ItemTemplates.Count)
			{
				GameObject go = m_ItemTemplates[counter];
				
				// Each recognized type fills its slot in its own way: item icon, character shard
				// portrait with shard analytics, or patch. Each advances counter and collects the
				// slot animators for pausing.
				if(item.i16Type == (int)WsUserItemInfo.EWsUserItemType.ITEM)
				{
					SpriteSheetCommon.SetSpoilItemIcon(go, item.i32UniqueID, item.i32Amount, "img", "img/gear", "raw_img", "soldier_shard", "patch", "text/amount_txt", true);
					
					SpoilItem_Controls[] spoilScripts = go.GetComponentsInChildren<SpoilItem_Controls>(true);

					foreach (SpoilItem_Controls script in spoilScripts)
					{
						script.m_characterShardId = (int)PlayerSimInfo.SimItemType.NONE;
						script.m_characterShardCount = (int)PlayerSimInfo.SimItemType.NONE;
						script.m_prevCharacterShardCount = (int)PlayerSimInfo.SimItemType.NONE;
						script.m_newCharacterShardCount = (int)PlayerSimInfo.SimItemType.NONE;
						script.m_rewardAnimationCallback = null;
						script.m_rewardAnimationEndCallback = EnableExit;
					}

					counter++;

					animators = go.GetComponentsInChildren<Animator>(true);
					foreach(Animator animator in animators)
					{
						m_spoilsAnimatorList.Add(animator);
					}
				}
				else if(item.i16Type == (int)WsUserItemInfo.EWsUserItemType.CHARACTERSHARD)
				{
					NrTSingleton<Analytics>.Instance.SendSimBattleShardEconEvent(item.i32UniqueID, item.i32Amount, lootReference);

					SpriteSheetCommon.SetSoldierShard(go, item.i32UniqueID, item.i32Amount,
						"text/amount_txt", "img", "img/gear", "raw_img", "patch", "soldier_shard",
						"soldier_shard/msk/portrait", true, 0);
					
					SpoilItem_Controls[] spoilScripts = go.GetComponentsInChildren<SpoilItem_Controls>(true);

					foreach (SpoilItem_Controls script in spoilScripts)
					{
						// Shard slots carry the real shard id and amount, which the slot controls
						// use; other types get NONE.
						script.m_characterShardId = item.i32UniqueID;
						script.m_characterShardCount = item.i32Amount;
						script.m_prevCharacterShardCount = (int)PlayerSimInfo.SimItemType.NONE;
						script.m_newCharacterShardCount = (int)PlayerSimInfo.SimItemType.NONE;
						script.m_rewardAnimationCallback = null;
						script.m_rewardAnimationEndCallback = EnableExit;
					}

					counter++;

					animators = go.GetComponentsInChildren<Animator>(true);
					foreach(Animator animator in animators)
					{
						m_spoilsAnimatorList.Add(animator);
					}
				}
				else if (item.i16Type == (int)WsUserItemInfo.EWsUserItemType.CHARACTERSHARD_PATCH)
				{
					SpriteSheetCommon.SetSpoilPatch(go, item.i32UniqueID, "text/amount_txt", "img", "raw_img", "soldier_shard", "patch");
					SpoilItem_Controls[] spoilScripts = go.GetComponentsInChildren<SpoilItem_Controls>(true);

					foreach (SpoilItem_Controls script in spoilScripts)
					{
						script.m_characterShardId = (int)PlayerSimInfo.SimItemType.NONE;
						script.m_characterShardCount = (int)PlayerSimInfo.SimItemType.NONE;
						script.m_prevCharacterShardCount = (int)PlayerSimInfo.SimItemType.NONE;
						script.m_newCharacterShardCount = (int)PlayerSimInfo.SimItemType.NONE;
						script.m_rewardAnimationCallback = null;
						script.m_rewardAnimationEndCallback = EnableExit;
					}

					counter++;

					animators = go.GetComponentsInChildren<Animator>(true);
					foreach(Animator animator in animators)
					{
						m_spoilsAnimatorList.Add(animator);
					}
				}
				
				// An item of an unrecognized type does not advance counter, so the next recognized
				// item is drawn into the same template.
				go.SetActive(true);
			}
		}
		
		// counter becomes the number of end callbacks EnableExit waits for. For example, two
		// priority items plus three others give 5. When nothing was drawn, EnableExit(true) runs
		// at once instead.
		if(counter > 0)
		{
			m_numOfRewards = counter;
			mRewardsSpoils.GetComponent<Animator>().Play("spoils_reward_sim");
			mRewardsSpoils.GetComponent<Animator>().enabled = true;
			EnableExit(false);
		}
		else
		{
			EnableExit(true);
		}
	}
	
	/// <summary>
	/// Empties the queued results and hides the results panel, the spoils root and all templates,
	/// so the next ShowRewards starts from blank slots. Close calls this unless a level-up defers
	/// closing.
	/// </summary>
	public void ClearRewards()
	{
		m_ItemInfoList.Clear();
		
		foreach (GameObject go in m_GameObjectList)
		{
			UnityEngine.Object.Destroy(go);
		}
		m_GameObjectList.Clear();

		m_rewards.SetActive(false);
		Transform mRewardsSpoils = m_rewards.transform.Find("rewards_received/spoils");
		mRewardsSpoils.gameObject.SetActive(false);
		
		foreach (GameObject go in m_ItemTemplates)
		{
			go.SetActive(false);
		}
	}

	/// <summary>
	/// Results only accumulate here; they are not drawn until ShowRewards runs, and they stay until
	/// ClearRewards.
	/// </summary>
	public void AddItemData(GS_BATTLE_REWARD_ITEM iteminfo)
	{
		m_ItemInfoList.Add(iteminfo);
	}

	/// <summary>
	/// Ignored unless the loot table id matches the one from SetPVEData. Every entry matching both
	/// the loot id and the loot type gets the new claim state and refresh price, and then the
	/// preview is redrawn.
	/// </summary>
	public void ModifyLootItemStatus(int lootTableUnique, long lootItemUnique, short lootType, byte claimAvailable, int priceOfRefresh)
	{
		if(m_lootTableInfo != null && m_lootTableInfo.i32LootTableUniqueID == lootTableUnique)
		{
			for (int i = 0; i < m_potentialSpoils.Count; ++i)
			{
				if(m_potentialSpoils[i].i32LootUniqueID == lootItemUnique && m_potentialSpoils[i].i8LootType == lootType)
				{
					m_potentialSpoils[i].i8LootState = claimAvailable;
					m_potentialSpoils[i].i32RefreshPrice = priceOfRefresh;
				}
			}

			PopulatePotentialItems();
		}
	}
	
	void OnBtnTicket()
	{
		Shop_LowCurrency_UGUI miniShop = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
		miniShop.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_BATTLE,
		                         PVE_BATTLE_TICKET_ID,
		                         0,
		                         0);
	}
	
	void OnBtnEnergy()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_ENERGY_PURCHASE);
	}

	/// <summary>
	/// The price stored here is what OnClickRefreshShard charges, so the button label and the
	/// charge always come from the same call.
	/// </summary>
	private void ToggleRefresh(bool toggleState, int priceOfRefresh = 0)
	{
		m_refreshShardContents.SetActive(toggleState);
		m_priceOfRefresh = priceOfRefresh;
		// This uses Unity's object truth test, which also treats a destroyed Text component as
		// false.
		if(m_txtRefreshButton)
		{
			m_txtRefreshButton.text = priceOfRefresh.ToString();
		}
	}

	/// <summary>
	/// Fills preview slots in list order until either the spoils or the four slots run out. Only
	/// ITEM and CHARACTERSHARD entries use a slot, each drawn with an amount of 1.
	/// </summary>
	private void PopulatePotentialItems()
	{
		int displayCount = 0;
		for(int i = 0; i < m_potentialSpoils.Count && displayCount < m_PotentialItems.Count; ++i)
		{
			LOOT_REWARD_INFO loot = m_potentialSpoils[i];

			switch(loot.i8LootType)
			{
			case (int)WsUserItemInfo.EWsUserItemType.ITEM:
				SpriteSheetCommon.SetSpoilItemIcon(m_PotentialItems[displayCount], loot.i32LootUniqueID, 1, "img", "img/gear", "raw_img", "soldier_shard", "patch", "text/amount_txt", false);
				m_PotentialItems[displayCount].SetActive(true);
				displayCount++;
				break;
			case (int)WsUserItemInfo.EWsUserItemType.CHARACTERSHARD:
				int charKind = (int)CharKindInfo.CharKind.None;
				// A shard whose pairing id cannot be mapped to a character kind is skipped and
				// uses no slot.
				bool success = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId(loot.i32LootUniqueID, out charKind);
				if(success)
				{
					SpriteSheetCommon.SetSoldierShard(m_PotentialItems[displayCount], charKind, 1,
						"text/amount_txt", "img", "img/gear", "raw_img", "patch", "soldier_shard", 
						"soldier_shard/msk/portrait", false, loot.i8LootState);
					m_PotentialItems[displayCount].SetActive(true);
					displayCount++;

					// Each drawn shard resets the refresh control, so the last shard drawn decides
					// it. For example, a refreshable shard priced 20 followed by a non-refreshable
					// one leaves refresh hidden at price 0.
					if(loot.i8LootState == (int)eClaimAvailableFlag.AVAILABLE_FOR_REFRESH)
					{
						ToggleRefresh(true, loot.i32RefreshPrice);
					}
					else
					{
						ToggleRefresh(false, 0);
					}
				}

				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Inventory item ids used by the ticket, energy, cash and priority-reward paths.
	/// </summary>
	private const int PVE_BATTLE_TICKET_ID = 8675309;
	private const int PVE_ENERGY_PACK_ID = 1337973;
	private const int CASH_ITEM_ID = 70000;
	private const int PRIORITY_REWARD_ITEM_ID = 3691215;

	private GameObject m_potential;
	private GameObject m_rewards;
	private GameObject m_spoilsRootObject;
	/// <summary>
	/// Animator on the spoils root; ShowRewards starts it, and its presence gates both pausing and
	/// level-up placeholders.
	/// </summary>
	private Animator m_spoilsAnimator;

    private Text m_txtBattleTickets;
    private Text m_txtEnergyCost;

	private Button m_btnTicket;

	private DalvovioButton m_btnClose;
	private DalvovioButton m_btnBattle;
	private DalvovioButton m_btnDisabledBattle;
	/// <summary>
	/// Reward animations still running; EnableExit unlocks the exits when it reaches zero.
	/// </summary>
	private int m_numOfRewards;

	private EnergyDlg_ControlData m_pveEnergy = new EnergyDlg_ControlData();

	private List<GS_BATTLE_REWARD_ITEM>	m_ItemInfoList = new List<GS_BATTLE_REWARD_ITEM>();
	private List<GameObject>			m_GameObjectList = new List<GameObject>();
	private List<GameObject>			m_ItemTemplates = new List<GameObject>();
	private List<GameObject>			m_PotentialItems = new List<GameObject>();
	/// <summary>
	/// Slot animators from the latest ShowRewards, paused and resumed together with the root
	/// animator.
	/// </summary>
	private List<Animator>				m_spoilsAnimatorList = new List<Animator>();
	private List<LOOT_REWARD_INFO>		m_potentialSpoils = new List<LOOT_REWARD_INFO>();

	private GameObject m_refreshShardContents;
	private DalvovioButton m_refreshButton;
	private Text m_txtRefreshButton;

	/// <summary>
	/// -1 means no mission chosen; OnClickBattle does nothing until SetPVEData sets all three ids.
	/// </summary>
	private int m_categoryId = -1;
	private int m_chapterId = -1;
	private int m_missionId = -1;

	private LOOT_TABLE_INFO m_lootTableInfo;
	private int m_priceOfRefresh;
	private int m_energyRequired;
	/// <summary>
	/// Cached by UpdateTickets; it is stale until UpdateResources runs again after the inventory
	/// changes.
	/// </summary>
	private long m_currentTicketCount;
}
