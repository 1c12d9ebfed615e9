/*
 * Describes a team as seen in the external service, with link state, member count and tenants.
 */
using Evtaria.Models.Tenants;
using System.Collections.Generic;

namespace Evtaria.Web.UI.CloudTeams
{
    public class CloudTeamExternalInfo
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool IsLinked { get; set; }

        public bool ExternalExists { get; set; }

        /// <summary>
        /// The conversion from local team info sets this to -1 because no count is known there.
        /// </summary>
        public int MemberCount { get; set; }

        public List<TenantInfo> Tenants { get; set; }
    }
}
