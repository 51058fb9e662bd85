// The world servers of the whole service as WS_ALL_WORLDSERVER_INFO_ACK tells them: the one the account is on,
// the one it came from, and each server's address.
public static class Global
{
	public class Client
	{
		private static Client s_kInstance = null;

		public static short m_MyWS = 0;
		public static byte m_MyCH = 0;
		public static int m_MyOriginWS = 0;
		public static short m_WorldServer_Count = 0;
		public static WorldServer_INFO[] m_WorldServer_Infos = new WorldServer_INFO[0];

		public static Client GetInstance()
		{
			if (s_kInstance == null)
			{
				s_kInstance = new Client();
			}
			return s_kInstance;
		}

		// the union (integrated) world server
		public bool Get_UnionWorldServer_Info(ref char[] szIP, ref int Port)
		{
			for (int i = 0; i < m_WorldServer_Count && i < m_WorldServer_Infos.Length; i++)
			{
				WorldServer_INFO info = m_WorldServer_Infos[i];
				if (info != null && info.i8Union != 0)
				{
					return GetAddress(info, ref szIP, ref Port);
				}
			}
			return false;
		}

		public bool Get_WorldServer_InfoFromID(int nSVID, ref char[] szIP, ref int Port)
		{
			for (int i = 0; i < m_WorldServer_Count && i < m_WorldServer_Infos.Length; i++)
			{
				WorldServer_INFO info = m_WorldServer_Infos[i];
				if (info != null && info.i32SVID == nSVID)
				{
					return GetAddress(info, ref szIP, ref Port);
				}
			}
			return false;
		}

		private static bool GetAddress(WorldServer_INFO info, ref char[] szIP, ref int Port)
		{
			TKString.StringChar(TKString.NEWString(info.szIP), ref szIP);
			Port = info.i32Port;
			return true;
		}
	}
}
