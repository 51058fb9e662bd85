using System;

// Records that the packet handlers read after a packet's header (kDeserializePacket.GetPacket<T>()).

// one world server of WS_ALL_WORLDSERVER_INFO_ACK
[Serializable]
public class WorldServer_INFO
{
	public int i32SVID;
	/// <summary>
	/// The char arrays start empty, never null, so an unfilled record reads as empty text.
	/// </summary>
	public char[] szName = new char[0];
	public char[] szWorldType = new char[0];
	public char[] szIP = new char[0];
	public int i32Port;
	public sbyte i8Union;
}

// the new durability of one equipped item (GS_SOLDIER_EQUIPITEM_DURA_NFY)
[Serializable]
public class NkItemDuration
{
	public long m_nSolID;
	public long m_nItemID;
	public int m_nItemDuration;
}

// body of GS_COMMUNITY_MESSAGE_ACK byMessageType 0
[Serializable]
public class GS_COMMUNITY_MESSAGE_LevelUP
{
	public byte ui8Level;
}

[Serializable]
public class StoryChat_Info
{
	/// <summary>
	/// A chat entry; comments and likes refer back to it through nStoryChatID.
	/// </summary>
	public long nStoryChatID;
	public long i64PersonID;
	public char[] szName = new char[0];
	public char[] szMessage = new char[0];
	public long i64Time;
}

[Serializable]
public class StoryComment_Info
{
	public long nStoryCommentID;
	/// <summary>
	/// Links the comment to its StoryChat_Info entry.
	/// </summary>
	public long nStoryChatID;
	public long i64PersonID;
	public char[] szName = new char[0];
	public char[] szComment = new char[0];
}

[Serializable]
public class StoryChatLike_Info
{
	/// <summary>
	/// One like per chat and person pair as sent.
	/// </summary>
	public long nStoryChatID;
	public long i64PersonID;
}

// one resource of the resource report mail (mail type 30001): earned, vault full, capacity
public class ResourceReportData
{
	public int m_earned;
	public bool m_vault_full;
	public int m_capacity;
}

// asks whether the player's push notifications are on (answer GS_PUSH_NOTIFS_GET_ENABLED_ACK)
[Serializable]
public class GS_PUSH_NOTIFS_GET_ENABLED_REQ
{
}
