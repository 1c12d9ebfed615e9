namespace Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement
{
	/// <summary>
	/// Defines an incident.
	/// </summary>
	public interface IIncident : IWorkItem
	{
		/// <summary>
		/// Defines whether this incident has been reactivated. 
		/// </summary>
		bool WasReactivated { get; }
	}
}
