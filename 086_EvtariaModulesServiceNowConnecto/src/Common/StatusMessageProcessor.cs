namespace Evtaria.Modules.ServiceNowConnector.Common
{
    /// <summary>
    /// Status Message Processor
    /// </summary>
    public class StatusMessageProcessor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        public StatusMessageProcessor(Xml.CXMLMessage message)
        {
            // Holds a status message together with a flag that records whether it was sent;
            // StatusMessageSent starts false.
            Message = message;
        }
        
        /// <summary>
        /// Message Sent Status
        /// </summary>
        public bool StatusMessageSent { get; set; }
        
        /// <summary>
        /// Status Message to be sent to PABS
        /// </summary>
        public Xml.CXMLMessage Message { get; set; }
    }
}
