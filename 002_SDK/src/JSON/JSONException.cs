/*
 * Exception that the JSON wrappers throw for missing keys, values of the wrong kind and parse
 * errors.
 */
using System;

namespace Cyletix.JSON
{
	public class JSONException : Exception
	{
		public JSONException(string message) : base(message)
		{
		}
	}
}
