/*
 * Holds the fixed vocabulary of the XML message layer and a few helpers around it. It covers
 * metadata key names and enum codes under Meta.EnterpriseAlert, and the lowercase strings for
 * message types, status values, config operations and splitting methods. XMLMessagePriorities
 * converts priorities to and from strings read through StringTable's resource lookup.
 * DefinitionHelper finds a constant by integer value using reflection. ModuleServiceAddress parses
 * and formats addresses of the form //q:queue@machine/module/service/params; FromString and
 * ToString are built to mirror each other. Apart from StringTable's lazily created
 * ResourceManager, no state is shared.
 */
using System;
using System.Linq;

namespace Evtaria.Xml
{
    /// <summary>
    /// Holds only nested types, so it acts as a namespace-like grouping and carries no data of its
    /// own.
    /// </summary>
    public class Meta
    {
        /// <summary>
        /// The string constants here are key names, not values. Code that reads or writes message
        /// metadata must use these exact spellings, and the comparison is case-sensitive.
        /// </summary>
        public class EnterpriseAlert
        {
            public const string TICKET_ID = "EAUniqueTicketID";
            public const string INTERNAL_TICKET_ID = "EATicketID";
            public const string EXTERNAL_TICKET_ID = "ExternalTicketID";
            public const string RESOLVED_BY = "EAResolvedBy";
            public const string RESOLUTION_TEXT = "EAResolutionText";
            public const string ANNOTATION_TEXT = "EAAnnotationText";
            public const string ANNOTATION_USER = "EAAnnotationUser";
            public const string ANNOTATION_USER_ID = "EAAnnotationUserID";
            public const string OLD_TICKET_STATUS = "EATicketStatusOld";
            public const string NEW_TICKET_STATUS = "EATicketStatus";
            public const string TICKET_MESSAGE_STATUS = "EATicketMessageStatus";
            public const string EVENT_TYPE = "EventType";
            public const string ALERT_ITERATION_COUNT = "EAAlertIterationCount";
            public const string NOTIFICATION_TYPE = "EANotificationType";
            public const string TICKET_RECIPIENT_TYPE = "EATicketRecipientType";
            /// <summary>
            /// The text differs from TICKET_RECIPIENT_TYPE only by the inserted "Notification", so
            /// the two keys are easy to swap by mistake.
            /// </summary>
            public const string NOTIFICATION_RECIPIENT_TYPE = "EATicketNotificationRecipientType";
            public const string TICKET_MESSAGE_REPLY_ACTIONS = "EATicketReplyActions";
            public const string TICKET_MESSAGE_KEYWORD_ACKNOWLEDGE = "EATicketKeywordAcknowledge";
            public const string TICKET_MESSAGE_KEYWORD_DECLINE = "EATicketKeywordDecline";
            public const string TICKET_MESSAGE_KEYWORD_RESOLVE = "EATicketKeywordResolve";
            public const string TICKET_MESSAGE_KEYWORD_FORWARD = "EATicketKeywordForward";
            public const string ALERT_TEXT = "EAAlertText";
            public const string TICKET_PRIORITY = "EATicketPriority";
            public const string TICKET_EVENT_ID = "EATicketEventID";
            public const string EVENT_SEVERITY = "EAEventSeverity";
            public const string EVENT_IS_MODIFIED_BY_SCRIPT = "EAEventIsModifiedByScript";
            public const string CONFERENCE_ID = "EAConferenceID";
            public const string CONFERENCE_GUID = "EAConferenceGUID";
            public const string ALERT_DESTINATION_ID = "EAAlertDestinationID";
            public const string ALERT_DESTINATION_REITERATE = "EAAlertDestinationReIterateTicket";
            public const string ALERT_DESTINATION_MAX_REITERATIONS = "EAAlertDestinationMaxReIterations";
            public const string ALERT_DESTINATION_ITERATION_COUNT = "EAAlertDestinationIterationCount";
            public const string ALERT_DESTINATION_COUNTER = "EAAlertDestinationCounter";
            public const string TENANT_IDS = "EATenantIDs";
            public const string ALERT_DELAYED_SINCE = "EAAlertDelayedSince";
            public const string ALERT_CREATED = "EAAlertCreated";
            public const string USER_FULLNAME_TO = "EAUserFullNameTo";
            public const string SOURCE_ID = "EASourceID";
            public const string SOURCE_TYPE = "EASourceType";

