using System;
using System.Collections.Generic;
using Evtaria.Models.Modules;
using Evtaria.Modules.Proxy;
using Evtaria.Modules.Proxy.Socks;
using Evtaria.Modules.PushNotifications.Protocols.GCM;
using Evtaria.Modules.PushNotifications.Services.Firebase.Http;
using Evtaria.Messaging.Proxy;
using Evtaria.Xml;
using FirebaseAdmin;
using FirebaseAdmin.Messaging;
using Newtonsoft.Json.Linq;

namespace Evtaria.Modules.PushNotifications.Services.Firebase
{
    /// <summary>
    /// Pushes to the iOS or Android app through Firebase Cloud Messaging, through the configured
    /// SOCKS proxy where one is set. Each send reports a status: "transmitted", or "failed" with
    /// the Firebase error codes.
    /// </summary>
    public class PushServiceFirebase : BasePushService
    {
        private readonly SubService m_subService;
        private readonly PushDevice m_pushDevice;
        private FirebaseApp m_app;
        private WebProxyLocal m_webProxy;

        public PushServiceFirebase(SubService subService, PushDevice pushDevice)
        {
            m_subService = subService;
            m_pushDevice = pushDevice;
        }

        public string FirebaseTokenServiceUrl { get; set; }

        public SocksSettings SocksSettings { get; set; }

        /// <summary>
        /// One Firebase app per sub service, named after it.
        /// </summary>
        public override void Start()
        {
            var httpClientFactory = new HttpClientFactoryProxySupport();
            if (SocksSettings != null && SocksSettings.UseProxy != ProxyType.None)
            {
                m_webProxy = WebProxyManager.CreateWebProxy(SocksSettings, Logger);
                m_webProxy.Listen();
                httpClientFactory.WebProxy = m_webProxy;
            }

            Logger.LogInfoFormat("Starting Firebase push service for {0} (token service: {1})...", m_pushDevice, FirebaseTokenServiceUrl);
            m_app = FirebaseApp.Create(new AppOptions { HttpClientFactory = httpClientFactory }, m_subService.ServiceID.ToString());
        }

        public override void Stop()
        {
            m_app?.Delete();
            m_app = null;
            m_webProxy?.Close();
            m_webProxy = null;
        }

        public override bool IsValidMessage(CXMLMessage xmlMessage)
        {
            return base.IsValidMessage(xmlMessage) && !string.IsNullOrWhiteSpace(xmlMessage.GetNodeValue("mm_message/mm_header/@to"));
        }

        public override bool Push(PushData pushData)
        {
            if (pushData == null)
                return false;

            var data = new Dictionary<string, string>();
            foreach (var property in JObject.FromObject(GCMPayloadData.FromPushData(pushData, MAX_SUBJECT_LENGTH, MAX_TEXT_LENGTH)).Properties())
            {
                if (property.Value.Type != JTokenType.Null)
                    data[property.Name] = property.Value.ToString();
            }

            var message = new Message
            {
                Token = pushData.DeviceToken,
                Data = data,
                Notification = new Notification
                {
                    Title = TextHelper.ToMaxLengthString(pushData.MessageSubject, MAX_SUBJECT_LENGTH, true),
                    Body = TextHelper.ToMaxLengthString(pushData.MessageText, MAX_TEXT_LENGTH, true)
                }
            };

            try
            {
                string strMessageId = FirebaseMessaging.GetMessaging(m_app).SendAsync(message).Result;
                Logger.LogInfoFormat("Firebase message {0} sent for message index {1}.", strMessageId, pushData.MessageIndex);
                HandlePushStatus(new PushStatusFirebase(pushData) { MessageStatus = "transmitted" });
                return true;
            }
            catch (Exception ex)
            {
                var firebaseException = (ex as AggregateException)?.InnerException as FirebaseException ?? ex as FirebaseException;
                if (firebaseException == null)
                    throw;

                var status = new PushStatusFirebase(pushData, firebaseException) { MessageStatus = "failed" };
                Logger.LogErrorFormat("Firebase push failed for message index {0}. {1}", pushData.MessageIndex, status.ErrorCodesToString());
                HandlePushStatus(status);
                return false;
            }
        }
    }
}
