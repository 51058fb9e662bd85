/*
 * Static helpers for the SDK. They copy a JSONObject into a dictionary, read Unix time in
 * milliseconds, guess tablet from screen size, and rename an event's keys to column shortnames
 * taken from the config.
 */
using System;
using System.Collections.Generic;
using Cyletix.JSON;
using UnityEngine;

namespace Cyletix.UnityNxSignal
{
	public class NxUtils {
		public static Dictionary<string, object> convertJSONObjectToMap(JSONObject json) {
			Dictionary<string, object> normalValues = new Dictionary<string, object>();
			// A null json yields an empty dictionary, and any key whose read throws JSONException
			// is skipped.
			if (json != null) {
				IList<string> keys = json.getKeySet ();
				foreach (string key in keys) {
					try {
						object val = json.getObject (key);
						normalValues.Add (key, val);
					} catch(JSONException ) {
					}
				}
			}
			return normalValues;
		}

        public static long GetTimeInMilliseconds()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds;
        }

		public static bool isTablet(){
			// Width and height in inches give the diagonal. For example, 1080x1920 at 400 dpi
			// gives 2.7 and 4.8, a diagonal near 5.5, so it is not a tablet.
			float screenWidth = Screen.width/Screen.dpi;
			float screenHeight = Screen.height/Screen.dpi;
			float diagTablet = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
			
			bool tablet = diagTablet > 6.5;
			
			return tablet;
			
		}

		public static JSONObject toEventJSON(Dictionary<string, object> data, NxAnalyticsConfiguration conf) {
			Dictionary<string, object> jsonEvent = new Dictionary<string, object>();
			// data must hold event_type as a string, and every key in data needs a column spec, or
			// the indexer throws.
			Dictionary<string, ColumnSpec> columnSpecs = conf.getColumnSpecMap(data[JsonKeys.COMMON_PARAMETER_EVENT_TYPE] as string);
			foreach (string key in data.Keys) {
				ColumnSpec columnSpec = columnSpecs[key];
				jsonEvent.Add(columnSpec.getShortname(), data[key]);
			}
			return new JSONObject(jsonEvent);
		}
	}
}
