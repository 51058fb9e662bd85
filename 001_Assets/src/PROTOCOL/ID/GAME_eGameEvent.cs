// Packet ids under another spelling the code uses; values are those of eGAME_PACKET_ID.

namespace GAME
{
	public enum eGameEvent
	{
		ACHIEVEMENT_DAILY_REQ = 146,
	}
}
