using System.Xml.Serialization;

namespace Evtaria.WebService.EAWebService.RestAPI.Models.Alerts
{
    /// <summary>Known values for Alert Status Codes</summary>
    public enum AlertStatusCodes
    {
        /// <summary>Default, no specific status</summary>
        None = 0,
        /// <summary>Waiting for acknowledgement</summary>
        Open = 1,
        /// <summary>Acknowledged by a one or more recipients</summary>
        Acknowledged = 2,
        /// <summary>Confirmed by a recipient</summary>
        Closed = 3,
        /// <summary>An error occurred trying to send the alert</summary>
        Failed = 4,
        /// <summary>Same as Failed, but originating from another step in the policy</summary>
        Error = 5,
        /// <summary>Declined by a recipient</summary>
        Declined = 6,
        /// <summary>Used to declare that the alert remains open after a state or workflow role changed</summary>
        NoReply = 7,
        /// <summary>Alert has been canceled</summary>
        Canceled = 8,
        /// <summary>Alert has been forwarded</summary>
        Forwarded = 10
    }

    /// <summary>Workflow types</summary>
    public enum WorkflowTypes
    {
        /// <summary>
        /// Numeric values are fixed, so existing members must not be renumbered.
        /// </summary>
        None = 0,
        User = 1,
        /// <summary>
        /// Presumably the alert goes to all team members together; only the name indicates this.
        /// </summary>
        TeamBroadcast = 2,
        /// <summary>
        /// Presumably team members are notified one after another; only the name indicates this.
        /// </summary>
        TeamEscalation = 3,
        /// <summary>
        /// Presumably several acknowledgements are needed; only the name indicates this.
        /// </summary>
        MultiAcknowledge = 4
    }

    /// <summary>Alert Notification Status Codes</summary>
    public enum AlertNotificationStatusCodes
    {
        /// <summary>Notification not attempted yet</summary>
        None = 0,
        /// <summary>Notification cannot be attempted because medium is not available</summary>
        Buffered = 1,
        /// <summary>Notification has been delivered successfully</summary>
        Delivered = 2,
        /// <summary>Sending Notification has failed</summary>
        Failed = 3,
        /// <summary>Same as Failed, but originating from another step in the policy</summary>
        Error = 4,
        /// <summary>Alerts are switched off for the recipient</summary>
        AlertsOff = 5,
        /// <summary>Notification is not generated because a new alert for the same target has been created</summary>
        Abandoned = 6,
        /// <summary>Alert status was flood protected</summary>
        Flood_Protected = 7
    }

    /// <summary>Destination Types</summary>
    public enum DestinationTypes
    {
        /// <summary>Not set</summary>
        Unknown = 0,
        /// <summary>Destination is a user</summary>
        User = 1,
        /// <summary>Destination is a team</summary>
        Team = 2,
        /// <summary>Destination is a schedule</summary>
        Schedule = 3,
        /// <summary>Destination is a feed</summary>
        Feed = 4,
        /// <summary>Destination is a script</summary>
        Script = 5,
    }

    /// <summary>Alert Severity</summary>
    public enum Severities
    {
        /// <summary>Low alert</summary>
        Low = 0,
        /// <summary>Major alert</summary>
        Major = 1,
        /// <summary>Critical alert</summary>
        Critical = 2
    }
}
