/*
 * Turns ticket, alert, ticket-message, ticket-type and priority values into localized labels,
 * app-relative icon paths and ready-made Web Forms Image controls. Each value can come in as an
 * enum member or as a string from data. Strings go through a case-insensitive Enum.Parse helper
 * that returns a fallback (None, Unknown or Low) instead of throwing. The parsed value then feeds
 * two parallel switch methods, one for the StringTable label and one for the image path. The Image
 * builders put these together as tooltip and ImageUrl. A combined TicketStatus is split at its
 * commas and mapped one flag at a time, and the class can also read per-priority thresholds from
 * configuration.
 */
using System;

using System.Web.UI.WebControls;


using Evtaria.Common.Definitions.EnterpriseAlert;
using Resources;
using EnterpriseAlert = Evtaria.Common.Definitions.EnterpriseAlert;
using Constants = Evtaria.Common.Definitions.EnterpriseAlert.Constants;


namespace Evtaria.Web.UI
{
    /// <summary>
    /// GetImageUrlForSoftwareError is called unqualified below and is not declared here, so it
    /// comes from MessageConverter. Every other member keeps no state between calls.
    /// </summary>
    public class TicketConverter : MessageConverter
    {
        /// <summary>
        /// Each member after None is a distinct bit, so a value may hold several states at once.
        /// ToString then yields a list such as "Accepted, Forwarded" (Accepted is 0x0010, Forwarded
        /// is 0x0200, together 0x0210). A new member needs the next free bit, 0x0400, and its own
        /// case in every switch below, or it falls to the fallback branches.
        /// </summary>
        [Flags]
        public enum TicketStatus
        {
            /// <summary>
            /// None is zero, so it is what a failed parse in this class returns. The label and icon
            /// switches show it exactly like Open.
            /// </summary>
            None = 0x0000,
            Open = 0x0001,
            Closed = 0x0002,

            Failed = 0x0004,
            Error = 0x0008,

            Accepted = 0x0010,
            NotAccepted = 0x0020,
            Unanswered = 0x0040,
            Canceled = 0x0080,
            Canceling = 0x0100,
            Forwarded = 0x0200,
        }

        /// <summary>
        /// Public key strings for use by other code; nothing in this class reads either of them.
        /// </summary>
        public const string APPLICATIONSTATE_KEY_CANCELING_TICKETS = "APPLICATIONSTATE_KEY_CANCELED_TICKETS";
        public const string SESSION_KEY_PROFILEMANAGER_CONFIGURATION = "PROFILEMANAGER_CONFIGURATION";

        public TicketConverter()
        {
        }

        public string TicketStatusToString(TicketStatus ticketStatus)
        {
            // Enum ToString gives the member name, or a comma list for combined flags. Only the
            // NotAccepted name gets a space, so Accepted | NotAccepted prints "Accepted, Not
            // accepted".
            return ticketStatus.ToString().Replace("NotAccepted", "Not accepted");
        }

        public string TicketStatusToString(string strTicketStatus)
        {
            TicketStatus ticketStatus = TicketStatus.None;

            try
            {
                // Parsing ignores case and also accepts numeric text, so "5" gives Open | Failed.
                // Null, empty or unknown names throw and leave ticketStatus at None.
                ticketStatus = (TicketStatus)Enum.Parse(typeof(TicketStatus), strTicketStatus, true);
            }
            catch (Exception)
            {
            }

            // A string that cannot be parsed therefore comes back as "None", not as the original
            // text.
            return TicketStatusToString(ticketStatus);
        }

        public TicketStatus GetTicketStatus(string strTicketStatus)
        {
            try
            {
                // The same parse as above, but the caller gets the enum value. Any parse
                // exception, including one from null input, is turned into None.
                return (TicketStatus)Enum.Parse(typeof(TicketStatus), strTicketStatus, true);
            }
            catch (Exception)
            {
                return TicketStatus.None;
            }
        }

