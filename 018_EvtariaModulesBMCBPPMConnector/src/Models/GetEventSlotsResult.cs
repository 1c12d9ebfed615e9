/*
 * Carries an event's slot values, keyed by slot name, together with its date.
 */
using System;
using System.Collections.Generic;

namespace Evtaria.Modules.BMCBPPMConnector.Models
{
	public class GetEventSlotsResult
	{
		public Dictionary<string, object> DictEventParams { get; set; }
		public DateTime EventDate { get; set; }
	}
}
