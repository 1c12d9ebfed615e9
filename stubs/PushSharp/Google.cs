// Stands in for PushSharp 4's Google (GCM/FCM legacy HTTP) service: each notification is posted as
// the legacy HTTP JSON request to the configured GcmUrl with the server key, and the reply's
// success/failure counts decide the outcome.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PushSharp.Core;

namespace PushSharp.Google
{
    public enum GcmNotificationPriority
    {
        Normal = 5,
        High = 10
    }

    public class GcmConfiguration
    {
        public GcmConfiguration(string senderId, string senderAuthToken, string applicationIdPackageName)
        {
            SenderID = senderId;
            SenderAuthToken = senderAuthToken;
            ApplicationIdPackageName = applicationIdPackageName;
            GcmUrl = "https://fcm.googleapis.com/fcm/send";
        }

        public string SenderID { get; private set; }

        public string SenderAuthToken { get; private set; }

        public string ApplicationIdPackageName { get; private set; }

        public string GcmUrl { get; set; }

        public SecurityProtocolType SslProtocols { get; set; }
    }

    public class GcmNotification : INotification
    {
        public List<string> RegistrationIds { get; set; } = new List<string>();

        public int? TimeToLive { get; set; }

        public GcmNotificationPriority? Priority { get; set; }

        public JObject Data { get; set; }

        public object Tag { get; set; }
    }

    public class GcmNotificationException : Exception
    {
        public GcmNotificationException(GcmNotification notification, string message) : base(message)
        {
            Notification = notification;
        }

        public GcmNotification Notification { get; private set; }
    }

    public class GcmServiceBroker : ServiceBroker<GcmNotification>
    {
        private readonly GcmConfiguration m_configuration;

        public GcmServiceBroker(GcmConfiguration configuration)
        {
            m_configuration = configuration;
        }

        protected override void Send(GcmNotification notification)
        {
            var body = new JObject { ["registration_ids"] = new JArray(notification.RegistrationIds.ToArray()) };
            if (notification.TimeToLive.HasValue)
                body["time_to_live"] = notification.TimeToLive.Value;
            if (notification.Priority.HasValue)
                body["priority"] = notification.Priority == GcmNotificationPriority.High ? "high" : "normal";
            if (notification.Data != null)
                body["data"] = notification.Data;
            if (m_configuration.ApplicationIdPackageName != null)
                body["restricted_package_name"] = m_configuration.ApplicationIdPackageName;

            using (var client = new HttpClient())
            {
                var request = new HttpRequestMessage(HttpMethod.Post, m_configuration.GcmUrl)
                {
                    Content = new StringContent(body.ToString(Formatting.None), Encoding.UTF8, "application/json")
                };
                request.Headers.TryAddWithoutValidation("Authorization", "key=" + m_configuration.SenderAuthToken);
                var response = client.SendAsync(request).Result;
                var text = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode)
                    throw new GcmNotificationException(notification, string.Format("GCM HTTP status {0}: {1}", (int)response.StatusCode, text));

                var reply = JObject.Parse(text);
                if ((int?)reply["failure"] > 0)
                    throw new GcmNotificationException(notification, (string)reply["results"]?[0]?["error"] ?? "GCM failure");
            }
        }
    }
}
