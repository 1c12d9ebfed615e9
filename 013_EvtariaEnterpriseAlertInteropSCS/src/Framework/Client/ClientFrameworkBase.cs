/*
 * Implements IInteropFramework by routing both the public methods and the explicit interface
 * members to three protected abstract hooks that a subclass supplies. The explicit members return
 * the interface types, so a call through IInteropFramework ends in the same hook.
 */
using System;
using Evtaria.EnterpriseAlert.Interop.ITSM;
using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Client
{
    public abstract class ClientFrameworkBase : IInteropFramework
    {
        #region IInteropFramework - Basic Methods

        /// <summary>
        /// ClientFramework declares its own QueryWorkItems, which hides this one; only calls
        /// through a base or interface reference take this path into QueryBaseWorkItems.
        /// </summary>
        public QueryResultBase QueryWorkItems()
        {
            return QueryBaseWorkItems();
        }

        public UpdateableIncidentBase GetUpdateableIncident(Guid id)
        {
            return GetUpdateableBaseIncident(id);
        }

        public CreateableIncidentBase GetCreateableIncident()
        {
            return GetCreateableBaseIncident();
        }

        #endregion

        #region  IInteropFramework - implemented using Application Interface

        IQueryResult IInteropFramework.QueryWorkItems()
        {
            return QueryWorkItems();
        }
        /// <summary>
        /// referenceId must be a boxed Guid; any other value makes the unboxing cast throw.
        /// </summary>
        IUpdateableIncident IInteropFramework.GetUpdateableIncident(object referenceId)
        {
            return GetUpdateableIncident((Guid)referenceId);
        }
        ICreateableIncident IInteropFramework.GetCreateableIncident()
        {
            return GetCreateableIncident();
        }

        #endregion

        #region Abstract Methods

        protected abstract QueryResultBase QueryBaseWorkItems();
        protected abstract UpdateableIncidentBase GetUpdateableBaseIncident(Guid id);
        protected abstract CreateableIncidentBase GetCreateableBaseIncident();

        #endregion
    }

}
