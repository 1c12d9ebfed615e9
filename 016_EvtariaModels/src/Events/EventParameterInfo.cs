/*
 * Serializable definition of one event parameter belonging to a provider: name, display name,
 * XPath expression, description, option flags and a separate Path string.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.Events
{
    [Serializable]
    [DataContract]
    public class EventParameterInfo
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int ProviderID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        /// <summary>
        /// XPath and Path are independent members; nothing here derives one from the other.
        /// </summary>
        [DataMember]
        public string XPath { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public EventParameterOptions Options { get; set; }

        [DataMember]
        public string Path { get; set; }
    }
}
