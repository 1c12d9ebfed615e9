/*
 * Incident variant for incidents that call for notifying an analyst; it adds only the ITSM
 * interface, whose WasReactivated is answered from the inherited, internally set flag.
 */
using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;
using System;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.IncidentManagement
{
    public class IncidentDemandingAnalystNotification : Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.IncidentManagement.Incident, Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement.IIncidentDemandingAnalystNotification
    {
        public IncidentDemandingAnalystNotification(Guid id) : base(id)
        {
        }

        bool ITSM.IncidentManagement.IIncident.WasReactivated { get => this.WasReactivated; }
    }
}
