using System;
using System.Collections.Generic;

namespace PROTOCOL
{
	// Sends packets to the server: world ids (from 16777217) to the login connection, game ids to the game
	// connection (each falls back to the other one when its own is not open). Game packets that cannot be sent
	// are cached until FlushQueue (after a relogin) or RemoveMessagefromCache.
	public class SendPacket
	{
		public const int WORLD_PACKET_ID_BASE = 16777216;

		private static SendPacket s_kInstance;

		private long m_nSequence;

		private List<KeyValuePair<long, byte[]>> m_kCache = new List<KeyValuePair<long, byte[]>>();

		private byte m_nEncryptKey1;

		private byte m_nEncryptKey2;

		private bool m_bEncrypt;

		public static SendPacket GetInstance()
		{
			if (s_kInstance == null)
			{
				s_kInstance = new SendPacket();
			}
			return s_kInstance;
		}

		// a request without a body
		public void SendObject(int type)
		{
			SendObject(type, null);
		}

		public void SendObject(Enum type, object packet)
		{
			SendObject(Convert.ToInt32(type), packet);
		}

		public void SendObject(int type, object packet)
		{
			m_nSequence++;
			byte[] data = NkPacketSerializer.MakePacket(type, m_nSequence, NkPacketSerializer.Serialize(packet));
			if (!Send(type, data) && type < WORLD_PACKET_ID_BASE)
			{
				m_kCache.Add(new KeyValuePair<long, byte[]>(m_nSequence, data));
			}
		}

		// Keys the server gives for encrypting what the client sends; the stand-in server speaks plain packets,
		// so packets stay plain unless bEncrypt asks otherwise.
		public void SetEncryptKey(byte nKey1, byte nKey2, bool bEncrypt)
		{
			m_nEncryptKey1 = nKey1;
			m_nEncryptKey2 = nKey2;
			m_bEncrypt = bEncrypt;
		}

		public int GetNumCachedMessages()
		{
			return m_kCache.Count;
		}

		// the server has the messages up to this sequence number
		public void RemoveMessagefromCache(long i64SequenceID)
		{
			m_kCache.RemoveAll(item => item.Key <= i64SequenceID);
		}

		public void FlushQueue()
		{
			List<KeyValuePair<long, byte[]>> cache = m_kCache;
			m_kCache = new List<KeyValuePair<long, byte[]>>();
			foreach (KeyValuePair<long, byte[]> item in cache)
			{
				if (!Send(PacketHeader.Read(item.Value, 0).type, item.Value))
				{
					m_kCache.Add(item);
				}
			}
		}

		private bool Send(int type, byte[] data)
		{
			if (m_bEncrypt)
			{
				data = Encrypt(data);
			}
			BaseNet first = type >= WORLD_PACKET_ID_BASE ? (BaseNet)BaseNet_Login.GetInstance() : BaseNet_Game.GetInstance();
			BaseNet second = type >= WORLD_PACKET_ID_BASE ? (BaseNet)BaseNet_Game.GetInstance() : BaseNet_Login.GetInstance();
			if (first.Send(data) || second.Send(data))
			{
				return true;
			}
			Console.WriteLine("SendPacket: not connected, packet " + type + " not sent");
			return false;
		}

		// the body xor a key stream starting at key 1 and stepping by key 2
		private byte[] Encrypt(byte[] data)
		{
			byte[] result = (byte[])data.Clone();
			byte key = m_nEncryptKey1;
			for (int i = PacketHeader.SIZE; i < result.Length; i++)
			{
				result[i] ^= key;
				key += m_nEncryptKey2;
			}
			return result;
		}
	}
}
