/*
 * Validation error for an unknown event type; ToString prints, for example, "Event not found:
 * foo".
 */
namespace Cyletix.UnityNxSignal
{
	internal class NxInvalidEventTypeException : NxValidationException {
		public override string ToString ()
		{
			return "Event not found: " + event_type;
		}
		
	}
}
