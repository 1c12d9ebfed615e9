/*
 * Models an OPTIONS request with a Contact and informational headers such as Accept, Allow and
 * Organization; unlike the other request types, it has no Expires property.
 */
using System.Text;

namespace Evtaria.Messaging.SIP.Messages
{
    public class SIPRequestOptions : SIPRequest
    {
        /// <summary>
        /// Uses the parameterless base constructor and then sets Method to the literal OPTIONS, the
        /// same text as SIPMethods.OPTIONS, which the other request types pass to the base
        /// constructor.
        /// </summary>
        public SIPRequestOptions() 
        {
            Method = "OPTIONS";
        }

        #region SIP Header properties defined in RFC 3261 , 8.1.1

        /// <summary>
        /// Contact passes false here, as in REGISTER.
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

        [SIPHeaderField("Organization", false)]
        public string Organization { get; set; }

        #endregion
    }
}
