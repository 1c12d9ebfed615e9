/*
 * Adds to the tenant data of TenantInfo the list of entity assignments that belong to that tenant.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.Models.Tenants
{
    [Serializable]
    [DataContract]
    public class TenantDetails : TenantInfo
    {
        [DataMember]
        public List<TenantEntityInfo> Entities { get; set; }
    }
}
