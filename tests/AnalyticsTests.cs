using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Cyletix;
using Cyletix.JSON;
using Cyletix.UnityNxSignal;
using Newtonsoft.Json.Linq;
using NxServer;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The SDK is one per process; its web stand-in listens where the shipped "config" resource points.
	public class NxServerFixture : IDisposable
	{
		/// <summary>
		/// Stays null if the port never frees up; the upload tests then fail through the assertion
		/// in Uploaded.
		/// </summary>
		public readonly NxAnalyticsServer Server;

		public NxServerFixture()
		{
			// While the SDK's CYLETIX_PATH is still null, the CYLETIX-dev directory under
			// persistentDataPath is deleted, so the run begins with no stored events.
			if (NxAnalytics.Instance.CYLETIX_PATH == null)
			{
				string stored = Path.Combine(Application.persistentDataPath, "CYLETIX-dev");
				if (Directory.Exists(stored))
				{
					Directory.Delete(stored, true);
				}
			}
			// another test run on this machine may hold the port for a while: wait for it, then go on without (only the
			// upload tests fail then, not every test of the engine)
			int port = new Uri(AnalyticsTests.ShippedConfig().getAnalyticsConfig().getApiUrl("dev")).Port;
			// Up to 150 attempts, 200 ms apart (about 30 s). The loop ends as soon as Server is
			// set.
			for (int attempt = 0; attempt < 150 && Server == null; attempt++)
			{
				try
				{
					NxAnalyticsServer server = new NxAnalyticsServer(port, null);
					server.Start();
					Server = server;
				}
				catch (System.Net.HttpListenerException)
				{
					Thread.Sleep(200);
				}
			}
		}

		public void Dispose()
		{
			if (Server != null)
			{
				Server.Stop();
			}
		}
	}

	// The game's start (GameMain) starts the SDK: its web stand-in runs for every test of the engine.
	[CollectionDefinition("Engine")]
	public class EngineCollection : ICollectionFixture<NxServerFixture>
	{
	}

	[Collection("Engine")]
	public class AnalyticsTests
	{
		readonly NxAnalyticsServer m_server;

		public AnalyticsTests(NxServerFixture fixture)
		{
			m_server = fixture.Server;
		}

		/// <summary>
		/// Parses the "config" TextAsset on every call, so each caller gets its own configuration
		/// object.
		/// </summary>
		internal static NxAnalyticsConfiguration ShippedConfig()
		{
			TextAsset config = Resources.Load("config") as TextAsset;
			return new NxAnalyticsConfiguration(new JSONObject(config.text));
		}

		[Fact]
		public void ValidEventIsSavedAndUploadedInABatchWithItsSignature()
		{
			string step = "eLoginFunnelStep_" + Guid.NewGuid().ToString("N");
			// the next event within the session's idle time keeps its session id (the first one starts a session)
			PlayerPrefs.DeleteKey(NxAnalytics.Instance.PLAYER_PREF_LASET_EVENT_SENT);
			// Whole seconds. The stored last-event second must fall between this value and the
			// time read after both reports.
			long before = NxUtils.GetTimeInMilliseconds() / 1000;
			NxSignal.reportCustomEvent("funnel_f", new Dictionary<string, object> { { "funnel_step", step }, { "instance_id", -1L } });
			NxSignal.reportCustomEvent("funnel_f", new Dictionary<string, object> { { "funnel_step", step + "_next" }, { "instance_id", -1L } });
			// the idle time is counted from the last event's second, kept whole
			long last = long.Parse(PlayerPrefs.GetString(NxAnalytics.Instance.PLAYER_PREF_LASET_EVENT_SENT, "0"));
			Assert.InRange(last, before, NxUtils.GetTimeInMilliseconds() / 1000);

			JObject uploaded = Uploaded("fs", step);
			Assert.NotNull(uploaded);
			Assert.Contains(m_server.Requests(), r => r.Path == "/api/config" && r.Query == "?current_version=1");
			// Single requires exactly one create_sig request over the fixture's lifetime, so no
			// other test in the collection may cause a second one.
			NxAnalyticsServer.Request sigRequest = m_server.Requests().Single(r => r.Path == "/api/create_sig");
			Assert.Equal("survivor-squad-local", (string)JObject.Parse(sigRequest.Body)["api_key"]);
			Assert.Equal(NxAnalytics.sig, (string)uploaded["sig"]);
			Assert.Equal("funnel_f", (string)uploaded["et"]);
			Assert.Equal(-1L, (long)uploaded["ii"]);
			// Both events must carry the same session id ("si").
			Assert.Equal((long)uploaded["si"], (long)Uploaded("fs", step + "_next")["si"]);

			// once the server took the batch, the event's file is deleted
			Func<bool> stored = () => Directory.GetFiles(NxAnalytics.Instance.ANALYTICS_PATH).Any(f => File.ReadAllText(f).Contains(step));
			// Waits up to 50 × 100 ms = 5 s for the event's file to be deleted.
			for (int wait = 0; wait < 50 && stored(); wait++)
			{
				Thread.Sleep(100);
			}
			Assert.False(stored());
		}

		// the first event that the server took in a batch whose column (short name) has this value
		JObject Uploaded(string column, string value)
		{
			// Fails with a message rather than polling when the fixture could not listen.
			Assert.True(m_server != null, "the analytics web stand-in could not listen on its port");
			JObject uploaded = null;
			// Polls up to 300 × 100 ms = 30 s. Only /api/raw requests answered with 200 count;
			// their "e" arrays are flattened, and the first event whose column equals value is
			// returned.
			for (int wait = 0; wait < 300 && uploaded == null; wait++)
			{
				Thread.Sleep(100);
				uploaded = m_server.Requests().Where(r => r.Path == "/api/raw" && r.Status == 200)
					.SelectMany(r => (JArray)JObject.Parse(r.Body)["e"]).OfType<JObject>()
					.FirstOrDefault(e => (string)e[column] == value);
			}
			return uploaded;
		}

		[Fact]
		public void GameEventWithItsDefaultValuesReachesTheServer()
		{
			string error = "Connection lost " + Guid.NewGuid().ToString("N");
			NrTSingleton<Analytics>.Instance.SetGuildID(4077L);
			// The expected "e2" value is error + " retry", so the newline in the message reaches
			// the server as a space.
			NrTSingleton<Analytics>.Instance.SendErrorMessageEvent(error + Environment.NewLine + "retry");

			JObject uploaded = Uploaded("e2", error + " retry");
			Assert.NotNull(uploaded);
			Assert.Equal("error_f", (string)uploaded["et"]);
			// The guild id is set as a long but arrives as the string "4077" in "sg".
			Assert.Equal("4077", (string)uploaded["sg"]);
		}

		/// <summary>
		/// Builds a valid base event. keyValues alternate key and value, and a pair overwrites any
		/// field already set.
		/// </summary>
		static Dictionary<string, object> Event(string eventType, params object[] keyValues)
		{
			Dictionary<string, object> e = new Dictionary<string, object>
			{
				{ "event_type", eventType },
				{ "session_id", 3 },
				{ "app_ts", 1765400000f },
				{ "cyletix_device_id", "0f8fad5b-d9cb-469f-a165-70867728950e" },
				{ "batch_offline", false },
			};
			for (int i = 0; i < keyValues.Length; i += 2)
			{
				e[(string)keyValues[i]] = keyValues[i + 1];
			}
			return e;
		}

		static object[] Battle(Type expected, params object[] keyValues)
		{
			// A valid battle_f event with its required fields; the pairs then override it. Returns
			// a theory row of {event, expected exception type}.
			Dictionary<string, object> e = Event("battle_f", "battle_id", "1765400000_7", "battle_type", "campaign_normal", "c_in_sphere", 1);
			for (int i = 0; i < keyValues.Length; i += 2)
			{
				e[(string)keyValues[i]] = keyValues[i + 1];
			}
			return new object[] { e, expected };
		}

		public static IEnumerable<object[]> InvalidEvents()
		{
			yield return Battle(typeof(NxInvalidEventTypeException), "event_type", "login_f");
			// Battle(null)[0] is used only to obtain a fresh dictionary, from which battle_id is
			// then removed.
			Dictionary<string, object> noBattleId = (Dictionary<string, object>)Battle(null)[0];
			noBattleId.Remove("battle_id");
			yield return new object[] { noBattleId, typeof(NxRequiredAttributeNotFoundException) };
			yield return Battle(typeof(NxUndefinedAttributeException), "colour", "red");
			// The valid value is the int 1; the same number as a long 1L must be rejected for its
			// type. -1 and 2 below test the value's range limits.
			yield return Battle(typeof(NxValueTypeException), "c_in_sphere", 1L);
			yield return Battle(typeof(NxNullValueException), "battle_target", null);
			yield return Battle(typeof(NxMinValueException), "c_in_sphere", -1);
			yield return Battle(typeof(NxMaxValueException), "c_in_sphere", 2);
			yield return Battle(typeof(NxMinLengthException), "battle_id", "");
			// An error string of 257 characters must exceed the maximum length.
			yield return new object[] { Event("error_f", "error", new string('x', 257)), typeof(NxMaxLengthException) };
			yield return Battle(typeof(NxRegexNotMatchingException), "cyletix_device_id", "not-a-device-id");
			yield return Battle(typeof(NxValueNotAllowedException<string>), "battle_type", "arena");
			yield return Battle(typeof(NxBooleanValidationException), "batch_offline", "yes");
		}

		[Theory]
		[MemberData(nameof(InvalidEvents))]
		public void InvalidEventRaisesItsOwnException(Dictionary<string, object> e, Type expected)
		{
			NxAnalyticsConfiguration conf = ShippedConfig();
			// Validates the unaltered battle event first, so the base itself is shown to pass and
			// the later exception comes from the changed field.
			conf.validateEventData((Dictionary<string, object>)Battle(null)[0]);

			Exception ex = Record.Exception(() => conf.validateEventData(e));

			Assert.IsType(expected, ex);
			// Every validation exception must carry the event_type of the event it rejected.
			Assert.Equal(e["event_type"], ((NxValidationException)ex).event_type);
		}

		[Fact]
		public void NativeCallbackReachesTheSdk()
		{
			string deviceId = NxSignal.cyletixDeviceId;
			GameObject go = new GameObject("NativeSystemCallback");
			NativeSystemCallbackBehavior behaviour = go.AddComponent<NativeSystemCallbackBehavior>();
			try
			{
				// The native JSON sets the device id and turns hasInternet off.
				behaviour.nativeCallBack("{\"cyletix_device_id\": \"native-7\", \"has_internet\": false}");
				Assert.Equal("native-7", NxSignal.cyletixDeviceId);
				Assert.False(NxAnalytics.Instance.hasInternet);

				// each frame the behaviour passes the player's reachability on
				PlayerLoop.RunFrame();
				Assert.True(NxAnalytics.Instance.hasInternet);
			}
			finally
			{
				// Restores the device id so later tests report events under the original one.
				NxSignal.cyletixDeviceId = deviceId;
				UnityEngine.Object.DestroyImmediate(go);
			}
		}
	}
}
