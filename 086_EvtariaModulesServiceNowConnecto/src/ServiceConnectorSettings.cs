/*
 * Connection, credential and alert-update options for a ServiceConnector, whose constructor
 * rejects null settings.
 */
namespace Evtaria.Modules.ServiceNowConnector
{
    public class ServiceConnectorSettings
    {
        // --- Authentication
        public string ConnectionId { get; set; }
        public string WebServiceUrl { get; set; }
        public string AdditionalSysparmQueryString { get; set; }
        /// <summary>
        /// A new settings object leaves this at 0, which is neither ImportSet (1) nor Direct (2),
        /// so it needs an explicit value.
        /// </summary>
        public UpdateTypes UpdateType { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Cookie { get; set; }

        // --- Alert Update
        public bool SetAssignedTo { get; set; }
        public bool SetAcknowledgedState { get; set; }
        public int StateAcknowledged { get; set; }
        public bool SetResolvedState { get; set; }
        public int StateResolved { get; set; }
        public bool CloseAlerts { get; set; }
        public int[] StatesForClosingAlerts { get; set; }
    }
}