        public string[] GetTicketStatesFromStringTable(string strTicketStatus)
        {
            // Splitting happens before any parsing, so a null argument throws here rather than
            // falling back. An empty string yields one empty element, which parses to None and
            // maps to the Open label.
            string[] arrTicketStatus = strTicketStatus.Split(new char[] { ',' });

            string[] values = new string[arrTicketStatus.Length];

            for (int i = 0; i < arrTicketStatus.Length; i++)
            {
                // Each piece is parsed and looked up on its own. For "Accepted, Closed" this gives
                // the Accepted label, then the success label. Any surrounding space after a comma
                // is ignored by Enum.Parse.
                values[i] = GetTicketStatusFromStringTable(arrTicketStatus[i]);
            }
            return values;
        }

        public string[] GetTicketStatesFromStringTable(TicketStatus ticketStatus)
        {
            // ToString turns a combined value into its comma list, so each set flag gets its own
            // label. None becomes "None" and maps to the Open label.
            return GetTicketStatesFromStringTable(ticketStatus.ToString());
        }

        public Image[] GetTicketStatusImages(string strTicketStatus)
        {
            // Same split as in GetTicketStatesFromStringTable, with the same behaviour on null and
            // empty input, but each piece becomes an Image.
            string[] arrTicketStatus = strTicketStatus.Split(new char[] { ',' });

            Image[] images = new Image[arrTicketStatus.Length];

            for (int i = 0; i < arrTicketStatus.Length; i++)
            {
                // Each piece is parsed on its own, so an unknown name yields a None image rather
                // than aborting the whole array.
                images[i] = GetTicketStatusImage(arrTicketStatus[i]);
            }

            return images;
        }

        public Image[] GetTicketStatusImages(TicketStatus ticketStatus)
        {
            // A combined value is split into one image per flag. This avoids the whole combination
            // going to GetTicketStatusImage, where it would match no case.
            return GetTicketStatusImages(ticketStatus.ToString());
        }


        public Image GetTicketStatusImage(string strTicketStatus)
        {
            // Unparseable text falls back to None and so shows the Open icon and label.
            return GetTicketStatusImage(GetTicketStatus(strTicketStatus));
        }

        public string GetTicketStatusImageUrl(TicketStatus ticketStatus)
        {
            // The status word fills the {0} slot. Closed, for example, gives
            // "~/images/Ticket_Messages/alarm_16_ok.png", an application-relative path that the
            // Image control resolves.
            string imageUrlTemplate = "~/images/Ticket_Messages/alarm_16_{0}.png";
            string imageUrl = string.Empty;
            // Only single, exact members match. A combined value such as Open | Closed matches no
            // case and leaves imageUrl empty.
            switch (ticketStatus)
            {
                case TicketStatus.None:
                    imageUrl = string.Format(imageUrlTemplate, "new");
                    break;
                case TicketStatus.Open:
                    imageUrl = string.Format(imageUrlTemplate, "new");
                    break;
                case TicketStatus.Accepted:
                    imageUrl = string.Format(imageUrlTemplate, "user");
                    break;
                case TicketStatus.NotAccepted:
                    imageUrl = string.Format(imageUrlTemplate, "forbidden");
                    break;
                case TicketStatus.Unanswered:
                    imageUrl = string.Format(imageUrlTemplate, "ball_glass_red");
                    break;
                case TicketStatus.Error:
                    imageUrl = string.Format(imageUrlTemplate, "error");
                    break;
                case TicketStatus.Failed:
                    imageUrl = string.Format(imageUrlTemplate, "error");
                    break;
                case TicketStatus.Closed:
                    imageUrl = string.Format(imageUrlTemplate, "ok");
                    break;
                case TicketStatus.Canceled:
                    imageUrl = string.Format(imageUrlTemplate, "stop");
                    break;
                case TicketStatus.Canceling:
                    imageUrl = string.Format(imageUrlTemplate, "stopping");
                    break;
                case TicketStatus.Forwarded:
                    imageUrl = string.Format(imageUrlTemplate, "forwarded");
                    break;

            }
            return imageUrl;
        }

