/*
 * Runs the daily login reward dialog. A one-time validation reads the claim time and day index
 * from character data and, once claimable, asks the server for seven reward entries.
 * LoadDailyLogin stores the returned day, opens or reuses the form and hands it the rewards.
 * SetRewards lays them out: the entry matching today goes to the claim panel, and every other
 * entry becomes a clone of the upcoming-day prototype. Claiming reports the reward to analytics
 * and shows a popup that Update hides after 2.5 seconds. s_currentDay is shared by all of these
 * steps, and -1 means today's reward is already taken.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Soldiers;
using System.Collections.Generic;
using System;
using UnityForms;

public class Daily_Login_Reward_Dlg_UGUI : Form_UGUI {
	
	/// <summary>
	/// Number of days after today requested from the server; ValidateDailyLogin asks for 1 + 6 = 7
	/// entries.
	/// </summary>
	static readonly int s_nextDayCount = 6;

	/// <summary>
	/// Makes ValidateDailyLogin act once per run; later calls return false without reading data or
	/// sending anything.
	/// </summary>
	static bool s_validated = false;

	/// <summary>
	/// Seconds the received popup stays visible; the countdown restarts from this value each time
	/// ShowReceivedObj runs.
	/// </summary>
	const float	m_receivedTime = 2.5f;
	float m_receivedCountdown = m_receivedTime;

	/// <summary>
	/// Next moment a reward can be claimed, read from character sub-data and compared against
	/// PROTOCOL.PublicMethod.GetCurTime.
	/// </summary>
	static long s_nextClaimableTime;
	static long s_currentDay = -1; // When LoadDailyLogin is called this will store the "today" index

	Daily_Login_Reward_Dlg_Controls	m_controls;

	/// <summary>
	/// Today's reward, kept so ClaimReward can report it; null when no entry matched today.
	/// </summary>
	PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM m_todaysItem;
	/// <summary>
	/// Cloned upcoming-day entries owned by this dialog; ClearNextDays destroys their objects and
	/// empties the list.
	/// </summary>
	List<Daily_Login_Reward_Dlg_Controls.UpcomingRewardDay> m_nextDayObjects = new List<Daily_Login_Reward_Dlg_Controls.UpcomingRewardDay>();
	
	/// <summary>
	/// Returns false when already run or when the current time is before the stored claim time.
	/// Otherwise it sends the rewards request and returns whether the stored day index is not -1.
	/// </summary>
	public static bool ValidateDailyLogin()
	{
		if(s_validated)
			return false;

		s_validated = true;

		NrMyCharInfo	charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;

		s_nextClaimableTime = charInfo.GetCharSubData(GAME.eCHAR_SUBDATA.DAILY_LOGIN_REWARD_NEXT_TIME);
		s_currentDay		= charInfo.GetCharSubData(GAME.eCHAR_SUBDATA.DAILY_LOGIN_REWARD_DAY);

		// Not yet claimable, so return before any request is sent.
		if(PROTOCOL.PublicMethod.GetCurTime() < s_nextClaimableTime)
			return false;
		
		PROTOCOL.GAME.GS_GET_DAILY_REWARDS_REQ req = new PROTOCOL.GAME.GS_GET_DAILY_REWARDS_REQ();
		
		// Today plus the six following days gives 7 entries.
		req.i32DayCount = 1 + s_nextDayCount;
		
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_DAILY_LOGIN_REWARDS_REQ, req);

		// (-1 == s_currentDay) <- user had daily rewards, don't demand time.
				
		return -1 != s_currentDay;
	}
		
	/// <summary>
	/// Entry point for the server's reward list. It refreshes the claim time, records the day
	/// index, and fills the dialog unless the index is -1.
	/// </summary>
	public static void LoadDailyLogin(List<PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM> rewards, long currentDay)
	{
		NrMyCharInfo	charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;

		s_nextClaimableTime = charInfo.GetCharSubData(GAME.eCHAR_SUBDATA.DAILY_LOGIN_REWARD_NEXT_TIME);
		// Stored before the form is fetched because SetComponent and SetRewards both read
		// s_currentDay.
		s_currentDay		= currentDay;

		if(-1 == s_currentDay) // Already looted today.
			return;

		// Reuse an already open form; load it only when none exists, and do nothing more if
		// loading also fails.
		Daily_Login_Reward_Dlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.DAILY_LOGIN_REWARD_DLG) as Daily_Login_Reward_Dlg_UGUI;
		if(null == dlg)
			dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.DAILY_LOGIN_REWARD_DLG) as Daily_Login_Reward_Dlg_UGUI;

		if(null != dlg)
			dlg.SetRewards(rewards);
	}
		
	/// <summary>
	/// Creates the panel prefab and caches its controls component; every other method dereferences
	/// m_controls, so this must run first.
	/// </summary>
	public override void InitializeComponent()	
	{
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
		InstantiatePanel("Mobile/GUI/Main/Daily_Reward", FormLayer_UGUI.MAIN);
		
		m_controls = Panel.GetComponent<Daily_Login_Reward_Dlg_Controls>();		
	}
	
	public override void OnClose()
	{
	}
	
	public override void Update()
	{
		base.Update();
		
		// Counts down only while the popup is active; reaching zero or below hides it.
		if(m_controls.m_objReceived.activeInHierarchy)
		{
			m_receivedCountdown -= Time.deltaTime;
			
			if(m_receivedCountdown <= 0.0f)
			{
				HideReceivedObj();
			}
		}
	}
	
	/// <summary>
	/// Wires both buttons and hides the prototype so only clones appear in the list. It then
	/// switches between the already-claimed layout and the claimable one.
	/// </summary>
	public override void SetComponent()
	{
		m_controls.m_btnClose.onClick.AddListener(Close);
		m_controls.m_btnClaimReward.onClick.AddListener(ClaimReward);
		
		m_controls.m_upcomingDayPrototype.m_objRoot.SetActive(false);
		
		// Already claimed: hide all of today's claim UI and show only the claimed message.
		if(-1 == s_currentDay) // Already looted today.
		{
			m_controls.m_objTodayRewardRoot.SetActive(false);
			m_controls.m_objFlare.SetActive(false);

			m_controls.m_txtTodaysReward.gameObject.SetActive(false);
			
			m_controls.m_objReceived.SetActive(false);
			
			m_controls.m_btnClaimReward.gameObject.SetActive(false);
			m_controls.m_txtRewardName.gameObject.SetActive(false);
			m_controls.m_txtRewardQuantity.gameObject.SetActive(false);
	
			m_controls.m_txtClaimedReward.gameObject.SetActive(true);
			m_controls.m_txtClaimedReward.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203075");
		}
		else
		{
			m_controls.m_txtClaimedReward.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203069");
		}
		
		// Removes clones left over from an earlier setup of this form.
		ClearNextDays();
	}
	
	/// <summary>
	/// Fills today's panel with the item's name and quantity. It also stores the item for
	/// ClaimReward.
	/// </summary>
	void SetupCurrentDay(int day, PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM item)
	{
		// Assigned before the null check so a null item clears any earlier one, and ClaimReward
		// then skips reporting.
		m_todaysItem = item;
		
		if(null == item)
			return;

		int iAmount = item.i32Amount;
		
		string itemName = string.Empty;
		string itemTooltip = string.Empty;
		string itemName_SS = string.Empty;
		// Name source by type: 0 uses sprite sheet tooltip strings, 2 joins the soldier name with
		// a tooltip suffix, and 3 uses a fixed tooltip. Type 1 and other types leave the name
		// empty.
		switch(item.i16Type)
		{
		case 0:
			SpriteSheetCommon.GetItemTooltipStrings(item.i32UniqueID, ref itemName, ref itemTooltip, ref itemName_SS);
			break;
		case 1:
			break;
		case 2:
			string xml2 = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9903"); // EQUIP TIER SHARD
			itemTooltip = string.Format("{0} {1}", NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(item.i32UniqueID).GetName(), xml2);
			break;
		case 3:
			itemTooltip = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9904"); // SLOT ITEM
			break;
		default:
			break;
		}
		
		string controlItemName = itemTooltip;
		// The nested ifs both must hold: type 1 with an ID from 9000 to 10000 inclusive uses
		// itemName_SS instead of the tooltip text.
		if(1 == item.i16Type)
		if(9000 <= item.i32UniqueID && item.i32UniqueID <= 10000)
			controlItemName = itemName_SS;
		
		m_controls.m_txtRewardName.text			= controlItemName;
		m_controls.m_txtRewardQuantity.text 	= "x" + iAmount.ToString();

		if(-1 == s_currentDay) // Already looted today.
		{
			m_controls.m_txtClaimedReward.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203075");
		}
		else
		{
			SetupReward(item, m_controls.m_objTodayPanel);

			int slotEquipItem = 3;
			// Quantity is hidden for type 3, the slot item, and shown for every other type.
			m_controls.m_txtRewardQuantity.gameObject.SetActive(item.i16Type != slotEquipItem);
		}
	}
	
	/// <summary>
	/// Routes the entry for today to SetupCurrentDay. Any other day becomes a new clone of the
	/// prototype beside it.
	/// </summary>
	void SetupDay(int day, PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM item)
	{
		if(null == item)
			return;

		if(s_currentDay == day)
		{
			SetupCurrentDay(day, item);
			return;
		}

		int iAmount = item.i32Amount;
		
		m_nextDayObjects.Add(new Daily_Login_Reward_Dlg_Controls.UpcomingRewardDay());
		// The clone's widgets are located by each prototype widget's path below the prototype
		// root. The same path then finds the matching child inside the copy.
		Daily_Login_Reward_Dlg_Controls.UpcomingRewardDay rewardDay = m_nextDayObjects[m_nextDayObjects.Count-1];

		rewardDay.m_objRoot = UnityEngine.Object.Instantiate(m_controls.m_upcomingDayPrototype.m_objRoot);
		// Passing false keeps the prototype's local layout rather than its world position.
		rewardDay.m_objRoot.transform.SetParent(m_controls.m_upcomingDayPrototype.m_objRoot.transform.parent,false);
		// Days are 0-based internally and shown 1-based, so day 2 is named "Day 3".
		rewardDay.m_objRoot.name = "Day " + (day + 1);
		
		rewardDay.m_objRewardEnhancement		= rewardDay.m_objRoot.transform.FindChild(GetGameObjectPath(m_controls.m_upcomingDayPrototype.m_objRewardEnhancement		, m_controls.m_upcomingDayPrototype.m_objRoot)).gameObject;
		rewardDay.m_objRewardPatch				= rewardDay.m_objRoot.transform.FindChild(GetGameObjectPath(m_controls.m_upcomingDayPrototype.m_objRewardPatch				, m_controls.m_upcomingDayPrototype.m_objRoot)).gameObject;
		rewardDay.m_objRewardSoldierShard		= rewardDay.m_objRoot.transform.FindChild(GetGameObjectPath(m_controls.m_upcomingDayPrototype.m_objRewardSoldierShard	, m_controls.m_upcomingDayPrototype.m_objRoot)).gameObject;
		rewardDay.m_objRewardSpoil				= rewardDay.m_objRoot.transform.FindChild(GetGameObjectPath(m_controls.m_upcomingDayPrototype.m_objRewardSpoil			, m_controls.m_upcomingDayPrototype.m_objRoot)).gameObject;
		rewardDay.m_txtDay						= rewardDay.m_objRoot.transform.FindChild(GetGameObjectPath(m_controls.m_upcomingDayPrototype.m_txtDay.gameObject		, m_controls.m_upcomingDayPrototype.m_objRoot)).gameObject.GetComponent<Text>();
		rewardDay.m_txtQuantity					= rewardDay.m_objRoot.transform.FindChild(GetGameObjectPath(m_controls.m_upcomingDayPrototype.m_txtQuantity.gameObject	, m_controls.m_upcomingDayPrototype.m_objRoot)).gameObject.GetComponent<Text>();
		
		rewardDay.m_objRoot.SetActive(true);

		// All four icon variants start hidden before SetupReward configures the entry.
		rewardDay.m_objRewardEnhancement.SetActive(false);
		rewardDay.m_objRewardPatch.SetActive(false);
		rewardDay.m_objRewardSoldierShard.SetActive(false);
		rewardDay.m_objRewardSpoil.SetActive(false);
		
		rewardDay.m_txtDay.text			= NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203068") + " " + (day+1);
		rewardDay.m_txtQuantity.text 	= "x" + iAmount.ToString();
		
		SetupReward(item, rewardDay.m_objRoot);
		
		rewardDay.m_txtQuantity.gameObject.SetActive(true);
	}

	/// <summary>
	/// Builds a slash-separated path by walking up from child and prepending each ancestor's name
	/// until the parent is root or there is no parent. For root &gt; A &gt; B &gt; Qty, it gives
	/// "A/B/Qty". The root itself is never included.
	/// </summary>
	string GetGameObjectPath(GameObject child, GameObject root)
	{
		string hierarchy = child.name;

		while((null != child.transform.parent) && (root.transform != child.transform.parent))	
		{
			child = child.transform.parent.gameObject;
			hierarchy = child.name + "/" + hierarchy;
		}

		return hierarchy;
	}
	
	/// <summary>
	/// Destroys every cloned day object immediately and empties the list. SetRewards and
	/// SetComponent call it so repeated loads do not stack entries.
	/// </summary>
	public void ClearNextDays()
	{
		for(var d = m_nextDayObjects.GetEnumerator(); d.MoveNext(); )
		{
			Daily_Login_Reward_Dlg_Controls.UpcomingRewardDay rewardDay = d.Current;
			rewardDay.m_objRoot.transform.SetParent(null);
			UnityEngine.Object.DestroyImmediate(rewardDay.m_objRoot);
		}
		
		m_nextDayObjects.Clear();
	}
	
	/// <summary>
	/// Caches resources and shards in StateTracker, then swaps the claim button for the claimed
	/// text. It reports today's item as a one-item list when one is set.
	/// </summary>
	public void ClaimReward()
	{
		NrTSingleton<StateTracker>.Instance.CacheResources();
		NrTSingleton<StateTracker>.Instance.CacheShards();
		
		m_controls.m_btnClaimReward.gameObject.SetActive(false);
		m_controls.m_txtClaimedReward.gameObject.SetActive(true);
		
		if(null != m_todaysItem)
		{
			List<PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM> items = new List<PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM>();
			items.Add(m_todaysItem);
			
			CollectedRewards(items);	
		}
	}

	void ShowReceivedObj(PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM item)
	{
		// animation
		m_controls.m_objReceived.SetActive(true);

		SetupRewardPopup(item, m_controls.m_objReceivedSpoils);
				
		m_receivedCountdown = m_receivedTime;		
	}
	
	void HideReceivedObj()
	{
		// animation
		m_controls.m_objReceived.SetActive(false);
	}
	
	/// <summary>
	/// Sends an analytics event per item, for type 0 as an economy event and type 2 as a shard
	/// event; other types send nothing.
	/// </summary>
	public void CollectedRewards(List<PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM> items)
	{
		for(int d = 0; d < items.Count; ++d)
		{
			PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM item = items[d];		
			Debug.Log("JM daily reward test: "+item.ToString());
			if(item.i16Type == 0)
			{
				NrTSingleton<Analytics>.Instance.SendDailyLoginEconEvent(item.i32UniqueID, item.i32Amount);
			}
			else if(item.i16Type == 2)
			{
				NrTSingleton<Analytics>.Instance.SendDailyLoginShardEconEvent(item.i32UniqueID, item.i32Amount);
			}
		}
		
		// Only the first item is shown in the popup; an empty list shows nothing.
		if(0 < items.Count)
			ShowReceivedObj(items[0]);
	}
	
	/// <summary>
	/// Lays out rewards on consecutive days starting at the stored day, so with day 3 the entries
	/// map to days 3, 4, 5 and onward.
	/// </summary>
	void SetRewards(List<PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM> rewards)
	{
		// Casting -1 to uint gives 0xFFFFFFFF, which maps to day 0; any other value is truncated
		// to int.
		int day = (uint)(s_currentDay) == 0xFFFFFFFF ? 0 : (int)s_currentDay;
		
		ClearNextDays();
		
		int c = rewards.Count;

		for(int d = 0; d < c; ++d)
			SetupDay(day+d, rewards[d]);
	}
	
	/// <summary>
	/// Sets the "reward" child of an entry's icon for the item's type using that entry's child
	/// paths. It resets SpoilItem_Controls on all children, inactive ones included, and then
	/// activates the entry.
	/// </summary>
	public void SetupReward(PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM item, GameObject itemTemplate)
	{
		switch(item.i16Type) 
		{
		case 0: // PROTOCOL.GAME.BATTLE_REWARD_TYPE.ITEM
			{
				SpriteSheetCommon.SetSpoilItemIcon(itemTemplate.transform.Find("reward").gameObject,
						item.i32UniqueID, 
						item.i32Amount, 
						"spoil", 
						"spoil", 
						"enhancement", 
						"soldier_shard", 
						"patch",
						"amount_txt",
						true);

				var item_controls = itemTemplate.GetComponentsInChildren<SpoilItem_Controls>(true);
				foreach (var item_control in item_controls)
				{
					// Non-soldier rewards carry no shard data, so every shard field is reset to -1
					// and the callback cleared.
					item_control.m_characterShardId = -1;
					item_control.m_characterShardCount = -1;
					item_control.m_prevCharacterShardCount = -1;
					item_control.m_newCharacterShardCount = -1;
					item_control.m_rewardAnimationCallback = null;
				}
			} break;
		case 1: // PROTOCOL.GAME.BATTLE_REWARD_TYPE.CURRENCY
			{
				// Is set when overlay is set from inventory
			} break;
		case 2: // PROTOCOL.GAME.BATTLE_REWARD_TYPE.SOLDIER
			{
				SpriteSheetCommon.SetSoldierShard(itemTemplate.transform.Find("reward").gameObject, 
						item.i32UniqueID, 
						item.i32Amount, 
						"amount_txt",
						"spoil", 
						"spoil", 
						"enhancement", 
						"patch",
						"soldier_shard",
						"soldier_shard/msk/portrait",
						true, 0);
				
				var item_controls = itemTemplate.GetComponentsInChildren<SpoilItem_Controls>(true);
				foreach (var item_control in item_controls)
				{
					// Soldier rewards record the shard ID and amount on each control; the previous
					// and new counts stay at -1.
					item_control.m_characterShardId = item.i32UniqueID;
					item_control.m_characterShardCount = item.i32Amount;
					item_control.m_prevCharacterShardCount = -1;
					item_control.m_newCharacterShardCount = -1;
					item_control.m_rewardAnimationCallback = null;
				}
			} break;
		case 3: // PROTOCOL.GAME.BATTLE_REWARD_TYPE.SLOT_ITEM
			{
				SpriteSheetCommon.SetSpoilPatch(itemTemplate.transform.Find("reward").gameObject, 
						item.i32UniqueID, 
						"amount_txt",
						"spoil", 
						"enhancement", 
						"soldier_shard", 
						"patch");
				var item_controls = itemTemplate.GetComponentsInChildren<SpoilItem_Controls>(true);
				foreach (var item_control in item_controls)
				{
					item_control.m_characterShardId = -1;
					item_control.m_characterShardCount = -1;
					item_control.m_prevCharacterShardCount = -1;
					item_control.m_newCharacterShardCount = -1;
					item_control.m_rewardAnimationCallback = null;
				}
			} break;
		case 4: // PROTOCOL.GAME.BATTLE_REWARD_TYPE.COUNT
		default:
			break;
		}
		
		// Runs for every type, so currency and unknown types still show their entry.
		itemTemplate.SetActive(true);		
	}
	
	/// <summary>
	/// Same per-type setup as SetupReward, but it applies directly to the popup object and uses the
	/// popup's own child paths. It leaves the object's active state unchanged.
	/// </summary>
	public void SetupRewardPopup(PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM item, GameObject itemTemplate)
	{
		switch(item.i16Type) 
		{
		case 0: // PROTOCOL.GAME.BATTLE_REWARD_TYPE.ITEM
			{
				SpriteSheetCommon.SetSpoilItemIcon(itemTemplate, 
						item.i32UniqueID, 
						item.i32Amount, 
						"img", 
						"img/gear", 
						"raw_img", 
						"soldier_shard", 
						"patch",
						"text/amount_txt",
						true);

				var item_controls = itemTemplate.GetComponentsInChildren<SpoilItem_Controls>(true);
				foreach (var item_control in item_controls)
				{
					item_control.m_characterShardId = -1;
					item_control.m_characterShardCount = -1;
					item_control.m_prevCharacterShardCount = -1;
					item_control.m_newCharacterShardCount = -1;
					item_control.m_rewardAnimationCallback = null;
				}
			} break;
		case 1: // PROTOCOL.GAME.BATTLE_REWARD_TYPE.CURRENCY
			{
				// Is set when overlay is set from inventory
			} break;
		case 2: // PROTOCOL.GAME.BATTLE_REWARD_TYPE.SOLDIER
			{
				SpriteSheetCommon.SetSoldierShard(itemTemplate, 
						item.i32UniqueID, 
						item.i32Amount, 
						"text/amount_txt",
						"img", 
						"img/gear", 
						"raw_img", 
						"patch",
						"soldier_shard",
						"soldier_shard/msk/portrait",
						true, 0);
				
				var item_controls = itemTemplate.GetComponentsInChildren<SpoilItem_Controls>(true);
				foreach (var item_control in item_controls)
				{
					item_control.m_characterShardId = item.i32UniqueID;
					item_control.m_characterShardCount = item.i32Amount;
					item_control.m_prevCharacterShardCount = -1;
					item_control.m_newCharacterShardCount = -1;
					item_control.m_rewardAnimationCallback = null;
				}
			} break;
		case 3: // PROTOCOL.GAME.BATTLE_REWARD_TYPE.SLOT_ITEM
			{
				SpriteSheetCommon.SetSpoilPatch(itemTemplate, 
						item.i32UniqueID, 
						"text/amount_txt",
						"img", 
						"raw_img", 
						"soldier_shard", 
						"patch");
				var item_controls = itemTemplate.GetComponentsInChildren<SpoilItem_Controls>(true);
				foreach (var item_control in item_controls)
				{
					item_control.m_characterShardId = -1;
					item_control.m_characterShardCount = -1;
					item_control.m_prevCharacterShardCount = -1;
					item_control.m_newCharacterShardCount = -1;
					item_control.m_rewardAnimationCallback = null;
				}
			} break;
		case 4: // PROTOCOL.GAME.BATTLE_REWARD_TYPE.COUNT
		default:
			break;
		}
	}
}
