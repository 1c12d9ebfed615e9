// Stands in for PushSharpOld's PushBroker (PushSharp 2): it keeps the registered services by the
// notification type they send, hands each queued notification to its service on a worker thread
// and raises the broker events the service reports.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PushSharpOld.Core;

namespace PushSharpOld
{
    public delegate void ChannelCreatedDelegate(object sender, IPushChannel pushChannel);
    public delegate void ChannelDestroyedDelegate(object sender);
    public delegate void ChannelExceptionDelegate(object sender, IPushChannel pushChannel, Exception error);
    public delegate void DeviceSubscriptionExpiredDelegate(object sender, string expiredSubscriptionId, DateTime expirationDateUtc, INotification notification);
    public delegate void DeviceSubscriptionChangedDelegate(object sender, string oldSubscriptionId, string newSubscriptionId, INotification notification);
    public delegate void NotificationFailedDelegate(object sender, INotification notification, Exception error);
    public delegate void NotificationSentDelegate(object sender, INotification notification);
    public delegate void NotificationRequeueDelegate(object sender, NotificationRequeueEventArgs e);
    public delegate void ServiceExceptionDelegate(object sender, Exception error);

    /// <summary>
    /// A push service: sends one notification, or throws when it was not delivered.
    /// </summary>
    public interface IPushService
    {
        void Send(INotification notification);
    }

    public class PushBroker
    {
        private readonly Dictionary<Type, IPushService> m_services = new Dictionary<Type, IPushService>();
        private readonly List<Task> m_pending = new List<Task>();

        public event ChannelCreatedDelegate OnChannelCreated;
        public event ChannelDestroyedDelegate OnChannelDestroyed;
        public event ChannelExceptionDelegate OnChannelException;
        public event DeviceSubscriptionExpiredDelegate OnDeviceSubscriptionExpired;
        public event DeviceSubscriptionChangedDelegate OnDeviceSubscriptionChanged;
        public event NotificationFailedDelegate OnNotificationFailed;
        public event NotificationSentDelegate OnNotificationSent;
        public event NotificationRequeueDelegate OnNotificationRequeue;
        public event ServiceExceptionDelegate OnServiceException;

        public void RegisterService<TNotification>(IPushService service) where TNotification : Notification
        {
            m_services[typeof(TNotification)] = service;
        }

        public void QueueNotification<TNotification>(TNotification notification) where TNotification : Notification
        {
            IPushService service;
            if (!m_services.TryGetValue(notification.GetType(), out service))
            {
                OnServiceException?.Invoke(this, new InvalidOperationException("No service registered for " + notification.GetType().Name));
                return;
            }

            lock (m_pending)
            {
                m_pending.Add(Task.Run(() =>
                {
                    try
                    {
                        service.Send(notification);
                        OnNotificationSent?.Invoke(service, notification);
                    }
                    catch (Exception ex)
                    {
                        OnNotificationFailed?.Invoke(service, notification, ex);
                    }
                }));
            }
        }

        /// <summary>
        /// Waits for what is being sent when asked to, then forgets every service.
        /// </summary>
        public void StopAllServices(bool waitForQueuesToFinish)
        {
            if (waitForQueuesToFinish)
            {
                lock (m_pending)
                {
                    Task.WaitAll(m_pending.ToArray(), TimeSpan.FromSeconds(30));
                }
            }
            m_services.Clear();
        }
    }
}