        /// <summary>
        /// Same table as GetTicketStatusImageUrl, applied to the AlertStatus enum from the imported
        /// definitions. The two must be changed together to keep ticket and alert icons alike.
        /// </summary>
        public string GetAlertStatusImageUrl(AlertStatus alertStatus)
        {
            string imageUrlTemplate = "~/images/Ticket_Messages/alarm_16_{0}.png";
            string imageUrl = string.Empty;
            // An AlertStatus value with no case here returns the empty string.
            switch (alertStatus)
            {
                case AlertStatus.None:
                    imageUrl = string.Format(imageUrlTemplate, "new");
                    break;
                case AlertStatus.Open:
                    imageUrl = string.Format(imageUrlTemplate, "new");
                    break;
                case AlertStatus.Accepted:
                    imageUrl = string.Format(imageUrlTemplate, "user");
                    break;
                case AlertStatus.NotAccepted:
                    imageUrl = string.Format(imageUrlTemplate, "forbidden");
                    break;
                case AlertStatus.Unanswered:
                    imageUrl = string.Format(imageUrlTemplate, "ball_glass_red");
                    break;
                case AlertStatus.Error:
                    imageUrl = string.Format(imageUrlTemplate, "error");
                    break;
                case AlertStatus.Failed:
                    imageUrl = string.Format(imageUrlTemplate, "error");
                    break;
                case AlertStatus.Closed:
                    imageUrl = string.Format(imageUrlTemplate, "ok");
                    break;
                case AlertStatus.Canceled:
                    imageUrl = string.Format(imageUrlTemplate, "stop");
                    break;
                case AlertStatus.Canceling:
                    imageUrl = string.Format(imageUrlTemplate, "stopping");
                    break;
                case AlertStatus.Forwarded:
                    imageUrl = string.Format(imageUrlTemplate, "forwarded");
                    break;

            }
            return imageUrl;
        }

        public Image GetTicketStatusImage(TicketStatus ticketStatus)
        {
            // Each call builds a new, unattached control. The caller must add it to a page or
            // container before it renders.
            Image image = new Image();

            image.ImageUrl = GetTicketStatusImageUrl(ticketStatus);
            // For a combined value the URL is empty and the tooltip is the raw name list from the
            // default branch of GetTicketStatusFromStringTable.
            image.ToolTip = GetTicketStatusFromStringTable(ticketStatus);

            return image;
        }

        public string GetTicketStatusFromStringTable(TicketStatus ticketStatus)
        {
            // None and Open share the Open label. Closed is shown with the success label, and
            // Error uses the shared software-error label instead of a ticket-specific one.
            switch (ticketStatus)
            {
                case TicketStatus.None:
                    return StringTable.TICKET_STATUS_OPEN;
                case TicketStatus.Open:
                    return StringTable.TICKET_STATUS_OPEN;
                case TicketStatus.Accepted:
                    return StringTable.TICKET_STATUS_ACCEPTED;
                case TicketStatus.NotAccepted:
                    return StringTable.TICKET_STATUS_NOTACCEPTED;
                case TicketStatus.Unanswered:
                    return StringTable.TICKET_STATUS_UNANSWERED;
                case TicketStatus.Error:
                    return StringTable.STATUS_SOFTWARE_ERROR;
                case TicketStatus.Failed:
                    return StringTable.TICKET_STATUS_FAILED;
                case TicketStatus.Closed:
                    return StringTable.TICKET_STATUS_SUCCESS;
                case TicketStatus.Canceled:
                    return StringTable.TICKET_STATUS_CANCELED;
                case TicketStatus.Canceling:
                    return StringTable.TICKET_STATUS_CANCELING;
                case TicketStatus.Forwarded:
                    return StringTable.TICKET_STATUS_FORWARDED;

                default:
                    // Combined flags and undefined numeric values reach this branch and show the
                    // enum text, for example "Open, Closed", rather than a localized label.
                    return ticketStatus.ToString();
            }
        }

