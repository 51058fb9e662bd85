/*
 * Exception for a null attribute value; NumberRestriction also throws it when compareNumbers
 * cannot compare two values.
 */
namespace Cyletix.UnityNxSignal
{
	internal class NxNullValueException : NxParamRestrictionException {
		public override string ToString ()
		{
			return "Null value for attribute: " + column_name + " in event: " + event_type;
		}
		
	}
}
