/*
 * Shared base for PushSharp-driven push services. Start and Stop are sealed and only call the
 * OnStartService and OnStopService hooks, which subclasses override to build and tear down their
 * brokers. Subclasses attach OnNotificationSucceeded and OnNotificationFailed to broker events.
 * Both read the notification tag as a message index and report a PushResult through
 * HandlePushResult, while untagged notifications are only logged; neither handler lets an
 * exception escape.
 */
using System;
using System.Linq;
using PushSharp.Core;

namespace Evtaria.Modules.PushNotifications.Services
{
    public abstract class BaseServicePushSharp4 : BasePushService
    {
        #region Properties

        protected internal bool UpdateChangedSubscriptions { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Sealed so every subclass starts through OnStartService; the base hook itself does
        /// nothing.
        /// </summary>
        public sealed override void Start()
        {
            OnStartService();
        }

        public sealed override void Stop()
        {
            OnStopService();
        }

        protected internal virtual void OnStartService()
        {
        }

        protected internal virtual void OnStopService()
        {
        }

        protected virtual void OnNotificationFailed(INotification notification, AggregateException exception)
        {
            try
            {
                Logger.LogDebug("ON NOTIFICATION FAILED START");
                // The tag is set from the message index when queueing; a tag that is not a boxed
                // int gives null, so only a generic error is logged and no PushResult is sent.
                var index = notification.Tag as int?;
                if (index != null)
                {
                    Logger.LogErrorFormat("Error while sending notification message with index {0}.", index.Value);
                    var errorMessage = (string) null;
                    // Only inner exceptions with a non-blank message count: none gives a generic
                    // text, one gives a single-error text, and two or more are joined with " | ".
                    // With a null exception the failure is still reported, with a null
                    // ResponseMessage.
                    if ((exception != null) && (exception.InnerExceptions != null))
                    {
                        var nonEmptyExceptions = exception.InnerExceptions.Where(x => !string.IsNullOrWhiteSpace(x.Message));
                        switch (nonEmptyExceptions.Count())
                        {
                            case 0:
                                errorMessage = "An unknown error occurred while sending the notification.";
                                break;
                            case 1:
                                errorMessage = string.Format("An error occurred while sending the notification. | {0}", exception.InnerExceptions[0].Message);
                                break;
                            default:
                                errorMessage = string.Format("Multiple errors occurred while sending the notification. | {0}", string.Join(" | ", nonEmptyExceptions.Select(x => x.Message)));
                                break;
                        }
                    }
                    HandlePushResult(new PushResult
                    {
                        MessageIndex = index.Value,
                        Success = false,
                        ResponseMessage = errorMessage
                    });
                }
                else
                {
                    Logger.LogError("Error while sending a notification message.");
                }
                if (exception != null)
                {
                    Logger.LogError("Handling exception(s)...");
                    // Handle passes each inner exception to HandleNotificationException; because
                    // that returns true every time, nothing is rethrown.
                    exception.Handle(HandleNotificationException);
                }
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Unexpected error while handling notification failure. Exception: {0}", Logger.FormatExceptionLogString(ex));
            }
            finally
            {
                Logger.LogDebug("ON NOTIFICATION FAILED END");
            }
        }

        protected virtual void OnNotificationSucceeded(INotification notification)
        {
            try
            {
                Logger.LogDebug("ON NOTIFICATION SUCCEEDED START");
                // Notifications with an int tag are reported as successful; all others are only
                // logged.
                var index = notification.Tag as int?;
                if (index != null)
                {
                    Logger.LogInfoFormat("Notification message with index {0} successfully sent.", index);
                    HandlePushResult(new PushResult
                    {
                        MessageIndex = index.Value,
                        Success = true
                    });
                }
                else
                {
                    Logger.LogInfo("Notification successfully sent...");
                }
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Unexpected error while handling notification success. Exception: {0}", Logger.FormatExceptionLogString(ex));
            }
            finally
            {
                Logger.LogDebug("ON NOTIFICATION SUCCEEDED END");
            }
        }

        /// <summary>
        /// Logs one inner exception of a failed notification and counts it as handled.
        /// </summary>
        protected virtual bool HandleNotificationException(Exception exception)
        {
            Logger.LogErrorFormat("Notification exception: {0}", Logger.FormatExceptionLogString(exception));
            return true;
        }

        #endregion
    }
}
