/*
 * Settings and status of a REST API client. Each instance creates its own EventProviderInfo of
 * type RestAPIEventProvider with no options, and Name reads and writes through to that provider.
 */
using System;
using System.Collections.Generic;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models.Events;

namespace Evtaria.Models.RestAPI
{
    public class RestAPIClientInfo
    {
        public int ID { get; set; }
        public bool Active { get; set; }
        public string APIKey { get; set; }
        public RestAPIClientOptions Options { get; set; }

        public string Name
        {
            get { return EventProvider.Name; }
            // Writes both the provider's Name and DisplayName, so they match afterwards. If
            // EventProvider has been set to null, the getter and setter throw
            // NullReferenceException.
            set { EventProvider.Name = value; EventProvider.DisplayName = value; }
        }

        public int ModuleId { get; set; }
        public int ModuleServiceId { get; set; }
        public Guid? OutboundWebhookServiceID { get; set; }
        public string Status { get; set; }
        public int StatusCode { get; set; }
        public int ErrorCode { get; set; }
        public string StatusDescription { get; set; }
        public string StatusDescriptionDE { get; set; }
        public EventProviderInfo EventProvider { get; set; } = new EventProviderInfo { Type = EventProviderTypes.RestAPIEventProvider, Options = EventProviderOptions.None };
        public DateTime LastModified { get; set; } = DateTime.UtcNow;

        public List<RestAPIEventParameterInfo> EventParameters { get; set; } = new List<RestAPIEventParameterInfo>();
        /// <summary>
        /// A new GUID is made for every instance, so each freshly constructed client has a distinct
        /// ServiceID until one is assigned.
        /// </summary>
        public Guid ServiceID { get; set; } = Guid.NewGuid();
        public DateTime LastStatusUpdate { get; set; } = DateTime.UtcNow;
    }
}
