/*
 * Exception for a value that does not match a regular expression; regex holds the pattern, which
 * the message reports with the event, attribute and value.
 */
namespace Cyletix.UnityNxSignal
{
	internal class NxRegexNotMatchingException : NxParamRestrictionException {
		public string regex;
		
		public override string ToString ()
		{
			return "Regex not matching in event: " + event_type + " attribute: " + column_name + " value: " + value + " regex: " + regex;
		}
		
	}
}
