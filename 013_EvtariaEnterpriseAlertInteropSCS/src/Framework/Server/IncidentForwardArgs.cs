/*
 * Adds the incident-specific names that IncidentForwarder.BeforeForward writes onto the incident
 * before it is linked to the connector.
 */
using System;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Server
{
    public class IncidentForwardArgs : ForwardArgs
    {
        private String m_strEANotificationWorkflow = "";
        public String EANotificationWorkflow
        {
            get { return m_strEANotificationWorkflow; }
        }

        private String m_strAutomationTask = "";
        public String AutomationTask
        {
            get { return m_strAutomationTask; }
        }

        /// <summary>
        /// Leaves AutomationTask empty, so BeforeForward skips the automation task list and only
        /// sets the workflow flag.
        /// </summary>
        public IncidentForwardArgs(Guid guidIncident, String strEANotificationWorkflow)
            : base(guidIncident)
        {
            m_strEANotificationWorkflow = strEANotificationWorkflow;
        }

        public IncidentForwardArgs(Guid guidIncident, String strEANotificationWorkflow, String strAutomationTask)
            : base(guidIncident)
        {
            m_strEANotificationWorkflow = strEANotificationWorkflow;
            m_strAutomationTask = strAutomationTask;
        }
    }
}
