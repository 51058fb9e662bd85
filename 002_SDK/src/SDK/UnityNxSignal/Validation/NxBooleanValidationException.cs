/*
 * Exception for a value that is not a boolean; its message names the event, attribute and value.
 */
namespace Cyletix.UnityNxSignal
{
	internal class NxBooleanValidationException : NxParamRestrictionException {
		public override string ToString ()
		{
			return "Invalid Boolean value in event: " + event_type + " attribute: " + column_name + " value: " + value;
		}
		
	}
}
