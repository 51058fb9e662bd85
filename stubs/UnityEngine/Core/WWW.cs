// Stand-in for the Unity engine (UnityEngine.WWW): fetches a URL (http/https, file:// or a plain file path); a coroutine
// that yields it waits until the fetch is done.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient s_http = new HttpClient();

		readonly Task<byte[]> m_task;
		byte[] m_bytes;
		string m_error;

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				m_task = s_http.GetByteArrayAsync(url);
				return;
			}
			string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
			try
			{
				m_bytes = File.ReadAllBytes(path);
			}
			catch (Exception e)
			{
				m_error = e.Message;
				m_bytes = new byte[0];
			}
		}

		public string url { get; private set; }

		public bool isDone
		{
			get { return m_task == null || m_task.IsCompleted; }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		void Finish()
		{
			if (m_bytes != null || m_task == null)
			{
				return;
			}
			try
			{
				m_bytes = m_task.GetAwaiter().GetResult();
			}
			catch (Exception e)
			{
				m_error = e.Message;
				m_bytes = new byte[0];
			}
		}

		// Null when the fetch succeeded.
		public string error
		{
			get
			{
				if (!isDone)
				{
					return null;
				}
				Finish();
				return m_error;
			}
		}

		public byte[] bytes
		{
			get
			{
				if (!isDone)
				{
					return new byte[0];
				}
				Finish();
				return m_bytes;
			}
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}
	}
}
