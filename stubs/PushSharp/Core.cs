// Stands in for PushSharp 4's core (PushSharp.Core), which NuGet doesn't serve here: a broker that
// takes notifications on a queue, hands each to its service's sender on a worker thread and raises
// the success or failure event for it.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace PushSharp.Core
{
    public interface INotification
    {
        object Tag { get; set; }
    }

    public delegate void NotificationSuccessDelegate<TNotification>(TNotification notification) where TNotification : INotification;

    public delegate void NotificationFailureDelegate<TNotification>(TNotification notification, AggregateException exception) where TNotification : INotification;

    public abstract class ServiceBroker<TNotification> where TNotification : INotification
    {
        private readonly BlockingCollection<TNotification> m_queue = new BlockingCollection<TNotification>();
        private Task m_worker;

        public event NotificationSuccessDelegate<TNotification> OnNotificationSucceeded;

        public event NotificationFailureDelegate<TNotification> OnNotificationFailed;

        protected abstract void Send(TNotification notification);

        public void QueueNotification(TNotification notification)
        {
            m_queue.Add(notification);
        }

        public void Start()
        {
            m_worker = Task.Factory.StartNew(() =>
            {
                foreach (var notification in m_queue.GetConsumingEnumerable())
                {
                    try
                    {
                        Send(notification);
                        OnNotificationSucceeded?.Invoke(notification);
                    }
                    catch (Exception ex)
                    {
                        OnNotificationFailed?.Invoke(notification, new AggregateException(ex));
                    }
                }
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Sends what is queued, then ends the worker; immediately drops what is still queued.
        /// </summary>
        public void Stop(bool immediately = false)
        {
            if (immediately)
            {
                TNotification dropped;
                while (m_queue.TryTake(out dropped)) { }
            }
            m_queue.CompleteAdding();
            m_worker?.Wait(TimeSpan.FromSeconds(30));
        }
    }
}
