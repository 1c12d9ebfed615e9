/*
 * Serializable description of an event provider. It holds the service id, names, type and option
 * flags, owning user, response and client addresses, license name, image URL, creation time and
 * the provider's event parameters.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.Models.Events
{
    [Serializable]
    [DataContract]
    public class EventProviderInfo
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string ServiceID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public EventProviderTypes Type { get; set; }

        [DataMember]
        public EventProviderOptions Options { get; set; }

        [DataMember]
        public int? UserId { get; set; }

        [DataMember]
        public string ResponseAddress { get; set; }

        [DataMember]
        public string LicenseName { get; set; }

        [DataMember]
        public string ClientAddress { get; set; }

        [DataMember]
        public string ImageUrl { get; set; }

        /// <summary>
        /// The initializer runs only through constructors. DataContractSerializer does not call
        /// constructors when deserializing, so this default applies to new objects, not
        /// deserialized ones.
        /// </summary>
        [DataMember]
        public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// New instances start with an empty list, so callers can add items without a null check. A
        /// deserialized payload lacking this member leaves it null.
        /// </summary>
        [DataMember]
        public List<EventParameterInfo> EventParameters { get; set; } = new List<EventParameterInfo>();
    }
}
