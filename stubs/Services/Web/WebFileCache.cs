// Stand-in for the web image cache (Teldetec.Memory.WebFileCache): portraits come from the web, which we lack,
// so each URL's image is a blank placeholder texture, kept once per URL; the callbacks waiting for a URL can be dropped.
using System.Collections.Generic;
using UnityEngine;

namespace Teldetec.Memory
{
	public static class WebFileCache
	{
		public delegate void ReqTextureCallback(Texture2D texture, object param);

		private static readonly Dictionary<string, Texture2D> s_textures = new Dictionary<string, Texture2D>();

		public static void RequestImageWebFile(string url, ReqTextureCallback callback, object param)
		{
			Texture2D texture;
			if (!s_textures.TryGetValue(url, out texture))
			{
				texture = new Texture2D(1, 1);
				s_textures[url] = texture;
			}
			if (callback != null)
			{
				callback(texture, param);
			}
		}

		// forgets the image of the URL: the next request fetches it again
		public static void RemoveEventItem(string url)
		{
			s_textures.Remove(url);
		}
	}
}
