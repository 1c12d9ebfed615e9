/*
 * Converts a stored BMCREvent row into a detached TrackedEvent by copying every field except the
 * database ID.
 */
using Evtaria.Modules.BMCRConnector.Data;
using Evtaria.Modules.BMCRConnector.Events;

namespace Evtaria.Modules.BMCBPPMConnector.Data
{
    public static class EventExtensions
    {
        /// <summary>
        /// Strings are copied by reference, not cloned; a null bmcrEvent throws
        /// NullReferenceException on the first property read.
        /// </summary>
        public static TrackedEvent ToTrackedEvent(this BMCREvent bmcrEvent)
        {
            return new TrackedEvent()
            {
                IncidentID = bmcrEvent.IncidentID,
                ServiceName = bmcrEvent.ServiceName,
                SupportGroup = bmcrEvent.SupportGroup,
                InsertTimestamp = bmcrEvent.InsertTimestamp,
                Impact = bmcrEvent.Impact,
                Priority = bmcrEvent.Priority,
                Urgency = bmcrEvent.Urgency,
                ServiceType = bmcrEvent.ServiceType,
                Status = bmcrEvent.Status,
            };
        }
    }
}