            /// <summary>
            /// Key names for per-alert settings. They are kept apart from the per-ticket keys above
            /// but share the same "EA" prefix, so the two sets must not reuse a spelling.
            /// </summary>
            public class AlertSettings
            {
                public const string NOTIFY_MANAGERS = "EANotifyManagers";
                public const string NOTIFY_ESC_MEMBERS = "EANotifyEscMembers";
                public const string NOTIFY_ORIGINATOR = "EANotifyOriginator";
                public const string REITERATE = "EAReIterateTicket";
                public const string MAX_REITERATIONS = "EAMaxReIterations";
                public const string DUPLICATE_CHECK_PARAMS = "EATicketDuplicateCheckParams";
                public const string DUPLICATE_CHECK = "EATicketDuplicateCheck";
                public const string RESPONSE_DELAY_MEDIA = "EAResponseDelay";
                public const string RESPONSE_DELAY_USER = "EAResponseDelayUser";
                public const string MIN_REMAINING_ACK_TIME_FOR_NOTIFICATION = "EAMinRemainingAckTimeToSendNotification";
                public const string BROADCAST_DELIVERIES_PERCENT = "EABroadcastDelPercent";
                public const string BROADCAST_ACKNOWLEDGEMENTS_PERCENT = "EABroadcastAckPercent";
                public const string BROADCAST_DELIVERIES_TOTAL = "EABroadcastDelTotalNumber";
                public const string BROADCAST_ACKNOWLEDGEMENTS_TOTAL = "EABroadcastAckTotalNumber";
                public const string BROADCAST_OPTIONS = "EABroadcastOptions";
                public const string CONFERENCE_OPTIONS = "EAConferenceOptions";
                public const string ALERT_OPTIONS = "EAAlertOptions";
                public const string NOTIFICATION_PRIORITY = "EANotificationPriority";
                public const string ALERTING_TIMES = "EAAlertingTimes";
                public const string ESCALATE_TO_MANAGERS = "EAEscalateToManagers";
                public const string WAIT_FOR_RECOVERY = "EAWaitForRecovery";
                public const string DELAY_ALERT_UNTIL = "EADelayAlertUntil";
                public const string ALERTING_LANGUAGE = "EAAlertingLanguage";
                public const string ALERT_SEVERITY = "EAAlertSeverity";
                public const string MIN_POLICY_MATCHES = "EAMinPolicyMatches";
                public const string MIN_POLICY_MATCHES_INTERVAL = "EAMinPolicyMatchesInterval";
                public const string REPEAT_NOTIFICATIONS_PER_USER = "EARepeatNotificationsPerUser";
                public const string MULTI_TEAM_SCHEDULE_OPTIONS = "EAMultiTeamScheduleOptions";
                public const string SEND_ALERT_EVENTS_TO_SERVICE = "EASendAlertEventsToService";
                public const string SEND_ALERT_EVENTS_TO_SERVICE_ON = "EASendAlertEventsToServiceOn";
                public const string SIGNL_CATEGORY = "EASignlCategory";
                public const string IGNORE_FLOOD_PROTECTION = "EAIgnoreFloodProtection";
            }

            /// <summary>
            /// Used as values, not keys. They are the possible strings for the NOTIFICATION_TYPE
            /// key.
            /// </summary>
            public class NotificationTypes
            {
                public const string TICKET_MESSAGE = "TicketMessage";
                public const string TICKET_MESSAGE_UPDATE = "TicketMessageUpdate";
                public const string TICKET_STATUS_UPDATE = "TicketStatusUpdate";
                public const string TICKET_ANNOTATION = "TicketAnnotation";
            }

            /// <summary>
            /// String forms of recipient kinds. EAAlertNotificationRecipientTypes below is a
            /// separate bit-valued form and holds more members than this.
            /// </summary>
            public class NotificationRecipientTypes
            {
                public const string ORIGINATOR = "Originator";
                public const string MANAGER = "Manager";
                public const string ESCALATION_MEMBER = "EscalationMember";
            }

