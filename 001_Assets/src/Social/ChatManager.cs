/*
 * Every pushed line goes into its channel queue and into one shared queue of new lines, and is
 * handed to the Main HUD's ticker if that form is loaded. Each queue is capped at MAX_MSG. The
 * command box drains the new lines with GetChatMsgCount and ChatMsgDequeue, and the map drains the
 * characters' lines with GetCharChatCount and CharChatDequeue. Lines the player writes are not
 * stored here; they go to the server as GS_CHAT_REQ. The clan queue is rebuilt whole when a shard
 * request is answered.
 */
using System.Collections.Generic;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using PROTOCOL.GAME.SYS;

// The chat the player has received: the global and clan channels (the last MAX_MSG lines each, for the chat
// screen), the new lines not yet shown by the command box, and the lines said by characters on the map.
public class ChatManager
{
	/// <summary>
	/// Caps each of the global, clan and new-line queues separately: the 51st line pushed into one
	/// of them drops its oldest.
	/// </summary>
	private const int MAX_MSG = 50;

	private Queue<MainChatMsg> m_kChatMsgQueue = new Queue<MainChatMsg>();
	private Queue<MainChatMsg> m_kClanMsgQueue = new Queue<MainChatMsg>();
	/// <summary>
	/// Shared by both channels, so its 50 lines are the newest of global and clan together; unread
	/// lines beyond that are lost.
	/// </summary>
	private Queue<MainChatMsg> m_kNewMsgQueue = new Queue<MainChatMsg>();
	private Queue<CharChat> m_kCharChatQueue = new Queue<CharChat>();
	/// <summary>
	/// Keyed by room type; a later call for the same type overwrites the earlier room number.
	/// </summary>
	private Dictionary<int, int> m_kRoomUnique = new Dictionary<int, int>();

	private ChatManager()
	{
	}

	public Queue<MainChatMsg> ChatMsgQueue
	{
		get { return m_kChatMsgQueue; }
	}

	public Queue<MainChatMsg> ClanMsgQueue
	{
		get { return m_kClanMsgQueue; }
	}

	/// <summary>
	/// ("Ash", true) gives "[Ash]", but an empty name stays empty so no bare "[]" is drawn; name
	/// must not be null when bBracket is set.
	/// </summary>
	public static string GetChatNameStr(string name, bool bBracket)
	{
		if (bBracket && name.Length > 0)
		{
			return "[" + name + "]";
		}
		return name;
	}

	// the colour key of a channel's lines in the text table of colours
	public static string GetChatColorKey(CHAT_TYPE type)
	{
		// Aliases share their base value, so CHAT_TYPE_WHISPER falls under NUM (305), and LOCAL
		// and PUBLIC fall under GENERAL, which takes the default 301.
		switch (type)
		{
		case CHAT_TYPE.SYSTEM:
		case CHAT_TYPE.NTGUILD:
			return "303";
		case CHAT_TYPE.GUILD:
		case CHAT_TYPE.GUILD_SYSTEM:
		case CHAT_TYPE.GUILD_JOINED:
		case CHAT_TYPE.GUILD_LEFT:
		case CHAT_TYPE.GUILD_LINK:
		case CHAT_TYPE.GUILD_LINK_FULFILLED:
			return "304";
		case CHAT_TYPE.NUM:
		case CHAT_TYPE.WHISPER_LINK:
			return "305";
		default:
			return "301";
		}
	}

	public static void NPCTellChat(string msg)
	{
		Main_UI_SystemMessage_UGUI.ADDMessage(msg, SYSTEM_MESSAGE_TYPE.TICKER_MESSAGE);
	}

