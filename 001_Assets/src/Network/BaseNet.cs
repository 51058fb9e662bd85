using System;
using System.Net.Sockets;

namespace PROTOCOL
{
	// One TCP connection to a server: connects, sends whole packets, and, when pumped, cuts the received bytes
	// into packets and hands each to NetReceiver.
	public abstract class BaseNet
	{
		private TcpClient m_kClient;

		private NetworkStream m_kStream;

		private byte[] m_btRecv = new byte[65536];

		private int m_nRecvLength;

		protected string m_strIP = string.Empty;

		protected int m_nPort;

		// called when the server closes the connection (not on Quit)
		public Action m_kOnLost;

		public void SetServerIPandPort(string strIP, int nPort)
		{
			m_strIP = strIP;
			m_nPort = nPort;
		}

		public bool ConnectServer()
		{
			Quit();
			try
			{
				m_kClient = new TcpClient();
				m_kClient.NoDelay = true;
				m_kClient.Connect(m_strIP, m_nPort);
				m_kStream = m_kClient.GetStream();
				m_nRecvLength = 0;
				return true;
			}
			catch (SocketException ex)
			{
				Console.WriteLine(GetType().Name + ": cannot connect to " + m_strIP + ":" + m_nPort + " (" + ex.Message + ")");
				Quit();
				return false;
			}
		}

		public bool IsConnected()
		{
			return m_kClient != null && m_kClient.Connected;
		}

		// closes the connection
		public void Quit()
		{
			if (m_kClient != null)
			{
				m_kClient.Close();
			}
			m_kClient = null;
			m_kStream = null;
			m_nRecvLength = 0;
		}

		public bool Send(byte[] data)
		{
			if (!IsConnected())
			{
				return false;
			}
			try
			{
				m_kStream.Write(data, 0, data.Length);
				return true;
			}
			catch (Exception ex)
			{
				Console.WriteLine(GetType().Name + ": send failed (" + ex.Message + ")");
				Quit();
				return false;
			}
		}

		// Reads what has arrived and dispatches every complete packet; returns the number dispatched.
		public int Update()
		{
			if (!IsConnected())
			{
				return 0;
			}
			try
			{
				// readable with nothing to read (asked in this order, so that data coming in between is not taken
				// for it): the server closed the connection
				if (m_kClient.Client.Poll(0, SelectMode.SelectRead) && m_kClient.Available == 0)
				{
					Console.WriteLine(GetType().Name + ": the server closed the connection");
					Quit();
					if (m_kOnLost != null)
					{
						m_kOnLost();
					}
					return 0;
				}
				while (m_kClient != null && m_kClient.Available > 0)
				{
					if (m_nRecvLength == m_btRecv.Length)
					{
						Array.Resize(ref m_btRecv, m_btRecv.Length * 2);
					}
					int read = m_kStream.Read(m_btRecv, m_nRecvLength, m_btRecv.Length - m_nRecvLength);
					if (read <= 0)
					{
						break;
					}
					m_nRecvLength += read;
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(GetType().Name + ": receive failed (" + ex.Message + ")");
				Quit();
				return 0;
			}
			int count = 0;
			int pos = 0;
			// a handler may close or connect this connection again: the bytes left are then no longer its own
			TcpClient client = m_kClient;
			while (m_nRecvLength - pos >= PacketHeader.SIZE)
			{
				PacketHeader header = PacketHeader.Read(m_btRecv, pos);
				if (header.size < PacketHeader.SIZE)
				{
					Console.WriteLine(GetType().Name + ": bad packet size " + header.size + ", connection closed");
					Quit();
					return count;
				}
				if (m_nRecvLength - pos < header.size)
				{
					break;
				}
				byte[] body = new byte[header.size - PacketHeader.SIZE];
				Buffer.BlockCopy(m_btRecv, pos + PacketHeader.SIZE, body, 0, body.Length);
				pos += header.size;
				NetReceiver.Dispatch(header, body);
				count++;
				if (m_kClient != client)
				{
					return count;
				}
			}
			Buffer.BlockCopy(m_btRecv, pos, m_btRecv, 0, m_nRecvLength - pos);
			m_nRecvLength -= pos;
			return count;
		}
	}

	// connection to the login (world) server
	public class BaseNet_Login : BaseNet
	{
		private static BaseNet_Login s_kInstance;

		public static BaseNet_Login GetInstance()
		{
			if (s_kInstance == null)
			{
				s_kInstance = new BaseNet_Login();
				NetSettings.Load();
				s_kInstance.SetServerIPandPort(NetSettings.LoginHost, NetSettings.LoginPort);
			}
			return s_kInstance;
		}
	}

	// connection to the game server
	public class BaseNet_Game : BaseNet
	{
		private static BaseNet_Game s_kInstance;

		// set while a battle replay is being recorded (read by the replay manager)
		public bool m_bSavePacket;

		public static BaseNet_Game GetInstance()
		{
			if (s_kInstance == null)
			{
				s_kInstance = new BaseNet_Game();
				NetSettings.Load();
				s_kInstance.SetServerIPandPort(NetSettings.GameHost, NetSettings.GamePort);
			}
			return s_kInstance;
		}
	}
}
