using System;

namespace GAME
{
	// Slots of the player's sub data (NrMyCharInfo.GetCharSubData), numbered as the server sends them.
	public enum eCHAR_SUBDATA
	{
		BASE_MOVEMENT = 1,
		CAMPAIGN_MAX_CHAPTER = 2,
		CHAR_SUBDATA_DIALOG_OPEN_STATE = 3,
		CHAR_SUBDATA_MATCHMAKING_REFRESH_COST_MULTIPLIER = 4,
		// GS_CHARACTER_SUBDATA_ACK: 63 is the vault's slot
		CharSubData_VaultLevel = 63,
		DAILY_LOGIN_REWARD_DAY = 6,
		DAILY_LOGIN_REWARD_NEXT_TIME = 7,
		DAILY_PVP = 8,
		DATA_LAST_GACHA_ENERGY = 9,
		INFIBATTLE_START_DATE = 10,
		INFINITE_BATTLE_DEFENSE_OVR = 11,
		INFINITE_BATTLE_DEFENSE_RPS = 12,
		INFINITY_BATTLE_INVALID_TIME = 13,
		LAST_MATCHMAKING_REFRESH_TIME = 14,
		RESOURCE_NODE_ATTACK_COUNTER = 19,
		// the warehouse's stock, 52-56 and 75-79 (GS_CHARACTER_SUBDATA_ACK refreshes the warehouse on these), in its resources' order
		WAREHOUSE_COLLECTABLE_OIL = 52,
		WAREHOUSE_COLLECTABLE_GOLD = 53,
		WAREHOUSE_COLLECTABLE_PAWNCOIN = 54,
		WAREHOUSE_COLLECTABLE_MUSHROOM = 55,
		WAREHOUSE_COLLECTABLE_MERCHANT_PAWNCOIN = 56,
		WAREHOUSE_COLLECTABLE_MAX_OIL = 75,
		WAREHOUSE_COLLECTABLE_MAX_GOLD = 76,
		WAREHOUSE_COLLECTABLE_MAX_PAWNCOIN = 77,
		WAREHOUSE_COLLECTABLE_MAX_MUSHROOM = 78,
		WAREHOUSE_COLLECTABLE_MAX_MERCHANT_PAWNCOIN = 79,
		// the wallet's warehouse tooltip reads the same stock (GS_CHARACTER_SUBDATA_ACK refreshes it on these slots):
		// a resource's two slots, as the warehouse sums them for ammo 40001, armor 40002, meds 40003, explosives 40004
		RESOURCE_MINED_AMMO = 52,
		RESOURCE_MINED_ARMOR = 53,
		RESOURCE_MINED_MED = 54,
		RESOURCE_MINED_EXPLO = 55,
		RESOURCE_STOLEN_AMMO = 75,
		RESOURCE_STOLEN_ARMOR = 76,
		RESOURCE_STOLEN_MED = 77,
		RESOURCE_STOLEN_EXPLO = 78,
		WAREHOUSE_LEVEL = 68,
		eCHAR_SUBDATA_DONATION_COUNT = 35,
		eCHAR_SUBDATA_DONATION_TIME = 36,
		eCHAR_SUBDATA_LAST_FREE_JEWEL_GACHA_PULL_TIMESTAMP = 37,
		eCHAR_SUBDATA_SHARD_REQ_TIME = 38,
		// GS_CHARACTER_SUBDATA_ACK: 49 updates the HUD's shield time
		eCHAR_SUBDATA_SHIELD_TIME = 49,
		WAREHOUSE_NEXT_COLLECT_TIME = 74,
	}

	// Slots of a soldier's sub data (NkSoldierInfo.m_nSolSubData, 19 longs).
	public enum eSOL_SUBDATA
	{
		INJURY_SEC = 0,
		COMBAT_POINT = 1,
		ATB_COMMON_FLAG = 2,
		QUEST = 3,
		QUEST_ID = 4,
		INFINITE_BATTLE_ATTACK = 5,
		INFINITE_BATTLE_DEFENSE = 6,
		RAID_BATTLE_POS_ATTACK = 7,
		RAID_BATTLE_POS_DEFENSE = 8,
		RAID_ATKSQUAD_INDEX = 9,
		RAID_DEFSQUAD_INDEX = 10,
		RAID_ATTACK_CHARGE_TIME = 11,
		RAID_DEFENSE_CHARGE_TIME = 12,
		ATTACKSQUAD = 13,
		DEFENCESQUAD = 14,
		/// <summary>
		/// MAX is the slot count, not a slot. Slots 15 and 16 are named only in eSOL_SUBDATA_TYPE.
		/// </summary>
		MAX = 19,
	}

	// Sub data types of the soldier packets (the slot of NkSoldierInfo.m_nSolSubData).
	public enum eSOL_SUBDATA_TYPE
	{
		SOL_SUBDATA_INJURY = 0,
		SOL_SUBDATA_LAST_EVENT_ID = 15,
		SOL_SUBDATA_LAST_GROW_EVENT_TYPE = 16,
	}

	// Fighting style of a survivor (rock-paper-scissors of the battles): focused beats chaotic,
	// chaotic beats brutal, brutal beats focused.
	public enum eCharRPSType
	{
		NONE = 0,
		/// <summary>
		/// Every name of a value is an alias, so ROCK, FOCUSED and eCharRPSType_ROCK compare equal.
		/// </summary>
		ROCK = 1,
		FOCUSED = 1,
		eCharRPSType_ROCK = 1,
		SCISSORS = 2,
		SCISSOR = 2,
		CHAOTIC = 2,
		eCharRPSType_SCISSOR = 2,
		PAPER = 3,
		BRUTAL = 3,
		eCharRPSType_PAPER = 3,
		/// <summary>
		/// One past the last style, so loops over the styles run from 1 to END - 1.
		/// </summary>
		END = 4,
	}

	// Status flags of a soldier (NkSoldierInfo.GetSolStatus).
	public enum eSOL_STATUS
	{
		/// <summary>
		/// Flag value, tested as a bit of the status.
		/// </summary>
		SOL_STATUS_INJURY = 1,
	}

	// Class of a character kind (bits of CHARKIND_CLASSINFO.CLASSTYPE).
	public enum eCHARKIND_CLASS : long
	{
		/// <summary>
		/// Each value is a single bit, so a class type can hold several. Test with (type &amp;
		/// (long)CSF_TANK) != 0.
		/// </summary>
		CSF_GUNNER = 1,
		CSF_TANK = 2,
		CSF_SUPPORT = 4,
		CSF_MEDIC = 8,
		CSF_ETC = 16,
		INSTALLATION = 32,
	}
}
