using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.Tenants
{
    [Serializable]
    [DataContract]
    public class TenantInfo
    {
        /// <summary>
        /// The id standing for "public", an entity assignment without a tenant. Tenant ids start
        /// at 1, and -1 stands for all tenants, so 0 is free for it.
        /// </summary>
        public const int PublicTenant = 0;

        public TenantInfo()
        {
        }

        /// <summary>
        /// From a row of the older tenant table. TenantInfo holds no reference, so strReference
        /// is not kept.
        /// </summary>
        public TenantInfo(int nID, string strName, string strDescription, string strReference, int? nOptions)
        {
            ID = nID;
            Name = strName;
            Description = strDescription;
            Options = (TenantOptions)(nOptions ?? 0);
        }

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
