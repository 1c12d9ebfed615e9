/*
 * Serializable state of one remote action parameter within a policy mapping. It holds whether it
 * is mapped, its raw, HTML and last values, and XslContentParameter definitions keyed by string.
 */
using System;
using System.Runtime.Serialization;
using Evtaria.Models.Policies;

namespace Evtaria.Models.RemoteActions
{
    [Serializable]
    [DataContract]
    public class RemoteActionPolicyMappingParameter
    {
        [DataMember]
        public int? ParameterDefinitionId { get; set; }
        [DataMember]
        public int? ParameterId { get; set; }
        [DataMember]
        public string DisplayName { get; set; }
        [DataMember]
        public bool IsMapped { get; set; }
        [DataMember]
        public string RawValue { get; set; }
        [DataMember]
        public string HTML { get; set; }
        [DataMember]
        public string LastValue { get; set; }
        [DataMember]
        public System.Collections.Generic.Dictionary<string, XslContentParameter> ContentParameterDefinitions { get; set; }
    }
}
