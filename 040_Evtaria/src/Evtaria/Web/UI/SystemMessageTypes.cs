namespace Evtaria.Web.UI
{
    /// <summary>
    /// Event is 0, so an unassigned message type reads as Event.
    /// </summary>
    public enum SystemMessageTypes
    {
        /// <summary>
        /// English: An event from any event source.
        /// </summary>
        Event = 0,

        /// <summary>
        /// English: An inbound message from the NC.
        /// </summary>
        InboundMessage = 1
    }
}
