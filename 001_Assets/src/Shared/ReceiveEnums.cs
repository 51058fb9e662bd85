// Codes and kinds the packet handlers switch on or compare with (sent by the game server as plain numbers).
// Notices of GS_NOTIFY_NFY (nNotifyCode), in the server's order.
public enum eNOTIFY_CODE
{
	eNOTIFY_CODE_NONE = 0,
	eNOTIFY_CODE_TERRITORY_BATTLE_START_BEFORE_10MINUTES,
	eNOTIFY_CODE_TERRITORY_BATTLE_START_BEFORE_20MINUTES,
	eNOTIFY_CODE_CAMPAIGN_CHANGE_START,
	eNOTIFY_CODE_ENEMY_PIT_POS_DISAPPEAR,
	eNOTIFY_CODE_MS_PVP_INFO_LOAD,
	eNOTIFY_CODE_SET_EXIT_RESERVATION,
	eNOTIFY_CODE_STOP_SELL_OTHER_THAN_SILVER,
	eNOTIFY_CODE_REMOVE_POSSIBILITY_OF_INVASION,
	eNOTIFY_CODE_CHAR_UPDATE_PVP_EVENT_POSSIBLE_EXIST,
	eNOTIFY_CODE_CHAR_UPDATE_PVP_EVENT_NOT_EXIST,
	eNOTIFY_CODE_CHAR_UPDATE_PVP_INFO_UPDATED,
	eNOTIFY_CODE_CHAR_UPDATE_PVP_INFO_NOT_UPDATED,
	eNOTIFY_CODE_MATCHING_ATTACK_WIN,
	eNOTIFY_CODE_TOO_MANY_MEMBERS,
	eNOTIFY_CODE_RECEIVE_CHATTING_BAN,
	eNOTIFY_CODE_GUILD_COLLECTION_START,
	eNOTIFY_CODE_GUILD_BEGINNER_TIME,
	eNOTIFY_CODE_BATTLE_NOT_READY,
	eNOTIFY_CODE_BATTLE_NOT_ENOUGH_ITEM,
	eNOTIFY_CODE_STOP_MOVE_TO_OTHER_SERVER_BY_WARFARE,
	eNOTIFY_CODE_NPC_ROYAL_POINT_CHANGED,
	eNOTIFY_CODE_BUY_SHOP_ITEM,
	eNOTIFY_CODE_MACRO_RESTRICT_CHAR_STATUS,
	eNOTIFY_CODE_GAMEGUARD_USER_CHECK_START,
	eNOTIFY_CODE_GAMEGUARD_USER_CHECK_STOP,
	eNOTIFY_CODE_GAMEGUARD_REQUEST_AUTH,
	eNOTIFY_CODE_PVP_MODE_REGIST_LIMIT_LEVEL,
	eNOTIFY_CODE_PVP_MODE_REGIST_LEAGUE_LEVEL,
	eNOTIFY_CODE_PVP_MODE_DONT_START_REGIST_TIME,
	eNOTIFY_CODE_PVP_MODE_DONT_SHOW_LIST_TIME,
	eNOTIFY_CODE_PVP_MODE_DONT_REGIST_ALREADY,
	eNOTIFY_CODE_PVP_MODE_BE_REGIST_ALREADY,
	eNOTIFY_CODE_FINISH_FOGCOMEBACK_BUFF_TIME,
	eNOTIFY_CODE_FINISH_EVENTWEEKEND_BUFF_TIME,
}

// Result codes of the hero move, battle skill and coupon answers; 0 is success.
public enum RESULT
{
	MOVING_HERO_ST_SUCCESS = 0,
	BATTLESKILL_ST_SUCCESS = 0,
	BATTLESKILL_ST_MONEY_LACK,
	BATTLESKILL_ST_MAXSKILLLEVEL,
	BATTLESKILL_ST_NOT_FOUND_SOLDIER,
	BATTLESKILL_ST_NOT_FOUND_ABILITY,
	BATTLESKILL_ST_INVALID_USAGE,
	COUPON_ST_SUCCESS = 0,
}

// How a character moves (GS_CHAR_MOVE_ACK MoveType).
public enum eAT2CharMoveType
{
	CMT_WARP = 0,
	CMT_MOVE_START,
	CMT_MOVE_TO_END,
	CMT_STOP,
	CMT_LOOK_AT,
	CMT_FORCE_POS,
	CMT_MOVE_TO_NEW,
}

// Result of entering the local world; a character that left it keeps moving in the main world.
public enum LOCALWORLD_IN_RESULT
{
	RESULT_SUCCESS = 0,
	RESULT_PLAYEXIT,
}

// Adventure clear conditions of the Main HUD's stamp rewards.
public enum eREWARD_CATEGORY
{
	REWARD_CATEGORY_NONE = 0,
	REWARD_CATEGORY_MOVE,
}

// Whose person info (NkCharManager.GetCharPersonInfo id).
public enum EPERSONINFO_TYPE
{
	SELF = NkCharManager.SELF,
}

// Positions of a squad in battle (the SolID/SolStatus/BattlePos arrays of the packets).
public enum eBATTLE_POSITION_NUM
{
	DEFAULT = 6,
}

// Where a soldier stands (SOLDIER_INFO.SolPosType): 1 active in the squad slots, 7 the leader.
public enum eMilitaryKind
{
	MILITARY_READY = 0,
	MILITARY_ACTIVE = 1,
	MILITARY_LEADER = 7,
}

// How a friend invitation was made (GS_FRIEND_APPLY ui8Invite_type).
public enum eFRIEND_INVITETYPE
{
	eFRIEND_INVITETYPE_NONE = 0,
	eFRIEND_INVITETYPE_REQUEST,
	eFRIEND_INVITETYPE_RECOMMEND,
}

// Kind of a battle skill's effect.
public enum E_SKILL_EFFECT_TYPE
{
	NORMAL = 0,
	TACTICS,
}

// The chat channel of the character; a user-made channel is left when the server moves the character.
public enum eCHAT_CHANNEL
{
	eCC_NORMAL = 0,
	eCC_USER,
}

// Soldier sub-data slots as the server numbers them (same numbers as GAME.eSOL_SUBDATA).
public enum SOL_SUBDATA_TYPE
{
	SOL_SUBDATA_TYPE_COMMON_FLAG = (int)GAME.eSOL_SUBDATA.ATB_COMMON_FLAG,
}

// Bits of the soldier's common flag sub-data.
public enum COMMON_FLAG : long
{
	TO_BE_PROTECTED_FROM_FACTORY_RESET = 1L << 0,
}

// Mail types of the attraction (invite) mails, which GS_MAILBOX_SEND_ACK does not announce.
public enum eATTRACT_MAIL_TYPE
{
	ATTRACT_INVITE = 1,
	ATTRACT_REFUSE = 2,
}

namespace PROTOCOL.ErrorCode
{
	public enum MessageConstant
	{
		NONE = 0,
	}
}

namespace PROTOCOL.SERVICE
{
	// The service area (market) the client is built for.
	public enum eSERVICE_AREA
	{
		eSERVICE_AREA_KOREA = 0,
		eSERVICE_AREA_GLOBAL,
	}
}
