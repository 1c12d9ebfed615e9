/*
 * Carries no extra state; IsExceptionEventMatch matches it by its type name alone.
 */
using System;

namespace Evtaria.Telephony.VoiceXml
{
    public class VoiceXmlParseException : System.Exception
    {
        public VoiceXmlParseException()
            : base()
        { }
        public VoiceXmlParseException(string strMessage)
            : base(strMessage)
        {
        }
    }
}
