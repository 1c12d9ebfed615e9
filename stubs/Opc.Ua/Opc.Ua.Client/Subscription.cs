// Stands in for the OPC UA .NET SDK's client assembly (see Session.cs): a subscription and its
// monitored items. The server samples the items and pushes each change or event; the subscription
// queues them and publishes the queue once per publishing interval, as the SDK does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Opc.Ua.Bindings;

namespace Opc.Ua.Client
{
    public delegate void FastDataChangeNotificationEventHandler(Subscription subscription, DataChangeNotification notification, IList<string> stringTable);
    public delegate void SubscriptionStateChangedEventHandler(Subscription subscription, SubscriptionStateChangedEventArgs e);
    public delegate void MonitoredItemNotificationEventHandler(MonitoredItem monitoredItem, MonitoredItemNotificationEventArgs e);

    public class SubscriptionStateChangedEventArgs : EventArgs
    {
        public string Status { get; internal set; }
    }

    public class MonitoredItemNotificationEventArgs : EventArgs
    {
        public object NotificationValue { get; internal set; }
    }

    public class MonitoredItemStatus
    {
        public ServiceResult Error { get; internal set; }
    }

    public class MonitoredItem
    {
        private static int s_lastHandle;

        public uint ClientHandle { get; } = (uint)Interlocked.Increment(ref s_lastHandle);
        public NodeId StartNodeId { get; set; }
        public uint AttributeId { get; set; } = Attributes.Value;
        public int SamplingInterval { get; set; } = -1;
        public uint QueueSize { get; set; }
        public bool DiscardOldest { get; set; }
        public MonitoringFilter Filter { get; set; }
        public bool Created { get; internal set; }
        public MonitoredItemStatus Status { get; } = new MonitoredItemStatus();

        /// <summary>The last notification: a MonitoredItemNotification or an EventFieldList.</summary>
        public object LastValue { get; internal set; }

        public event MonitoredItemNotificationEventHandler Notification;

        internal void Raise(object notification)
        {
            LastValue = notification;
            Notification?.Invoke(this, new MonitoredItemNotificationEventArgs { NotificationValue = notification });
        }

        /// <summary>What the server is asked to watch: VALUE with a deadband, or EVENTS of types.</summary>
        internal object[] MonitorArguments()
        {
            if (Filter is EventFilter events)
                return new object[] { "EVENTS", string.Join(",", events.WhereClause?.OfTypes ?? Enumerable.Empty<NodeId>()) };
            var change = Filter as DataChangeFilter;
            return new object[] { "VALUE", (DeadbandType)(change?.DeadbandType ?? 0), change?.DeadbandValue ?? 0 };
        }

        public override string ToString() => StartNodeId + " (" + ClientHandle + ")";
    }

    public class Subscription : IDisposable
    {
        private readonly List<MonitoredItem> m_items = new List<MonitoredItem>();
        private readonly List<string[]> m_queue = new List<string[]>();
        private Timer m_publishTimer;

        public string DisplayName { get; set; }
        public int PublishingInterval { get; set; } = 1000;
        public uint KeepAliveCount { get; set; }
        public uint LifetimeCount { get; set; }
        public uint MaxNotificationsPerPublish { get; set; }
        public bool PublishingEnabled { get; set; } = true;
        public TimestampsToReturn TimestampsToReturn { get; set; }
        public uint Id { get; private set; }
        public bool Created => Id != 0;
        public bool PublishingStopped => !Created || Session == null || !Session.Connected;
        public Session Session { get; internal set; }
        public IList<MonitoredItem> MonitoredItems => m_items.ToList();

        public event FastDataChangeNotificationEventHandler FastDataChangeCallback;
        public event EventHandler PublishStatusChanged;
        public event SubscriptionStateChangedEventHandler StateChanged;

        public void Create()
        {
            Id = uint.Parse(Session.Channel.Call("SUBSCRIBE", PublishingInterval)[0], CultureInfo.InvariantCulture);
            m_publishTimer = new Timer(_ => Publish(), null, PublishingInterval, PublishingInterval);
            StateChanged?.Invoke(this, new SubscriptionStateChangedEventArgs { Status = "Created" });
        }

