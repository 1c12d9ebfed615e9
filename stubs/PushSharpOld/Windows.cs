// Stands in for PushSharpOld's Windows (WNS) service: a raw notification is posted to the device's
// channel URI as WNS takes it (X-WNS-Type: wns/raw), and a reply other than 200 fails it with the
// status and the X-WNS-* headers. A plain stand-in for the sign-in: the OAuth token from the
// Windows sign-in service can't be had here, so no Authorization header is sent.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using PushSharpOld.Core;

namespace PushSharpOld.Windows
{
    public class ToastAudio
    {
    }

    public class WindowsPushChannelSettings
    {
        public WindowsPushChannelSettings(string packageName, string packageSecurityIdentifier, string clientSecret)
        {
            PackageName = packageName;
            PackageSecurityIdentifier = packageSecurityIdentifier;
            ClientSecret = clientSecret;
        }

        public string PackageName { get; private set; }

        public string PackageSecurityIdentifier { get; private set; }

        public string ClientSecret { get; private set; }
    }

    public class WindowsRawNotification : Notification
    {
        public string ChannelUri { get; set; }

        public string RawContent { get; set; }
    }

    public class WindowsNotificationStatus
    {
        public HttpStatusCode HttpStatus { get; set; }

        public string ErrorDescription { get; set; }

        public string DebugTrace { get; set; }
    }

    public class WindowsNotificationSendFailureException : Exception
    {
        public WindowsNotificationSendFailureException(WindowsNotificationStatus status)
            : base(string.Format("WNS answered {0}", status.HttpStatus))
        {
            NotificationStatus = status;
        }

        public WindowsNotificationStatus NotificationStatus { get; private set; }
    }

    public class WindowsPushService : IPushService
    {
        public WindowsPushService(WindowsPushChannelSettings settings)
        {
            Settings = settings;
        }

        public WindowsPushChannelSettings Settings { get; private set; }

        public void Send(INotification notification)
        {
            var raw = (WindowsRawNotification)notification;
            using (var client = new HttpClient())
            {
                var request = new HttpRequestMessage(HttpMethod.Post, raw.ChannelUri)
                {
                    Content = new ByteArrayContent(Encoding.UTF8.GetBytes(raw.RawContent ?? string.Empty))
                };
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/octet-stream");
                request.Headers.TryAddWithoutValidation("X-WNS-Type", "wns/raw");
                var response = client.SendAsync(request).Result;
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WindowsNotificationSendFailureException(new WindowsNotificationStatus
                    {
                        HttpStatus = response.StatusCode,
                        ErrorDescription = Header(response, "X-WNS-Error-Description"),
                        DebugTrace = Header(response, "X-WNS-Debug-Trace")
                    });
                }
            }
        }

        private static string Header(HttpResponseMessage response, string name)
        {
            return response.Headers.Contains(name) ? response.Headers.GetValues(name).FirstOrDefault() : null;
        }
    }

    public static class PushBrokerExtensions
    {
        public static void RegisterWindowsService(this PushBroker broker, WindowsPushChannelSettings channelSettings)
        {
            broker.RegisterService<WindowsRawNotification>(new WindowsPushService(channelSettings));
        }
    }
}
