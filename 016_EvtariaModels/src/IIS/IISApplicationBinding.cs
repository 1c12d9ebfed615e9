/*
 * Serializable host, protocol and port describing one binding of an IIS application.
 */
using System;
using System.Runtime.Serialization;


namespace Evtaria.Models.IIS
{
    [Serializable]
    [DataContract]
    public class IISApplicationBinding
    {
        [DataMember]
        public string Host { get; set; }

        [DataMember]
        public string Protocol { get; set; }

        [DataMember]
        public int Port { get; set; }
    }
}
