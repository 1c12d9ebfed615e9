#pragma warning disable SA1200 // Explicit using statements placed inside namespace

using System;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Modules.HpConnector.Connectors.OM8.Reference;

#pragma warning restore SA1200

namespace Evtaria.Modules.HpConnector.Connectors.OM8
{
    /// <summary>
    /// An alert made from an incident of the incident web service.
    /// </summary>
    public sealed class AlertOM8 : Alert
    {
        /// <summary>
        /// The forwarding flags that the subscription's filter asks for (null: not filtered).
        /// </summary>
        internal static bool? ForwardToNotification { get; set; }
        internal static bool? ForwardToTroubleTicket { get; set; }

        public string AssignedOperator { get; set; }

        public AlertOM8 ParseFromIncident(Incident incident)
        {
            IncidentId = incident.IncidentID;
            Title = incident.Title;
            Description = incident.Description;
            AssignedOperator = incident.AssignedOperator?.PersonAttributes?.InnerText;

            Lifecycle = GetLifecycleState(incident.LifecycleState?.ToLower());
            AlertChangeType? changeType = GetAlertType(incident.ChangeType);
            // An incident the service reports as created is a new alert; a closed one closes it.
            if (changeType == AlertChangeType.Created || changeType == null)
                ChangeType = AlertChangeType.New;
            else if (changeType == AlertChangeType.Closed || Lifecycle == LifecycleState.Closed)
                ChangeType = AlertChangeType.Closed;
            else
                ChangeType = changeType;

            Severities severity;
            if (Enum.TryParse(incident.Severity, true, out severity))
            {
                switch (severity)
                {
                    case Severities.Critical:
                        EventSeverity = AlertSeverities.Critical;
                        break;
                    case Severities.Major:
                        EventSeverity = AlertSeverities.Major;
                        break;
                    default:
                        EventSeverity = AlertSeverities.Low;
                        break;
                }
            }

            if (incident.TimeCreatedSpecified) TimeRaised = incident.TimeCreated.ToUniversalTime();
            if (incident.TimeReceivedSpecified) TimeReceived = incident.TimeReceived.ToUniversalTime();
            if (incident.TimeStateChangedSpecified) TimeLastModified = incident.TimeStateChanged.ToUniversalTime();
            return this;
        }
    }
}
