namespace Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement
{
    /// <summary>
    /// Defines information about the resolution of an incident.
    /// </summary>
    public interface IResolutionInformation
    {
        /// <summary>
        /// The name of the creator of this information.
        /// </summary>
        string ResolvedBy { get; set; }
        /// <summary>
        /// The description of the resolution.
        /// </summary>
        string Description { get; set; }
    }
}
