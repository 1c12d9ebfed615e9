/*
 * Maps one incident from the help desk list query onto an event. It copies the incident number and
 * assigned group, turns the enum fields into text and attaches the given service name.
 */
using Evtaria.Modules.BMCRConnector.Events;
using Evtaria.Modules.BMCRConnector.IncidentInterface;

namespace Evtaria.Modules.BMCRConnector.Extensions
{
    public class TrackedEvent
    {
        public static Evtaria.Modules.BMCRConnector.Events.TrackedEvent FromExternalIncident(OutputMapping1GetListValues externalIncident, string subserviceName)
        {
            return new Evtaria.Modules.BMCRConnector.Events.TrackedEvent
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
        }
    }
}
