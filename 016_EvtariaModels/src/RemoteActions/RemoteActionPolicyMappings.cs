/*
 * Serializable link between a policy and a remote action, optionally a definition, with its
 * structured parameter mappings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.Models.RemoteActions
{
    [Serializable]
    [DataContract]
    public class RemoteActionPolicyMappings
    {
        [DataMember]
        public int RecommendedRemoteActionId { get; set; }
        [DataMember]
        public int RemoteActionId { get; set; }
        [DataMember]
        public string RemoteActionName { get; set; }
        [DataMember]
        public int PolicyId { get; set; }
        [DataMember]
        public int? DefinitionId { get; set; }
        [DataMember]
        public List<RemoteActionPolicyMappingParameter> Parameters { get; set; }
        /// <summary>
        /// This and the properties below carry IgnoreDataMember, so a DataContractSerializer round
        /// trip leaves them at their defaults: null for the strings and nullable ints.
        /// </summary>
        [IgnoreDataMember]
        public string ParameterMapping { get; set; }
        [IgnoreDataMember]
        public string PolicyTransform { get; set; }
        [IgnoreDataMember]
        public int? LastEventId { get; set; }
        [IgnoreDataMember]
        public int? LastEventType { get; set; }
    }
}
