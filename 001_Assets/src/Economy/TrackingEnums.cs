// Enums of the state tracker and the analytics events (StateTracker, Analytics). The event names are the member
// names; the login funnel steps and the squad types index the analytics name tables, so their values are fixed.
public enum eFunnelType
{
	eFunnelType_LOGIN = 0,
}

public enum eFunnelStep
{
	eFunnelStep_START = -1,
	eFunnelStep_LS_ENCRYPTKEY_NFY = 0,
	eFunnelStep_LS_LOGIN_USER_ACK,
	eFunnelStep_DLC_URL_ACK,
	eFunnelStep_DLC_EXTERNAL_STORAGE_SPACE_CHECK,
	eFunnelStep_DLC_COMPLETE,
	eFunnelStep_WORLD_URL_REQ,
	eFunnelStep_LS_WORLD_URL_ACK,
	eFunnelStep_WS_ENCRYPTKEY_NFY,
	eFunnelStep_WS_CLIENT_VERIFY_ACK,
	eFunnelStep_WS_CONNECT,
	eFunnelStep_WS_USER_LOGIN_ACK,
	eFunnelStep_PREPARE_GAME,
	eFunnelStep_FINISHED_PREPARING_GAME,
}

public enum eTransition
{
	eTransition_TO_GAME = 0,
	eTransition_TO_TERRITORY,
	eTransition_COUNT,
}

public enum eBattleType
{
	eBattleType_CAMPAIGN = 0,
	eBattleType_HARD_CAMPAIGN,
	eBattleType_FTUE,
	eBattleType_MATCHMAKING,
	eBattleType_PVP_RAID,
	eBattleType_PVP_PRACTICE,
	eBattleType_PVE_RESOURCE_NODE,
	eBattleType_PVP_RESOURCE_NODE,
	eBattleType_QUEST,
	eBattleType_COUNT,
}

public enum eBattleInteractionType
{
	eBattleInteractionType_AUTO_BATTLE = 0,
	eBattleInteractionType_BATTLE_SPEEDUP,
	eBattleInteractionType_END_TURN,
	eBattleInteractionType_SOLDIER_ASSIST,
	eBattleInteractionType_USE_GEAR,
	eBattleInteractionType_WAVE_CLEAR,
}

public enum eProgressionValueType
{
	eProgressionValueType_MAJOR = 0,
	eProgressionValueType_MINOR,
	eProgressionValueType_CUSTOM,
}

public enum eActivityType
{
	eActivityType_ASSIGN_PLAYER_ID = 0,
	eActivityType_CAMPAIGN_BATTLE,
	eActivityType_CHARACTER_PROGRESSION,
	eActivityType_CLAIMED_DEPOT,
	eActivityType_COLLECT_WAREHOUSE,
	eActivityType_COMPLETED_QUEST,
	eAcitvityType_ERROR_MESSAGE_QUIT,
	eActivityType_ERROR_MESSAGE_RELOGIN,
	eActivityType_MOVE_BASE,
	eActivityType_PURCHASE_GACHA,
	eActivityType_SAVE_SQUAD,
	eActivityType_SIM_BATTLE,
}

// One screen of the screen-view stack of the state tracker.
public struct ScreenViewStruct
{
	public eScreenViewType screenViewType;
	public string stringIdentifier;
	public bool useStringIdentifier;
}

namespace GAME
{
	// The player's squads; the order is that of the analytics squad names. Each value's own name comes
	// first and its other spellings follow it in value order, so that ToString (the analytics value)
	// gives the own name.
	public enum eSQUAD_TYPE
	{
		CAMPAIGN = 0,
		NORMAL = CAMPAIGN,
		SQUAD_CAMPAIGN = CAMPAIGN,
		OFFENSE = CAMPAIGN,
		PVE_NORMAL = CAMPAIGN,
		RAID_ATTACK,
		eSQUAD_TYPE_ATTACK = RAID_ATTACK,
		SQUAD_RAID_ATTACK = RAID_ATTACK,
		RAID_DEFENSE,
		SQUAD_RAID_DEFENSE = RAID_DEFENSE,
		RESOURCE_NODE,
		SQUAD_RESOURCE_NODE = RESOURCE_NODE,
		QUEST,
		SQUAD_TERRITORY = QUEST,
		eSQUAD_TYPE_DEPOT_BATTLE,
		eSQUAD_TYPE_COUNT,
		END = eSQUAD_TYPE_COUNT,
		SQUAD_NONE = -1,
	}

	// The soldier's battle-item (gear) equip slots, eEQUIP_ITEM_3 to 5 (NkSoldierInfo.GetEquipItem takes the slot number).
	public static class ePART
	{
		public const int ePART_BATTLE_ITEM_0 = (int)eEQUIP_ITEM.eEQUIP_ITEM_3;
		public const int ePART_BATTLE_ITEM_1 = (int)eEQUIP_ITEM.eEQUIP_ITEM_4;
		public const int ePART_BATTLE_ITEM_2 = (int)eEQUIP_ITEM.eEQUIP_ITEM_5;
	}

	// The kinds of achievement (ACHIEVEMENT_DATA.i8AchievementType), under each name the code uses.
	public enum eAchievementType
	{
		GAT_NONE = -1,
		GAT_CAMPAIGN = 0,
		GAT_DAILY = 1,
		GAT_SPECIAL = 2,
		GAT_MAX = 3,
		CAMPAIGN = GAT_CAMPAIGN,
		EAT_CAMPAIGN = GAT_CAMPAIGN,
		EAT_DAY = GAT_DAILY,
		AT_DAILY = GAT_DAILY,
		eAchievementType_DAILY_ACHIEVEMENT = GAT_DAILY,
		eAchievement_Type_Daily = GAT_DAILY,
	}

	// The stat counters of StatManager (ACHIEVEMENT_INFO's STAT_TYPE, GS_STATS_NFY's stat id).
	public enum eStatistics
	{
		STAT_BR_HN_WIN_COUNT = 1,
		STAT_BR_HN_LOSE_COUNT = 2,
		STAT_CT_COMPLETE_BATTLE = 3,
	}
}