            /// <summary>
            /// String names for reply actions. ACKNOWLEDGE_DECLINE is a single value that covers
            /// both keywords.
            /// </summary>
            public class TicketReplyActions
            {
                public const string ACKNOWLEDGE_DECLINE = "AcknowledgeDecline";
                public const string RESOLVE = "Resolve";
                public const string FORWARD = "Forward";
            }

            /// <summary>
            /// Unlike the keys above, these names have no "EA" prefix.
            /// </summary>
            public class OnCallDutyReminder
            {
                public const string PROFILE_ID = "ProfileID";
                public const string TEAM_ID = "TeamID";
                public const string DUTY_REMINDER_ID = "DutyReminderID";
                public const string NEXT_DUTY_STARTS = "NextDutyStart";
                public const string NEXT_DUTY_HIERARCHY = "NextDutyHierarchy";
                public const string NEXT_DUTY_OPTIONS = "NextDutyOptions";
            }

            /// <summary>
            /// Each non-zero member is a distinct bit (1, 2, 4, 8), so a combined value such as 0x3
            /// means Originator plus Managers. Nobody is 0 and never shows up in a bit test. The
            /// type has no [Flags] attribute, so ToString prints a combined value as a number.
            /// </summary>
            public enum EAAlertNotificationRecipientTypes
            {
                Nobody = 0x0,
                Originator = 0x1,
                Managers = 0x2,
                AlertedMembers = 0x4,
                user = 0x8,
            }

            public enum EAAlertOptions
            {
                JoinConference = 0x1
            }

            /// <summary>
            /// UseFromEvent is -1, which lies outside the 0..2 range of the real severities, so
            /// code must test for it before treating the value as a level.
            /// </summary>
            public enum EAAlertSeverities
            {
                UseFromEvent = -1,
                Low = 0x0,
                Major = 0x1,
                Critical = 0x2,
            }

            /// <summary>
            /// Always is 0, so "value &amp; Always" is never true; compare with equality instead.
            /// The other members are single bits. EAALERTINGTIMES_BOTH keeps its odd spelling as
            /// declared.
            /// </summary>
            public enum EAAlertingTimes
            {
                Always = 0x0,
                OnCall = 0x1,
                BusinessHours = 0x2,
                OutsideBusinessHours = 0x4,
                AllDestinations = 0x8,
                Announcement = 0x20,
                EAALERTINGTIMES_BOTH = 0x40,
                OnCallIfAssignmentExists = 0x80,
                Primary = 0x100,
                Secondary = 0x200,
            }

            /// <summary>
            /// Every member except None is its own bit. A stored options value is therefore a sum
            /// of these, e.g. CreateConference | IsBroadcast = 0x21.
            /// </summary>
            public enum EABroadcastOptions
            {
                None = 0x0,
                CreateConference = 0x1,
                FirstUserAckAcksAlert = 0x2,
                UseTotalNumbersForMinDeliveriesAndAcks = 0x4,
                All = 0x8,
                EscalateAll = 0x10,
                IsBroadcast = 0x20,
                OrderByJalroLio = 0x40,
                RequireAll = 0x80,
                NotifyAllChannels = 0x100,
            }

            /// <summary>
            /// Bit values (1 and 2), so one value can mark a callout as both an update and a retry
            /// (0x3).
            /// </summary>
            public enum EACalloutAlertOptions
            {
                IsUpdate = 0x1,
                IsRetry = 0x2
            }

            public enum EACalloutOptions
            {
                HasVoiceConferencePolicy = 0x1
            }

            public enum EAConferenceOptions
            {
                NoConferenceOptions = 0x0,
                WaitForInitiator = 0x1
            }

            /// <summary>
            /// The first three members take the implicit values 0, 1 and 2. NextTeamInSchedule is 4
            /// and Server is 8, so only the two explicit members are clean bits, while
            /// NextOnCallTime (2) and NextBusinessHours (1) also read as bits.
            /// </summary>
            public enum EADelayAlertUntil
            {
                NoDelay,
                NextBusinessHours,
                NextOnCallTime,
                NextTeamInSchedule = 4,
                Server = 0x8,
            }

