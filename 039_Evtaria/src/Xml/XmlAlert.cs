/*
 * Converts an alert between a typed object model and an "alert" XML element. ToXml copies the
 * properties into the nested flat class, writing enums as ints, booleans as 1 or 0 and unset
 * nullable values as -1, then serializes it. FromXml deserializes into that flat class and checks
 * four required enum fields with ParseToEnum. If any of them is undefined it rejects the whole
 * alert; otherwise it maps the ints back, reading most negative or zero values as unset.
 */
using static Evtaria.Xml.Meta.EnterpriseAlert;
using System;
using System.Xml.Serialization;

namespace Evtaria.Xml
{
    public class XmlAlert
    {
        /// <summary>
        /// Flat shape of the XML: every value is an attribute except Text, which becomes a child
        /// element, and nullable or enum values of the outer class are held here as plain ints.
        /// </summary>
        [Serializable()]
        [XmlRootAttribute(ElementName = "alert")]
        public class XmlAlertSerializable
        {
            [XmlAttribute(AttributeName = "id")]
            public string ID { get; set; }

            [XmlAttribute(AttributeName = "destination")]
            public string Destination { get; set; }

            [XmlAttribute(AttributeName = "destination_id")]
            public int DestinationID { get; set; }

            [XmlAttribute(AttributeName = "destination_type")]
            public int DestinationType { get; set; }

            /// <summary>
            /// The attribute name here differs from the property name, so match on the attribute
            /// when reading raw XML.
            /// </summary>
            [XmlAttribute(AttributeName = "service_to")]
            public string Channel { get; set; }

            [XmlAttribute(AttributeName = "team_procedure")]
            public int TeamProcedure { get; set; }

            [XmlAttribute(AttributeName = "workflow_action")]
            public int WorkflowAction { get; set; }

            [XmlAttribute(AttributeName = "broadcast_options")]
            public int BroadcastOptions { get; set; }

            [XmlAttribute(AttributeName = "broadcast_min_deliveries")]
            public int BroadcastMinDeliveries { get; set; }

            [XmlAttribute(AttributeName = "broadcast_min_acknowledgements")]
            public int BroadcastMinAcknowledgements { get; set; }

            [XmlAttribute(AttributeName = "escalate_to_managers")]
            public int EscalateToManagers { get; set; }

            [XmlAttribute(AttributeName = "severity")]
            public int Severity { get; set; }

            [XmlAttribute(AttributeName = "user_ack_timeout")]
            public int UserAckTimeout { get; set; }

            [XmlAttribute(AttributeName = "channel_timeout")]
            public int ChannelTimeout { get; set; }

            [XmlAttribute(AttributeName = "reiterate")]
            public int ReIterate { get; set; }

            [XmlAttribute(AttributeName = "max_reiterations")]
            public int MaxReIterations { get; set; }

            [XmlAttribute(AttributeName = "repeat_notifications")]
            public int RepeatNotifications { get; set; }

            /// <summary>
            /// Stored under the shorter attribute name send_notifications_to.
            /// </summary>
            [XmlAttribute(AttributeName = "send_notifications_to")]
            public int SendStatusChangeNotificationsTo { get; set; }

            /// <summary>
            /// Stored under the attribute is_update_for_callout, without an instance suffix.
            /// </summary>
            [XmlAttribute(AttributeName = "is_update_for_callout")]
            public int IsUpdateForCalloutInstanceID { get; set; }

            [XmlAttribute(AttributeName = "related_alert_id")]
            public int RelatedAlertId { get; set; }

            [XmlAttribute(AttributeName = "resend_to_failed")]
            public int ResendToFailed { get; set; }

            [XmlAttribute(AttributeName = "text_id")]
            public int TextID { get; set; }

            [XmlAttribute(AttributeName = "policy_id")]
            public int PolicyID { get; set; }

            [XmlAttribute(AttributeName = "subject")]
            public string Subject { get; set; }

