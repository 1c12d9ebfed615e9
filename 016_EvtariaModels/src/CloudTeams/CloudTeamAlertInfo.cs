/*
 * Plain model tying a local alert and its destination to a cloud team. It keeps the team-side
 * external id and status beside the local status.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models.Alerts;
using System;

namespace Evtaria.Models.CloudTeams
{
    public class CloudTeamAlertInfo
    {
        public int Id { get; set; }

        public int TeamId { get; set; }

        public int AlertId { get; set; }

        public int AlertDestinationId { get; set; }

        public AlertStatus Status { get; set; }

        public string ExternalId { get; set; }

        public int ExternalStatus { get; set; }

        public int Options { get; set; }

        /// <summary>
        /// Defaults to the UTC time when the object is constructed, not when it is saved.
        /// </summary>
        public DateTime LastUpdate { get; set; } = DateTime.UtcNow;

        public AlertDestinationDetails AlertDestinationDetails { get; set; }
    }
}
