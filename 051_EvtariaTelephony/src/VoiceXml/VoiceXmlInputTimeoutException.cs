/*
 * IsExceptionEventMatch compares type names, so event lists must name this class.
 */
namespace Evtaria.Telephony.VoiceXml
{
    public class VoiceXmlInputTimeoutException : System.Exception
    {
        public VoiceXmlInputTimeoutException()
            : base()
        { }
        public VoiceXmlInputTimeoutException(string strMessage)
            : base(strMessage)
        {
        }
    }
}
