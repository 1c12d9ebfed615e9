/*
 * Fields of an incident to create, passed to Connection.CreateIncident together with a login ID;
 * every value is a string.
 */
namespace Evtaria.Modules.BMCBPPMConnector.Events
{
    public class EventEntity
    {
        public string Impact { get; set; }
        public string ServiceType { get; set; }
        public string Description { get; set; }
        public string Urgency { get; set; }
        public string SupportGroup { get; set; }
        public string AssigneeFirstName { get; set; }
        public string AssigneeLastName { get; set; }
    }
}
