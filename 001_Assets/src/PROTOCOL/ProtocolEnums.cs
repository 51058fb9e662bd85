// Enums of packet fields the code names.

namespace MESSAGE.ID
{
	// MESSAGE_HEADER.i16Type of GS_MESSAGE_NFY: which MESSAGE_* struct follows the header
	public enum eMESSAGE_ID
	{
		MESSAGE_TEST,
		MESSAGE_MARKET_ITEMSOLD,
		MESSAGE_GUILD_MEMBER_JOINED,
		MESSAGE_GUILD_MEMBER_LEFT,
		MESSAGE_GUILD_MEMBER_RANK_CHANGED,
		MESSAGE_FRIEND_LOGIN,
		MESSAGE_FRIEND_LOGOUT,
		MESSAGE_NEW_MAIL
	}
}

// The state of a supply depot in the warehouse's supply report (SUPPLY_REPORT_RESOURCE_INFO.ui8NodeState):
// working, lost, depleted, and the two "supplies ready to claim" states that make the report blink.
public enum eSupply_Report_Stat
{
	SUPPLY_STAT_NONE = 0,
	SUPPLY_STAT_NORMAL = 1,
	SUPPLY_STAT_LOST = 2,
	SUPPLY_STAT_BLINK = 3,
	SUPPLY_STAT_EMPTY = 4,
	SUPPLY_STAT_BLINK_SELECT = 5,
}

// The kind of a gacha event (GS_GACHA_EVENT_INFO.i8EventType).
public enum eEVENT_TYPE
{
	EVENT_NONE = 0,
	EVENT_AUCTION = 1,
}
