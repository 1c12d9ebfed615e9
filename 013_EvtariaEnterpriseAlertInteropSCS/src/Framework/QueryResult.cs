/*
 * A query result that holds one incident controller and a list of work items. Both are filled
 * through the internal AddController and AddWorkItem methods. The items are exposed as IWorkItem
 * here and as WorkItemBase through the QueryResultBase overrides.
 */
using Microsoft.EnterpriseManagement.Common;
using System;
using System.Collections.Generic;
using Evtaria.EnterpriseAlert.Interop.ITSM;
using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework
{
    /// <summary>
    /// Console event query result
    /// </summary>
    public class QueryResult : QueryResultBase
    {
        private IncidentManagementController m_incidentController;

        private List<IWorkItem> m_listWorkItems = new List<IWorkItem>();

        internal QueryResult()
            : base()
        {
            m_listWorkItems.Clear();
        }

        internal void AddController(IncidentManagementController controller)
        {
            // A later call replaces the earlier controller. Until this is called,
            // IncidentManagement returns null.
            m_incidentController = controller;
        }

        internal void AddWorkItem(IWorkItem workItem)
        {
            m_listWorkItems.Add(workItem);
        }

        protected override IncidentManagementControllerBase IncidentManagementBase => this.IncidentManagement;

        protected override WorkItemBase[] GetBaseWorkItems()
        {
            List<WorkItemBase> workItems = new List<WorkItemBase>();
            foreach (IWorkItem item in m_listWorkItems)
            {
                // Every added item must also be a WorkItemBase. Otherwise the InvalidCastException
                // comes here, when the base class asks for the items, and not when AddWorkItem was
                // called.
                workItems.Add((WorkItemBase)item);
            }
            return workItems.ToArray();
        }

        public IncidentManagementController IncidentManagement
        {
            get
            {
                return m_incidentController;
            }
        }

        public IWorkItem[] GetWorkItems()
        {
            // Returns a new array, so callers cannot change the stored list through it.
            return m_listWorkItems.ToArray();
        }
    }
}
