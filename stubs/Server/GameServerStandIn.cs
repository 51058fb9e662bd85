// Stand-in for the game's server: loopback TCP (login and game ports), prints each request decoded with the
// client's own packet classes, answers with the packets the reply file names for it; serves the login's HTTP files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PROTOCOL;

namespace ServerStandIn
{
	// a request as the stand-in decoded it
	public class ReceivedRequest
	{
		public int Id;

		public string Name;

		public long Sequence;

		public object Packet;

		public int Length;
	}

	public class GameServerStandIn : IDisposable
	{
		private readonly ReplyBook m_kReplies;

		private readonly string m_strHttpFolder;

		private readonly TextWriter m_kLog;

		private readonly List<TcpListener> m_kListeners = new List<TcpListener>();

		private readonly List<TcpClient> m_kClients = new List<TcpClient>();

		private HttpListener m_kHttp;

		private volatile bool m_bRunning;

		private readonly List<ReceivedRequest> m_kRequests = new List<ReceivedRequest>();

		public int LoginPort;

		public int GamePort;

		public int HttpPort;

		public GameServerStandIn(string replyText, string httpFolder, TextWriter log)
		{
			m_kReplies = ReplyBook.Parse(replyText ?? string.Empty);
			m_strHttpFolder = httpFolder;
			m_kLog = log ?? Console.Out;
		}

		// port 0: any free port (the one taken is in LoginPort/GamePort/HttpPort)
		public void Start(int loginPort, int gamePort, int httpPort)
		{
			m_bRunning = true;
			LoginPort = Listen(loginPort);
			GamePort = gamePort == loginPort && loginPort != 0 ? LoginPort : Listen(gamePort);
			if (m_strHttpFolder != null)
			{
				HttpPort = httpPort != 0 ? httpPort : FreePort();
				m_kHttp = new HttpListener();
				m_kHttp.Prefixes.Add("http://127.0.0.1:" + HttpPort + "/");
				m_kHttp.Start();
				new Thread(ServeHttp) { IsBackground = true }.Start();
			}
			Log("server stand-in: login port " + LoginPort + ", game port " + GamePort + (m_kHttp != null ? ", http port " + HttpPort + " (" + m_strHttpFolder + ")" : string.Empty));
		}

		public void Stop()
		{
			m_bRunning = false;
			foreach (TcpListener listener in m_kListeners)
			{
				listener.Stop();
			}
			lock (m_kClients)
			{
				foreach (TcpClient client in m_kClients)
				{
					client.Close();
				}
				m_kClients.Clear();
			}
			if (m_kHttp != null)
			{
				m_kHttp.Close();
				m_kHttp = null;
			}
		}

		public void Dispose()
		{
			Stop();
		}

		// the requests decoded so far (a copy)
		public List<ReceivedRequest> GetRequests()
		{
			lock (m_kRequests)
			{
				return new List<ReceivedRequest>(m_kRequests);
			}
		}

		// sends the packets of one "on" section of the reply file to every connected client, each packet once: on the
		// connection the client gets it from (a world packet on the login connection, any other on the game connection;
		// the other one while that is not connected)
		public void SendToAll(string section)
		{
			// a client whose connect has returned may not be accepted yet: wait a moment for one
			for (int i = 0; i < 200 && m_bRunning; i++)
			{
				lock (m_kClients)
				{
					if (m_kClients.Count > 0)
					{
						break;
					}
				}
				Thread.Sleep(10);
			}
			lock (m_kClients)
			{
				foreach (ReplyPacket reply in m_kReplies.GetReplies(section))
				{
					int id;
					int port = Enum.IsDefined(typeof(PROTOCOL.WORLD.ID.eWORLD_PACKET_ID), reply.Name) || int.TryParse(reply.Name, out id) && id >= SendPacket.WORLD_PACKET_ID_BASE ? LoginPort : GamePort;
					List<TcpClient> clients = m_kClients.FindAll(c => ((IPEndPoint)c.Client.LocalEndPoint).Port == port);
					foreach (TcpClient client in clients.Count > 0 ? clients : m_kClients)
					{
						SendReply(client.GetStream(), reply, null);
					}
				}
			}
		}

		private static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private int Listen(int port)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			m_kListeners.Add(listener);
			new Thread(() => Accept(listener)) { IsBackground = true }.Start();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		private void Accept(TcpListener listener)
		{
			while (m_bRunning)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				lock (m_kClients)
				{
					m_kClients.Add(client);
				}
				new Thread(() => Serve(client)) { IsBackground = true }.Start();
			}
		}

		private void Serve(TcpClient client)
		{
			byte[] head = new byte[PacketHeader.SIZE];
			try
			{
				// a client closed by Stop before this thread starts is already disposed: the catch below ends it
				NetworkStream stream = client.GetStream();
				int port = ((IPEndPoint)client.Client.LocalEndPoint).Port;
				Log("client connected on port " + port);
				// "on CONNECT" greets the login server's clients; "on CONNECT_GAME" the game server's
				SendReplies(stream, port == LoginPort ? ReplyBook.CONNECT : ReplyBook.CONNECT + "_GAME", null);
				while (m_bRunning && ReadFully(stream, head, head.Length))
				{
					PacketHeader header = PacketHeader.Read(head, 0);
					if (header.size < PacketHeader.SIZE)
					{
						Log("bad packet size " + header.size + ", connection closed");
						break;
					}
					byte[] body = new byte[header.size - PacketHeader.SIZE];
					if (!ReadFully(stream, body, body.Length))
					{
						break;
					}
					ReceivedRequest request = Decode(header, body);
					SendReplies(stream, request.Name, request);
				}
			}
			catch (Exception ex)
			{
				if (m_bRunning)
				{
					Log("connection error: " + ex.Message);
				}
			}
			lock (m_kClients)
			{
				m_kClients.Remove(client);
			}
			client.Close();
			Log("client disconnected");
		}

