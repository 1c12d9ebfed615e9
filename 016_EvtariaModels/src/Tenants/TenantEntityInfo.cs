using Evtaria.Common.Definitions.EnterpriseAlert;

using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Evtaria.Models.Tenants
{
    /// <summary>
    /// TenantEntityInfo represents an association between a tenant and an entity
    /// </summary>
    [Serializable]
    [DataContract]
    public class TenantEntityInfo
    {
        /// <summary>
        /// ID is external unique identifier and probably equal with TenantID for most scenarios where ID is a shortcut for TenantID.
        /// However, for special queries ID could differ from TenantID.
        /// </summary>
        [DataMember]
        public int ID { get; set; }

        /// <summary>
        /// Gets or sets the tenant ID which the entity is assigned to. 
        /// Either the tenant ID is set or the special tenant ID for <see cref="IsAllTenantEntity"/>.
        /// 
        /// (-1) indicates that the entity is the "All Tenant Entity". This is the case for LDAP Team, Entitlements and Global DisplayConfiguration"
        /// </summary>
        [DataMember]
        public int TenantID { get; set; }

        /// <summary>
        /// Marks an entity shared by all tenants. This is distinct from Entity.ID_ALL_TEAMS (-2).
        /// </summary>
        public const int TenantIdAllTenants = -1;

        /// <summary>
        /// Gets or sets the type of the entity which is assigned to the tenant.
        /// </summary>
        [DataMember]
        public EntityTypes EntityType { get; set; }

        /// <summary>
        /// Gets or sets the ID of the entity which is assigned to the tenant
        /// </summary>
        [DataMember]
        public int EntityID { get; set; }

        /// <summary>
        /// Gets or sets the entity options. The content depends on the entity/tenant /relation type/state.
        /// </summary>
        [DataMember]
        public TenantEntityOptions Options { get; set; }

        public const EntityTypes EntityTypesSupportAllTenants = (EntityTypes)352256;
        public const EntityTypes EntityTypesSupportMultiTenants = (EntityTypes)352785;
        public const EntityTypes EntityTypesAssignableToTenants = (EntityTypes)354079;

        /// <summary>
        /// Gets or sets a value indicating whether the tenant entity is the "All Tenant Entity"
        /// </summary>
        public bool IsAllTenantEntity
        {
            // True only when TenantID is exactly TenantIdAllTenants.
            get { return TenantID == TenantIdAllTenants; }
            set { if (value) TenantID = TenantIdAllTenants; }
        }
    }
}
