// Packet and data structs of the game protocol: fields in wire order (see PROTOCOL.NkPacketSerializer).
using System;
using System.Collections.Generic;
using PROTOCOL;

namespace PROTOCOL.GUILD
{
	[Serializable]
	public class GS_BARONNODE_SET_ROSTER_REQ
	{
		public long i64BaronNodeID;
		public long[] i64MemberPersonIDs = new long[6];
	}
}
