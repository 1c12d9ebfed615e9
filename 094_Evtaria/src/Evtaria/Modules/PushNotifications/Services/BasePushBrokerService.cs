/*
 * Drives a PushSharpOld PushBroker for a push service and turns its events into log entries and
 * push results. Start builds a fresh broker, attaches the nine event handlers and then calls the
 * OnStartService hook. Stop calls OnStopService first, and only then shuts the broker's services
 * down and detaches the same handlers. The handlers read a message index from each notification's
 * Tag: sent and failed notifications that carry one are reported through HandlePushResult, and the
 * others are only logged. When UpdateChangedSubscriptions is set, changed and expired device
 * subscriptions are also written to the database.
 */
using System;
using System.Linq;
using System.Text;
using Evtaria.Common;
using Evtaria.Common.Logging;
using Evtaria.Modules.PushNotifications;
using PushSharpOld;
using PushSharpOld.Core;
using PushSharpOld.Windows;

namespace Evtaria.Modules.PushNotifications.Services
{
    /// <summary>
    /// Subclasses cannot override Start or Stop, which are sealed. They register their push
    /// services in OnStartService, release them in OnStopService, and may override any event
    /// handler.
    /// </summary>
    public abstract class BasePushBrokerService : BasePushService
    {
        /// <summary>
        /// Each Start call creates a new instance; it is null until the first Start, so Stop checks
        /// it before use.
        /// </summary>
        internal protected PushBroker Broker { get; private set; }
        /// <summary>
        /// Defaults to false, which leaves the database untouched: subscription change and expiry
        /// events are then only logged.
        /// </summary>
        internal protected bool UpdateChangedSubscriptions { get; set; }

        public sealed override void Start()
        {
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


            // The hook runs after every handler is attached, so events raised by services it
            // starts already reach the handlers.
            this.OnStartService();
        }

        public sealed override void Stop()
        {
            // The hook runs before the broker stops; if Start never ran, Broker is null and the
            // hook is all that happens.
            this.OnStopService();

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
            }
        }

        /// <summary>
        /// Empty by default; called at the end of Start, once Broker exists and its events are
        /// wired.
        /// </summary>
        internal protected virtual void OnStartService()
        {

        }

        /// <summary>
        /// Empty by default; called at the start of Stop, while Broker and its handlers are still
        /// in place.
        /// </summary>
        internal protected virtual void OnStopService()
        {

        }

        /// <summary>
        /// Channel lifecycle events are logged at debug level only, and a null sender or channel
        /// suppresses the entry.
        /// </summary>
        protected virtual void OnChannelCreated(object sender, IPushChannel pushChannel)
        {
            if (sender == null || pushChannel == null)
                return;

            this.Logger.LogDebug(sender.GetType().ToString(), "Push channel created.");
        }

        protected virtual void OnChannelDestroyed(object sender)
        {
            if (sender == null)
                return;

            this.Logger.LogDebug(sender.GetType().ToString(), "Push channel destroyed.");
        }

        protected virtual void OnChannelException(object sender, IPushChannel pushChannel, Exception error)
        {
            if (sender == null || pushChannel == null)
                return;

            // A missing error is logged as a warning, and a real one as an error, with only its
            // Message rather than the fully formatted exception used by the other handlers.
            if (error == null)
                this.Logger.LogWarn(sender.GetType().ToString(), "Channel exception. Error: Unknown");
            else
                this.Logger.LogError(sender.GetType().ToString(), string.Format("Channel exception. Error: {0}", error.Message));
        }

        protected virtual void OnDeviceSubscriptionChanged(object sender, string oldSubscriptionId, string newSubscriptionId, INotification notification)
        {
            // Without a notification there is no Tag to read, so the event is ignored entirely,
            // including any database update.
            if (sender == null || notification == null)
                return;

            // The message index travels as a boxed int in Tag; any other tag, such as null, the
            // string "7" or a boxed long, makes as int? yield null, and the log shows Unknown.
            int? messageIndex = notification.Tag as int?;
            string tagValue = messageIndex.HasValue ? messageIndex.ToString() : "Unknown";

            this.Logger.LogWarn(sender.GetType().ToString(), string.Format("Device subscription changed. Message Index: {2} | Old Subscription ID: {0} | New Subscription ID: {1}", oldSubscriptionId, newSubscriptionId, tagValue));

            // The database write is wrapped so that a failure is logged and goes no further than
            // this handler.
            if (this.UpdateChangedSubscriptions)
            {
                try
                {
                    Evtaria.DataAccess.EA.Media.MediaDataManager.UpdatePushAddress(oldSubscriptionId, newSubscriptionId);

                    this.Logger.LogWarn(sender.GetType().ToString(), "Changed address updated in the database.");
                }
                catch (Exception exc)
                {
                    this.Logger.LogError(
                        sender.GetType().ToString(),
                        string.Format("Unexpected error while updating changed address in the database. Exception: {0}", this.Logger.FormatExceptionLogString(exc))
                    );
                }
            }
        }
        
