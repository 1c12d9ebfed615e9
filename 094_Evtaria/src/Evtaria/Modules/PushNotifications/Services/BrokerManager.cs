/*
 * Owns a PushSharpOld PushBroker for a BasePushService without deriving from it, borrowing the
 * service's Logger and reporting outcomes through its own HandlePushResult event. Start creates
 * the broker and attaches the nine handlers. QueueNotification forwards notifications only while a
 * broker exists. Stop shuts the broker's services down, detaches the handlers and clears Broker.
 * The handlers log channel, subscription, requeue and service events, and sent or failed
 * notifications whose Tag is a boxed int are also raised as PushResult values carrying that index.
 */
using Evtaria.Common;
using Evtaria.Common.Logging;
using Evtaria.Modules.PushNotifications;
using PushSharpOld;
using PushSharpOld.Core;
using PushSharpOld.Windows;
using System;

namespace Evtaria.Modules.PushNotifications.Services
{
    public class BrokerManager
    {
        /// <summary>
        /// Internal, so only code in the same assembly can subscribe to results.
        /// </summary>
        internal delegate void HandlePushResultDelegate(PushResult result);
        internal event HandlePushResultDelegate HandlePushResult;

        /// <summary>
        /// Read through Service on every access; the constructor keeps whatever service it is
        /// given.
        /// </summary>
        public CTraceLogger Logger { get { return this.Service.Logger; } }
        internal PushBroker Broker { get; private set; }
        internal BasePushService Service { get; private set; }

        /// <summary>
        /// Does not create the broker; Start must be called before queued notifications go
        /// anywhere.
        /// </summary>
        internal BrokerManager(BasePushService service)
        {
            this.Service = service;
        }

        private void OnHandlePushResult(PushResult result)
        {
            // With no subscriber the event field is null, so the result is silently discarded.
            if (this.HandlePushResult != null)
                this.HandlePushResult(result);
        }

        public void QueueNotification<T>(T notification) where T : Notification
        {
            // Before Start or after Stop, Broker is null and the notification is dropped without
            // any error or log entry.
            if (this.Broker != null)
                this.Broker.QueueNotification<T>(notification);
        }

        public void Start()
        {
            // Each Start replaces Broker with a new instance, and no push services are registered
            // on it here.
            this.Broker = new PushBroker();

            this.Broker.OnChannelCreated += OnChannelCreated;
            this.Broker.OnChannelDestroyed += OnChannelDestroyed;
            this.Broker.OnChannelException += OnChannelException;
            this.Broker.OnDeviceSubscriptionExpired += OnDeviceSubscriptionExpired;
            this.Broker.OnNotificationFailed += OnNotificationFailed;
            this.Broker.OnNotificationSent += OnNotificationSent;
            this.Broker.OnNotificationRequeue += OnNotificationRequeue;
            this.Broker.OnServiceException += OnServiceException;
            this.Broker.OnDeviceSubscriptionChanged += OnDeviceSubscriptionChanged;
        }

        public void Stop()
        {
            if (this.Broker != null)
            {
                this.Broker.StopAllServices(false);

                this.Broker.OnChannelCreated -= OnChannelCreated;
                this.Broker.OnChannelDestroyed -= OnChannelDestroyed;
                this.Broker.OnChannelException -= OnChannelException;
                this.Broker.OnDeviceSubscriptionExpired -= OnDeviceSubscriptionExpired;
                this.Broker.OnNotificationFailed -= OnNotificationFailed;
                this.Broker.OnNotificationSent -= OnNotificationSent;
                this.Broker.OnNotificationRequeue -= OnNotificationRequeue;
                this.Broker.OnServiceException -= OnServiceException;
                this.Broker.OnDeviceSubscriptionChanged -= OnDeviceSubscriptionChanged;

                // Clearing the reference makes a second Stop do nothing and turns later
                // QueueNotification calls into no-ops.
                this.Broker = null;
            }
        }

        

        protected virtual void OnChannelCreated(object sender, IPushChannel pushChannel)
        {
            if (sender == null || pushChannel == null)
                return;

            this.Logger.LogDebug(sender.GetType().ToString(), string.Format("Channel created"));
        }

        protected virtual void OnChannelDestroyed(object sender)
        {
            if (sender == null)
                return;
            
            this.Logger.LogDebug(sender.GetType().ToString(), string.Format("Channel destroyed"));
        }

