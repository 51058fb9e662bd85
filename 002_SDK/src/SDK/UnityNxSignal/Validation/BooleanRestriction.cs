/*
 * Checks that a value reads as a boolean, throwing a validation exception when it is null or reads
 * as anything else.
 */
namespace Cyletix.UnityNxSignal
{
	internal class BooleanRestriction : ParamRestriction {
		
		public void validateValue(object value) {
			if (value == null) {
				throw new NxNullValueException();
			}
			// The value is tested by its string form, so a bool, the text "TRUE" and the numbers 0
			// or 1 all pass.
			string str = value.ToString (); 
			if (str.ToLower ().Equals ("0")) {
				str = false.ToString ();
			} else if (str.ToLower ().Equals ("1")) {
				str = true.ToString ();
			}
			if (!str.ToLower ().Equals ("false") && !str.ToLower ().Equals ("true")) {
				throw new NxBooleanValidationException() {
					value = str,
				};
			}
		}
	}
	
}
