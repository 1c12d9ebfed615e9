/*
 * Holds one XML message together with a settable flag recording whether its status message was
 * sent.
 */
using Evtaria.Xml;

namespace Evtaria.Modules.HpNnmConnector.Common
{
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
