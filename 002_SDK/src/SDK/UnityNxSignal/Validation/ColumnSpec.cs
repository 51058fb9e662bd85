/*
 * Parses one column definition from config JSON into its name, shortname, required flag, transport
 * type and value source, and picks a restriction object by transport type. The constructor catches
 * any exception and records it as text in errors instead of throwing. Callers therefore construct
 * first and then check isValid or getErrors. validateValue hands the value to the chosen
 * restriction.
 */
using System;
using Cyletix.JSON;
using System.Collections.Generic;

namespace Cyletix.UnityNxSignal
{
	public  class ColumnSpec {
		private string columnName;
		private string shortname;
		private bool required;
		private string transportType;
		private string valueSource;
		private List<string> errors = new List<string> ();
		private ParamRestriction restriction;

		public ColumnSpec (JSONObject rawColumnSpec) {
			try {
				this.columnName = rawColumnSpec.getString(JsonKeys.PARAMETER_COLUMN_NAME);
				this.shortname = rawColumnSpec.getString(JsonKeys.PARAMETER_SHORTNAME);
				this.required = rawColumnSpec.getBool(JsonKeys.PARAMETER_REQUIRED);
				this.transportType = rawColumnSpec.getString(JsonKeys.PARAMETER_TRANSPORT_TYPE);
				this.valueSource = rawColumnSpec.getString(JsonKeys.PARAMETER_VALUE_SOURCE);
				// Type matching ignores case: "String" selects StringRestriction, and "bool" or
				// "Boolean" selects BooleanRestriction. Any other value, such as "int", goes to
				// NumberRestriction together with the type name.
				if (this.transportType.ToLower().Equals("string")) {
					restriction = new StringRestriction(rawColumnSpec.getJSONObject(JsonKeys.PARAMETER_RESTRICTIONS));
				} else if(this.transportType.ToLower().Equals("boolean") || this.transportType.ToLower().Equals("bool")){
					restriction = new BooleanRestriction();
				} else {
					restriction = new NumberRestriction(this.transportType,rawColumnSpec.getJSONObject(JsonKeys.PARAMETER_RESTRICTIONS));
				}
				
				// Each null field adds its own message with the raw JSON, so one spec can collect
				// several errors.
				if (this.columnName == null) {
					errors.Add("Missing Column Name: " + rawColumnSpec.ToString());
				}
				if (this.shortname == null) {
					errors.Add("Missing Shortname: " + rawColumnSpec.ToString());
				}
				if (this.transportType == null) {
					errors.Add("Missing transportType: " + rawColumnSpec.ToString());
				}
			} catch(Exception e) {
				errors.Add(e.ToString());
			}
		}
		
		public bool isValid() {
			return (errors.Count == 0);
		}
		
		public string getColumnName() {
			return columnName;
		}
		
		public string getShortname() {
			return shortname;
		}
		
		public bool isRequired() {
			return required;
		}
		
		protected string getTransportType() {
			return transportType;
		}
		
		public string getValueSource() {
			return valueSource;
		}
		public List<string> getErrors() {
			return errors;
		}
		public void validateValue(object value) {
			restriction.validateValue(value);
		}
	}
}
