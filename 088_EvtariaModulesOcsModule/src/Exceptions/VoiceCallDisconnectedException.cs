/*
 * Raises a VoiceXML event exception marked with the DisconnectedException catch event for dropped
 * voice calls.
 */
using System;
using Evtaria.Telephony.VoiceXml;

namespace Evtaria.Modules.OcsModule.Exceptions
{
    #region VoiceCallDisconnectedException

    [Serializable]
    public class VoiceCallDisconnectedException : VoiceXmlEventException
    {
        public VoiceCallDisconnectedException(String strMessage) : base(CatchEvents.DisconnectedException, strMessage) {}
    }
    #endregion
}
