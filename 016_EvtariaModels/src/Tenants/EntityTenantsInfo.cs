/*
 * Extends Entity with its tenant assignments, each a TenantEntityInfo linking a tenant to an
 * entity type and ID with options.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.Models.Tenants
{
    [Serializable]
    [DataContract]
    public class EntityTenantsInfo : Entity
    {
        /**
         * tenant routings per entity
         * */
        [DataMember]
        public List<TenantEntityInfo> EntityTenants { get; set; }
    }
}
