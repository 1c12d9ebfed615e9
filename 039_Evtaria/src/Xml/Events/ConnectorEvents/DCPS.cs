namespace Evtaria.Xml.Events.ConnectorEvents
{
    /// <summary>
    /// Names for CONNECTOR events.
    /// </summary>
    public class EventNames
    {
        /// <summary>
        /// A new connector event should be processed.
        /// </summary>
        public const string NEW_EVENT = "NewConnectorEvent";
        /// <summary>
        /// Event to reply to EA
        /// </summary>
        public const string EVENT_NAME_REPLY_TO_EA = "ReplyToEA";
        /// <summary>
        /// Event to reply to the heart beat
        /// </summary>
        public const string EVENT_NAME_HEART_BEAT_REPLY = "HeartBeatReply";
        /// <summary>
        /// A new message should be created
        /// </summary>
        public const string EVENT_NAME_DATA_READ = "DataRead";
        /// <summary>
        /// No data was recieved
        /// </summary>
        public const string EVENT_NAME_DATA_READ_NONE = "NoDataRead";
        /// <summary>
        /// A refresh event for AE.
        /// </summary>
        public const string EVENT_AE_REFRESH_EVENT = "AE_RefreshEvent";
        /// <summary>
        /// A AE event.
        /// </summary>
        public const string EVENT_AE_EVENT = "AE_Event";
        /// <summary>
        /// A value changed for a DA item.
        /// </summary>
        public const string EVENT_DA_ITEM_VALUE_CHANGE = "DA_ValueChange";
        /// <summary>
        /// The initial values of the DA item.
        /// </summary>
        public const string EVENT_DA_ITEM_INITIAL_READ = "DA_InitialRead";
        /// <summary>
        /// A new alert are to be created in Email Alert
        /// </summary>
        public const string EVENT_NEW_ALERT = "NewAlert";
        /// <summary>
        /// This event is to inform connector that some alert related actions were performed within Email Alert and it 
        /// should send this information to the external system (like BMC Remedy Action Request)
        /// </summary>
        public const string EVENT_ALERT_UPDATE = "AlertUpdate";
        /// <summary>
        /// On ticket status
        /// </summary>
        public const string EVENT_ON_TICKET_STATUS = "OnTicketStatus";
    }

    /// <summary>
    /// Param names for connector events.
    /// </summary>
    public class ParamNames
    {
        /// <summary>
        /// The ID of the ticket thats status has changed.
        /// </summary>
        public const string ALERT_ID = "EAAlertID";
        /// <summary>
        /// The short ID of the ticket thats status has changed.
        /// </summary>
        public const string ALERT_SHORT_ID="EAAlertShortID";
        /// <summary>
        /// The ID of the ticket thats status has changed.
        /// </summary>
        public const string ALERT_EVENT_ID = "EAEventID";
        /// <summary>
        /// The external ID of the ticket thats status has changed.
        /// </summary>
        public const string EXTERNAL_ID = "EAExternalID";
        /// <summary>
        /// The description describing the status of the ticket.
        /// </summary>
        public const string DESCRIPTION = "EADescription";
        /// <summary>
        /// The name of the ticket member that responded to the alert.
        /// </summary>
        public const string RESPONSE_SENDER_NAME = "EAResponseSender";
        /// <summary>
        /// The new alert status (Maybe tickets that dont denote alerts will be used in the future...).
        /// </summary>
        public const string NEW_ALERT_STATUS = "EANewAlertStatus";
        /// <summary>
        /// Indicates, if the event is new (new alert was created).
        /// </summary>
        public const string EVENT_IS_NEW = "EAEventIsNew";
        /// <summary>
        /// Indicated, if the event is an update for existing alert.
        /// </summary>
        public const string EVENT_IS_UPDATE = "EAEventIsUpdate";
        /// <summary>
        /// Indicates that a event has matches a policy.
        /// </summary>
        public const string POLICY_MATCHES = "EAPolicyMatches";
        /// <summary>
        /// An interval for FIRST_OCCURENCE or LAST_OCCURENCE mode.
        /// </summary>
        public const string POLICY_MATCHES_INTERVAL = "EAPolicyMatchesInterval";
        /// <summary>
        /// First occurence mode.
        /// </summary>
        public const string POLICY_MATCHES_FIRST_OCCURENCE = "EAPolicyMatchesFirstOccurence";
        /// <summary>
        /// Last_Occurence mode.
        /// </summary>
        public const string POLICY_MATCHES_LAST_OCCURENCE = "EAPolicyMatchesIntervalLastOccurence";
        /// <summary>
        /// After receiving an event and all alert policy matching options are executed, there were some delayed alerts that were aborted because of the received event.
        /// </summary>
        public const string DELAYED_ALERTS_ABORTED = "EADelayedAlertsAborted";
        /// <summary>
        /// The received event definitely closed some alerts.
        /// </summary>
        public const string ALERTS_CLOSED = "EAAlertsClosed";
        /// <summary>
        /// A closed alert was updated, too.
        /// </summary>
        public const string CLOSED_ALERTS_UPDATED = "EAClosedAlertsUpdated";
        /// <summary>
        /// The action to execute (maybe more in the future!), must be stored as <SET/ParamNames.SOURCE, "ManageDefinedProfile"/>
        /// </summary>
        public const string SOURCE = "Source";

        /// <summary>
        /// The param names used to communicate with EA Servers.
        /// </summary>
        public class EventProviderAPI
        {
            /// <summary>
            /// Indicates, if the event is new (new alert was created).
            /// </summary>
            public const string EVENT_IS_NEW = "EventIsNew";
            /// <summary>
            /// Indicated, if the event is an update for existing alert.
            /// </summary>
            public const string EVENT_IS_UPDATE = "EventIsUpdate";
            /// <summary>
            /// The description of the event.
            /// </summary>
            public const string DESCRIPTION = "Description";
            /// <summary>
            /// The external ID of the event sender.
            /// </summary>
            public const string EXTERNAL_ID = "ExternalID";
            /// <summary>
            /// The new ticket status, if the event is an update on a ticket.
            /// </summary>
            public const string NEW_ALERT_STATUS = "NewStatus";
            /// <summary>
            /// The ID of the ticket that was updated.
            /// </summary>
            public const string ALERT_EVENT_ID = "TicketEventID";
        }
    }
}
