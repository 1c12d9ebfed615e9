/*
 * Carries one incoming message through processing: the XML, the text and attachments, the VoiceXML
 * placeholders and the parsed alert info. It also limits status reporting so that one status is
 * sent per message, unless the caller forces a resend. After a successful send, the alert info's
 * LastStatus is updated to match.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using Constants = Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.Xml;

namespace Evtaria.Modules.VoIPModule.Common
{
    class MessageContext
    {
        public CXMLMessage XmlMessage { get; set; }
        public string Text { get; set; }
        public string Attachments { get; set; }
        public VXmlPlaceholders Placeholders { get; } = new VXmlPlaceholders();
        public AlertNotificationInfo AlertNotificationInfo { get; set; }

        internal int ProcessAttempts { get; set; }
        internal bool StatusMessageSent { get; private set; }

        /// <summary>
        /// Returns false without sending when there is no XML message, or when a status was already
        /// sent and ignoreAlreadySent is false.
        /// </summary>
        internal bool SendStatusMessage(string status, int resultCode, string description, bool ignoreAlreadySent = false)
        {
            if (this.XmlMessage == null)
                return false;

            if (this.StatusMessageSent && !ignoreAlreadySent)
                return false;

            // A failed send leaves StatusMessageSent false, so a later call may try again.
            this.StatusMessageSent = VoIPMainModule.Instance.SendStatusMessage(this.XmlMessage, status, resultCode, description);

            // LastStatus only changes when the send succeeded, so it always reflects a status that
            // was actually reported.
            if (this.StatusMessageSent && this.AlertNotificationInfo != null)
                this.AlertNotificationInfo.LastStatus = AlertNotificationStatusFromMessageStatus(status);
         
            return this.StatusMessageSent;
        }

        /// <summary>
        /// Example: "rejected" maps to Failed, "flood_protected" to Delivered, and any unlisted
        /// status maps to Buffered.
        /// </summary>
        private Constants.TicketMessageStatus AlertNotificationStatusFromMessageStatus(string status)
        {
            switch (status)
            {
                case "delivered":
                case "delivered_read":
                case "flood_protected":
                    return Constants.TicketMessageStatus.Delivered;

                case "failed":
                case "failed_final":
                case "rejected":
                case "notdelivered":
                    return Constants.TicketMessageStatus.Failed;

                default: //BUFFERED, TRANSMITTED
                    return Constants.TicketMessageStatus.Buffered;
            }
        }

        /// <summary>
        /// The new context shares the same XML, alert-info and text references. It gets fresh
        /// placeholders, and a zero attempt count and unsent status, so a clone can report its own
        /// status again.
        /// </summary>
        public MessageContext Clone()
        {
            return new MessageContext
            {
                AlertNotificationInfo = AlertNotificationInfo,
                Attachments = Attachments,
                Text = Text,
                XmlMessage = XmlMessage
            };
        }
    }
}
