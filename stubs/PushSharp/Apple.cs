// Stands in for PushSharp 4's Apple (APNs) service. A plain stand-in: the APNs gateway is reached
// over TLS with a client certificate from Apple, which can't be had here, so the configuration
// checks its certificate file and every queued notification fails with the gateway unreachable.
using System;
using System.IO;
using System.Security.Authentication;
using Newtonsoft.Json.Linq;
using PushSharp.Core;

namespace PushSharp.Apple
{
    public class ApnsConfiguration
    {
        public enum ApnsServerEnvironment
        {
            Sandbox,
            Production
        }

        public ApnsConfiguration(ApnsServerEnvironment serverEnvironment, string certificateFile, string certificateFilePwd, bool validateIsApnsCertificate)
        {
            if (!File.Exists(certificateFile))
                throw new FileNotFoundException("APNs certificate not found.", certificateFile);

            ServerEnvironment = serverEnvironment;
        }

        public ApnsServerEnvironment ServerEnvironment { get; private set; }

        public SslProtocols SslProtocols { get; set; }
    }

    public class ApnsNotification : INotification
    {
        public string DeviceToken { get; set; }

        public JObject Payload { get; set; }

        public object Tag { get; set; }
    }

    public class ApnsServiceBroker : ServiceBroker<ApnsNotification>
    {
        private readonly ApnsConfiguration m_configuration;

        public ApnsServiceBroker(ApnsConfiguration configuration)
        {
            m_configuration = configuration;
        }

        protected override void Send(ApnsNotification notification)
        {
            throw new InvalidOperationException(string.Format("The APNs {0} gateway can't be reached from here.", m_configuration.ServerEnvironment));
        }
    }
}
