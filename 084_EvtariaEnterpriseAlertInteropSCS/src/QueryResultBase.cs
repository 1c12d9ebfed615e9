using System;
using Evtaria.EnterpriseAlert.Interop.ITSM;
using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;
using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.IncidentManagement;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework
{
    /// <summary>
    /// Base class for the console event query result, implements the <see cref="IQueryResult"/> interface.
    /// </summary>
    public abstract class QueryResultBase : IQueryResult
    {
        /// <summary>
        /// The <see cref="IncidentManagementControllerBase"/> actually holding the <see cref="IWorkItem"/> items of this result.
        /// </summary>
        protected abstract IncidentManagementControllerBase IncidentManagementBase { get; }

        /// <summary>
        /// Gets all <see cref="WorkItemBase"/> that were present on this resulting instance.
        /// </summary>
        protected abstract WorkItemBase[] GetBaseWorkItems();

        /// <summary>
        /// Shows shared features (understand: polymorphism) of query result items
        /// returned from different controller implementations.
        /// </summary>
        public IncidentManagementControllerBase IncidentManagement { get => IncidentManagementBase; }

        /// <summary>
        /// Shows shared features (understand: polymorphism) of query result items
        /// returned from different controller implementations.
        /// </summary>
        public WorkItemBase[] GetWorkItems()
        {
            // Every call delegates to the subclass, which in QueryResult builds a new array, so
            // each caller gets its own copy.
            return GetBaseWorkItems();
        }

        #region "Internals"
        // Methods are explicitly implemented to hide internals (see also attributes set for those in the Interop.ITSM assembly).
        // Methods hide internal details, although all classes (incl. interfaces & items of interface) are internal within the
        // Interop.ITSM assembly (all others are attribute-hidden as well).
        // Adding the "internal" modifier to all members w. implicitly int. ctr. of the *.Interop.ITSM namespace is the consequence.
        // From that all inheriting namespace (as the case here) break the rule "Types or members inheriting from assembly-access types must
        // themselves be at least as accessible as those types, for purposes of avoiding compiler errors". Declaring them internal
        // (since asm. defined as "internal") as well will not work neither. They only (and merely) declare its assembly
        // attribute to "internal", but the problem remains as compile error the same.
        // In context of all the above restrictions and limitations a GOOD (!!!) solution is to use explicit interface impl.
        IIncidentManagementController IQueryResult.IncidentManagement
        {
            // Exposes the same controller as the public property, but through the ITSM interface
            // type.
            get
            {
                return IncidentManagementBase;
            }
        }

        ITSM.IWorkItem[] IQueryResult.GetWorkItems()
        {
            // Each item is converted to the ITSM interface; the conversion throws if a
            // WorkItemBase does not implement ITSM.IWorkItem.
            return Array.ConvertAll(GetBaseWorkItems(), item => (ITSM.IWorkItem)item);
        }
        #endregion
    }
}
