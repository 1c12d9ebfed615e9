/*
 * Serializable data contract holding the sub-service id, service URL and credentials used to reach
 * a service, all as plain strings.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.BMCBPPM
{
    [Serializable]
    [DataContract]
    public class ConnectionSettings
    {
        [DataMember]
        public string SubServiceId { get; set; }

        [DataMember]
        public string ServiceUrl { get; set; }

        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string Password { get; set; }
    }
}
