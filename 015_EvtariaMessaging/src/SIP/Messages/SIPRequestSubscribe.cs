/*
 * Models a SUBSCRIBE request in which Event and Allow-Events name the event package, next to the
 * Contact, Expires and informational headers it shares with NOTIFY. It matches NOTIFY except that
 * it has no Subscription-State header.
 */
using System.Text;
using Evtaria.Messaging.SIP.Constants;

namespace Evtaria.Messaging.SIP.Messages
{
    public class SIPRequestSubscribe : SIPRequest
    {
        public SIPRequestSubscribe() : base(SIPMethods.SUBSCRIBE)
        {
            // -1 rather than the int default 0, as in NOTIFY.
            Expires = -1;
        }

        #region SIP Header properties defined in RFC 3265

        [SIPHeaderField("Allow-Events", false)]
        public string AllowEvents { get; set; }

        /// <summary>
        /// Event passes true while Allow-Events and the other string headers here pass false, the
        /// same split as in NOTIFY.
        /// </summary>
        [SIPHeaderField("Event", true)]
        public string Event { get; set; }


        #endregion

        #region SIP Header properties defined in RFC 3261 , 8.1.1

        /// <summary>
        /// Contact is a single value with 7u and true, as in NOTIFY and INVITE.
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
