// Enums of the shop, the black market and the purchase tracking. The shop's money type is spelled four ways
// in the code; every spelling of one money type shares its value (real money = 1, HC = 2, SC = 3, pawn coin = 4).
namespace GAME
{
	public enum eITEMMALL_MONEY_TYPE
	{
		NONE = 0,
		IAP = 1,
		CASH = IAP,
		IT_MM_REAL = IAP,
		ITEMMALL_MONEY_REAL = IAP,
		HEARTS = 2,
		HEART = HEARTS,
		IT_MM_NGUI_HERO_CASH = HEARTS,
		ITEMMALL_MONEY_GEM = HEARTS,
		GOLD = 3,
		IT_MM_NGUI_SUPPLY_CASH = GOLD,
		ITEMMALL_MONEY_SC = GOLD,
		ACCUMULATE_CASH = 4,
		COIN = ACCUMULATE_CASH,
		ITEMMALL_MONEY_PAWNCOIN = ACCUMULATE_CASH,
	}

	// the part of the catalogue GS_ITEMMALL_INFO_REQ asks for
	public enum eITEMMALL_TYPE
	{
		eITEMMALL_TYPE_ALL = 0,
		eITEMMALL_TYPE_VALUE_PACK,
	}

	public enum eGACHA_TYPE
	{
		eGACHA_TYPE_NONE = -1,
		eGACHA_TYPE_COMMON_GOODS = 0,
		eGACHA_TYPE_CONTRABAND,
		eGACHA_TYPE_SPECIFIC_SET,
		eGACHA_TYPE_VIP,
		eGACHA_TYPE_SPOILS_OF_WAR,
	}

	// the kind of a loot entry (LOOT_TABLE_AMOUNT_INFO.i8ItemType), as the confirm dialog names it
	public enum eLOOT_TABLE_ITEM_TYPE
	{
		ITEM = 1,
		SOLDIER = 2,
		SHARD = 3,
		PATCH = 4,
		HEART = 5,
	}

	// the same kinds, as the bundle dialog names them
	public enum eLOOT_REWARD_TYPE
	{
		KIND_ITEM = 1,
		CHARACTER = 2,
		CHARACTER_REPLACE_TEXT = 3,
		PATCH = 4,
	}

	public enum eGACHA_CRATE_RARITY
	{
		COMMON = 0,
		RARE,
		EPIC,
		LEGENDARY,
	}
}

// the same kinds, as the shop's received-loot grid names them
public enum Item_Type
{
	ITEM_TYPE_GENERAL = 1,
	ITEM_TYPE_ENHANCE_MATERIAL = 4,
}

// the currencies by item unique
public enum PRODUCT_TYPE
{
	HARD_CURRENCY = 70000,
	GOLD = 78007,
}

public enum ePurchaseType
{
	ePurchaseType_IAP = 0,
	ePurchaseType_BLACK_MARKET,
	ePurchaseType_BATTLE_SIM,
	ePurchaseType_MATCHMAKING,
	ePurchaseType_CLAN_CREATE,
	ePurchaseType_DONATION_SEND,
	ePurchaseType_MOVE_BASE,
	ePurchaseType_REFRESH_SHARD,
	ePurchaseType_SOLDIER_ENHANCEMENT,
	ePurchaseType_SOLDIER_LEVEL_UP,
	ePurchaseType_SOLDIER_RANK_UP,
	ePurchaseType_USE_GEAR,
	ePurchaseType_WAREHOUSE_EXCHANGE,
	ePurchaseType_WAREHOUSE_UPGRADE,
	ePurchaseType_COUNT,
}

public enum eShopPurchaseSource
{
	eShopPurchaseSource_SHOP = 0,
	eShopPurchaseSource_MINI_SHOP,
	eShopPurchaseSource_MAIN_HUD,
	eShopPurchaseSource_COUNT,
}

public enum eScreenViewType
{
	eScreenViewType_ACHIEVEMENTS = 0,
	eScreenViewType_BLACK_MARKET,
	eScreenViewType_CAMPAIGN_CHAPTER,
	eScreenViewType_CHAT,
	eScreenViewType_GANGS,
	eScreenViewType_IAP,
	eScreenViewType_INBOX,
	eScreenViewType_LEADERBOARDS,
	eScreenViewType_MANAGE_SQUADS,
	eScreenViewType_MATCHMAKING,
	eScreenViewType_PATCHES,
	eScreenViewType_PLAYER_PROFILE,
	eScreenViewType_QUESTS,
	eScreenViewType_RESOURCE_NODE,
	eScreenViewType_SOLDIER_INTEL,
	eScreenViewType_SOLDIER_MANAGER,
	eScreenViewType_SYNDICATES,
	eScreenViewType_SYNDICATE_DETAIL,
	eScreenViewType_WAREHOUSE,
	eScreenViewType_YOUR_PROFILE,
}
