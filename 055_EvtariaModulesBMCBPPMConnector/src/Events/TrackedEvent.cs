/*
 * In-memory copy of one registered event row, built by ToTrackedEvent.
 */
using System;

namespace Evtaria.Modules.BMCBPPMConnector.Events
{
    public class TrackedEvent
    {
        public string EventId { get; set; }

        public string ServiceName { get; set; }

        public DateTime InsertTimestamp { get; set; }
    }
}
