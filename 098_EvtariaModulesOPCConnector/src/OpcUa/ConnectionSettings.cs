/*
 * Plain containers for OPC UA session, subscription and monitored-item tuning values, each with
 * fixed defaults. ConnectionSettings groups one of each, but its three references have no
 * initializer and stay null until a caller assigns them.
 */
namespace Evtaria.Modules.OPCConnector.OpcUa
{
    internal class SessionSettings
    {
        /// <summary>
        /// Timing values are written as seconds times 1000, so this default is 30 * 1000 = 30000
        /// and the operation timeout is 20000.
        /// </summary>
        public int KeepAliveTime { get; set; } = 30 * 1000;
        public int OperationTimeout { get; set; } = 20 * 1000;
    }

    internal class SubscriptionSettings
    {
        public int PublishingInterval { get; set; } = 5 * 1000;
        public uint KeepAliveCount { get; set; } = 10;
        public uint LifetimeCount { get; set; } = 100;
        public uint MaxNotificationsPerPublish { get; set; } = 1024;
    }

    internal class MonitoredItemSettings
    {
        public int SamplingInterval { get; set; } = 1000;
        public uint QueueSize { get; set; } = 1;
    }

    internal class ConnectionSettings
    {
        internal SessionSettings Session { get; set; }
        internal SubscriptionSettings Subscription { get; set; }
        internal MonitoredItemSettings MonitoredItem { get; set; }
    }
}
