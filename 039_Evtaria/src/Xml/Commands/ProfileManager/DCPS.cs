namespace Evtaria.Xml.Commands.ProfileManager
{
    /// <summary>
    /// Command names of the profile manager module
    /// </summary>
    public class CommandNames
    {
        /// <summary>
        /// Reorganizes the message routes for the profile manager
        /// </summary>
        public const string REFRESH_MESSAGE_ROUTES = "RefreshMessageRoutes";
        /// <summary>
        /// Executes sql code for memory based databases.
        /// </summary>
        public const string EXECUTE_SQL = "ExecuteSql";
        /// <summary>
        /// Gets a detailed status about an alert via an XML message
        /// </summary>
        public const string GET_TICKET_STATUS = "GetTicketStatus";

        
        /// <summary>
        /// Command to bring profiles in line with the installed license. Its string equals the
        /// constant name in Pascal case.
        /// </summary>
        public const string UPDATE_PROFILES_BY_LICENSE = "UpdateProfilesByLicense";

        /// <summary>
        /// Clears the user cache
        /// </summary>
        public const string CLEAR_USER_CACHE = "ClearUserCache";

        /// <summary>
        /// Sent a notification about empty (no queues assigned) groups
        /// </summary>
        public const string NOTIFY_IF_GROUPS_EMPTY = "NotifyIfGroupsEmpty";
    }

    /// <summary>
    /// Param names of the profile manager module
    /// </summary>
    public class ParamNames
    {
        /// <summary>
        /// The ID of an alert, when the data provider used this ID.
        /// Used for example for the GetAlertStatus command.
        /// </summary>
        public const string ID = "ID";
        /// <summary>
        /// The external ID of an alert, when the data provider used the external ID.
        /// Used for example for the GetAlertStatus command.
        /// </summary>
        public const string EXTERNAL_ID="ExternalID";

        /// <summary>
        /// Sql statement, used for example for the command ExecuteSql
        /// </summary>
        public const string SQL = "SQL";

        /// <summary>
        /// Comma seperated list of groups, used for example for the command NotifyIfGroupsEmpty
        /// </summary>
        public const string GROUPS = "Groups";

        /// <summary>
        /// Comma seperated list of groups, used for example for the command NotifyIfGroupsEmpty
        /// </summary>
        public const string SCHEDULED_GROUPS = "SGroups";

        /// <summary>
        /// Comma seperated list of escalations, used for example for the command NotifyIfGroupsEmpty
        /// </summary>
        public const string ESCALATIONS = "Escalations";

        /// <summary>
        /// Comma seperated list of escalations, used for example for the command NotifyIfGroupsEmpty
        /// </summary>
        public const string SCHEDULED_ESCALATIONS = "SEscalations";

        /// <summary>
        /// UserAddress used for example for the command NotifyIfGroupsEmpty
        /// </summary>
        public const string USERNAMES = "UserNames";

        /// <summary>
        /// UserAddress used for example to send a message to a TestUserAddress
        /// </summary>
        public const string USERADDRESS = "UserAddress";

        /// <summary>
        /// MediaType for a message.
        /// </summary>
        public const string MEDIATYPE = "Mediatype";
    }

    /// <summary>
    /// This command handles the response of a user to an alert.
    /// </summary>
    public class TicketMessageResponse
    {
        /// <summary>
        /// The command.
        /// </summary>
        public const string COMMAND = "TicketMessageResponse";
        /// <summary>
        /// Command Response.
        /// </summary>
        public const string COMMAND_RESPONSE = "TicketMessageResponseAck";

        /// <summary>
        /// Param names of this command.
        /// </summary>
        public class ParamNames
        {
            /// <summary>
            /// Comma separated list of ticket IDs.
            /// </summary>
            public const string TICKET_IDS = "TicketIDs";
            /// <summary>
            /// The new status to deliver to the alert.
            /// </summary>
            public const string TICKET_MESSAGE_STATUS = "TicketMessageStatus";
            /// <summary>
            /// Resolution (used if status is Closed) text entered by user.
            /// </summary>
            public const string RESOLUTION_TEXT = "ResolutionText";
            /// <summary>
            /// The name of the responding user.
            /// </summary>
            public const string RESPONSE_SENDER = "ResponseSender";
            /// <summary> 
            /// The entity ID of the responding user (This property overrides the RESPONSE_SENDER, so you don't need to do both).
            /// </summary>
            public const string RESPONSE_ENTITY_ID = "ResponseEntityId";
            /// <summary>
            /// The name of the responding user's team.
            /// </summary>
            public const string TEAM_ID = "TeamId";
            /// <summary>
            /// The name that has been used by the other side, could be an email address, a telephone number or a socialmedia profile-id.
            /// </summary>
            public const string RECIPIENT = "Recipient";
            /// <summary>
            /// The mediatype string
            /// </summary>
            public const string MEDIA_TYPE = "MediaType";
            /// <summary>
            /// if can be set to send "APPROVED" or "DECLINED" messages to the user being involved by the response
            /// </summary>
            public const string SEND_USERMESSAGE_ACK = "SendUserMessageAck";
            /// <summary>
            /// This parameter allows to control additional behaviours
            /// </summary>
            public const string OPTIONS = "Options";

        }


        /// <summary>
        /// Param names of the response.
        /// </summary>
        public class ParamNamesResponse
        {
            /// <summary>
            /// Comma separated list of ticket IDs that the response had changes on.
            /// </summary>
            public const string AFFECTED_TICKET_IDS = "AffectedTicketIDs";

            /// <summary>
            /// Comma separated list of ticket IDs that the response had no effect on.
            /// </summary>
            public const string UNAFFECTED_TICKET_IDS = "UnaffectedTicketIDs";

            /// <summary>
            /// Comma separated list of replacement ticket IDs that are referenced by the UnaffectedTicketIDs
            /// </summary>
            public const string RESULTING_TICKET_IDS = "ResultingTicketIDs";
        }

        /// <summary>
        /// Available options
        /// </summary>
        [System.Flags]
        public enum Options
        {
            /// <summary>
            /// No specific option is set
            /// </summary>
            None = 0,
            /// <summary>
            /// Usually teams will get to the next duty team if they are not set on call. If the "PreferOnCall" is used, than the next team will take the job.
            /// </summary>
            PreferOnCall = 1,
            /// <summary>
            /// if set to true, originators will not be notified if the status changes of an alert changes.
            /// </summary>
            PreventAlertStatusChangeNotificationsToOriginator = 2,
            /// <summary>
            /// if set to true, managers will not be notified if the status changes of an alert changes.
            /// </summary>
            PreventAlertStatusChangeNotificationsToManagers = 4,
            /// <summary>
            /// if set to true, members of an escalation team will not be notified if the status of an alert changes
            /// </summary>
            PreventAlertStatusChangeNotificationsToEscalationMembers = 8,
            /// <summary>
            /// if set to true, all alerts with the same ExternalID (sent via original event) will get updated.
            /// </summary>
            UpdateOtherAlertsWithSameExternalID = 16,
            /// <summary>
            /// Don't reiterate source teams;
            /// </summary>
            DontReIterate = 32,
            /// <summary>
            /// Don't reiterate destination teams
            /// </summary>
            DontReIterateDestination = 64,
            /// <summary>
            /// Prevents event from sending to the originator for new alert status change
            /// </summary>
            PreventAlertStatusChangeEventsToSpecifiedService = 128,
            /// <summary>
            /// The response goes to a group (schedule) destination.
            /// </summary>
            Group = 256
        }


      
    }

    /// <summary>
    /// Start Session command
    /// </summary>
    public class StartConference
    {
        /// <summary>
        /// The command.
        /// </summary>
        public const string COMMAND = "StartConference";

        /// <summary>
        /// Param names of this command.
        /// </summary>
        public class ParamNames
        {
            /// <summary>
            /// // New field added for creator of conference. Provide the address identifiers securely to WebPortal users.
            /// </summary>
            public const string ORIGINATOR_ADDRESS = "OriginatorAddress";
            /// <summary>
            /// //Provide user ID of Originator
            /// </summary>
            public const string ORIGINATOR_USER_ID = "OriginatorUserID";
            /// <summary>
            /// New field added for participant addresses. Provide the address identifiers securely to WebPortal users.
            /// </summary>
            public const string DESTINATION_USERS = "DestinationUsers";
            /// <summary>
            /// destination team
            /// </summary>
            public const string DESTINATION_TEAMS = "DestinationTeams";
            /// <summary>
            /// This parameter allows to control additional behaviours
            /// </summary>
            public const string OPTIONS = "Options";
        }

        /// <summary>
        /// Unlike the other Options enums here, this one has no [Flags] attribute and holds only
        /// None. Any other value sent in the Options parameter has no named meaning.
        /// </summary>
        public enum  Options
        {
            /// <summary>
            /// No Option
            /// </summary>
            None = 0
        }
    }

    /// <summary>
    /// SendAnnotationMessage command
    /// </summary>
    public class SendAnnotationMessage
    {
        /// <summary>
        /// The command.
        /// </summary>
        public const string COMMAND = "SendAnnotationMessage";

        /// <summary>
        /// Param names of this command.
        /// </summary>
        public class ParamNames
        {
            /// <summary>
            /// // AlertId for which conference message should be queued
            /// </summary>
            public const string ALERT_ID = "AlertID";
            /// <summary>
            /// //Provide user ID of Originator
            /// </summary>
            public const string USER_ID = "UserID";
            /// <summary>
            /// Provides the user id of the sender from incoming email address.
            /// </summary>
            public const string USER_ENTITY_ID = "UserEntityId";
            /// <summary>
            /// Annontation/Remark for Session
            /// </summary>
            public const string TEXT = "Text";
            /// <summary>
            /// Required in a workflow context where the source user opposed to teams attaches files.
            /// </summary>
            public const string ATTACHMENT_IDS = "AttachmentIDs";
            /// <summary>
            /// This parameter allows to control additional behaviours
            /// </summary>
            public const string OPTIONS = "Options";
        }

        /// <summary>
        /// A flags enum, so values are combined bitwise. New members must take the next unused
        /// power of two, here 2.
        /// </summary>
        [System.Flags]
        public enum Options
        {
            /// <summary>
            /// No Option
            /// </summary>
            None = 0,
            /// <summary>
            /// If set, the endpoint that triggered the posting of this annotation will not receive it in case the posting user is originator.
            /// </summary>
            DontSendToSourceUser = 1,
            /// <summary>
            /// The annotation was made by the system, not by a user.
            /// </summary>
            IsSystem = 2
        }
        
    }
}
