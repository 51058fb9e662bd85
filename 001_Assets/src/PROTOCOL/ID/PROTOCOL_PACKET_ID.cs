// Packet ids under another spelling the code uses; values are those of eGAME_PACKET_ID / eWORLD_PACKET_ID.

namespace PROTOCOL
{
	public enum PACKET_ID
	{
		GS_VEHICLE_POP_NFY = 456,
	}
}