            /// <summary>
            /// Sequential codes 0..7, not bits. Each value names exactly one kind, and Unknown (0)
            /// is also what default(EADestinationTypes) yields.
            /// </summary>
            public enum EADestinationTypes
            {
                Unknown = 0x0,
                User = 0x1,
                Team = 0x2,
                Schedule = 0x3,
                Feed = 0x4,
                Script = 0x5,
                CloudTeam = 0x6,
                ChannelTeamProcedure = 7
            }

            /// <summary>
            /// None is declared after UseOnCallOutsideBusinessHours, but its value is still 0, so a
            /// default value means None.
            /// </summary>
            public enum EAMultiTeamScheduleOptions
            {
                UseOnCallOutsideBusinessHours = 0x1,
                None = 0x0,
            }

            /// <summary>
            /// WithTimeout is 6, which equals NagChannel (2) plus bit 4. A bit test for NagChannel
            /// therefore also matches WithTimeout; compare with equality when the two must be told
            /// apart.
            /// </summary>
            public enum EARepeatNotifications
            {
                Off = 0x0,
                NotificationChain = 0x1,
                NagChannel = 0x2,
                WithTimeout = 6,
            }

            /// <summary>
            /// Values are 0, 1, 2 and 4. The member spelled ExcallationNextMember is used as it
            /// stands.
            /// </summary>
            public enum EASendAlertEventsOn
            {
                NoEvents,
                AlertStatusChange,
                ExcallationNextMember,
                MemberNextMedia = 4
            }

            /// <summary>
            /// Implicit values 0, 1 and 2 in declaration order. Reordering the members would change
            /// any stored numbers.
            /// </summary>
            public enum EATeamProcedures
            {
                Escalation,
                Broadcast,
                On_Call
            }

            /// <summary>
            /// Implicit values 0..5, so None is 4 and not 0. default(EAWorkflowActions) is
            /// therefore AutoCloseOnDelivery, and an unset field does not mean None.
            /// </summary>
            public enum EAWorkflowActions
            {
                AutoCloseOnDelivery,
                AutoAckOnDelivery,
                ManualAck,
                Ack,
                None,
                Resolve,
            }
        }
    }

    /// <summary>
    /// Lowercase status strings; comparisons against them are case-sensitive.
    /// </summary>
    public class XMLStatusMessageStatus
    {
        public const string NONE = "none";
        public const string ACCEPTED = "accepted";
        public const string BUFFERED = "buffered";
        public const string REJECTED = "rejected";
        public const string TRANSMITTED = "transmitted";
        public const string FAILED = "failed";
        public const string DELIVERED = "delivered";
        public const string NOTDELIVERED = "notdelivered";
        public const string FAILED_FINAL = "failed_final";
        public const string DELIVERED_READ = "delivered_read";
        public const string EXECUTED = "executed";

        /// <summary>
        /// Negative codes, kept away from positive codes like RecipientNotAllowed below, so that
        /// both kinds can share one numeric field.
        /// </summary>
        public enum StatusCode
        {
            MessageExpired = -10000,
            MessageDuplicate = -10001
        }

        /// <summary>
        /// Mixes a negative code (-1001) with a positive one (5107); no range check can tell a
        /// rejection code from other codes.
        /// </summary>
        public enum StatusCodesRejected
        {
            ForbiddenContent = -1001,
            RecipientNotAllowed = 5107
        }
    }

    public class XMLEventMessageStatus
    {
        public const string NONE = "none";
        public const string TICKET_CREATED = "ticket_created";
        public const string RULE_APPLIED = "rule_applied";
        public const string DUPLICATE_EVENT = "duplicate";
    }

