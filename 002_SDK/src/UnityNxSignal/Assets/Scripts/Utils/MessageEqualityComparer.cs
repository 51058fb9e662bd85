/*
 * Treats two JSON messages as equal when their "event_id" strings match, and hashes that same
 * string, so hash-based collections keep one message per id.
 */
using System.Collections.Generic;
using Cyletix.JSON;

namespace Cyletix.UnityNxSignal
{
	public class MessageEqualityComparer : IEqualityComparer<JSONObject>{
		public MessageEqualityComparer(){
			
		}

		public bool Equals(JSONObject x, JSONObject y){
			return (x.getString("event_id") == y.getString("event_id"));
		}
		
		
		public int GetHashCode(JSONObject obj){
			return obj.getString("event_id").GetHashCode();
		}
	}
}
