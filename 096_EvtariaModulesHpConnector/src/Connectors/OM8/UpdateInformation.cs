namespace Evtaria.Modules.HpConnector.Connectors.OM8
{
    /// <summary>
    /// A change that the connector made to an incident, kept until the incident comes back with it.
    /// </summary>
    internal sealed class UpdateInformation
    {
        public UpdateType UpdateType { get; set; }
        public string IncidentId { get; set; }
        public string AnnotationId { get; set; }
        public string AnnotationText { get; set; }
    }
}
