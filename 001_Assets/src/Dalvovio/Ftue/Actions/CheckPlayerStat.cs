/*
 * A PlayMaker state action that reads one player statistic, chosen by playerStatType, and compares
 * a configured value against it to decide which FSM event to send. When the state is entered,
 * OnEnter runs Compare and then finishes at once, so the action works as a single branch. Compare
 * gets the live stat from GetPlayerStat and the configured value from Value. Value uses
 * GetPlayerStatType to decide which of the four hidden typed fields holds that value. Stats that
 * need an argument, such as an id, tier or level, read it as text from extraParam.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

namespace Dalvovio.Ftue.Actions
{
	[ActionCategory("Dalvovio")]
	[Tooltip("Checks if a player stat is under a certain condition with a given value")]
	[System.Serializable]
	public class CheckPlayerStat : FsmStateAction
	{
		/// <summary>
		/// Every member has a case in both GetPlayerStat and GetPlayerStatType. Adding a member
		/// means adding it to both, and also to GetUsesExtraParam when it reads extraParam. Without
		/// a type entry, ErrorCheck reports an error and Compare logs a type failure.
		/// </summary>
		public enum PlayerStats
		{
			Name,
			HardCurrency,
			SoftCurrency,
			CampaignSquadCount,
			RaidAttackSquadCount,
			RaidDefenseSquadCount,
			XP,
			Level,
			ActiveQuests,
			CompletedQuests,
			SoldierShards,
			SoldierShardsFromCharKind,
			Ammo,
			Armor,
			Meds,
			Explosives,
			Rads,
			SimTickets,
			ExpSerum,
			PromotionalMaterialsTank,
			PromotionalMaterialsSupport,
			PromotionalMaterialsFighter,
			PromotionalMaterialsSpecialist,
			HasSoldierById,
			HasSoldierByClassType,
			HasGear,
			HasGearById,
			HasGearEquipped,
			HasGearEquippedById,
			BattleCountCampaign,
			BattleCountCampaignWins,
			BattleCountCampaignLoses,
			SoldierCount,
			HasSoldierAtOrAboveLevel,
			HasCompletedCampaignBattle,
			Has3StarredCampaignBattle,
			InBattleWave,
			InAutoBattle,
			CanEnhance,
			BattlePoints,
			TerritoryLevel
		}

		/// <summary>
		/// Selects the data source in GetPlayerStat and, through GetPlayerStatType, which typed
		/// field below holds the value compared against it.
		/// </summary>
		[Tooltip("The stat that we would like to access.")]
		public PlayerStats playerStatType;
		
		/// <summary>
		/// Only one of these four fields is read for any stat, and Value picks it by the stat's
		/// type; for example, Level reads intValue and the other three are ignored.
		/// </summary>
		[HideInInspector]
		public FsmString	    stringValue;
		[HideInInspector]
		public FsmFloat         floatValue;
		[HideInInspector]
		public FsmInt           intValue;
		[HideInInspector]
		public FsmBool      boolValue;
		
		/// <summary>
		/// Each direction describes the configured value relative to the stat: with intValue 5 and
		/// a Level of 3, the value is greater.
		/// </summary>
		[Tooltip("Is our value equal to the stat?")]
		public FsmEvent equalEvent;
		[Tooltip("Is our value not equal to the stat?")]
		public FsmEvent notEqualEvent;
		[Tooltip("Is our value less than the stat?")]
		public FsmEvent lessThanEvent;
		[Tooltip("Is our value greater than the stat?")]
		public FsmEvent greaterThanEvent;

		/// <summary>
		/// Most stats that use this parse it as an int. When parsing fails, the fallback depends on
		/// the stat: char kind 0, tier 1, or a false result.
		/// </summary>
		[Tooltip("An extra param to be used in some special cases")]
		public FsmString extraParam;
		
		/// <summary>
		/// Reads or writes whichever typed field matches GetPlayerStatType, boxed as object. It is
		/// null when the stat has no type, which Compare turns into a logged comparison failure.
		/// </summary>
		public object Value
		{
			get
			{
				System.Type statType = GetPlayerStatType();
				if ( typeof(string) == statType )	return stringValue.Value;
				if ( typeof(float) == statType )		return floatValue.Value;
				if ( typeof(int) == statType )		return intValue.Value;
				if ( typeof(bool) == statType )   return boolValue.Value;
				return null;
			}
			
			// Each branch unboxes with a direct cast, so the assigned object must be exactly the
			// stat's type; an int given for a float stat throws InvalidCastException. The whole
			// field object is replaced, not just its Value. A stat with no type matches no branch,
			// and the assignment is ignored.
			set
			{
				System.Type statType = GetPlayerStatType();
				if ( typeof(string) == statType )
				{
					stringValue = (string) value;
					if (stringValue == null) stringValue = string.Empty;
				}

				else if ( typeof(float) == statType )
					floatValue = (float) value;

				else if ( typeof(int) == statType )
					intValue = (int) value;
				
				else if ( typeof(bool) == statType )
					boolValue = (bool) value;
			}
		}
		
		/// <summary>
		/// Restores the defaults: no events, empty text, zero numbers and boolValue true. With
		/// these defaults, a yes/no stat checks that the condition holds.
		/// </summary>
		public override void Reset ()
		{
			base.Reset();
			
			equalEvent = null;
			notEqualEvent = null;
			lessThanEvent = null;
			greaterThanEvent = null;
			
			stringValue = string.Empty;
			floatValue = 0.0f;
			intValue = 0;
			boolValue = true;
		}
		
		/// <summary>
		/// The stat is read once per entry to the state and is not polled. Compare sends at most
		/// one event before Finish ends the action.
		/// </summary>
		public override void OnEnter()
		{
			base.OnEnter();
			Compare();
			Finish();
		}
		
		/// <summary>
		/// Returns the live stat boxed as object. Compare needs the boxed type to match what
		/// GetPlayerStatType declares for the stat. Exceptions are not caught here; they reach
		/// Compare, which logs them and sends notEqualEvent.
		/// </summary>
		public object GetPlayerStat()
		{
			switch ( playerStatType )
			{
				case PlayerStats.Name:							return NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo().GetCharName();
				case PlayerStats.HardCurrency:					return NkUserInventory.GetInstance().Get_First_ItemCnt(GAME.ITEM.HA_MONEY);
				case PlayerStats.SoftCurrency:					return NkUserInventory.GetInstance().Get_First_ItemCnt(GAME.ITEM.SO_MONEY);
				
				// Counts the soldiers in both lists, the person's list and the second character
				// list, whose campaign battle position is zero or higher. Soldiers with a negative
				// position are not counted.
				case PlayerStats.CampaignSquadCount:
					int squadCountCampaign = 0;
					NrSoldierList[] soldierLists = new NrSoldierList[2];
					soldierLists[0] = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo().GetSoldierList();
					soldierLists[1] = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetSoldierList_Char2();
					
					foreach ( NrSoldierList soldierList in soldierLists )
					{
						foreach ( NkSoldierInfo soldierInfo in soldierList.m_kSolInfo )
						{
							int battlePos = soldierInfo.GetBattlePos();
							if ( 0 <= battlePos )
								squadCountCampaign++;
						}
					}
					return squadCountCampaign;
				
				case PlayerStats.RaidAttackSquadCount:
					int squadCountRaidAttack = 0;
					soldierLists = new NrSoldierList[2];
					soldierLists[0] = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo().GetSoldierList();
					soldierLists[1] = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetSoldierList_Char2();
					
					foreach (NrSoldierList soldierList in soldierLists)
					{
						foreach ( NkSoldierInfo soldierInfo in soldierList.m_kSolInfo )
						{
							// Raid positions are stored one higher than the slot. After the
							// decrement, a stored 0 becomes -1 and is skipped, while a stored 1
							// becomes slot 0 and counts.
							int raidPos = (int)soldierInfo.GetSolSubData(GAME.eSOL_SUBDATA.RAID_BATTLE_POS_ATTACK);
							raidPos--;
							if ( 0 <= raidPos )
								squadCountRaidAttack++;
						}
					}

					// Soldiers in the ready list are counted as well, in addition to both soldier
					// lists.
					NkReadySolList readySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
					foreach (NkSoldierInfo soldierInfo in readySolList.GetList().Values)
					{
						int raidPos = (int)soldierInfo.GetSolSubData(GAME.eSOL_SUBDATA.RAID_BATTLE_POS_ATTACK);
						raidPos--;
						if ( 0 <= raidPos )
							squadCountRaidAttack++;
					}
					return squadCountRaidAttack;
				
				// Counts the same way as the raid attack case, but reads the defense position.
				case PlayerStats.RaidDefenseSquadCount:
					int squadCountRaidDefense = 0;
					soldierLists = new NrSoldierList[2];
					soldierLists[0] = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo().GetSoldierList();
					soldierLists[1] = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetSoldierList_Char2();
					
					foreach (NrSoldierList soldierList in soldierLists)
					{
						foreach (NkSoldierInfo soldierInfo in soldierList.m_kSolInfo)
						{
							int raidPos = (int)soldierInfo.GetSolSubData(GAME.eSOL_SUBDATA.RAID_BATTLE_POS_DEFENSE);
							raidPos--;
							if (0 <= raidPos)
								squadCountRaidDefense++;
						}
					}

					readySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
					foreach (NkSoldierInfo soldierInfo in readySolList.GetList().Values)
					{
						int raidPos = (int)soldierInfo.GetSolSubData(GAME.eSOL_SUBDATA.RAID_BATTLE_POS_DEFENSE);
						raidPos--;
						if (0 <= raidPos)
							squadCountRaidDefense++;
					}
					return squadCountRaidDefense;
				
				// The casts to int keep the boxed value an int, so it compares with intValue.
				case PlayerStats.XP:							return (int)NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.PlayerXP;
				case PlayerStats.Level:							return (int)NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetLevel();
				case PlayerStats.ActiveQuests:					return NrTSingleton<QuestSystem.QuestSystemManager>.Instance.GetInProgressCount();
				case PlayerStats.CompletedQuests:				return NrTSingleton<QuestSystem.QuestSystemManager>.Instance.GetCompletedCount();
				
				case PlayerStats.SoldierShards:					return (int)NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetShards();
				case PlayerStats.SoldierShardsFromCharKind:
					int charKindtoCheck = 0;
					// Text that doesn't parse falls back to char kind 0.
					if ( ! int.TryParse(extraParam.Value, out charKindtoCheck) ) charKindtoCheck = 0;
					return NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo().GetShardsFromCharkind(charKindtoCheck);
				
				case PlayerStats.Ammo:							return NkUserInventory.GetInstance().Get_First_ItemCnt( GAME.ITEM.AMMO );
				case PlayerStats.Armor:							return NkUserInventory.GetInstance().Get_First_ItemCnt( GAME.ITEM.ARMOR );
				case PlayerStats.Meds:							return NkUserInventory.GetInstance().Get_First_ItemCnt( GAME.ITEM.MEDS );
				case PlayerStats.Explosives:						return NkUserInventory.GetInstance().Get_First_ItemCnt( GAME.ITEM.EXPLOSIVES );
				case PlayerStats.Rads:							return NkUserInventory.GetInstance().Get_First_ItemCnt( GAME.ITEM.RADS );
				
				case PlayerStats.SimTickets:					return NkUserInventory.instance.GetItemCnt( GAME.ITEM.SIM_TICKET );
				
				// Sums the experience each serum item grants, multiplied by how many the player
				// holds, over five item keys. For example, 3 items worth 100 plus 1 worth 500 give
				// 800.
				case PlayerStats.ExpSerum:
					int totalExp = 0;
					int itemCount = NkUserInventory.instance.GetItemCnt( ItemKeys.EXP );
					totalExp += NrTSingleton<ItemManager>.Instance.GetItemInfo( ItemKeys.EXP ).m_nExp * itemCount;
					
					itemCount = NkUserInventory.instance.GetItemCnt( ItemKeys.EXP_L );
					totalExp += NrTSingleton<ItemManager>.Instance.GetItemInfo( ItemKeys.EXP_L ).m_nExp * itemCount;
					
					itemCount = NkUserInventory.instance.GetItemCnt( ItemKeys.EXP_M );
					totalExp += NrTSingleton<ItemManager>.Instance.GetItemInfo( ItemKeys.EXP_M ).m_nExp * itemCount;
					
					itemCount = NkUserInventory.instance.GetItemCnt( ItemKeys.EXP_S );
					totalExp += NrTSingleton<ItemManager>.Instance.GetItemInfo( ItemKeys.EXP_S ).m_nExp * itemCount;
					
					itemCount = NkUserInventory.instance.GetItemCnt( ItemKeys.EXP_X );
					totalExp += NrTSingleton<ItemManager>.Instance.GetItemInfo( ItemKeys.EXP_X ).m_nExp * itemCount;
					
					return totalExp;
				
				// extraParam picks the tier, and text that doesn't parse means tier 1. The clamp
				// moves out-of-range numbers to the nearest tier, so "0" reads tier 1 and "9"
				// reads tier 5.
				case PlayerStats.PromotionalMaterialsTank:
					int tier1 = 1;
					if ( ! int.TryParse(extraParam.Value, out tier1) ) tier1 = 1;
					tier1 = Mathf.Clamp(tier1, 1, 5);
					switch (tier1)
					{
						case 1:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Tank_Tier_1 );
						case 2:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Tank_Tier_2 );
						case 3:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Tank_Tier_3 );
						case 4:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Tank_Tier_4 );
						case 5:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Tank_Tier_5 );
						default: return 0;
					}
				
				// Uses the same tier selection as the tank case.
				case PlayerStats.PromotionalMaterialsFighter:
					int tier2 = 1;
					if ( ! int.TryParse(extraParam.Value, out tier2) ) tier2 = 1;
					tier2 = Mathf.Clamp(tier2, 1, 5);
					switch (tier2)
					{
						case 1:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Fighter_Tier_1 );
						case 2:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Fighter_Tier_2 );
						case 3:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Fighter_Tier_3 );
						case 4:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Fighter_Tier_4 );
						case 5:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Fighter_Tier_5 );
						default: return 0;
					}

				case PlayerStats.PromotionalMaterialsSupport:
					int tier3 = 1;
					if ( ! int.TryParse(extraParam.Value, out tier3) ) tier3 = 1;
					tier3 = Mathf.Clamp(tier3, 1, 5);
					switch (tier3)
					{
						case 1:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Support_Tier_1 );
						case 2:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Support_Tier_2 );
						case 3:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Support_Tier_3 );
						case 4:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Support_Tier_4 );
						case 5:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Support_Tier_5 );
						default: return 0;
					}
				
				case PlayerStats.PromotionalMaterialsSpecialist:
					int tier4 = 1;
					if ( ! int.TryParse(extraParam.Value, out tier4) ) tier4 = 1;
					tier4 = Mathf.Clamp(tier4, 1, 5);
					switch (tier4)
					{
						case 1:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Specialist_Tier_1 );
						case 2:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Specialist_Tier_2 );
						case 3:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Specialist_Tier_3 );
						case 4:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Specialist_Tier_4 );
						case 5:	return NkUserInventory.instance.GetItemCnt( ItemKeys.Promo_Specialist_Tier_5 );
						default: return 0;
					}
				
				// Returns false when extraParam isn't a number, when no soldier of that char kind
				// is found, or when its rank is 0 or below. Only a rank above 0 counts as owned.
				case PlayerStats.HasSoldierById:						// specifically checks a given character based on its unique ID
					int charKindToHaveID = -1;
					if (int.TryParse(extraParam.Value, out charKindToHaveID))
					{
						NkSoldierInfo charToFind = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo().GetSoldierInfoFromCharKind(charKindToHaveID);
						if (charToFind == null) return false;
						return 0 < charToFind.GetRank();
					}
					return false;
					
				// Searches only the first soldier list. The class code must equal extraParam
				// exactly, including case, and the soldier's rank must be above 0.
				case PlayerStats.HasSoldierByClassType:					// will return true if you have any character of the given class type (I, II, III, etc.)
					string classToFind = extraParam.Value;
					NrSoldierList soldierList_Char1 = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo().GetSoldierList();
					foreach (NkSoldierInfo soldierInfo in soldierList_Char1.m_kSolInfo)
					{
						if ( soldierInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE.Equals(classToFind) && 0 < soldierInfo.GetRank() )
							return true;
					}
					return false;
				
				// Counts armor and weapon item types in the inventory only. Equipped items are
				// checked by the HasGearEquipped cases.
				case PlayerStats.HasGear:								// returns true if any normal gear or weapons exist in the player's inventory
					int gearCount = NkUserInventory.GetInstance().GetItemCountFromType(GAME.ITEM_TYPE.ARMOR) ;
					if (0 < gearCount) return true;
					int weaponCount = NkUserInventory.GetInstance().GetItemCountFromType(GAME.ITEM_TYPE.WEAPON);
					if (0 < weaponCount) return true;
					return false;
				
				// Checks the inventory count for the id first, then equipment slots 3, 4 and 5.
				// These slots belong to the hero, the soldier whose id is stored in the person's
				// basic info.
				case PlayerStats.HasGearById:							// returns true if a gear or weapon with the given item id is available in the player's inventory or equipped to the hero
					int idToCheckEquipment = -1;
					if ( int.TryParse(extraParam.Value, out idToCheckEquipment) )
					{
						int invItemID = NkUserInventory.GetInstance().Get_First_ItemCnt(idToCheckEquipment);
						if (0 < invItemID) return true;
						
						NkSoldierInfo basicInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo().GetSoldierInfoFromSolID(NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo().GetBasicInfo().m_nSolID);
						GAME.ITEM equippedWeapon = basicInfo.GetEquipItem(3);	// weapon 1, usually your ranged weapon
						if (equippedWeapon != null && equippedWeapon.m_nItemUnique == idToCheckEquipment)
							return true;
						equippedWeapon = basicInfo.GetEquipItem(4);		// weapon 2, usually your melee weapon
						if (equippedWeapon != null && equippedWeapon.m_nItemUnique == idToCheckEquipment)
							return true;
						equippedWeapon = basicInfo.GetEquipItem(5);		// gear
						if (equippedWeapon != null && equippedWeapon.m_nItemUnique == idToCheckEquipment)
							return true;
					}
					return false;
				
				// A slot counts as equipped only if it is non-null and its unique id is above 0.
				case PlayerStats.HasGearEquipped:						// similar to 'HasGear' but only consider what the hero has equipped
					{
						NkSoldierInfo basicInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo().GetSoldierInfoFromSolID(NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo().GetBasicInfo().m_nSolID);
						GAME.ITEM weapon1 = basicInfo.GetEquipItem(3);	// weapon 1, usually your ranged weapon
						if (weapon1 != null && 0 < weapon1.m_nItemUnique) return true;
						GAME.ITEM weapon2 = basicInfo.GetEquipItem(4);	// weapon 2, usually your melee weapon
						if (weapon2 != null && 0 < weapon2.m_nItemUnique) return true;
						GAME.ITEM gear = basicInfo.GetEquipItem(5);		// gear
						if (gear != null && 0 < gear.m_nItemUnique) return true;
					}
					return false;
				
				case PlayerStats.HasGearEquippedById:					// similar to 'HasGearById' but only consider what the hero has equipped
					int weaponOBJID = -1;
					if ( int.TryParse(extraParam.Value, out weaponOBJID) )
					{
						NkSoldierInfo basicInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo().GetSoldierInfoFromSolID(NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo().GetBasicInfo().m_nSolID);
						GAME.ITEM weapon1 = basicInfo.GetEquipItem(3);	// weapon 1, usually your ranged weapon
						if (weapon1 != null && weapon1.m_nItemUnique == weaponOBJID) return true;
						GAME.ITEM weapon2 = basicInfo.GetEquipItem(4);	// weapon 2, usually your melee weapon
						if (weapon2 != null && weapon2.m_nItemUnique == weaponOBJID) return true;
						GAME.ITEM gear = basicInfo.GetEquipItem(5);		// gear
						if (gear != null && gear.m_nItemUnique == weaponOBJID) return true;
					}
					return false;
				
				// Total campaign battles is wins plus losses, each cast to int before adding; for
				// example, 7 wins and 2 losses give 9.
				case PlayerStats.BattleCountCampaign:
					StatManager statInstance = NrTSingleton<StatManager>.Instance;
					return (int)statInstance.GetCount((long)GAME.eStatistics.STAT_BR_HN_WIN_COUNT, GAME.eAchievementType.CAMPAIGN) + (int)statInstance.GetCount((long)GAME.eStatistics.STAT_BR_HN_LOSE_COUNT, GAME.eAchievementType.CAMPAIGN);
				
				case PlayerStats.BattleCountCampaignWins:
					return (int)NrTSingleton<StatManager>.Instance.GetCount((long)GAME.eStatistics.STAT_BR_HN_WIN_COUNT, GAME.eAchievementType.CAMPAIGN);
				
				case PlayerStats.BattleCountCampaignLoses:
					return (int)NrTSingleton<StatManager>.Instance.GetCount((long)GAME.eStatistics.STAT_BR_HN_LOSE_COUNT, GAME.eAchievementType.CAMPAIGN);
				
				// Skips entries for which IsValid does not hold.
				case PlayerStats.SoldierCount:
					int soldierCount = 0;
					NrSoldierList kPersonalSoldierList = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo().GetSoldierList();
					foreach ( NkSoldierInfo soldier in kPersonalSoldierList.m_kSolInfo )
						if (soldier.IsValid()) soldierCount++;
					return soldierCount;
				
				// Returns true as soon as any soldier in the first list has a level at or above
				// extraParam; "10" matches a level 12 soldier. Text that doesn't parse gives
				// false.
				case PlayerStats.HasSoldierAtOrAboveLevel:
					string soldierLevelString = extraParam.Value;
					int soldierLevelRequired = 0;
					if ( int.TryParse(soldierLevelString, out soldierLevelRequired) )
					{
						NrSoldierList kPersonalSoldierList2 = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo().GetSoldierList();
						foreach ( NkSoldierInfo soldier in kPersonalSoldierList2.m_kSolInfo )
						{
							if ( soldier.GetLevel() >= soldierLevelRequired )
								return true;
						}
					}
					return false;
				
				// Both battle checks read the same campaign completion statistic for the battle id
				// in extraParam. This case passes at a count of at least 1, the next case at a
				// count of at least 3.
				case PlayerStats.HasCompletedCampaignBattle:
					string campaignBattleIDString = extraParam.Value;
					int campaignBattleID = 0;
					if ( int.TryParse(campaignBattleIDString, out campaignBattleID) )
						return 1 <= NrTSingleton<StatManager>.Instance.GetCount( (long)GAME.eStatistics.STAT_CT_COMPLETE_BATTLE, campaignBattleID, GAME.eAchievementType.CAMPAIGN );
					return false;
				
				case PlayerStats.Has3StarredCampaignBattle:
					string campaignBattleIDString2 = extraParam.Value;
					int campaignBattleID2 = 0;
					if ( int.TryParse(campaignBattleIDString2, out campaignBattleID2) )
						return 3 <= NrTSingleton<StatManager>.Instance.GetCount( (long)GAME.eStatistics.STAT_CT_COMPLETE_BATTLE, campaignBattleID2, GAME.eAchievementType.CAMPAIGN );
					return false;
				
				// Returns false when there is no active battle. Otherwise it is true only when
				// extraParam equals the battle's continue count exactly; "2" matches a count of 2
				// and nothing else.
				case PlayerStats.InBattleWave:
					if (Battle.BATTLE == null) return false;
					string battleWaveString = extraParam.Value;
					int conditionBattleWave = 0;
					if ( int.TryParse(battleWaveString, out conditionBattleWave) )
						return (conditionBattleWave == Battle.BATTLE.m_nBattleContinueCount);
					return false;
				
				// Needs an active battle and character info, and the auto type must be AUTO; any
				// other auto type gives false.
				case PlayerStats.InAutoBattle:
					if (Battle.BATTLE != null)
						if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo != null)
							if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetAutoBattle() == E_BF_AUTO_TYPE.AUTO)
								return true;
					return false;
				
				// Returns true if any soldier in the first soldier list reports that it can be
				// enhanced.
				case PlayerStats.CanEnhance:
					NrSoldierList soldierList_Char = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo().GetSoldierList();
					foreach (NkSoldierInfo soldierInfo in soldierList_Char.m_kSolInfo)
						if (soldierInfo.CanEnhance()) return true;
					return false;
					
				case PlayerStats.BattlePoints:
					return NkUserInventory.GetInstance().Get_First_ItemCnt( GAME.ITEM.BATTLE_POINT_DATA );
					
				// Returns -1 when the form lookup doesn't yield a TerritoryViewDlg_UGUI, or when
				// its info or extended info is missing. A check against -1 therefore detects that
				// the level is unavailable.
				case PlayerStats.TerritoryLevel:
					TerritoryViewDlg_UGUI territoryDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
					if (territoryDlg == null) return -1;
					PROTOCOL.GAME.GS_WORLDMAP_TERRITORY_INFO_ACK territoryInfo = territoryDlg.GetTerritoryInfo();
					if (territoryInfo == null || territoryInfo.extendedInfo == null) return -1;
					return (int)territoryInfo.extendedInfo.nAverageLevel;
					
				// Reached only for a value that has no case above. Compare then compares against
				// null, which the built-in value types and string treat as smaller, so the
				// configured value counts as greater.
				default:
					Debug.LogError("Cannot get stat of value: " + playerStatType.ToString());
					return null;
			}
		}
		
		/// <summary>
		/// Declares the runtime type that GetPlayerStat boxes for each stat. Value uses it to pick
		/// the typed field, and ErrorCheck treats null as a missing entry. If the two disagree, for
		/// example an int field against a boxed float, CompareTo throws inside Compare.
		/// </summary>
		public System.Type GetPlayerStatType()
		{
			switch ( playerStatType )
			{
				case PlayerStats.Name:							return typeof(string);
				
				case PlayerStats.HardCurrency:
				case PlayerStats.SoftCurrency:
				case PlayerStats.CampaignSquadCount:
				case PlayerStats.RaidAttackSquadCount:
				case PlayerStats.RaidDefenseSquadCount:
				case PlayerStats.XP:
				case PlayerStats.Level:
				case PlayerStats.ActiveQuests:
				case PlayerStats.CompletedQuests:
				
				case PlayerStats.SoldierShards:
				case PlayerStats.SoldierShardsFromCharKind:
				
				case PlayerStats.Ammo:
				case PlayerStats.Armor:
				case PlayerStats.Meds:
				case PlayerStats.Explosives:
				case PlayerStats.Rads:
				
				case PlayerStats.SimTickets:
				case PlayerStats.ExpSerum:
				case PlayerStats.PromotionalMaterialsTank:
				case PlayerStats.PromotionalMaterialsSupport:
				case PlayerStats.PromotionalMaterialsFighter:
				case PlayerStats.PromotionalMaterialsSpecialist:
				
				case PlayerStats.BattleCountCampaign:
				case PlayerStats.BattleCountCampaignWins:
				case PlayerStats.BattleCountCampaignLoses:
				
				case PlayerStats.SoldierCount:
				case PlayerStats.BattlePoints:
				
				case PlayerStats.TerritoryLevel:
					return typeof(int);
				
				case PlayerStats.HasSoldierById:
				case PlayerStats.HasSoldierByClassType:
				case PlayerStats.HasGear:
				case PlayerStats.HasGearById:
				case PlayerStats.HasGearEquipped:
				case PlayerStats.HasGearEquippedById:
				case PlayerStats.HasSoldierAtOrAboveLevel:
				case PlayerStats.HasCompletedCampaignBattle:
				case PlayerStats.Has3StarredCampaignBattle:
				case PlayerStats.InBattleWave:
				case PlayerStats.InAutoBattle:
				case PlayerStats.CanEnhance:
					return typeof(bool);
					
				default:
					Debug.LogError("Cannot get stat type of value: " + playerStatType.ToString());
					return null;
			}
		}
		
		/// <summary>
		/// Lists the stats whose GetPlayerStat case reads extraParam, and must stay in step with
		/// those cases.
		/// </summary>
		public bool GetUsesExtraParam()
		{
			switch ( playerStatType )
			{
				case PlayerStats.SoldierShardsFromCharKind:
				case PlayerStats.PromotionalMaterialsTank:
				case PlayerStats.PromotionalMaterialsSupport:
				case PlayerStats.PromotionalMaterialsFighter:
				case PlayerStats.PromotionalMaterialsSpecialist:
				case PlayerStats.HasSoldierById:
				case PlayerStats.HasSoldierByClassType:
				case PlayerStats.HasGearById:
				case PlayerStats.HasGearEquippedById:
				case PlayerStats.HasSoldierAtOrAboveLevel:
				case PlayerStats.HasCompletedCampaignBattle:
				case PlayerStats.Has3StarredCampaignBattle:
				case PlayerStats.InBattleWave:
					return true;
				
				default:
					return false;
			}
		}
		
		/// <summary>
		/// Compares the configured Value against the live stat with CompareTo, so the sign of the
		/// result gives the value relative to the stat.
		/// </summary>
		protected void Compare()
		{
			IComparable testValue = null;
			
			try
			{
				// If reading the stat or casting it to IComparable throws, the error is logged and
				// only notEqualEvent is sent, so a failed read is treated as a mismatch.
				testValue = (IComparable) GetPlayerStat();
			}
			catch (Exception e)
			{
				Debug.LogError("Error when checking stat: " + e.ToString());
						
				if (notEqualEvent != null)
					Fsm.Event(notEqualEvent);
				
				return;
			}
			
			// Value is null when the stat has no type, and that null throws inside the next try.
			// Mismatched boxed types also throw there, as ArgumentException from CompareTo. In
			// both cases the failure is logged and no event is sent.
			IComparable value = (IComparable) Value;
			int valueCompared = -1;
			
			try
			{
				valueCompared = value.CompareTo(testValue);
			}
			catch
			{
				Debug.LogError("Compare types incorrect when checking stats for " + playerStatType.ToString());
				return;
			}
			
			// The branches are tried in order, and each needs its event to be set. So
			// notEqualEvent is sent only when the values differ and the matching greater or less
			// event is unset, and nothing is sent when they are equal but equalEvent is unset.
			// Example: intValue 5 against a Level of 3 sends greaterThanEvent, or notEqualEvent if
			// greaterThanEvent is empty.
			if ( 0 == valueCompared && equalEvent != null )
				Fsm.Event(equalEvent);
			
			else if ( 0 < valueCompared && greaterThanEvent != null )
				Fsm.Event(greaterThanEvent);
			
			else if ( 0 > valueCompared && lessThanEvent != null )
				Fsm.Event(lessThanEvent);
			
			else if ( 0 != valueCompared && notEqualEvent != null )
				Fsm.Event(notEqualEvent);
		}
		
		/// <summary>
		/// A non-empty result is shown in the PlayMaker editor as an error on the action; an empty
		/// string means no problem was found. The checks require at least one event to be set and
		/// the stat to have a type entry.
		/// </summary>
		public override string ErrorCheck()
		{
			if	(FsmEvent.IsNullOrEmpty(equalEvent) && 
				 FsmEvent.IsNullOrEmpty(notEqualEvent) &&
				 FsmEvent.IsNullOrEmpty(lessThanEvent) &&
				 FsmEvent.IsNullOrEmpty(greaterThanEvent) )
			{
				return "Action sends no events! Send at least one event under a condition.";
			}
			
			if (GetPlayerStatType() == null)
			{
				return "Action doesn't implement type accessor... Add an entry to GetPlayerStatType";
			}
			
			return string.Empty;
		}
	}
}
