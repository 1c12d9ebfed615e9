/*
 * Marks an incident as needing an end-user notification by implementing
 * IIncidentDemandingEndUserNotification. It adds no state and answers IIncident.WasReactivated
 * with the flag held by Incident.
 */
using System;
using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement
{
    public class IncidentDemandingEndUserNotification : Incident, IIncidentDemandingEndUserNotification
    {
        #region Constructor
        public IncidentDemandingEndUserNotification(Guid id) : base(id)
        {
        }
        #endregion

        #region IIncidentDemandingEndUserNotification implementation
        bool IIncident.WasReactivated
        {
            get
            {
                return WasReactivated;
            }
        }
        #endregion
    }
}
