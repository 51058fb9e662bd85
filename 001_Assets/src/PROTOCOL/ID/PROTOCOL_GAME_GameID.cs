// Packet ids under another spelling the code uses; values are those of eGAME_PACKET_ID.

namespace PROTOCOL.GAME
{
	public enum GameID
	{
		BARONNODE_LEADER_ROSTER_OPT_OUT_REQ = 21,
		BARONNODE_NEWGUILD_ROSTERCLOSE_REQ = 22,
		BARONNODE_NEWGUILD_ROSTERSET_REQ = 24,
	}
}
