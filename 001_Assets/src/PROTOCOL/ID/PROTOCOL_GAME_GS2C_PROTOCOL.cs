// Packet ids under another spelling the code uses; values are those of eGAME_PACKET_ID.

namespace PROTOCOL.GAME
{
	public enum GS2C_PROTOCOL
	{
		GS_NEWGUILD_MEMBER_JOIN_REQ = 18312,
	}
}
