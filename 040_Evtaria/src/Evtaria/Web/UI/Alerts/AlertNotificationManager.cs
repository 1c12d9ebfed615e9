/*
 * Turns ticket-message statuses into icon paths and localized labels, tests whether a status is a
 * user status, and exposes a fixed ranking of statuses. GetAlertNotifications builds one
 * AlertNotification per ticket-message row, reading the target service, recipient type and the two
 * response delays from the alert's stored XML. Only for open alerts, it then calls
 * UpdateRuntimeDetails on each notification with an end time. Which end time each one gets depends
 * on whether the alert targets a user, targets the CB service or has a user delay. Rows must
 * arrive grouped by profile name, because profile runs are found by comparing each row with the
 * one before it.
 */
using System;
using System.Collections.Generic;

using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Constants = Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using EADB = Evtaria.DataAccess.EA.Database;
using Evtaria.Xml;
using Evtaria.Common;
using Evtaria.DataAccess.EA.Alerts;

namespace Evtaria.Web.UI.Alerts
{
    public class AlertNotificationManager
    {
        /// <summary>
        /// A fixed ranking of 15 message statuses with Closed first. FloodProtected is not in it,
        /// so IndexOf on this list returns -1 for that status.
        /// </summary>
        private static List<Constants.TicketMessageStatus> m_listBestMessageStatusOrder = new List<Constants.TicketMessageStatus>(new Constants.TicketMessageStatus[]
                    {
                        Constants.TicketMessageStatus.Closed,
                        Constants.TicketMessageStatus.Acknowledged,
                        Constants.TicketMessageStatus.NotAccepted,
                        Constants.TicketMessageStatus.UserUnavailable,
                        Constants.TicketMessageStatus.Delivered,
                        Constants.TicketMessageStatus.Buffered,
                        Constants.TicketMessageStatus.Unknown,
                        Constants.TicketMessageStatus.Unanswered,
                        Constants.TicketMessageStatus.Failed,
                        Constants.TicketMessageStatus.Error,
                        Constants.TicketMessageStatus.Withheld,
                        Constants.TicketMessageStatus.Forwarded,
                        Constants.TicketMessageStatus.SoftwareError,
                        Constants.TicketMessageStatus.Answered,
                        Constants.TicketMessageStatus.Omitted
                    });

        /// <summary>
        /// Hands out the shared static list itself rather than a copy, so any change a caller makes
        /// is seen by every later caller.
        /// </summary>
        public static List<Constants.TicketMessageStatus> BestMessageStatusOrder
        {
            get { return AlertNotificationManager.m_listBestMessageStatusOrder; }
        }

        /// <summary>
        /// Error and SoftwareError share one icon, as do Delivered and Answered; an unmatched
        /// status yields an empty string.
        /// </summary>
        public static string GetMessageStatusImageUrl(Constants.TicketMessageStatus ticketMessageStatus)
        {
            switch (ticketMessageStatus)
            {
                case Constants.TicketMessageStatus.Unknown:
                    return "~/images/Ticket_Messages/mail_unknown.png";

                case Constants.TicketMessageStatus.Acknowledged:
                    return "~/images/Ticket_Messages/alert_user.png";

                case Constants.TicketMessageStatus.NotAccepted:
                    return "~/images/Ticket_Messages/user_arrow.png";

                case Constants.TicketMessageStatus.Unanswered:
                    return "~/images/Ticket_Messages/user_ball_glass_red.png";

                case Constants.TicketMessageStatus.Error:
                    return "~/images/Ticket_Messages/application_error.png";

                case Constants.TicketMessageStatus.Failed:
                    return "~/images/Ticket_Messages/mail_error.png";

                case Constants.TicketMessageStatus.Buffered:
                    return "~/images/Ticket_Messages/mailbox_full.png";

                case Constants.TicketMessageStatus.Delivered:
                    return "~/images/Ticket_Messages/mail_preferences.png";

                case Constants.TicketMessageStatus.SoftwareError:
                    return "~/images/Ticket_Messages/application_error.png";

                case Constants.TicketMessageStatus.Closed:
                    return "~/images/Ticket_Messages/alarm_16_ok.png";

                case Constants.TicketMessageStatus.Answered:
                    return "~/images/Ticket_Messages/mail_preferences.png";

                case Constants.TicketMessageStatus.UserUnavailable:
                    return "~/images/Ticket_Messages/user_unavailable.png";

                case Constants.TicketMessageStatus.Omitted:
                    return "~/images/Ticket_Messages/mail_up.png";

                case Constants.TicketMessageStatus.Withheld:
                    return "~/images/Ticket_Messages/mail_ball_grey.png";

                case Constants.TicketMessageStatus.Forwarded:
                    return "~/images/Ticket_Messages/mail_forwarded.png";

                case Constants.TicketMessageStatus.FloodProtected:
                    return "~/images/Ticket_Messages/mail_protect.png";
            }

            return string.Empty;
        }

