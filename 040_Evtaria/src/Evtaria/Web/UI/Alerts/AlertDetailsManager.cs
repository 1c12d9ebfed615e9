/*
 * Builds the display model for an alert's details page and carries out the actions offered on it.
 * GetUIAlertDetails turns an Alert into a serializable UIAlertDetails: a header, left and right
 * property columns from the nested AlertUIProperties helper, event parameters split into two
 * balanced columns, a conversation of notifications, responses, timeline entries and escalation
 * markers, and the action names the current user may use. Every displayed time goes through the
 * instance DateTimeManager, which the constructor sets to the display time zone from the settings.
 * AddTimelineToNotificationDetails merges timeline items into
 * alert.Details.NotificationsAndResponses, so it must run before the build for them to appear. The
 * static action methods check permissions and then pass status changes on. The static constructor
 * reads English and German default texts, which are used to hide boilerplate response comments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Security;
using Evtaria.Models.Alerts;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Constants = Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using System.Runtime.Serialization;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI;
using Evtaria.Common.Definitions;
using Evtaria.DataAccess.EA.Alerts;
using Evtaria.Models.Mobile;
using Evtaria.Models.Mobile.Alerts;
using Evtaria.Web.Security;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI.Roles;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using Evtaria.Common;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using Evtaria.Common.Helper;
using Evtaria.Web.UI.Users;
using Evtaria.Models.Policies;
using Evtaria.DataAccess.EA.AccessControl;
using Resources;
using AlertStatusViews = Evtaria.Models.Alerts.AlertStatusViews;
using AlertActions = Evtaria.Models.Alerts.AlertActions;
using AlertStatus = Evtaria.Common.Definitions.EnterpriseAlert.AlertStatus;
using EntityTypes = Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes;


namespace Evtaria.Web.UI.Alerts
{
    // the model class, not Evtaria.Web.UI.AlertNotification of the enclosing namespace
    using AlertNotification = Evtaria.Models.Alerts.AlertNotification;

    /// <summary>
    /// Instances hold only the display DateTimeManager. The action methods, the text helpers and
    /// the default-text list are static and need no instance.
    /// </summary>
    public class AlertDetailsManager
    {
        /// <summary>
        /// settings must not be null. Only its TimeZoneDisplay is read, and every time string this
        /// instance produces, including those of the AlertUIProperties helper, is formatted in that
        /// zone.
        /// </summary>
        public AlertDetailsManager(AlertDetailsManagerSettings settings)
        {
            DateTimeManager = DateTimeManager.Create(settings.TimeZoneDisplay);
        }

        /// <summary>
        /// Places each timeline item directly after the last notification or response that happened
        /// before it, so the conversation built later stays roughly chronological. It changes the
        /// alert's own list. If the alert or the timeline is null, it returns without changing
        /// anything.
        /// </summary>
        public void AddTimelineToNotificationDetails(Alert alert, List<AlertTimelineItem> timeline)
        {
            if (alert == null || timeline == null)
            {
                return;
            }
            // The anchors are snapshotted before any insert, so timeline items never anchor one
            // another. When two items share an anchor, the one processed later goes directly after
            // the anchor and so ends up ahead of the earlier one.
            List<Tuple<DateTime, int?, object>> existingTimeline = new List<Tuple<DateTime, int?, object>>();
            foreach (var notificationOrResponse in alert.Details.NotificationsAndResponses)
            {
                if (notificationOrResponse is AlertNotification)
                {
                    AlertNotification notification = notificationOrResponse as AlertNotification;
                    // Notifications are keyed by the ID of their destination and responses by the
                    // responding profile's ID. The match below can then pair a timeline item with
                    // entries of the same user.
                    existingTimeline.Add(new Tuple<DateTime, int?, object>(notification.SendingTime, notification.ParentUserNotification.Destination?.ID, notification));
                }
                if (notificationOrResponse is AlertUserResponse)
                {
                    AlertUserResponse response = notificationOrResponse as AlertUserResponse;
                    existingTimeline.Add(new Tuple<DateTime, int?, object>(response.Timestamp, response.Profile?.ID, response));
                }
            }
            foreach (var timelineItem in timeline)
            {
                // For this one alert type, action items get the user's name put in front of their
                // text. For example, the name "Operator 1" and the text "ok" give "Operator 1:
                // ok". The item itself is changed, so merging the same item twice adds the name
                // twice.
                if (alert.AlertType == AlertTypes.SkypeMeeting)
                {
                    if (timelineItem is AlertActionTimelineItem)
                    {
                        AlertActionTimelineItem action = (timelineItem as AlertActionTimelineItem);
                        if (action != null)
                        {
                            // The display name is preferred and UserName is the fallback. If both
                            // are blank, no prefix is added.
                            string userName = string.IsNullOrWhiteSpace(timelineItem.UserDisplayName) ? timelineItem.UserName : timelineItem.UserDisplayName;
                            if (!string.IsNullOrWhiteSpace(userName))
                            {
                                action.ResponseText = userName + ": " + action.ResponseText;
                            }
                        }
                    }
                }
                // An anchor must be strictly earlier than the item's UTC timestamp. For every
                // other alert type it must also have the same user ID, and a null ID matches only
                // a null ID. LastOrDefault takes the last match in list order, which is not
                // necessarily the latest time.
                var tuple = existingTimeline.Where(d =>
                {
                    if (timelineItem.Timestamp.UtcDateTime > d.Item1)
                    {
                        if (alert.AlertType != AlertTypes.SkypeMeeting)
                        {
                            return d.Item2 == timelineItem.UserID;
                        }
                        return true;
                    }
                    return false;
                }).LastOrDefault();
                // With no earlier entry to anchor to, the item goes to the end of the list.
                if (tuple == null)
                {
                    alert.Details.NotificationsAndResponses.Add(timelineItem);
                }
                else
                {
                    // The index is looked up again on every insert, because earlier inserts shift
                    // the positions of the entries.
                    int index = alert.Details.NotificationsAndResponses.IndexOf(tuple.Item3);
                    alert.Details.NotificationsAndResponses.Insert(index + 1, timelineItem);
                }
            }
        }

        /// <summary>
        /// Builds the full view model. AlertUIProperties is initialized first because the general
        /// and additional sections copy its finished properties. With bChangesOnly set, Severity,
        /// Subject, MessageText and the additional-info and event lists keep their default values.
        /// Notifications and actions are always rebuilt. SetNotificationDetails may insert into the
        /// alert's own list, so this call changes the alert.
        /// </summary>
        public UIAlertDetails GetUIAlertDetails(Alert alert, bool bChangesOnly)
        {
            UIAlertDetails details = new UIAlertDetails();
            AlertUIProperties alertProperties = new AlertUIProperties();
            // The helper gets the same time zone, so its strings match the ones formatted here.
            alertProperties.Initialize(alert, DateTimeManager.TimeZoneDisplay);
            // The order of these calls does not matter for the result, because each one fills
            // separate fields of details.
            SetGeneralProperties(alertProperties, alert, details, bChangesOnly);
            if (!bChangesOnly)
            {
                SetAdditionalAlertProperties(alert, details, alertProperties);
                SetEventDetails(alert, details);
            }
            SetNotificationDetails(alert, details);
            SetAlertActions(alert, details);
            return details;
        }

        /// <summary>
        /// Dispatches an action chosen on the page. Acknowledge, Decline, Close and Cancel throw
        /// SecurityException when permission is missing, instead of returning false. Forward, Next,
        /// Previous, None and any other value return false.
        /// </summary>
        public static bool PerformAlertDetailsAction(UserInfo userInfo, int nAlertId, UIAlertActions action)
        {
            // The scope is looked up for every action but used only by MoveFromOverdue. A null
            // scope means the user has no CloseOtherAlerts permission, and the move is refused.
            ScopeTypes? scope = RoleManager.GetPermissionScope(userInfo, PermissionTypes.CloseOtherAlerts);
            switch (action)
            {
                case UIAlertActions.Acknowledge:
                    return AcknowledgeAlert(nAlertId);
                case UIAlertActions.Decline:
                    return DeclineAlert(nAlertId);
                case UIAlertActions.Close:
                    return CloseAlert(nAlertId);
                case UIAlertActions.Cancel:
                    return CancelAlert(nAlertId);
                case (UIAlertActions.MoveFromOverdue):
                    if (scope == null)
                    {
                        return false;
                    }
                    return RemoveFromOverdue(scope.Value, userInfo, nAlertId);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Duplicate IDs are removed first, and the IDs that were really moved are returned in the
        /// order they first appear. For example, [5, 5, 7] where only 5 is overdue returns [5].
        /// </summary>
        public static int[] RemoveFromOverdue(ScopeTypes scope, UserInfo userInfo, int[] alertIds)
        {
            List<int> moved = new List<int>();
            foreach (var item in alertIds.Distinct())
            {
                if (RemoveFromOverdue(scope, userInfo, item))
                {
                    moved.Add(item);
                }
            }
            return moved.ToArray();
        }

        /// <summary>
        /// The alert is loaded within the user's scope, and global admins get the admin flag. An
        /// alert that is not found, not visible or not overdue gives false and nothing is changed.
        /// </summary>
        public static bool RemoveFromOverdue(ScopeTypes scope, UserInfo userInfo, int nAlertId)
        {
            Alert alert = TicketDataManager.GetAlert(userInfo, scope, userInfo.IsGlobalAdmin(), nAlertId);
            if (alert == null || !alert.IsInOverdue)
            {
                return false;
            }
            TicketDataManager.RemoveFromOverdue(nAlertId);
            return true;
        }

        /// <summary>
        /// Requires an authenticated identity with the CancelAlert permission; otherwise it throws.
        /// When it does not throw, it always returns true. The current identity's Name is recorded
        /// as the actor.
        /// </summary>
        public static bool CancelAlert(int nAlertId)
        {
            MMIdentity identity = MMIdentity.Current;
            if (identity == null || !identity.IsAuthenticated || !RoleManager.ValidatePermissions(identity.UserInfo, PermissionRequirements.CancelAlert))
            {
                throw new SecurityException();
            }
            // The status is passed as the enum's name, and only this one alert ID is sent.
            AlertManager.UpdateAlertStatus(MMIdentity.Current.Name, new int[] { nAlertId }, AlertStatus.Canceled.ToString(), null);
            return true;
        }

        /// <summary>
        /// The message status is the enum name in lower case. For example, NotAccepted becomes
        /// "notaccepted". The description is the decline resource text in the current culture. The
        /// same resource keys, in English and German, fill m_listDefaultAlertTexts, where response
        /// texts equal to them are hidden.
        /// </summary>
        public static bool DeclineAlert(int nAlertId)
        {
            string strMessageState = Constants.TicketMessageStatus.NotAccepted.ToString().ToLower();
            UpdateAlert(nAlertId, strMessageState, Resources.StringTable.PAGE_TICKET_ACTION_DECLINE);
            return true;
        }

        /// <summary>
        /// Same path as DeclineAlert, with the Acknowledged status and the acknowledge resource
        /// text.
        /// </summary>
        public static bool AcknowledgeAlert(int nAlertId)
        {
            string strMessageState = Constants.TicketMessageStatus.Acknowledged.ToString().ToLower();
            UpdateAlert(nAlertId, strMessageState, Resources.StringTable.PAGE_TICKET_ACTION_ACKNOWLEDGE);
            return true;
        }

        /// <summary>
        /// Same path as DeclineAlert, with the Closed status and the close resource text.
        /// </summary>
        public static bool CloseAlert(int nAlertId)
        {
            string strMessageState = Constants.TicketMessageStatus.Closed.ToString().ToLower();
            UpdateAlert(nAlertId, strMessageState, Resources.StringTable.PAGE_TICKET_ACTION_CLOSE);
            return true;
        }

        /// <summary>
        /// Shared by the acknowledge, decline and close actions. It requires the ModifyAlert
        /// permission and throws SecurityException otherwise. The alert ID is sent as a decimal
        /// string inside the status-update message.
        /// </summary>
        private static void UpdateAlert(int nAlertId, string strNewStatus, string strDescription)
        {
            MMIdentity identity = MMIdentity.Current;
            if (identity == null || !identity.IsAuthenticated || !RoleManager.ValidatePermissions(identity.UserInfo, PermissionRequirements.ModifyAlert))
            {
                throw new SecurityException();
            }
            ConfigMessageManager.UpdateAlertStatus(ConfigMessageManager.CreateAlertUpdateStatusMessage(nAlertId.ToString(), strNewStatus, strDescription));
        }

        /// <summary>
        /// Fills VisibleActions with UIAlertActions names in a fixed order: Decline, Acknowledge,
        /// Cancel, Close, MoveFromOverdue. Each one appears only if the alert state and
        /// AlertPermissionsManager allow it. Cancel also needs the role permission that CancelAlert
        /// checks, so the page never offers a cancel that would throw.
        /// </summary>
        private void SetAlertActions(Alert alert, UIAlertDetails details)
        {
            details.VisibleActions = new List<string>();
            // For a team broadcast under NotificationLogic, every team member can answer. A member
            // who already declined therefore no longer sees Decline, but may still see
            // Acknowledge. MMIdentity.Current.ID is read directly here.
            if (alert.IsNew && AlertPermissionsManager.CanDecline(alert) && !(((alert.IsTeamBroadcast && alert.Workflow == WorkflowActions.NotificationLogic) && (alert.Details != null && alert.Details.Responses.Where(r => r.Action == AlertActions.Decline && r.Profile != null && r.Profile.ID == MMIdentity.Current.ID).FirstOrDefault() != null))))
            {
                details.VisibleActions.Add(UIAlertActions.Decline.ToString());
            }
            // Same rule as above, but it hides Acknowledge once the current user has an Accept
            // response.
            if (alert.IsNew && AlertPermissionsManager.CanAcknowledge(alert) && !(((alert.IsTeamBroadcast && alert.Workflow == WorkflowActions.NotificationLogic) && (alert.Details != null && alert.Details.Responses.Where(r => r.Action == AlertActions.Accept && r.Profile != null && r.Profile.ID == MMIdentity.Current.ID).FirstOrDefault() != null))))
            {
                details.VisibleActions.Add(UIAlertActions.Acknowledge.ToString());
            }
            var identity = MMIdentity.Current;
            if (alert.IsNew || alert.IsAcknowledged)
            {
                if (AlertPermissionsManager.CanCancel(alert) && identity != null && identity.IsAuthenticated && RoleManager.ValidatePermissions(identity.UserInfo, PermissionRequirements.CancelAlert))
                {
                    details.VisibleActions.Add(UIAlertActions.Cancel.ToString());
                }
            }
            // Close is offered only after acknowledgement, so a new alert can be cancelled but not
            // closed here.
            if (alert.IsAcknowledged && AlertPermissionsManager.CanResolve(alert))
            {
                details.VisibleActions.Add(UIAlertActions.Close.ToString());
            }
            if (alert.IsInOverdue && AlertPermissionsManager.CanMoveOverdueToClosed(alert))
            {
                details.VisibleActions.Add(UIAlertActions.MoveFromOverdue.ToString());
            }
        }

        /// <summary>
        /// An empty value is replaced by the alternate text and the property is disabled. The
        /// value, including the alternate text, is HTML-encoded through GetValue. The property is
        /// added to the list and also returned so the caller can adjust it.
        /// </summary>
        private static UIAlertDetailsProperty AddGeneralProperty(List<UIAlertDetailsProperty> listProperties, string strLabel, string strValue, string strIcon, string strAlternateText)
        {
            bool bEnabled = true;
            if (string.IsNullOrEmpty(strValue))
            {
                strValue = strAlternateText;
                bEnabled = false;
            }
            UIAlertDetailsProperty property = new UIAlertDetailsProperty { Label = strLabel, Value = GetValue(strValue), Icon = strIcon };
            property.Enabled = bEnabled;
            listProperties.Add(property);
            return property;
        }


        /// <summary>
        /// The list order is the display order. The left column holds the timing properties and the
        /// right column holds destination, responsible person, policy, tags and ID. The Id, Title,
        /// SubTitle and IsClosed header fields are set even for changes-only builds.
        /// </summary>
        private void SetGeneralProperties(AlertUIProperties alertProperties, Alert alert, UIAlertDetails details, bool bChangesOnly)
        {
            List<UIAlertDetailsProperty> leftProperties = new List<UIAlertDetailsProperty>();
            List<UIAlertDetailsProperty> rightProperties = new List<UIAlertDetailsProperty>();
            // ShortId of the helper returns the alert's Id, not its ShortId, while Title shows
            // ShortId.
            details.Id = alertProperties.ShortId;
            details.Title = alertProperties.Title;
            if (!bChangesOnly)
            {
                details.Severity = alert.Severity;
                details.Subject = GetValue(alert.Subject);
                details.MessageText = GetValue(alert.MessageText);
            }
            details.IsClosed = alert.IsClosed;
            details.SubTitle = alertProperties.SubTitle;
            leftProperties.Add(alertProperties.RespondByTime);
            leftProperties.Add(alertProperties.AcknowledgedTime);
            leftProperties.Add(alertProperties.ResponseTime);
            leftProperties.Add(alertProperties.ResolvedAfter);
            leftProperties.Add(alertProperties.Closed);
            rightProperties.Add(alertProperties.Destination);
            rightProperties.Add(alertProperties.AcknowledgedBy);
            rightProperties.Add(alertProperties.AppliedPolicy);
            rightProperties.Add(alertProperties.Tags);
            rightProperties.Add(alertProperties.Id);
            details.LeftProperties = leftProperties;
            details.RightProperties = rightProperties;
        }

        /// <summary>
        /// When the application setting is off, this returns before the lists are assigned, so both
        /// additional-info lists stay null.
        /// </summary>
        private void SetAdditionalAlertProperties(Alert alert, UIAlertDetails details, AlertUIProperties alertProperties)
        {
            if (!ApplicationSettings.ShowAdditionalAlertInformation)
            {
                return;
            }
            List<UIAlertDetailsProperty> leftAdditionalProperties = new List<UIAlertDetailsProperty>();
            List<UIAlertDetailsProperty> rightAdditionalProperties = new List<UIAlertDetailsProperty>();
            new TicketConverter();
            leftAdditionalProperties.Add(alertProperties.SourceUser);
            leftAdditionalProperties.Add(alertProperties.SourceService);
            rightAdditionalProperties.Add(alertProperties.ExternalID);
            details.LeftAdditionalInfoProperties = leftAdditionalProperties;
            details.RightAdditionalInfoProperties = rightAdditionalProperties;
        }

        /// <summary>
        /// Encodes first and then inserts the tags, so the inserted &lt;br/&gt; is not escaped
        /// while user text is. For example, "a&lt;b\n c\n" is encoded to "a&amp;lt;b\n c\n",
        /// trimmed to "a&amp;lt;b\n c" and returned as "a&amp;lt;b&lt;br/&gt; c". Null stays null
        /// and an empty string stays empty.
        /// </summary>
        private static string GetValue(string strValue)
        {
            if (strValue == null)
            {
                return null;
            }
            return HttpUtility.HtmlEncode(strValue).Trim().Replace("\n", "<br/>");
        }

        /// <summary>
        /// Builds the event columns. The event-ID row, linked to the system or event journal page,
        /// always starts the left column. The non-empty parameters, sorted by name and with the
        /// external ID first, are then spread over both columns by estimated height.
        /// </summary>
        private void SetEventDetails(Alert alert, UIAlertDetails details)
        {
            details.OriginatingMessageId = null;
            if (alert.Details != null)
            {
                details.OriginatingMessageId = alert.Details.OriginatingMessageId;
            }
            // Running column heights in rough line units. The event-ID row counts 2.8 units for
            // the left column.
            float infoCount1 = 0;
            float infoCount2 = 0;
            List<UIAlertDetailsProperty> leftEventProperties = new List<UIAlertDetailsProperty>();
            List<UIAlertDetailsProperty> rightEventProperties = new List<UIAlertDetailsProperty>();
            if (alert.Details.OriginatingEvent != null)
            {
                leftEventProperties.Add(new UIAlertDetailsProperty { Label = StringTable.MATCHFIELD_EVENT_ID, Value = alert.Details.OriginatingEvent.EventID.ToString(), Link = alert.Details.OriginatingEventType == TriggerEventTypes.SystemEvent ? string.Format("JournalSystemDetails.aspx?action=view&id={0}", alert.Details.OriginatingEvent.Id) : string.Format("JournalEvents.aspx?action=view&id={0}", alert.Details.OriginatingEvent.Id) });
                infoCount1 = infoCount1 + 2.8f;
                // Parameters is read only after ResolveParameters has run on it with the event's
                // source service name, or "" when there is none.
                EventManager.ResolveParameters((alert.Details.ServiceFrom == null ? "" : alert.Details.ServiceFrom.ToString()), alert.Details.OriginatingEvent.ServiceFromGuid, alert.Details.OriginatingEvent.Parameters, alert.Details.OriginatingEvent.ParameterCollection);
                var eventParameters = alert.Details.OriginatingEvent.Parameters.Where(k => !string.IsNullOrEmpty(k.Value)).OrderBy(k => k.Key).Select(ev => new UIAlertDetailsProperty { Label = ev.Key, Value = GetValue(ev.Value) }).ToList();
                // Any parameter named like the external alert id is removed. The event's own
                // ExternalID, when present, takes its place at the top. Otherwise the removed
                // parameter is put back at the top. Like the other values, the ExternalID is
                // HTML-encoded.
                var externalIdProperty = eventParameters.FirstOrDefault(k => k.Label == StringTable.MATCHFIELD_EXTERNAL_ALERT_ID);
                if (externalIdProperty != null)
                {
                    eventParameters.Remove(externalIdProperty);
                }
                if (!string.IsNullOrEmpty(alert.Details.OriginatingEvent.ExternalID))
                {
                    externalIdProperty = new UIAlertDetailsProperty { Label = StringTable.MATCHFIELD_EXTERNAL_ALERT_ID, Value = GetValue(alert.Details.OriginatingEvent.ExternalID) };
                }
                if (externalIdProperty != null)
                {
                    eventParameters.Insert(0, externalIdProperty);
                }
                // Each row weighs 1.8 plus one unit per started 50 characters of the encoded
                // value, and goes to the right column only while that column is shorter. Example:
                // left 2.8, right 0. A 30-character value (2.8) goes right, making right 2.8. A
                // 120-character value (4.8) goes left, since 2.8 is not below 2.8, making left
                // 7.6. A 10-character value (2.8) goes right, making right 5.6.
                for (int i = 0; i < eventParameters.Count; i++)
                {
                    float eventInfoCount = 1.8f;
                    UIAlertDetailsProperty property = eventParameters[i];
                    // The length counts HTML entities and <br/> tags from GetValue, so encoded
                    // text weighs more than it shows. Values are never null here, because empty
                    // parameters were filtered out.
                    eventInfoCount = eventInfoCount + (int)Math.Ceiling((property.Value.Length / 50f));
                    if (infoCount2 < infoCount1)
                    {
                        rightEventProperties.Add(property);
                        infoCount2 = infoCount2 + eventInfoCount;
                    }
                    else
                    {
                        leftEventProperties.Add(property);
                        infoCount1 = infoCount1 + eventInfoCount;
                    }
                }
            }
            details.LeftEventProperties = leftEventProperties;
            details.RightEventProperties = rightEventProperties;
        }

        /// <summary>
        /// Walks alert.Details.NotificationsAndResponses in list order and turns each entry into a
        /// conversation part. Along the way it adds escalation markers when the destination level
        /// rises, NoReply parts for unanswered notifications, and "repeating" placeholders between
        /// recipient rounds. Afterwards it appends the pending parts, the future escalation levels
        /// and the no-recipients markers.
        /// </summary>
        private void SetNotificationDetails(Alert alert, UIAlertDetails details) 
        {
            if (alert.Details != null)
            {
                // A forwarded alert gets a ForwardedTo part inserted at the front of the alert's
                // own list. The loop below copies it unchanged. LinkFormatText keeps the {0} and
                // {1} placeholders around the link text, for example "Forwarded ({0}<link
                // text>{1})", and LinkId names the source alert.
                if (alert.Details.ForwardedFromAlertId != null)
                {
                    string strFormat = (alert.Details.ForwardedBy != null ? string.Format(StringTable.AC_ALERTDETAILS_ACTION_FORWARDED_WITH_SOURCE, alert.Details.ForwardedBy.DisplayName) : StringTable.AC_ALERTDETAILS_ACTION_FORWARDED) + " ({0}" + string.Format(StringTable.AC_ALERTDETAILS_ACTION_FORWARDED_LINK, alert.Details.ForwardedFromAlertShortId.ToString()) + "{1})";
                    UIAlertConversationPart forwardedFromPart = new UIAlertConversationPart
                    {
                        Type = ConversationPartTypes.ForwardedTo,
                        Icon = "../images/stylized/actions/forward.png",
                        IconClass = "Forward",
                        Left = true,
                        Status = ConversionPartStatus.OK.ToString(),
                        Text = null,
                        Time = DateTimeManager.GetDateTimeDisplayString(alert.Details.ForwardedAt.Value, true),
                        Title = StringTable.AC_ALERTDETAILS_CONVERSATION_EATITLE,
                        LinkId = alert.Details.ForwardedFromAlertId,
                        LinkFormatText = strFormat
                    };
                    alert.Details.NotificationsAndResponses.Insert(0, forwardedFromPart);
                }
            }
            // Repeat notifications count as on when their integer value is above zero. The two
            // timeouts are optional. When they are missing, the suppression checks below never
            // block a repeating part.
            EARepeatNotifications repeatNotifications = alert.Details.RepeatNotifications;
            TimeSpan? minOverallAckTimeout = alert.Details.NotificationChannelTimeout;
            TimeSpan? minRemainingAckTimeToSendNotification = alert.Details.MinRemainingAckTimeToSendNotification;

            // State carried across the loop. lastNotification is the previous notification.
            // dtNextSendingTime is the estimated next send. nLastAlertDestinationID is the highest
            // escalation level already marked, starting at 0 so the first level adds markers.
            // iTryCountForAlertDest and dtMaxAckTimeout limit which resends are shown.
            // noReplyNotification is an unanswered notification whose NoReply part is still
            // pending.
            AlertNotification lastNotification = null;
            DateTime dtNextSendingTime = DateTime.UtcNow;
            int nLastAlertDestinationID = 0;
            int iTryCountForAlertDest = 0;
            DateTime dtMaxAckTimeout = DateTime.UtcNow;
            List<UIAlertConversationPart> listNotificationsAndResponses = new List<UIAlertConversationPart>();
            AlertNotification noReplyNotification = null;
            foreach (var notificationOrResponse in alert.Details.NotificationsAndResponses)
            {
                // Parts built earlier, such as the forwarded-from entry, are already in display
                // form.
                if (notificationOrResponse is UIAlertConversationPart)
                {
                    listNotificationsAndResponses.Add(notificationOrResponse as UIAlertConversationPart);
                    continue;
                }
                else if (notificationOrResponse is AlertNotification)
                {
                    AlertNotification notification = notificationOrResponse as AlertNotification;
                    // A higher destination level starts a new escalation step. The pending NoReply
                    // is flushed first, so it lands before the marker. Markers are then added for
                    // every level after the last one up to this one. For example, last 0 and this
                    // notification at 2 add markers for levels 1 and 2.
                    if (notification.AlertDestinationId > nLastAlertDestinationID)
                    {
                        if (noReplyNotification != null)
                        {
                            AddNoReplyConversationPart(listNotificationsAndResponses, alert, noReplyNotification);
                            noReplyNotification = null;
                        }
                        AddConversationPartNextAlertDestinations(listNotificationsAndResponses, alert, nLastAlertDestinationID, notification.AlertDestinationId, alert.Details.AlertDestinationID);
                        nLastAlertDestinationID = notification.AlertDestinationId;
                    }
                    ConversionPartStatus status = GetNotificationStatus(notification);
                    string strText;
                    // A recorded failure reason replaces the generated status text.
                    if (!string.IsNullOrEmpty(notification.FailureReason))
                    {
                        strText = notification.FailureReason;
                    }
                    else
                    {
                        strText = GetNotificationText(alert, status, notification);
                    }
                    if (notification.ParentUserNotification != null) 
                    {
                        // A different ParentUserNotification object means a new recipient round
                        // has started. The round that just ended either gets a "repeating"
                        // placeholder, when it is still open, or has its pending NoReply flushed.
                        if (lastNotification != null && notification.ParentUserNotification != lastNotification.ParentUserNotification)
                        {
                            // The placeholder needs a new alert, repeats switched on, no response
                            // yet in the previous round, and either a team broadcast or a
                            // notification that is still pending.
                            if (alert.IsNew && (int)repeatNotifications > 0 && !lastNotification.ParentUserNotification.IsAnyResponseAvailable && (alert.IsTeamBroadcast || notification.IsNotificationPending))
                            {
                                // For team broadcasts, the countdown is limited by the alert's
                                // response timeout. Otherwise it is limited by the new
                                // notification's sending time.
                                DateTime? timeout = (alert.IsTeamBroadcast ? alert.ResponseTimeout : notification.SendingTime);
                                // A team broadcast whose response timeout falls within the minimum
                                // overall acknowledgement time gets no placeholder. For example,
                                // with a timeout at 10:05, now at 10:00 and a minimum of 10
                                // minutes, 10:10 is past 10:05 and the part is skipped.
                                if (!(alert.IsTeamBroadcast && minOverallAckTimeout.HasValue && alert.ResponseTimeout.HasValue && ((DateTime.UtcNow + minOverallAckTimeout.Value) > alert.ResponseTimeout)))
                                {
                                    AddRepeatingConversationPart(listNotificationsAndResponses, alert, lastNotification.ParentUserNotification.Destination.DisplayName, dtNextSendingTime, timeout);
                                }
                            }
                            else if (noReplyNotification != null) // Evtl. NOREPLY incoming
                            {
                                AddNoReplyConversationPart(listNotificationsAndResponses, alert, noReplyNotification);
                                noReplyNotification = null;
                            }
                        }
                    }
                    // The attempt counter restarts when the destination user changes, compared by
                    // Destination.ID. The acknowledgement deadline is then set to this first send
                    // plus AcknowledgmentTimeout.
                    if (lastNotification == null ||  lastNotification.ParentUserNotification.Destination.ID != notification.ParentUserNotification.Destination.ID)
                    {
                        iTryCountForAlertDest = 1;
                        if (alert.Details.AcknowledgmentTimeout != null)
                        {
                            dtMaxAckTimeout = notification.SendingTime + alert.Details.AcknowledgmentTimeout.Value;
                        }
                    }
                    else
                    {
                        iTryCountForAlertDest++;
                    }
                    // A notification is shown if it has a positive MsgIndex, if no acknowledgement
                    // timeout exists, if it is the first attempt, or if it was sent before the
                    // deadline. For example, with a 5-minute timeout and a first send at 10:00, a
                    // resend at 10:03 is shown and a resend at 10:07 without a positive MsgIndex
                    // is hidden. Hidden notifications still update the loop state below.
                    if ((notification.MsgIndex != null && notification.MsgIndex > 0) || (alert.Details.AcknowledgmentTimeout == null || iTryCountForAlertDest == 1 || notification.SendingTime < dtMaxAckTimeout))
                    {
                        UIAlertConversationPart conversationPart = new UIAlertConversationPart
                        {
                            Type = ConversationPartTypes.ServerNotification,
                            IconClass = notification.SendingMedium.ToString(),
                            Left = true,
                            Status = status.ToString(),
                            Text = GetValue(strText),
                            Time = GetNotificationTime(alert, status, notification),
                            Title = StringTable.AC_ALERTDETAILS_CONVERSATION_EATITLE,
                            OutboundMessageId = notification.OutboundMessageId
                        };
                        if (notification.ParentUserNotification.Destination.ID != null)
                        {
                            // The recipient's profile image is requested at size 45 when the
                            // destination has an ID.
                            conversationPart.DestinationPicture = UserManager.GetProfileImageSource(notification.ParentUserNotification.Destination.ID.Value, 45);
                        }
                        // For this one sending medium with OK status, the part links to a fixed
                        // external page instead of the outbound message.
                        if (notification.SendingMedium == MediaType.MediaTypes.SIGNL && status == ConversionPartStatus.OK)
                        {
                            conversationPart.OutboundMessageId = null;
                            conversationPart.StaticLink = "https://account.jalrolio.com/manage/Signls";
                        }
                        listNotificationsAndResponses.Add(conversationPart);
                    }
                    // An unanswered notification becomes the pending NoReply. A later unanswered
                    // one replaces it unless it was flushed in between, so a run of unanswered
                    // notifications yields at most one NoReply part.
                    if(notification.AlertMessageStatus == Constants.TicketMessageStatus.Unanswered)
                    {
                        if(notification.ParentUserNotification != null)
                        {
                            noReplyNotification = notification;
                        }
                    }
                    // With channel broadcast, notifications of the same parent and iteration went
                    // out in parallel over several channels. The next send is then the latest of
                    // their estimates. For example, 10:02 and 10:04 give 10:04. Any other
                    // notification simply restarts the estimate.
                    if (alert.Details.IsChannelBroadcast && lastNotification != null && notification.ParentUserNotification == lastNotification.ParentUserNotification && notification.Iteration == lastNotification.Iteration)
                    {
                        DateTime dtTmpNextSendingTime = GetNextSendingTime(notification, minOverallAckTimeout);
                        if (dtNextSendingTime < dtTmpNextSendingTime)
                        {
                            dtNextSendingTime = dtTmpNextSendingTime;
                        }
                    }
                    else
                    {
                        dtNextSendingTime = GetNextSendingTime(notification, minOverallAckTimeout);
                    }
                    lastNotification = notification;
                }
                else if (notificationOrResponse is AlertTimelineItem)
                {
                    // Timeline items become right-side annotation parts. Only action items carry
                    // text, and the comment is HTML-encoded. Other items get an empty comment.
                    AlertTimelineItem timelineItem = notificationOrResponse as AlertTimelineItem;
                    string responseText = "";
                    AlertActionTimelineItem actionTimelineItem = null;
                    if (timelineItem is AlertActionTimelineItem)
                    {
                        actionTimelineItem = timelineItem as AlertActionTimelineItem;
                        responseText = actionTimelineItem.ResponseText;
                    }

                    var conversationpart = new UIAlertConversationPartResponse
                    {
                        Type = ConversationPartTypes.ResponseAnnotation,
                        Icon = "../images/stylized/actions/annotation_24.png",
                        IconClass = "Annotation",
                        Left = false,
                        Status = ConversionPartStatus.Sending.ToString(),
                        Time = DateTimeManager.GetDateTimeDisplayString(timelineItem.Timestamp.UtcDateTime, true),
                        Title = timelineItem.UserDisplayName,
                        Comment = GetValue(responseText),
                    };
                    
                    var response = conversationpart as UIAlertConversationPartResponse;
                    if (actionTimelineItem != null)
                    {
                        if (actionTimelineItem.TimelineAttachments != null)
                        {
                            response.Attachments = actionTimelineItem.TimelineAttachments
                                .Where(a => a.UploadedSize > 0).Select(a => new UIAttachment
                                {
                                    Id = a.FileId,
                                    Type = UIAttachment.GetAttachmentTypeForMimeType(a.MimeType)
                                }).ToList();
                            // Items with an attachment list but no uploaded file (size above zero)
                            // and a blank comment are dropped. Items with a null attachment list
                            // are kept even when blank.
                            if (response.Attachments.Count == 0 && string.IsNullOrWhiteSpace(response.Comment))
                            {
                                continue;
                            }
                        }
                    }
                    listNotificationsAndResponses.Add(conversationpart);
                }
                else
                {
                    // Every remaining entry is treated as a user response.
                    AlertUserResponse response = notificationOrResponse as AlertUserResponse;
                    // A response at a higher destination level adds escalation markers like a
                    // notification does, but it does not flush a pending NoReply.
                    if (response.AlertDestinationId > nLastAlertDestinationID)
                    {
                        AddConversationPartNextAlertDestinations(listNotificationsAndResponses, alert, nLastAlertDestinationID, response.AlertDestinationId, alert.Details.AlertDestinationID);
                        nLastAlertDestinationID = response.AlertDestinationId;
                    }
                    else if (noReplyNotification != null && response.AlertDestinationId == noReplyNotification.AlertDestinationId && response.Action == AlertActions.Close)
                    {
                        if (response.Timestamp >= GetNoReplyTime(alert, noReplyNotification))
                        {
                            AddNoReplyConversationPart(listNotificationsAndResponses, alert, noReplyNotification);
                            noReplyNotification = null;
                        }
                    }
                
                    // The title is the responder's display name or, for automated responses, the
                    // display name of the source service and module.
                    string strTitle = "";
                    if (response.Profile != null)
                    {
                        strTitle = GetValue(response.Profile.DisplayName);
                    }
                    else
                    {
                        strTitle = GetValue(ModulePathManager.GetServiceAndModuleDisplay(response.ServiceFrom));
                    }
                    // Accept, Close and Forward are shown as OK; Decline, Cancel and any other
                    // action as Failed. Default action texts are removed from the comment by
                    // GetResponseText.
                    UIAlertConversationPartResponse conversationPart = new UIAlertConversationPartResponse
                    {
                        Type = ConversationPartTypes.ResponseAlertAction,
                        Icon = (response.Action == AlertActions.Forward ? "../images/stylized/actions/forward.png" : null),
                        IconClass = response.Action.ToString(),
                        Left = false,
                        Status = ((response.Action == AlertActions.Accept || response.Action == AlertActions.Close || response.Action == AlertActions.Forward) ? ConversionPartStatus.OK.ToString() : ConversionPartStatus.Failed.ToString()),
                        Time = DateTimeManager.GetDateTimeDisplayString(response.Timestamp, true),
                        Title = strTitle,
                        Comment = GetValue(GetResponseText(response.ResponseText)),
                    };
 
                    // Sets Text from the action and may clear Comment or turn a forward into a
                    // link.
                    SetActionProperties(response, conversationPart as UIAlertConversationPartResponse);

                    UIAlertConversationPartResponse responseConverstationspart = conversationPart as UIAlertConversationPartResponse;
                    // Only the first attachment of a response is shown, as a formatted URL. With
                    // none, Attachment stays null.
                    var id = response.Attachments.FirstOrDefault();
                    if (id != null)
                    {
                        id = MessageConverter.FormatAttachmentUrl(id);
                    }

                    responseConverstationspart.Attachment = id;
                    


                    listNotificationsAndResponses.Add(conversationPart);
                }
            }

            // When no escalation marker exists, a single marker for the alert's own destination is
            // put at the top and flagged current. Its status gets " Accepted" appended when the
            // alert was acknowledged but its status is not Accepted. For example, Closed with an
            // AcknowledgedTime gives "Closed Accepted". With no destination, the title is "Mixed".
            if (!listNotificationsAndResponses.Any(d => d.Type == ConversationPartTypes.EscalatedToNextAlertDestination))
            {
                listNotificationsAndResponses.Insert(0, new UIAlertConversationPart { Type = ConversationPartTypes.EscalatedToNextAlertDestination, Left = false, Status = alert.Status.ToString() + (alert.Status == AlertStatus.Accepted || !alert.AcknowledgedTime.HasValue ? "" : " " + AlertStatus.Accepted.ToString()), Text = "", Time = DateTimeManager.GetDateTimeDisplayString(alert.CreationTime, true), EscalationTime = null, Title = (alert.Destination != null ? alert.Destination.DisplayName : "Mixed"), IsCurrentDestination = true });
            }
            // A trailing "repeating" placeholder is added for the last notification only when it
            // belongs to the alert's current level, the alert is new, repeats are on and that
            // notification's round has no response.
            if (nLastAlertDestinationID == alert.Details.AlertDestinationID && alert.IsNew && (int)repeatNotifications > 0 && (lastNotification != null && !lastNotification.ParentUserNotification.IsAnyResponseAvailable))
            {
                // It is skipped when the minimum remaining acknowledgement time would run past the
                // response timeout.
                if (!(minRemainingAckTimeToSendNotification.HasValue && alert.ResponseTimeout.HasValue && ((DateTime.UtcNow + minRemainingAckTimeToSendNotification.Value) > alert.ResponseTimeout)))
                {
                    AddRepeatingConversationPart(listNotificationsAndResponses, alert, lastNotification.ParentUserNotification.Destination.DisplayName, dtNextSendingTime, alert.ResponseTimeout);
                }
            }
            // A NoReply still pending at the end is emitted after everything else.
            if (noReplyNotification != null)
            {
                AddNoReplyConversationPart(listNotificationsAndResponses, alert, noReplyNotification);
                noReplyNotification = null;
            }
            // Unresolved alerts also list the levels that come after the last marked one, since a
            // null upper bound means no limit.
            if (!alert.IsResolved)
            {
                AddConversationPartNextAlertDestinations(listNotificationsAndResponses, alert, nLastAlertDestinationID, null, alert.Details.AlertDestinationID);
            }
            // Marks escalation markers that had no recipients. The scan stops at the first current
            // marker, because setting i to Count ends the loop after the continue. A non-current
            // marker that is last, or that is directly followed by another marker, gets a
            // no-recipients part inserted after it. The inserted part is not a marker, so the next
            // pass skips it.
            bool bIsCurrentDestination = false;
            for (int i = 0; i <= listNotificationsAndResponses.Count - 1; i++)
            {
                UIAlertConversationPart conversationPart = listNotificationsAndResponses[i];
                bIsCurrentDestination = conversationPart.IsCurrentDestination;
                if (bIsCurrentDestination)
                {
                    i = listNotificationsAndResponses.Count;
                }
                if (conversationPart.Type != ConversationPartTypes.EscalatedToNextAlertDestination || bIsCurrentDestination)
                {
                    continue;
                }
                if (i == listNotificationsAndResponses.Count - 1)
                {
                    if (!bIsCurrentDestination || !alert.IsNew)
                    {
                        InsertNoRecipientsConversationPart(alert, listNotificationsAndResponses, i);
                        continue;
                    }
                }
                if (listNotificationsAndResponses[i + 1].Type == ConversationPartTypes.EscalatedToNextAlertDestination && !bIsCurrentDestination)
                {
                    InsertNoRecipientsConversationPart(alert, listNotificationsAndResponses, i);
                }
            }
            if (listNotificationsAndResponses.Count == 0)
            {
                InsertNoRecipientsConversationPart(alert, listNotificationsAndResponses, 0);
            }
            details.NotificationsAndResponses = listNotificationsAndResponses;
        }
        
        /// <summary>
        /// Inserts a Failed "no recipients" part after the marker at destinationIndex. When the
        /// next part is another marker, that marker's time, possibly "time + offset", moves to this
        /// marker, and the next marker and the new part keep only the text before '+'. For example,
        /// "10:05 + 5 min" becomes "10:05 ", trailing space included. Otherwise the alert's
        /// creation time is used.
        /// </summary>
        private void InsertNoRecipientsConversationPart(Alert alert, List<UIAlertConversationPart> listNotificationsAndResponses, int destinationIndex)
        {
            UIAlertConversationPart followingConversationPart = null;
            if (destinationIndex < listNotificationsAndResponses.Count - 1)
            {
                followingConversationPart = listNotificationsAndResponses[destinationIndex + 1];
            }
            string strTime = DateTimeManager.GetDateTimeDisplayString(alert.CreationTime);
            if (followingConversationPart != null && followingConversationPart.Type == ConversationPartTypes.EscalatedToNextAlertDestination)
            {
                strTime = followingConversationPart.Time;
                followingConversationPart.Time = strTime.Split('+')[0];
            }
            listNotificationsAndResponses[destinationIndex].Time = strTime;
            UIAlertConversationPart conversationPart = new UIAlertConversationPart { 
                Type = ConversationPartTypes.ServerNoNotifications,
                Time = strTime.Split('+')[0],
                Icon = "../images/stylized/properties/user_24.png",
                Left = true,
                Status = ConversionPartStatus.Failed.ToString(),
                Text = StringTable.AC_ALERTDETAILS_NO_RECIPIENTS,
                IconClass = "User",
                Title = StringTable.AC_ALERTDETAILS_CONVERSATION_EATITLE,
            };
            if (destinationIndex == listNotificationsAndResponses.Count)
            {
                listNotificationsAndResponses.Add(conversationPart);
            }
            else
            {
                listNotificationsAndResponses.Insert(destinationIndex + 1, conversationPart);
            }
        }

        /// <summary>
        /// A NoReply appears as a Failed, right-side response titled with the destination's name.
        /// NewResponse leaves Type at UnknownPartType, so the marker scan never treats it as a
        /// marker.
        /// </summary>
        private void AddNoReplyConversationPart(List<UIAlertConversationPart> listNotificationsAndResponses, Alert alert, AlertNotification notification)
        {
            DateTime time = GetNoReplyTime(alert, notification);
            UIAlertConversationPartResponse conversationPart = NewResponse(ConversionPartStatus.Failed, time, notification.ParentUserNotification.Destination.DisplayName, StringTable.AC_ALERTDETAILS_ACTION_NO_REPLY);
            conversationPart.IconClass = "NoReply";
            listNotificationsAndResponses.Add(conversationPart);
        }

        /// <summary>
        /// The NoReply time is the send time of the next entry in Details.Notifications, a separate
        /// list from the mixed one. Without a next entry, it is the alert's closing time, or else
        /// the notification's own send time. A notification missing from the list has index -1,
        /// which returns the first notification's time.
        /// </summary>
        private DateTime GetNoReplyTime(Alert alert, AlertNotification notification)
        {
            int nextNotfiicationIndex = alert.Details.Notifications.IndexOf(notification);
            if (nextNotfiicationIndex < alert.Details.Notifications.Count - 1)
            {
                return alert.Details.Notifications[nextNotfiicationIndex + 1].SendingTime;
            }
            else if (alert.ClosingTime.HasValue)
            {
                return alert.ClosingTime.Value;
            }
            else
            {
                return notification.SendingTime;
            }
        }

        /// <summary>
        /// Estimates the next send. A missing interval counts as zero. Delivered: last timestamp
        /// plus interval. For example, 10:00:30 plus 2 minutes gives 10:02:30. Unanswered: last
        /// timestamp plus 10 seconds. Any other status: send time plus interval.
        /// </summary>
        private DateTime GetNextSendingTime(AlertNotification notification, TimeSpan? tsChannelInterval)
        {
            if (tsChannelInterval == null)
            {
                tsChannelInterval = TimeSpan.FromSeconds(0);
            }
            if (notification.AlertMessageStatus == Constants.TicketMessageStatus.Delivered)
            {
                return notification.LastTimeStamp + tsChannelInterval.Value;
            }
            else if (notification.AlertMessageStatus == Constants.TicketMessageStatus.Unanswered)
            {
                return notification.LastTimeStamp + TimeSpan.FromSeconds(10);
            }
            else
            {
                return notification.SendingTime + tsChannelInterval.Value;
            }
        }

        /// <summary>
        /// Adds a pending "repeating notifications to &lt;destination&gt;" part. The countdown is
        /// clamped at zero. The time text is empty when the next send is at or after the timeout,
        /// since no repeat would come first. Otherwise it reads "in" followed by the long timespan,
        /// for example "in" plus 3 minutes for a send at 10:04 with now at 10:01.
        /// </summary>
        private void AddRepeatingConversationPart(List<UIAlertConversationPart> listNotificationsAndResponses, Alert alert, string strDestination, DateTime dtNextSendingTime, DateTime? dtTimeOut)
        {
            TimeSpan timespanToNextSend = dtNextSendingTime.Subtract(DateTime.UtcNow);
            if (timespanToNextSend.TotalSeconds < 0)
            {
                timespanToNextSend = TimeSpan.Zero;
            }
            string strTimeDisplay = (dtTimeOut.HasValue && dtNextSendingTime >= dtTimeOut.Value ? "" : string.Format("in {0}", DateTimeManager.GetTimespanDisplayStringLong(timespanToNextSend)));
            UIAlertConversationPart conversationPart = new UIAlertConversationPart { Type = ConversationPartTypes.ServerRepeatingNotificationsIn, Icon = "../images/stylized/actions/repeat.png", Left = true, Status = ConversionPartStatus.Pending.ToString(), Text = string.Format(StringTable.AC_ALERTDETAILS_REPEATING, strDestination), Time = strTimeDisplay, Title = StringTable.AC_ALERTDETAILS_CONVERSATION_EATITLE };
            listNotificationsAndResponses.Add(conversationPart);
        }
        /// <summary>
        /// Adds one marker per destination level with an Id above the last level and, when an upper
        /// bound is given, not above it. Levels are taken in the order of AlertDestinations.
        /// Without Details or destinations, nothing is added.
        /// </summary>
        private void AddConversationPartNextAlertDestinations(List<UIAlertConversationPart> listConversation, Alert alert, int nLastAlertDestinationID, int? nNextAlertDestinationID, int? alertDestinationId)
        {
            if (alert.Details == null || alert.Details.AlertDestinations == null)
            {
                return;
            }
            // The first marker with an EscalationTime gives the start time for offsets. The top
            // marker added for alerts without levels has none, so it never serves as the start.
            UIAlertConversationPart part = listConversation.Where(c => c.Type == ConversationPartTypes.EscalatedToNextAlertDestination && c.EscalationTime.HasValue).FirstOrDefault();
            DateTime? overAllStartTime = null;
            if (part != null)
            {
                overAllStartTime = part.EscalationTime;
            }
            foreach (var dest in alert.Details.AlertDestinations.Where(d => d.Id > nLastAlertDestinationID && !(nNextAlertDestinationID != null && d.Id > nNextAlertDestinationID)))
            {
                string strDestination = dest.DestinationDisplayName;
                // A reason is shown only for Error or Failed levels.
                string strReason = (dest.Status == AlertStatus.Error || dest.Status == AlertStatus.Failed ? dest.StatusChangeReason : "");
                // With a start time, the display reads "creation time + offset". For example, a
                // level created 15 minutes after the first one shows its time followed by " + "
                // and the 15-minute span. InsertNoRecipientsConversationPart splits this text on
                // '+'.
                string strTimeDisplay = DateTimeManager.GetDateTimeDisplayString(dest.CreationTime);
                if (overAllStartTime != null)
                {
                    strTimeDisplay = strTimeDisplay + " + " + DateTimeManager.GetTimespanDisplayString(dest.CreationTime, overAllStartTime.Value, false);
                }
                // Only the level matching the alert's current destination ID is current. It also
                // gets " Accepted" appended when the alert was acknowledged and the level's status
                // is not Accepted.
                bool bIsCurrentDestination = (alertDestinationId != null ? dest.Id == alertDestinationId.Value : false);
                UIAlertConversationPart conversationPart = new UIAlertConversationPart { Type = ConversationPartTypes.EscalatedToNextAlertDestination, Icon = "../images/stylized/properties/user_24.png", Left = false, Status = dest.Status.ToString() + (dest.Status != AlertStatus.Accepted && alert.AcknowledgedTime.HasValue && bIsCurrentDestination ? " " + AlertStatus.Accepted.ToString() : ""), Text = strReason, Time = strTimeDisplay, EscalationTime = dest.CreationTime, Title = strDestination, IsCurrentDestination = bIsCurrentDestination };
                listConversation.Add(conversationPart);
            }
        }
        /// <summary>
        /// The checks run in order, so the first match wins. A buffered message counts as OK even
        /// while pending or in progress. Anything that is neither pending, in progress nor
        /// successful is Failed.
        /// </summary>
        private static ConversionPartStatus GetNotificationStatus(AlertNotification notification)
        {
            if (notification.MessageStatus != null && notification.MessageStatus.Value == MessageStatuses.buffered)
            {
                return ConversionPartStatus.OK;
            }
            if (notification.IsNotificationPending)
            {
                return ConversionPartStatus.Pending;
            }
            else if (notification.IsNotificationInProgress)
            {
                return ConversionPartStatus.Sending;
            }
            else if (notification.IsNotificationSuccessful)
            {
                return ConversionPartStatus.OK;
            }
            else if (notification.IsMessageSuccessful)
            {
                return ConversionPartStatus.OK;
            }
            else
            {
                return ConversionPartStatus.Failed;
            }
        }

        /// <summary>
        /// Each status is used as a single value here, and its name, such as "OK", reaches the page
        /// as the Status string.
        /// </summary>
        [Flags()]
        public enum ConversionPartStatus
        {
            Pending = 0,
            Sending = 1,
            OK = 2,
            Failed = 4,
        }

        /// <summary>
        /// Picks the localized line for a notification. Pending and Sending have fixed wording. OK
        /// and Failed share rules: a first VTS message acknowledged while the destination is the
        /// alert's own source user reads as a skipped call. MsgIndex null or 0, or an available but
        /// failed message, reads as not sent, whatever the status. Only positive indexes read as
        /// flood-protected when buffered, or as sent.
        /// </summary>
        private static string GetNotificationText(Alert alert, ConversionPartStatus status, AlertNotification notification)
        {
            string strMediaTypeName = MediaChannelManager.GetMediaTypeNameFromStringTable(notification.SendingMedium);
            switch (status)
            {
                case (ConversionPartStatus.Pending):
                    return string.Format(StringTable.AC_ALERTDETAILS_CONVERSATION_TO_BE_SENT, strMediaTypeName, notification.ParentUserNotification.Destination.DisplayName);
                case (ConversionPartStatus.Sending):
                    return string.Format(StringTable.AC_ALERTDETAILS_CONVERSATION_SENDING_TO, strMediaTypeName, notification.ParentUserNotification.Destination.DisplayName);
                case (ConversionPartStatus.OK):
                case (ConversionPartStatus.Failed):
                    if (notification.MsgIndex != null && notification.MsgIndex == 0 && notification.SendingMedium == MediaType.MediaTypes.VTS && notification.AlertMessageStatus == Constants.TicketMessageStatus.Acknowledged && alert.Details != null && alert.Details.SourceUser != null && notification.ParentUserNotification != null && notification.ParentUserNotification.Destination != null && alert.Details.SourceUser.Equals(notification.ParentUserNotification.Destination))
                    {
                        return string.Format(StringTable.AC_ALERTDETAILS_CONVERSATION_CALL_SKIPPED, notification.ParentUserNotification.Destination.DisplayName);
                    }
                    else if (notification.MsgIndex == null || notification.MsgIndex == 0 || (notification.IsMessageAvailable && notification.IsMessageFailed))
                    {
                        // One specific outbound error code switches the not-sent wording to the
                        // unanswered-voice text.
                        if (notification.OutboundErrorCode != null && notification.OutboundErrorCode == 11121)
                        {
                            return string.Format(StringTable.AC_ALERTDETAILS_CONVERSATION_VOICE_UNANSWERED, notification.ParentUserNotification.Destination.DisplayName);
                        }
                        else
                        {
                            return string.Format(StringTable.AC_ALERTDETAILS_CONVERSATION_NOT_SENT_TO, strMediaTypeName, notification.ParentUserNotification.Destination.DisplayName);
                        }
                    }
                    else
                    {
                        if (notification.MessageStatus != null && notification.MessageStatus.Value == MessageStatuses.buffered)
                        {
                            return string.Format(StringTable.AC_ALERTDETAILS_CONVERSATION_FLOOD_PROTECTED, notification.ParentUserNotification.Destination.DisplayName);
                        }
                        return string.Format(StringTable.AC_ALERTDETAILS_CONVERSATION_SENT_TO, strMediaTypeName, notification.ParentUserNotification.Destination.DisplayName);
                    }
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// A pending notification shows a countdown to its send time, clamped at zero. Every other
        /// status shows its send time.
        /// </summary>
        private string GetNotificationTime(Alert alert, ConversionPartStatus status, AlertNotification notification)
        {
            if (status == ConversionPartStatus.Pending)
            {
                TimeSpan timespanToNextSend = notification.SendingTime.Subtract(DateTime.UtcNow);
                if (timespanToNextSend.TotalSeconds < 0)
                {
                    timespanToNextSend = TimeSpan.Zero;
                }
                return string.Format(StringTable.AC_ALERTDETAILS_CONVERSATION_TIME_PENDING, DateTimeManager.GetTimespanDisplayStringLong(timespanToNextSend));
            }
            else
            {
                return DateTimeManager.GetDateTimeDisplayString(notification.SendingTime, true);
            }
        }

        /// <summary>
        /// Builds a right-side response part with the title and text HTML-encoded. Type is not set
        /// and stays UnknownPartType.
        /// </summary>
        private UIAlertConversationPartResponse NewResponse(ConversionPartStatus status, DateTime dtTime, string strTitle, string strText)
        {
            return new UIAlertConversationPartResponse
            {
                Icon = null,
                Left = false,
                Status = status.ToString(),
                Attachment = null,
                Text = GetValue(strText),
                Time = DateTimeManager.GetDateTimeDisplayString(dtTime, true),
                Title = GetValue(strTitle)
            };
        }

        /// <summary>
        /// Returns the localized text for the action when the given text is null, blank or one of
        /// the default texts in either language, compared without case, and reports that through
        /// bUseDefaultText. Otherwise it returns the text unchanged. An action without a text gets
        /// an empty string.
        /// </summary>
        [Obsolete()]
        private static string GetResponseText(AlertActions action, string strText, out bool bUseDefaultText)
        {
            if (m_listDefaultAlertTexts.Contains(strText, StringComparer.InvariantCultureIgnoreCase))
            {
                bUseDefaultText = true;
            }
            else if (strText == null)
            {
                bUseDefaultText = true;
            }
            else if (string.IsNullOrEmpty(strText.Trim()))
            {
                bUseDefaultText = true;
            }
            else
            {
                bUseDefaultText = false;
            }
            if (bUseDefaultText)
            {
                switch (action)
                {
                    case (AlertActions.Accept):
                        return StringTable.AC_ALERTDETAILS_ACTION_ACKNOWLEDGED;
                    case (AlertActions.Cancel):
                        return StringTable.AC_ALERTDETAILS_ACTION_CANCELED;
                    case (AlertActions.Close):
                        return StringTable.AC_ALERTDETAILS_ACTION_CLOSED;
                    case (AlertActions.Decline):
                        return StringTable.AC_ALERTDETAILS_ACTION_DECLINED;
                    case (AlertActions.Forward):
                        return StringTable.AC_ALERTDETAILS_ACTION_FORWARDED;
                    default:
                        return string.Empty;
                }
            }
            return strText;
        }

        /// <summary>
        /// Sets the part's Text from the action. For a user profile with a Name, Accept and Close
        /// read "by &lt;name&gt;". A forward to a known alert is turned into a link: Text is
        /// cleared and LinkFormatText carries the display text with the {0}/{1} placeholders around
        /// the link to the resulting alert.
        /// </summary>
        private static void SetActionProperties(AlertUserResponse response, UIAlertConversationPartResponse conversationPart)
        {
            AlertActions action = response.Action;
            string strDisplayText;
            switch (action)
            {
                case (AlertActions.Accept):
                    strDisplayText = StringTable.AC_ALERTDETAILS_ACTION_ACKNOWLEDGED;
                    break;
                case (AlertActions.Cancel):
                    strDisplayText = StringTable.AC_ALERTDETAILS_ACTION_CANCELED;
                    break;
                case (AlertActions.Close):
                    strDisplayText = StringTable.AC_ALERTDETAILS_ACTION_CLOSED;
                    break;
                case (AlertActions.Decline):
                    strDisplayText = StringTable.AC_ALERTDETAILS_ACTION_DECLINED;
                    break;
                case (AlertActions.Forward):
                    // The destination name appears only when both the resulting alert and its
                    // destination are known.
                    if (response.ResultingAlertId != null && response.ResultingAlertDestination != null)
                    {
                        strDisplayText = string.Format(StringTable.AC_ALERTDETAILS_ACTION_FORWARDED_WITH_DEST, response.ResultingAlertDestination.DisplayName);
                    }
                    else
                    {
                        strDisplayText = StringTable.AC_ALERTDETAILS_ACTION_FORWARDED;
                    }
                    break;
                default:
                    strDisplayText = string.Empty;
                    break;
            }
            conversationPart.Text = strDisplayText;
            if (response.Profile != null && response.Profile.Type == EntityTypes.User && !string.IsNullOrEmpty(response.Profile.Name))
            {
                switch (action)
                {
                    case (AlertActions.Accept):
                        conversationPart.Text = string.Format(StringTable.AC_ALERTDETAILS_ACTION_ACKNOWLEDGED_BY, response.Profile.Name);
                        break;
                    case (AlertActions.Close):
                        conversationPart.Text = string.Format(StringTable.AC_ALERTDETAILS_ACTION_CLOSED_BY, response.Profile.Name);
                        break;
                }
            }
            if (action == AlertActions.Forward)
            {
                if (response.ResultingAlertId != null)
                {
                    if (response.ResultingAlertShortId != null)
                    {
                        if (response.ResultingAlertDestination != null)
                        {
                            // A comment equal to the target's name only repeats it and is removed.
                            // Comment is already HTML-encoded, so this matches only names that
                            // encoding leaves unchanged.
                            if (conversationPart.Comment == response.ResultingAlertDestination.Name ||
                                conversationPart.Comment == response.ResultingAlertDestination.DisplayName)
                            {
                                conversationPart.Comment = null;
                            }
                        }
                        // This needs ResultingAlertShortId. A forward with an alert ID but no
                        // short ID keeps its plain Text.
                        conversationPart.LinkFormatText = strDisplayText + " ({0}" + string.Format(StringTable.AC_ALERTDETAILS_ACTION_FORWARDED_LINK, response.ResultingAlertShortId.ToString()) + "{1})";
                        conversationPart.LinkId = response.ResultingAlertId;
                        conversationPart.Text = null;
                    }
                }
            }
        }

        /// <summary>
        /// Reduces a response text to what is worth showing: null, a default action text in English
        /// or German (compared without case) or whitespace gives null, and anything else is
        /// returned trimmed. The default check runs on the untrimmed text, so a default text with
        /// surrounding spaces passes and comes back trimmed.
        /// </summary>
        private static string GetResponseText(string strText)
        {
            if (strText == null)
            {
                return null;
            }
            if (m_listDefaultAlertTexts.Contains(strText, StringComparer.InvariantCultureIgnoreCase))
            {
                return null;
            }
            strText = strText.Trim();
            if (string.IsNullOrEmpty(strText))
            {
                return null;
            }
            return strText;
        }

        /// <summary>
        /// One entry of the conversation. Left puts it on the system side. Time is a preformatted
        /// string, while EscalationTime keeps the raw time used for offsets. LinkFormatText, LinkId
        /// and StaticLink describe optional links.
        /// </summary>
        [Serializable]
        [DataContract]
        public class UIAlertConversationPart
        {
            public ConversationPartTypes Type { get; set; }
            public bool Left { get; set; }
            public string Status { get; set; }
            public string Icon { get; set; }
            public string IconClass { get; set; }
            public string DestinationPicture { get; set; }
            public string Title { get; set; }
            public string Time { get; set; }
            public DateTime? EscalationTime { get; set; }
            public string Text { get; set; }
            public bool IsCurrentDestination { get; set; }
            public int? OutboundMessageId { get; set; }

            public string LinkFormatText { get; set; }
            public int? LinkId { get; set; }
            public string StaticLink { get; set; }
        }

        /// <summary>
        /// Response parts add a comment, a single attachment URL used by user responses, and an
        /// attachment list used by timeline items.
        /// </summary>
        [Serializable()]
        [DataContract()]
        public class UIAlertConversationPartResponse : UIAlertConversationPart
        {
            public string Comment { get; set; }
            public string Attachment { get; set; }
            public List<UIAttachment> Attachments { get; set; }

        }

        /// <summary>
        /// Only images get their own attachment type; every other MIME type is unknown.
        /// </summary>
        [Serializable()]
        [DataContract()]
        public class UIAttachment
        {
            public UIAttachmentTypes Type { get; set; }
            public int Id { get; set; }

            public static UIAttachmentTypes GetAttachmentTypeForMimeType(string strMimeType)
            {
                if (FileTypeHelper.IsImageFile(strMimeType))
                {
                    return UIAttachmentTypes.ImageAttachment;
                }
                return UIAttachmentTypes.UnknownAttachmentType;
            }
        }

        /// <summary>
        /// The payload sent to the page. Lists a changes-only build leaves out stay null.
        /// VisibleActions holds UIAlertActions names.
        /// </summary>
        [Serializable()]
        [DataContract()]
        public class UIAlertDetails
        {
            public int Id { get; set; }
            public string Title { get; set; }
            public string SubTitle { get; set; }
            public AlertSeverities Severity { get; set; }
            public string Subject { get; set; }
            public string MessageText { get; set; }
            public bool IsClosed { get; set; }
            public int? OriginatingMessageId { get; set; }
            public List<string> VisibleActions { get; set; }
            public List<UIAlertDetailsProperty> LeftProperties { get; set; }
            public List<UIAlertDetailsProperty> RightProperties { get; set; }
            public List<UIAlertDetailsProperty> LeftEventProperties { get; set; }
            public List<UIAlertDetailsProperty> RightEventProperties { get; set; }
            public List<UIAlertDetailsProperty> LeftAdditionalInfoProperties { get; set; }
            public List<UIAlertDetailsProperty> RightAdditionalInfoProperties { get; set; }
            public List<UIAlertConversationPart> NotificationsAndResponses { get; set; }
        }

        /// <summary>
        /// Enabled defaults to true and is set to false when Value holds a placeholder text instead
        /// of data. Highlight marks a respond-by time of two minutes or less.
        /// </summary>
        [Serializable()]
        [DataContract()]
        public class UIAlertDetailsProperty
        {
            private bool m_bEnabled = true;
            public string Label { get; set; }
            public string Value { get; set; }
            public bool Highlight { get; set; }
            public string CssClass { get; set; }
            public bool Enabled
            {
                get
                {
                    return m_bEnabled;
                }
                set
                {
                    m_bEnabled = value;
                }
            }
            public string Link { get; set; }
            public string Icon { get; set; }
            public bool UseCustomIcon { get; set; }
            public string CustomIcon { get; set; }
        }

        public enum ConversationPartTypes
        {
            UnknownPartType = 0,
            ServerNotification = 1,
            ServerNoNotifications = 2,
            ServerRepeatingNotificationsIn = 3,
            ResponseNone = 4,
            ResponseAnnotation = 5,
            ResponseAlertAction = 6,
            ForwardedTo = 7,
            EscalatedToNextAlertDestination = 8,
        }

        public enum UIAttachmentTypes
        {
            UnknownAttachmentType = 0,
            ImageAttachment = 1,
        }

        /// <summary>
        /// The names of these values are the strings in VisibleActions. PerformAlertDetailsAction
        /// acts only on Acknowledge, Decline, Close, Cancel and MoveFromOverdue.
        /// </summary>
        public enum UIAlertActions
        {
            None = 0,
            Forward = 1,
            Acknowledge = 2,
            Decline = 3,
            Close = 4,
            Cancel = 5,
            Next = 6,
            Previous = 7,
            MoveFromOverdue = 8
        }

        [Serializable()]
        public class UIAlertAction
        {

            public string Url
            {
                get;
                set;
            }

            public string Tooltip
            {
                get;
                set;
            }
            public bool IsDisabled
            {
                get;
                set;
            }
            public UIAlertActions Action
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Works out every property of the details page once per alert. Initialize must be called
        /// before any property is read, because the getters and setters all use m_alert. Its call
        /// order matters: SetResponseTime reads the responses found by SetResponseInformation.
        /// </summary>
        private class AlertUIProperties
        {
            private Alert m_alert;

            public int ShortId
            {
                get
                {
                    return m_alert.Id;
                }
            }
            /// <summary>
            /// Formats "&lt;ShortId&gt; - &lt;status&gt;". Open, Acknowledged, Closed and Forwarded
            /// have plain labels. Any other case uses the Overdue or Closed view label, or none,
            /// and adds a reason in parentheses. For example, status Failed in the Closed view
            /// gives the closed label followed by the failed reason in parentheses.
            /// </summary>
            public string Title
            {
                get
                {
                    string strTmpAlertStatus = "";
                    if (m_alert.StatusView == AlertStatusViews.Open)
                    {
                        strTmpAlertStatus = StringTable.ALERT_VIEW_OPEN;
                    }
                    else if (m_alert.StatusView == AlertStatusViews.Acknowledged)
                    {
                        strTmpAlertStatus = StringTable.ALERT_VIEW_ACKNOWLEDGED;
                    }
                    else if (m_alert.Status == AlertStatus.Closed)
                    {
                        strTmpAlertStatus = StringTable.ALERT_VIEW_CLOSED;
                    }
                    else if (m_alert.Status == AlertStatus.Forwarded)
                    {
                        strTmpAlertStatus = StringTable.ALERT_DETAILS_REASON_FORWARDED;
                    }
                    else
                    {
                        if (m_alert.StatusView == AlertStatusViews.Overdue)
                        {
                            strTmpAlertStatus = StringTable.ALERT_VIEW_OVERDUE;
                        }
                        else if (m_alert.StatusView == AlertStatusViews.Closed)
                        {
                            strTmpAlertStatus = StringTable.ALERT_VIEW_CLOSED;
                        }
                        string strReason = "";
                        // A team escalation that failed before any notification was sent shows its
                        // recorded status-change reason.
                        if (m_alert.IsTeamEscalation && m_alert.Status == AlertStatus.Error && m_alert.Details.Notifications.Count == 0 && !string.IsNullOrEmpty(m_alert.Details.StatusChangeReason))
                        {
                            strReason = m_alert.Details.StatusChangeReason;
                        }
                        else
                        {
                            // An error whose message text equals the no-alert-text in English or
                            // German, compared without case, shows the current-language text.
                            // Replace removes every period in it, not only a trailing one.
                            if (m_alert.Status == AlertStatus.Error && m_alert.MessageText != null && (m_alert.MessageText.Equals(ERROR_NO_ALERT_TEXT_EN, StringComparison.InvariantCultureIgnoreCase) || m_alert.MessageText.Equals(ERROR_NO_ALERT_TEXT_DE, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                strReason = StringTable.ERROR_NO_ALERT_TEXT.Replace(".", "");
                            }
                            else
                            {
                                switch (m_alert.Status)
                                {
                                    case (AlertStatus.Canceled):
                                        strReason = StringTable.ALERT_DETAILS_REASON_CANCELED;
                                        break;
                                    case (AlertStatus.Canceling):
                                        strReason = StringTable.ALERT_DETAILS_REASON_CANCELING;
                                        break;
                                    case (AlertStatus.Error):
                                        strReason = StringTable.ALERT_DETAILS_REASON_ERROR;
                                        break;
                                    case (AlertStatus.Failed):
                                        strReason = StringTable.ALERT_DETAILS_REASON_FAILED;
                                        break;
                                    case (AlertStatus.NotAccepted):
                                        strReason = StringTable.ALERT_DETAILS_REASON_DECLINED;
                                        break;
                                    case (AlertStatus.Unanswered):
                                        strReason = StringTable.ALERT_DETAILS_REASON_UNANSWERED;
                                        break;
                                    default:
                                        strReason = "";
                                        break;
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(strReason))
                        {
                            strTmpAlertStatus = strTmpAlertStatus + string.Format(" ({0})", strReason);
                        }
                    }
                    return string.Format("{0} - {1}", m_alert.ShortId, strTmpAlertStatus);
                }
            }
            public string SubTitle
            {
                get
                {
                    return DateTimeManager.GetDateTimeDisplayString(m_alert.CreationTime, true);
                }
            }

            public UIAlertDetailsProperty RespondByTime { get; set; }
            public UIAlertDetailsProperty AcknowledgedTime { get; set; }
            public UIAlertDetailsProperty ResponseTime { get; set; }
            public UIAlertDetailsProperty ResolvedAfter { get; set; }
            public UIAlertDetailsProperty Closed { get; set; }
            public UIAlertDetailsProperty AcknowledgedBy { get; set; }
            public UIAlertDetailsProperty Destination { get; set; }
            public UIAlertDetailsProperty AppliedPolicy { get; set; }
            public UIAlertDetailsProperty Tags { get; set; }
            public UIAlertDetailsProperty Id { get; set; }
            public UIAlertDetailsProperty ExternalID { get; set; }
            public UIAlertDetailsProperty SourceUser { get; set; }
            public UIAlertDetailsProperty SourceService { get; set; }
            public AlertUserResponse AcknowledgeResponse { get; set; }
            public AlertUserResponse CloseResponse { get; set; }
            public AlertUserResponse DeclineResponse { get; set; }

            /// <summary>
            /// Created with the default zone in the constructor and replaced in Initialize with the
            /// caller's display zone.
            /// </summary>
            private DateTimeManager DateTimeManager
            {
                get;
                set;
            }

            public AlertUIProperties()
            {
                this.DateTimeManager = DateTimeManager.Create();
            }
            public void Initialize(Alert alert, TimeZoneInfo timeZoneDisplay)
            {
                this.DateTimeManager = DateTimeManager.Create(timeZoneDisplay);
                m_alert = alert;
                SetResponseInformation();
                SetRespondByTime();
                SetAcknowledgedTime();
                SetResponseTime();
                SetResolvedAfter();
                SetClosed();
                SetDestination();
                SetAcknowledgedBy();
                SetAppliedPolicy();
                SetTags();
                SetId();
                SetExternalID();
                SetSourceUser();
                SetSourceService();
            }
            /// <summary>
            /// Only NotificationLogic alerts that are not team broadcasts get these. Each one is
            /// the first response of its action that has a profile. In every other case they stay
            /// null.
            /// </summary>
            public void SetResponseInformation()
            {
                if (m_alert.Workflow == WorkflowActions.NotificationLogic && m_alert.IsTeamBroadcast == false)
                {
                    AcknowledgeResponse = m_alert.Details.Responses.Where(r => r.Action == AlertActions.Accept && r.Profile != null).FirstOrDefault();
                    CloseResponse = m_alert.Details.Responses.Where(r => r.Action == AlertActions.Close && r.Profile != null).FirstOrDefault();
                    DeclineResponse = m_alert.Details.Responses.Where(r => r.Action == AlertActions.Decline && r.Profile != null).FirstOrDefault();
                }
            }

            /// <summary>
            /// The external ID is HTML-encoded when present. Otherwise the property is disabled and
            /// shows the not-available text.
            /// </summary>
            public void SetExternalID()
            {
                UIAlertDetailsProperty property = new UIAlertDetailsProperty();
                property.Value = m_alert.Details.ExternalID;
                property.Icon = "properties/symbol_hash_24.png";
                property.Label = @StringTable.MESSAGE_PROPERTY_EXTERNALTICKETID;
                if (string.IsNullOrEmpty(property.Value))
                {
                    property.Enabled = false;
                    property.Value = @StringTable.AC_DETAILS_NOT_AVAILABLE;
                }
                else
                {
                    property.Value = GetValue(property.Value);
                }
                ExternalID = property;
            }

            /// <summary>
            /// Same pattern for the user who raised the alert.
            /// </summary>
            public void SetSourceUser()
            {
                UIAlertDetailsProperty property = new UIAlertDetailsProperty();
                property.Value = m_alert.Details.SourceUser != null ? m_alert.Details.SourceUser.DisplayName : null;
                property.Icon = "properties/user_24.png";
                property.Label = @StringTable.MESSAGE_PROPERTY_ALERT_SOURCE_USER;
                if (string.IsNullOrEmpty(property.Value))
                {
                    property.Enabled = false;
                    property.Value = @StringTable.AC_DETAILS_NOT_AVAILABLE;
                }
                else
                {
                    property.Value = GetValue(property.Value);
                }
                SourceUser = property;
            }

            /// <summary>
            /// Same pattern for the source service and module display name.
            /// </summary>
            public void SetSourceService()
            {
                UIAlertDetailsProperty property = new UIAlertDetailsProperty();
                property.Value = m_alert.Details.ServiceFrom == null ? null : ModulePathManager.GetServiceAndModuleDisplay(m_alert.Details.ServiceFrom);
                property.Icon = "properties/server_24.png";
                property.Label = @StringTable.MESSAGE_PROPERTY_ALERT_SOURCE_SERVICE;
                if (string.IsNullOrEmpty(property.Value))
                {
                    property.Enabled = false;
                    property.Value = @StringTable.AC_DETAILS_NOT_AVAILABLE;
                }
                else
                {
                    property.Value = GetValue(property.Value);
                }
                SourceService = property;
            }


            /// <summary>
            /// A value appears only for an Open alert whose response timeout is still ahead. It is
            /// highlighted at 120 seconds or less: a timeout at 10:05:00 with now at 10:03:30
            /// leaves 90 seconds and is highlighted. Otherwise a placeholder is picked by alert
            /// type, workflow and status view. The label depends on the workflow.
            /// </summary>
            public void SetRespondByTime()
            {
                DateTime dtNow = DateTime.UtcNow;
                UIAlertDetailsProperty property = new UIAlertDetailsProperty();
                if (m_alert.Status == AlertStatus.Open)
                {
                    if (m_alert.ResponseTimeout.HasValue)
                    {
                        if (dtNow < m_alert.ResponseTimeout.Value)
                        {
                            TimeSpan ts = m_alert.ResponseTimeout.Value.Subtract(dtNow);
                            property.Highlight = (m_alert.ResponseTimeout.Value.Subtract(dtNow).TotalSeconds <= 120);
                            property.Value = DateTimeManager.GetTimespanDisplayString(ts);
                        }
                    }
                }
                property.Icon = "properties/stopwatch_24.png";
                property.CssClass = "stopWatch";
                if (m_alert.Workflow == WorkflowActions.NotificationNL || m_alert.Workflow == WorkflowActions.Notification)
                {
                    property.Label = StringTable.AC_ALERTDETAILS_DELIVERY_TIMEOUT;
                }
                else
                {
                    property.Label = StringTable.AC_DETAILS_TIME_TO_RESPOND;
                }
                if (string.IsNullOrEmpty(property.Value))
                {
                    property.Enabled = false;
                    property.Value = StringTable.AC_DETAILS_NOT_APPLICABLE;
                    if (m_alert.AlertType == AlertTypes.ForwardAlert)
                    {
                        property.Value = StringTable.AC_ALERTDETAILS_RESPONSE_NOT_REQUIRED;
                    }
                    else
                    {
                        if (m_alert.Workflow == WorkflowActions.NotificationLogic)
                        {
                            switch (m_alert.StatusView)
                            {
                                case (Evtaria.Models.Alerts.AlertStatusViews.Open):
                                    property.Value = StringTable.AC_DETAILS_NOT_AVAILABLE;
                                    break;
                                case (Evtaria.Models.Alerts.AlertStatusViews.Acknowledged):
                                    property.Value = StringTable.AC_DETAILS_ALREADY_ACKNOWLEDGED;
                                    break;
                                case (Evtaria.Models.Alerts.AlertStatusViews.Closed):
                                case (Evtaria.Models.Alerts.AlertStatusViews.Overdue):
                                    property.Value = StringTable.AC_DETAILS_NOT_OPEN;
                                    break;
                                default:
                                    break;
                            }
                        }
                        else if (m_alert.Workflow == WorkflowActions.Notification && !m_alert.IsTeamBroadcast)
                        {
                            switch (m_alert.StatusView)
                            {
                                case (AlertStatusViews.Open):
                                    property.Value = StringTable.AC_ALERTDETAILS_DELIVERY_WAIT;
                                    break;
                                case (AlertStatusViews.Acknowledged):
                                    property.Value = StringTable.AC_ALERTDETAILS_ALERT_DELIVERED;
                                    break;
                                case (AlertStatusViews.Closed):
                                case (AlertStatusViews.Overdue):
                                    property.Value = StringTable.AC_DETAILS_NOT_OPEN;
                                    break;
                                default:
                                    break;
                            }
                        }
                        else if (m_alert.Workflow == WorkflowActions.NotificationNL)
                        {
                            switch (m_alert.StatusView)
                            {
                                case (AlertStatusViews.Open):
                                    property.Value = StringTable.AC_ALERTDETAILS_DELIVERY_WAIT;
                                    break;
                                case (AlertStatusViews.Closed):
                                case (AlertStatusViews.Overdue):
                                    property.Value = StringTable.AC_ALERTDETAILS_RESPONSE_NOT_REQUIRED;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                RespondByTime = property;
            }
            /// <summary>
            /// For a resolved team broadcast under NotificationLogic, the closing time stands in
            /// for the acknowledgement time. When the formatted value is empty, the placeholder
            /// depends on alert type, workflow and state.
            /// </summary>
            public void SetAcknowledgedTime()
            {
                UIAlertDetailsProperty property = new UIAlertDetailsProperty();
                if (m_alert.IsResolved && m_alert.IsTeamBroadcast && m_alert.Workflow == WorkflowActions.NotificationLogic)
                {
                    property.Value = DateTimeManager.GetDateTimeDisplayString(m_alert.ClosingTime, true);
                }
                else
                {
                    property.Value = DateTimeManager.GetDateTimeDisplayString(m_alert.AcknowledgedTime, true);
                }
                property.Icon = "properties/clock2_mobile_24.png";
                property.CssClass = "acknowledge";
                property.Label = StringTable.AC_DETAILS_ACKNOWLEDGED;
                if (string.IsNullOrEmpty(property.Value))
                {
                    property.Enabled = false;
                    property.Value = StringTable.AC_DETAILS_NOT_APPLICABLE;
                    if (m_alert.AlertType == AlertTypes.ForwardAlert)
                    {
                        property.Value = StringTable.AC_ALERTDETAILS_ACK_NOT_REQUIRED;
                    }
                    else if (m_alert.Workflow == WorkflowActions.NotificationLogic)
                    {
                        if (m_alert.IsNew)
                        {
                            property.Value = StringTable.AC_DETAILS_NOT_YET_ACKNOWLEDGED;
                        }
                        else if (m_alert.IsAcknowledged || m_alert.IsResolved)
                        {
                            property.Value = StringTable.AC_DETAILS_NOT_AVAILABLE;
                        }
                        else
                        {
                            property.Value = StringTable.AC_DETAILS_NOT_ACKNOWLEDGED;
                        }
                    }
                    else if (m_alert.Workflow == WorkflowActions.Notification && !m_alert.IsTeamBroadcast)
                    {
                        if (m_alert.StatusView == AlertStatusViews.Open)
                        {
                            property.Value = StringTable.AC_ALERTDETAILS_DELIVERY_WAIT;
                        }
                        else
                        {
                            property.Value = StringTable.AC_DETAILS_NOT_AVAILABLE;
                        }
                    }
                    else if (m_alert.Workflow == WorkflowActions.NotificationNL)
                    {
                        property.Value = StringTable.AC_ALERTDETAILS_ACK_NOT_REQUIRED;
                    }
                }
                AcknowledgedTime = property;
            }

            /// <summary>
            /// Measures response time only for NotificationLogic, or for heartbeat alerts under
            /// Notification. A resolved team broadcast uses closing minus creation. Other
            /// non-broadcasts use the acknowledge or close response, or the decline for NotAccepted
            /// alerts. For example, created 10:00:00 and acknowledged 10:02:30 gives 2m30s. Only
            /// positive spans count. SetResponseInformation fills responses only for
            /// NotificationLogic, so non-broadcast heartbeat alerts fall through to a placeholder.
            /// </summary>
            public void SetResponseTime()
            {
                UIAlertDetailsProperty property = new UIAlertDetailsProperty();
                if (m_alert.Workflow == WorkflowActions.NotificationLogic || ((m_alert.AlertType == AlertTypes.HeartbeatMonitorAlert || m_alert.AlertType == AlertTypes.HeartbeatUnknownAlert) && m_alert.Workflow == WorkflowActions.Notification))
                {
                    if (m_alert.IsResolved && m_alert.IsTeamBroadcast && m_alert.Workflow == WorkflowActions.NotificationLogic)
                    {
                        property.Value = m_alert.ClosingTime.HasValue ? DateTimeManager.GetTimespanDisplayString(m_alert.ClosingTime.Value.Subtract(m_alert.CreationTime)) : null;
                    }
                    else
                    {
                        if (!m_alert.IsTeamBroadcast)
                        {
                            AlertUserResponse response = AcknowledgeResponse != null ? AcknowledgeResponse : CloseResponse;
                            if (response == null && m_alert.Status == AlertStatus.NotAccepted)
                            {
                                response = DeclineResponse;
                            }
                            if (response != null)
                            {
                                TimeSpan ts = response.Timestamp.Subtract(m_alert.CreationTime);
                                if (ts.TotalSeconds > 0)
                                {
                                    property.Value = DateTimeManager.GetTimespanDisplayString(ts);
                                }
                            }
                        }
                        else if (m_alert.AcknowledgedTime.HasValue)
                        {
                            TimeSpan ts = m_alert.AcknowledgedTime.Value.Subtract(m_alert.CreationTime);
                            if (ts.TotalSeconds > 0)
                            {
                                property.Value = DateTimeManager.GetTimespanDisplayString(ts);
                            }
                        }
                    }
                }
                property.Icon = "properties/hourglass_24.png";
                property.CssClass = "hourglass";
                property.Label = StringTable.AC_DETAILS_RESPONSE_TIME;
                if (string.IsNullOrEmpty(property.Value))
                {
                    property.Enabled = false;
                    property.Value = StringTable.AC_DETAILS_NOT_APPLICABLE;
                    if (m_alert.AlertType == AlertTypes.ForwardAlert)
                    {
                        property.Value = StringTable.AC_ALERTDETAILS_RESPONSE_NOT_REQUIRED;
                    }
                    else if (m_alert.Workflow == WorkflowActions.NotificationNL)
                    {
                        property.Value = StringTable.AC_ALERTDETAILS_RESPONSE_NOT_REQUIRED;
                    }
                    else if (m_alert.Workflow == WorkflowActions.Notification && !m_alert.IsTeamBroadcast)
                    {
                        property.Value = StringTable.AC_ALERTDETAILS_RESPONSE_NOT_REQUIRED;
                    }
                    else if (m_alert.IsNew)
                    {
                        property.Value = StringTable.AC_DETAILS_NOT_YET_ACKNOWLEDGED;
                    }
                    else if (m_alert.IsAcknowledged || m_alert.IsResolved)
                    {
                        property.Value = StringTable.AC_DETAILS_NOT_AVAILABLE;
                    }
                    else
                    {
                        property.Value = StringTable.AC_DETAILS_NOT_ACKNOWLEDGED;
                    }
                }
                ResponseTime = property;
            }

            /// <summary>
            /// A duration is shown only for Closed alerts with a closing time after creation. Open
            /// and acknowledged alerts read "not yet resolved".
            /// </summary>
            public void SetResolvedAfter()
            {
                UIAlertDetailsProperty property = new UIAlertDetailsProperty();
                if (m_alert.Status == AlertStatus.Closed)
                {
                    if (m_alert.ClosingTime.HasValue)
                    {
                        TimeSpan ts = m_alert.ClosingTime.Value.Subtract(m_alert.CreationTime);
                        if (ts.TotalSeconds > 0)
                        {
                            property.Value = DateTimeManager.GetTimespanDisplayString(ts);
                        }
                    }
                }
                property.Icon = "properties/hourglass_24.png";
                property.CssClass = "hourglass";
                property.Label = StringTable.AC_DETAILS_RESOLVED_AFTER;
                if (string.IsNullOrEmpty(property.Value))
                {
                    property.Enabled = false;
                    property.Value = StringTable.AC_DETAILS_NOT_APPLICABLE;
                    if (m_alert.IsNew || m_alert.IsAcknowledged)
                    {
                        property.Value = StringTable.AC_DETAILS_NOT_YET_RESOLVED;
                    }
                    else if (m_alert.Status == AlertStatus.Closed)
                    {
                        property.Value = StringTable.AC_DETAILS_NOT_AVAILABLE;
                    }
                    else
                    {
                        property.Value = StringTable.AC_DETAILS_NOT_RESOLVED;
                    }
                }
                ResolvedAfter = property;
            }

            public void SetClosed()
            {
                UIAlertDetailsProperty property = new UIAlertDetailsProperty();
                property.Value = DateTimeManager.GetDateTimeDisplayString(m_alert.ClosingTime, true);
                property.Icon = "properties/signboard_closed_24.png";
                property.CssClass = "closed";
                property.Label = StringTable.AC_DETAILS_CLOSED;
                if (string.IsNullOrEmpty(property.Value))
                {
                    property.Enabled = false;
                    if (m_alert.IsNotClosed)
                    {
                        property.Value = StringTable.AC_DETAILS_ALERT_IS_OPEN;
                    }
                    else
                    {
                        property.Value = StringTable.AC_DETAILS_NOT_AVAILABLE;
                    }
                }
                Closed = property;
            }

            /// <summary>
            /// The label, icon and CSS class follow the destination type. Teams, schedules and
            /// on-call destinations are labelled "on-call team" when the alerting times are OnCall,
            /// and "team" otherwise. A schedule adds its parent in parentheses. Users get a
            /// 42-pixel profile image when one exists. Other types keep the generic label and the
            /// question-mark icon. The final value is HTML-encoded.
            /// </summary>
            public void SetDestination()
            {
                UIAlertDetailsProperty property = new UIAlertDetailsProperty();
                property.Icon = "properties/symbol_questionmark_32.png";
                property.Label = StringTable.AC_DETAILS_DESTINATION;
                if (m_alert.Destination != null)
                {
                    if (m_alert.Destination.Type == EntityTypes.Team || m_alert.Destination.Type == EntityTypes.Schedule || m_alert.Destination.Type == EntityTypes.OnCall)
                    {
                        property.Value = m_alert.Destination.DisplayName;
                        if(m_alert.Details.AlertingTimes == EAAlertingTimes.OnCall)
                        {
                            property.Label = StringTable.AC_DETAILS_ON_CALL_TEAM;
                            property.Icon = "properties/user_headset_24.png";
                            property.CssClass = "oncall";
                        }
                        else
                        {
                            property.Label = StringTable.AC_DETAILS_TEAM;
                            property.Icon = "properties/users_24.png";
                            property.CssClass = "team";
                        }
                        if (m_alert.IsSchedule && m_alert.Details.DestinationParent != null)
                        {
                            property.Value = property.Value + string.Format(" ({0})", m_alert.Details.DestinationParent.DisplayName);
                        }
                    }
                    else if (m_alert.Destination.Type == EntityTypes.CloudTeam)
                    {
                        property.Value = m_alert.Destination.DisplayName;
                        property.Label = StringTable.AC_DETAILS_CLOUD_TEAM;
                        property.Icon = "properties/jalrolio_24.png";
                        property.CssClass = "jalrolio";
                    }
                    else if (m_alert.Destination.Type == EntityTypes.User)
                    {
                        property.Value = m_alert.Destination.DisplayName;
                        property.Label = StringTable.AC_DETAILS_USER;
                        if (m_alert.Destination.ID != null)
                        {
                            string strCustomImageSource = UserManager.GetProfileImageSource(m_alert.Destination.ID.Value, 42);
                            if (!string.IsNullOrEmpty(strCustomImageSource))
                            {
                                property.UseCustomIcon = true;
                                property.CustomIcon = strCustomImageSource;
                            }
                        }
                        property.Icon = "properties/user_24.png";
                        property.CssClass = "user";
                    }
                    else if (m_alert.Destination.Type == EntityTypes.Feed)
                    {
                        property.Value = m_alert.Destination.DisplayName;
                        property.Label = StringTable.AC_DETAILS_FEED;
                        property.Icon = "properties/rss_24.png";
                        property.CssClass = "rss";
                    }
                    else
                    {
                        property.Value = m_alert.Destination.DisplayName;
                    }
                }
                if (string.IsNullOrEmpty(property.Value))
                {
                    property.Enabled = false;
                    property.Value = StringTable.AC_DETAILS_NOT_AVAILABLE;
                }
                else
                {
                    property.Value = GetValue(property.Value);
                }
                Destination = property;
            }

            /// <summary>
            /// A responsible person applies only to the alert types listed here, with heartbeat
            /// alerts only under Notification. Other types read "not applicable". A missing name
            /// picks its placeholder from the alert state.
            /// </summary>
            public void SetAcknowledgedBy()
            {
                UIAlertDetailsProperty property = new UIAlertDetailsProperty();
                bool bAckNeeded = m_alert.AlertType == AlertTypes.SystemAlert || m_alert.AlertType == AlertTypes.RosterAlert || m_alert.AlertType == AlertTypes.SystemUnknownAlert || m_alert.AlertType == AlertTypes.SkypeMeeting ||
                    ((m_alert.AlertType == AlertTypes.HeartbeatMonitorAlert || m_alert.AlertType == AlertTypes.HeartbeatUnknownAlert) && m_alert.Workflow == WorkflowActions.Notification); 
                if (bAckNeeded && m_alert.AcknowledgedBy != null)
                {
                    property.Value = m_alert.AcknowledgedBy.DisplayName;
                    if (m_alert.AcknowledgedBy.ID != null)
                    {
                        string strCustomImageSource = UserManager.GetProfileImageSource(m_alert.AcknowledgedBy.ID.Value, 42);
                        if (!string.IsNullOrEmpty(strCustomImageSource))
                        {
                            property.UseCustomIcon = true;
                            property.CustomIcon = strCustomImageSource;
                        }
                    }
                }
                property.Icon = "properties/user_mobilephone_24.png";
                property.CssClass = "acknowledgedBy";
                property.Label = StringTable.AC_DETAILS_RESPONSIBLE;
                if (string.IsNullOrEmpty(property.Value))
                {
                    property.Enabled = false;
                    if (bAckNeeded)
                    {
                        if (m_alert.IsNew)
                        {
                            property.Value = StringTable.AC_DETAILS_NOT_YET_ACKNOWLEDGED;
                        }
                        else if (m_alert.IsAcknowledged || m_alert.IsResolved)
                        {
                            property.Value = StringTable.AC_DETAILS_NOT_AVAILABLE;
                        }
                        else
                        {
                            property.Value = StringTable.AC_DETAILS_NOT_ACKNOWLEDGED;
                        }
                    }
                    else
                    {
                        property.Value = StringTable.AC_DETAILS_NOT_APPLICABLE;
                    }
                }
                else
                {
                    property.Value = GetValue(property.Value);
                }
                AcknowledgedBy = property;
            }

            /// <summary>
            /// The policy name links to its edit page only for users allowed to edit that policy.
            /// </summary>
            public void SetAppliedPolicy()
            {
                UIAlertDetailsProperty property = new UIAlertDetailsProperty();
                if (m_alert.Details.AppliedPolicy != null)
                {
                    var identity = MMIdentity.Current;
                    property.Value = m_alert.Details.AppliedPolicy.Name;
                    if (identity != null && identity.IsAuthenticated && RoleManager.HasEditPolicyPermissions(identity.UserInfo, m_alert.Details.AppliedPolicy.Id))
                    {
                        property.Link = string.Format("PolicyAlertsEdit.aspx?id={0}", m_alert.Details.AppliedPolicy.Id);
                    }
                }
                property.Icon = "properties/alarm_certificate_24.png";
                property.CssClass = "compass";
                property.Label = StringTable.AC_DETAILS_APPLIED_POLICY;

                if (string.IsNullOrEmpty(property.Value))
                {
                    property.Enabled = false;
                    property.Value = StringTable.AC_DETAILS_NO_POLICY_TRIGGERED;
                }
                else
                {
                    property.Value = GetValue(property.Value);
                }
                AppliedPolicy = property;
            }

            /// <summary>
            /// The Tags string is shown HTML-encoded, or the no-tags text when it is empty.
            /// </summary>
            public void SetTags()
            {
                UIAlertDetailsProperty property = new UIAlertDetailsProperty();
                property.Value = m_alert.Tags;
                property.Icon = "properties/tag_24.png";
                property.CssClass = "tag";
                property.Label = StringTable.AC_DETAILS_TAGS;
                if (string.IsNullOrEmpty(property.Value))
                {
                    property.Enabled = false;
                    property.Value = StringTable.AC_DETAILS_NO_TAGS;
                }
                else
                {
                    property.Value = GetValue(property.Value);
                }
                Tags = property;
            }

            /// <summary>
            /// The placeholder applies only if UniqueId formats to an empty string.
            /// </summary>
            public void SetId()
            {
                UIAlertDetailsProperty property = new UIAlertDetailsProperty();
                property.Value = m_alert.UniqueId.ToString();
                property.Icon = "properties/symbol_hash_24.png";
                property.CssClass = "hash";
                property.Label = StringTable.AC_DETAILS_ID;
                if (string.IsNullOrEmpty(property.Value))
                {
                    property.Enabled = false;
                    property.Value = StringTable.AC_DETAILS_NOT_AVAILABLE;
                }
                Id = property;
            }
        }

        private DateTimeManager DateTimeManager { get; set; }
        /// <summary>
        /// The no-alert-text in English and German, read once by the static constructor. Title
        /// compares the message text against them.
        /// </summary>
        private static string ERROR_NO_ALERT_TEXT_EN;
        private static string ERROR_NO_ALERT_TEXT_DE;
        /// <summary>
        /// Reads the default action texts and the no-alert-text in both languages by temporarily
        /// setting the thread's culture and UI culture to en-US, then to de-DE. Both are then reset
        /// to the value CurrentCulture held before. The list ends with six entries, three per
        /// language.
        /// </summary>
        static AlertDetailsManager()
        {
            m_listDefaultAlertTexts = new List<string>();
            var tempCultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
            var enCulture = new System.Globalization.CultureInfo("en-US");
            var deCulture = new System.Globalization.CultureInfo("de-DE");
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture = enCulture;
            m_listDefaultAlertTexts.Add(StringTable.PAGE_TICKET_ACTION_ACKNOWLEDGE);
            m_listDefaultAlertTexts.Add(StringTable.PAGE_TICKET_ACTION_CLOSE);
            m_listDefaultAlertTexts.Add(StringTable.PAGE_TICKET_ACTION_DECLINE);
            ERROR_NO_ALERT_TEXT_EN = StringTable.ERROR_NO_ALERT_TEXT;
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture = deCulture;
            m_listDefaultAlertTexts.Add(StringTable.PAGE_TICKET_ACTION_ACKNOWLEDGE);
            m_listDefaultAlertTexts.Add(StringTable.PAGE_TICKET_ACTION_CLOSE);
            m_listDefaultAlertTexts.Add(StringTable.PAGE_TICKET_ACTION_DECLINE);
            ERROR_NO_ALERT_TEXT_DE = StringTable.ERROR_NO_ALERT_TEXT;
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture = tempCultureInfo;
        }
        /// <summary>
        /// The localized acknowledge, close and decline texts. Both GetResponseText overloads treat
        /// a response equal to any of them as carrying no text of its own.
        /// </summary>
        private static List<string> m_listDefaultAlertTexts;
    }
}
