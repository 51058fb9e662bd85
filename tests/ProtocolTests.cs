using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using ServerStandIn;
using Xunit;

namespace Tests
{
	// The protocol through the real classes: SendPacket / BaseNet_Game / NetReceiver against the in-process server stand-in.
	[Collection("Engine")]
	public class ProtocolTests : IDisposable
	{
		private const string REPLIES =
			"on GS_FRIEND_APPLY_REQ\n" +
			"GS_NOTICE_NFY Msg=\"Server restarts soon\" szTextColor=FF0000\n" +
			"on GS_AUTH_SESSION_REQ\n" +
			"21100\n" +
			"+ GS_FRIEND_APPLY_REQ i32WorldID=9 name=Bob\n" +
			"GS_NOTICE_NFY Msg=after\n";

		private readonly GameServerStandIn m_kServer;

		/// <summary>
		/// Holds the name and packet of each received packet in arrival order. The packet is null
		/// for everything except GS_NOTICE_NFY.
		/// </summary>
		private readonly List<KeyValuePair<string, object>> m_kReceived = new List<KeyValuePair<string, object>>();

		public ProtocolTests()
		{
			m_kServer = new GameServerStandIn(REPLIES, null, TextWriter.Null);
			m_kServer.Start(0, 0, 0);
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_kServer.GamePort);
			// From here on, received game packets go to Receive. Dispose sets the function back to
			// null.
			NetReceiver.SetReceiveFunction(Receive);
		}

		public void Dispose()
		{
			BaseNet_Game.GetInstance().Quit();
			NetReceiver.SetReceiveFunction(null);
			m_kServer.Stop();
		}

		// stands where NrReceiveGame.Receive_GamePacket goes: the handler is the one named like the id
		private int Receive(byte[] btBuffer, int index, PacketHeader header)
		{
			// Enum.GetName returns null for an id the enum does not define, so such a packet is
			// keyed by its number, for example "21100".
			string name = Enum.GetName(typeof(eGAME_PACKET_ID), header.type);
			NkDeserializePacket reader = new NkDeserializePacket(btBuffer, index);
			object packet = name == "GS_NOTICE_NFY" ? reader.GetPacket<GS_NOTICE_NFY>() : null;
			m_kReceived.Add(new KeyValuePair<string, object>(name ?? header.type.ToString(), packet));
			return reader.TotalReadByte;
		}

