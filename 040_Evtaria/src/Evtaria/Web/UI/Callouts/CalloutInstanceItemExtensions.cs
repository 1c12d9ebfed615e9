/*
 * Turns callout alert data into the nested view items a callout instance page displays: runs, then
 * destinations, then persons or channels. ToCalloutInstanceRuns groups alerts by GroupId and
 * numbers each group as an update or retry. ToCalloutInstanceRun builds a run's title and status
 * and turns each alert into a destination. ToCalloutInstanceDestination branches on destination
 * type: user and cloud team alerts list their messages as channels, while other types group their
 * messages into persons. The SetType, SetNotificationMethod, SetChannel and SetState helpers fill
 * in the display text and CSS class of every item.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using Constants = Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.Common.Definitions;
using Evtaria.Models.Callouts;
using Evtaria.Web.UI.Alerts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Evtaria.Web.UI.Callouts
{
    public static class CalloutInstanceItemExtensions
    {
        #region static methods

        /// <summary>
        /// Walks the groups in ascending GroupId order and carries two counters across them. A
        /// group with any retry alert adds one to the retry count. Otherwise, a group with any
        /// update alert adds one to the update count and resets the retry count. A group with
        /// neither flag keeps both counters, so it repeats the previous group's numbers.
        /// </summary>
        public static List<CalloutInstanceRun> ToCalloutInstanceRuns(this CalloutInstanceInfo instance)
        {
            List<CalloutInstanceRun> runs = new List<CalloutInstanceRun>();

            if (instance.CalloutAlerts != null)
            {
                int updateCount = 0;
                int retryCount = 0;

                // Example: five groups flagged plain, update, retry, retry and update get (update,
                // retry) pairs of (0,0), (1,0), (1,1), (1,2) and (2,0).
                foreach (var calloutAlerts in instance.CalloutAlerts.OrderBy(a => a.GroupId).GroupBy(a => a.GroupId))
                {
                    // The retry flag is checked first, so a group with both flags is numbered as a
                    // retry and leaves the update count unchanged.
                    if (calloutAlerts.Any(a => a.Options.HasFlag(CalloutAlertOptions.IsRetry)))
                    {
                        retryCount++;
                    }
                    else if (calloutAlerts.Any(a => a.Options.HasFlag(CalloutAlertOptions.IsUpdate)))
                    {
                        updateCount++;
                        retryCount = 0;
                    }

                    // The run's Index is the GroupId key, not the group's position in the list.
                    CalloutInstanceRun run = calloutAlerts.ToCalloutInstanceRun(calloutAlerts.Key, updateCount, retryCount);
                    updateCount = run.UpdateIndex.GetValueOrDefault();
                    retryCount = run.RetryIndex.GetValueOrDefault();

                    runs.Add(run);
                }
            }

            // Highest GroupId first, so the newest run is at the top of the list.
            return runs.OrderByDescending(r => r.Index).ToList();
        }

        /// <summary>
        /// The run starts as NotificationFailed with no destinations, and it keeps both when
        /// calloutAlerts is null or empty. In that case it has no start time, and its title holds
        /// only the original, update and retry parts.
        /// </summary>
        public static CalloutInstanceRun ToCalloutInstanceRun(this IEnumerable<CalloutAlertInfo> calloutAlerts, int index, int? updateIndex, int? retryIndex)
        {
            CalloutInstanceRun run = new CalloutInstanceRun
            {
                Index = index,
                UpdateIndex = updateIndex,
                RetryIndex = retryIndex,
                // Title is set below
                Destinations = new List<CalloutInstanceDestination>(),
                Status = AlertStatus.NotificationFailed
            };
            DateTime? startTime = null;

            if (calloutAlerts != null && calloutAlerts.Any())
            {
                // Any open alert makes the run Open. Otherwise, if every alert is Accepted, Closed
                // or Forwarded, the run is Closed. Any other mix gives NotificationDone.
                run.Status = calloutAlerts.Any(a => a.Status == AlertStatus.Open) ? AlertStatus.Open : 
                    calloutAlerts.All(a => a.Status == AlertStatus.Accepted || a.Status == AlertStatus.Closed || a.Status == AlertStatus.Forwarded) ? AlertStatus.Closed : AlertStatus.NotificationDone;

                foreach (CalloutAlertInfo alert in calloutAlerts)
                {
                    // Alerts that have no messages still count toward the run's status and start
                    // time, but they get no destination.
                    if (alert.AlertMessages?.Any() == true)
                    {
                        CalloutInstanceDestination destination = alert.ToCalloutInstanceDestination();
                        run.Destinations.Add(destination);
                    }
                }

                // The run starts at the earliest CreationTime among all its alerts, including
                // alerts that have no messages.
                startTime = calloutAlerts.Min(a => a.CreationTime);
            }

            // A null UpdateIndex compares false here, so it gets the original header, just as 0
            // does.
            run.Title = run.UpdateIndex > 0 ? string.Format(Resources.StringTable.ONCALL_DETAILS_HEADER_UPDATE, run.UpdateIndex) : Resources.StringTable.ONCALL_DETAILS_HEADER_ORIGINAL;

            if (run.RetryIndex > 0)
            {
                run.Title += string.Format(Resources.StringTable.ONCALL_DETAILS_HEADER_RETRY, run.RetryIndex);
            }

            // The start time is prefixed only after the update and retry parts are joined. For
            // example, UpdateIndex 2 and RetryIndex 1 on an open run give "start - update 2 text +
            // retry 1 text - in-progress text".
            if (startTime.HasValue)
            {
                run.StartTime = DateTimeManager.CreateForUser().GetDateTimeDisplayString(startTime, false, false, true);
                run.Title = run.StartTime + " - " + run.Title;
            }

            if (run.Status == AlertStatus.Open)
            {
                run.Title += " - " + Resources.StringTable.ONCALL_DETAILS_HEADER_IN_PROGRESS;
            }

            return run;
        }

        /// <summary>
        /// MessageCountLeft starts at the alert's message count, or 0 if that is null. It drops by
        /// one for each message listed below. For example, a count of 5 with 3 listed messages
        /// leaves 2.
        /// </summary>
        public static CalloutInstanceDestination ToCalloutInstanceDestination(this CalloutAlertInfo calloutAlert)
        {
            CalloutInstanceDestination destination = new CalloutInstanceDestination 
            { 
                Name = calloutAlert.DestinationName,
                Time = DateTimeManager.CreateForUser().GetShortTimeDisplayString(calloutAlert.CreationTime, true),
                MessageCount = calloutAlert.AlertMessageCount.GetValueOrDefault(),
                MessageCountLeft = calloutAlert.AlertMessageCount.GetValueOrDefault()
            };
            // SetType only sets TypeCssClass, so the later SetChannel or SetNotificationMethod
            // call does not overwrite it.
            destination.SetType(calloutAlert.DestinationType);

            // A user or cloud team destination lists every message as a channel. Any other type
            // groups its messages by person. SetNotificationMethod throws for User and CloudTeam, so
            // CloudTeam destinations must not reach the else branch.
            if (calloutAlert.DestinationType == AlertTypes.User || calloutAlert.DestinationType == AlertTypes.CloudTeam)
            {
                destination.SetChannel(calloutAlert.Medium);

                if (calloutAlert.AlertMessages != null)
                {
                    destination.Channels = new List<CalloutInstanceChannel>();
                    foreach (CalloutAlertMessageInfo alertMessage in calloutAlert.AlertMessages)
                    {
                        CalloutInstanceChannel channel = alertMessage.ToCalloutInstanceChannel();
                        destination.Channels.Add(channel);

                        destination.MessageCountLeft--;
                    }
                }
            }
            else
            {
                destination.SetNotificationMethod(calloutAlert.DestinationType, calloutAlert.AlertingTimes, calloutAlert.AlertOptions);

                if (calloutAlert.AlertMessages != null)
                {
                    destination.Persons = new List<CalloutInstanceUser>();
                    // Each person is the set of messages that share a DestinationName. That
                    // person's whole message count is subtracted from the remaining count.
                    foreach (var alertMessages in calloutAlert.AlertMessages.GroupBy(m => m.DestinationName))
                    {
                        CalloutInstanceUser person = alertMessages.ToCalloutInstanceUser(alertMessages.Key, calloutAlert.Medium, calloutAlert.Status);
                        destination.Persons.Add(person);

                        destination.MessageCountLeft -= alertMessages.Count();
                    }
                }
            }

            // The destination's state follows the alert status, not the states of its persons or
            // channels.
            destination.SetState(calloutAlert.Status);

            return destination;
        }

        /// <summary>
        /// Picks one status for the person in priority order: Delivered, then Acknowledged,
        /// NotAccepted and Unanswered. Open applies only while the alert itself is open and some
        /// message is Open or Unknown. Anything else becomes Failed.
        /// </summary>
        public static CalloutInstanceUser ToCalloutInstanceUser(this IEnumerable<CalloutAlertMessageInfo> alertMessages, string name, string media, AlertStatus alertStatus)
        {
            CalloutInstanceUser user = new CalloutInstanceUser
            {
                Name = name,
                Channels = new List<CalloutInstanceChannel>()
            };

            Constants.TicketMessageStatus status = alertMessages.Any(m => m.Status == Constants.TicketMessageStatus.Delivered) ? Constants.TicketMessageStatus.Delivered :
                alertMessages.Any(m => m.Status == Constants.TicketMessageStatus.Acknowledged) ? Constants.TicketMessageStatus.Acknowledged :
                alertMessages.Any(m => m.Status == Constants.TicketMessageStatus.NotAccepted) ? Constants.TicketMessageStatus.NotAccepted :
                alertMessages.Any(m => m.Status == Constants.TicketMessageStatus.Unanswered) ? Constants.TicketMessageStatus.Unanswered :
                alertMessages.Any(m => m.Status == Constants.TicketMessageStatus.Delivered) ? Constants.TicketMessageStatus.Delivered :
                alertMessages.Any(m => m.Status == Constants.TicketMessageStatus.Delivered) ? Constants.TicketMessageStatus.Delivered :
                alertMessages.Any(m => m.Status == Constants.TicketMessageStatus.Unanswered) ? Constants.TicketMessageStatus.Unanswered :
                alertStatus == AlertStatus.Open && (alertMessages.Any(m => m.Status == Constants.TicketMessageStatus.Open) || alertMessages.Any(m => m.Status == Constants.TicketMessageStatus.Unknown)) ? Constants.TicketMessageStatus.Open : 
                Constants.TicketMessageStatus.Failed;

            user.SetState(status);

            // The caller passes a GroupBy group, which always holds at least one message, so Min
            // has a value to take.
            user.Time = DateTimeManager.CreateForUser().GetShortTimeDisplayString(alertMessages.Min(m => m.SendingTime), true);

            user.SetChannel(media);

            // Only messages that are neither Delivered nor Unanswered are listed as channels. A
            // person who was reached therefore shows no channel rows for those messages.
            foreach (CalloutAlertMessageInfo alertMessage in alertMessages)
            {
                if (alertMessage.Status != Constants.TicketMessageStatus.Delivered &&
                    alertMessage.Status != Constants.TicketMessageStatus.Delivered &&
                    alertMessage.Status != Constants.TicketMessageStatus.Unanswered)
                {
                    CalloutInstanceChannel channel = alertMessage.ToCalloutInstanceChannel();
                    user.Channels.Add(channel);
                }
            }

            return user;
        }

        /// <summary>
        /// The error text is preferred. ReplyText is shown only when ErrorText is null, empty or
        /// whitespace.
        /// </summary>
        public static CalloutInstanceChannel ToCalloutInstanceChannel(this CalloutAlertMessageInfo alertMessage)
        {
            CalloutInstanceChannel channel = new CalloutInstanceChannel
            {
                Name = alertMessage.DestinationAddress,
                Time = DateTimeManager.CreateForUser().GetShortTimeDisplayString(alertMessage.SendingTime, true),
                ErrorMessage = string.IsNullOrWhiteSpace(alertMessage.ErrorText) ? alertMessage.ReplyText : alertMessage.ErrorText
            };

            var mediaType = MediaType.MediaTypesFromString(alertMessage.SendingMedia);

            // For push media the destination address is replaced with the media channel's display
            // name. The lookup is keyed by SendingMedia.
            if (mediaType == MediaType.MediaTypes.Push || mediaType == MediaType.MediaTypes.PushIP)
            {
                MediaChannel mc = MediaChannelManager.GetMediaChannel(alertMessage.SendingMedia);
                channel.Name = mc.MediaChannelDisplay;
            }

            // SetChannel must run before the blank-name check below, because that check falls back
            // to the NotificationMethod text that SetChannel sets.
            channel.SetChannel(mediaType);

            if (string.IsNullOrWhiteSpace(channel.Name))
            {
                channel.Name = channel.NotificationMethod;
            }

            channel.SetState(alertMessage.Status);

            return channel;
        }

        /// <summary>
        /// Roster and OnCallSchedule share one class, and Team and OnCallTeam share another. Any
        /// type not listed gets an empty class.
        /// </summary>
        public static void SetType(this CalloutInstanceItem item, AlertTypes alertType)
        {
            switch (alertType)
            {
                case AlertTypes.User:
                    item.TypeCssClass = "user";
                    break;

                case AlertTypes.Roster:
                case AlertTypes.OnCallSchedule:
                    item.TypeCssClass = "schedules";
                    break;

                case AlertTypes.Team:
                case AlertTypes.OnCallTeam:
                    item.TypeCssClass = "team";
                    break;

                case AlertTypes.Feed:
                    item.TypeCssClass = "feed";
                    break;

                case AlertTypes.CloudTeam:
                    item.TypeCssClass = "cloudteam";
                    break;

                default:
                    item.TypeCssClass = "";
                    break;
            }
        }

        /// <summary>
        /// On-call types choose between the on-call and escalation text by the OnCall alerting-time
        /// flag. Roster and Team choose between conference and broadcast by the IsConference
        /// option.
        /// </summary>
        public static void SetNotificationMethod(this CalloutInstanceItem item, AlertTypes alertType, Xml.Meta.EnterpriseAlert.EAAlertingTimes alertingTimes, AlertOptions alertOptions)
        {
            switch (alertType)
            {
                case AlertTypes.User:
                case AlertTypes.CloudTeam:
                    // User and cloud team destinations show their channels instead of a
                    // notification method, so they must use SetChannel.
                    throw new InvalidOperationException();

                case AlertTypes.OnCallSchedule:
                case AlertTypes.OnCallTeam:
                    if (alertingTimes.HasFlag(Xml.Meta.EnterpriseAlert.EAAlertingTimes.OnCall))
                    {
                        item.NotificationMethod = Resources.StringTable.CALLOUT_INSTANCE_ALERT_ONCALL;
                        item.NotificationMethodCssClass = "onCall";
                    }
                    else
                    {
                        item.NotificationMethod = Resources.StringTable.CALLOUT_INSTANCE_ALERT_ESCALATION;
                        item.NotificationMethodCssClass = "escalation";
                    }
                    break;

                case AlertTypes.Roster:
                case AlertTypes.Team:
                    if (alertOptions.HasFlag(AlertOptions.IsConference))
                    {
                        item.NotificationMethod = Resources.StringTable.ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_VOICE_CONFERENCE;
                        item.NotificationMethodCssClass = "conference";
                    }
                    else
                    {
                        item.NotificationMethod = Resources.StringTable.CALLOUT_INSTANCE_ALERT_BROADCAST;
                        item.NotificationMethodCssClass = "broadcast";
                    }
                    break;

                case AlertTypes.Feed:
                    item.NotificationMethod = Resources.StringTable.CALLOUT_INSTANCE_ALERT_FEED;
                    item.NotificationMethodCssClass = "feed";
                    break;

                default:
                    item.NotificationMethod = Resources.StringTable.UNKNOWN;
                    item.NotificationMethodCssClass = "";
                    break;
            }
        }

        /// <summary>
        /// The three codes below get their own CSS classes and keep the text from the string-table
        /// lookup. Any other string is parsed as a media type and handed to the overload, which
        /// replaces both the text and the class.
        /// </summary>
        public static void SetChannel(this CalloutInstanceItem item, string channel)
        {
            item.NotificationMethod = MediaChannelManager.GetMediaTypeNameFromStringTable(channel);

            switch (channel)
            {
                case "FF":
                    item.NotificationMethodCssClass = "findFollow";
                    break;

                case "FM":
                    item.NotificationMethodCssClass = "firstChannel";
                    break;

                case "CB":
                    item.NotificationMethodCssClass = "broadcast";
                    break;

                default:
                    var mediaType = MediaType.MediaTypesFromString(channel);
                    item.SetChannel(mediaType);
                    break;
            }
        }

        /// <summary>
        /// The switch has no default, so a media type not listed leaves NotificationMethodCssClass
        /// unchanged. The text is always replaced.
        /// </summary>
        public static void SetChannel(this CalloutInstanceItem item, MediaType.MediaTypes mediaType)
        {
            item.NotificationMethod = MediaChannelManager.GetMediaTypeNameFromStringTable(mediaType);

            switch (mediaType)
            {
                case MediaType.MediaTypes.Unknown:
                    item.NotificationMethodCssClass = "";
                    break;

                case MediaType.MediaTypes.Sms:
                    item.NotificationMethodCssClass = "sms";
                    break;

                case MediaType.MediaTypes.Mms:
                    item.NotificationMethodCssClass = "mms";
                    break;

                case MediaType.MediaTypes.Email:
                    item.NotificationMethodCssClass = "mail";
                    break;

                case MediaType.MediaTypes.IM:
                    item.NotificationMethodCssClass = "instantMessage";
                    break;

                case MediaType.MediaTypes.VTS:
                    item.NotificationMethodCssClass = "voice";
                    break;

                case MediaType.MediaTypes.Fax:
                    item.NotificationMethodCssClass = "fax";
                    break;

                case MediaType.MediaTypes.Push:
                case MediaType.MediaTypes.PushIP:
                    item.NotificationMethodCssClass = "push";
                    break;

                case MediaType.MediaTypes.Pager:
                    item.NotificationMethodCssClass = "pager";
                    break;

                case MediaType.MediaTypes.MFax:
                    item.NotificationMethodCssClass = "";
                    break;

                case MediaType.MediaTypes.MUnknown:
                    item.NotificationMethodCssClass = "";
                    break;
            }
        }

        /// <summary>
        /// NotificationDone and NotificationFailed share the failed class. A status not listed
        /// keeps the existing StateCssClass, while State text is always updated.
        /// </summary>
        public static void SetState(this CalloutInstanceItem item, AlertStatus status)
        {
            item.State = new TicketConverter().GetAlertStatusFromStringTable(status);

            switch (status)
            {
                case AlertStatus.Open:
                    item.StateCssClass = "open";
                    break;

                case AlertStatus.Accepted:
                    item.StateCssClass = "accepted";
                    break;

                case AlertStatus.Closed:
                    item.StateCssClass = "closed";
                    break;

                case AlertStatus.NotificationDone:
                case AlertStatus.NotificationFailed:    
                    item.StateCssClass = "failed";
                    break;

                case AlertStatus.NoReply:
                case AlertStatus.ReplyNoAction:
                    item.StateCssClass = "noReply";
                    break;

                case AlertStatus.CancelInitiator:
                case AlertStatus.CancelResponder:
                    item.StateCssClass = "canceled";
                    break;

                case AlertStatus.Forwarded:
                    item.StateCssClass = "forwarded";
                    break;
            }
        }

        /// <summary>
        /// Unknown and Open share the open class, so an unresolved message looks the same as one
        /// still pending. A status not listed keeps the existing StateCssClass.
        /// </summary>
        public static void SetState(this CalloutInstanceItem item, Constants.TicketMessageStatus status)
        {
            item.State = AlertNotificationManager.GetMessageStatusFromStringTable(status);

            switch (status)
            {
                case Constants.TicketMessageStatus.Unknown:
                case Constants.TicketMessageStatus.Open:
                    item.StateCssClass = "open";
                    break;

                case Constants.TicketMessageStatus.Failed:
                    item.StateCssClass = "failed";
                    break;

                case Constants.TicketMessageStatus.Acknowledged:
                    item.StateCssClass = "accepted";
                    break;

                case Constants.TicketMessageStatus.NotAccepted:
                    item.StateCssClass = "notAccepted";
                    break;

                case Constants.TicketMessageStatus.Unanswered:
                    item.StateCssClass = "noReply";
                    break;

                case Constants.TicketMessageStatus.Delivered:
                    item.StateCssClass = "succeeded";
                    break;
            }
        }

        #endregion
    }
}
