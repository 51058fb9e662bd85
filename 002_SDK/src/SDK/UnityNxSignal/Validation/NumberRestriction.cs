/*
 * Validates that a numeric value has the type a restriction expects, is in an optional allowed set
 * and falls within an optional range. The constructor reads the restriction's JSON and uses
 * convertType to turn valid values and range bounds from strings into boxed numbers of the
 * transport type. validateValue then runs checkType, the set lookup and the bound checks in that
 * order. It uses compareNumbers for the bounds and throws the matching Nx exception at the first
 * failure.
 */
using System;
using System.Collections.Generic;
using Cyletix.JSON;

namespace Cyletix.UnityNxSignal
{
	internal class NumberRestriction : ParamRestriction {

		private static string FLOAT_TYPE = "float";
		private static string INTEGER_TYPE = "integer";
		private static string LONG_TYPE = "long";
		private static string SHORT_TYPE = "short";
		
		/// <summary>
		/// Stays null when the JSON has no valid-values key, which skips the set check.
		/// </summary>
		private HashSet<System.ValueType> validValues;
		/// <summary>
		/// Both exclusive flags default to false, so bounds are inclusive unless the JSON says
		/// otherwise, and they are read only when a range is given.
		/// </summary>
		private bool rangeMinExclusive;
		private bool rangeMaxExclusive;
		/// <summary>
		/// min and max stay null when the range is absent or empty; a one-element range sets only
		/// min.
		/// </summary>
		private System.ValueType min;
		private System.ValueType max;
		private string transportType;
		
		
		public NumberRestriction(string transportType,JSONObject jsonObject){
			this.transportType = transportType;
			if (jsonObject.has(EventKeys.RESTRICTION_VALID_VALUES)) { 
					JSONArray jsonArray = jsonObject.getJSONArray (EventKeys.RESTRICTION_VALID_VALUES);
					validValues = new HashSet<System.ValueType> ();
					for (int i = 0; i < jsonArray.length (); i++) {
						System.ValueType val = convertType (transportType, jsonArray.getString(i));
						validValues.Add (val);
					}
			}
			
			if (jsonObject.has (EventKeys.RESTRICTION_RANGE)) { 
				JSONArray jsonArray = jsonObject.getJSONArray (EventKeys.RESTRICTION_RANGE);
				if (jsonArray != null && jsonArray.length () > 0) {
					min = convertType(transportType, jsonArray.getString(0));
					if (jsonArray.length () > 1) {
						max = convertType(transportType, jsonArray.getString(1));
					}
				}
				if (jsonObject.has (EventKeys.RESTRICTION_RANGE_MIN_EXCLUSIVE)) {
					rangeMinExclusive = jsonObject.getBool (EventKeys.RESTRICTION_RANGE_MIN_EXCLUSIVE);
				}
				if (jsonObject.has (EventKeys.RESTRICTION_RANGE_MAX_EXCLUSIVE)) {
					rangeMaxExclusive = jsonObject.getBool (EventKeys.RESTRICTION_RANGE_MAX_EXCLUSIVE);
				}
			}
		}
		
		/// <summary>
		/// Transport type names match case-insensitively, and float text is parsed with the
		/// invariant culture so "2.5" reads the same in every locale. An unknown type throws, so
		/// the constructor fails only when it has values or bounds to convert.
		/// </summary>
		private static System.ValueType convertType(string transportType, string value) {
			System.ValueType retVal;
			if (transportType.ToLower ().Equals (FLOAT_TYPE)) {
				retVal = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
			} else if(transportType.ToLower().Equals(INTEGER_TYPE)){
				retVal = Convert.ToInt32(value);
			} else if(transportType.ToLower().Equals(LONG_TYPE)){
				retVal = Convert.ToInt64(value);
			} else if(transportType.ToLower().Equals(SHORT_TYPE)){
				retVal = Convert.ToInt16(value);
			} else {
				throw new Exception("Unrecognized transport type for NumberRestriction: " + transportType);
			}
			return retVal;
		}
		
