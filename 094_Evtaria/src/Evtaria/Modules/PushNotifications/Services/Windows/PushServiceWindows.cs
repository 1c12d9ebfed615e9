using System;
using Evtaria.Models.Mobile.Push;
using Evtaria.Modules.PushNotifications.Data;
using Evtaria.Xml;
using Newtonsoft.Json;
using PushSharpOld.Windows;

namespace Evtaria.Modules.PushNotifications.Services.Windows
{
    /// <summary>
    /// Pushes to the Windows app through WNS: the device token is the app's channel URI, and the
    /// alert or duty reminder goes to it as a raw notification whose content the app reads as
    /// JSON. The broker reports each result under the message index in the Tag.
    /// </summary>
    public class PushServiceWindows : BasePushBrokerService
    {
        private const string PACKAGE_NAME = "YOUR_WNS_PACKAGE_NAME";
        private const string PACKAGE_SECURITY_IDENTIFIER = "YOUR_WNS_PACKAGE_SID";
        private const string CLIENT_SECRET = "YOUR_WNS_CLIENT_SECRET";

        internal protected override void OnStartService()
        {
            this.Broker.RegisterWindowsService(new WindowsPushChannelSettings(PACKAGE_NAME, PACKAGE_SECURITY_IDENTIFIER, CLIENT_SECRET));
        }

        /// <summary>
        /// The header's "to" must be an absolute http(s) URI, the channel the app registered.
        /// </summary>
        public override bool IsValidMessage(CXMLMessage xmlMessage)
        {
            if (!base.IsValidMessage(xmlMessage))
                return false;

            Uri channelUri;
            return Uri.TryCreate(xmlMessage.GetNodeValue("mm_message/mm_header/@to"), UriKind.Absolute, out channelUri)
                && (channelUri.Scheme == Uri.UriSchemeHttp || channelUri.Scheme == Uri.UriSchemeHttps);
        }

        public override bool Push(PushData pushData)
        {
            if (pushData == null)
                return false;

            pushData.UnreadTicketCount = DataManager.GetUnreadPushCount(pushData.Username, "WP");

            WindowsPush payload;
            if (pushData.IsDutyReminder)
            {
                payload = new WindowsDutyReminderPush
                {
                    IsDutyReminder = true,
                    MessageText = pushData.MessageText,
                    DutyReminderTime = pushData.DutyReminderTime
                };
            }
            else
            {
                payload = new WindowsAlertPush
                {
                    MessageText = TextHelper.ToMaxLengthString(pushData.MessageText, MAX_TEXT_LENGTH, true),
                    MessageSubject = TextHelper.ToMaxLengthString(pushData.MessageSubject, MAX_SUBJECT_LENGTH, true),
                    MessageIndex = pushData.MessageIndex,
                    AlertId = pushData.TicketId,
                    AlertCount = pushData.UnreadTicketCount,
                    Severity = pushData.Severity
                };
            }

            string strContent = JsonConvert.SerializeObject(payload);
            this.Logger.LogDebugFormat("Channel: {0} | Content: {1}", pushData.DeviceToken, strContent);

            this.Broker.QueueNotification(new WindowsRawNotification
            {
                ChannelUri = pushData.DeviceToken,
                RawContent = strContent,
                Tag = pushData.MessageIndex
            });

            return true;
        }
    }
}