        protected virtual void OnDeviceSubscriptionExpired(object sender, string expiredSubscriptionId, DateTime expirationDateUtc, INotification notification)
        {
            if (sender == null || notification == null)
                return;

            int? messageIndex = notification.Tag as int?;
            string tagValue = messageIndex.HasValue ? messageIndex.ToString() : "Unknown";

            this.Logger.LogWarn(sender.GetType().ToString(), string.Format("Device subscription expired. Message Index: {2} | Subscription ID: {0} | Date: {1}", expiredSubscriptionId, expirationDateUtc, tagValue));

            // As with changed subscriptions, the delete happens only when the flag is set, and any
            // exception is logged and kept inside this handler.
            if (this.UpdateChangedSubscriptions)
            {
                try
                {
                    Evtaria.DataAccess.EA.Media.MediaDataManager.DeletePushAddress(expiredSubscriptionId);

                    this.Logger.LogWarn(sender.GetType().ToString(), "Expired address deleted from the database.");
                }
                catch (Exception exc)
                {
                    this.Logger.LogError(
                        sender.GetType().ToString(),
                        string.Format("Unexpected error while deleting expired address from the database. Exception: {0}", this.Logger.FormatExceptionLogString(exc))
                    );
                }
            }
        }

        protected virtual void OnNotificationFailed(object sender, INotification notification, Exception error)
        {
            if (sender == null || notification == null)
                return;

            int? messageIndex = notification.Tag as int?;

            // Without an int Tag there is no index to report, so the failure is logged and
            // HandlePushResult is not called. Raw Windows notifications, matched by type name, get
            // only a debug entry.
            if (messageIndex == null)
            {
                if (notification.GetType().Name == "WindowsRawNotification")
                {
                    this.Logger.LogDebug("Windows raw notification failed.");
                }

                else
                    this.Logger.LogWarn(sender.GetType().ToString(), "Notification with unknown message index failed.");

                return;
            }

            string log = null;
            string errorDescription = null;

            if (error != null)
            {
                WindowsNotificationSendFailureException windowsError = error as WindowsNotificationSendFailureException;

                // Windows send failures can carry a status object, and only those that do get the
                // detailed message built from its HTTP status and optional error description.
                if (windowsError != null && windowsError.NotificationStatus != null)
                {
                    WindowsNotificationStatus status = windowsError.NotificationStatus;
                    StringBuilder sb = new StringBuilder();

                    sb.AppendLine(string.Format("Notification failed. Message Index: {0} | Type: {1} | HTTP Status: {2}", messageIndex, notification.GetType().Name, status.HttpStatus));

                    if (!string.IsNullOrWhiteSpace(status.ErrorDescription))
                        sb.AppendLine(string.Format("Error Description: {0}", status.ErrorDescription));

                    // Captured before the debug trace is appended, so the result's Error holds the
                    // header and description lines while the log also gets the trace.
                    errorDescription = sb.ToString();

                    if (!string.IsNullOrWhiteSpace(status.DebugTrace))
                        sb.AppendLine(status.DebugTrace);

                    log = sb.ToString();
                }
                else
                    errorDescription = log = string.Format("Notification failed. Message Index: {0} | Type: {1} | Exception: {2}", messageIndex, notification.GetType().Name, this.Logger.FormatExceptionLogString(error));
            }
            else
                errorDescription = log = string.Format("Notification failed. Message Index: {0} | Type: {1} | Error: Unknown", messageIndex, notification.GetType().Name);


            this.Logger.LogError(sender.GetType().ToString(), log);

            // Every failure that reaches here has an index, so messageIndex.Value cannot throw;
            // for example, Tag 7 yields a result with MessageIndex 7, Success false and the chosen
            // description.
            this.HandlePushResult(new PushResult { MessageIndex = messageIndex.Value, Success = false, Error = errorDescription });
        }

        protected virtual void OnNotificationRequeue(object sender, NotificationRequeueEventArgs e)
        {
            if (sender == null || e == null || e.Notification == null)
                return;

            // Requeues are only logged and never produce a PushResult; the index is read only for
            // the log text.
            int? messageIndex = e.Notification.Tag as int?;
            string tagValue = messageIndex.HasValue ? messageIndex.ToString() : "Unknown";

            string log = e.RequeueCause == null ?
                            string.Format("Notification has been requeued. Message Index: {0} | Cause: Unknown Error", tagValue) :
                            string.Format("Notification has been requeued. Message Index: {0} | Cause: {1}", tagValue, this.Logger.FormatExceptionLogString(e.RequeueCause));


            this.Logger.LogWarn(sender.GetType().ToString(), log);
        }

        protected virtual void OnNotificationSent(object sender, INotification notification)
        {
            if (sender == null || notification == null)
                return;

            int? messageIndex = notification.Tag as int?;

            // Sent notifications without an int Tag are logged but not reported, mirroring the
            // failure handler.
            if (messageIndex == null)
            {
                this.Logger.LogWarn(sender.GetType().ToString(), string.Format("Notification with unknown message index sent. Type: {0}", notification.GetType().Name));
                return;
            }
            
            this.Logger.LogInfo(sender.GetType().ToString(), string.Format("Notification sent. Message Index: {0} | Type: {1}", messageIndex, notification.GetType().Name));

            // Success results carry no Error text.
            this.HandlePushResult(new PushResult { MessageIndex = messageIndex.Value, Success = true });
        }

        protected virtual void OnServiceException(object sender, Exception error)
        {
            // An event missing either its sender or its error is dropped without any log entry.
            if (sender == null || error == null)
                return;

            this.Logger.LogError(sender.GetType().ToString(), string.Format("Service Exception: {0}", this.Logger.FormatExceptionLogString(error)));
        }
    }
}
