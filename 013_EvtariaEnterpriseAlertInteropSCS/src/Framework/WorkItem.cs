/*
 * Defines the connector's concrete work item type, adding no members to WorkItemBase beyond the
 * interface it declares.
 */
using Microsoft.EnterpriseManagement.Common;
using Evtaria.EnterpriseAlert.Interop.ITSM;


namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework
{
    public class WorkItem : WorkItemBase, Evtaria.EnterpriseAlert.Interop.ITSM.IWorkItem
    {
        public WorkItem()
            : base()
        {
        }
    }
}
