/*
 * Exception thrown by NumberRestriction when a value is below min_value, or equal to it when the
 * minimum is exclusive.
 */
using System;
namespace Cyletix.UnityNxSignal
{
	internal class NxMinValueException : NxParamRestrictionException {
		public ValueType min_value;
		
		public override string ToString ()
		{
			return "Value not allowed in event: " + event_type + " attribute: " + column_name + " value: " + value + " min value: " + min_value;
		}
		
	}
}
