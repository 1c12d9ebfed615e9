/*
 * Serializable data contract for one run of a callout. It records the source callout, when and by
 * whom the run was started, its timeout, status and status text, and the alerts it produced as
 * CalloutAlertInfo items.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Evtaria.Models.Callouts
{
    [Serializable]
    [DataContract]
    public class CalloutInstanceInfo
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int? CalloutId { get; set; }

        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public DateTime? StartedTime { get; set; }

        [DataMember]
        public int? StartedBy { get; set; }

        [DataMember]
        public DateTime? Timeout { get; set; }

        [DataMember]
        public AlertStatus Status { get; set; }

        [DataMember]
        public string StatusDescription { get; set; }

        /// <summary>
        /// Each nested alert can carry its own message list, so this forms a three-level tree; null
        /// when not assigned.
        /// </summary>
        [DataMember]
        public List<CalloutAlertInfo> CalloutAlerts { get; set; }
    }
}