            /// <summary>
            /// Written as a child element rather than an attribute, so multi-line text stays
            /// element content.
            /// </summary>
            [XmlElement(ElementName = "text")]
            public string Text { get; set; }
        }

        public string ID { get; set; }
        public string Destination { get; set; }
        public string Subject { get; set; }
        public int DestinationID { get; set; }
        /// <summary>
        /// Nullable properties stand for values that may be unset; ToXml writes each of them as -1
        /// when it is null.
        /// </summary>
        public EABroadcastOptions? BroadcastOptions { get; set; }
        public int? BroadcastMinDeliveries { get; set; }
        public int? BroadcastMinAcknowledgements { get; set; }
        public bool EscalateToManagers { get; set; }
        /// <summary>
        /// Severity, RepeatNotifications, DestinationType and TeamProcedure must read back as
        /// defined enum values, or FromXml returns null for the whole alert.
        /// </summary>
        public EAAlertSeverities Severity { get; set; }
        public EARepeatNotifications RepeatNotifications { get; set; }
        /// <summary>
        /// FromXml casts this one straight from the int without a defined-value check, so any
        /// number read from XML ends up here.
        /// </summary>
        public EAAlertNotificationRecipientTypes SendStatusChangeNotificationsTo { get; set; }
        public int? UserAckTimeout { get; set; }
        public int? ChannelTimeout { get; set; }
        public bool ReIterate { get; set; }
        public int? MaxReIterations { get; set; }
        public string Text { get; set; }
        public int TextID { get; set; }
        public int PolicyID { get; set; }
        public int? IsUpdateForCalloutInstanceID { get; set; }
        public int? RelatedAlertId { get; set; }
        public bool ResendToFailed { get; set; }
        public EADestinationTypes DestinationType { get; set; }
        public string Channel { get; set; }
        public EATeamProcedures TeamProcedure { get; set; }
        public EAWorkflowActions? WorkflowAction { get; set; }

        /// <summary>
        /// Builds the flat form and serializes it; for example EscalateToManagers true becomes
        /// escalate_to_managers="1", and a null UserAckTimeout becomes user_ack_timeout="-1".
        /// </summary>
        public string ToXml()
        {
            var newAlert = new XmlAlertSerializable
            {
                ID = ID,
                Destination = Destination,
                DestinationID = DestinationID,
                DestinationType = (int)DestinationType,
                Channel = Channel,
                TeamProcedure = (int)TeamProcedure,
                WorkflowAction = WorkflowAction.HasValue ? (int)WorkflowAction.Value : -1,
                BroadcastOptions = BroadcastOptions.HasValue ? (int)BroadcastOptions.Value : -1,
                BroadcastMinDeliveries = BroadcastMinDeliveries ?? -1,
                BroadcastMinAcknowledgements = BroadcastMinAcknowledgements ?? -1,
                EscalateToManagers = EscalateToManagers ? 1 : 0,
                Severity = (int)Severity,
                RepeatNotifications = (int)RepeatNotifications,
                SendStatusChangeNotificationsTo = (int)SendStatusChangeNotificationsTo,
                UserAckTimeout = UserAckTimeout ?? -1,
                ChannelTimeout = ChannelTimeout ?? -1,
                ReIterate = ReIterate ? 1 : 0,
                MaxReIterations = MaxReIterations ?? -1,
                Text = Text,
                TextID = TextID,
                PolicyID =  PolicyID,
                IsUpdateForCalloutInstanceID = IsUpdateForCalloutInstanceID ?? -1,
                Subject = Subject,
                RelatedAlertId = RelatedAlertId ?? -1,
                ResendToFailed = ResendToFailed ? 1 : 0
            };

            // Serializes with the namespace set that omits the default namespace attributes.
            return XmlObjectSerializer.GetObjectXmlString(newAlert, XmlObjectSerializer.NamespacesToOmmitDefaultNSAttributes, true);
        }

