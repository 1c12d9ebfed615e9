#pragma warning disable SA1200 // Explicit using statements placed inside namespace

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Evtaria.Modules.HpConnector.Connectors.OM8.Reference;

#pragma warning restore SA1200

namespace Evtaria.Modules.HpConnector.Connectors.OM8
{
    /// <summary>
    /// The calls the OM8 connector makes on the incident web service: a client for its URL, the
    /// pull-mode subscription (subscribe, renew, pull, unsubscribe) and the incident operations.
    /// </summary>
    internal static class IncidentServiceManager
    {
        private const string ResourceUri = "http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident";
        private const string PullDeliveryMode = "http://schemas.dmtf.org/wbem/wsman/1/wsman/Pull";
        private const string FilterDialect = "http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/IncidentFilter";
        private const int MaxElements = 100;

        private static readonly XmlSerializer s_incidentSerializer = new XmlSerializer(typeof(Incident));
        private static readonly Dictionary<string, string> s_subscriptionIds = new Dictionary<string, string>();
        private static int s_nPollingInterval = 30000;

        private static attributableURI Resource => new attributableURI { Value = ResourceUri };
        private static attributableDuration Timeout => new attributableDuration { Value = XmlConvert.ToString(TimeSpan.FromMinutes(1)) };

        private static SelectorSetType IncidentSelector(string strIncidentId)
        {
            return new SelectorSetType { Selector = new[] { new SelectorType { Name = "IncidentID", Value = strIncidentId } } };
        }

        public static IncidentAccessClient CreateClient(string strServiceUrl, string strDomain, string strUser, string strPassword)
        {
            Uri uri = new Uri(strServiceUrl);
            // SOAP 1.2 with WS-Addressing, basic sign-in over HTTP(S)
            HttpTransportBindingElement transport = uri.Scheme == Uri.UriSchemeHttps ? new HttpsTransportBindingElement() : new HttpTransportBindingElement();
            transport.AuthenticationScheme = AuthenticationSchemes.Basic;
            transport.MaxReceivedMessageSize = int.MaxValue;
            var binding = new CustomBinding(new TextMessageEncodingBindingElement(MessageVersion.Soap12WSAddressingAugust2004, Encoding.UTF8), transport);
            // a pull waits up to one polling interval for incidents
            binding.SendTimeout = binding.ReceiveTimeout = TimeSpan.FromMilliseconds(s_nPollingInterval) + TimeSpan.FromMinutes(1);

            var client = new IncidentAccessClient(binding, new EndpointAddress(uri));
            client.ClientCredentials.UserName.UserName = string.IsNullOrEmpty(strDomain) ? strUser : strDomain + "\\" + strUser;
            client.ClientCredentials.UserName.Password = strPassword;
            return client;
        }

        public static void ReleaseClient(ref IncidentAccessClient client)
        {
            if (client == null)
                return;
            try
            {
                if (client.State == CommunicationState.Faulted)
                    client.Abort();
                else
                    client.Close();
            }
            catch (Exception)
            {
                client.Abort();
            }
            client = null;
        }

        public static void SynchPollingInterval(int nPollingInterval)
        {
            s_nPollingInterval = nPollingInterval;
        }

        public static EnumerationContextType Subscribe(IncidentAccessClient client, IncidentEventingFilter filter)
        {
            var subscribe = new Subscribe
            {
                Delivery = new DeliveryType { Mode = PullDeliveryMode },
                Filter = new FilterType { Dialect = FilterDialect, Item = filter }
            };
            SubscribeResponse response = client.SubscribeOp(Resource, Timeout, subscribe);
            lock (s_subscriptionIds)
            {
                s_subscriptionIds[response.EnumerationContext.Value] = response.SubscriptionManager?.ReferenceParameters?.Identifier;
            }
            return response.EnumerationContext;
        }

        private static string GetIdentifier(EnumerationContextType subscription)
        {
            lock (s_subscriptionIds)
            {
                string strIdentifier;
                return subscription != null && s_subscriptionIds.TryGetValue(subscription.Value, out strIdentifier) ? strIdentifier : null;
            }
        }

        public static void Renew(EnumerationContextType subscription, IncidentAccessClient client)
        {
            client.RenewOp(GetIdentifier(subscription), Resource, Timeout, new Renew());
        }

        public static void Unsubscribe(EnumerationContextType subscription, IncidentAccessClient client)
        {
            client.UnsubscribeOp(GetIdentifier(subscription), Resource, Timeout, new Unsubscribe());
            lock (s_subscriptionIds)
            {
                s_subscriptionIds.Remove(subscription.Value);
            }
        }

        /// <summary>
        /// Pulls the incidents that changed since the last pull; the service answers with the
        /// fault TimedOut when none changed within the polling interval.
        /// </summary>
        public static List<Incident> Pull(EnumerationContextType subscription, IncidentAccessClient client)
        {
            var pull = new Pull
            {
                EnumerationContext = subscription,
                MaxTime = XmlConvert.ToString(TimeSpan.FromMilliseconds(s_nPollingInterval)),
                MaxElements = MaxElements.ToString()
            };
            PullResponse response = client.PullOp(Resource, Timeout, pull);

            var listIncidents = new List<Incident>();
            if (response?.Items?.Any != null)
            {
                foreach (XmlElement item in response.Items.Any)
                {
                    using (var reader = new XmlNodeReader(item))
                    {
                        listIncidents.Add((Incident)s_incidentSerializer.Deserialize(reader));
                    }
                }
            }
            return listIncidents;
        }

        public static string AddAnnotation(string strIncidentId, string strText, IncidentAccessClient client)
        {
            return client.AddAnnotation(Resource, IncidentSelector(strIncidentId), Timeout, strText);
        }

        public static Annotation[] GetAnnotations(string strIncidentId, IncidentAccessClient client)
        {
            return client.GetAnnotations(Resource, IncidentSelector(strIncidentId), Timeout) ?? new Annotation[0];
        }

        public static void OwnMany(string[] incidentIds, IncidentAccessClient client)
        {
            client.OwnMany(Resource, Timeout, incidentIds);
        }

        public static void Close(string strIncidentId, IncidentAccessClient client)
        {
            client.Close(Resource, IncidentSelector(strIncidentId), Timeout);
        }
    }
}
