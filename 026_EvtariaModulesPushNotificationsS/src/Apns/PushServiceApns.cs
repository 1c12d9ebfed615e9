/*
 * Sends iOS push notifications through two PushSharp APNS brokers, one per app generation, each
 * with its own certificate and environment. OnStartService builds and starts both brokers and
 * wires their success and failure events to the base class handlers, so Start must run before
 * Push, or the queue call hits a null broker and Push returns false. Push turns a PushData into a
 * JSON payload with alert text, badge, category and a per-user sound. It queues the payload on the
 * second broker when the user's profile has an app version, and on the first otherwise. Queueing
 * only marks the message buffered; the final outcome arrives later through the broker events.
 */
using System;
using System.Security.Authentication;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.Settings;
using Evtaria.Modules.PushNotifications.Data;
using Evtaria.Modules.PushNotifications.Protocols.Apns;
using Evtaria.Xml;
using PushSharp.Apple;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Evtaria.Models.Common;

namespace Evtaria.Modules.PushNotifications.Services.Apns
{
    public class PushServiceApns : BaseServicePushSharp4
    {
        #region Constants

        /// <summary>
        /// Category header values: duty reminders always get the duty category, and alerts get the
        /// acknowledge/decline category only when the push can be acknowledged, otherwise the
        /// no-action one.
        /// </summary>
        private const string WORKFLOW_ACK_DECLINE_ALERT = "WORKFLOW_ACK_DECLINE_ALERT";
        private const string WORKFLOW_DUTY_REMINDER = "WORKFLOW_DUTY_REMINDER";
        private const string WORKFLOW_NO_ACTION_ALERT = "WORKFLOW_NO_ACTION_ALERT";

        #endregion

        #region Properties

        /// <summary>
        /// Broker for users with no recorded app version; it stays null until OnStartService
        /// creates it, and StopBroker tolerates that.
        /// </summary>
        private ApnsServiceBroker BrokerV1 { get; set; }

        /// <summary>
        /// Broker for users whose profile returns an app version; if its creation throws during
        /// start, it stays null while BrokerV1 may already be running.
        /// </summary>
        private ApnsServiceBroker BrokerV2 { get; set; }

        private PushServiceApnsSettings Settings { get; set; }

        #endregion

        #region Constructor

        public PushServiceApns(PushServiceApnsSettings settings)
            : base()
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            
            Settings = settings;
        }

        #endregion

        #region Service Start & Stop

        protected internal override void OnStartService()
        {
            try
            {
                Logger.LogInfo("Starting APNS push services...");
                // Both brokers share the password from Settings; if the first call throws, the
                // second broker is never created, and the error is only logged below, so start
                // failures never reach the caller.
                BrokerV1 = CreateAndStartBroker(Settings.CertificatePathV1, Settings.ServerEnvironmentV1);
                BrokerV2 = CreateAndStartBroker(Settings.CertificatePathV2, Settings.ServerEnvironmentV2);
                Logger.LogInfo("APNS push services successfully started.");
            }
            catch (Exception exception)
            {
                Logger.LogErrorFormat("Error while starting APNS push services. Exception: {0}", Logger.FormatExceptionLogString(exception));
            }
        }

        protected internal override void OnStopService()
        {
            try
            {
                Logger.LogInfo("Stopping APNS push services...");
                StopBroker(BrokerV1);
                StopBroker(BrokerV2);
                Logger.LogInfo("APNS push services successfully stopped.");
            }
            catch (Exception exception)
            {
                Logger.LogErrorFormat("Error while stopping APNS push services. Exception: {0}", Logger.FormatExceptionLogString(exception));
            }
        }

        private ApnsServiceBroker CreateAndStartBroker(string certificatePath, int serverEnvironment)
        {
            Logger.LogDebugFormat("Environment: {0} | Certificate Path: {1}", serverEnvironment, certificatePath);
            // Only 0 selects the sandbox; any other value, e.g. 1 or -1, selects production.
            var apnsServerEnvironment = (serverEnvironment == 0)
                ? ApnsConfiguration.ApnsServerEnvironment.Sandbox
                : ApnsConfiguration.ApnsServerEnvironment.Production;
            // The certificate path and the shared password go into PushSharp's configuration,
            // which allows TLS 1.0 through 1.3 for the connection.
            var apnsBroker = new ApnsServiceBroker(
               new ApnsConfiguration(apnsServerEnvironment, certificatePath, Settings.CertificatePassword, false)
                {
                    SslProtocols = SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12 | SslProtocols.Tls13
                }
            );
            // Handlers are attached before Start so results raised by the running broker reach the
            // base class, which matches them to messages by the notification tag.
            apnsBroker.OnNotificationFailed += OnNotificationFailed;
            apnsBroker.OnNotificationSucceeded += OnNotificationSucceeded;
            apnsBroker.Start();
            return apnsBroker;
        }

