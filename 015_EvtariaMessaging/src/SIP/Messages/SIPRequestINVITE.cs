/*
 * Models an INVITE request as a SIPRequest subclass whose properties each carry a SIPHeaderField
 * attribute naming a SIP header, with the method name passed to the base constructor from
 * SIPMethods. The constructor presets the content type to application/sdp and Expires to -1, so a
 * new instance already differs from the plain string and int defaults before any caller sets a
 * header.
 */
using System.Text;
using Evtaria.Messaging.SIP.Constants;

namespace Evtaria.Messaging.SIP.Messages
{
    public class SIPRequestInvite : SIPRequest
    {
        public SIPRequestInvite() : base(SIPMethods.INVITE)
        {
            // The content type is preset to SDP, but the constructor leaves the body itself unset.
            ContentType = "application/sdp";
            // -1 rather than the int default 0, the same starting value SIPResponse gives Expires,
            // MinExpires and RetryAfter.
            Expires = -1;
        }

        #region SIP Header properties defined in RFC 3261 , 8.1.1

        /// <summary>
        /// Contact takes the 7u and true arguments here, as in INFO, NOTIFY, REFER and SUBSCRIBE,
        /// while OPTIONS, REGISTER and SIPResponse pass false.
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

        [SIPHeaderField("Priority", false)] public string Priority { get; set; }

        [SIPHeaderField("Referred-By", false)] public ReferredBy ReferredBy { get; set; }

        [SIPHeaderField("Replaces", false)] public Replaces Replaces { get; set; }


        #endregion

    }
}
