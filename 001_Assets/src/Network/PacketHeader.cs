using System;

namespace PROTOCOL
{
	// Header in front of every packet: total size (header included), packet id, and the sender's sequence number.
	public class PacketHeader
	{
		public const int SIZE = 16;

		public int size;

		public int type;

		public long sequence;

		public static PacketHeader Read(byte[] data, int index)
		{
			PacketHeader header = new PacketHeader();
			header.size = BitConverter.ToInt32(data, index);
			header.type = BitConverter.ToInt32(data, index + 4);
			header.sequence = BitConverter.ToInt64(data, index + 8);
			return header;
		}

		public void Write(byte[] data, int index)
		{
			Buffer.BlockCopy(BitConverter.GetBytes(size), 0, data, index, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(type), 0, data, index + 4, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(sequence), 0, data, index + 8, 8);
		}
	}
}