		/// <summary>
		/// Requires the boxed value to be exactly the transport's CLR type, so an int given to a
		/// float restriction is rejected rather than widened; an unknown transport type passes
		/// unchecked.
		/// </summary>
		private void checkType(string transportType, System.ValueType value) {
			if(transportType.ToLower().Equals(FLOAT_TYPE)){
				if(!(value is float)){
					throw new NxValueTypeException() { type_found = value.GetType(), type_expected = "float" };
				}
			} else if(transportType.ToLower().Equals(INTEGER_TYPE)){
				if(!(value is int)){
					throw new NxValueTypeException() { type_found = value.GetType(), type_expected = "int" };
				}
			} else if(transportType.ToLower().Equals(LONG_TYPE)){
				if(!(value is long)){
					throw new NxValueTypeException() { type_found = value.GetType(), type_expected = "long" };
				}
			} else if(transportType.ToLower().Equals(SHORT_TYPE)){
				if(!(value is short)){
					throw new NxValueTypeException() { type_found = value.GetType(), type_expected = "short" };
				}
			}
		}
		
		/// <summary>
		/// Returns value1.CompareTo(value2), which is negative, zero or positive, boxed as an int,
		/// or null for an unknown transport type; the casts assume both values already have that
		/// type.
		/// </summary>
		private System.ValueType compareNumbers(string transportType, System.ValueType value1, System.ValueType value2) {
			if (transportType.ToLower ().Equals (FLOAT_TYPE)) {
				float val1 = (float)value1;
				float val2 = (float)value2;
				return val1.CompareTo (val2);
			} else if(transportType.ToLower().Equals(INTEGER_TYPE)){
				int val1 = (int)value1;
				int val2 = (int)value2;
				return val1.CompareTo (val2);
			} else if(transportType.ToLower().Equals(LONG_TYPE)){
				long val1 = (long)value1;
				long val2 = (long)value2;
				return val1.CompareTo (val2);
			} else if(transportType.ToLower().Equals(SHORT_TYPE)){
				short val1 = (short)value1;
				short val2 = (short)value2;
				return val1.CompareTo (val2);
			}else{
				return null;
			}
		}
		
		public void validateValue(object value) {
			if (value == null) {
				throw new NxNullValueException();
			} else if (!(value is System.ValueType)) {
				throw new NxValueTypeException() {
					type_found = value.GetType(),
					type_expected = "numeric",
				};
			}
			// Runs before the set lookup because a boxed int and a boxed short holding the same
			// number are not equal, and the set entries were converted with this same transport
			// type.
			checkType(transportType, (System.ValueType)value);
			if(validValues != null){
				if (!validValues.Contains ((System.ValueType)value)) {
					throw new NxValueNotAllowedException<System.ValueType>() {
						value = (System.ValueType)value,
															allowed_params = validValues,
					};
				}
			}
			if (min != null) {
				// Compares min against the value: with min 5, a value of 5 gives 0, which is
				// rejected when the minimum is exclusive and accepted when it is inclusive; a
				// value of 4 gives a positive result and fails either way.
				System.ValueType comparison = compareNumbers (transportType, min, (System.ValueType)value);
				if (comparison == null) {
					throw new NxNullValueException ();
				}
				if (rangeMinExclusive) {
					if ((int)(comparison) >= 0) {
						throw new NxMinValueException () {
							value = (System.ValueType)value,
															 min_value = min
						};
					}
				} else {
					if ((int)(comparison) > 0) {
						throw new NxMinValueException () {
							value = (System.ValueType)value,
															 min_value = min
						};
					}
				}
			}
			if (max != null) {
				// Mirrors the min check with max first: max 10 and value 10 give 0, which fails
				// only when the maximum is exclusive; a value of 11 gives a negative result and
				// always fails.
				System.ValueType comparison = compareNumbers (transportType, max, (System.ValueType)value);
				if (comparison == null) {
					throw new NxNullValueException ();
				}
				if (rangeMaxExclusive) {
					if ((int)(comparison) <= 0) {
						throw new NxMaxValueException () {
							value = (System.ValueType)value,
															 max_value = max
						};
					}
				} else {
					if ((int)(comparison) < 0) {
						throw new NxMaxValueException () {
							value = (System.ValueType)value,
																		 max_value = max
						};
					}
				}
				
			}
		}
	}
}