    /// <summary>
    /// Holds all eleven strings of XMLStatusMessageStatus with identical text, plus STORED and
    /// FLOOD_PROTECTED. A value valid for status messages is therefore also valid here, but not the
    /// reverse.
    /// </summary>
    public class XMLUserMessageStatus
    {
        public const string NONE = "none";
        public const string ACCEPTED = "accepted";
        public const string REJECTED = "rejected";
        public const string TRANSMITTED = "transmitted";
        public const string FAILED = "failed";
        public const string DELIVERED = "delivered";
        public const string NOTDELIVERED = "notdelivered";
        public const string FAILED_FINAL = "failed_final";
        public const string DELIVERED_READ = "delivered_read";
        public const string EXECUTED = "executed";
        public const string STORED = "stored";
        public const string BUFFERED = "buffered";
        public const string FLOOD_PROTECTED = "flood_protected";
    }

    /// <summary>
    /// EXECUTION_ERROR is the string "error", the same text as XMLInfoMessageTypes.Error and
    /// XMLConfigMessageResults.Error. A bare "error" can only be read correctly with the message
    /// type in mind.
    /// </summary>
    public class XMLCommandMessageStatus
    {
        public const string ACCEPTED = "accepted";
        public const string REJECTED = "rejected";
        public const string EXECUTION_ERROR = "error";
        public const string EXECUTED = "executed";
    }

    public class XMLInfoMessageTypes
    {
        public const string Debug = "debug";
        public const string Information = "information";
        public const string Warning = "warning";
        public const string Error = "error";
        public const string Fatal = "fatal";
    }

    public class XMLConfigMessageTypes
    {
        public const string REQUEST = "request";
        public const string RESULT = "result";
        public const string CONFIG = "config";
    }

    public class XMLConfigMessageResults
    {
        public const string Ok = "ok";
        public const string Error = "error";
    }

    public class XMLConfigMessageOperations
    {
        public const string Add = "add";
        public const string Modify = "modify";
        public const string Delete = "delete";
    }

    /// <summary>
    /// Top-level message type strings. Each matches one of the *MessageStatus or *MessageTypes
    /// classes in this file: user, status, config, command, event or info.
    /// </summary>
    public class XMLMessageTypes
    {
        public const string USER = "user";
        public const string STATUS = "status";
        public const string CONFIG = "config";
        public const string COMMAND = "command";
        public const string EVENT = "event";
        public const string INFO = "info";
    }

    public class XMLMessageSubTypes
    {
        public const string INBOUND = "inbound";
        public const string OUTBOUND = "outbound";
    }

    /// <summary>
    /// Unlike the other string sets in this file, these are uppercase.
    /// </summary>
    public class XMLMessageDataTypes
    {
        public const string STRING = "STRING";
        public const string INTEGER = "INTEGER";
        public const string BOOLEAN = "BOOLEAN";
        public const string DATETIME = "DATETIME";
        public const string XML = "XML";
    }

    /// <summary>
    /// Relates three views of a priority: the enum, a resource-backed display string, and the
    /// numeric string from MessagePriorityToIntValueString.
    /// </summary>
    public class XMLMessagePriorities
    {
        public enum MessagePriority
        {
            Low = 0,
            Normal = 1,
            High = 2
        };

        /// <summary>
        /// Reads the text through StringTable, so the result depends on StringTable.Culture. A
        /// value outside Low, Normal and High falls to the default branch and returns an empty
        /// string.
        /// </summary>
        public static string MessagePriorityToString(MessagePriority priority)
        {
            switch (priority)
            {
                case MessagePriority.Normal:
                    return StringTable.MESSAGE_PRIORITY_NORMAL;
                case MessagePriority.High:
                    return StringTable.MESSAGE_PRIORITY_HIGH;
                case MessagePriority.Low:
                    return StringTable.MESSAGE_PRIORITY_LOW;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Matches the input against the same resource strings that MessagePriorityToString
        /// returns, so the two round-trip only when both use the same culture. Null, empty or
        /// unknown text gives Normal rather than an error.
        /// </summary>
        public static MessagePriority MessagePriorityFromString(string strPriority)
        {
            if (strPriority == StringTable.MESSAGE_PRIORITY_NORMAL)
                return MessagePriority.Normal;
            else if (strPriority == StringTable.MESSAGE_PRIORITY_HIGH)
                return MessagePriority.High;
            else if (strPriority == StringTable.MESSAGE_PRIORITY_LOW)
                return MessagePriority.Low;

            // Normal is the fallback, so a caller cannot tell an explicit "normal" from
            // unrecognized input.
            return MessagePriority.Normal;
        }

        /// <summary>
        /// Builds a new list on each call, in the order Normal, High, Low, which differs from the
        /// enum order. Callers may change the list without affecting other callers.
        /// </summary>
        public static System.Collections.Generic.List<string> GetAvailableMessagePriorities()
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            list.Add(StringTable.MESSAGE_PRIORITY_NORMAL);
            list.Add(StringTable.MESSAGE_PRIORITY_HIGH);
            list.Add(StringTable.MESSAGE_PRIORITY_LOW);
            return list;
        }

        /// <summary>
        /// Emits the numeric code: Low gives "0", Normal "1" and High "2". No resource lookup is
        /// involved, so the result does not depend on culture.
        /// </summary>
        public static string MessagePriorityToIntValueString(MessagePriority priority)
        {
            return ((int)priority).ToString();
        }
    }