		/// <summary>
		/// Each round runs NetReceiver.Update, which hands received packets to Receive, then sleeps
		/// 5 ms. After 5 seconds the assertion fails the test.
		/// </summary>
		private static void WaitFor(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
				NetReceiver.Update();
				System.Threading.Thread.Sleep(5);
			}
		}

		[Fact]
		public void RequestReachesServerDecoded_AndItsReplyReachesTheHandlerByName()
		{
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
			GS_FRIEND_APPLY_REQ req = new GS_FRIEND_APPLY_REQ();
			req.i32WorldID = 3;
			TKString.StringChar("Alice", ref req.name);
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_FRIEND_APPLY_REQ, req);

			WaitFor(() => m_kReceived.Count == 1);
			ReceivedRequest got = m_kServer.GetRequests().Single();
			Assert.Equal("GS_FRIEND_APPLY_REQ", got.Name);
			Assert.Equal(3, ((GS_FRIEND_APPLY_REQ)got.Packet).i32WorldID);
			Assert.Equal("Alice", TKString.NEWString(((GS_FRIEND_APPLY_REQ)got.Packet).name));
			Assert.Equal("GS_NOTICE_NFY", m_kReceived[0].Key);
			GS_NOTICE_NFY notice = (GS_NOTICE_NFY)m_kReceived[0].Value;
			Assert.Equal("Server restarts soon", TKString.NEWString(notice.Msg));
			Assert.Equal("FF0000", TKString.NEWString(notice.szTextColor));
		}

		[Fact]
		public void IdSpelledTwoWays_ReachesTheNameOfItsHandler()
		{
			Assert.Equal((int)eGAME_PACKET_ID.GS_AUTH_SESSION_REQ, (int)eGAME_PACKET_ID.PID_GS_AUTH_SESSION_REQ);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
			GS_AUTH_SESSION_REQ req = new GS_AUTH_SESSION_REQ();
			req.PersonID = 1234567890123L;
			req.nMode = 200;
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.PID_GS_AUTH_SESSION_REQ, req);
			WaitFor(() => m_kServer.GetRequests().Count == 1);
			ReceivedRequest got = m_kServer.GetRequests()[0];
			Assert.Equal("GS_AUTH_SESSION_REQ", got.Name);
			Assert.Equal(1234567890123L, ((GS_AUTH_SESSION_REQ)got.Packet).PersonID);

			// the receive side looks handlers up with Enum.GetName: no second spelling hides a handler's name
			foreach (string name in Enum.GetNames(typeof(eGAME_PACKET_ID)).Where(n => n.StartsWith("GS_") && !n.EndsWith("_REQ")))
			{
				// Round-trips each name through its value. If another name shares that value,
				// GetName may return the other name and the check fails.
				Assert.Equal(name, Enum.GetName(typeof(eGAME_PACKET_ID), Enum.Parse(typeof(eGAME_PACKET_ID), name)));
			}
			Assert.Equal(18339, (int)eGAME_PACKET_ID.GS_NEWGUILD_BOSS_OPENROOM_REQ);
			Assert.Equal(18312, (int)eGAME_PACKET_ID.GS_NEWGUILD_MEMBER_JOIN_REQ);
			Assert.Equal(16777256, (int)PROTOCOL.WORLD.ID.eWORLD_PACKET_ID.WS_CHARLIST_REQ);
		}

		[Fact]
		public void UnknownId_IsSkippedWholeAndTheNextPacketStillArrives()
		{
			// Both ids are confirmed undefined first, so the test really goes through the
			// unknown-id path.
			Assert.False(Enum.IsDefined(typeof(eGAME_PACKET_ID), 21100));
			Assert.False(Enum.IsDefined(typeof(eGAME_PACKET_ID), 21101));
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_AUTH_SESSION_REQ, new GS_AUTH_SESSION_REQ());
			// The auth session reply is the 21100 packet and then the notice. The notice arriving
			// second with its text intact shows that the unknown packet's bytes were passed over
			// whole.
			WaitFor(() => m_kReceived.Count == 2);
			Assert.Equal("21100", m_kReceived[0].Key);
			Assert.Equal("after", TKString.NEWString(((GS_NOTICE_NFY)m_kReceived[1].Value).Msg));

			// and an id the server does not know is printed as such
			SendPacket.GetInstance().SendObject(21101, new GS_AUTH_SESSION_REQ());
			WaitFor(() => m_kServer.GetRequests().Count == 2);
			Assert.Equal("21101", m_kServer.GetRequests()[1].Name);
			Assert.Null(m_kServer.GetRequests()[1].Packet);
		}

		[Fact]
		public void PacketShorterThanItsStruct_KeepsDefaultsForTheMissingFields()
		{
			GS_NEWGUILD_MEMBER_JOIN_REQ full = new GS_NEWGUILD_MEMBER_JOIN_REQ();
			full.bApprove = true;
			full.i16Level = 7;
			full.i64PersonID_NewMember = 99;
			TKString.StringChar("Zed", ref full.strName_NewMember);
			byte[] bytes = NkPacketSerializer.Serialize(full);
			// Seven bytes keep the bool and the short level that the checks read back, and cut off
			// the person id and the name.
			byte[] cut = bytes.Take(1 + 2 + 4).ToArray();

			NkDeserializePacket reader = new NkDeserializePacket(cut, 0);
			GS_NEWGUILD_MEMBER_JOIN_REQ got = reader.GetPacket<GS_NEWGUILD_MEMBER_JOIN_REQ>();
			// IsShort marks that the input ended before the struct did. TotalReadByte stops at the
			// 7 bytes that were there, and the missing fields keep their defaults.
			Assert.True(reader.IsShort);
			Assert.Equal(cut.Length, reader.TotalReadByte);
			Assert.True(got.bApprove);
			Assert.Equal(7, got.i16Level);
			Assert.Equal(0, got.i64PersonID_NewMember);
			Assert.Equal(string.Empty, TKString.NEWString(got.strName_NewMember));
			// The uncut bytes do not set IsShort.
			Assert.False(new NkDeserializePacket(bytes, 0).IsShort);
		}

		[Fact]
		public async System.Threading.Tasks.Task LoginHttpFiles_AreServedFromTheFolder_AndMissingOnesAre404()
		{
			string folder = Path.Combine(Path.GetTempPath(), "h6-http-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "version.txt"), "{\"1.0.0\": {\"ip\": \"127.0.0.1\", \"port\": 6000}}");
			using (GameServerStandIn http = new GameServerStandIn(null, folder, TextWriter.Null))
			using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
			{
				http.Start(0, 0, 0);
				string url = "http://127.0.0.1:" + http.HttpPort + "/";
				Assert.Contains("\"port\": 6000", await client.GetStringAsync(url + "version.txt"));
				Assert.Equal(System.Net.HttpStatusCode.NotFound, (await client.GetAsync(url + "maintenance.txt")).StatusCode);
			}
			Directory.Delete(folder, true);
		}

		[Fact]
		public void GamePacketsSentWhileDisconnected_AreCachedUntilFlushQueue()
		{
			// The count is taken relative to before because the cache is shared across tests.
			int before = SendPacket.GetInstance().GetNumCachedMessages();
			GS_FRIEND_APPLY_REQ req = new GS_FRIEND_APPLY_REQ();
			req.i32WorldID = 5;
			// No connection has been made yet in this test, so the packet is cached rather than
			// sent.
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_FRIEND_APPLY_REQ, req);
			Assert.Equal(before + 1, SendPacket.GetInstance().GetNumCachedMessages());

			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
			SendPacket.GetInstance().FlushQueue();
			Assert.Equal(0, SendPacket.GetInstance().GetNumCachedMessages());
			WaitFor(() => m_kServer.GetRequests().Any(r => r.Packet is GS_FRIEND_APPLY_REQ && ((GS_FRIEND_APPLY_REQ)r.Packet).i32WorldID == 5));
		}
	}
}
