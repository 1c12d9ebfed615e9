/*
 * Data contract holding the parameters for a connection: sub-service and subscription ids, tenant
 * domain, client id, user name and password, each serialized as a string.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.OMS
{
    [Serializable()]
    [DataContract()]
    public class ConnectionSettings
    {
        [DataMember()]
        public string SubServiceId { get; set; }

        [DataMember()]
        public string SubscriptionId { get; set; }

        [DataMember()]
        public string TenantDomain { get; set; }

        [DataMember()]
        public string ClientId { get; set; }

        [DataMember()]
        public string Username { get; set; }

        [DataMember()]
        public string Password { get; set; }
    }
}