        public void Delete(bool silent)
        {
            m_publishTimer?.Dispose();
            m_publishTimer = null;
            try
            {
                if (Created && Session.Connected) Session.Channel.Call("UNSUBSCRIBE", Id);
            }
            catch (ServiceResultException) when (silent) { }
            Id = 0;
            foreach (var item in m_items) item.Created = false;
            StateChanged?.Invoke(this, new SubscriptionStateChangedEventArgs { Status = "Deleted" });
        }

        public void AddItem(MonitoredItem item)
        {
            if (!m_items.Contains(item)) m_items.Add(item);
        }

        public void RemoveItems(IEnumerable<MonitoredItem> items)
        {
            foreach (var item in items.ToList())
            {
                if (item.Created && Session.Connected)
                    Session.Channel.Call("UNMONITOR", Id, item.ClientHandle);
                item.Created = false;
                m_items.Remove(item);
            }
        }

        /// <summary>Asks the server to monitor every item not yet created; a refusal stays in the item's status.</summary>
        public void ApplyChanges()
        {
            foreach (var item in m_items.Where(i => !i.Created))
            {
                try
                {
                    Session.Channel.Call("MONITOR", new object[] { Id, item.ClientHandle, item.StartNodeId, item.AttributeId }.Concat(item.MonitorArguments()).ToArray());
                    item.Created = true;
                    item.Status.Error = null;
                }
                catch (ServiceResultException ex)
                {
                    item.Status.Error = new ServiceResult(ex.StatusCode, ex.Message);
                }
            }
        }

        internal void Queue(string[] fields)
        {
            lock (m_queue) m_queue.Add(fields);
        }

        /// <summary>
        /// "DATA sub handle value sourceTime serverTime" becomes a data change of the item;
        /// "EVENT sub handle path=value..." an event field list in the order of the item's select clauses.
        /// </summary>
        private void Publish()
        {
            List<string[]> queued;
            lock (m_queue)
            {
                if (m_queue.Count == 0 || !PublishingEnabled) return;
                queued = m_queue.Take((int)(MaxNotificationsPerPublish == 0 ? int.MaxValue : MaxNotificationsPerPublish)).ToList();
                m_queue.RemoveRange(0, queued.Count);
            }

            var message = new NotificationMessage();
            var dataChanges = new DataChangeNotification();
            try
            {
                foreach (string[] fields in queued)
                {
                    uint handle = uint.Parse(fields[2], CultureInfo.InvariantCulture);
                    var item = m_items.FirstOrDefault(i => i.ClientHandle == handle);
                    if (item == null) continue;

                    if (fields[0] == "DATA")
                    {
                        var notification = new MonitoredItemNotification
                        {
                            ClientHandle = handle,
                            Value = new DataValue(new Variant(VariantText.Parse(fields[3])))
                            {
                                SourceTimestamp = DateTime.Parse(fields[4], CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal),
                                ServerTimestamp = DateTime.Parse(fields[5], CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal)
                            }
                        };
                        dataChanges.MonitoredItems.Add(notification);
                        item.Raise(notification);
                    }
                    else if (fields[0] == "EVENT")
                    {
                        var values = fields.Skip(3).Select(f => f.Split(new[] { '=' }, 2)).ToDictionary(kv => kv[0], kv => kv[1]);
                        var eventFields = new EventFieldList { ClientHandle = handle };
                        foreach (var clause in (item.Filter as EventFilter)?.SelectClauses ?? new SimpleAttributeOperandCollection())
                            eventFields.EventFields.Add(new Variant(values.TryGetValue(clause.ToString().TrimStart('/'), out string v) ? VariantText.Parse(v) : null));
                        message.NotificationData.Add(eventFields);
                        item.Raise(eventFields);
                    }
                }

                if (dataChanges.MonitoredItems.Count > 0)
                {
                    message.NotificationData.Add(dataChanges);
                    FastDataChangeCallback?.Invoke(this, dataChanges, null);
                }
                Session.RaiseNotification(this, message);
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException)
            {
                Session.RaisePublishError(StatusCodes.BadUnexpectedError);
            }
        }

        public void Dispose()
        {
            m_publishTimer?.Dispose();
            m_publishTimer = null;
        }
    }
}
