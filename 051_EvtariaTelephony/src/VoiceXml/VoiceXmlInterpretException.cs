/*
 * Interpreter error types. Interpret catches the internal disconnect subclass and runs
 * OnActionDisconnect instead of passing it on.
 */
namespace Evtaria.Telephony.VoiceXml
{
    public class VoiceXmlInterpretException : System.Exception
    {
        public VoiceXmlInterpretException(string strMessage)
            : base(strMessage)
        {
        }
    }

    /// <summary>
    /// Exception used for internal termination of the VoiceXml Interpreter
    /// </summary>
    internal class VoiceXmlInterpretDisconnectException : VoiceXmlInterpretException
    {
        public VoiceXmlInterpretDisconnectException(string strMessage)
            : base(strMessage)
        {
        }

        /// <summary>
        /// Interpret throws this with an empty message when no next element remains.
        /// </summary>
        public VoiceXmlInterpretDisconnectException()
            : base(string.Empty)
        {
        }
    }
}
