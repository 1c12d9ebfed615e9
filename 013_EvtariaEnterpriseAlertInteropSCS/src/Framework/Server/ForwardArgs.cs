/*
 * Carries the ID of the work item to forward, set at construction and read-only afterwards.
 */
using System;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Server
{
    public class ForwardArgs
    {
        private Guid m_workItemId = Guid.Empty;
        public Guid WorkItemId
        {
            get { return m_workItemId; }
        }

        public ForwardArgs(Guid workItemId)
        {
            m_workItemId = workItemId;
        }
    }
}
