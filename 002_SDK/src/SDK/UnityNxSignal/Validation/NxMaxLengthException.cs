/*
 * Exception for a string longer than allowed; max_length holds the limit, which the message
 * reports with the event, attribute and value.
 */
namespace Cyletix.UnityNxSignal
{
	internal class NxMaxLengthException : NxParamRestrictionException {
		public int max_length;
		
		public override string ToString() {
			return "String too long in event: " + event_type + " for attribute: " + column_name +
																											   " value: " + value + " max_length: " + max_length;
		}
	}
}
