/*
 * Marks an incident as needing an analyst notification by implementing
 * IIncidentDemandingAnalystNotification. It adds no state and answers IIncident.WasReactivated
 * with the flag held by Incident.
 */
using System;
using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement
{
    public class IncidentDemandingAnalystNotification : Incident, IIncidentDemandingAnalystNotification
    {
        #region Constructor
        public IncidentDemandingAnalystNotification(Guid id) : base(id)
        {
        }
        #endregion

        #region IIncidentDemandingAnalystNotification implementation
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
