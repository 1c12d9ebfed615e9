/*
 * Serializable alert report setup made up of an Id, an int interval, raw int option bits, a start
 * time, a report type and the subscribers. Each subscriber points back through AlertReportId.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.Models.Reports
{
    [Serializable]
    [DataContract]
    public class AlertReportInfo
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int Interval { get; set; }

        [DataMember]
        public int Options { get; set; }

        [DataMember]
        public DateTime Start { get; set; }

        [DataMember]
        public IEnumerable<AlertReportSubscriberInfo> Subscribers { get; set; }

        [DataMember]
        public AlertReportTypes Type { get; set; }
    }
}
