/*
 * Exception thrown by NumberRestriction when a value is above max_value, or equal to it when the
 * maximum is exclusive.
 */
using System;
namespace Cyletix.UnityNxSignal
{
	internal class NxMaxValueException : NxParamRestrictionException {
		public ValueType max_value;
		
		public override string ToString ()
		{
			return "Value not allowed in event: " + event_type + " attribute: " + column_name + " value: " + value + " max value: " + max_value;
		}
		
	}
}
