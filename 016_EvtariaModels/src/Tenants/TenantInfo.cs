using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.Tenants
{
    [Serializable]
    [DataContract]
    public class TenantInfo
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public TenantTypes Type { get; set; }

        [DataMember]
        public TenantOptions Options { get; set; }

        /// <summary>
        /// The initializer covers constructed instances only. DataContract deserialization skips
        /// it, so a missing Enabled member reads as false.
        /// </summary>
        [DataMember]
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Null when no creator is recorded.
        /// </summary>
        [DataMember]
        public int? CreatedBy { get; set; }
    }
}
