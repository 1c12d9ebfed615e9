/*
 * Converts one incident row from the incident list query into the module's own tracked-event type.
 * Its enum fields become text, and the caller's subservice name is attached.
 */
using Evtaria.Modules.BMCRConnector.Events;
using Evtaria.Modules.BMCRConnector.IncidentInterface;
using System;

namespace Evtaria.Modules.BMCRConnector.Extensions
{
    public class TrackedEvent
    {
        public static Events.TrackedEvent FromExternalIncident(
            GetListOutputMapGetListValues externalIncident,
            string subserviceName)
        {
            // Impact, Priority, Service_Type and Urgency are nullable and become empty strings
            // when absent. Status is read directly and yields its enum member name.
            var trackedEvent = new Events.TrackedEvent
            {
                IncidentID = externalIncident.Incident_Number,
                Impact = externalIncident.Impact?.ToString() ?? String.Empty,
                Priority = externalIncident.Priority?.ToString() ?? String.Empty,
                ServiceType = externalIncident.Service_Type?.ToString() ?? String.Empty,
                Status = externalIncident.Status.ToString(),
                SupportGroup = externalIncident.Assigned_Group,
                Urgency = externalIncident.Urgency?.ToString() ?? string.Empty,
                ServiceName = subserviceName
            };

            return trackedEvent;
        }
    }
}