        protected virtual void OnChannelException(object sender, IPushChannel pushChannel, Exception error)
        {
            if (sender == null || pushChannel == null)
                return;

            // A missing error is logged as a warning, and a present one as an error with just its
            // Message.
            if (error == null)
                this.Logger.LogWarn(sender.GetType().ToString(), string.Format("Channel exception"));
            else
                this.Logger.LogError(sender.GetType().ToString(), string.Format("Channel exception {0}", error.Message));
        }

        protected virtual void OnDeviceSubscriptionChanged(object sender, string oldSubscriptionId, string newSubscriptionId, INotification notification)
        {
            if (sender == null || notification == null)
                return;

            // Only a boxed int in Tag gives an index; anything else, for example null or the
            // string "3", is logged as unknown.
            int? messageIndex = notification.Tag as int?;
            string tagValue = messageIndex.HasValue ? messageIndex.ToString() : "unknown";

            // Only logged here; no stored address is changed.
            this.Logger.LogWarn(sender.GetType().ToString(), string.Format("Device Subscription Expired oldSubId: {0} - newSubId: {1} - messageIndex: {2}", oldSubscriptionId, newSubscriptionId, tagValue));
        }

        protected virtual void OnDeviceSubscriptionExpired(object sender, string expiredSubscriptionId, DateTime expirationDateUtc, INotification notification)
        {
            if (sender == null || notification == null)
                return;

            int? messageIndex = notification.Tag as int?;
            string tagValue = messageIndex.HasValue ? messageIndex.ToString() : "unknown";

            // Only logged; nothing is deleted from storage.
            this.Logger.LogWarn(sender.GetType().ToString(), string.Format("Device Subscription Expired subId: {0} - date: {1} - messageIndex: {2}", expiredSubscriptionId, expirationDateUtc, tagValue));
        }

        protected virtual void OnNotificationFailed(object sender, INotification notification, Exception error)
        {
            if (notification == null)
                return;

            int? messageIndex = notification.Tag as int?;

            // Failures without an int Tag are not raised as results. Raw Windows notifications,
            // recognised by type name, are logged at debug level and others as warnings.
            if (messageIndex == null)
            {
                if (notification.GetType().Name == "WindowsRawNotification")
                {
                    this.Logger.LogDebug("Windows Raw Notification failed");
                }

                else
                    this.Logger.LogWarn(sender.GetType().ToString(), string.Format("Notification failed, but unknown message index"));

                return;
            }

            // The same text that is logged becomes the result's Error, so subscribers see the
            // formatted exception or the unknown-error note.
            string log = error == null ?
                string.Format("Notification failed {0}, unknown error", messageIndex) :
                string.Format("Notification failed {0}, {1}", messageIndex, this.Logger.FormatExceptionLogString(error));

            this.Logger.LogError(sender.GetType().ToString(), log);

            // For Tag 4 and a non-null error, subscribers receive MessageIndex 4, Success false
            // and that text.
            OnHandlePushResult(new PushResult { MessageIndex = messageIndex.Value, Success = false, Error = log });
        }

        protected virtual void OnNotificationRequeue(object sender, NotificationRequeueEventArgs e)
        {
            if (sender == null || e == null)
                    return;

            // A requeue is only logged and raises no result.
            if(e.Notification == null)
                return;

            int? messageIndex = e.Notification.Tag as int?;
            string tagValue = messageIndex.HasValue ? messageIndex.ToString() : "unknown";

            string log = e.RequeueCause == null ?
                            string.Format("Notification requeued {0}, unknown error", tagValue) :
                            string.Format("Notification requeued {0}, {1}", tagValue, this.Logger.FormatExceptionLogString(e.RequeueCause));


            this.Logger.LogWarn(sender.GetType().ToString(), log);
        }

        protected virtual void OnNotificationSent(object sender, INotification notification)
        {
            if (sender == null || notification == null)
                return;

            int? messageIndex = notification.Tag as int?;
            // Without an index nothing is raised, so subscribers never learn of this send.
            if (messageIndex == null)
            {
                this.Logger.LogWarn(sender.GetType().ToString(), string.Format("Notification sent, but unknown message index"));
                return;
            }

            this.Logger.LogInfo(sender.GetType().ToString(), string.Format("Notification sent {0}", messageIndex));
            this.OnHandlePushResult(new PushResult { MessageIndex = messageIndex.Value, Success = true });
        }

        protected virtual void OnServiceException(object sender, Exception error)
        {
            if (sender == null || error == null)
                return;

            Logger.LogError(sender.GetType().ToString(), string.Format("Service Exception {0}", this.Logger.FormatExceptionLogString(error)));
        }
    }
}
