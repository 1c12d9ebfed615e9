/*
 * Exception type for MSMQ failures, with a fixed generic message when the caller gives none.
 */
namespace Evtaria.MessageQueuing.MSMQ
{
    public class CMSMQExeption : System.Exception
    {
        private const string strMessage = "Generally MSMQ Exception.";
        public CMSMQExeption() : base(strMessage) { }
        /// <summary>
        /// The parameter hides the constant of the same name, so the caller's text is used.
        /// </summary>
        public CMSMQExeption(string strMessage) : base(strMessage) { }
        public CMSMQExeption(string strMessage, System.Exception inner) : base(strMessage, inner) { }
    }
}
