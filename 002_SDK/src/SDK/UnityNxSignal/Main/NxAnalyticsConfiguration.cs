/*
 * Parses a raw analytics configuration into one spec per event and checks event data against those
 * specs. The constructor reads the client settings, the columns shared by all events and each
 * event's own columns. Reading problems are collected in errors rather than thrown, so isValid
 * should be checked before the specs are relied on. validateEventData looks up the spec by the
 * data's event-type entry and throws a typed exception on the first missing, undefined or
 * restricted value.
 */
using System;
using System.Collections.Generic;
using Cyletix.JSON;

namespace Cyletix.UnityNxSignal
{
	public class NxAnalyticsConfiguration {
		private static string EVENT_NAME = "name";

		private NxClientAnalyticsConfig analyticsConfig;
		private Dictionary<string, EventSpec> eventSpecs = new Dictionary<string, EventSpec>();
		private List<string> errors = new List<string>();

		public NxAnalyticsConfiguration(JSONObject rawConfig) {
			try {
				analyticsConfig = new NxClientAnalyticsConfig(rawConfig.getJSONObject(JsonKeys.ANALYTICS_CONFIGURATION));
				Dictionary<string, ColumnSpec> columnsForAllEvents = readColumnSpecs(rawConfig.getJSONArray(JsonKeys.PARAMETERS_FOR_ALL_EVENTS));
				JSONArray events = rawConfig.getJSONArray(JsonKeys.EVENTS);
				for (int i = 0; i < events.length(); i++) {
					JSONObject rawEvent = events.getJSONObject(i);
					string name = rawEvent.getString(EVENT_NAME);
					Dictionary<string, ColumnSpec> columnSpecMap = readColumnSpecs(rawEvent.getJSONArray(JsonKeys.PARAMETERS));
					// Taken before the shared columns are merged in, so this list holds only the
					// event's own column names.
					List<string> eventColumnList = new List<string>(columnSpecMap.Keys);
					// An event's own column wins over a shared column of the same name, because a
					// shared column is added only where the name is still free.
					foreach (KeyValuePair<string, ColumnSpec> column in columnsForAllEvents) {
						if (!columnSpecMap.ContainsKey(column.Key)) {
							columnSpecMap.Add(column.Key, column.Value);
						}
					}
					int priority = Convert.ToInt32(rawEvent.getObject(JsonKeys.EVENT_PRIORITY));
					// A later event with the same name replaces the earlier spec.
					eventSpecs[name] = new EventSpec(name, priority, eventColumnList, columnSpecMap);
				}
			} catch (Exception e) {
				// Any exception stops reading at that point; events read before it stay in
				// eventSpecs, but isValid turns false.
				errors.Add(e.Message);
			}
		}

		private Dictionary<string, ColumnSpec> readColumnSpecs(JSONArray rawColumns) {
			Dictionary<string, ColumnSpec> columns = new Dictionary<string, ColumnSpec>();
			for (int i = 0; i < rawColumns.length(); i++) {
				ColumnSpec column = new ColumnSpec(rawColumns.getJSONObject(i));
				if (column.isValid()) {
					// Of two valid columns with the same name, the later one is kept; an invalid
					// column is left out and only its errors are kept.
					columns[column.getColumnName()] = column;
				} else {
					errors.AddRange(column.getErrors());
				}
			}
			return columns;
		}

		public bool isValid() {
			return errors.Count == 0;
		}

		public NxClientAnalyticsConfig getAnalyticsConfig() {
			return analyticsConfig;
		}

		/// <summary>
		/// An unknown event type throws KeyNotFoundException here, whereas GetEventPriority returns
		/// 0 for it.
		/// </summary>
		public Dictionary<string, ColumnSpec> getColumnSpecMap(string eventType) {
			return eventSpecs[eventType].GetColumnSpecMap();
		}

		public int GetEventPriority(string eventType) {
			EventSpec spec;
			if (eventSpecs.TryGetValue(eventType, out spec)) {
				return spec.getPriority();
			}
			return 0;
		}

		public void validateEventData(Dictionary<string, object> data) {
			object eventTypeValue;
			data.TryGetValue(JsonKeys.COMMON_PARAMETER_EVENT_TYPE, out eventTypeValue);
			string eventType = eventTypeValue as string;
			EventSpec spec;
			// A missing event type, a non-string one and one with no spec all end up here.
			if (eventType == null || !eventSpecs.TryGetValue(eventType, out spec)) {
				throw new NxInvalidEventTypeException() { event_type = eventType };
			}
			Dictionary<string, ColumnSpec> columnSpecMap = spec.GetColumnSpecMap();
			foreach (ColumnSpec column in columnSpecMap.Values) {
				if (column.isRequired() && !data.ContainsKey(column.getColumnName())) {
					throw new NxRequiredAttributeNotFoundException() {
						event_type = eventType,
						required_attribute = column.getColumnName(),
					};
				}
			}
			// Every entry must be a column of the event, either its own or a shared one, and that
			// includes the event-type entry itself; the first entry that is not stops validation.
			foreach (KeyValuePair<string, object> entry in data) {
				ColumnSpec column;
				if (!columnSpecMap.TryGetValue(entry.Key, out column)) {
					throw new NxUndefinedAttributeException() {
						event_type = eventType,
						undefined_attribute = entry.Key,
					};
				}
				try {
					column.validateValue(entry.Value);
				} catch (NxParamRestrictionException e) {
					e.event_type = eventType;
					e.column_name = entry.Key;
					// Fills in the value only where the column's check left it unset.
					if (e.value == null) {
						e.value = entry.Value;
					}
					// A bare throw keeps the original stack trace.
					throw;
				}
			}
		}
	}
}