        public string GetAlertStatusFromStringTable(AlertStatus alertStatus)
        {
            // Alert counterpart of GetTicketStatusFromStringTable with the same label choices.
            // Keep both in step.
            switch (alertStatus)
            {
                case AlertStatus.None:
                    return StringTable.TICKET_STATUS_OPEN;
                case AlertStatus.Open:
                    return StringTable.TICKET_STATUS_OPEN;
                case AlertStatus.Accepted:
                    return StringTable.TICKET_STATUS_ACCEPTED;
                case AlertStatus.NotAccepted:
                    return StringTable.TICKET_STATUS_NOTACCEPTED;
                case AlertStatus.Unanswered:
                    return StringTable.TICKET_STATUS_UNANSWERED;
                case AlertStatus.Error:
                    return StringTable.STATUS_SOFTWARE_ERROR;
                case AlertStatus.Failed:
                    return StringTable.TICKET_STATUS_FAILED;
                case AlertStatus.Closed:
                    return StringTable.TICKET_STATUS_SUCCESS;
                case AlertStatus.Canceled:
                    return StringTable.TICKET_STATUS_CANCELED;
                case AlertStatus.Canceling:
                    return StringTable.TICKET_STATUS_CANCELING;
                case AlertStatus.Forwarded:
                    return StringTable.TICKET_STATUS_FORWARDED;

                default:
                    return alertStatus.ToString();
            }
        }

        public string GetTicketStatusFromStringTable(string strTicketStatus)
        {
            // Unparseable text becomes None and therefore returns the Open label.
            return GetTicketStatusFromStringTable(GetTicketStatus(strTicketStatus));
        }

        public Constants.TicketMessageStatus GetTicketMessageStatus(string strTicketMessageStatus)
        {
            try
            {
                // Case-insensitive parse into the message status enum, with no trimming or
                // splitting of its own.
                return (Constants.TicketMessageStatus)Enum.Parse(typeof(Constants.TicketMessageStatus), strTicketMessageStatus, true);
            }
            catch (Exception)
            {
                // Every parse failure, including null input, is shown as Unknown.
                return Constants.TicketMessageStatus.Unknown;
            }
        }

        public Image GetTicketMessageStatusImage(string strTicketMessageStatus)
        {
            return GetTicketMessageStatusImage(GetTicketMessageStatus(strTicketMessageStatus));
        }

        public string GetTicketMessageStatusImageUrl(Constants.TicketMessageStatus ticketMessageStatus)
        {

            // Several states share an icon. Delivered and Answered both use mail_preferences,
            // UserUnavailable and Omitted both use mail_up, and Error and SoftwareError both take
            // the inherited software-error URL.
            switch (ticketMessageStatus)
            {
                case Constants.TicketMessageStatus.Unknown:
                    return "~/images/Ticket_Messages/mail_unknown.png";
                case Constants.TicketMessageStatus.Acknowledged:
                    return "~/images/Ticket_Messages/mail_user.png";
                case Constants.TicketMessageStatus.Forwarded:
                    return "~/images/Ticket_Messages/mail_forwarded.png";
                case Constants.TicketMessageStatus.NotAccepted:
                    return "~/images/Ticket_Messages/mail_arrow.png";
                case Constants.TicketMessageStatus.Unanswered:
                    return "~/images/Ticket_Messages/mail_bullet.png";
                case Constants.TicketMessageStatus.Error:
                    return GetImageUrlForSoftwareError();
                case Constants.TicketMessageStatus.Failed:
                    return "~/images/Ticket_Messages/mail_error.png";
                case Constants.TicketMessageStatus.Buffered:
                    return "~/images/Ticket_Messages/mailbox_full.png";
                case Constants.TicketMessageStatus.Delivered:
                    return "~/images/Ticket_Messages/mail_preferences.png";
                case Constants.TicketMessageStatus.SoftwareError:
                    return GetImageUrlForSoftwareError();
                case Constants.TicketMessageStatus.Closed:
                    return "~/images/Ticket_Messages/mail_ok.png";
                case Constants.TicketMessageStatus.Answered:
                    return "~/images/Ticket_Messages/mail_preferences.png";
                case Constants.TicketMessageStatus.UserUnavailable:
                    return "~/images/Ticket_Messages/mail_up.png";
                case Constants.TicketMessageStatus.Omitted:
                    return "~/images/Ticket_Messages/mail_up.png";
                case Constants.TicketMessageStatus.FloodProtected:
                    return "~/images/Ticket_Messages/mail_protect.png";
            }

            // Any TicketMessageStatus value not listed above gets an empty URL.
            return string.Empty;
        }

