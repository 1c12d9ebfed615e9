/*
 * Models a REGISTER request holding a Contact, an Expires value and informational headers, with
 * the method name taken from SIPMethods.
 */
using System.Text;
using Evtaria.Messaging.SIP.Constants;
namespace Evtaria.Messaging.SIP.Messages
{
    public class SIPRequestRegister : SIPRequest
    {
        public SIPRequestRegister() : base(SIPMethods.REGISTER)
        {
            // Expires starts at -1 instead of the int default 0; a caller sets a real lifetime in
            // seconds, such as the 7200 shown below.
            Expires = -1;
        }
        #region SIP Header properties defined in RFC 3261 , 8.1.1

        /// <summary>
        /// Contact passes false here, as in OPTIONS and SIPResponse, where the other request types
        /// pass true.
        /// </summary>
        [SIPHeaderField("Contact", 7u, false)]
        public Contact Contact { get; set; }

        #endregion

        #region SIP Header properties defined in RFC 3261 , 20

        // Accept: application/sdp, application/pidf+xml, application/xpidf+xml, application/simple-message-summary
        [SIPHeaderField("Accept", false)]
        public string Accept { get; set; }

        // Accept-Encoding: gzip
        [SIPHeaderField("Accept-Encoding", false)]
        public string AcceptEncoding { get; set; }

        // Accept-Language: de, en
        [SIPHeaderField("Accept-Language", false)]
        public string AcceptLanguage { get; set; }

        // Allow: INVITE, ACK, CANCEL, BYE, INFO, PRACK
        [SIPHeaderField("Allow", false)]
        public string Allow { get; set; }

        [SIPHeaderField("Call-Info", false)]
        public string CallInfo { get; set; }

        // Expires: 7200
        [SIPHeaderField("Expires", false)]
        public int Expires { get; set; }

        [SIPHeaderField("Organization", false)]
        public string Organization { get; set; }

        #endregion
    }
}
