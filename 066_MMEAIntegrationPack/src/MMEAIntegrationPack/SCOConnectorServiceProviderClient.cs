/*
 * Holds the connection settings Orchestrator collects for the notifier and wraps the service call.
 * Initialize must run before NotifyEnterpriseAlert, because it creates the channel the latter
 * uses. BuildURI turns the Server and Port settings into an http address. NotifyEnterpriseAlert
 * turns any status other than SUCCESS into an exception.
 */
using System;
using System.ServiceModel;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evtaria.Modules.SCOConnector.ServiceProvider;

namespace MMEAIntegrationPack
{
    [ActivityData("EA Connection Settings")]
    public class SCOConnectorServiceProviderClient
    {
        /// <summary>
        /// This is null until Initialize runs.
        /// </summary>
        private INotifierService NotifierService { get; set; }

#region Inputs

        [ActivityInput("Server", Default = "localhost", Optional = false)]
        public string ServiceHost { get; set; }

        [ActivityInput("Port", Default = "59672", Optional = false)]
        public int ServicePort { get; set; }
 
#endregion

        private string BuildURI()
        {
            var builder = new UriBuilder(ServiceHost);
            // Scheme and port are always overwritten, so the address uses http and the Port
            // setting whatever the Server text holds.
            builder.Scheme = "http";
            builder.Host = ServiceHost;
            builder.Port = ServicePort;

            return builder.Uri.AbsoluteUri;
        }

        internal void Initialize()
       {
            try
            {
                // A basic HTTP binding is used with the built address; only the channel is kept,
                // not the factory.
                var channel = new ChannelFactory<INotifierService>(new BasicHttpBinding(), BuildURI());
                NotifierService = channel.CreateChannel();
            }
            catch
            {
                throw;
            }
        }

        internal void NotifyEnterpriseAlert(SCOMessage scorchMessage)
        {
            // The status starts as ERROR, so a call that throws, whose exception is swallowed
            // below, still ends in the ERROR fault.
            ScoActivityStatus status = ScoActivityStatus.ERROR;
            
            try
            {
                status = NotifierService.NotifyPerson(scorchMessage);

            }
            catch 
            { }

            // SUCCESS returns normally; WARNING and ERROR become FaultException, which
            // NotifierBase reports, logs and rethrows.
            switch (status)
            {
                case ScoActivityStatus.ERROR:
                    throw new FaultException("An error occurs at sending the notification to Enterprise Alert.");
                case ScoActivityStatus.WARNING:
                    throw new FaultException("This notification is marked as duplicate by Enterprise Alert.");
                default:
                    break;
            }
        }
    }
}
