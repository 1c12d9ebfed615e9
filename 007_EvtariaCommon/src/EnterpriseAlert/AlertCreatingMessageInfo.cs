/*
 * Holds the settings for one alert and turns them into an XML user message in
 * CreateAlertCreatingMessage. Header attributes carry routing, sender, recipients and recipient
 * type, the body carries the alert text, and meta items carry the alert, broadcast, notification
 * and timing options. The method also writes back into the object: WorkflowAction, Recipient and
 * AlertingTimes may change, so a second call, or reading those properties afterwards, sees the
 * adjusted values. Only Recipients is set up by the constructor, and the other properties keep
 * their type defaults until assigned.
 */
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Xml;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using System;
using System.Collections.Generic;

namespace Evtaria.Common.EnterpriseAlert
{
    public class AlertCreatingMessageInfo
    {
        public string OriginatorModuleAddress { get; set; }

        public string OriginatorAddress { get; set; }

        public int OriginatorID { get; set; }

        public string Originator { get; set; }

        public EADestinationTypes RecipientType { get; set; }                

        public string Recipient { get; set; }

        public int RecipientID { get; set; }
        /// <summary>
        /// Created in the constructor and never replaced, since the setter is private. The null
        /// check in CreateAlertCreatingMessage therefore always passes.
        /// </summary>
        public List<XmlRecipient> Recipients { get; private set; }

        public EATeamProcedures? TeamProcedure { get; set; }

        public string Subject { get; set; }

        public string AlertText { get; set; }

        public MediaType MediaType { get; set; }

        public string ExternalID { get; set; }        

        public NotificationPriorities NotificationPriority { get; set; }

        public EAAlertSeverities Severity { get; set; }        

        public EAWorkflowActions WorkflowAction { get; set; }

        public EAAlertOptions AlertOptions { get; set; }

        public EABroadcastOptions BroadcastOptions { get; set; }

        /// <summary>
        /// Null writes no delivery-count meta item. The value is read as a total or as a percentage
        /// depending on the UseTotalNumbersForMinDeliveriesAndAcks flag.
        /// </summary>
        public int? BroadcastMinDeliveries { get; set; }

        /// <summary>
        /// Null or 0 leaves WorkflowAction alone, while any positive value forces ManualAck.
        /// </summary>
        public int? BroadcastMinAcknowledgements { get; set; }

        public EAConferenceOptions ConferenceOptions { get; set; }         

        public bool AlertStatusChangeNotifyOriginator { get; set; }

        public bool AlertStatusChangeNotifyManagers { get; set; }

        public bool AlertStatusChangeNotifyEscMembers { get; set; }

        public EASendAlertEventsOn AlertStatusChangeNotifyServiceOn { get; set; }

        public string AlertStatusChangeNotifyService { get; set; }

        public bool CreateHiddenAlert { get; set; }

        public bool ReIterate { get; set; }

        /// <summary>
        /// Written to the message even when ReIterate is false.
        /// </summary>
        public int MaxReIterations { get; set; }

        public TimeSpan? ChannelTimeout { get; set; }

        public TimeSpan? UserAckTimeout { get; set; }

        public EAAlertingTimes AlertingTimes { get; set; }

        public EADelayAlertUntil AlertDelay { get; set; }

        public AlertCreatingMessageInfo() : base()
        {
            Recipients = new List<XmlRecipient>();
        }

