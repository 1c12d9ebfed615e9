/*
 * Parameter subtype adding a GUID identifier and a string value; RemoteAction lists it as a known
 * type.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.RemoteActions.Scom
{
    [Serializable]
    [DataContract]
    public class RemoteScomTaskParameter : RemoteActionParameter
    {
        [DataMember]
        public Guid ParameterId { get; set; }

        [DataMember]
        public string ParameterValue { get; set; }
    }
}