        public Image GetTicketMessageStatusImage(Constants.TicketMessageStatus ticketMessageStatus)
        {
            Image image = new Image();
            // The tooltip and the URL are looked up from the same value. A status the switches do
            // not list gets its enum name as the tooltip and no image URL.
            image.ToolTip = GetTicketMessageStatusFromStringTable(ticketMessageStatus);
            image.ImageUrl = GetTicketMessageStatusImageUrl(ticketMessageStatus);

            return image;
        }

        public string GetTicketMessageStatusFromStringTable(Constants.TicketMessageStatus ticketMessageStatus)
        {
            // Error and SoftwareError share an icon but not a label. Error uses
            // TICKET_MSG_STATUS_ERROR, while SoftwareError uses the shared software-error label.
            switch (ticketMessageStatus)
            {
                case Constants.TicketMessageStatus.Unknown:
                    return StringTable.TICKET_MSG_STATUS_NONE;
                case Constants.TicketMessageStatus.Acknowledged:
                    return StringTable.TICKET_MSG_STATUS_ACCEPTED;
                case Constants.TicketMessageStatus.Forwarded:
                    return StringTable.TICKET_MSG_STATUS_FORWARDED;
                case Constants.TicketMessageStatus.NotAccepted:
                    return StringTable.TICKET_MSG_STATUS_NOTACCEPTED;
                case Constants.TicketMessageStatus.Unanswered:
                    return StringTable.TICKET_MSG_STATUS_UNANSWERED;
                case Constants.TicketMessageStatus.Error:
                    return StringTable.TICKET_MSG_STATUS_ERROR;
                case Constants.TicketMessageStatus.Failed:
                    return StringTable.TICKET_MSG_STATUS_FAILED;
                case Constants.TicketMessageStatus.Buffered:
                    return StringTable.TICKET_MSG_STATUS_BUFFERED;
                case Constants.TicketMessageStatus.Delivered:
                    return StringTable.TICKET_MSG_STATUS_DELIVERED;
                case Constants.TicketMessageStatus.SoftwareError:
                    return StringTable.STATUS_SOFTWARE_ERROR;
                case Constants.TicketMessageStatus.Closed:
                    // Closed is labelled with the finished text.
                    return StringTable.TICKET_MSG_STATUS_FINISHED;
                case Constants.TicketMessageStatus.Answered:
                    return StringTable.TICKET_MSG_STATUS_ANSWERED;
                case Constants.TicketMessageStatus.UserUnavailable:
                    return StringTable.TICKET_MSG_STATUS_USER_UNAVAILABLE;
                case Constants.TicketMessageStatus.Omitted:
                    return StringTable.TICKET_MSG_STATUS_OMITTED;
                case Constants.TicketMessageStatus.FloodProtected:
                    return StringTable.TICKET_MSG_STATUS_FLOOD_PROTECTED;
            }

            // Values with no case fall through to the enum name rather than an empty string.
            return ticketMessageStatus.ToString();
        }

        public string GetTicketMessageStatusFromStringTable(string ticketMessageStatus)
        {
            // Unparseable text becomes Unknown and returns the TICKET_MSG_STATUS_NONE label.
            return GetTicketMessageStatusFromStringTable(GetTicketMessageStatus(ticketMessageStatus));
        }

