using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models.Events;
using Evtaria.Models.Messages;
using Evtaria.Models.Policies;
using Evtaria.Xml;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using static Evtaria.Common.Definitions.MediaType;

namespace Evtaria.Models.Alerts
{
    /// <summary>
    /// Details of an alert, serialized together with their parent alert; ParentAlert is set by
    /// Alert.Details.
    /// </summary>
    [Serializable]
    [DataContract]
    public class AlertDetails
    {
        [DataMember]
        public ModuleServiceAddress ServiceFrom { get; set; }

        /// <summary>
        /// Gets or sets the Message Data, which is needed at itsm module to send
        /// mail with relevant headers like "Reply-To" etc.
        /// </summary>
        /// <value>
        /// The Message Data.
        /// </value>
        [IgnoreDataMember]//Do not serialize in DataContractSerializer
        public CXMLMessage MsgData { get; set; }

        /// <summary>
        /// Gets or sets the originating message id. If Id is known but not a complete
        /// Message can be got from it, that field can contained a not null value. 
        /// Possible calling programs are Outlook, Configuration from AlertSubmitLog
        /// </summary>
        /// <value>
        /// The originating message id.
        /// </value>
        /// <remarks>
        /// Field is required to make the correct workflow decision.
        /// Example: Scheduling can produce alerts with AutoClose==Taker and 
        /// after the Alert is held in the alert repository until some time in the future
        /// (Configuration program is doing that job). When Configuration send it over to
        /// the AlertController it must be placed in the "PUPersWaitingCancel" based on the
        /// AutoClose indicator. But there is a need to have a link to the Originator 
        /// to check what it has at the present time for the SchedulingManagerPosition etc.
        /// It must be possible to route the Configuration Copy to a different 
        /// queue then the original.
        /// </remarks>
        [DataMember]
        public int? OriginatingMessageId { get; set; }

        /// <summary>
        /// If OriginatingMessageId is null Message must be set
        /// </summary>
        /// <remarks>
        /// Field is required to make the correct workflow decision.
        /// Example: Scheduling can produce alerts with AutoClose==Taker and 
        /// after the Alert is held in the alert repository until some time in the future
        /// (Configuration program is doing that job). When Configuration send it over to
        /// the AlertController it must be placed in the "PUPersWaitingCancel" based on the
        /// AutoClose indicator. But there is a need to have a link to the Originator 
        /// to check what it has at the present time for the SchedulingManagerPosition etc.
        /// It must be possible to route the Configuration Copy to a different 
        /// queue then the original.
        /// </remarks>
        [DataMember]
        public Message OriginatingMessage { get; set; }

        /// <summary>
        /// Gets or sets the originating event identifier. If Id is known but not a complete
        /// event can be got from it, that field can contained a not null value. 
        /// Possible calling programs are Outlook, Configuration from AlertSubmitLog
        /// </summary>
        /// <value>
        /// The originating event identifier.
        /// </value>
        [DataMember]
        public int? OriginatingEventId { get; set; }

        /// <summary>
        /// If OriginatingEventId is null OriginatingEvent must be set
        /// </summary>
        [DataMember]
        public TriggerEventTypes? OriginatingEventType { get; set; }

        /// <summary>
        /// Gets or sets the originating event.
        /// </summary>
        [DataMember]
        public EAEvent OriginatingEvent { get; set; }

        /// <summary>
        /// Set by the Alert.Details setter; this is a back reference, so serializers must handle
        /// the cycle between Alert and AlertDetails.
        /// </summary>
        [DataMember]
        public Alert ParentAlert { get; set; }

        [DataMember]
        public Policy AppliedPolicy { get; set; }

        /// <summary>
        /// Nullable here, unlike the non-nullable AlertingTimes on AlertDestinationDetails.
        /// </summary>
        [DataMember]
        public EAAlertingTimes? AlertingTimes { get; set; }

        [DataMember]
        public List<AlertDestinationDetails> AlertDestinations { get; set; }

        [DataMember]
        public Entity DestinationParent { get; set; }

        [DataMember]
        public List<AlertUserNotification> UserNotifications { get; set; }

        /// <summary>
        /// Only available in the Webservice for Webclient used.
        /// In the DataContract AlertNotification and AlertUserResponse are there in order
        /// that the webclient have the correct declarations in the TypeScript files.
        /// </summary>
        [DataMember]
        public List<Object> NotificationsAndResponses { get; set; }

        /// <summary>
        /// Only available in the Webservice for client used.
        /// In the DataContract AlertNotification and AlertUserResponse are there in order
        /// that the client have the correct declarations in the Csharp files.
        /// </summary>
        [DataMember]
        public List<AlertNotification> Notifications { get; set; }

        /// <summary>
        /// Only available in the Webservice for client used.
        /// In the DataContract AlertNotification and AlertUserResponse are there in order
        /// that the client have the correct declarations in the Csharp files.
        /// </summary>
        [DataMember]
        public List<AlertUserResponse> Responses { get; set; }



        [DataMember]
        public Entity SourceUser { get; set; }

        /// <summary>
        /// Gets or sets the flag if the Destination is manager of the destination team
        /// previously In CCAWorkflowOperations.cpp name was DestParentIsManager
        /// </summary>
        [DataMember]
        public bool IsManagerOfDestinationTeam { get; set; }

        /// <summary>
        /// Gets or sets the flag if the Destination is manager of the parent of the destination team
        /// In C++ on CCAViewElement.cpp property name was IsParentManager and IsCAGroupAlert
        /// </summary>
        [DataMember]
        public bool IsManagerOfDestinationParent { get; set; }

        /// <summary>
        /// Gets or sets the reason for changing the status.
        /// </summary>
        /// <value>
        /// The reason for changing the status.
        /// </value>
        [DataMember]
        public string StatusChangeReason { get; set; }

