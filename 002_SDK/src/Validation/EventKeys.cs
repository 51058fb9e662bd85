/*
 * Key names for event type and value restrictions. Most share values with JsonKeys (pattern,
 * length, valid_values, range and the exclusive flags), while RESTRICTION_LENGTH_MIN has no
 * JsonKeys counterpart.
 */
namespace Cyletix.UnityNxSignal
{
	internal class EventKeys {
		public static string EVENT_TYPE = "event_type";
		
		public static string RESTRICTION_PATTERN = "pattern";
		public static string RESTRICTION_LENGTH = "length";
		public static string RESTRICTION_LENGTH_MIN = "length_min";
		public static string RESTRICTION_VALID_VALUES = "valid_values";
		public static string RESTRICTION_RANGE = "range";
		public static string RESTRICTION_RANGE_MAX_EXCLUSIVE = "range_max_exclusive";
		public static string RESTRICTION_RANGE_MIN_EXCLUSIVE = "range_min_exclusive";
	}
}
