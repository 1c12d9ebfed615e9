namespace Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement
{
	/// <summary>
	/// An incident that can be updated.
	/// </summary>
	public interface IUpdateableIncident : IWorkItem
    {
        /// <summary>
        /// Annotates this incident.
        /// </summary>
        /// <param name="annotation">The annotation.</param>
        void Annotate(IAnnotation annotation);

        /// <summary>
        /// Assigns this incident to an analyst.
        /// </summary>
        /// <param name="strAnalystName">The name of the analyst.</param>
        /// <param name="annotation">The annotation.</param>
        void AssignToAnalyst(string strAnalystName, IAnnotation annotation);

        /// <summary>
        /// Resolves this incident.
        /// </summary>
        /// <param name="resolutionInformation">Information about the resolution.</param>
        /// <param name="annotation">The annotation.</param>
        void Resolve(IResolutionInformation resolutionInformation, IAnnotation annotation);

        /// <summary>
        /// Sets the status of this incident.
        /// </summary>
        /// <param name="statusIdentifier">The identifier of the status.</param>
        void SetStatus(object statusIdentifier);
    }
}