        /// <summary>
        /// indicates from AlertId which alert is a forwarded alert.
        /// </summary>
        [DataMember]
        public int? ForwardedFromAlertId { get; set; }

        [DataMember]
        public int? ForwardedFromAlertShortId { get; set; }

        [DataMember]
        public DateTime? ForwardedAt { get; set; }

        [DataMember]
        public Entity ForwardedBy { get; set; }

        [DataMember]
        public MediaTypes NotificationChannel { get; set; }

        [DataMember]
        public string Media { get; set; }

        [DataMember]
        public string ExternalID { get; set; }

        /// <summary>
        /// Gets or sets the conferenceGuid of the conference if AlertType is ConferenceAlert.
        /// </summary>
        [DataMember]
        public string ConferenceGuid { get; set; }

        [DataMember]
        public int AlertDestinationID { get; set; }

        [DataMember]
        public int? StatusChangeUserEntityID { get; set; }

        public bool IsFindMeFollowMe
        {
            get { return IsMediaTypeFF(Media); }
        }

        public bool IsFirstChannel
        {
            get { return IsMediaTypeFM(Media); }
        }

        public bool IsChannelBroadcast
        {
            get { return IsMediaTypeCB(Media); }
        }

        /// <summary>
        /// Same metadata read as AlertDestinationDetails.AcknowledgmentTimeout; values of 0 or less
        /// mean no timeout, and a positive value is a number of minutes.
        /// </summary>
        public TimeSpan? AcknowledgmentTimeout
        {
            get
            {
                if (MsgData == null)
                {
                    return null;
                }
                var result = MsgData.GetNodeIntValue(@"mm_message/mm_meta/item[@name=""EAResponseDelayUser""]/value");
                return (result <= 0) ? null : (TimeSpan?)TimeSpan.FromMinutes(result);
            }
        }

        /// <summary>
        /// Reads EAResponseDelay, which is separate from the per-user EAResponseDelayUser; a value
        /// of 10 gives 10 minutes, and 0 or less gives null.
        /// </summary>
        public TimeSpan? NotificationChannelTimeout
        {
            get
            {
                if (MsgData == null)
                {
                    return null;
                }
                var result = MsgData.GetNodeIntValue(@"mm_message/mm_meta/item[@name=""EAResponseDelay""]/value");
                return (result > 0) ? (TimeSpan?)TimeSpan.FromMinutes(result) : null;
            }
        }

        /// <summary>
        /// Null when the metadata is missing or not positive, so callers must treat null as no
        /// minimum rather than zero.
        /// </summary>
        public TimeSpan? MinRemainingAckTimeToSendNotification
        {
            get
            {
                if (MsgData == null)
                {
                    return null;
                }
                var result = MsgData.GetNodeIntValue(@"mm_message/mm_meta/item[@name=""EAMinRemainingAckTimeToSendNotification""]/value");
                return (result > 0) ? (TimeSpan?)TimeSpan.FromMinutes(result) : null;
            }
        }

        public EARepeatNotifications RepeatNotifications
        {
            get
            {
                if (MsgData == null)
                {
                    return EARepeatNotifications.Off;
                }
                var result = MsgData.GetNodeIntValue(@"mm_message/mm_meta/item[@name=""EARepeatNotificationsPerUser""]/value");
                return EnumHelper.ParseToEnum<EARepeatNotifications>(result, EARepeatNotifications.Off);
            }
        }

        /// <summary>
        /// Unknown or missing values fall back to EABroadcastOptions.None, the same as when MsgData
        /// is absent.
        /// </summary>
        public EABroadcastOptions BroadcastOptions
        {
            get
            {
                if (MsgData == null)
                {
                    return EABroadcastOptions.None;
                }
                var result = MsgData.GetNodeIntValue(@"mm_message/mm_meta/item[@name=""EABroadcastOptions""]/value");
                return EnumHelper.ParseToEnum<EABroadcastOptions>(result, EABroadcastOptions.None);
            }
        }

        /// <summary>
        /// Finds the user notification group that holds the current notification; returns null when
        /// either list or the current notification is missing. Each group's Notifications is
        /// assumed not to be null.
        /// </summary>
        public AlertUserNotification CurrentUserNotification
        {
            get
            {
                var currentNotification = CurrentNotification;
                if (currentNotification != null && UserNotifications != null)
                {
                    return UserNotifications.FirstOrDefault(a => a.Notifications.Contains(currentNotification));
                }
                return null;
            }
        }

        /// <summary>
        /// Evaluated against DateTime.UtcNow on every read, so the result can change between calls
        /// without any data changing; SendingTime must be in UTC for the comparison to hold. The
        /// first match in list order wins, so the order of Notifications matters.
        /// </summary>
        public AlertNotification CurrentNotification
        {
            get
            {
                if (Notifications == null)
                {
                    return null;
                }
                //A notification is current one if:
                //- MsgIndex is greater then 0 and
                //- SendingTime is smaller then now and
                //- MessageStatus is UNKNOWN or WITHHELD, or
                //- MessageStatus is BUFFERED and there is no parent alert or its workflow is ManualAck
                var result = Notifications.FirstOrDefault(a => ((a.MsgIndex ?? 0) > 0) &&
                    ((a.AlertMessageStatus == TicketMessageStatus.Unknown) ||
                    (a.AlertMessageStatus == TicketMessageStatus.Withheld) ||
                    ((a.AlertMessageStatus == TicketMessageStatus.Buffered) && (ParentAlert == null || ParentAlert.Workflow == WorkflowActions.ManualAck)))
                    && a.SendingTime < DateTime.UtcNow);
                return result;
            }
        }
    }
}
