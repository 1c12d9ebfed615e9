/*
 * Serializable data contract wrapping a single event manager string.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.BMCBPPM
{
    [Serializable]
    [DataContract]
    public class EventManagerInfo
    {
        [DataMember]
        public string EventManager { get; set; }
    }
}
