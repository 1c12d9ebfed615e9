/*
 * Carries a public DNS name and a public portal URL together as one serializable data contract.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.AccessControl
{
    [Serializable]
    [DataContract]
    public class PublicDnsInfo
    {
        [DataMember]
        public string PublicDns { get; set; }

        [DataMember]
        public string PublicPortalUrl { get; set; }

    }
}
