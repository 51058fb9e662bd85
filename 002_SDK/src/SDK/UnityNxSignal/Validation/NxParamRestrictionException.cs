/*
 * Base for attribute restriction exceptions, adding the attribute name and offending value;
 * event_type comes from a base class.
 */
namespace Cyletix.UnityNxSignal
{
	internal class NxParamRestrictionException : NxValidationException {
		public string column_name;
		public object value;
		
	}
}
