/*
 * Turns one incident record from a query-list result into a new Events.TrackedEvent, copying its
 * number, group and classification fields and tagging it with the sub-service name the caller
 * passes in.
 */
using Evtaria.Modules.BMCRConnector.Events;
using Evtaria.Modules.BMCRConnector.Models;
using Evtaria.Modules.BMCRConnector.Standard_IncidentInterface;

namespace Evtaria.Modules.BMCRConnector.Extensions
{
    /// <summary>
    /// Utility class to convert an external incident to a tracked event.
    /// </summary>
    public class TrackedEvent
    {
        public static Events.TrackedEvent FromExternalIncident(GetListOutputMapGetListValues externalIncident, string subserviceName)
        {
            // Fields read through ?. become null when the record lacks them. ServiceName comes
            // from the caller, not from the record.
            var result = new Events.TrackedEvent
            {
                IncidentID = externalIncident.Incident_Number,
                Impact = externalIncident.Impact?.ToString(),
                Priority = externalIncident.Priority?.ToString(),
                ServiceType = externalIncident.Service_Type?.ToString(),
                Status = externalIncident.Status.ToString(),
                SupportGroup = externalIncident.Assigned_Group,
                Urgency = externalIncident.Urgency?.ToString(),
                ServiceName = subserviceName,
            };
               

            return result;
        }
    }
}
