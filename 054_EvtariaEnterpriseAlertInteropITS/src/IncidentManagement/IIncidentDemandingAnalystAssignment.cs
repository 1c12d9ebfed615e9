namespace Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement
{
    /// <summary>
    /// Defines an incident that require the assignment of an analyst.
    /// </summary>
    public interface IIncidentDemandingAnalystAssignment : IIncident
    {
    }
}
