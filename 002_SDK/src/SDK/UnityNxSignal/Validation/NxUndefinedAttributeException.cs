/*
 * Reports an attribute the event spec does not define, printing, for example, "Undefined
 * attribute: x for event: y".
 */
namespace Cyletix.UnityNxSignal
{
	internal class NxUndefinedAttributeException : NxValidationException {
		public string undefined_attribute;
		
		public override string ToString ()
		{
			return "Undefined attribute: " + undefined_attribute + " for event: " + event_type;
		}
		
	}
}
