namespace Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement
{
    /// <summary>
    /// Defines an incident that require the attention of an analyst.
    /// </summary>
    public interface IIncidentDemandingAnalystNotification : IIncident
    {
    }
}
