/*
 * Collects data-change notifications. Each MonitoredItemDataChange bundles the event args, the
 * item and the notification. PublishedNotifications keeps them in a list guarded by a private
 * lock.
 */
using Opc.Ua;
using Opc.Ua.Client;
using System.Collections.Generic;

namespace Evtaria.Modules.OPCConnector.OpcUa
{
    internal class MonitoredItemDataChange
    {
        public MonitoredItemNotificationEventArgs Args { get; set; }
        public MonitoredItem MonitoredItem { get; set; }
        public MonitoredItemNotification Notification { get; set; }
    }

    internal class PublishedNotifications
    {
        private object m_objLock = new object();
        /// <summary>
        /// Only Count, Clear and AddDataChange take the lock; code that enumerates DataChanges
        /// directly does so outside it.
        /// </summary>
        public List<MonitoredItemDataChange> DataChanges { get; private set; }

        public PublishedNotifications()
        {
            DataChanges = new List<MonitoredItemDataChange>();
        }

        public int Count()
        {
            lock (m_objLock)
            {
                return DataChanges.Count;
            }
        }

        public void Clear()
        {
            lock (m_objLock)
            {
                DataChanges.Clear();
            }
        }

        public void AddDataChange(MonitoredItemDataChange dataChange)
        {
            lock (m_objLock)
            {
                DataChanges.Add(dataChange);
            }
        }
    }
}
