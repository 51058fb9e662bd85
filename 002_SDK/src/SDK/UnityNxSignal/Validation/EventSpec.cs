/*
 * Groups one event's priority, column order and column specs by name, keeping the given list and
 * dictionary as they are. The getters return those same objects, so changes callers make to them
 * show through.
 */
using System.Collections.Generic;
namespace Cyletix.UnityNxSignal
{
	internal class EventSpec {
		private int priority;
		private List<string> eventColumnList;
		private string name;
		private Dictionary<string, ColumnSpec> columnSpecMap;
		
		public EventSpec (string name, int priority, List<string> eventColumnList, Dictionary<string, ColumnSpec> columnSpecMap) {
			this.priority = priority;
			this.eventColumnList = eventColumnList;
			this.name = name;
			this.columnSpecMap = columnSpecMap;
		}
		
		public int getPriority(){
			return priority;
		}
		
		public List<string> getEventColumnList() {
			return eventColumnList;
		}
		
		public Dictionary<string, ColumnSpec> GetColumnSpecMap() {
			return columnSpecMap;
		}
	}
}
