using System;
using System.Security;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework
{
    /// <summary>
    /// Settings passed to DataContext.Connect; ServerFramework fills only EnsureWorkflowMP and,
    /// optionally, ServerName.
    /// </summary>
    public class ConnectionSettings
    {
        public String ServerName { get; set; }
        public String ThreeLetterWindowsLanguageName { get; set; }

        public String ConnectorDisplayName { get; set; }
        public Boolean DisplayEAWunderbar { get; set; }

        public SecureString Password { get; set; }
        public String Username { get; set; }
        public String Domain { get; set; }

        /// <summary>
        /// Defaults to true, so callers that do not set it get the workflow MP check.
        /// </summary>
        private Boolean m_bEnsureWorkflowMP = true;
        public Boolean EnsureWorkflowMP
        {
            get { return m_bEnsureWorkflowMP; }
            set { m_bEnsureWorkflowMP = value; }
        }
    }
}
