// Packet ids under another spelling the code uses; values are those of eGAME_PACKET_ID / eWORLD_PACKET_ID.

namespace PROTOCOL.GAME.ID
{
	public enum ePACKET_ID
	{
		GS_MAILBOX_SEND_REQ = 310,
		GS_NEWGUILD_EMBLEM_UNLOCKS_GET_REQ = 18360,
	}
}
