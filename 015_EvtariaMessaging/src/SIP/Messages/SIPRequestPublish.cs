/*
 * Models a PUBLISH request whose own headers are only Expires, which starts at -1, and Event,
 * which passes false, unlike in NOTIFY and SUBSCRIBE.
 */
using Evtaria.Messaging.SIP.Constants;
namespace Evtaria.Messaging.SIP.Messages
{
    public class SIPRequestPublish : SIPRequest
    {
        public SIPRequestPublish() : base(SIPMethods.PUBLISH)
        {
            Expires = -1;
        }

        #region SIP Header properties

        [SIPHeaderField("Expires", false)]
        public int Expires { get; set; }

        [SIPHeaderField("Event", false)]
        public string Event { get; set; }

        #endregion
    }
}
