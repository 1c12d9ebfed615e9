namespace Evtaria.Modules.HpSmConnector
{
    /// <summary>
    /// A helper class for containing parsed message from EA
    /// </summary>
    public class MessageFromEAProcessingResult
    {
        /// <summary>
        /// The parsed message from EA as a message object
        /// </summary>
        public Evtaria.Xml.CXMLMessage Message { get; set; }

        /// <summary>
        /// The parsing failure reason if one or more mandatory fields could not be extracted from EA message
        /// </summary>
        public string FailureReason { get; set; }

        /// <summary>
        /// The parsed message from EA as a connector entity object
        /// </summary>
        public ConnectorEntity Entity { get; set; }

        /// <summary>
        /// The status message sent status
        /// </summary>
        public bool StatusMessageSent { get; set; }
    }
}
