/*
 * Base for validation errors; carries the event_type that the subclasses' ToString messages print.
 */
using System;

namespace Cyletix.UnityNxSignal
{
	internal class NxValidationException : Exception {
		public string event_type;
	}
}
