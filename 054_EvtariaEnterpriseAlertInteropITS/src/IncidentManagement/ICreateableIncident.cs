namespace Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement
{
    /// <summary>
    /// An incident that can be created.
    /// </summary>
    public interface ICreateableIncident
	{
		/// <summary>
		/// Gets or sets the title of the incident.
		/// </summary>
		string Title { get; set; }
		/// <summary>
		/// Gets or sets the description of the incident.
		/// </summary>
		string Description { get; set; }
		/// <summary>
		/// Gets or sets the creator of the incident.
		/// </summary>
		string CreatedBy { get; set; }
		/// <summary>
		/// Gets or sets the annotation upon creation
		/// </summary>
		IAnnotation Annotation { get; set; }

        /// <summary>
        /// Creates the incident.
        /// </summary>
        /// <returns>The updateable incident.</returns>
		IUpdateableIncident Create();
	}
}
