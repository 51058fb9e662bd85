// Packet ids under another spelling the code uses; values are those of eGAME_PACKET_ID / eWORLD_PACKET_ID.

namespace PROTOCOL.USER.ID
{
	public enum eUSER_PACKET_ID
	{
		GS_INFIBATTLE_MATCH_REQ = 215,
	}
}
