/*
 * Exposes incident queries in two forms, both of which call six abstract hooks that a derived
 * controller implements. The public methods return the hook arrays as IncidentBase[]. The explicit
 * IIncidentManagementController implementations return them as interface arrays. For the typed
 * interfaces they filter with OfType, which drops elements that don't implement the interface,
 * including nulls, instead of throwing.
 */
using System.Linq;
using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement
{
    public abstract partial class IncidentManagementControllerBase : IncidentManagementBase, IIncidentManagementController
    {
        /// <summary>
        /// Each hook returns the incidents of one category, and the public and interface methods
        /// below pass its result on.
        /// </summary>
        protected abstract IncidentBase[] GetAllBaseIncidents();

        protected abstract IncidentBase[] GetNonSpecificBaseIncidents();

        protected abstract IncidentBase[] GetBaseIncidentsDemandingAnalystAssignment();

        protected abstract IncidentBase[] GetBaseIncidentsDemandingAnalystNotification();

        protected abstract IncidentBase[] GetBaseIncidentsDemandingEndUserNotification();

        protected abstract IncidentBase[] GetBaseSLABreachingIncidents();

        /// <summary>
        /// A derived class that declares a method with the same signature hides this one. Calls
        /// made through a base-class reference still end up here and reach the derived data through
        /// the hook.
        /// </summary>
        public IncidentBase[] GetAllIncidents()
        {
            return GetAllBaseIncidents();
        }

        public IncidentBase[] GetNonSpecificIncidents()
        {
            return GetNonSpecificBaseIncidents();
        }

        public IncidentBase[] GetIncidentsDemandingAnalystAssignment()
        {
            return GetBaseIncidentsDemandingAnalystAssignment();
        }

        public IncidentBase[] GetIncidentsDemandingAnalystNotification()
        {
            return GetBaseIncidentsDemandingAnalystNotification();
        }

        public IncidentBase[] GetIncidentsDemandingEndUserNotification()
        {
            return GetBaseIncidentsDemandingEndUserNotification();
        }

        public IncidentBase[] GetSLABreachingIncidents()
        {
            return GetBaseSLABreachingIncidents();
        }

        public IncidentManagementControllerBase(Internal.DataContext context) : base(context)
        {
        }

        IIncident[] IIncidentManagementController.GetAllIncidents()
        {
            // Returned as IIncident[] by array covariance over the hook's IncidentBase[].
            return GetAllBaseIncidents();
        }

        IIncident[] IIncidentManagementController.GetNonSpecificIncidents()
        {
            return GetNonSpecificBaseIncidents();
        }

        /// <summary>
        /// The typed queries hand on the incidents of the asked kind.
        /// </summary>
        IIncidentDemandingAnalystAssignment[] IIncidentManagementController.GetIncidentsDemandingAnalystAssignment()
        {
            // The result can be shorter than the hook's array, because elements that don't
            // implement the interface are left out.
            return GetBaseIncidentsDemandingAnalystAssignment().OfType<IIncidentDemandingAnalystAssignment>().ToArray();
        }

        IIncidentDemandingAnalystNotification[] IIncidentManagementController.GetIncidentsDemandingAnalystNotification()
        {
            return GetBaseIncidentsDemandingAnalystNotification().OfType<IIncidentDemandingAnalystNotification>().ToArray();
        }

        IIncidentDemandingEndUserNotification[] IIncidentManagementController.GetIncidentsDemandingEndUserNotification()
        {
            return GetBaseIncidentsDemandingEndUserNotification().OfType<IIncidentDemandingEndUserNotification>().ToArray();
        }

        IIncidentBeachingSLA[] IIncidentManagementController.GetSLABreachingIncidents()
        {
            return GetBaseSLABreachingIncidents().OfType<IIncidentBeachingSLA>().ToArray();
        }
    }
}
