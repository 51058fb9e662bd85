/*
 * Reads settings out of the raw config JSON; the two URL getters take the entry for an environment
 * name, such as "dev", from a nested object and throw JSONException when the section or the
 * environment is missing.
 */
using Cyletix.JSON;

namespace Cyletix.UnityNxSignal
{
	public class NxClientAnalyticsConfig {
		private JSONObject config;

		public NxClientAnalyticsConfig(JSONObject rawConfig) {
			config = rawConfig;
		}

		public string getConfigValue(string key) {
			return config.getString(key);
		}

		// Server addresses are kept per environment: { "dev": "http://host:port/", "prod": ... }
		public string getApiUrl(string env) {
			return config.getJSONObject(JsonKeys.ANALYTICS_API_SERVER_URL).getString(env);
		}

		public string getConfigServerURLs(string env) {
			return config.getJSONObject(JsonKeys.ANALYTICS_CONFIG_SERVER_URL).getString(env);
		}
	}
}
