/*
 * Copies the event ID, service name and insert timestamp of a stored row into a TrackedEvent,
 * leaving out the database ID.
 */
using Evtaria.Modules.BMCBPPMConnector.Events;

namespace Evtaria.Modules.BMCBPPMConnector.Data
{
    public static class EventExtensions
    {
        public static TrackedEvent ToTrackedEvent(this BMCBPPMEvent bppmEvent)
        {
            return new TrackedEvent
            {
                EventId = bppmEvent.EventID,
                ServiceName = bppmEvent.ServiceName,
                InsertTimestamp = bppmEvent.InsertTimestamp
            };
        }
    }
}
