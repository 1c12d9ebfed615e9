/*
 * Serializable event record with type, status, source and target service, timestamp and
 * identifiers. Parameters travel as a string dictionary, while ParameterCollection holds an
 * XmlEventParameterCollection that is excluded from the data contract, so it does not survive a
 * data-contract round trip.
 */
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Evtaria.Models.Events
{
    [Serializable]
    [DataContract]
    public class EAEvent
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public Dictionary<string, string> Parameters { get; set; }

        /// <summary>
        /// IgnoreDataMember affects only data-contract serialization. Under the [Serializable]
        /// binary path this property's backing field is still included.
        /// </summary>
        [IgnoreDataMember]
        public XmlEventParameterCollection ParameterCollection { get; set; }

        [DataMember]
        public string EventType { get; set; }

        [DataMember]
        public string StatusText { get; set; }

        [DataMember]
        public string Status { get; set; }

        [DataMember]
        public string ServiceFrom { get; set; }

        [DataMember]
        public string ServiceFromGuid { get; set; }

        [DataMember]
        public string ServiceTo { get; set; }

        [DataMember]
        public DateTime Timestamp { get; set; }

        // event information items
        [DataMember]
        public int EventID { get; set; }

        [DataMember]
        public int? EventProviderID { get; set; }

        [DataMember]
        public string ServerID { get; set; }

        [DataMember]
        public int? ReferenceID { get; set; }

        [DataMember]
        public string ExternalID { get; set; }
    }
}