    /// <summary>
    /// String names of splitting methods. OFF ("Off") and NO ("No") are distinct values even though
    /// they read alike.
    /// </summary>
    public class XMLSplittingMethods
    {
        public const string OFF = "Off";
        public const string NO = "No";
        public const string PLAIN = "Plain";
        public const string WORDWRAP = "WordWrap";
        public const string ENUMERATION = "Enumeration";
        public const string OPTIMIZED = "Optimized";
        public const string NBS7 = "NBS7";
        public const string WDP7 = "WDP7";
        public const string NBS8 = "NBS8";
        public const string WDP8 = "WDP8";
        public const string CONCATENATED = "Concatenated";
        public const string CONCATENATED_16BIT = "Concatenated16Bit";
        public const string CUT = "Cut";

        /// <summary>
        /// Integer constants, not strings. DefinitionHelper.FindConstantByValue can map one of
        /// these numbers back to its field.
        /// </summary>
        public class NBSPorts
        {
            public const int Text = 0x15CC;
            public const int OperatorLogo = 0x1582;
            public const int GroupLogo = 0x1583;
            public const int BMP = 0x158A;
            public const int Ringtone = 0x1581;
        }
    }

    /// <summary>
    /// Reflection helper for turning an integer back into the constant that declares it.
    /// </summary>
    public class DefinitionHelper
    {
        /// <summary>
        /// Searches depth-first: first the public static literal fields of the given type, then
        /// each public nested type in turn, recursing into them. The first hit wins, so when two
        /// constants share a value the one found earlier is returned. It returns null when nothing
        /// matches.
        /// </summary>
        public static System.Reflection.FieldInfo FindConstantByValue(System.Type type, int nValue)
        {
            // Equals on the boxed raw value only matches int constants, such as the NBSPorts
            // fields or enum members with an int underlying type. String constants never match.
            var ret = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                .Where(fi => fi.IsLiteral && fi.GetRawConstantValue().Equals(nValue))
                .FirstOrDefault();
            if (ret != null)
                return ret;

            // GetNestedTypes without flags returns public nested types only, so constants inside
            // non-public nested classes are never reached.
            Type[] nested_types = type.GetNestedTypes();
            foreach (Type nes in nested_types)
            {
                ret = FindConstantByValue(nes, nValue);
                if (ret != null)
                    return ret;
            }

            return null;
        }
    }

    /// <summary>
    /// An address made of an optional queue and machine plus a module, service and extra path
    /// segments. FromString fills it from text and ToString writes it back in the same shape.
    /// </summary>
    [Serializable]
    public class ModuleServiceAddress
    {
        public string QueueName { get; set; }
        public string MachineName { get; set; }
        public string ModuleName { get; set; }
        public string ServiceName { get; set; }
        public Guid? ServiceGuid { get; set; }
        public string[] AdditionalParams { get; set; }

        /// <summary>
        /// Derived from MachineName alone. Null or empty gives Anycast, "All" in any case gives
        /// Broadcast, and any other name gives Unicast. Setting QueueName does not change the
        /// result.
        /// </summary>
        public AddressingModes AddressingMode
        {
            get
            {
                if (string.IsNullOrEmpty(MachineName))
                    return AddressingModes.Anycast;
                else if (MachineName.Equals("All", StringComparison.CurrentCultureIgnoreCase))
                    return AddressingModes.Broadcast;
                else
                    return AddressingModes.Unicast;
            }
        }

