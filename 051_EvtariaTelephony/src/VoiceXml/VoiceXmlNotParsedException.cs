/*
 * Interpret throws this when it is called before Parse sets Parsed.
 */
using System;

namespace Evtaria.Telephony.VoiceXml
{
    public class VoiceXmlNotParsedException : System.Exception
    {
        public VoiceXmlNotParsedException(string strMessage)
            : base(strMessage)
        {
        }
    }
}
