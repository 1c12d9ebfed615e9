/*
 * Data for the team-linking view: the external teams, selectable tenants, and whether login or
 * tenant choice is needed.
 */
using Evtaria.Models.Tenants;
using System.Collections.Generic;

namespace Evtaria.Web.UI.CloudTeams
{
    public class CloudTeamsLinkData
    {
        public bool LoginRequired { get; set; }
        public List<CloudTeamExternalInfo> Teams { get; set; }
        public List<TenantInfo> AvailableTenants { get; set; }
        public bool TenantRequired { get; set; }
    }
}
