// Packet ids under another spelling the code uses; values are those of eGAME_PACKET_ID.

namespace GAME
{
	public enum NkOpcode
	{
		GS_MAILBOX_SEND_REQ = 310,
	}
}
