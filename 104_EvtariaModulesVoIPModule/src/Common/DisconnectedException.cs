/*
 * Signals the VoiceXML Disconnected catch event as an exception, with or without a message, so
 * callers can catch disconnection by type.
 */
using Evtaria.Telephony.VoiceXml;

namespace Evtaria.Modules.VoIPModule.Common
{
    class DisconnectedException : VoiceXmlEventException
    {
        public DisconnectedException() : base(CatchEvents.Disconnected)
        {}
        public DisconnectedException(string strMessage) : 
            base(CatchEvents.Disconnected, strMessage)
        {}
    }
}
