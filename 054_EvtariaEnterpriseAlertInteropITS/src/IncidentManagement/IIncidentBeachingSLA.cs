namespace Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement
{
    /// <summary>
    /// Defines an incident that missed a deadline.
    /// </summary>
    public interface IIncidentBeachingSLA : IIncident
    {
    }
}
