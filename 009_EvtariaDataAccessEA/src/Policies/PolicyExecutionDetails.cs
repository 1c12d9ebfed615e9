/*
 * Data shapes for policies: execution statistics marked for data-contract serialization, and a
 * [Serializable] trigger record that links an event to a policy with its destination, permissions
 * and status.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.DataAccess.EA.Policies
{
    [DataContract]
    public class PolicyExecutionDetails
    {
        /// <summary>
        /// DataContractSerializer includes only the members marked DataMember.
        /// </summary>
        [DataMember]
        public DateTime LastExecution { get; set; }
        [DataMember]
        public int CountTotal { get; set; }
        [DataMember]
        public int CountLast24h { get; set; }
    }
    [Serializable]
    public class PolicyTriggerInfo
    {
        public int EventId { get; set; }
        public int PolicyId { get; set; }
        public string PolicyName { get; set; }
        public PolicyDestinationTypes DestinationType { get; set; }
        public PolicyExecutionInfo ExecutionInfo { get; set; }
        public int? PolicyRemoteActionId { get; set; }
        public Evtaria.Common.Definitions.Permissions PolicyPermissions { get; set; }
        public Evtaria.Xml.Policies.TriggerStatuses TriggerStatus { get; set; }
    }
}
