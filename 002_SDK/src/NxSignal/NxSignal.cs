/*
 * Creates one NxSignal on the first use of Instance; its constructor reads "env" from the settings
 * resource, initialises NxAnalytics with it and takes the device id from PlayerPrefs when none was
 * set beforehand. The static report and default methods all go through Instance, so the first such
 * call also starts the SDK. Each one copies the caller's dictionary before passing it to
 * NxAnalytics.
 */
using System.Collections.Generic;
using Cyletix.JSON;
using Cyletix.UnityNxSignal;
using UnityEngine;

namespace Cyletix
{
	// The SDK's public face: the game reports its events here, the NxAnalytics engine validates, stores and uploads them.
	public class NxSignal
	{
		private static NxSignal _instance = null;
		private static readonly object _lock = new object();

		public static string cyletixDeviceId = null;

		/// <summary>
		/// The outer check skips the lock once the instance exists; the inner check stops two
		/// threads that both saw null from each constructing one.
		/// </summary>
		public static NxSignal Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (_lock)
					{
						if (_instance == null)
						{
							_instance = new NxSignal();
						}
					}
				}
				return _instance;
			}
		}

		private NxSignal()
		{
			// A TextAsset named settings holding JSON with an "env" entry must exist in Resources;
			// without "env", getString throws JSONException.
			TextAsset settings = Resources.Load("settings") as TextAsset;
			string env = new JSONObject(settings.text).getString("env");
			NxAnalytics analytics = NxAnalytics.Instance;
			analytics.init(string.Empty, env, null);
			// A device id assigned to cyletixDeviceId before the first Instance call is kept;
			// otherwise PlayerPrefs supplies it, or an empty string when the key is unset.
			if (cyletixDeviceId == null)
			{
				cyletixDeviceId = PlayerPrefs.GetString(analytics.PLAYER_PREF_DEVIDE_ID);
			}
		}

		public void hasInternet(bool connected)
		{
			NxAnalytics.Instance.hasInternet = connected;
		}

		public static void reportCustomEvent(string eventType, Dictionary<string, object> parameters)
		{
			Instance.report(eventType, parameters);
		}

		public static void reportRevenueEvent(string sku, string displayedPrice, string priceLocale, string receiptId, string storeId, string paymentType, Dictionary<string, object> parameters)
		{
			// Works on a copy so the caller's dictionary is untouched; the six revenue fields
			// overwrite any entries of the same names in parameters, and a null parameters throws
			// from the Dictionary copy constructor.
			Dictionary<string, object> revenue = new Dictionary<string, object>(parameters);
			revenue[JsonKeys.EVENT_REVENUE_IAP_SKU] = sku;
			revenue[JsonKeys.EVENT_REVENUE_DISPLAYED_PRICE] = displayedPrice;
			revenue[JsonKeys.EVENT_REVENUE_PRICE_LOCALE] = priceLocale;
			revenue[JsonKeys.EVENT_REVENUE_RECEIPT_ID] = receiptId;
			revenue[JsonKeys.EVENT_REVENUE_STORE_ID] = storeId;
			revenue[JsonKeys.EVENT_REVENUE_PAYMENT_TYPE] = paymentType;
			Instance.report(JsonKeys.EVENT_REVENUE, revenue);
		}

		public static void setFieldDefaultValues(Dictionary<string, object> defaultValues)
		{
			// through the instance: the SDK is started first, as its init drops the values set before it
			Instance.setDefaults(defaultValues);
		}

		private void setDefaults(Dictionary<string, object> defaultValues)
		{
			// The copy keeps later changes to the caller's dictionary from reaching NxAnalytics.
			NxAnalytics.Instance.setDefaultValues(new Dictionary<string, object>(defaultValues));
		}

		private void report(string eventType, Dictionary<string, object> parameters)
		{
			NxAnalytics.Instance.SendMessage(eventType, new Dictionary<string, object>(parameters));
		}
	}
}
