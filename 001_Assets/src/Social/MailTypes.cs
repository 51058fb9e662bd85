// Mail kinds: the inbox (eMAIL_TYPE) and the message screen (GAME.eMAIL_TYPE) read the same i32MailType and name
// the same numbers two ways. The gacha auction's mails open its side panel, which reads 158 as a lost bid, 159 as won.
public enum eMAIL_TYPE
{
	eMAIL_NONE = 0,
	MAIL_FRIEND = 1,
	MAIL_CLAN_INVITE = 2,
	MAIL_CLAN_APPLICATION = 3,
	MAIL_FRIEND_INVITE = 4,
	MAIL_GM_ANNOUNCE = 5,
	MAIL_ACHIEVEMENT = 6,
	MAIL_QUEST = 9,
	eMAIL_GACHA = 159,
	eMAIL_AUCTION = 158,
	eMAIL_GUILDEMBLEM_GIFT = 13,
}

// GS_MAILBOX_TAKE_REQ.i8Accept: 0 decline / claim, 1 accept, 2 delete
public enum MAIL_RESPONSE
{
	/// <summary>
	/// OnMessageDelete and OnMessageClaim both send RESPONSE_DECLINE's value. Clan accept sends
	/// RESPONSE_ACCEPT's value.
	/// </summary>
	RESPONSE_DECLINE = 0,
	RESPONSE_ACCEPT = 1,
	RESPONSE_DELETE = 2,
}

// LOOT_TABLE_AMOUNT_INFO.i8ItemType
public enum NrPropertyType
{
	ITEM = 1,
	CHAR = 2,
	CARD = 3,
	PATCH = 4,
}

namespace GAME
{
	/// <summary>
	/// Values with no member here, such as 3, 158 or 159, take the default branch of
	/// MailMessageDlg_UGUI.SetData.
	/// </summary>
	public enum eMAIL_TYPE
	{
		NONE = 0,
		NORMALLETTER = 1,
		GUILD = 2,
		MANAGER = 4,
		NORMALADMIN = 5,
		NORMALADMIN_VITALUP = 6,
		NORMALADMIN_ITEMMALL = 7,
		NORMALADMIN_PRODUCTION = 8,
		QUEST_ADMIN = 9,
		HQRETIRE = 10,
	}

	// GS_MAILBOX_SEND_REQ.nRecvType
	public enum EmMAIL_RECV_TYPE
	{
		EMMAIL_REV_SINGLE = 0,
		EMMAIL_REV_GUILD = 1,
	}

	// GS_MAILBOX_SEND_REQ.nPosType: the inventory slot of an attached item (none)
	public enum EmPOSITION
	{
		POS_NULL = 0,
	}

	public enum FixedData
	{
		// a letter to a player costs nothing
		MAIL_NORMAL_FEE = 0,
	}
}
