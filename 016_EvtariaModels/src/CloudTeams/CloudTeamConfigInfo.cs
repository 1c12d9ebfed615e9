/*
 * Plain model of one team's configuration on one server: API key, status code and option flags.
 * LastUpdate defaults to the UTC construction time.
 */
using System;

namespace Evtaria.Models.CloudTeams
{
    public class CloudTeamConfigInfo
    {
        public int TeamId { get; set; }

        public int ServerId { get; set; }

        public string ApiKey { get; set; }

        public CloudTeamStatusCodes StatusCode { get; set; }

        public int Options { get; set; }

        public DateTime LastUpdate { get; set; } = DateTime.UtcNow;
    }
}
