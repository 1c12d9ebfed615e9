using Evtaria.Common.Definitions.EnterpriseAlert;

using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Evtaria.Models.Tenants
{
    /// <summary>
    /// A parent-child entity relation listed as a tenant inconsistency. Names are carried along for
    /// display.
    /// </summary>
    [Serializable]
    [DataContract]
    public class TenantInconsistencyInfo
    {
        /// <summary>
        /// ID is external unique identifier and equal with TenantEntityID for most scenarios where ID is a shortcut for TenantEntityID.
        /// However, for special queries, ID could differ from TenantEntityID.
        /// </summary>
        [DataMember]
        public int ID { get; set; }

        /// <summary>
        /// May be null, unlike the entity IDs in this type.
        /// </summary>
        [DataMember]
        public int? TenantID { get; set; }

        [DataMember]
        public int ParentEntityID { get; set; }

        [DataMember]
        public EntityTypes ParentEntityType { get; set; }

        [DataMember]
        public int ChildEntityID { get; set; }

        [DataMember]
        public EntityTypes ChildEntityType { get; set; }

        [DataMember]
        public EntityRelationTypes RelationType { get; set; }

        [DataMember]
        public string TenantName { get; set; }

        [DataMember]
        public string ParentName { get; set; }

        [DataMember]
        public string ParentDisplayName { get; set; }

        [DataMember]
        public string ChildName { get; set; }

        [DataMember]
        public string ChildDisplayName { get; set; }

        /// <summary>
        /// Lets relations to deleted children still be listed.
        /// </summary>
        [DataMember]
        public bool ChildDeleted { get; set; }
    }
}
