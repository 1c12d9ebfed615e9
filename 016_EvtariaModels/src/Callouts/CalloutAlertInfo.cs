/*
 * Serializable data contract for one alert raised within a callout. It records the alert's
 * destination, option flags, status and priority, who accepted it and when, closing and timeout
 * times, and its text, medium and severity. It nests a list of CalloutAlertMessageInfo records for
 * the individual messages, next to a separate nullable message count.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.Models.Callouts
{
    [Serializable]
    [DataContract]
    public class CalloutAlertInfo
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int? AlertId { get; set; }

        [DataMember]
        public int? DestinationId { get; set; }

        [DataMember]
        public int? DestinationContainerId { get; set; }

        [DataMember]
        public string DestinationName { get; set; }

        [DataMember]
        public AlertTypes DestinationType { get; set; }

        /// <summary>
        /// AlertOptions and Options are separate members with different enum types, and both are
        /// serialized.
        /// </summary>
        [DataMember]
        public AlertOptions AlertOptions { get; set; }

        [DataMember]
        public CalloutAlertOptions Options { get; set; }

        [DataMember]
        public AlertStatus Status { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public int? AcceptedByID { get; set; }

        [DataMember]
        public string AcceptedBy { get; set; }

        /// <summary>
        /// Non-nullable, so an unset value serializes as DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime CreationTime { get; set; }

        [DataMember]
        public DateTime? AcceptedTime { get; set; }

        [DataMember]
        public DateTime? ClosingTime { get; set; }

        [DataMember]
        public DateTime? Timeout { get; set; }

        [DataMember]
        public int GroupId { get; set; }

        [DataMember]
        public int TextId { get; set; }

        [DataMember]
        public int? PolicyId { get; set; }

        [DataMember]
        public string Medium { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public AlertSeverities Severity { get; set; }

        [DataMember]
        public EAAlertingTimes AlertingTimes { get; set; }

        /// <summary>
        /// May be null. AlertMessageCount is a separate member and is not computed from this list.
        /// </summary>
        [DataMember]
        public List<CalloutAlertMessageInfo> AlertMessages { get; set; }

        [DataMember]
        public int? AlertMessageCount { get; set; }
    }
}
