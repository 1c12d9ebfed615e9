namespace Evtaria.Xml.Events
{
    /// <summary>
    /// General event types
    /// </summary>
    public class EventTypes
    {
        /// <summary>
        /// The event is about a TicketEvent.
        /// </summary>
        public const string TICKET_EVENT = "TicketProcessing";

        /// <summary>
        /// An AE/DA event
        /// </summary>
        public const string CONNECTOR_EVENT = "ConnectorEvent";
    }
}
