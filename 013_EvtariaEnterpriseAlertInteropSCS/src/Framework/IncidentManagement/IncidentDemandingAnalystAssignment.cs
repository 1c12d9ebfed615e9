/*
 * Marks an incident as needing an analyst assignment by implementing
 * IIncidentDemandingAnalystAssignment. It adds no state and answers IIncident.WasReactivated with
 * the flag held by Incident.
 */
using System;
using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement
{
    public class IncidentDemandingAnalystAssignment : Incident, IIncidentDemandingAnalystAssignment
    {
        #region Constructor
        public IncidentDemandingAnalystAssignment(Guid id) : base(id)
        {
        }
        #endregion

        #region IIncidentDemandingAnalystAssignment implementation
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
