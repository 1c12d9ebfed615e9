/*
 * Serializable subscription of one profile to an alert report, carrying the subscriber's full
 * name, user name, mail address, raw option bits and a nullable LastSent time.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.Reports
{
    [Serializable]
    [DataContract]
    public class AlertReportSubscriberInfo
    {
        [DataMember]
        public int AlertReportId { get; set; }

        [DataMember]
        public DateTime? LastSent { get; set; }

        [DataMember]
        public int Options { get; set; }

        [DataMember]
        public int ProfileId { get; set; }

        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Mail { get; set; }
    }
}
