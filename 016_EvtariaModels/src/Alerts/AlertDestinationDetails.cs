/*
 * Holds the state of one alert for a single destination: status and the view bucket it is shown
 * in, who changed it and why, channel, media, alerting times, options and acknowledgement and
 * delivery counts. Several get-only properties read settings from items under mm_message/mm_meta
 * in the XML message held in MsgData, so they return null or Off whenever MsgData is unset.
 * MsgData is excluded from both DataContract and JavaScriptSerializer output, so a deserialized
 * copy has no MsgData and loses these derived values until MsgData is assigned again.
 */
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Xml;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using System;
using System.Runtime.Serialization;
using System.Web.Script.Serialization;

namespace Evtaria.Models.Alerts
{
    [Serializable]
    [DataContract]
    public class AlertDestinationDetails
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int AlertId { get; set; }

        /// <summary>
        /// Source of every XML-derived property below; their XPath strings all assume an mm_message
        /// root.
        /// </summary>
        [ScriptIgnore]
        [IgnoreDataMember]
        public CXMLMessage MsgData { get; set; }

        [DataMember]
        public AlertTypes AlertType { get; set; }

        [DataMember]
        public Entity Destination { get; set; }

        [DataMember]
        public Entity DestinationParent { get; set; }

        [DataMember]
        public Entity StatusChangeUser { get; set; }

        [DataMember]
        public DateTime CreationTime { get; set; }

        [DataMember]
        public DateTime? LastModified { get; set; }

        [DataMember]
        public AlertStatus Status { get; set; }

        /// <summary>
        /// Stored, not computed: unlike Alert.StatusView it is not derived from Status and Options
        /// here, so the two can disagree, and ViewStatusAsAlertStatus reads both.
        /// </summary>
        [DataMember]
        public AlertStatusViews ViewStatus { get; set; }

        /// <summary>
        /// Gets or sets the reason for changing the status.
        /// </summary>
        /// <value>
        /// The reason for changing the status.
        /// </value>
        [DataMember]
        public string StatusChangeReason { get; set; }

        [DataMember]
        public AlertSeverities Severity { get; set; }

        [DataMember]
        public WorkflowActions Workflow { get; set; }

        [DataMember]
        public MediaType.MediaTypes NotificationChannel { get; set; }

        [DataMember]
        public string Media { get; set; }

        [DataMember]
        public EAAlertingTimes AlertingTimes { get; set; }

        /// <summary>
        /// Left out of JavaScriptSerializer output but kept in the DataContract; nothing in this
        /// class reads it.
        /// </summary>
        [DataMember]
        [ScriptIgnore]
        public AlertOptions Options { get; set; }

        [DataMember]
        public int AcknowledgementsRequired { get; set; }

        [DataMember]
        public int Acknowledgements { get; set; }

        [DataMember]
        public int DeliveriesRequired { get; set; }

        [DataMember]
        public int Deliveries { get; set; }

        /// <summary>
        /// previously In CCAWorkflowOperations.cpp name was DestParentIsManager
        /// </summary>
        [DataMember]
        public bool IsManagerOfDestinationTeam { get; set; }

        /// <summary>
        /// Gets or sets the flag if the Destination is manager of the parent of the destination
        /// In C++ on CCAViewElement.cpp property name was IsParentManager and IsCAGroupAlert
        /// </summary>
        [DataMember]
        public bool IsManagerOfDestinationParent { get; set; }

        [DataMember]
        public int? ConferenceID { get; set; }

        public String DestinationDisplayName
        {
            get
            {
                // Destination wins whenever it is non-null, using DisplayName unless empty, then
                // Name; DestinationParent is consulted only when Destination is null, not when
                // Destination's names are empty. Example: a Destination with empty DisplayName and
                // empty Name yields an empty string, which skips the parent and goes straight to
                // the MsgData fallback.
                String destinationDisplayName = Destination != null ? (String.IsNullOrEmpty(Destination.DisplayName) ? Destination.Name : Destination.DisplayName) : (DestinationParent != null ? (String.IsNullOrEmpty(DestinationParent.DisplayName) ? DestinationParent.Name : DestinationParent.DisplayName) : null);
                //if destinationDisplayName is null get "to" property of messageData
                if (String.IsNullOrEmpty(destinationDisplayName))
                {
                    // The null-conditional gives null when MsgData is unset, so the property can
                    // still end up null or empty.
                    destinationDisplayName = MsgData?.GetNodeValue(@"mm_message/mm_header/@to");
                }
                return destinationDisplayName;
            }
        }

        /// <summary>
        /// These three classify the Media string through MediaType helpers; NotificationChannel is
        /// not consulted.
        /// </summary>
        public bool IsFindMeFollowMe
        {
            get { return MediaType.IsMediaTypeFF(Media); }
        }

        public bool IsFirstChannel
        {
            get { return MediaType.IsMediaTypeFM(Media); }
        }

        public bool IsChannelBroadcast
        {
            get { return MediaType.IsMediaTypeCB(Media); }
        }

        public TimeSpan? AcknowledgmentTimeout
        {
            get
            {
                if (MsgData == null)
                {
                    return null;
                }
                // The value is in minutes: 15 gives a 00:15:00 span, while 0 or any negative
                // reading gives null. The two timeout properties below apply the same rule written
                // as result > 0, each to a different meta item.
                var result = MsgData.GetNodeIntValue(@"mm_message/mm_meta/item[@name=""EAResponseDelayUser""]/value");
                return (result <= 0) ? null : (TimeSpan?)TimeSpan.FromMinutes(result);
            }
        }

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
                // The integer goes to EnumHelper.ParseToEnum with Off as the fallback, the same
                // value returned when MsgData is null.
                return EnumHelper.ParseToEnum<EARepeatNotifications>(result, EARepeatNotifications.Off);
            }
        }

        public String AlertingLanguage
        {
            get
            {
                // Returns the raw string with no parsing; null when MsgData is unset.
                return MsgData?.GetNodeValue(@"mm_message/mm_meta/item[@name=""EAAlertingLanguage""]/value");
            }
        }

        /// <summary>
        /// Gets the view status as alert status. If the view status is closed it appears as
        /// AlertStatus.Closed when Status is in (AlertStatus.Unanswered, AlertStatus.Failed, AlertStatus.Error, AlertStatus.NotAccepted);
        /// otherwise it is Status.
        /// </summary>
        /// <value>The view status as alert status.</value>
        public AlertStatus ViewStatusAsAlertStatus
        {
            get
            {
                if (ViewStatus == AlertStatusViews.Closed)
                {
                    // Canceled is absent from this list, so under a Closed view a Canceled
                    // destination still reports Canceled. Example: ViewStatus Closed with Status
                    // Failed gives Closed, while ViewStatus Overdue with Status Failed gives
                    // Failed.
                    switch (Status)
                    {
                        case AlertStatus.Unanswered:
                        case AlertStatus.Failed:
                        case AlertStatus.Error:
                        case AlertStatus.NotAccepted:
                            return AlertStatus.Closed;
                    }
                }
                return Status;
            }
        }

        /// <summary>
        /// Adds nothing: the result is the default object text, the type's full name, with no field
        /// values.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }
    }
}
