/*
 * Reports a required attribute missing from an event. ToString concatenates both fields, so a
 * field left unset prints as empty.
 */
namespace Cyletix.UnityNxSignal
{
	internal class NxRequiredAttributeNotFoundException : NxValidationException {
		public string required_attribute;
		
		public override string ToString ()
		{
			return "Attribute: " + required_attribute + " not found for event: " + event_type;
		}
		
	}
}
