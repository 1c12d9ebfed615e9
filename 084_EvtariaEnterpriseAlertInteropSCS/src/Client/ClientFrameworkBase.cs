/*
 * Bridges the generic ITSM IInteropFramework interface to this connector's typed incident API.
 * Each public method forwards to a protected abstract hook that a subclass fills in, and each
 * explicit interface member calls those public methods, so all three paths end in the subclass.
 */
using System;
using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.IncidentManagement;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Client
{
    public abstract class ClientFrameworkBase : Evtaria.EnterpriseAlert.Interop.ITSM.IInteropFramework
    {
        public QueryResultBase QueryWorkItems()
        {
            return QueryBaseWorkItems();
        }

        protected abstract QueryResultBase QueryBaseWorkItems();

        public UpdateableIncidentBase GetUpdateableIncident(Guid id)
        {
            return GetUpdateableBaseIncident(id);
        }

        protected abstract UpdateableIncidentBase GetUpdateableBaseIncident(Guid id);

        public CreateableIncidentBase GetCreateableIncident()
        {
            return GetCreateableBaseIncident();
        }

        protected abstract CreateableIncidentBase GetCreateableBaseIncident();

        Evtaria.EnterpriseAlert.Interop.ITSM.IQueryResult Evtaria.EnterpriseAlert.Interop.ITSM.IInteropFramework.QueryWorkItems()
        {
            return QueryWorkItems();
        }

        /// <summary>
        /// The reference id must be a boxed Guid: any other type throws InvalidCastException, and
        /// null throws NullReferenceException on unboxing.
        /// </summary>
        Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement.IUpdateableIncident Evtaria.EnterpriseAlert.Interop.ITSM.IInteropFramework.GetUpdateableIncident(object referenceId)
        {
            return GetUpdateableIncident((Guid)referenceId);
        }

        Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement.ICreateableIncident Evtaria.EnterpriseAlert.Interop.ITSM.IInteropFramework.GetCreateableIncident()
        {
            return GetCreateableIncident();
        }
    }
}