        /// <summary>
        /// Writes the parts in a fixed order. Example: QueueName "inbox", MachineName "host",
        /// ModuleName "Mod", ServiceName "Svc", AdditionalParams ["a","b"] gives
        /// "//q:inbox@host/Mod/Svc/a/b". Without a queue, the same fields give
        /// "//host/Mod/Svc/a/b".
        /// </summary>
        public override String ToString()
        {
            // These four machine names are returned alone, and all other fields are dropped. This
            // mirrors the matching check in FromString, so they round-trip unchanged.
            if (MachineName == "FF" || MachineName == "FM" || MachineName == "CB" || MachineName == "Signl")
                return MachineName;
            System.Text.StringBuilder sbAddress = new System.Text.StringBuilder();

            // The machine is written after "@" only when a queue is present; otherwise it gets its
            // own "//" prefix. Exactly one of the two address forms is produced.
            if (!string.IsNullOrEmpty(this.QueueName))
            {
                sbAddress.Append("//q:");
                sbAddress.Append(this.QueueName);
                if (!string.IsNullOrEmpty(this.MachineName))
                {
                    sbAddress.Append("@");
                    sbAddress.Append(this.MachineName);
                }
            }
            else if (!string.IsNullOrEmpty(this.MachineName))
            {
                sbAddress.Append("//");
                sbAddress.Append(this.MachineName);
            }
            // Each later part is written only when the one before it is present. A ServiceName
            // without a ModuleName, or AdditionalParams without a ServiceName, is silently left
            // out.
            if (!string.IsNullOrEmpty(this.ModuleName))
            {
                sbAddress.Append("/");
                sbAddress.Append(this.ModuleName);
                if (!string.IsNullOrEmpty(this.ServiceName))
                {
                    sbAddress.Append("/");
                    sbAddress.Append(this.ServiceName);
                    if (this.AdditionalParams != null && this.AdditionalParams.Length > 0)
                    {
                        sbAddress.Append("/");
                        sbAddress.Append(string.Join("/", AdditionalParams));
                    }
                }
            }
            return sbAddress.ToString();
        }

        /// <summary>
        /// Parses the address first, then adds the GUID. A null, empty or malformed GUID string
        /// leaves ServiceGuid null, and no error reaches the caller.
        /// </summary>
        public static ModuleServiceAddress FromString(string strServiceAddress, string strServiceGuid)
        {
            ModuleServiceAddress address = FromString(strServiceAddress);
            if (!String.IsNullOrEmpty(strServiceGuid))
            {
                try
                {
                    address.ServiceGuid = new Guid(strServiceGuid);
                }
                catch
                {
                    // ignored
                }
            }

            return address;
        }

