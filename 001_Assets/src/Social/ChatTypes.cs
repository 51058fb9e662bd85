using GAME;

// Chat channels; the numbers are the ChatType the server and GS_CHAT_REQ use (0 global, 1 clan, 8 shard request).
public enum CHAT_TYPE
{
	GENERAL = 0,
	GUILD = 1,
	SYSTEM = 2,
	GUILD_SYSTEM = 3,
	GUILD_JOINED = 4,
	GUILD_LEFT = 5,
	NTGUILD = 6,
	NPC = 7,
	GUILD_LINK = 8,
	GUILD_LINK_FULFILLED = 9,
	WHISPER_LINK = 10,
	SQUAD = 11,
	ITEM = 12,
	NEED_ITEM = 13,
	BABELPARTY = 14,
	GM_COMMAND = 15,
	NUM = 16,

	CT_NORMAL = GENERAL,
	CHAT_TYPE_GENERAL = GENERAL,
	LOCAL = GENERAL,
	PUBLIC = GENERAL,
	CHAT_TYPE_WHISPER = NUM,
}

public enum eChatRoomType
{
	eChatRoomType_GLOBAL = 0,
	eChatRoomType_CLAN,
	eChatRoomType_WHISPER,
}

public enum SQUAD_LINK_TYPE
{
	NONE = 0,
	SOLDIER,
	SQUAD,
}

// One line of chat as the chat screens and the HUD show it.
public class MainChatMsg
{
	public CHAT_TYPE type;
	public string name = string.Empty;
	public string msg = string.Empty;
	public string color = string.Empty;
	public long personID;
	public long timestamp;
	public SOLDIER_INFO[] solInfo;
}

// A line said by a character on the map (its speech balloon).
public class CharChat
{
	public NrCharBase Character;
	public string msg = string.Empty;
	public CHAT_TYPE type;
}
