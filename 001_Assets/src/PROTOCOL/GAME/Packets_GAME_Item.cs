// Packet and data structs of the game protocol: fields in wire order (see PROTOCOL.NkPacketSerializer).
using System;
using System.Collections.Generic;
using PROTOCOL;

namespace PROTOCOL.GAME.Item
{
	[Serializable]
	public class GS_LOAD_COMPLETED_REQ
	{
		public int Status;
	}
}
