/*
 * Base for analytics tasks that call the server: a subclass sets SERVER_URL, then PostData sends a
 * JSON body or GetData sends query parameters. Both block until the whole response text is read,
 * and an HTTP error status surfaces as the WebException that GetResponse throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

namespace Cyletix.UnityNxSignal
{
	internal abstract class WebCallTask : INxAnalyticsTask {
		protected string SERVER_URL;
		protected NxClientAnalyticsConfig _conf;

		public WebCallTask(object data, NxClientAnalyticsConfig conf) : base(data) {
			_conf = conf;
		}

		/// <summary>
		/// ContentLength is set before the request stream is opened and counts UTF-8 bytes, not
		/// characters, so "é" counts as 2.
		/// </summary>
		protected string PostData(string json, out WebResponse response) {
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(SERVER_URL);
			request.Method = "POST";
			request.ContentType = "application/json";
			byte[] body = Encoding.UTF8.GetBytes(json);
			request.ContentLength = body.Length;
			using (Stream stream = request.GetRequestStream()) {
				stream.Write(body, 0, body.Length);
			}
			response = request.GetResponse();
			using (StreamReader reader = new StreamReader(response.GetResponseStream())) {
				return reader.ReadToEnd();
			}
		}

		protected string GetData(Dictionary<string, object> parameters) {
			StringBuilder query = new StringBuilder();
			foreach (KeyValuePair<string, object> parameter in parameters) {
				// The first pair gets "?" and later ones "&", so {a: 1, b: "x y"} gives
				// "?a=1&b=x%20y"; SERVER_URL is expected to carry no query of its own.
				query.Append(query.Length == 0 ? "?" : "&");
				query.Append(Uri.EscapeDataString(parameter.Key)).Append('=');
				// A null value becomes an empty string, and numbers use the invariant culture, so
				// 1.5 gives "1.5".
				query.Append(Uri.EscapeDataString(Convert.ToString(parameter.Value, CultureInfo.InvariantCulture)));
			}
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(SERVER_URL + query);
			request.Method = "GET";
			using (WebResponse response = request.GetResponse())
			using (StreamReader reader = new StreamReader(response.GetResponseStream())) {
				return reader.ReadToEnd();
			}
		}
	}
}
