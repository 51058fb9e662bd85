/*
 * Exception for a value of the wrong type; type_expected is a label such as "numeric" or "int",
 * while type_found is the runtime Type, printed through its ToString.
 */
using System;
namespace Cyletix.UnityNxSignal
{
	internal class NxValueTypeException : NxParamRestrictionException {
		public string type_expected;
		public Type type_found;
		
		public override string ToString ()
		{
			return "Invalid value found in event: " + event_type + " for attribute: " + column_name + " expected: " + type_expected + " found: " + type_found.ToString();
		}
		
	}
}