		private static bool ReadFully(Stream stream, byte[] buffer, int count)
		{
			int read = 0;
			while (read < count)
			{
				int n = stream.Read(buffer, read, count - read);
				if (n <= 0)
				{
					return false;
				}
				read += n;
			}
			return true;
		}

		private ReceivedRequest Decode(PacketHeader header, byte[] body)
		{
			ReceivedRequest request = new ReceivedRequest();
			request.Id = header.type;
			request.Sequence = header.sequence;
			request.Length = body.Length;
			request.Name = PacketCatalog.GetName(header.type);
			Type type = request.Name == null ? null : PacketCatalog.GetType(request.Name);
			if (request.Name == null)
			{
				request.Name = header.type.ToString();
				Log("<- unknown packet id " + header.type + " (" + body.Length + " bytes)");
			}
			else if (type == null)
			{
				Log("<- " + request.Name + " (no packet class; " + body.Length + " bytes)");
			}
			else
			{
				NkDeserializePacket reader = new NkDeserializePacket(body, 0);
				object packet = typeof(NkDeserializePacket).GetMethod("GetPacket").MakeGenericMethod(type).Invoke(reader, null);
				request.Packet = packet;
				string extra = reader.IsShort ? " (short: " + body.Length + " bytes)" : reader.TotalReadByte < body.Length ? " (+" + (body.Length - reader.TotalReadByte) + " more bytes)" : string.Empty;
				Log("<- " + PacketCatalog.Describe(request.Name, packet) + extra);
			}
			lock (m_kRequests)
			{
				m_kRequests.Add(request);
			}
			return request;
		}

		private void SendReplies(NetworkStream stream, string section, ReceivedRequest request)
		{
			foreach (ReplyPacket reply in m_kReplies.GetReplies(section))
			{
				SendReply(stream, reply, request);
			}
		}

		private void SendReply(NetworkStream stream, ReplyPacket reply, ReceivedRequest request)
		{
			try
			{
				int id = PacketCatalog.GetId(reply.Name);
				MemoryStream body = new MemoryStream();
				// an id with no class of its name (its handler reads no body, or a class named otherwise, as GS_CLOSE_SESSION_ACK's
				// reads CLOSE_SESSION_ACK) goes with no fields of its own: its body is what follows it
				string text = PacketCatalog.GetType(reply.Name) == null && reply.Fields.Count == 0 ? reply.Name : Build(reply, request, body);
				foreach (ReplyPacket follower in reply.Followers)
				{
					text += " + " + Build(follower, request, body);
				}
				byte[] data = NkPacketSerializer.MakePacket(id, 0, body.ToArray());
				lock (stream)
				{
					stream.Write(data, 0, data.Length);
				}
				Log("-> " + text);
			}
			catch (Exception ex)
			{
				Log("cannot send " + reply.Name + ": " + (ex.InnerException ?? ex).Message);
			}
		}

		private static string Build(ReplyPacket reply, ReceivedRequest request, MemoryStream body)
		{
			int id;
			if (int.TryParse(reply.Name, out id))
			{
				return reply.Name;
			}
			Type type = PacketCatalog.GetType(reply.Name);
			if (type == null)
			{
				throw new ArgumentException("no packet class " + reply.Name);
			}
			object packet = Activator.CreateInstance(type);
			foreach (KeyValuePair<string, string> field in reply.Fields)
			{
				PacketCatalog.SetField(packet, field.Key, Resolve(field.Value, request));
			}
			byte[] bytes = NkPacketSerializer.Serialize(packet);
			body.Write(bytes, 0, bytes.Length);
			return PacketCatalog.Describe(reply.Name, packet);
		}

		// "$seq" / "$field" take the value from the request
		private static string Resolve(string value, ReceivedRequest request)
		{
			if (!value.StartsWith("$") || request == null)
			{
				return value;
			}
			if (value == "$seq")
			{
				return request.Sequence.ToString();
			}
			if (request.Packet != null)
			{
				System.Reflection.FieldInfo field = request.Packet.GetType().GetField(value.Substring(1));
				if (field != null)
				{
					object fieldValue = field.GetValue(request.Packet);
					return fieldValue is char[] ? TKString.NEWString((char[])fieldValue) : Convert.ToString(fieldValue, System.Globalization.CultureInfo.InvariantCulture);
				}
			}
			return value;
		}

		private void ServeHttp()
		{
			while (m_bRunning && m_kHttp != null)
			{
				HttpListenerContext context;
				try
				{
					context = m_kHttp.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				string name = Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/'));
				string path = Path.GetFullPath(Path.Combine(m_strHttpFolder, name));
				bool inside = path.StartsWith(Path.GetFullPath(m_strHttpFolder));
				if (inside && File.Exists(path))
				{
					byte[] data = File.ReadAllBytes(path);
					context.Response.ContentLength64 = data.Length;
					context.Response.OutputStream.Write(data, 0, data.Length);
					Log("http " + name + " (" + data.Length + " bytes)");
				}
				else
				{
					context.Response.StatusCode = 404;
					Log("http " + name + " not found");
				}
				context.Response.Close();
			}
		}

		private void Log(string text)
		{
			lock (m_kLog)
			{
				m_kLog.WriteLine(text);
				m_kLog.Flush();
			}
		}
	}
}