        /// <summary>
        /// Returns null when the XML does not deserialize or when a required enum number is not
        /// defined; the result is not an exact inverse of ToXml, as noted in the mapping below.
        /// </summary>
        public static XmlAlert FromXml(string strXml)
        {
            var serializable = XmlObjectSerializer.GetObjectFromXmlString<XmlAlertSerializable>(strXml);
            if (serializable == null)
                return null;

            // ParseToEnum gives null for a number that the enum does not define, so a value such
            // as -1 or an out-of-range code is caught here.
            var destinationType = ParseToEnum<EADestinationTypes>(serializable.DestinationType);
            var teamProcedure = ParseToEnum<EATeamProcedures>(serializable.TeamProcedure);
            var severity = ParseToEnum<EAAlertSeverities>(serializable.Severity);
            var repeatNotifications = ParseToEnum<EARepeatNotifications>(serializable.RepeatNotifications);
            // A missing required enum aborts the whole conversion rather than falling back to a
            // default.
            if (!destinationType.HasValue || !teamProcedure.HasValue || !severity.HasValue || !repeatNotifications.HasValue)
                return null;

            // Sentinels map back unevenly: the broadcast minimums treat only negatives as unset,
            // so 0 is kept. UserAckTimeout copies -1 through unchanged. ChannelTimeout and
            // MaxReIterations turn anything not positive into 0, not null. The callout and related
            // alert ids treat 0 as unset too. Only the exact value 1 counts as true for the
            // boolean flags.
            return new XmlAlert
            {
                ID = serializable.ID,
                Destination = serializable.Destination,
                DestinationID = serializable.DestinationID,
                DestinationType = destinationType.Value, 
                Channel = serializable.Channel,
                TeamProcedure = teamProcedure.Value,
                WorkflowAction = ParseToEnum<EAWorkflowActions>(serializable.WorkflowAction),
                BroadcastOptions = ParseToEnum<EABroadcastOptions>(serializable.BroadcastOptions),
                BroadcastMinDeliveries = serializable.BroadcastMinDeliveries >= 0 ? new int?(serializable.BroadcastMinDeliveries) : null,
                BroadcastMinAcknowledgements = serializable.BroadcastMinAcknowledgements >= 0 ? new int?(serializable.BroadcastMinAcknowledgements) : null,
                EscalateToManagers = (serializable.EscalateToManagers == 1),
                Severity = severity.Value,
                RepeatNotifications = repeatNotifications.Value,
                SendStatusChangeNotificationsTo = (EAAlertNotificationRecipientTypes)serializable.SendStatusChangeNotificationsTo,
                UserAckTimeout = serializable.UserAckTimeout,
                ChannelTimeout = (serializable.ChannelTimeout > 0) ? serializable.ChannelTimeout : 0,
                ReIterate = (serializable.ReIterate == 1),
                MaxReIterations = (serializable.MaxReIterations > 0) ? serializable.MaxReIterations : 0,
                Text = serializable.Text,
                TextID = serializable.TextID,
                PolicyID = serializable.PolicyID,
                IsUpdateForCalloutInstanceID = (serializable.IsUpdateForCalloutInstanceID > 0) ? new int?(serializable.IsUpdateForCalloutInstanceID) : null,
                Subject = serializable.Subject,       
                RelatedAlertId = (serializable.RelatedAlertId > 0) ? new int?(serializable.RelatedAlertId) : null,
                ResendToFailed = (serializable.ResendToFailed == 1)
            };
        }

        /// <summary>
        /// Returns null instead of throwing when the number is not a defined member of T, or when
        /// the check itself throws, for example because T is not an enum or its underlying type is
        /// not int.
        /// </summary>
        private static T? ParseToEnum<T>(int number) where T : struct
        {
            try
            {
                // Enum.Parse on a numeric string would accept any number, so IsDefined is what
                // filters out unnamed values, including unnamed combinations of flag bits.
                if (Enum.IsDefined(typeof(T), number))
                    return (T)Enum.Parse(typeof(T), number.ToString()); //NOSONAR
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }
    }
}