        public AlertTypes GetTicketType(string strTicketType)
        {
            try
            {
                // Numeric text that names no member still parses. It then reaches the default
                // branches of the label and icon switches rather than this catch.
                return (AlertTypes)Enum.Parse(typeof(AlertTypes), strTicketType, true);
            }
            catch (Exception)
            {
                // Names that fail to parse become AlertTypes.Unknown, which the label and icon
                // switches send to their default branch.
                return AlertTypes.Unknown;
            }
        }

        public Image GetTicketTypeImage(string strTicketType)
        {
            return GetTicketTypeImage(GetTicketType(strTicketType));
        }

        public string GetTicketTypeFromStringTable(AlertTypes ticketType)
        {
            // SGroup and STeam share the schedule-team label, and Group and
            // Team share the team label. Keep these pairs the same as in
            // GetTicketTypeImageUrl.
            switch (ticketType)
            {
                case AlertTypes.SGroup:
                case AlertTypes.STeam:
                    return StringTable.TICKET_TYPE_SCHEDULE_TEAM;
                case AlertTypes.Group:
                case AlertTypes.Team:
                    return StringTable.TICKET_TYPE_TEAM;
                case AlertTypes.User:
                    return StringTable.TICKET_TYPE_USER;
                case AlertTypes.Feed:
                    return StringTable.TICKET_TYPE_FEED;
                case AlertTypes.CloudTeam:
                    return StringTable.TICKET_TYPE_CLOUD_TEAM;
                default:
                    return StringTable.UNKNOWN;
            }
        }

        public string GetTicketTypeFromStringTable(string strTicketType)
        {
            return GetTicketTypeFromStringTable(GetTicketType(strTicketType));
        }

        public string GetTicketTypeImageUrl(AlertTypes ticketType)
        {
            // The pairs here must match the label switch in GetTicketTypeFromStringTable: User
            // alone, Group with Team, SGroup with STeam.
            switch (ticketType)
            {
                case AlertTypes.User:
                    return "~/images/user.png";
                case AlertTypes.Group:
                case AlertTypes.Team:
                    return "~/images/users_16.png";
                case AlertTypes.SGroup:
                case AlertTypes.STeam:
                    return "~/images/Schedules/calendar.png";
                case AlertTypes.Feed:
                    return "~/images/Alarm/notification_feed_16.png";
                case AlertTypes.CloudTeam:
                    return "~/images/jalrolio_16.png";
                default:
                    // Unknown and any unlisted type share this generic icon.
                    return "~/images/Modules/unknown_16.png";
            }
        }

        public Image GetTicketTypeImage(AlertTypes ticketType)
        {
            Image image = new Image();

            // Tooltip and icon come from the two switches above, so an unlisted type shows the
            // UNKNOWN label with the generic icon.
            image.ToolTip = GetTicketTypeFromStringTable(ticketType);
            image.ImageUrl = GetTicketTypeImageUrl(ticketType);

            return image;
        }

        public TicketPriorities GetTicketPriority(string strTicketPriority)
        {
            try
            {
                return (TicketPriorities)Enum.Parse(typeof(TicketPriorities), strTicketPriority, true);
            }
            catch (Exception)
            {
                // An unparseable or null priority is shown as Low, so bad data cannot be told
                // apart from a real Low priority on screen.
                return TicketPriorities.Low;
            }
        }

        public Image GetTicketPriorityImage(string strTicketPriority)
        {
            return GetTicketPriorityImage(GetTicketPriority(strTicketPriority));
        }

        public string GetTicketPriorityImageTooltip(TicketPriorities ticketPriority)
        {
            return GetTicketPriorityFromStringTable(ticketPriority);
        }

        public string GetTicketPriorityImageUrl(TicketPriorities ticketPriority)
        {
            // Only Low, Major and Critical have flags (white, yellow, red).
            if (ticketPriority == TicketPriorities.Low)
                return "~/images/signal_flag_white.png";
            else if (ticketPriority == TicketPriorities.Major)
                return "~/images/signal_flag_yellow.png";
            else if (ticketPriority == TicketPriorities.Critical)
                return "~/images/signal_flag_red.png";

            // Any other priority value returns an empty URL.
            return "";
        }

