// Packet and data structs of the game protocol: fields in wire order (see PROTOCOL.NkPacketSerializer).
using System;
using System.Collections.Generic;
using PROTOCOL;

namespace PROTOCOL.SERVER
{
	[Serializable]
	public class GS_BATTLE_SIMULATION_OPEN_REQ
	{
		public int nCategoryID;
		public int nChapterID;
		public int nMissionID;
	}
}