        /// <summary>
        /// The resource keys do not always echo the enum name: Unknown uses the not-sent text and
        /// Withheld uses the abandoned text. A status outside the cases falls back to its enum name
        /// instead of a localized label.
        /// </summary>
        public static string GetMessageStatusFromStringTable(Constants.TicketMessageStatus ticketMessageStatus)
        {
            switch (ticketMessageStatus)
            {
                case Constants.TicketMessageStatus.Unknown:
                    return Resources.StringTable.ALERT_DETAILS_NM_NOT_SENT;

                case Constants.TicketMessageStatus.Acknowledged:
                    return Resources.StringTable.TICKET_MSG_STATUS_ACCEPTED;

                case Constants.TicketMessageStatus.NotAccepted:
                    return Resources.StringTable.TICKET_MSG_STATUS_NOTACCEPTED;

                case Constants.TicketMessageStatus.Unanswered:
                    return Resources.StringTable.TICKET_MSG_STATUS_UNANSWERED;

                case Constants.TicketMessageStatus.Error:
                    return Resources.StringTable.TICKET_MSG_STATUS_ERROR;

                case Constants.TicketMessageStatus.Failed:
                    return Resources.StringTable.TICKET_MSG_STATUS_FAILED;

                case Constants.TicketMessageStatus.Buffered:
                    return Resources.StringTable.TICKET_MSG_STATUS_BUFFERED;

                case Constants.TicketMessageStatus.Delivered:
                    return Resources.StringTable.TICKET_MSG_STATUS_DELIVERED;

                case Constants.TicketMessageStatus.SoftwareError:
                    return Resources.StringTable.STATUS_SOFTWARE_ERROR;

                case Constants.TicketMessageStatus.Closed:
                    return Resources.StringTable.TICKET_MSG_STATUS_FINISHED;

                case Constants.TicketMessageStatus.Answered:
                    return Resources.StringTable.TICKET_MSG_STATUS_ANSWERED;

                case Constants.TicketMessageStatus.UserUnavailable:
                    return Resources.StringTable.TICKET_MSG_STATUS_USER_UNAVAILABLE;

                case Constants.TicketMessageStatus.Omitted:
                    return Resources.StringTable.TICKET_MSG_STATUS_OMITTED;

                case Constants.TicketMessageStatus.Withheld:
                    return Resources.StringTable.TICKET_MSG_STATUS_ABANDONED;

                case Constants.TicketMessageStatus.Forwarded:
                    return Resources.StringTable.TICKET_MSG_STATUS_FORWARDED;

                case Constants.TicketMessageStatus.FloodProtected:
                    return Resources.StringTable.TICKET_MSG_STATUS_FLOOD_PROTECTED;
            }

            return ticketMessageStatus.ToString();
        }

        /// <summary>
        /// Determines if the message status is user status: accepted, not accepted or unanswered.
        /// </summary>
        /// <param name="messageStatus">The message status to test</param>
        /// <returns>true if it's a user status</returns>
        public static bool IsUserStatus(Constants.TicketMessageStatus messageStatus)
        {
            // Seven statuses count as user statuses: Acknowledged, NotAccepted, Unanswered,
            // Closed, Answered, UserUnavailable and Forwarded. Every other status, including the
            // delivery and error ones, returns false.
            switch (messageStatus)
            {
                case Constants.TicketMessageStatus.Acknowledged:
                case Constants.TicketMessageStatus.NotAccepted:
                case Constants.TicketMessageStatus.Unanswered:
                case Constants.TicketMessageStatus.Closed:
                case Constants.TicketMessageStatus.Answered:
                case Constants.TicketMessageStatus.UserUnavailable:
                case Constants.TicketMessageStatus.Forwarded:
                    return true;
            }

            return false;
        }

        public static List<AlertNotification> GetAlertNotifications(List<EADB.MMTICKETMESSAGE> listTicketMessages,
            EADB.MMTICKET ticketRow)
        {
            // A ticket without TICKETTIMEOUT gets DateTime.MaxValue, so any notification whose end
            // is the alert timeout stays open-ended. The row's message data, its priority and the
            // row itself are passed on to the full overload.
            DateTime dtAlertTimeout = DateTime.MaxValue;
            if (ticketRow.TICKETTIMEOUT.HasValue)
            {
                dtAlertTimeout = ticketRow.TICKETTIMEOUT.Value;
            }
            return AlertNotificationManager.GetAlertNotifications(listTicketMessages, ticketRow.MSGDATA, dtAlertTimeout, ticketRow.PRIORITY, ticketRow);
        }

