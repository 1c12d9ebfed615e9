using Evtaria.Xml;
using System;
using System.Collections.Specialized;
using System.Linq;

namespace Evtaria.Modules.SCSMConnector.ConnectorServices.SCSM2012
{
    /// <summary>
    /// Represents a service manager automation task.
    /// </summary>
    public abstract class Event
    {
        /// <summary>
        /// Status values are compared case-sensitively against the received EATicketStatus,
        /// spellings included.
        /// </summary>
        public const string MM_TICKET_STATUS_OPEN = "open";
        public const string MM_TICKET_STATUS_ACCEPED = "accepted";
        public const string MM_TICKET_STATUS_SHEDULED = "sheduled";
        public const string MM_TICKET_STATUS_UNANSWERED = "unanswered";
        public const string MM_TICKET_STATUS_CLOSED = "closed";

        public const string WORKFLOW_INCIDENT_ASSIGNANALYST = "EAWorkflowAnalystAssignment";
        public const string WORKFLOW_INCIDENT_NOTIFYAFFECTEDUSER = "EAWorkflowNotifyAffectedUser";
        public const string WORKFLOW_INCIDENT_NOTIFYASSIGNEDANALYST = "EAWorkflowNotifyAssignedAnalyst";
        public const string WORKFLOW_INCIDENT_SIMPLEFORWARD = "EAWorkflowSimplyForward";

        /// <summary>
        /// Created on first access, so EventParameters is never null.
        /// </summary>
        NameValueCollection m_EventParameters;
        public NameValueCollection EventParameters
        {
            get { return m_EventParameters ?? (m_EventParameters = new NameValueCollection()); }
        }

        public string ExternalTicketId { get; protected set; }

        /// <summary>
        /// Gets the event status (open/accepted/closed).
        /// </summary>
        public string EATicketStatus { get; protected set; }

        /// <summary>
        /// Indicates whether an event is relevant to modify an incident.
        /// </summary>
        public bool IsIncidentRelatedEvent
        {
            get
            {
                return this.EventParameters.AllKeys.Contains(Event.WORKFLOW_INCIDENT_ASSIGNANALYST)
                    || this.EventParameters.AllKeys.Contains(Event.WORKFLOW_INCIDENT_NOTIFYAFFECTEDUSER)
                    || this.EventParameters.AllKeys.Contains(Event.WORKFLOW_INCIDENT_NOTIFYASSIGNEDANALYST)
                    || this.EventParameters.AllKeys.Contains(Event.WORKFLOW_INCIDENT_SIMPLEFORWARD);
            }
        }

        /// <summary>
        /// Gets or sets the annotation of an incident.
        /// </summary>
        public string TicketAnnotationText { get; set; }

        /// <summary>
        /// Gets or sets the username of the user who annotates the incident.
        /// </summary>
        public string TicketAnnotationUser { get; set; }

        /// <summary>
        /// Gets or sets the type of the ticket notification.
        /// </summary>
        public string TicketNotificationType { get; set; }
    }
}
