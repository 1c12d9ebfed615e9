/*
 * Holds the state shared by events exchanged with EA: the external ticket id, the ticket status
 * string and a lazily created set of named event parameters. The status and workflow constants are
 * the values the connector compares against those fields.
 */
using System.Collections.Specialized;
using System.Linq;

namespace Evtaria.Modules.SCSMConnector.ConnectorServices.SCSM2012SP1
{
    public abstract class Event
    {
        public string ExternalTicketId { get; protected set; }
        public string EATicketStatus { get; protected set; }

        public const string MM_TICKET_STATUS_OPEN = "open";
        public const string MM_TICKET_STATUS_ACCEPED = "accepted";
        public const string MM_TICKET_STATUS_SHEDULED = "sheduled";
        public const string MM_TICKET_STATUS_UNANSWERED = "unanswered";
        public const string MM_TICKET_STATUS_CLOSED = "closed";

        public const string WORKFLOW_INCIDENT_ASSIGNANALYST = "EAWorkflowAnalystAssignment";
        public const string WORKFLOW_INCIDENT_NOTIFYAFFECTEDUSER = "EAWorkflowNotifyAffectedUser";
        public const string WORKFLOW_INCIDENT_NOTIFYASSIGNEDANALYST = "EAWorkflowNotifyAssignedAnalyst";
        public const string WORKFLOW_INCIDENT_SIMPLEFORWARD = "EAWorkflowSimplyForward";

        #region Public properties
        NameValueCollection m_EventParameters;
        /// <summary>
        /// Created on first read, so it never returns null and callers can add to it directly.
        /// </summary>
        public NameValueCollection EventParameters
        {
            get
            {
                if (m_EventParameters == null)
                {
                    m_EventParameters = new NameValueCollection();
                }
                return m_EventParameters;
            }
        }

        public bool IsIncidentRelatedEvent
        {
            get
            {
                // True when any of the four workflow keys is present, whatever its value;
                // AllKeys.Contains compares case-sensitively, so a key that differs only in case
                // does not count.
                if (EventParameters.AllKeys.Contains(WORKFLOW_INCIDENT_ASSIGNANALYST) ||
                    EventParameters.AllKeys.Contains(WORKFLOW_INCIDENT_NOTIFYAFFECTEDUSER) ||
                    EventParameters.AllKeys.Contains(WORKFLOW_INCIDENT_NOTIFYASSIGNEDANALYST) ||
                    EventParameters.AllKeys.Contains(WORKFLOW_INCIDENT_SIMPLEFORWARD))
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

    }
}
