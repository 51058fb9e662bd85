// Packet and data structs of the game protocol: fields in wire order (see PROTOCOL.NkPacketSerializer).
using System;
using System.Collections.Generic;
using PROTOCOL;

namespace PROTOCOL.WORLD
{
	[Serializable]
	public class WS_CHANGE_CHAR_NAME_REQ
	{
		public long nPersonID;
		public char[] szChangeName = new char[0];
		public char[] szCharName = new char[0];
	}
}