        public static List<AlertNotification> GetAlertNotifications(List<EADB.MMTICKETMESSAGE> listTicketMessages,
            string strAlertMSGDATA, DateTime dtAlertTimeout, int iPriority, EADB.MMTICKET alert)
        {
            // The alert's stored message data is parsed as an XML message, and the header
            // attributes and meta items below are read from it.
            CXMLMessage alertMessage = new CXMLMessage();
            alertMessage.LoadFromString(strAlertMSGDATA);

            // Check the service to be EA or CB.
            string strAlertToService = alertMessage.GetNodeValue("mm_message/mm_header/@service_to");
            // A CB alert is one whose service_to is exactly "CB" or ends in "/CB", for example
            // "node1/CB".
            bool bCBAlert = strAlertToService.Equals("CB") || strAlertToService.EndsWith("/CB");

            // Check the user type as well.
            int iAlertToUserType = alertMessage.GetNodeIntValue("mm_message/mm_header/@usertype_to");
            // User, SubscriptionUser and Unknown targets count as user alerts.
            bool bUserAlert = iAlertToUserType == (int)Evtaria.Xml.UserMessages.RecipientTypes.User ||
                iAlertToUserType == (int)Evtaria.Xml.UserMessages.RecipientTypes.SubscriptionUser ||
                iAlertToUserType == (int)Evtaria.Xml.UserMessages.RecipientTypes.Unknown;

            // Determine whether MaxWaitingTimeUserMinutes or MaxWaitingTimeDestMinutes is greater than zero.
            int iMaxWaitingTimeUserMinutes = alertMessage.GetNodeIntValue("mm_message/mm_meta/item[@name=\"EAResponseDelayUser\"]/value");
            // A user delay of zero or less leaves tsWaitingTimeUser null, meaning there is no user
            // wait. The destination delay is always converted, so a value of 0 gives
            // TimeSpan.Zero.
            TimeSpan? tsWaitingTimeUser = (iMaxWaitingTimeUserMinutes <= 0) ? null : (TimeSpan?)TimeSpan.FromMinutes(iMaxWaitingTimeUserMinutes);
            int iMaxWaitingTimeDestinationMinutes = alertMessage.GetNodeIntValue("mm_message/mm_meta/item[@name=\"EAResponseDelay\"]/value");
            TimeSpan tsWaitingTimeDestination = TimeSpan.FromMinutes(iMaxWaitingTimeDestinationMinutes);

            // Create notifications based on the ticket messages.
            List<AlertNotification> listNotifications = new List<AlertNotification>();
            // The abandoned flag and the profile index are per-profile state, reset whenever
            // PROFNAME differs from the previous row's.
            bool bFoundAbandoned = false;

            string prevProfileName = "";
            int iProfileIndexIteratorNM = 0;

            // Each row is compared only with its predecessor. If one profile appears in two
            // separate runs, each run restarts its index at 0 and clears its abandoned state.
            foreach (EADB.MMTICKETMESSAGE ticketMessage in listTicketMessages)
            {
                if (ticketMessage.PROFNAME != prevProfileName)
                {
                    prevProfileName = ticketMessage.PROFNAME;
                    iProfileIndexIteratorNM = 0;
                    bFoundAbandoned = false;
                }
                // The index passed is the 0-based position within the current profile run; for
                // example, rows A, A, B get 0, 1, 0.
                AlertNotification currentNotification = new AlertNotification(
                    alert, ticketMessage, 
                    tsWaitingTimeDestination, tsWaitingTimeUser, iProfileIndexIteratorNM);
                
                // Once a notification in a profile run is abandoned, every later one in that run
                // is marked abandoned too; for example, flags false, true, false become false,
                // true, true.
                bFoundAbandoned = bFoundAbandoned || currentNotification.Abandoned;
                if (bFoundAbandoned && !currentNotification.Abandoned)
                {
                    currentNotification.Abandoned = true;
                }

                listNotifications.Add(currentNotification);
                iProfileIndexIteratorNM++;
            }

            // Runtime details are filled in only for open alerts; for any other status, the
            // notifications are returned exactly as constructed.
            if (alert.Status == AlertStatus.Open)
            {
                if (bUserAlert)
                {
                    // For user alerts that target CB or have a user delay, every notification ends
                    // at the alert timeout.
                    if (bCBAlert || iMaxWaitingTimeUserMinutes > 0)
                    {
                        // Update runtime details separately, based on the alert timeout.
                        foreach (AlertNotification currentAlertNotification in listNotifications)
                        {
                            currentAlertNotification.UpdateRuntimeDetails(dtAlertTimeout);
                        }
                    }
                    else
                    {
                        // Update runtime details using a list of notifications, calculating delays etc.
                        // in between them.
                        AlertNotification previousAlertNotification = null;
                        // Otherwise, each notification ends when the next one of the same profile
                        // is sent. The last one of a profile run ends at the alert timeout if a
                        // user wait exists, and otherwise at its own sending time plus the
                        // destination wait; for example, a message sent at 10:00 with a 5-minute
                        // wait ends at 10:05.
                        foreach (AlertNotification currentAlertNotification in listNotifications)
                        {
                            if (previousAlertNotification != null)
                            {
                                // Compare current notification with the previous one. If the profile name
                                // is the same, calculate the runtime details with the
                                // current notification (as the destination has already been missed).
                                if (previousAlertNotification.ProfileName == currentAlertNotification.ProfileName)
                                {
                                    previousAlertNotification.UpdateRuntimeDetails(currentAlertNotification.SendingTime);
                                }
                                else
                                {
                                    // No more notifications for this profile...
                                    if (tsWaitingTimeUser != null)
                                    {
                                        previousAlertNotification.UpdateRuntimeDetails(dtAlertTimeout);
                                    }
                                    else
                                    {
                                        previousAlertNotification.UpdateRuntimeDetails(previousAlertNotification.SendingTime.Add(tsWaitingTimeDestination));
                                    }
                                }
                            }
                            previousAlertNotification = currentAlertNotification;
                        }
                        // The final notification has no successor, so it is closed by the same
                        // end-of-profile rule used inside the loop.
                        if (previousAlertNotification != null)
                        {
                            if (tsWaitingTimeUser != null)
                            {
                                previousAlertNotification.UpdateRuntimeDetails(dtAlertTimeout);
                            }
                            else
                            {
                                previousAlertNotification.UpdateRuntimeDetails(previousAlertNotification.SendingTime.Add(tsWaitingTimeDestination));
                            }
                        }
                    }
                }
                else if (bCBAlert || iMaxWaitingTimeUserMinutes > 0)
                {
                    // For non-user alerts that target CB or have a user delay, notifications are
                    // collected per profile run. When the profile changes, the whole finished run
                    // ends at the sending time of the new run's first notification; for example,
                    // A1, A2, B1 gives A1 and A2 ending at B1's sending time.
                    string currentProfileName = null;
                    List<AlertNotification> currentNotifications = new List<AlertNotification>();
                    // On the first row the collected list is still empty, so the profile-change
                    // branch only starts the first run.
                    foreach (AlertNotification currentAlertNotification in listNotifications)
                    {
                        if (currentAlertNotification.ProfileName == currentProfileName)
                        {
                            currentNotifications.Add(currentAlertNotification);
                        }
                        else
                        {
                            foreach (AlertNotification alertNotification in currentNotifications)
                            {
                                alertNotification.UpdateRuntimeDetails(currentAlertNotification.SendingTime);
                            }
                            currentNotifications.Clear();
                            currentNotifications.Add(currentAlertNotification);
                            currentProfileName = currentAlertNotification.ProfileName;
                        }
                    }

                    // The last run has no following profile, so all of its notifications end at
                    // the alert timeout.
                    foreach (AlertNotification alertNotification in currentNotifications)
                    {
                        alertNotification.UpdateRuntimeDetails(dtAlertTimeout);
                    }
                }
                else
                {
                    // In all remaining cases, each notification ends when the next one is sent,
                    // whatever its profile, and the last one ends at the alert timeout.
                    bool bFoundCurrentMessage = false;
                    AlertNotification prevNotification = null;
                    // All other cases:
                    // Update all TimeSpans but make sure to only pick one of the current notifications
                    foreach (AlertNotification currentNotification in listNotifications)
                    {
                        if (prevNotification != null)
                        {
                            prevNotification.UpdateRuntimeDetails(currentNotification.SendingTime);
                            // IsCurrentMessage is read after UpdateRuntimeDetails has run for that
                            // notification. Only the first notification with the flag set keeps it
                            // and later ones are cleared; for example, true, false, true becomes
                            // true, false, false.
                            if (prevNotification.IsCurrentMessage)
                            {
                                if (bFoundCurrentMessage)
                                {
                                    // Already found a current message
                                    prevNotification.IsCurrentMessage = false;
                                }
                                else
                                {
                                    bFoundCurrentMessage = true;
                                }
                            }
                        }

                        prevNotification = currentNotification;
                    }
                    if (prevNotification != null)
                    {
                        prevNotification.UpdateRuntimeDetails(dtAlertTimeout);
                        // The last notification follows the same rule: it keeps IsCurrentMessage
                        // only if no earlier notification did.
                        if (prevNotification.IsCurrentMessage)
                        {
                            if (bFoundCurrentMessage)
                            {
                                // Already found a current message
                                prevNotification.IsCurrentMessage = false;
                            }
                        }
                    }
                }
            }

            // The list keeps the input row order, with one notification per ticket-message row.
            return listNotifications;
        }
    }
}