        private void StopBroker(ApnsServiceBroker broker)
        {
            if (broker == null)
            {
                return;
            }
            broker.Stop();
            // Stop runs while the handlers are still attached; detaching afterwards keeps the
            // stopped broker from calling back into this service.
            broker.OnNotificationFailed -= OnNotificationFailed;
            broker.OnNotificationSucceeded -= OnNotificationSucceeded;
        }

        #endregion

        #region Validate Xml Message

        public override bool IsValidMessage(CXMLMessage xmlMessage)
        {
            if (xmlMessage == null)
            {
                return false;
            }
            // The device token comes from the to attribute of the message header; only exactly 64
            // characters pass, so a 63- or 65-character token or a missing attribute is rejected.
            var deviceToken = xmlMessage.GetNodeValue("mm_message/mm_header/@to");
            return (deviceToken != null) && (deviceToken.Length == 64);
        }

        #endregion

        #region Push Functions

        /// <summary>
        /// Returns true once the notification is queued, not once it is delivered; any exception,
        /// including a null broker when the service was not started, is logged and yields false.
        /// </summary>
        public override bool Push(PushData pushData)
        {
            try
            {
                Logger.LogDebug("APNS PUSH START");
                if (pushData == null)
                {
                    Logger.LogWarn("Push data is NULL. No push message sent.");
                    return false;
                }
                Logger.LogInfoFormat("Sending APNS push notification");
                Logger.LogInfoFormat("MessageIndex: {0}", pushData.MessageIndex);
                Logger.LogDebugFormat("Destination: {0}", pushData.DeviceToken);
                Logger.LogDebugFormat("User: {0}", pushData.Username);
                Logger.LogDebugFormat("Subject: {0} | Message: {1}", pushData.MessageSubject, pushData.MessageText);
                // The badge uses the stored unread count for this user on IOS and this media type,
                // overwriting whatever the caller set.
                pushData.UnreadTicketCount = DataManager.GetUnreadPushCount(pushData.Username, "IOS", pushData.MediaType);
                Logger.LogDebugFormat("Unread alert count: {0}", pushData.UnreadTicketCount);
                var payload = (ApnsPayload) null;
                // A TICKET_DELETED push that still carries a ticket id is sent with type 1; every
                // other push sends its own enum value, so a deleted push with TicketId 0 keeps
                // TICKET_DELETED's value.
                var pushType = ((pushData.PushType == PushTypes.TICKET_DELETED) && (pushData.TicketId != 0))
                    ? 1
                    : (int) pushData.PushType;
                Logger.LogDebugFormat("Push Type: {0}", pushType);
                // Duty reminders carry the message text alone, with ContentAvailable 0 and no
                // badge set; alerts instead get a title line, a body line, ContentAvailable 1 and
                // the unread count as badge.
                if (pushData.IsDutyReminder)
                {
                    Logger.LogDebug("Creating duty reminder push payload...");
                    payload = new ApnsPayloadDutyReminder
                    {
                        Headers = new ApnsHeaders
                        {
                            Alert = pushData.MessageText,
                            ContentAvailable = 0,
                            Category = WORKFLOW_DUTY_REMINDER
                        },
                        DutyReminderTime = pushData.DutyReminderTime,
                        IsDutyReminder = pushData.IsDutyReminder,
                        Type = pushType
                    };
                }
                else
                {
                    Logger.LogDebug("Creating alert push payload...");
                    // The title falls back to the message text when the subject is blank, so a
                    // subject-less alert shows the text on both lines, limited by TextHelper to 60
                    // and 120 characters.
                    var title = TextHelper.ToMaxLengthString((!string.IsNullOrWhiteSpace(pushData.MessageSubject) ? pushData.MessageSubject : pushData.MessageText), 60, true);
                    var message = TextHelper.ToMaxLengthString(pushData.MessageText, 120, true);
                    var payloadAlert = new ApnsPayloadAlert
                    {
                        Headers = new ApnsHeaders
                        {
                            Alert = string.Format("{0}\n{1}", title, message),
                            ContentAvailable = 1,
                            Badge = pushData.UnreadTicketCount,
                            Category = pushData.CanBeAcknowledged ? WORKFLOW_ACK_DECLINE_ALERT : WORKFLOW_NO_ACTION_ALERT
                        },
                        Severity = pushData.Severity,
                        MessageIndex = pushData.MessageIndex,
                        AlertId = pushData.TicketId,
                        IsAlert = pushData.IsTicket,
                        Type = pushType
                    };
                    // Next destination fields are filled only when a next destination with a user
                    // exists; its TimeOut is sent as text.
                    if (pushData.NextAlertDestination?.User != null)
                    {
                        payloadAlert.NextDestinationName = pushData.NextAlertDestination.User.Name;
                        payloadAlert.NextDestinationTime = pushData.NextAlertDestination.TimeOut.ToString();
                    }
                    payload = payloadAlert;
                }
                // Without a user id or stored iOS mobile settings, the sound stays "default" with
                // no extension; otherwise it becomes a ringtone name plus .aiff.
                var sound = "default";
                if (pushData.UserId.HasValue)
                {
                    var userMobileSetting = SettingsDataManager.GetUserMobileSettingsByDeviceType(pushData.UserId.Value, DeviceTypes.iOS.ToString());
                    if (userMobileSetting != null)
                    {
                        if (pushData.IsTicket && !pushData.IsDutyReminder)
                        {
                            // Severity 0, 1 and 2 pick the low, major and critical ringtones; any
                            // other severity, or a non-ticket push, keeps "default", which later
                            // becomes default.aiff.
                            switch (pushData.Severity)
                            {
                                case 0:
                                    sound = userMobileSetting.LowRingtone;
                                    break;
                                case 1:
                                    sound = userMobileSetting.MajorRingtone;
                                    break;
                                case 2:
                                    sound = userMobileSetting.CriticalRingtone;
                                    break;
                            }
                        }
                        // Duty reminders always use their own ringtone and never get the ascending
                        // suffix.
                        if (pushData.IsDutyReminder)
                        {
                            sound = userMobileSetting.DutyReminderRingtone;
                        }
                        // Example: critical severity with CriticalRingtone Siren and ascending
                        // enabled gives Siren_Asc.aiff; a ringtone of None skips the suffix and
                        // becomes None.aiff.
                        if (userMobileSetting.AscendingAlertRingtone && !pushData.IsDutyReminder && (sound != "None"))
                        {
                            sound += "_Asc";
                        }
                        sound += ".aiff";
                    }
                }
                Logger.LogDebugFormat("Push Sound: {0}", sound);
                payload.Headers.Sound = sound;
                Logger.LogDebug("Creating push notification...");
                // The tag carries the message index so the base class handlers can report this
                // message's result; the payload is converted to JSON only here, after the sound
                // was set.
                var pushNotification = new ApnsNotification
                {
                    DeviceToken = pushData.DeviceToken,
                    Payload = JObject.FromObject(payload),
                    Tag = pushData.MessageIndex
                };
                Logger.LogDebugFormat("Device Token: {0} | Payload: {1}", pushNotification.DeviceToken, JsonConvert.SerializeObject(pushNotification.Payload));
                var appVersion = (string) null;
                if (pushData.UserId.HasValue)
                {
                    appVersion = ProfileDataManager.GetAppVersion(pushData.UserId.Value, pushData.MediaTypeName, pushData.MediaTypeSiteName);
                }
                // A non-null app version from the profile routes to BrokerV2; no user id or no
                // version falls back to BrokerV1.
                if (appVersion != null)
                {
                    Logger.LogDebug("Qeueing App 2 notification...");
                    BrokerV2.QueueNotification(pushNotification);
                }
                else
                {
                    Logger.LogDebug("Qeueing App 1 notification...");
                    BrokerV1.QueueNotification(pushNotification);
                }
                // Only positive message indexes are reported as buffered; an index of 0 or below
                // is sent without any status update.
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
                Logger.LogErrorFormat("Unexpected error while sending APNS push notification. Exception: {0}", Logger.FormatExceptionLogString(ex));
            }
            finally
            {
                Logger.LogDebug("APNS PUSH END");
            }
            return false;
        }

        #endregion
    }
}
