/*
 * An exception that carries a CatchEvents code in EventName, which is set once by each constructor
 * and is read-only from outside. The four constructors differ only in what message and inner
 * exception reach the base Exception.
 */
namespace Evtaria.Telephony.VoiceXml
{
    public class VoiceXmlEventException : System.Exception
    {
        public CatchEvents EventName { get; private set; }

        /// <summary>
        /// No message is passed, so Message is the base Exception default.
        /// </summary>
        public VoiceXmlEventException(CatchEvents eventName)
        {
            this.EventName = eventName;
        }

        public VoiceXmlEventException(CatchEvents eventName, string strMessage)
            : base(strMessage)
        {
            this.EventName = eventName;
        }
        public VoiceXmlEventException(CatchEvents eventName, string strMessage, System.Exception innerException)
            : base(strMessage, innerException)
        {
            this.EventName = eventName;
        }
        /// <summary>
        /// innerException must not be null, because its Message becomes this exception's message.
        /// </summary>
        public VoiceXmlEventException(CatchEvents eventName, System.Exception innerException)
            : base(innerException.Message, innerException)
        {
            this.EventName = eventName;
        }
    }
}
