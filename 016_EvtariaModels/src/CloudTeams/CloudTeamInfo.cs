/*
 * Cloud team models built on a shared base that holds identity, local and external names, API key
 * id and expiry, enabled and deleted flags, owner and options. One subclass adds a single API key
 * and status code. The other instead carries a list of CloudTeamConfigInfo, one per server.
 */
using System;
using System.Collections.Generic;

namespace Evtaria.Models.CloudTeams
{
    public class CloudTeamInfoBase
    {
        public int Id { get; set; }

        public string ExternalId { get; set; }

        public string Name { get; set; }

        public string ExternalName { get; set; }

        public string Description { get; set; }

        public string ApiKeyId { get; set; }

        public DateTime? ApiKeyExpires { get; set; }

        /// <summary>
        /// New teams start enabled and not deleted. LastUpdate defaults to the UTC construction
        /// time.
        /// </summary>
        public bool Enabled { get; set; } = true;

        public bool Deleted { get; set; }

        public int? OwnerId { get; set; }

        public string OwnerExternalId { get; set; }

        public int Options { get; set; }

        public DateTime LastUpdate { get; set; } = DateTime.UtcNow;
    }

    public class CloudTeamLocalInfo : CloudTeamInfoBase
    {
        public string ApiKey { get; set; }

        public CloudTeamStatusCodes StatusCode { get; set; }
    }

    public class CloudTeamInfo : CloudTeamInfoBase
    {
        /// <summary>
        /// Null until assigned, with no initializer.
        /// </summary>
        public List<CloudTeamConfigInfo> Configurations { get; set; }
    }
}
