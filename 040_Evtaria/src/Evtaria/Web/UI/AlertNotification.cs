/*
 * Wraps one ticket message of an alert and turns it into display fields for an alert details view.
 * The constructor stores the alert, the message and the timeouts. It builds the channel field from
 * the sending medium and loads the outbound record when the message has a non-zero index, then
 * computes the send-time and status fields. SetTimeSent and SetStatusInfo rebuild those two fields
 * from shared state: IsReservedMessage, Abandoned, TicketMessage, Alert and OutboundMessage. They
 * run again whenever Abandoned is assigned or IsReservedMessage changes. UpdateRuntimeDetails
 * recalculates ReplyTimeOut, IsCurrentMessage and IsReservedMessage, and the flag properties
 * combine these with the message status.
 */
using System;
using System.Collections.Generic;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.DataAccess.EA.Alerts;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Web.UI.Alerts;
using Resources;
using StringTable = Resources.StringTable;







namespace Evtaria.Web.UI
{
    public class AlertNotification
    {
        /// <summary>
        /// SendTimeField, StatusField and StatusDescriptionField are replaced by new instances on
        /// every recompute, so a caller holding an earlier field object will not see later updates;
        /// NotificationChannelField is set once, in the constructor.
        /// </summary>
        public DataboundField NotificationChannelField { get; set; }
        public DataboundField SendTimeField { get; set; }
        public DataboundField StatusField { get; set; }
        public DataboundField StatusDescriptionField { get; set; }

        public string ProfileName
        {
            get { return TicketMessage.PROFNAME; }
        }

        public DateTime? ReplyTime
        {
            get { return TicketMessage.REPLYTIME; }
        }

        public DateTime SendingTime
        {
            get { return TicketMessage.SENDINGTIME; }
        }

        public TicketMessageStatus MessageStatus
        {
            get { return TicketMessage.MessageStatus; }
        }

        private bool m_bAbandoned;
        /// <summary>
        /// Unlike IsReservedMessage, every assignment here rebuilds the send-time and status
        /// fields, even when the value does not change.
        /// </summary>
        public bool Abandoned
        {
            get
            {
                return m_bAbandoned;
            }
            set
            {
                m_bAbandoned = value;
                SetTimeSent();
                SetStatusInfo();
            }
        }

        private bool m_bIsReservedMessage;
        public bool IsReservedMessage
        {
            get { return m_bIsReservedMessage; }
            set
            {
                // The old value is compared so the fields are rebuilt only on a real change;
                // UpdateRuntimeDetails resets this flag to false on each call and relies on that
                // to avoid needless refreshes.
                bool bOldValue = m_bIsReservedMessage;
                m_bIsReservedMessage = value;
                if (bOldValue != value)
                {
                    SetTimeSent();
                    SetStatusInfo();
                }
            }
        }

