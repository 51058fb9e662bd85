// Packet ids under another spelling the code uses; values are those of eGAME_PACKET_ID / eWORLD_PACKET_ID.

namespace PACKETID
{
	public enum ePACKET_ID
	{
		GS_WORLDMAP_TERRITORY_CONDENSED_INFO_REQ = 472,
		GS_WORLDMAP_TERRITORY_MOVE_REQ = 482,
	}
}
