// Packet and data structs of the game protocol: fields in wire order (see PROTOCOL.NkPacketSerializer).
using System;
using System.Collections.Generic;
using PROTOCOL;

namespace PROTOCOL.GAME.SYS
{
	[Serializable]
	public class GS_CHAT_REQ
	{
		public int ChatType;
		public long[] SolID = new long[6];
		public int SolNum;
		public char[] szChatStr = new char[0];
	}
}
