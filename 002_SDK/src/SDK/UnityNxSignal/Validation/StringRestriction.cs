/*
 * Holds the limits a string column may set: allowed values, a regex, and maximum and minimum
 * lengths. validateValue checks one value against them in that order and throws on the first limit
 * it breaks. A limit that is absent from the JSON stays null or -1 and is skipped.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Cyletix.JSON;

namespace Cyletix.UnityNxSignal
{
	internal class StringRestriction : ParamRestriction {

		private HashSet<string> validValues;
		private Regex pattern;
		private int maxLength = -1;
		private int minLength = -1;

		public StringRestriction(JSONObject jsonObject) {
			if (jsonObject.has(EventKeys.RESTRICTION_VALID_VALUES)) {
				JSONArray jsonArray = jsonObject.getJSONArray(EventKeys.RESTRICTION_VALID_VALUES);
				validValues = new HashSet<string>();
				for (int i = 0; i < jsonArray.length(); i++) {
					validValues.Add(jsonArray.getString(i));
				}
			}
			if (jsonObject.has(EventKeys.RESTRICTION_PATTERN)) {
				pattern = new Regex(jsonObject.getString(EventKeys.RESTRICTION_PATTERN));
			}
			if (jsonObject.has(EventKeys.RESTRICTION_LENGTH)) {
				// int.Parse throws on text that is not a whole number, so a bad length fails the
				// constructor.
				maxLength = int.Parse(jsonObject.getString(EventKeys.RESTRICTION_LENGTH));
			}
			if (jsonObject.has(EventKeys.RESTRICTION_LENGTH_MIN)) {
				minLength = int.Parse(jsonObject.getString(EventKeys.RESTRICTION_LENGTH_MIN));
			}
		}

		public void validateValue(object value) {
			if (value == null) {
				throw new NxNullValueException();
			}
			string str = value as string;
			if (str == null) {
				throw new NxValueTypeException() {
					value = value,
					type_found = value.GetType(),
					type_expected = "string",
				};
			}
			if (validValues != null && !validValues.Contains(str)) {
				throw new NxValueNotAllowedException<string>() {
					value = str,
					allowed_params = validValues,
				};
			}
			// -1 means no limit, while 0 is a real one. For example, with maxLength 3, "abcd"
			// throws and "abc" passes.
			if (maxLength >= 0 && str.Length > maxLength) {
				throw new NxMaxLengthException() {
					value = str,
					max_length = maxLength,
				};
			}
			if (minLength >= 0 && str.Length < minLength) {
				throw new NxMinLengthException() {
					value = str,
					min_length = minLength,
				};
			}
			// IsMatch succeeds on a match anywhere in the string unless the pattern is anchored.
			// For example, "[0-9]" accepts "a1b".
			if (pattern != null && !pattern.IsMatch(str)) {
				throw new NxRegexNotMatchingException() {
					value = str,
					regex = pattern.ToString(),
				};
			}
		}
	}
}
