/*
 * Models a REFER request in which Refer-To and Referred-By carry the referral as typed values,
 * next to the Contact, Expires and informational headers it shares with INVITE. The method name
 * comes from SIPMethods, and Expires starts at -1.
 */
using System.Text;
using Evtaria.Messaging.SIP.Constants;
namespace Evtaria.Messaging.SIP.Messages
{
    public class SIPRequestRefer : SIPRequest
    {
        public SIPRequestRefer() : base(SIPMethods.REFER)
        {
            // -1 rather than the int default 0, as in the other request types here.
            Expires = -1;
        }

        #region SIP Header properties defined in RFC 3515 , 8.1.1

        // Refer-To = ( "Refer-To" / "r" ) HCOLON ( name-addr / addr-spec ) *( SEMI generic-param )
        // Refer-To: <sip:watcher@example.com>
        [SIPHeaderField("Refer-To", true)]
        public ReferTo ReferTo { get; set; }

        /// <summary>
        /// Referred-By passes false while Refer-To passes true; both headers use their own types
        /// rather than strings, and ReferredBy is the same type INVITE uses.
        /// </summary>
        [SIPHeaderField("Referred-By", false)]
        public ReferredBy ReferredBy { get; set; }

        #endregion

        #region SIP Header properties defined in RFC 3261 , 8.1.1

        /// <summary>
        /// Contact is a single value with the 7u and true arguments, as in INVITE.
        /// </summary>
        [SIPHeaderField("Contact", 7u, true)]
        public Contact Contact { get; set; }

        [SIPHeaderField("Expires", false)]
        public int Expires { get; set; }

        [SIPHeaderField("In-Reply-To", false)]
        public string InReplyTo { get; set; }

        [SIPHeaderField("Reply-To", false)]
        public string ReplyTo { get; set; }

        [SIPHeaderField("Subject", false)]
        public string Subject { get; set; }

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

        [SIPHeaderField("Alert-Info", false)]
        public string AlertInfo { get; set; }

        // Allow: INVITE, ACK, CANCEL, BYE, INFO, PRACK
        [SIPHeaderField("Allow", false)]
        public string Allow { get; set; }

        [SIPHeaderField("Call-Info", false)]
        public string CallInfo { get; set; }

        [SIPHeaderField("Organization", false)]
        public string Organization { get; set; }

        // Priority: normal 
        [SIPHeaderField("Priority", false)]
        public string Priority { get; set; }

        #endregion
    }
}
