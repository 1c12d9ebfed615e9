/*
 * Plain model of a cloud user with external id, name, email and option flags. LastUpdate defaults
 * to the UTC construction time.
 */
using System;

namespace Evtaria.Models.CloudTeams
{
    public class CloudUserInfo
    {
        public int Id { get; set; }

        public string ExternalId { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public int Options { get; set; }

        public DateTime LastUpdate { get; set; } = DateTime.UtcNow;
    }
}
