/*
 * Builds the per-user view data for one alert. UserNotificationWorkflow takes the alert ticket, a
 * profile name and that user's notification list, and derives counts and flags from them. It then
 * turns those values into display fields for the name, the acknowledgement time limit, the status
 * and the reply channel. The constructor sets its values in a fixed order because later steps read
 * earlier ones: GetStatus reads IsPending, IsActive, the three counts, MessageDelivered and
 * NoMessagesProcessed, so it runs after all of them are set. The resulting status selects an
 * image, a text and a tooltip through three switch methods. ViewInfo is an abstract base that
 * gives derived view classes the current request, page and identity, plus a text sizer created on
 * first use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Resources;
using System.Web;

using Evtaria.Web.Security.EnterpriseAlert;

using Evtaria.Common;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Constants = Evtaria.Common.Definitions.EnterpriseAlert.Constants;

using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.Schedules;

using Evtaria.Xml;

using Evtaria.Web;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Alerts;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Each instance is a snapshot computed once in the constructor from the list passed in.
    /// Derived values have private setters, so they do not change afterwards unless the public
    /// field properties are reassigned.
    /// </summary>
    public class UserNotificationWorkflow
    {
        #region privates

        /// <summary>
        /// Limit passed to StringFormatter.ToMaxLengthStringCutRear when GetName shortens a full
        /// name for display. A profile name used as a fallback is not shortened.
        /// </summary>
        private const int MAX_LENGTH_FULLNAME = 20;

        #endregion

        #region props

        /// <summary>
        /// Result of GetStatus, set once in the constructor. It drives the image, text and tooltip
        /// of UserStatusField.
        /// </summary>
        public UserNotificationWorkflowStatuses UserNotificationStatus { get; private set; }
        public DataboundField NameField { get; set; }
        public DataboundField AckTimeLimitField { get; set; }
        public DataboundField UserStatusField { get; set; }
        public DataboundField ReplyViaField { get; set; }
        public DataboundField[] NotificationChannelFields { get; set; }
        public string ID { get; set; }
        public bool IsActive { get; set; }
        public bool IsPending { get; private set; }
        /// <summary>
        /// Compared against the filtered list's count, so an empty list after filtering makes this
        /// true (0 == 0).
        /// </summary>
        public bool NoMessagesProcessed { get; private set; }
        public AlertNotification ReplyMessage { get; private set; }
        public List<AlertNotification> AlertNotifications { get; private set; }
        public string Profname { get; set; }
        public MMTICKET Alert { get; set; }
        /// <summary>
        /// Counted over the caller's unfiltered list, so pending entries removed for an inactive
        /// workflow still count here. An empty list gives true.
        /// </summary>
        public bool AllMessagesSent { get; private set; }
        public bool MessageDelivered { get; private set; }
        /// <summary>
        /// Zero unless the alert is open and at least one notification was supplied. Negative
        /// results are clamped to zero.
        /// </summary>
        public TimeSpan AckTimeLimit { get; private set; }
        public bool IsBroadcast { get; private set; }
        /// <summary>
        /// Counted over the filtered copy, like the two counts below. All three feed the Notifying
        /// and Waiting checks in GetStatus.
        /// </summary>
        public int MessagesPendingCount { get; private set; }
        public int MessagesActiveBufferedCount { get; private set; }
        public int MessagesSubmittingCount { get; private set; }

        #endregion

        #region publics

        /// <summary>
        /// The alert and strProfname must not be null: alert.Type is read and
        /// strProfname.GetHashCode() is called directly, and either would throw on null.
        /// </summary>
        public UserNotificationWorkflow(MMTICKET alert, string strProfname, List<AlertNotification> alertNotifications)
        {
            // Replacing a null argument with an empty list lets every later query over
            // alertNotifications run without null checks.
            if (alertNotifications == null)
                alertNotifications = new List<AlertNotification>();

            // init props
            Alert = alert;
            // The ID comes from the string hash of the profile name, so equal names give equal IDs
            // within one process.
            ID = strProfname.GetHashCode().ToString();
            Profname = strProfname;
            // Checked on the caller's list before any filtering. One current notification is
            // enough to make the workflow active.
            IsActive = alertNotifications.Where(m => m.IsCurrentMessage).FirstOrDefault() != null;
            // Copied so that the RemoveAll below changes only this instance's list and never the
            // caller's.
            AlertNotifications = new List<AlertNotification>(alertNotifications);
            // Taken before the pending entries are removed. It is the first notification with a
            // reply time and is null when none has replied.
            ReplyMessage = AlertNotifications.Where(m => m.ReplyTime != null).FirstOrDefault();
            // Callback alerts are treated as broadcast here. This affects the delivered-priority
            // rules and the Waiting check in GetStatus.
            IsBroadcast = alert.Type == AlertTypes.Broadcast || alert.Type == AlertTypes.CallBack;

            // The message XML is parsed only to read the service_to attribute of the header. That
            // attribute decides the callback time-limit case below.
            CXMLMessage msgData = new CXMLMessage();
            msgData.LoadFromString(Alert.MSGDATA);

            // is it a call back alert?
            var servicevector = msgData.GetNodeValue("mm_message/mm_header/@service_to");
            // Matches the whole value "CB" or any path ending in "/CB", for example "A/CB", but
            // not "A/CBX".
            var isCB = servicevector.Equals("CB") || servicevector.EndsWith("/CB");

            // Only inactive workflows drop entries with Unknown status. Active ones keep them so
            // the pending and submitting counts stay visible.
            if (!IsActive)
            {
                // remove all pending
                AlertNotifications.RemoveAll(delegate(AlertNotification a) { return a.MessageStatus == Constants.TicketMessageStatus.Unknown; });
            }

            // True when no remaining notification has a message index or a known status. For
            // example, two entries with index 0 and Unknown status give 2 == 2, so the result is
            // true.
            NoMessagesProcessed = AlertNotifications.Count(a => a.TicketMessage.MSGINDEX == 0 &&
                a.TicketMessage.MessageStatus == Constants.TicketMessageStatus.Unknown
                ) == AlertNotifications.Count;

            MessagesPendingCount = AlertNotifications.Count(a => a.IsPending);
            MessagesActiveBufferedCount = AlertNotifications.Count(a => a.IsActiveBuffered);
            // Submitting means a message index has been assigned but no status has come back yet.
            MessagesSubmittingCount = AlertNotifications.Count(a => a.TicketMessage.MSGINDEX > 0 && a.TicketMessage.MessageStatus == Constants.TicketMessageStatus.Unknown);
            // Starting value only. The loop below clears it as soon as any notification has
            // progressed.
            IsPending = alert.Status == AlertStatus.Open;

            // This loop reads the caller's list, not the filtered copy, so pending entries removed
            // for an inactive workflow still clear IsPending. IsPending stays true only while the
            // alert is open and no message has an index or a known status.
            foreach (AlertNotification am in alertNotifications)
            {
                if (am.TicketMessage.MSGINDEX > 0 || am.MessageStatus != Constants.TicketMessageStatus.Unknown)
                {
                    IsPending = false;
                    break;
                }
            }

            #region NameField
            this.NameField = GetName(strProfname);
            #endregion

            #region AckTimeLimitField
            // Uses the unfiltered list, so an inactive workflow whose entries were all pending
            // still reaches this block.
            if (alert.Status == AlertStatus.Open && alertNotifications.Count > 0)
            {
                var timelimit = TimeSpan.Zero;

                // The last entry of the unfiltered list is taken as the original message, so the
                // order the caller supplies matters.
                var originalMessage = alertNotifications.Last();
                // Same rule as ReplyMessage, but read from the unfiltered list.
                var timeCompletedMessage = alertNotifications.Where(m => m.ReplyTime != null).FirstOrDefault();
                //1. if the ticket is completed
                if (timeCompletedMessage != null)
                {
                    // Case 1 shows the elapsed time from the original send to the first reply. For
                    // example, a send at 10:00 and a reply at 10:05 give 5 minutes.
                    var beginTime = originalMessage.SendingTime;
                    var endTime = timeCompletedMessage.ReplyTime.Value;
                    timelimit = endTime.Subtract(beginTime);
                }
                else
                {
                    if (!IsActive && !IsPending)//2. user has closed the ticket
                    {
                        timelimit = TimeSpan.Zero;
                    }
                    else if (!IsActive && IsPending)//3. user has not triggered any ticket yet
                    {
                        if (originalMessage.UserAckTimeout != null)
                        {
                            // When the original message has its own user acknowledgement timeout,
                            // that value is shown as is.
                            timelimit = originalMessage.UserAckTimeout.Value;
                        }
                        else //call back alert. there can be only one
                        {
                            if (isCB)
                            {
                                // For a callback, the timeout of a single channel is shown.
                                timelimit = originalMessage.ChannelTimeout;
                            }
                            else
                            {
                                // Otherwise each notification gets one channel timeout in turn.
                                // For example, 30 seconds and 4 notifications give 120 seconds.
                                timelimit = TimeSpan.FromSeconds(originalMessage.ChannelTimeout.TotalSeconds * alertNotifications.Count);
                            }
                        }
                    }
                    else if (IsActive)//4. user are notified
                    {
                        if (originalMessage.ReplyTimeOut != null)
                        {
                            // Remaining time until the reply timeout, measured against UTC now. A
                            // passed deadline gives a negative value that is clamped below.
                            // Without ReplyTimeOut the limit stays zero.
                            timelimit = originalMessage.ReplyTimeOut.Value.Subtract(DateTime.UtcNow);
                        }
                    }
                }
                // Keeps the shown limit and AckTimeLimit non-negative. A case 1 reply recorded
                // before the send time also ends up at zero here.
                if (timelimit.CompareTo(TimeSpan.Zero) < 0)
                {
                    timelimit = TimeSpan.Zero;
                }
                
                // Active workflows get the time wrapped in highlight markup. Inactive ones get the
                // plain text.
                if (IsActive)
                {
                    AckTimeLimitField = UIDataBinder.GetTimeSpanString(timelimit, "<span class='Important'>", "</span>");
                }
                else
                {
                    AckTimeLimitField = UIDataBinder.GetTimeSpanString(timelimit);
                }
                this.AckTimeLimit = timelimit;
            }
            else
            {
                // Outside the open status, or with no notification, no limit is shown, and
                // AckTimeLimit is zero.
                AckTimeLimitField = String.Empty;
                this.AckTimeLimit = TimeSpan.Zero;
            }
            #endregion

            #region AllMessagesSent
            // A reserved message never blocks this flag. Only non-reserved entries with index 0
            // and Unknown status count as unsent.
            AllMessagesSent = alertNotifications.Count(delegate(AlertNotification m)
                {
                    return !m.IsReservedMessage && m.TicketMessage.MSGINDEX == 0 && m.TicketMessage.MessageStatus == Constants.TicketMessageStatus.Unknown;
                }) == 0;
            #endregion

            #region MessageDelivered
            // Delivery is recognised either from the ticket message status or from the outbound
            // message's last status text, compared without regard to case. One match anywhere in
            // the unfiltered list is enough.
            MessageDelivered = (alertNotifications.FirstOrDefault(delegate(AlertNotification m)
                {
                    return m.TicketMessage.MessageStatus == Constants.TicketMessageStatus.Delivered ||
                           (m.OutboundMessage != null && m.OutboundMessage.LASTSTATUS != null && m.OutboundMessage.LASTSTATUS.Equals("delivered", StringComparison.InvariantCultureIgnoreCase));
                })) != null;
            #endregion

            #region UserStatusField

            DataboundField userStatusField = new DataboundField();

            // Must run after every flag and count above is set, because GetStatus reads them.
            this.UserNotificationStatus = GetStatus();

            userStatusField.ImageUrl = GetUserNotificationStatusImageUrl(this.UserNotificationStatus);
            userStatusField.ImageTooltip = GetUserNotificationStatusTooltip(this.UserNotificationStatus);
            userStatusField.Text = GetUserNotificationStatusText(this.UserNotificationStatus);
            // The tooltip is shared by image and text. It is empty for every status except
            // Notifying and Waiting.
            userStatusField.TextTooltip = userStatusField.ImageTooltip;
            // For Pending and Unknown the content is marked hidden, and the not-available string
            // is supplied as ContentNoneText.
            userStatusField.IsContentVisible = this.UserNotificationStatus != UserNotificationWorkflowStatuses.Pending && this.UserNotificationStatus != UserNotificationWorkflowStatuses.Unknown;
            userStatusField.ContentNoneText = Resources.StringTable.ALERT_DETAILS_NM_NA;

            UserStatusField = userStatusField;

            #endregion

            #region ReplyField

            DataboundField replyField = new DataboundField();

            // Uses ReplyMessage from the copied list. Text has the form "channel name (reply
            // time)", with the channel name also used as the image tooltip.
            if (ReplyMessage != null)
            {
                replyField.Text = string.Format("{0} ({1})", MediaChannelManager.GetMediaChannelNameFromStringTable(ReplyMessage.TicketMessage.REPLYMEDIUM), UIDataBinder.GetCurrentDateTime(ReplyMessage.TicketMessage.REPLYTIME));
                replyField.ImageUrl = MediaChannelManager.GetMediaTypeImageUrl(ReplyMessage.TicketMessage.REPLYMEDIUM, true);
                replyField.ImageTooltip = MediaChannelManager.GetMediaChannelNameFromStringTable(ReplyMessage.TicketMessage.REPLYMEDIUM);
            }
            else
            {
                // With no reply, only the not-available text is supplied, and the image and text
                // are left unset.
                replyField.IsContentVisible = false;
                replyField.ContentNoneText = Resources.StringTable.ALERT_DETAILS_NM_NA;
            }

            ReplyViaField = replyField;

            #endregion
        }

        #endregion

        #region privates

        /// <summary>
        /// Looks up the full name for a username. For SubscriptionUser alerts, when that name is
        /// empty or equal to the username, the subscription profile store is tried, and its name is
        /// used only if non-empty and different from the username. For example, the main store
        /// returns "u1" for user "u1" and the subscription store returns "Team Lead", so "Team
        /// Lead" is kept. A name found this way is shortened to MAX_LENGTH_FULLNAME; otherwise the
        /// username itself is returned.
        /// </summary>
        private string GetName(string strProfName)
        {
            string strFullname = ProfileDataManager.GetProfileFullnameByUsername(strProfName);
            if (this.Alert.Type == AlertTypes.SubscriptionUser)
            {
                if (string.IsNullOrEmpty(strFullname) || (strProfName != null && strProfName.Equals(strFullname)))
                {
                    string strSubsProfileFullname = SubscriptionProfileDataManager.GetProfileFullnameByUsername(strProfName);
                    if (!string.IsNullOrEmpty(strSubsProfileFullname) && !strSubsProfileFullname.Equals(strProfName))
                    {
                        strFullname = strSubsProfileFullname;
                    }
                }
            }

            if (!string.IsNullOrEmpty(strFullname))
            {
                strFullname = StringFormatter.ToMaxLengthStringCutRear(strFullname, MAX_LENGTH_FULLNAME);
            }
            else
            {
                strFullname = strProfName;
            }

            return strFullname;
        }

        /// <summary>
        /// Picks the best status across the filtered notifications. A status replaces the current
        /// one only when it sits earlier in AlertNotificationManager.BestMessageStatusOrder. For
        /// example, with Failed first and then Acknowledged earlier in that order, Acknowledged
        /// wins. The chosen status is then mapped, first directly, then by priority and alert
        /// state, and finally by the fallback switch.
        /// </summary>
        private UserNotificationWorkflowStatuses GetStatus()
        {
            Constants.TicketMessageStatus? userStatus = null;
            bool abandoned = false;

            foreach (AlertNotification alert in this.AlertNotifications)
            {
                if (userStatus == null)
                {
                    userStatus = alert.MessageStatus;
                }
                else if (userStatus.Value != alert.MessageStatus)
                {
                    int i1 = AlertNotificationManager.BestMessageStatusOrder.IndexOf(userStatus.Value);
                    int i2 = AlertNotificationManager.BestMessageStatusOrder.IndexOf(alert.MessageStatus);

                    if (i2 < i1)
                    {
                        userStatus = alert.MessageStatus;
                    }
                }

                abandoned |= alert.Abandoned;
            }

            // No notifications left after filtering gives Unknown, which also hides the status
            // content.
            if (userStatus == null)
            {
                return UserNotificationWorkflowStatuses.Unknown;
            }

            switch (userStatus.Value)
            {
                case Constants.TicketMessageStatus.Acknowledged:
                    return UserNotificationWorkflowStatuses.Acknowledged;
                case Constants.TicketMessageStatus.Closed:
                    return UserNotificationWorkflowStatuses.Closed;
                case Constants.TicketMessageStatus.NotAccepted:
                    return UserNotificationWorkflowStatuses.Declined;
                case Constants.TicketMessageStatus.UserUnavailable:
                    return UserNotificationWorkflowStatuses.Unavailable;
                case Constants.TicketMessageStatus.Forwarded:
                    return UserNotificationWorkflowStatuses.Forwarded;
                default:
                    // A delivered status maps by priority. Low gives Delivered. Major gives
                    // AcknowledgedDelivered only for non-broadcast alerts, and Critical only for
                    // broadcast or callback alerts. Any other case falls through to the workflow
                    // checks.
                    if (this.Alert.Priority == TicketPriorities.Low && userStatus.Value == Constants.TicketMessageStatus.Delivered)
                    {
                        return UserNotificationWorkflowStatuses.Delivered;
                    }
                    else if (!IsBroadcast && this.Alert.Priority == TicketPriorities.Major && userStatus.Value == Constants.TicketMessageStatus.Delivered)
                    {
                        return UserNotificationWorkflowStatuses.AcknowledgedDelivered;
                    }
                    else if (IsBroadcast && this.Alert.Priority == TicketPriorities.Critical && userStatus.Value == Constants.TicketMessageStatus.Delivered)
                    {
                        return UserNotificationWorkflowStatuses.AcknowledgedDelivered;
                    }
                    else if (Alert.Status == AlertStatus.Open)
                    {
                        if (IsPending)
                        {
                            return UserNotificationWorkflowStatuses.Pending;
                        }
                        else if (IsActive)
                        {
                            // Any pending, submitting or buffered message on an active workflow
                            // means notifications are still going out.
                            if (MessagesPendingCount > 0 || MessagesSubmittingCount > 0 || MessagesActiveBufferedCount > 0)
                            {
                                return UserNotificationWorkflowStatuses.Notifying;
                            }
                        }
                        
                        // Waiting needs an active workflow with nothing left in flight and at
                        // least one delivery, and it applies only to non-broadcast alerts or
                        // critical broadcast ones.
                        if (IsActive && 
                            MessagesPendingCount == 0 && 
                            MessagesActiveBufferedCount == 0 && 
                            MessagesSubmittingCount == 0 && 
                            MessageDelivered && (!IsBroadcast || (IsBroadcast && Alert.Priority == TicketPriorities.Critical)))
                        {
                            return UserNotificationWorkflowStatuses.Waiting;
                        }
                    }
                    else if (NoMessagesProcessed)
                    {
                        return UserNotificationWorkflowStatuses.Unprocessed;                        
                    }
                    // Final mapping for every case not returned above. For example, a closed Major
                    // broadcast alert whose best status is Delivered ends here as NoReply.
                    switch (userStatus.Value)
                    {
                        case Constants.TicketMessageStatus.Unknown:
                        case Constants.TicketMessageStatus.SoftwareError:
                        case Constants.TicketMessageStatus.Omitted:
                            return UserNotificationWorkflowStatuses.Failed;
                        case Constants.TicketMessageStatus.Error:
                            return UserNotificationWorkflowStatuses.Error;
                        case Constants.TicketMessageStatus.Failed:
                            return UserNotificationWorkflowStatuses.Failed;
                        case Constants.TicketMessageStatus.Unanswered:
                        case Constants.TicketMessageStatus.Delivered:
                            return UserNotificationWorkflowStatuses.NoReply;
                        default:
                            return UserNotificationWorkflowStatuses.Unknown;
                    }
            }
        }
        /// <summary>
        /// Notifying, Waiting and AcknowledgedDelivered use fixed image paths. The other named
        /// statuses reuse the image for the matching message status, and Pending and Unknown get an
        /// empty string.
        /// </summary>
        private string GetUserNotificationStatusImageUrl(UserNotificationWorkflowStatuses status)
        {
            switch (status)
            {
                case UserNotificationWorkflowStatuses.Notifying:
                    return "~/images/Ticket_Messages/user_arrow2.png";
                case UserNotificationWorkflowStatuses.Waiting:
                    return "~/images/Ticket_Messages/user_time.png";
                case UserNotificationWorkflowStatuses.Forwarded:
                    return AlertNotificationManager.GetMessageStatusImageUrl(Constants.TicketMessageStatus.Forwarded);
                case UserNotificationWorkflowStatuses.Declined:
                    return AlertNotificationManager.GetMessageStatusImageUrl(Constants.TicketMessageStatus.NotAccepted);
                case UserNotificationWorkflowStatuses.Acknowledged:
                    return AlertNotificationManager.GetMessageStatusImageUrl(Constants.TicketMessageStatus.Acknowledged);
                case UserNotificationWorkflowStatuses.Closed:
                    return AlertNotificationManager.GetMessageStatusImageUrl(Constants.TicketMessageStatus.Closed);
                case UserNotificationWorkflowStatuses.Unavailable:
                    return AlertNotificationManager.GetMessageStatusImageUrl(Constants.TicketMessageStatus.UserUnavailable);
                case UserNotificationWorkflowStatuses.AcknowledgedDelivered:
                    return "~/images/Ticket_Messages/mail_user.png";
                case UserNotificationWorkflowStatuses.Delivered:
                    return AlertNotificationManager.GetMessageStatusImageUrl(Constants.TicketMessageStatus.Delivered);
                case UserNotificationWorkflowStatuses.NoReply:
                    return AlertNotificationManager.GetMessageStatusImageUrl(Constants.TicketMessageStatus.Unanswered);
                case UserNotificationWorkflowStatuses.Failed:
                    return AlertNotificationManager.GetMessageStatusImageUrl(Constants.TicketMessageStatus.Failed);
                case UserNotificationWorkflowStatuses.Error:
                    return AlertNotificationManager.GetMessageStatusImageUrl(Constants.TicketMessageStatus.Error);
                case UserNotificationWorkflowStatuses.Unprocessed:
                    return AlertNotificationManager.GetMessageStatusImageUrl(Constants.TicketMessageStatus.Unknown);

                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// AcknowledgedDelivered shares the Delivered text and differs only in its image. Pending
        /// and Unknown get an empty string.
        /// </summary>
        private string GetUserNotificationStatusText(UserNotificationWorkflowStatuses status)
        {
            switch (status)
            {
                case UserNotificationWorkflowStatuses.Notifying:
                    return Resources.StringTable.TICKET_USER_STATUS_NOTIFYING;
                case UserNotificationWorkflowStatuses.Waiting:
                    return Resources.StringTable.TICKET_USER_STATUS_WAITING;

                case UserNotificationWorkflowStatuses.Declined:
                    return AlertNotificationManager.GetMessageStatusFromStringTable(Constants.TicketMessageStatus.NotAccepted);
                case UserNotificationWorkflowStatuses.Forwarded:
                    return AlertNotificationManager.GetMessageStatusFromStringTable(Constants.TicketMessageStatus.Forwarded);
                case UserNotificationWorkflowStatuses.Acknowledged:
                    return AlertNotificationManager.GetMessageStatusFromStringTable(Constants.TicketMessageStatus.Acknowledged);
                case UserNotificationWorkflowStatuses.Closed:
                    return AlertNotificationManager.GetMessageStatusFromStringTable(Constants.TicketMessageStatus.Closed);
                case UserNotificationWorkflowStatuses.Unavailable:
                    return AlertNotificationManager.GetMessageStatusFromStringTable(Constants.TicketMessageStatus.UserUnavailable);
                case UserNotificationWorkflowStatuses.AcknowledgedDelivered:                
                case UserNotificationWorkflowStatuses.Delivered:
                    return AlertNotificationManager.GetMessageStatusFromStringTable(Constants.TicketMessageStatus.Delivered);
                case UserNotificationWorkflowStatuses.NoReply:
                    return AlertNotificationManager.GetMessageStatusFromStringTable(Constants.TicketMessageStatus.Unanswered);
                case UserNotificationWorkflowStatuses.Failed:
                    return AlertNotificationManager.GetMessageStatusFromStringTable(Constants.TicketMessageStatus.Failed);
                case UserNotificationWorkflowStatuses.Error:
                    return AlertNotificationManager.GetMessageStatusFromStringTable(Constants.TicketMessageStatus.Error);
                case UserNotificationWorkflowStatuses.Unprocessed:
                    return AlertNotificationManager.GetMessageStatusFromStringTable(Constants.TicketMessageStatus.Unknown);

                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Only the two workflow-only statuses have descriptions. Every other status returns an
        /// empty tooltip.
        /// </summary>
        private string GetUserNotificationStatusTooltip(UserNotificationWorkflowStatuses status)
        {
            switch (status)
            {
                case UserNotificationWorkflowStatuses.Notifying:
                    return Resources.StringTable.TICKET_STATUS_NOTIFY_DESC;
                case UserNotificationWorkflowStatuses.Waiting:
                    return Resources.StringTable.TICKET_STATUS_WAITING_DESC;                
                default:
                    return string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// The field values are formatted through their own ToString. The three boolean flags and
        /// IsActive are included to show how the status was reached.
        /// </summary>
        public override string ToString()
        {
            return string.Format("UserNotificationWorkflow: Name: {0}, Status: {1}, Reply: {2}, Ack: {3}, IsActive: {4}, IsPending: {5}, AllMessagesSent: {6}, MessageDelivered: {7}",
                this.NameField,
                this.UserStatusField,
                this.ReplyViaField,
                this.AckTimeLimitField,
                this.IsActive,
                this.IsPending,
                this.AllMessagesSent,
                this.MessageDelivered);
        }
    }
}

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Base class of most of the classes having the ViewInfo suffix
    /// </summary>
    public abstract class ViewInfo
    {
        #region Protected Properties

        /// <summary>
        /// Null outside an HTTP request, or when the current handler is not a BasePage.
        /// </summary>
        protected BasePage Page
        {
            get
            {
                return (HttpContext.Current != null) ? HttpContext.Current.CurrentHandler as BasePage : null;
            }
        }

        /// <summary>
        /// Reads Page without a null check, so it may only be used during a request whose handler
        /// is a BasePage; otherwise it throws.
        /// </summary>
        protected MMIdentity MMIdentity
        {
            get
            {
                return Page.MMIdentity;
            }
        }

        protected HttpRequest Request
        {
            get
            {
                // Null outside an HTTP request, so callers that may run without a request must
                // check it.
                return (HttpContext.Current != null) ? HttpContext.Current.Request : null;
            }
        }

        /// <summary>
        /// Cache for TextSizer, held per ViewInfo instance and created on first access.
        /// </summary>
        private TextSizeCalculator m_textSizeCalculator = null;

        protected TextSizeCalculator TextSizer
        {
            get
            {
                if (m_textSizeCalculator == null)
                {
                    // Every instance measures text with an 11-point Tahoma font. A different font
                    // needs its own calculator.
                    m_textSizeCalculator = new TextSizeCalculator("Tahoma", 11.0f);
                }
                return m_textSizeCalculator;
            }
        }

        #endregion
    }
}
