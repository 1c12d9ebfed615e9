/*
 * Defines the alert-related enums passed to scripts: alert status, event source, severity,
 * notification procedure and workflow type.
 */
using System;

namespace Evtaria.Node.Models.ToScript.Alerts
{
    /// <summary>
    /// The values after None are successive powers of two, though the enum is not marked Flags.
    /// </summary>
    public enum AlertStatusCodes
    {
        None = 0,

        Open = 1,

        Acknowledged = 2,

        Closed = 4,

        NoReply = 8,

        Failed = 16,

        Error = 32,
    }

    public enum EventSourceTypes
    {
        None,
        Email,
        WebHook,
        Script,
        System,

        /// <summary>
        /// Alert created manually by user
        /// </summary>
        Manual,
    }

    /// <summary>
    /// Severities of alerts
    /// </summary>
    public enum Severities
    {
        /// <summary>
        /// The values are implicit, so Low is 0, Major 1 and Critical 2; inserting a member
        /// renumbers those after it.
        /// </summary>
        Low,

        Major,

        Critical
    }

    /// <summary>
    /// procedures how notifications will be sent 
    /// </summary>
    [Flags]
    public enum NotificationProcedures
    {
        /// <summary>
        /// ChannelBroadcast is 0, meaning no bit is set, so it is tested by equality;
        /// HasFlag(ChannelBroadcast) is true for every value. Push combined with SMS gives 17.
        /// </summary>
        ChannelBroadcast = 0,

        Push = 1 << 0,

        Email = 1 << 1,

        Bot = 1 << 2,

        Voice = 1 << 3,

        SMS = 1 << 4,
    }

    public enum WorkflowTypes
    {
        /// <summary>
        ///  alert has no notification
        /// </summary>
        None,

        /// <summary>
        /// Push User workflow
        /// </summary>
        User,

        /// <summary>
        /// Push Team Broadcast Workflow
        /// </summary>
        TeamBroadcast,

        /// <summary>
        /// Push Team Escalation Workflow
        /// </summary>
        TeamEscalation,

        /// <summary>
        /// Multi Acknowledge Workflow
        /// </summary>
        MultiAcknowledge,

        /// <summary>
        /// Multi Acknowledge Worklfow with initial Emergency Push Call
        /// </summary>
        MultiAcknowledgeEmergency
    }
}