        /// <summary>
        /// Returns a new message on each call, but mutates this object's properties while building
        /// it, as described above.
        /// </summary>
        public CXMLMessage CreateAlertCreatingMessage()
        {
            var message = CXMLMessage.CreateUserMessage();

            message.PutNode(@"mm_message/mm_header/@subtype", @"outbound");
            message.PutNode(@"mm_message/mm_header/@service_from", OriginatorModuleAddress);

            // A positive BroadcastMinAcknowledgements, or the WaitAck or StartConference broadcast
            // flags, overwrite WorkflowAction with ManualAck before it is written, so the
            // caller's value is lost in those cases.
            var msgOptions = CreateHiddenAlert ? XMLMessageOptions.BASICMESSAGE : XMLMessageOptions.CREATEALERTTICKET;
            if ((BroadcastMinAcknowledgements != null && BroadcastMinAcknowledgements > 0) || BroadcastOptions.HasFlag(EABroadcastOptions.FirstUserAckAcksAlert) || BroadcastOptions.HasFlag(EABroadcastOptions.CreateConference))
                WorkflowAction = EAWorkflowActions.ManualAck;
            // A hidden alert is sent as a basic message and any other alert as an alert ticket.
            // The priority attribute carries the numeric workflow action.
            message.PutNode(@"mm_message/mm_header/@msg_options", (int)msgOptions);
            message.PutNode(@"mm_message/mm_header/@priority", (int)WorkflowAction);

            message.PutNode(@"mm_message/mm_header/@from", OriginatorAddress);
            // User id and user name of the sender are written only when set. The recipient id
            // below is always written, including 0.
            if (OriginatorID > 0)
                message.PutNode(@"mm_message/mm_header/@userid", OriginatorID);
            if (!string.IsNullOrEmpty(Originator))
                message.PutNode(@"mm_message/mm_header/@username", Originator);

            if (Recipients != null)
            {
                message.AddRecipients(Recipients);
                // Because Recipients is never null, an empty Recipient becomes "Mixed" even when
                // the list holds no recipients.
                if (string.IsNullOrEmpty(Recipient))
                    Recipient = @"Mixed";
            }
            message.PutNode(@"mm_message/mm_header/@to", Recipient);
            message.PutNode(@"mm_message/mm_header/@userid_to", RecipientID);

            // Destination types not listed in the switch keep Unknown, which is still written as
            // its integer value.
            var usertypeTo = AlertTypes.Unknown;
            switch (RecipientType)
            {
                case EADestinationTypes.User: usertypeTo = AlertTypes.User; break;
                // Queue destinations map to team alert types and channel destinations to queue
                // alert types; only Broadcast selects the broadcast variant, and any other or
                // null procedure gives the single variant.
                case EADestinationTypes.Team: usertypeTo = TeamProcedure == EATeamProcedures.Broadcast ? AlertTypes.Group : AlertTypes.Team; break;
                case EADestinationTypes.Schedule: usertypeTo = TeamProcedure == EATeamProcedures.Broadcast ? AlertTypes.SGroup : AlertTypes.STeam; break;
                case EADestinationTypes.Feed: usertypeTo = AlertTypes.Feed; break;
                case EADestinationTypes.CloudTeam: usertypeTo = AlertTypes.CloudTeam; break;
            }
            message.PutNode(@"mm_message/mm_header/@usertype_to", (int)usertypeTo);
            // Escalation adds AllDestinations to the AlertingTimes property itself, and the
            // combined value is written near the end.
            if (TeamProcedure != null)
                if (TeamProcedure == EATeamProcedures.Escalation) AlertingTimes |= EAAlertingTimes.AllDestinations;

            
            message.PutNode(@"mm_message/mm_header/@subject", Subject);
            message.PutNode(@"mm_message/mm_body", AlertText);
            message.PutNode(@"mm_message/mm_header/@mediatype_to", MediaType.ToString(true));
            message.PutNode(@"mm_message/mm_header/@service_to", MediaType.ToRoutingService());

            message.PutMetaItem(@"EAAlertOptions", ((int)AlertOptions).ToString());
            message.PutMetaItem(@"EANotificationPriority", ((int)NotificationPriority).ToString());
            message.PutMetaItem(@"EAAlertSeverity", ((int)Severity).ToString());
            // Broadcast settings are written only for the Broadcast procedure. Example: a
            // BroadcastMinDeliveries of 50 without the total-numbers flag gives
            // EABroadcastDelPercent = 50, and with the flag gives EABroadcastDelTotalNumber = 50.
            if (TeamProcedure != null)
                if (TeamProcedure == EATeamProcedures.Broadcast)      // Kann auch bei Channel Alerts sein
                {
                    message.PutMetaItem(@"EABroadcastOptions", ((int)BroadcastOptions).ToString());

                    if (BroadcastMinDeliveries != null)
                        message.PutMetaItem((BroadcastOptions & EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks) > 0 ? @"EABroadcastDelTotalNumber" : @"EABroadcastDelPercent", BroadcastMinDeliveries.Value.ToString());
                    if (BroadcastMinAcknowledgements != null)
                        message.PutMetaItem((BroadcastOptions & EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks) > 0 ? @"EABroadcastAckTotalNumber" : @"EABroadcastAckPercent", BroadcastMinAcknowledgements.Value.ToString());

                    // Conference options are written only when the CreateConference flag is set,
                    // and only within the Broadcast branch.
                    if ((BroadcastOptions & EABroadcastOptions.CreateConference) > 0)
                        message.PutMetaItem(@"EAConferenceOptions", ((int)ConferenceOptions).ToString());
                }

            message.PutMetaItem(@"EANotifyOriginator", AlertStatusChangeNotifyOriginator ? @"1" : @"0");
            message.PutMetaItem(@"EANotifyManagers", AlertStatusChangeNotifyManagers ? @"1" : @"0");
            message.PutMetaItem(@"EANotifyEscMembers", AlertStatusChangeNotifyEscMembers ? @"1" : @"0");
            // The service notification needs both a trigger other than NoEvents and
            // a non-empty service name; otherwise neither item is written.
            if (AlertStatusChangeNotifyServiceOn != EASendAlertEventsOn.NoEvents && !string.IsNullOrEmpty(AlertStatusChangeNotifyService))
            {
                message.PutMetaItem(@"EASendAlertEventsToServiceOn", ((int)AlertStatusChangeNotifyServiceOn).ToString());
                message.PutMetaItem(@"EASendAlertEventsToService", AlertStatusChangeNotifyService);
            }

            message.PutMetaItem(@"EAReIterateTicket", ReIterate ? @"1" : @"0");
            message.PutMetaItem(@"EAMaxReIterations", MaxReIterations.ToString());
           
            // Timeouts are written as whole minutes, truncated toward zero: 90 seconds becomes 1
            // and 30 seconds becomes 0.
            if (UserAckTimeout != null)
                message.PutMetaItem(@"EAResponseDelayUser", ((int)UserAckTimeout.Value.TotalMinutes).ToString());

            if (ChannelTimeout != null)
                message.PutMetaItem(@"EAResponseDelay", ((int)ChannelTimeout.Value.TotalMinutes).ToString());

            // Written after the possible AllDestinations change above, so that flag is included.
            message.PutMetaItem(@"EAAlertingTimes", ((int)AlertingTimes).ToString());
            message.PutMetaItem(@"EADelayAlertUntil", ((int)AlertDelay).ToString());
            message.PutMetaItem(@"ExternalTicketID", ExternalID);
            
            return message;
        }

    }
}
