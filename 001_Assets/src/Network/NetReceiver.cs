using System;

namespace PROTOCOL
{
	public delegate int ReceiveFunction(byte[] btBuffer, int index, PacketHeader header);

	// The receive loop: the bootstrap pumps Update() once a frame; each received packet goes to the receive
	// function (NrReceiveGame.Receive_GamePacket once NrReceiveGame.RegisterReceivePacketFunction has run).
	public static class NetReceiver
	{
		private static ReceiveFunction s_kReceiveFunction;

		public static void SetReceiveFunction(ReceiveFunction kFunction)
		{
			s_kReceiveFunction = kFunction;
		}

		public static int Update()
		{
			return BaseNet_Login.GetInstance().Update() + BaseNet_Game.GetInstance().Update();
		}

		public static void Dispatch(PacketHeader header, byte[] body)
		{
			if (s_kReceiveFunction == null)
			{
				Console.WriteLine("NetReceiver: no receive function, packet " + header.type + " dropped");
				return;
			}
			try
			{
				int read = s_kReceiveFunction(body, 0, header);
				if (read != body.Length && read != 0)
				{
					Console.WriteLine("NetReceiver: packet " + header.type + " handler read " + read + " of " + body.Length + " bytes");
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("NetReceiver: packet " + header.type + " handler failed: " + ex);
			}
		}
	}
}
