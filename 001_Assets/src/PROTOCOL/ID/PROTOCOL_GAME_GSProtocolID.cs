// Packet ids under another spelling the code uses; values are those of eGAME_PACKET_ID.

namespace PROTOCOL.GAME
{
	public enum GSProtocolID
	{
		GS_SOLDIER_ENHANCE_REQ = 415,
	}
}
