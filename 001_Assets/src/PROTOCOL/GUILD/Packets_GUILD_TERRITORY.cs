// Packet and data structs of the game protocol: fields in wire order (see PROTOCOL.NkPacketSerializer).
using System;
using System.Collections.Generic;
using PROTOCOL;

namespace PROTOCOL.GUILD.TERRITORY
{
	[Serializable]
	public class GS_BARONNODE_LEADER_ROSTER_OPT_OUT_REQ
	{
		public long i64BaronNodeID;
		public long[] i64TargetPersonIDs = new long[6];
		public byte[] i8OptOutValues = new byte[6];
	}

	[Serializable]
	public class GS_BARONNODE_NEWGUILD_ROSTERCLOSE_REQ
	{
	}
}
