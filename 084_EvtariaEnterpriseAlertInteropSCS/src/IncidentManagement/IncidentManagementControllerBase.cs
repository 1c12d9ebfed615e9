/*
 * Maps the incident queries of IIncidentManagementController onto six abstract protected methods
 * that a subclass supplies. The public methods return the subclass's IncidentBase arrays
 * unchanged. The explicit interface versions return interface-typed arrays instead: the two
 * untyped ones through array covariance, and the four typed ones by filtering with OfType.
 */
using System.Linq;
using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;
using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Internal;

using ITSMIncidentManagement = Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.IncidentManagement
{
	public abstract partial class IncidentManagementControllerBase : IncidentManagementBase, IIncidentManagementController
	{
		#region Protected methods

		/// <summary>
		/// Each subclass override decides which cached incidents a query returns; the public and
		/// interface members here only forward to it.
		/// </summary>
		protected abstract ITSMIncidentManagement.IncidentBase[] GetAllBaseIncidents();

		protected abstract ITSMIncidentManagement.IncidentBase[] GetNonSpecificBaseIncidents();

		protected abstract ITSMIncidentManagement.IncidentBase[] GetBaseIncidentsDemandingAnalystAssignment();

		protected abstract ITSMIncidentManagement.IncidentBase[] GetBaseIncidentsDemandingAnalystNotification(); 

		protected abstract ITSMIncidentManagement.IncidentBase[] GetBaseIncidentsDemandingEndUserNotification();

		protected abstract ITSMIncidentManagement.IncidentBase[] GetBaseSLABreachingIncidents(); 

		#endregion

		#region IIncidentManagementController Members

		public ITSMIncidentManagement.IncidentBase[] GetAllIncidents()
		{
			return GetAllBaseIncidents();
		}

		public ITSMIncidentManagement.IncidentBase[] GetNonSpecificIncidents()
		{
			return GetNonSpecificBaseIncidents();
		}

		public ITSMIncidentManagement.IncidentBase[] GetIncidentsDemandingAnalystAssignment()
		{
			return GetBaseIncidentsDemandingAnalystAssignment();
		}

		public ITSMIncidentManagement.IncidentBase[] GetIncidentsDemandingAnalystNotification()
		{
			return GetBaseIncidentsDemandingAnalystNotification();
		}

		public ITSMIncidentManagement.IncidentBase[] GetIncidentsDemandingEndUserNotification()
		{
			return GetBaseIncidentsDemandingEndUserNotification();
		}

		public ITSMIncidentManagement.IncidentBase[] GetSLABreachingIncidents()
		{
			return GetBaseSLABreachingIncidents();
		} 

		#endregion

		#region Constructors

		/// <summary>
		/// Passes the DataContext on to IncidentManagementBase and keeps no state of its own.
		/// </summary>
		public IncidentManagementControllerBase(DataContext context) : base(context)
		{
		} 

		#endregion

		#region IIncidentManagementController Members


		/// <summary>
		/// No filtering here: the IncidentBase array is returned as an IIncident array, which
		/// relies on IncidentBase implementing IIncident.
		/// </summary>
		IIncident[] IIncidentManagementController.GetAllIncidents()
		{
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
			// OfType drops null entries and any element that does not implement the interface, so
			// the result can be shorter than the base array; three base incidents, one lacking the
			// interface, give two.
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
			// The same filtering applies to SLA-breaching incidents, with IIncidentBeachingSLA as
			// the element type.
			return GetBaseSLABreachingIncidents().OfType<IIncidentBeachingSLA>().ToArray();
		}

		#endregion

	}
}
