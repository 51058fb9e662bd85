using GAME;

// One clan chat line of GS_NEWGUILD_CHAT_NFY (follows the packet; fields in wire order).
public class NewGuildChatInfo
{
	public int ChatType;
	public int SquadLinkType;
	public long SenderPersonID;
	public char[] SenderName = new char[0];
	public char[] Msg = new char[0];
	public long timestamp;
	public SOLDIER_INFO solInfo = new SOLDIER_INFO();
}
