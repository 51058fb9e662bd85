// Packet and data structs of the game protocol: fields in wire order (see PROTOCOL.NkPacketSerializer).
using System;
using System.Collections.Generic;
using PROTOCOL;

namespace PROTOCOL.BASE
{
	[Serializable]
	public class GS_BASE_ENTITY_NFY
	{
		public int nEntityCount;
	}
}
