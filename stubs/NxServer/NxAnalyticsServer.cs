// Stand-in for the NxSignal analytics web service (api/config, api/create_sig, api/raw): HTTP on loopback, records what it receives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace NxServer
{
	public class NxAnalyticsServer
	{
		public class Request
		{
			public string Method;
			public string Path;
			public string Query;
			public string Body;
			public int Status;
		}

		private readonly HttpListener m_listener = new HttpListener();
		private readonly List<Request> m_requests = new List<Request>();
		private readonly string m_configFile;
		private Thread m_thread;

		// configFile: the analytics spec served by api/config when its sdk_version_config differs from the caller's (may be null).
		public NxAnalyticsServer(int port, string configFile)
		{
			m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			m_configFile = configFile;
		}

		public void Start()
		{
			m_listener.Start();
			m_thread = new Thread(Listen);
			m_thread.IsBackground = true;
			m_thread.Start();
		}

		public void Stop()
		{
			m_listener.Close();
		}

		public List<Request> Requests()
		{
			lock (m_requests)
			{
				return new List<Request>(m_requests);
			}
		}

		private void Listen()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = m_listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				Request request = new Request();
				request.Method = context.Request.HttpMethod;
				request.Path = context.Request.Url.AbsolutePath;
				request.Query = context.Request.Url.Query;
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				{
					request.Body = reader.ReadToEnd();
				}
				string answer = string.Empty;
				request.Status = Answer(context.Request, request, ref answer);
				Console.WriteLine("[NxServer] " + request.Method + " " + request.Path + request.Query + " " + request.Body + " -> " + request.Status + " " + answer);
				lock (m_requests)
				{
					m_requests.Add(request);
				}
				byte[] bytes = Encoding.UTF8.GetBytes(answer);
				context.Response.StatusCode = request.Status;
				context.Response.ContentType = "application/json";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		private int Answer(HttpListenerRequest http, Request request, ref string answer)
		{
			try
			{
				if (request.Path == "/api/config" && request.Method == "GET")
				{
					if (m_configFile != null && File.Exists(m_configFile))
					{
						string config = File.ReadAllText(m_configFile);
						string version = (string)JObject.Parse(config)["analytics_configuration"]["sdk_version_config"];
						if (version != http.QueryString["current_version"])
						{
							answer = config;
						}
					}
					return 200;
				}
				if (request.Path == "/api/create_sig" && request.Method == "POST")
				{
					JObject body = JObject.Parse(request.Body);
					if (string.IsNullOrEmpty((string)body["api_key"]) || string.IsNullOrEmpty((string)body["cyletix_device_id"]))
					{
						answer = "{\"success\":false}";
						return 200;
					}
					string sig = SignatureOf((string)body["cyletix_device_id"]);
					answer = new JObject(new JProperty("success", true), new JProperty("sig", sig)).ToString(Newtonsoft.Json.Formatting.None);
					return 200;
				}
				if (request.Path == "/api/raw" && request.Method == "POST")
				{
					JArray events = (JArray)JObject.Parse(request.Body)["e"];
					foreach (JToken e in events)
					{
						if ((string)e["sig"] != SignatureOf((string)e["cdi"]))
						{
							return 403;
						}
					}
					answer = "{}";
					return 200;
				}
				return 404;
			}
			catch (Exception)
			{
				return 400;
			}
		}

		// a device's signature: the same for every start of the service, as a server that keeps what it issued
		private static string SignatureOf(string deviceId)
		{
			using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
			{
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes("nx-signature/" + deviceId));
				return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
			}
		}
	}
}
