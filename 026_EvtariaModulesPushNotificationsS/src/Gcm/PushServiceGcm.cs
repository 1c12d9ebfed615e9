/*
 * Sends Android push notifications through two PushSharp GCM brokers built from the fixed sender
 * ids, server keys and package names in the constants. OnStartService creates and starts both
 * brokers against NotificationUrl or the FCM endpoint constant, and wires their events to the base
 * class handlers. Push builds one notification per device token. It picks the second broker and a
 * pushInfo-wrapped JSON body when the user's profile has an app version, and the first broker with
 * a flat payload otherwise. True means queued and marked buffered; delivery results arrive later
 * through the broker events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Modules.PushNotifications.Data;
using Evtaria.Modules.PushNotifications.Json;
using Evtaria.Modules.PushNotifications.Protocols.GCM;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PushSharp.Google;

namespace Evtaria.Modules.PushNotifications.Services.Gcm
{
    public class PushServiceGcm : BaseServicePushSharp4
    {
        #region Constants

        private const string V1_AUTH_TOKEN = "YOUR_V1_FCM_SERVER_KEY";
        private const string V1_PACKAGE_NAME = null;
        private const string V1_SENDER_ID = null;
        private const string V2_AUTH_TOKEN = "YOUR_V2_FCM_SERVER_KEY";
        private const string V2_PACKAGE_NAME = "net.evtaria.eaapp.evtariaea";
        private const string V2_SENDER_ID = "YOUR_V2_SENDER_ID";
        private const string ENDPOINT_URL = "https://fcm.googleapis.com/fcm/send";

        #endregion

        #region Properties

        /// <summary>
        /// Broker for users without a recorded app version; it receives the flat payload from
        /// BuildJsonPayload.
        /// </summary>
        private GcmServiceBroker BrokerV1 { get; set; }

        /// <summary>
        /// Broker for users with an app version; it receives the pushInfo body from
        /// BuildJsonAndroidPushInfo.
        /// </summary>
        private GcmServiceBroker BrokerV2 { get; set; }

        /// <summary>
        /// The configured endpoint (AndroidNotificationUrl); when empty, FCM's.
        /// </summary>
        public string NotificationUrl { get; set; }

        #endregion

        #region Methods

        protected internal override void OnStartService()
        {
            try
            {
                Logger.LogInfo("Starting GCM push services...");
                // Both brokers read NotificationUrl when they are created, so it must be set
                // before Start, and later changes do not affect running brokers. If the first
                // broker throws, the second is never created and the error is only logged.
                BrokerV1 = CreateAndStartBroker(V1_SENDER_ID, V1_AUTH_TOKEN, V1_PACKAGE_NAME);
                BrokerV2 = CreateAndStartBroker(V2_SENDER_ID, V2_AUTH_TOKEN, V2_PACKAGE_NAME);
                Logger.LogInfo("GCM push services successfully started.");
            }
            catch (Exception exception)
            {
                Logger.LogErrorFormat("Error while starting GCM push services. Exception: {0}", Logger.FormatExceptionLogString(exception));
            }
        }

        protected internal override void OnStopService()
        {
            try
            {
                Logger.LogInfo("Stopping GCM push services...");
                StopBroker(BrokerV1);
                StopBroker(BrokerV2);
                Logger.LogInfo("GCM push services successfully stopped.");
            }
            catch (Exception exception)
            {
                Logger.LogErrorFormat("Error while stopping GCM push services. Exception: {0}", Logger.FormatExceptionLogString(exception));
            }
        }

        private GcmServiceBroker CreateAndStartBroker(string senderId, string authToken, string packageName)
        {
            Logger.LogDebugFormat("Sender ID: {0} | Authentication Token: {1} | Package Name: {2}");
            // TLS 1.0 through 1.3 are allowed, and a null or empty NotificationUrl falls back to
            // the endpoint constant.
            var gcmBroker = new GcmServiceBroker(new GcmConfiguration(senderId, authToken, packageName)
            {
                SslProtocols = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13,
                GcmUrl = string.IsNullOrEmpty(NotificationUrl) ? ENDPOINT_URL : NotificationUrl
            });
            gcmBroker.OnNotificationFailed += OnNotificationFailed;
            gcmBroker.OnNotificationSucceeded += OnNotificationSucceeded;
            gcmBroker.Start();
            Logger.LogInfo("GCM push service successfully started.");
            return gcmBroker;
        }

        private void StopBroker(GcmServiceBroker broker)
        {
            if (broker == null)
            {
                return;
            }
            broker.Stop();
            broker.OnNotificationFailed -= OnNotificationFailed;
            broker.OnNotificationSucceeded -= OnNotificationSucceeded;
        }

        public override bool Push(PushData pushData)
        {
            try
            {
                Logger.LogDebug("GCM PUSH START");
                if (pushData == null)
                {
                    Logger.LogWarn("Push data is NULL. No push message sent.");
                    return false;
                }
                // Unlike the iOS service, the unread count is looked up by user and ANDROID only,
                // with no media type, and it overwrites the caller's value.
                pushData.UnreadTicketCount = DataManager.GetUnreadPushCount(pushData.Username, "ANDROID");
                Logger.LogInfoFormat("MessageIndex: {0}", pushData.MessageIndex);
                Logger.LogDebugFormat("User: {0}", pushData.Username);
                Logger.LogDebugFormat("Subject: {0} | Message: {1}", pushData.MessageSubject, pushData.MessageText);
                Logger.LogDebugFormat("Unread alert count: {0}", pushData.UnreadTicketCount);
                Logger.LogDebugFormat("Registration ID: {0}", pushData.DeviceToken);
                // One registration id per notification; TimeToLive reuses the response delay, high
                // priority is requested, and the tag holds the message index for the base class
                // result handlers.
                var gcmNotification = new GcmNotification
                {
                    RegistrationIds = new List<string> { pushData.DeviceToken },
                    TimeToLive = pushData.ResponseDelay,
                    Tag = pushData.MessageIndex,
                    Priority = GcmNotificationPriority.High
                };
                Logger.LogDebugFormat("Registration IDs: {0}", string.Join(",", gcmNotification.RegistrationIds));
                var appVersion = (string) null;
                if (pushData.UserId.HasValue)
                {
                    appVersion = ProfileDataManager.GetAppVersion(pushData.UserId.Value, pushData.MediaTypeName, pushData.MediaTypeSiteName);
                }
                // A non-null app version from the profile selects BrokerV2 and the pushInfo body;
                // no user id or no version selects BrokerV1 and the flat payload. Either JSON
                // string is parsed back into a JObject for the Data field.
                if (appVersion != null)
                {
                    gcmNotification.Data = JObject.Parse(BuildJsonAndroidPushInfo(pushData));
                    BrokerV2.QueueNotification(gcmNotification);
                }
                else
                {
                    gcmNotification.Data = JObject.Parse(BuildJsonPayload(pushData));
                    BrokerV1.QueueNotification(gcmNotification);
                }
                if (pushData.MessageIndex > 0)
                {
                    HandlePushStatus(new PushStatus
                    {
                        MessageIndex = pushData.MessageIndex,
                        MessageStatus = "buffered"
                    });
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Unexpected error while sending GCM push notification. Exception: {0}", Logger.FormatExceptionLogString(ex));
            }
            finally
            {
                Logger.LogDebug("GCM PUSH END");
            }
            // Reached only after an exception, including a null broker when the service was never
            // started.
            return false;
        }

        private string BuildJsonAndroidPushInfo(PushData pushData)
        {
            // Passes the same 60 and 120 that the APNS service uses as title and message lengths;
            // wrapping in an anonymous type gives JSON with a single pushInfo property, with null
            // values omitted.
            var pushInfo = AndroidPushInfo.FromPushData(pushData, 60, 120);
            var paramters = new JSONParamters
            {
                EnableAnonymousTypes = true,
                SerializeNullValues = false
            };
            var json = JSON.Instance.ToJSON(new { pushInfo }, paramters);
            Logger.LogDebugFormat("JSON PushInfo: {0}", json);
            return json;
        }

        private string BuildJsonPayload(PushData pushData)
        {
            // Serialized directly without a wrapper, again dropping null values, and logged before
            // being returned for parsing in Push.
            var payloadData = GCMPayloadData.FromPushData(pushData, 60, 120);
            var paramters = new JSONParamters
            {
                EnableAnonymousTypes = true,
                SerializeNullValues = false
            };
            var json = JSON.Instance.ToJSON(payloadData, paramters);
            Logger.LogDebugFormat("JSON Payload: {0}", json);
            return json;
        }

        #endregion
    }
}
