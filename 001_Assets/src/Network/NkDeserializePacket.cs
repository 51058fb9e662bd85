using System;

namespace PROTOCOL
{
	// Reads the structs of one received packet body one after the other.
	public class NkDeserializePacket
	{
		private byte[] m_btBuffer;

		private int m_nStart;

		private int m_nPos;

		private int m_nEnd;

		private bool m_bShort;

		public NkDeserializePacket(byte[] btBuffer, int index)
		{
			m_btBuffer = btBuffer;
			m_nStart = index;
			m_nPos = index;
			m_nEnd = btBuffer.Length;
		}

		// bytes of the body read so far
		public int TotalReadByte
		{
			get
			{
				return m_nPos - m_nStart;
			}
		}

		// true once a struct was cut off by the end of the packet (its missing fields keep their defaults)
		public bool IsShort
		{
			get
			{
				return m_bShort;
			}
		}

		public T GetPacket<T>() where T : new()
		{
			object packet = new T();
			if (!NkPacketSerializer.Read(m_btBuffer, ref m_nPos, m_nEnd, typeof(T), ref packet))
			{
				if (!m_bShort)
				{
					Console.WriteLine("NkDeserializePacket: packet shorter than " + typeof(T).Name + " (" + TotalReadByte + " bytes)");
				}
				m_bShort = true;
			}
			return (T)packet;
		}
	}
}
