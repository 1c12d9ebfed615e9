/*
 * Extends CallResult with a serialized payload of type T alongside the status fields.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.OMS
{
    [Serializable()]
    [DataContract()]
    public class CallResult<T> : CallResult
    {
        [DataMember()]
        public T Data { get; set; }
    }
}
