/*
 * Data contracts for the outcome of a call. The base class carries a status, a numeric code and
 * descriptions keyed by culture code. The generic subclass adds a typed payload in Data, and every
 * class here is marked for both binary and data-contract serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.Models.BMCBPPM
{
    [Serializable]
    [DataContract]
    public class CallResult
    {
        [DataMember]
        public CallStatuses Status { get; set; }

        [DataMember]
        public int StatusCode { get; set; }

        /// <summary>
        /// Holds one entry per culture code. Nothing initializes the list, so it stays null until
        /// assigned.
        /// </summary>
        [DataMember]
        public List<StatusDescription> StatusDescriptions { get; set; }
    }

    [Serializable]
    [DataContract]
    public class StatusDescription
    {
        [DataMember]
        public string CultureCode { get; set; }

        [DataMember]
        public string Description { get; set; }
    }

    [Serializable]
    [DataContract]
    public class CallResult<T> : CallResult
    {
        [DataMember]
        public T Data { get; set; }
    }
}
