/*
 * Exception for a value outside an allowed set; it is generic so a set of any element type can be
 * reported.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cyletix.UnityNxSignal
{
	internal class NxValueNotAllowedException<T> : NxParamRestrictionException {
		public HashSet<T> allowed_params;
		
		public override string ToString ()
		{
			// Joins the allowed values with " , " in set enumeration order; an empty set leaves
			// the list blank.
			string allowedParams = string.Empty;
			foreach (T str in allowed_params.ToArray()) {
				if (allowedParams.Length > 0) {
					allowedParams += " , ";
				}
				allowedParams += str;
			}
			return "Value not allowed in event: " + event_type + " attribute: " + column_name + " value: " + value + " allowed values: " + allowedParams;
		}
	}
}
