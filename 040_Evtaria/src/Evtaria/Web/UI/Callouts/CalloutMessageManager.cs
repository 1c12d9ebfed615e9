/*
 * Turns a callout alert's delivery records into one status entry per recipient, and maps tile
 * colours, statuses and roles to image paths or CSS class names for display. MergeUserMessages
 * groups messages by destination name and picks one message per recipient through a fixed order of
 * rules. It writes a localized reply text onto that message and in some branches also overwrites
 * its Status. GetUserStatusColor reads that Status, so its colour reflects any value
 * MergeUserMessages rewrote. The class holds no state, and all its methods are static.
 */
using Evtaria.Models.Callouts;
using Evtaria.Web.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Constants = Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.Web.UI.Users;

namespace Evtaria.Web.UI.Callouts
{
    public static class CalloutMessageManager
    {
        #region Public Static ==> Methods        

        /// <summary>
        /// Each of the four tile colours has its own down-arrow image, and any other value gives an
        /// empty string instead of a path.
        /// </summary>
        public static string GetTileArrowImageUrl(TileControlColors tileColor)
        {
            switch (tileColor)
            {
                case TileControlColors.Green:
                    return "~/images/stylized/tileInfoPanel_Down_Arrow_Green.png";
                case TileControlColors.Orange:
                    return "~/images/stylized/tileInfoPanel_Down_Arrow_Orange.png";
                case TileControlColors.Gray:
                    return "~/images/stylized/tileInfoPanel_Down_Arrow_Gray.png";
                case TileControlColors.Blue:
                    return "~/images/stylized/tileInfoPanel_Down_Arrow_Blue.png";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Works once per distinct DestinationName, and the first rule that matches decides that
        /// recipient's entry before the loop moves on. ReplyText, and sometimes Status, are set on
        /// the chosen message itself. A recipient that no rule matches is left out of the result.
        /// </summary>
        public static List<CalloutAlertMessageInfo> MergeUserMessages(CalloutAlertInfo alertInfo)
        {
            List<CalloutAlertMessageInfo> userMessages = new List<CalloutAlertMessageInfo>();

            // Distinct here uses default, case-sensitive string comparison, while the filter below
            // matches names case-insensitively.
            foreach (var user in alertInfo.AlertMessages.Select(message => message.DestinationName).Distinct())
            {
                // messages is a deferred query, so each All, First or Last below runs it again
                // over alertInfo.AlertMessages.
                var messages = alertInfo.AlertMessages.Where(m => string.Equals(m.DestinationName, user, StringComparison.OrdinalIgnoreCase));

                // all not started
                if (messages.All(m => (m.Status == Constants.TicketMessageStatus.Unknown) && (!m.MessageIndex.HasValue || m.MessageIndex == 0)))
                {
                    var oMessage = messages.First();
                    oMessage.ReplyText = Resources.StringTable.CALLOUTS_USER_STATUS_NOT_STARTED;
                    userMessages.Add(oMessage);
                    continue;
                }

                //     all failed
                if (messages.All(m => m.Status == Constants.TicketMessageStatus.Failed ||
                                        m.Status == Constants.TicketMessageStatus.UserUnavailable ||
                                        m.Status == Constants.TicketMessageStatus.Failed ||
                                        m.Status == Constants.TicketMessageStatus.Omitted ||
                                        m.Status == Constants.TicketMessageStatus.Failed ||
                                        m.Status == Constants.TicketMessageStatus.Failed))
                {
                    var oMessage = messages.Last();
                    oMessage.ReplyText = Resources.StringTable.CALLOUTS_USER_STATUS_ALL_FAILED;
                    userMessages.Add(oMessage);
                    continue;
                }

                //    message acknowledged
                CalloutAlertMessageInfo message = messages.FirstOrDefault(m => m.Status == Constants.TicketMessageStatus.Acknowledged || (alertInfo.Priority != (int)NotificationPriorities.Low && m.Status == Constants.TicketMessageStatus.Delivered));
                if (message != null)
                {
                    if (message.ReplyText == null || message.ReplyText.Trim().Length == 0)
                        message.ReplyText = Resources.StringTable.CALLOUTS_USER_STATUS_ACKNOWLEDGED;
                    userMessages.Add(message);
                    continue;
                }

                //    message declined
                message = messages.FirstOrDefault(m => m.Status == Constants.TicketMessageStatus.NotAccepted);
                if (message != null)
                {
                    if (message.ReplyText == null || message.ReplyText.Trim().Length == 0)
                        message.ReplyText = Resources.StringTable.CALLOUTS_USER_STATUS_DECLINED;
                    userMessages.Add(message);
                    continue;
                }

                //   message close
                message = messages.FirstOrDefault(m => m.Status == Constants.TicketMessageStatus.Closed);
                if (message != null)
                {
                    if (message.ReplyText == null || message.ReplyText.Trim().Length == 0)
                        message.ReplyText = Resources.StringTable.CALLOUTS_USER_STATUS_CLOSED;
                    userMessages.Add(message);
                    continue;
                }

                // if destination is not team (we do not hat to close all users of the team)
                if (alertInfo.DestinationType == AlertTypes.Email || alertInfo.DestinationType == AlertTypes.SMS || alertInfo.DestinationType == AlertTypes.Call)
                {
                    CalloutAlertMessageInfo oMessage = messages.Last();
                    // message not replied
                    if (oMessage.Status == Constants.TicketMessageStatus.Unanswered)
                    {
                        oMessage.ReplyText = Resources.StringTable.CALLOUTS_USER_STATUS_NOT_REPLIED;
                        userMessages.Add(oMessage);
                        continue;
                    }

                    // message forwarded
                    if (oMessage.Status == Constants.TicketMessageStatus.Forwarded)
                    {
                        oMessage.ReplyText = Resources.StringTable.CALLOUTS_USER_STATUS_FORWARDED;
                        userMessages.Add(oMessage);
                        continue;
                    }

                    // happens in the case of sharedtime
                    if (alertInfo.Status != AlertStatus.Processing)
                    {
                        oMessage.ReplyText = Resources.StringTable.CALLOUTS_USER_STATUS_NOT_REPLIED;
                        oMessage.Status = Constants.TicketMessageStatus.Unanswered;
                        userMessages.Add(oMessage);
                        continue;
                    }
                }

                // Team and Group recipients always finish in this block, so the in-progress rules
                // below apply only to other destination types.
                if (alertInfo.DestinationType == AlertTypes.Team || alertInfo.DestinationType == AlertTypes.Group)
                {
                    // check if overdue -> not replied
                    CalloutAlertMessageInfo oMessage = messages.LastOrDefault(m => (m.Status != Constants.TicketMessageStatus.Unknown || m.MessageIndex > 0));
                    // Overdue, HeadlineOverdue, or DateTime.UtcNow at or past Timeout marks the
                    // recipient as not replied, and anything else is in progress. Both paths
                    // overwrite Status, with Unanswered or Delivered, and GetUserStatusColor later
                    // turns that into Orange or a Delivered colour.
                    if ((alertInfo.Status == AlertStatus.Overdue) || (alertInfo.Status == AlertStatus.HeadlineOverdue) || DateTime.UtcNow >= alertInfo.Timeout)
                    {
                        oMessage.ReplyText = Resources.StringTable.CALLOUTS_USER_STATUS_NOT_REPLIED;
                        oMessage.Status = Constants.TicketMessageStatus.Unanswered;
                        userMessages.Add(oMessage);
                        continue;
                    }

                    // in progress
                    oMessage.ReplyText = Resources.StringTable.CALLOUTS_USER_STATUS_IN_PROGRESS;
                    oMessage.Status = Constants.TicketMessageStatus.Delivered;
                    userMessages.Add(oMessage);
                    continue;
                }


                //  message sw inProgress
                message = messages.LastOrDefault(m => m.Status == Constants.TicketMessageStatus.Delivered || m.Status == Constants.TicketMessageStatus.Buffered);
                if (message != null)
                {
                    message.ReplyText = Resources.StringTable.CALLOUTS_USER_STATUS_IN_PROGRESS;
                    userMessages.Add(message);
                    continue;
                }

                // not yet
                message = messages.LastOrDefault(m => (m.Status != Constants.TicketMessageStatus.Unknown || m.MessageIndex > 0));
                if (message != null)
                {
                    message.ReplyText = Resources.StringTable.CALLOUTS_USER_STATUS_IN_PROGRESS;
                    message.Status = Constants.TicketMessageStatus.Delivered;
                    userMessages.Add(message);
                    continue;
                }
            }

            return userMessages;
        }

        /// <summary>
        /// Unknown with a positive index gives Blue, and other Unknown messages give Gray.
        /// Delivered is Green only when alertInfo is non-null and its priority is not Low, which
        /// matches the acknowledgement rule in MergeUserMessages. Statuses with no case here, such
        /// as Failed, NotAccepted or Unanswered, fall to Orange.
        /// </summary>
        public static string GetUserStatusColor(CalloutAlertInfo alertInfo, CalloutAlertMessageInfo messageInfo)
        {
            switch (messageInfo.Status)
            {
                case Constants.TicketMessageStatus.Unknown:
                    if (messageInfo.MessageIndex != null && messageInfo.MessageIndex > 0)
                        return "UserImagePanel Blue";
                    else
                        return "UserImagePanel Gray";
                case Constants.TicketMessageStatus.Buffered:
                    return "UserImagePanel Blue";
                case Constants.TicketMessageStatus.Delivered:
                    return (alertInfo != null && alertInfo.Priority != (int)NotificationPriorities.Low) ? "UserImagePanel Green" : "UserImagePanel Blue";
                case Constants.TicketMessageStatus.Forwarded:
                    return "UserImagePanel Blue";
                case Constants.TicketMessageStatus.Acknowledged:
                case Constants.TicketMessageStatus.Closed:
                    return "UserImagePanel Green";
                default:
                    return "UserImagePanel Orange";
            }
        }

        /// <summary>
        /// A non-empty profile image from UserManager, requested with the argument 50, takes
        /// precedence for a known user id. Failing that, the security level picks a role icon. An
        /// unlisted level or a null one ends at the generic user icon.
        /// </summary>
        public static string GetUserRoleImage(int? nSecurityLevel, int? nUserID)
        {
            if (nUserID != null)
            {
                string profileImageSrc = UserManager.GetProfileImageSource(nUserID.Value, 50);
                if (!String.IsNullOrEmpty(profileImageSrc))
                {
                    return profileImageSrc;
                }
            }

            if (nSecurityLevel != null)
            {
                switch (nSecurityLevel)
                {
                    case (int)SystemRoles.Administrator:
                        return "../images/stylized/roles/administrator_32.png";
                    case (int)SystemRoles.PowerUser:
                        return "../images/stylized/roles/teamleader_32.png";
                    case (int)SystemRoles.AlertUser:
                        return "../images/stylized/roles/alertuser_32.png";
                    case (int)SystemRoles.SubscriptionUser :
                        return "../images/stylized/roles/subscriptionuser_32.png";
                    default:
                        break;
                }
            }

            return "../images/stylized/roles/user_32.png";
        }

        /// <summary>
        /// A null reply time gives null instead of text; otherwise DateTimeManager formats the
        /// value with true passed as its second argument.
        /// </summary>
        public static string GetFormatedTime(DateTimeManager dateTimeManager ,DateTime? replyTime)
        {
            if (replyTime == null)
                return null;
            else
                return dateTimeManager.GetDateTimeDisplayString(replyTime.Value, true);
        }
        #endregion
    }
}