        public Image GetTicketPriorityImage(TicketPriorities ticketPriority)
        {
            Image image = new Image();

            image.ToolTip = ticketPriority.ToString();
            image.ImageUrl = GetTicketPriorityImageUrl(ticketPriority);
            // The final tooltip is the localized label, which for an unlisted priority is its enum
            // name.
            image.ToolTip = GetTicketPriorityFromStringTable(ticketPriority);

            return image;
        }

        public string GetTicketPriorityFromStringTable(TicketPriorities ticketPriority)
        {
            // Same three-way mapping as the icon method, giving localized text instead of a path.
            switch (ticketPriority)
            {
                case TicketPriorities.Low:
                    return Resources.StringTable.TICKET_PRIORITY_LOW;
                case TicketPriorities.Major:
                    return Resources.StringTable.TICKET_PRIORITY_MAJOR;
                case TicketPriorities.Critical:
                    return Resources.StringTable.TICKET_PRIORITY_CRITICAL;

                default:
                    // Priorities outside the three known ones show their enum name, or the number
                    // if undefined.
                    return ticketPriority.ToString();
            }
        }

        public string GetTicketPriorityFromStringTable(string strTicketPriority)
        {
            return GetTicketPriorityFromStringTable(GetTicketPriority(strTicketPriority));
        }

        /// <summary>
        /// Broadcast wording is used only for the broadcast kinds SGroup and Group. STeam,
        /// Team and every other kind get the plain priority label, even where the label
        /// and icon methods group them with those two.
        /// </summary>
        public string GetAlertWorkflowText(TicketPriorities alertPriority, AlertTypes alertType)
        {
            // Only these two types take the broadcast wording. (Major, Group) gives
            // TICKET_PRIORITY_MAJOR_BROADCAST, while (Major, Team) gives TICKET_PRIORITY_MAJOR.
            if ((alertType == AlertTypes.SGroup) || (alertType == AlertTypes.Group))
            {
                switch (alertPriority)
                {
                    case TicketPriorities.Low:
                        return Resources.StringTable.TICKET_PRIORITY_LOW_BROADCAST;
                    case TicketPriorities.Major:
                        return Resources.StringTable.TICKET_PRIORITY_MAJOR_BROADCAST;
                    case TicketPriorities.Critical:
                        return Resources.StringTable.TICKET_PRIORITY_CRITICAL_BROADCAST;
                }
            }
            else
            {
                switch (alertPriority)
                {
                    case TicketPriorities.Low:
                        return Resources.StringTable.TICKET_PRIORITY_LOW;
                    case TicketPriorities.Major:
                        return Resources.StringTable.TICKET_PRIORITY_MAJOR;
                    case TicketPriorities.Critical:
                        return Resources.StringTable.TICKET_PRIORITY_CRITICAL;
                }

            }
            // Reached from either branch when the priority is none of the three known ones.
            return alertPriority.ToString();
        }

        /// <summary>
        /// The delivery and acceptance thresholds per priority from the profile manager's
        /// settings; null when they can't be read.
        /// </summary>
        public PriorityConditions GetPriorityConditions()
        {
            // The using block disposes the manager on every path out, including the early null
            // return and any exception from Init or Parse.
            using (Evtaria.Web.UI.Controls.ConfigurationControl.ConfigManager configManager = new Evtaria.Web.UI.Controls.ConfigurationControl.ConfigManager())
            {
                // Init must succeed before GetConfigGlobalItems is called. If it fails, the caller
                // gets null instead of an exception.
                if (!configManager.Init("mmserver-cfg", false))
                    return null;
                PriorityConditions conditions = new PriorityConditions();
                // Parse fills the new object and reports success. On false the object is discarded
                // and null is returned, so callers must check for null before reading thresholds.
                return conditions.Parse(configManager.GetConfigGlobalItems("Internal Profile Manager", false)) ? conditions : null;
            }
        }
    }
}
