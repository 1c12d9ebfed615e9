namespace Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement
{
    /// <summary>
    /// Defines an incident that require the notification of an end user.
    /// </summary>
    public interface IIncidentDemandingEndUserNotification : IIncident
    {
    }
}
