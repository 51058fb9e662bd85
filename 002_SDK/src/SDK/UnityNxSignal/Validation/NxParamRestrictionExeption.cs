namespace Cyletix.UnityNxSignal
{
	internal class NxParamRestrictionExeption : NxValidationException {
		public string column_name;
		public object value;
		
	}
}
