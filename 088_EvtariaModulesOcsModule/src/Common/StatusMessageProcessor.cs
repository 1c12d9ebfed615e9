using Evtaria.Xml;

namespace Evtaria.Modules.OcsModule.Common
{
    /// <summary>
    /// Holds a message and a sent flag. The flag is only read and set by callers; this class does
    /// not stop a status message from being sent twice.
    /// </summary>
    public class StatusMessageProcessor
    {
        /// <summary>
        /// To keep an eye on not to send status messages twice
        /// </summary>
        public bool StatusMessageSent { get; set; }

        /// <summary>
        /// XmlMessage which has to be processed
        /// </summary>
        public CXMLMessage Message { get; set; }

        /// <summary>
        /// Constructor to process status message
        /// </summary>
        /// <param name="xmlMessage">xmlmessage which has to be prepared</param>
        public StatusMessageProcessor(CXMLMessage xmlMessage)
        {
            Message = xmlMessage;
            StatusMessageSent = false;
        }
    }
}
