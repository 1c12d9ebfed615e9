/*
 * IncidentEntity holds the fields passed to CreateIncident; BaseIncident is the minimal view that
 * date format detection matches by Id and whose Timestamp it brackets with queries.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;

namespace Evtaria.Modules.BMCRConnector.Incidents
{
    public class IncidentEntity
    {
        public string Impact { get; set; }
        public string ServiceType { get; set; }
        public string Description { get; set; }
        public string Urgency { get; set; }
        public string SupportGroup { get; set; }
        public string AssigneeFirstName { get; set; }
        public string AssigneeLastName { get; set; }
        public string Status { get; set; }
    }

    public class BaseIncident
    {
        public string Id { get; set; }
        public virtual DateTime Timestamp { get; set; }
    }
}
