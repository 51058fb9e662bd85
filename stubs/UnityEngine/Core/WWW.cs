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

		// Art is a blank placeholder: the texture takes the size a PNG's header gives, and no pixels.
		public void LoadImageIntoTexture(Texture2D tex)
		{
			byte[] data = bytes;
			// A JPEG leaves the texture unchanged here, though Unity loads JPEG as well as PNG.
			if (data.Length < 24 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G')
			{
				return;
			}
			tex.m_width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			tex.m_height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
		}
	}
}
