// Packet ids under another spelling the code uses; values are those of eGAME_PACKET_ID / eWORLD_PACKET_ID.

namespace PROTOCOL.WORLD
{
	public enum WORLD_PACKET_ID
	{
		WS_CHANGE_CHAR_NAME_REQ = 16777219,
	}
}
