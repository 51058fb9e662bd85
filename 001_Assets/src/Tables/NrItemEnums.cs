using System;

namespace GAME
{
	// Item part of an item type (ITEMTYPE_INFO.ITEMPART).
	public enum eITEM_PART
	{
		ITEM_PART_NONE = 0,
		ITEM_PART_ACCESSORY,
		ITEM_PART_SOLDIER,
		ITEM_PART_MATERIAL,
		ITEM_PART_BOX,
		ITEM_PART_SUPPLY,
		ITEM_PART_TOOL,
		ITEM_PART_ETC,
		ITEM_PART_QUEST,
		ITEM_PART_CASH,
		ITEM_PART_COMPOUND,
		_PIECE,
		// other names of the gear (compound) and etc parts in the code
		COMPOUND = ITEM_PART_COMPOUND,
		E_CONSUME_SKILL = ITEM_PART_COMPOUND,
		EIP_ETC = ITEM_PART_ETC,
	}

	// Item type codes of the item tables (ItemManager.GetItemType).
	public enum eITEM_TYPE
	{
		QUEST_ITEM_TYPE_NONE = 0,
		ITEM_QUEST = 1,
		ENHANCE_MATERIAL = 2,
		QUEST_ITEM_TYPE_SUPPLY = 4,
		ITEM_RES_TICKET = 5,
		ITEM_COMPOUND = 6,
		COMPOUND = 6,
		QUEST_ITEM_TYPE_COMPOUND = 6,
		ITEM_VP = 9,
	}

	// Item type codes (ItemManager.SetItemDataCode): COUNTABLE is the RESOURCE type, the stacked currencies of a loot.
	public enum ITEM_TYPE
	{
		COUNTABLE = 7,
		WEAPON = 10,
		ARMOR = 11,
	}

	// Where an item sits (GAME.ITEM.m_nPosType).
	public enum eITEM_POSTYPE
	{
		ITEM_POSTYPE_NONE = 0,
		ITEM_POSTYPE_BAG = 1,
		ITEM_POSTYPE_TICKET = 2,
		ITEM_POSTYPE_CASH = 3,
		ITEM_POSTYPE_COMPOUND = 4,
		ITEM_POSTYPE_QUEST = 5,
		POS_EQUIPSOL = 6,
		POS_DELETED = 7,
	}

	// Position types of the item packets: the equip slot of a soldier, the inventory.
	public enum eITEM_POS_TYPE
	{
		POS_TYPE_INVENTORY = 1,
		ITEM_POS_SLOT = 6,
	}

	public enum eITEM_POS
	{
		ePOS_NONE = 0,
	}

	// Which property of an item a property packet changes.
	public enum eITEM_PROPERTY
	{
		COUNT = 0,
		GRADE = 1,
		DURABILLITY = 2,
		SEAL = 3,
	}

	// Why the server made an item (GS_ITEM_CREATE packets).
	public enum E_ITEM_CREATE_TYPE
	{
		USE = 0,
		PURCHASE_FUND = 1,
		BONUS = 2,
		QUEST_REWARD = 3,
		DETACH_DRAW = 4,
		INSTALL_DRAW = 5,
		EXCHANGE_DRAW_BASIC = 6,
		EXCHANGE_DRAW_SPECIAL = 7,
		EXCHANGE_DRAW_EVENT = 8,
	}

	public enum eITEM_RANK_TYPE
	{
		ITEM_RANK_W = 1,
		ITEM_RANK_G,
		ITEM_RANK_B,
		ITEM_RANK_P,
		ITEM_RANK_O,
		ITEM_RANK_Y,
	}

	// Equip positions of a soldier: gear (compound) goes in 3 to 5, the slots the battle HUD and the loadout show.
	public enum eEQUIP_ITEM
	{
		eEQUIP_ITEM_3 = 3,
		EQUIP_ITEM_WEAPON = 3,
		EQUIP = 3,
		eEQUIP_ITEM_4 = 4,
		EQUIP_ITEM_SHIELD = 4,
		eEQUIP_ITEM_5 = 5,
		EQUIP_ITEM_PATCH = 5,
		MAX_EQUIP_ITEM = 6,
	}

	public enum eCharJopType
	{
		CLASS_TYPE0_MELEE = 0,
		CLASS_TYPE0_RANGE = 1,
		CLASS_TYPE1_MELEE = 2,
	}

	// What a supply item does when used (ITEMINFO.m_nFunctions).
	public enum eITEM_SUPPLY_FUNCTION
	{
		NONE = 0,
		HP_RECOVERY = 1,
		HP_RECOVERY_RATE = 2,
		HP_ACTIVE_SKILL = 3,
		GAIN_RANDOM_SOLDIER_EXP = 4,
		INCREASE_WORK_TIME = 5,
		ADD_KILL_POINT_B = 6,
		SWITCH_ALL_TEAM_POSITION = 7,
		FIND_SPECIFIC_TROOP = 8,
		PARTS_DUPLICATION = 9,
		RandomExchange = 10,
	}
}

// Item uniques the code names: KAS_CODE is the hard currency.
public enum eITEM_SPECIAL_TABLE
{
	KAS_CODE = 70000,
}

namespace PROTOCOL
{
	// How an item move request moves the item (GS_ITEM_MOVE_REQ.m_nMoveType).
	public enum ITEM_MOVETYPE
	{
		ITEM_BAG_TO_BAG = 1,
		ITEM_COMPOUND_TO_BAG = 2,
		ITEM_BAG_TO_SOLDIER = 3,
	}
}
