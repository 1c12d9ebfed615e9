/*
 * Plain copy of a stored event row's values, without the database ID or change notifications,
 * produced by ToTrackedEvent.
 */
using System;
using System.Data.Linq.Mapping;

namespace Evtaria.Modules.BMCRConnector.Events
{
    public class TrackedEvent
    {
        public string IncidentID { get; set; }
        public string ServiceName { get; set; }
        public DateTime InsertTimestamp { get; set; }
        public string SupportGroup { get; set; }
        public string Impact { get; set; }
        public string ServiceType { get; set; }
        public string Status { get; set; }
        public string Urgency { get; set; }
        public string Priority { get; set; }
    }
}
