// Packet ids under another spelling the code uses; values are those of eGAME_PACKET_ID / eWORLD_PACKET_ID.

namespace PROTOCOL.WORLD.ID
{
	public enum WORLD_ID
	{
		eWORLD_CHANGE_CHAR_NAME_REQ = 16777219,
	}
}
