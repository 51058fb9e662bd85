/*
 * Exception for a string shorter than allowed; min_length holds the limit, which the message
 * reports with the event, attribute and value.
 */
namespace Cyletix.UnityNxSignal
{
	internal class NxMinLengthException : NxParamRestrictionException {
		public int min_length;
		
		public override string ToString() {
			return "String too short in event: " + event_type + " for attribute: " + column_name +
				" value: " + value + "min_length: " + min_length;
		}
	}
	
}
