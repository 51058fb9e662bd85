using System.Collections.Generic;
using GAME;

// One person in a whisper room.
public class WhisperUser
{
	public long m_PersonID;
	public string m_strName = string.Empty;
	public int m_nPlayerState;
	public int m_nFaceCharKind;
	public sbyte m_i8ChatState;
}

// A private chat room: its members and its lines.
public class WhisperRoom
{
	private const int MAX_MSG = 50;

	private Dictionary<long, WhisperUser> m_kUsers = new Dictionary<long, WhisperUser>();
	private List<MainChatMsg> m_kMsgs = new List<MainChatMsg>();

	public Dictionary<long, WhisperUser> GetUsers()
	{
		return m_kUsers;
	}

	public List<MainChatMsg> GetMsgs()
	{
		return m_kMsgs;
	}

	public void AddMsg(MainChatMsg msg)
	{
		m_kMsgs.Add(msg);
		if (m_kMsgs.Count > MAX_MSG)
		{
			m_kMsgs.RemoveAt(0);
		}
	}
}

// The player's whisper rooms, filled by the GS_CHAT_*_NFY / GS_WHISPER_* packets.
public class WhisperManager
{
	private Dictionary<int, WhisperRoom> m_kRooms = new Dictionary<int, WhisperRoom>();
	private int m_nCurrentRoom = -1;

	// the player asked for this room (an invite of our own is not asked about again)
	public bool MySendRequest;

	// the whisper window was closed by the player (a new member does not reopen it)
	public bool WindowClose;

	private WhisperManager()
	{
	}

	public int CurrentRoom
	{
		get { return m_nCurrentRoom; }
	}

	public WhisperRoom GetRoom(int nRoomUnique)
	{
		WhisperRoom room;
		m_kRooms.TryGetValue(nRoomUnique, out room);
		return room;
	}

	public void AddUser(int nRoomUnique, long personID, string name, int playerState, int faceCharKind, int request)
	{
		WhisperRoom room = GetRoom(nRoomUnique);
		if (room == null)
		{
			room = new WhisperRoom();
			m_kRooms.Add(nRoomUnique, room);
		}

		WhisperUser user = new WhisperUser();
		user.m_PersonID = personID;
		user.m_strName = name;
		user.m_nPlayerState = playerState;
		user.m_nFaceCharKind = faceCharKind;
		room.GetUsers()[personID] = user;
	}

	public void DelUser(int nRoomUnique, long personID)
	{
		WhisperRoom room = GetRoom(nRoomUnique);
		if (room != null)
		{
			room.GetUsers().Remove(personID);
		}
	}

	public void DelRoom(int nRoomUnique)
	{
		m_kRooms.Remove(nRoomUnique);
		if (m_nCurrentRoom == nRoomUnique)
		{
			m_nCurrentRoom = -1;
		}
	}

	public void ChangeRoom(int nRoomUnique)
	{
		if (m_kRooms.ContainsKey(nRoomUnique))
		{
			m_nCurrentRoom = nRoomUnique;
		}
	}

	// whispers are shown on the chat screen
	public void ShowWhisperDlg()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CHAT_DLG);
	}

	// the chat screen draws no whisper room (ChatDlg_UGUI.WhisperRefresh is empty): nothing to redraw
	public void UpdateDlg(int nRoomUnique)
	{
	}

	public void SetUserStateChange(long personID, int nRoomUnique, sbyte i8ChatState)
	{
		WhisperRoom room = GetRoom(nRoomUnique);
		WhisperUser user;
		if (room != null && room.GetUsers().TryGetValue(personID, out user))
		{
			user.m_i8ChatState = i8ChatState;
		}
	}

	public void PushText(int nRoomUnique, string name, long personID, string msg, int color, bool bSystem)
	{
		WhisperRoom room = GetRoom(nRoomUnique);
		if (room == null)
		{
			return;
		}

		MainChatMsg chat = new MainChatMsg();
		chat.type = bSystem ? CHAT_TYPE.SYSTEM : CHAT_TYPE.NUM;
		chat.name = name;
		chat.personID = personID;
		chat.msg = msg;
		chat.color = color.ToString();
		chat.timestamp = PROTOCOL.PublicMethod.GetCurTime();
		room.AddMsg(chat);
	}

	public void PushLink(int nRoomUnique, SQUAD_LINK_TYPE linkType, string name, long personID, string msg, short solNum, ref SOLDIER_INFO[] solInfo, ref ITEM[] items, ref byte[] positions)
	{
		WhisperRoom room = GetRoom(nRoomUnique);
		if (room == null)
		{
			return;
		}

		MainChatMsg chat = new MainChatMsg();
		chat.type = CHAT_TYPE.WHISPER_LINK;
		chat.name = name;
		chat.personID = personID;
		chat.msg = msg;
		chat.timestamp = PROTOCOL.PublicMethod.GetCurTime();
		int count = solInfo == null ? 0 : System.Math.Min(solNum, solInfo.Length);
		chat.solInfo = new SOLDIER_INFO[count];
		if (count > 0)
		{
			System.Array.Copy(solInfo, chat.solInfo, count);
		}
		room.AddMsg(chat);
	}

	// the answers to a GS_WHISPER_INVITE_ACK box: a yes lets the room's window open, a no keeps it closed
	public void WhisperApplyYesDelegate(object obj)
	{
		WindowClose = false;
	}

	public void WhisperApplyNoDelegate(object obj)
	{
		WindowClose = true;
	}
}