        /// <summary>
        /// A reserved message is never pending; otherwise a message is pending only when it has no
        /// outbound index, its status is Unknown, the alert is Open and it is not abandoned, which
        /// are the same conditions under which SetTimeSent shows the estimated submission time.
        /// </summary>
        public bool IsPending
        {
            get
            {
                if (this.IsReservedMessage == true)
                {
                    return false;
                }
                if (TicketMessage.MSGINDEX == 0 && this.MessageStatus == TicketMessageStatus.Unknown && Alert.Status == AlertStatus.Open && this.Abandoned == false)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True only for the current message when it already has an outbound index above zero but
        /// its status is still Unknown.
        /// </summary>
        public bool IsSubmitting
        {
            get
            {

                if (this.IsCurrentMessage)
                {
                    if (this.TicketMessage != null)
                    {
                        if (this.TicketMessage.MSGINDEX > 0)
                        {
                            return (this.TicketMessage.MessageStatus == TicketMessageStatus.Unknown);
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Returns <c>true</c> if the channel job is in progress.
        /// </summary>
        public bool IsActiveBuffered
        {
            get { return this.IsCurrentMessage && this.TicketMessage != null && TicketMessage.MessageStatus == TicketMessageStatus.Buffered; }
        }


        public bool IsCurrentMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Stays null until UpdateRuntimeDetails supplies a value.
        /// </summary>
        public DateTime? ReplyTimeOut
        {
            get; private set;
        }

        public MMTICKETMESSAGE TicketMessage
        {
            get;
            private set;
        }

        public MMTICKET Alert
        {
            get;
            protected set;
        }

        public MMOUTBOUND OutboundMessage
        {
            get; private set;
        }

        /// <summary>
        /// UpdateRuntimeDetails only checks this for null: with no value, no message is ever
        /// reserved; the duration itself is not read in this class.
        /// </summary>
        public TimeSpan? UserAckTimeout
        {
            get;
            set;
        }

        public TimeSpan ChannelTimeout
        {
            get; set;
        }

        public int UserMessageIndex
        {
            get; private set;
        }

        /// <summary>
        /// Initializes instance.
        /// </summary>
        public AlertNotification(MMTICKET alert, MMTICKETMESSAGE ticketMessage, TimeSpan tsChannelTimeout, TimeSpan? tsUserAckTimeout, int iUserMessageIndex)
        {
            UserMessageIndex = iUserMessageIndex;
            UserAckTimeout = tsUserAckTimeout;
            ChannelTimeout = tsChannelTimeout;

            Alert = alert;
            TicketMessage = ticketMessage;
            // The backing field is already false, so this setter does not refresh here; the
            // explicit calls at the end of the constructor do.
            IsReservedMessage = false;
            IsCurrentMessage = false;
            ReplyTimeOut = null;

            // Notification Channel field.
            NotificationChannelField = new DataboundField();
            // The channel image is looked up for the medium together with that medium's default
            // device, and the tooltip reuses the channel name.
            NotificationChannelField.ImageUrl = MediaChannelManager.GetMediaTypeImageUrl(ticketMessage.SENDINGMEDIUM, MediaChannelManager.GetDefaultDevice(ticketMessage.SENDINGMEDIUM));
            NotificationChannelField.Text = MediaChannelManager.GetMediaChannelNameFromStringTable(ticketMessage.SENDINGMEDIUM);
            NotificationChannelField.ImageTooltip = NotificationChannelField.Text;

            // An index of zero means the message has no outbound record, so OutboundMessage stays
            // null and SetStatusInfo falls back to the ticket message's own status and reply text.
            if (ticketMessage.MSGINDEX != 0)
            {
                OutboundMessage = TicketDataManager.GetTicketMessage(ticketMessage.MSGINDEX);
            }

            // Both calls read OutboundMessage, so they must run after the lookup above;
            // SetTimeSent comes first, and neither depends on the other's result.
            this.SetTimeSent();
            this.SetStatusInfo();

        }

        private void SetTimeSent()
        {
            // A reserved message gets a not-available placeholder marked Pending and returns
            // before any ticket data is read.
            if (this.IsReservedMessage)
            {
                this.SendTimeField = new DataboundField();
                this.SendTimeField.Text = string.Format(StringTable.ALERT_DETAILS_NM_NA);
                this.SendTimeField.State = DataboundFieldStates.Pending;
                return;
            }

            // Send Time field.
            MMTICKETMESSAGE ticketMessage = this.TicketMessage;
            this.SendTimeField = UIDataBinder.GetCurrentDateTime(ticketMessage.SENDINGTIME);

            // Example: SENDINGTIME 10:05 UTC with the current time 10:00 UTC gives ts = 5 minutes,
            // shown inside an Important span as the expected submission delay.
            if (ticketMessage.MSGINDEX == 0 && this.MessageStatus == TicketMessageStatus.Unknown && Alert.Status == AlertStatus.Open)
            {
                // In case of not submitted yet.
                // Calculate estimated submission time.
                TimeSpan ts = ticketMessage.SENDINGTIME.Subtract(System.DateTime.UtcNow);


                if (!this.m_bAbandoned)
                {
                    this.SendTimeField.Text = String.Format(StringTable.ALERT_DETAILS_NM_SUBMISSION_IN, UIDataBinder.GetTimeSpanString(ts, "<span class='Important'>", "</span>"));
                    this.SendTimeField.State = DataboundFieldStates.Pending;
                }
            }

            // Abandoned overrides the text with not-available, but the field's State stays
            // whatever the data binder or the pending branch set.
            if (m_bAbandoned)
            {
                this.SendTimeField.Text = String.Format(StringTable.ALERT_DETAILS_NM_NA);
            }

        }

        /// <summary>
        /// Both converters are created per instance, although only the message converter is used,
        /// in the outbound-record branch of SetStatusInfo.
        /// </summary>
        private MessageConverter m_messageConverter = new MessageConverter();
        private TicketConverter m_ticketConverter = new TicketConverter();

        /// <summary>
        /// Branches are checked in order: abandoned or withheld first, then an existing outbound
        /// record, then the ticket message itself; the description is the trimmed outbound error
        /// text or the trimmed, HTML-encoded reply text.
        /// </summary>
        private void SetStatusInfo()
        {
            if (this.IsReservedMessage)
            {
                this.StatusField = new DataboundField();
                this.StatusDescriptionField = new DataboundField();
                return;
            }

            TicketMessageStatus msgStatus = this.MessageStatus;

            string text = "";

            DataboundField status = new DataboundField();

            // Abandoned takes precedence even when an outbound record exists, and it leaves the
            // description empty, so the fallback at the end of the method decides the description
            // text.
            if (Abandoned || msgStatus == TicketMessageStatus.Withheld)
            {
                // Set Status field.
                status.ImageUrl = AlertNotificationManager.GetMessageStatusImageUrl(TicketMessageStatus.Withheld);
                status.ImageTooltip = StringTable.TICKET_MSG_STATUS_WITHHELD_DESC;
                status.Text = AlertNotificationManager.GetMessageStatusFromStringTable(TicketMessageStatus.Withheld);
                status.TextTooltip = StringTable.TICKET_MSG_STATUS_WITHHELD_DESC;
            }
            else if (this.OutboundMessage != null)
            {
                MessageStatuses outboundStatus = m_messageConverter.GetMessageStatus(OutboundMessage.LASTSTATUS);
                // An accepted outbound message shows as submitting while the alert is Open, and as
                // not sent once the alert is no longer Open.
                if (Alert.Status == AlertStatus.Open && outboundStatus == MessageStatuses.accepted)
                {
                    status.ImageUrl = "~/images/Ticket_Messages/mail_progress.png";
                    status.Text = StringTable.TICKET_MSG_STATUS_SUBMITTING;
                }
                else if (Alert.Status != AlertStatus.Open && outboundStatus == MessageStatuses.accepted)
                {
                    status.ImageUrl = AlertNotificationManager.GetMessageStatusImageUrl(TicketMessageStatus.Unknown);
                    status.ImageTooltip = StringTable.ALERT_DETAILS_NM_NOT_SENT;
                    status.Text = StringTable.ALERT_DETAILS_NM_NOT_SENT;
                }
                else
                {
                    status.ImageUrl = m_messageConverter.GetMessageStatusImageUrl(OutboundMessage.LASTSTATUS);
                    status.ImageTooltip = m_messageConverter.GetMessageStatusFromStringTable(OutboundMessage.LASTSTATUS);
                    status.Text = status.ImageTooltip;
                }
                text = OutboundMessage.ERRORTEXT == null ? "" : OutboundMessage.ERRORTEXT.Trim();
            }
            else
            {
                // Example: with the alert closed and MSGINDEX 0, the message is shown as not sent;
                // with the alert Open, MSGINDEX 0 and a status other than Unknown, it is also not
                // sent.
                if (msgStatus != TicketMessageStatus.Withheld && ((Alert.Status != AlertStatus.Open && TicketMessage.MSGINDEX == 0) || (Alert.Status == AlertStatus.Open && msgStatus != TicketMessageStatus.Unknown && TicketMessage.MSGINDEX == 0)))
                {
                    status.ImageUrl = AlertNotificationManager.GetMessageStatusImageUrl(TicketMessageStatus.Unknown);
                    status.ImageTooltip = StringTable.ALERT_DETAILS_NM_NOT_SENT;
                    status.Text = status.ImageTooltip;
                }
                else
                {
                    // An Open alert whose message status is still Unknown shows the notify icon
                    // and description; every other remaining case shows the generic image and text
                    // for its status.
                    if (Alert.Status == AlertStatus.Open && msgStatus == TicketMessageStatus.Unknown)
                    {
                        status.ImageTooltip = AlertNotificationManager.GetMessageStatusFromStringTable(msgStatus);
                        status.ImageUrl = "~/images/Ticket_Messages/user_arrow2.png";
                        status.TextTooltip = StringTable.TICKET_STATUS_NOTIFY_DESC;
                        status.Text = status.ImageTooltip;
                    }
                    else
                    {
                        status.ImageUrl = AlertNotificationManager.GetMessageStatusImageUrl(msgStatus);
                        status.ImageTooltip = AlertNotificationManager.GetMessageStatusFromStringTable(msgStatus);
                        status.Text = status.ImageTooltip;
                    }
                }

                text = TicketMessage.REPLYTEXT == null ? "" : System.Net.WebUtility.HtmlEncode(TicketMessage.REPLYTEXT.Trim());
            }

            // If no description was produced and the sending medium is empty or "-", the status is
            // overwritten as Omitted with the no-profile text; otherwise a non-breaking space
            // entity is used instead of an empty string.
            if (text.Length == 0)
            {
                if (string.IsNullOrEmpty(TicketMessage.SENDINGMEDIUM) || TicketMessage.SENDINGMEDIUM == "-")
                {
                    status.ImageUrl = AlertNotificationManager.GetMessageStatusImageUrl(TicketMessageStatus.Omitted);
                    status.ImageTooltip = AlertNotificationManager.GetMessageStatusFromStringTable(TicketMessageStatus.Omitted);
                    status.Text = status.ImageTooltip;
                    text = StringTable.ALERT_MSG_NO_NOTIFICATION_PROFILE;
                }

                else
                {
                    text = "&nbsp;";
                }

            }
            // The string is converted to a DataboundField through its implicit operator, which
            // sets only Text.
            this.StatusDescriptionField = text;
            this.StatusField = status;
        }




        /// <summary>
        /// Each call first resets ReplyTimeOut, IsCurrentMessage and IsReservedMessage; resetting a
        /// reserved message to false rebuilds its fields through the setter.
        /// </summary>
        internal void UpdateRuntimeDetails(DateTime dtReplyTimeOut)
        {
            this.ReplyTimeOut = dtReplyTimeOut;
            this.IsCurrentMessage = false;
            this.IsReservedMessage = false;

            // Check if the message has been reserved for the user.
            if (this.TicketMessage.MSGINDEX <= 0)
            {
                // Check if a timeout has been defined.
                if (this.UserAckTimeout != null)
                {
                    // Check if the user message's due date is expired..

                    // Due date is equal to sending time plus the Channel timeout (if any)
                    DateTime priorityDueDateOfItem = this.SendingTime.Add(this.ChannelTimeout);

                    // Due date lies beyond the reply timeout.
                    if (this.ReplyTimeOut.HasValue && priorityDueDateOfItem > this.ReplyTimeOut.GetValueOrDefault() && this.MessageStatus != TicketMessageStatus.Withheld)
                    {
                        this.IsReservedMessage = true;
                    }
                }

                // Messages without an outbound index return here, so they can be reserved but
                // never become current.
                return;
            }
            else if (!this.TicketMessage.STATUS.Equals(TicketMessageStatus.Unknown.ToString(), StringComparison.CurrentCultureIgnoreCase) &&
                     !this.TicketMessage.STATUS.Equals(TicketMessageStatus.Buffered.ToString(), StringComparison.CurrentCultureIgnoreCase) &&
                     !this.TicketMessage.STATUS.Equals(TicketMessageStatus.Delivered.ToString(), StringComparison.CurrentCultureIgnoreCase))
            {
                // Only the Unknown, Buffered and Delivered statuses, compared case-insensitively,
                // get past this point.
                return;
            }

            // Skip received messages unless the alert priority is 2.
            if (this.TicketMessage.STATUS == TicketMessageStatus.Delivered.ToString() && this.Alert.PRIORITY != 2)
            {
                return;
            }

            // Set flag if this message is expired, yet.
            if (this.SendingTime.CompareTo(System.DateTime.UtcNow) < 0)
            {
                this.IsCurrentMessage = true;
            }
        }

        public override string ToString()
        {
            // A diagnostic string of the message's runtime state; it reads TicketMessage, so that
            // must be set.
            return string.Format("AlertNotification - Ticket ID: {0}; Profname: {1}; Sending time: {2}; Message Status: {3}; Reply Time: {4}; ReplyTimeout: {5}; Abandoned: {6}; IsCurrent: {7}; IsReserved: {8}; ChannelTimeout: {9}; User Acktimeout: {10}. Message Index: {11}",
                TicketMessage.ID, ProfileName, SendingTime, MessageStatus, ReplyTime, ReplyTimeOut, Abandoned, IsCurrentMessage, IsReservedMessage, ChannelTimeout, UserAckTimeout, TicketMessage.MSGINDEX);
        }
    }
}