	public void SendMessage(CHAT_TYPE type, string msg)
	{
		GS_CHAT_REQ packet = new GS_CHAT_REQ();
		packet.ChatType = (int)type;
		// Copies the text into the packet's fixed char array.
		TKString.StringChar(msg, ref packet.szChatStr);
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_CHAT_REQ, packet);
	}

	public void SetRoomUnique(int type, int roomUnique)
	{
		m_kRoomUnique[type] = roomUnique;
	}

	public void PushMsg(CHAT_TYPE type, string name, long personID, string msg)
	{
		Push(m_kChatMsgQueue, NewMsg(type, name, personID, msg, string.Empty));
	}

	public void PushClanMsg(CHAT_TYPE type, string name, long personID, string msg)
	{
		Push(m_kClanMsgQueue, NewMsg(type, name, personID, msg, string.Empty));
	}

	public void PushSystemMsg(string header, string msg)
	{
		PushSystemMsg(header, msg, string.Empty);
	}

	public void PushSystemMsg(string header, string msg, string color)
	{
		// System lines carry person ID 0, with the header shown as the name.
		Push(m_kChatMsgQueue, NewMsg(CHAT_TYPE.SYSTEM, header, 0L, msg, color));
	}

	/// <summary>
	/// Both overloads keep only the soldiers; the link type, items, positions and money are
	/// dropped.
	/// </summary>
	public void PushClanLinkMsg(CHAT_TYPE type, SQUAD_LINK_TYPE linkType, string name, long personID, string msg, int solNum, ref SOLDIER_INFO[] solInfo, ref ITEM[] items, ref byte[] positions)
	{
		PushClanLink(type, name, personID, msg, solNum, solInfo);
	}

	public void PushClanLinkMsg(CHAT_TYPE type, SQUAD_LINK_TYPE linkType, string name, long personID, string msg, int solNum, ref SOLDIER_INFO[] solInfo, ref ITEM[] items, ref long[] money)
	{
		PushClanLink(type, name, personID, msg, solNum, solInfo);
	}

	// a shard request is answered: its request line leaves the clan channel
	public void RemoveClanLinkMsg(long solID)
	{
		// Keeps every line except shard requests whose first soldier has this ID, so all matching
		// requests go, while copies already in the new-line queue stay.
		Queue<MainChatMsg> kept = new Queue<MainChatMsg>();
		foreach (MainChatMsg chat in m_kClanMsgQueue)
		{
			if (chat.type != CHAT_TYPE.GUILD_LINK || chat.solInfo == null || chat.solInfo.Length == 0 || chat.solInfo[0].SolID != solID)
			{
				kept.Enqueue(chat);
			}
		}
		m_kClanMsgQueue = kept;
	}

	public int GetChatMsgCount()
	{
		return m_kNewMsgQueue.Count;
	}

	/// <summary>
	/// Throws on an empty queue; check GetChatMsgCount first.
	/// </summary>
	public MainChatMsg ChatMsgDequeue()
	{
		return m_kNewMsgQueue.Dequeue();
	}

	public void PushCharChat(NrCharBase character, string msg, CHAT_TYPE type)
	{
		CharChat chat = new CharChat();
		chat.Character = character;
		chat.msg = msg;
		chat.type = type;
		m_kCharChatQueue.Enqueue(chat);
	}

	public int GetCharChatCount()
	{
		return m_kCharChatQueue.Count;
	}

	public CharChat CharChatDequeue()
	{
		// Also throws when empty; check GetCharChatCount first.
		return m_kCharChatQueue.Dequeue();
	}

	private void PushClanLink(CHAT_TYPE type, string name, long personID, string msg, int solNum, SOLDIER_INFO[] solInfo)
	{
		MainChatMsg chat = NewMsg(type, name, personID, msg, string.Empty);
		// Copies no more than the array holds: solNum 3 with 6 entries gives 3, and a null array
		// gives 0.
		int count = solInfo == null ? 0 : System.Math.Min(solNum, solInfo.Length);
		chat.solInfo = new SOLDIER_INFO[count];
		// A null array is replaced by an empty one, so the copy of 0 entries still runs.
		System.Array.Copy(solInfo == null ? new SOLDIER_INFO[0] : solInfo, chat.solInfo, count);
		Push(m_kClanMsgQueue, chat);
	}

	private static MainChatMsg NewMsg(CHAT_TYPE type, string name, long personID, string msg, string color)
	{
		MainChatMsg chat = new MainChatMsg();
		chat.type = type;
		chat.name = name;
		chat.personID = personID;
		chat.msg = msg;
		chat.color = color;
		chat.timestamp = PublicMethod.GetCurTime();
		return chat;
	}

	private void Push(Queue<MainChatMsg> queue, MainChatMsg chat)
	{
		queue.Enqueue(chat);
		if (queue.Count > MAX_MSG)
		{
			queue.Dequeue();
		}

		m_kNewMsgQueue.Enqueue(chat);
		if (m_kNewMsgQueue.Count > MAX_MSG)
		{
			m_kNewMsgQueue.Dequeue();
		}

		// the Main HUD's ticker shows the line too
		Main_HUD_Dlg_UGUI hud = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
		if (hud != null)
		{
			hud.AddChat(chat);
		}
	}
}