        /// <summary>
        /// Never returns null. Empty input, or input without a leading "/", yields an object with
        /// every field unset. Parsing takes the optional "//q:" or "//machine" head off the front,
        /// then splits what is left into module, service and extra segments.
        /// </summary>
        public static ModuleServiceAddress FromString(string strServiceAddress)
        {
            ModuleServiceAddress address = new ModuleServiceAddress();
            if (String.IsNullOrEmpty(strServiceAddress))
                return address;

            // These four exact strings become the MachineName and nothing else is set, matching
            // the special case in ToString.
            if (strServiceAddress == "FF" || strServiceAddress == "FM" || strServiceAddress == "CB" || strServiceAddress == "Signl")
            {
                address.MachineName = strServiceAddress;
                return address;
            }

            /* must start with slash """/""" */
            if (!strServiceAddress.StartsWith("/"))
                return address;

            // The "//q:" prefix is matched case-insensitively, although ToString always writes it
            // in lowercase.
            if (strServiceAddress.StartsWith("//q:", StringComparison.CurrentCultureIgnoreCase))
            {
                // //Q:<queue>[@<machine]
                int secondSlash = strServiceAddress.IndexOf('/', 4);
                // Example: "//q:inbox@host/Mod/Svc" finds the next slash at index 14, so
                // strQueueAndMachine is "inbox@host" and the rest becomes "/Mod/Svc".
                string strQueueAndMachine = "";
                if (secondSlash > 0)
                {
                    strQueueAndMachine = strServiceAddress.Substring(4, secondSlash - 4);
                    strServiceAddress = strServiceAddress.Substring(secondSlash);
                }
                else
                {
                    strQueueAndMachine = strServiceAddress.Substring(4);
                    strServiceAddress = "";
                }
                // The split stops at the first "@" (count 2), so "inbox@host@x" gives the queue
                // "inbox" and the machine "host@x".
                string[] splittedQueueAndMachine = strQueueAndMachine.Split(new char[] { '@' }, 2, StringSplitOptions.RemoveEmptyEntries);
                address.QueueName = splittedQueueAndMachine[0];
                if (splittedQueueAndMachine.Length > 1)
                    address.MachineName = splittedQueueAndMachine[1];
            }
            /* //<machine>/... */
            else if (strServiceAddress.StartsWith("//", StringComparison.CurrentCultureIgnoreCase))
            {
                // Searching from index 2 skips the leading "//". Example: "//host/Mod" finds the
                // slash at 6, so MachineName is "host" and the rest is "/Mod".
                int nextSlash = strServiceAddress.IndexOf('/', 2);
                if (nextSlash > 0)
                {
                    address.MachineName = strServiceAddress.Substring(2, nextSlash - 2);
                    strServiceAddress = strServiceAddress.Substring(nextSlash);
                }
                else
                {
                    address.MachineName = strServiceAddress.Substring(2);
                    strServiceAddress = "";
                }
            }

            // An address made only of a queue or machine part, such as "//host", ends here with no
            // module set.
            if (string.IsNullOrEmpty(strServiceAddress))
                return address;

            // Spaces and slashes are trimmed from both ends, so "/Mod/Svc/" and "/Mod/Svc" parse
            // the same. A path with a single leading slash, like "/Mod/Svc", reaches this point
            // with no machine or queue set.
            strServiceAddress = strServiceAddress.Trim(' ', '/');
            string[] splittedAddress = strServiceAddress.Split('/');
            address.ModuleName = splittedAddress[0];
            if (splittedAddress.Length > 1)
            {
                address.ServiceName = splittedAddress[1];
                if (splittedAddress.Length > 2)
                {
                    // Segments beyond module and service are copied in order. For "Mod/Svc/a/b",
                    // AdditionalParams is ["a","b"].
                    address.AdditionalParams = new string[splittedAddress.Length - 2];
                    Array.Copy(splittedAddress, 2, address.AdditionalParams, 0, splittedAddress.Length - 2);
                }
            }

            return address;
        }
    }



    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringTable
    {

        /// <summary>
        /// Created on first use of ResourceManager and then reused for every later lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null until Culture is set. The resource lookups pass it through, and with null,
        /// ResourceManager falls back to the current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringTable()
        {
        }

        /// <summary>
        /// The check and the assignment are not locked. Two threads arriving at once may each build
        /// a manager, and the last one assigned is kept. Both read the same
        /// "Evtaria.Xml.StringTable" resources from this assembly.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Evtaria.Xml.StringTable", typeof(StringTable).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Changing this changes the text that every MESSAGE_PRIORITY_* property returns from then
        /// on, and with it what XMLMessagePriorities produces and accepts.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Looks the value up on each access rather than caching it. ResourceManager.GetString
        /// returns null if the key is missing, and MessagePriorityToString would then return null.
        /// </summary>
        internal static string MESSAGE_PRIORITY_HIGH
        {
            get
            {
                return ResourceManager.GetString("MESSAGE_PRIORITY_HIGH", resourceCulture);
            }
        }

        internal static string MESSAGE_PRIORITY_LOW
        {
            get
            {
                return ResourceManager.GetString("MESSAGE_PRIORITY_LOW", resourceCulture);
            }
        }

        internal static string MESSAGE_PRIORITY_NORMAL
        {
            get
            {
                return ResourceManager.GetString("MESSAGE_PRIORITY_NORMAL", resourceCulture);
            }
        }
    }
}
