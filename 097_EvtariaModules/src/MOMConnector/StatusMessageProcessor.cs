using Evtaria.Xml;

namespace Evtaria.Modules.MOMConnector
{
    /// <summary>
    /// Pairs a received message with a flag recording whether its status message has already been
    /// sent.
    /// </summary>
    public class StatusMessageProcessor
    {
        public StatusMessageProcessor(CXMLMessage message)
        {
            Message = message;
        }

        public bool StatusMessageSent { get; set; }

        public CXMLMessage Message { get; set; }
    }
}
