/*
 * Holds one response to an alert: its id, time, ticket message status, description and sender id,
 * all fixed by the constructor and read-only afterwards. Only SenderEntity stays settable, so it
 * can be filled in after construction.
 */
using System;

using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.Models;

namespace Evtaria.Modules.ChannelHost.CloudBridge
{
    internal class AlertResponse
    {
        public int AlertId { get; }
        public TicketMessageStatus NotificationStatus { get; }
        public string Description { get; }
        public string SenderId { get; }
        public Entity SenderEntity { get; set; }
        public DateTime Timestamp { get; }
        public AlertResponse(int alertId, DateTime timestamp, TicketMessageStatus notificationStatus, string description, string sender)
        {
            AlertId = alertId;
            Timestamp = timestamp;
            NotificationStatus = notificationStatus;
            Description = description;
            SenderId = sender;
        }
    }
}
