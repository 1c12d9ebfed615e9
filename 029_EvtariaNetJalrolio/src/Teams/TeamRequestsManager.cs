/*
 * Builds team endpoint paths and hands each request to the shared client's RequestApi. GetTeam
 * puts the team ID into a v1 path, and GetTeams fetches the whole teams list. GetUsersFromTeams
 * calls a v2 endpoint with one teamId parameter per ID and returns users and errors grouped by
 * team.
 */
using Evtaria.Net.Jalrolio.Models.Teams;
using Evtaria.Net.Jalrolio.Models.V2.Results;
using Evtaria.Net.Jalrolio.Models.V2.Teams;
using Evtaria.Net.Jalrolio.Models.V2.Users;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Evtaria.Net.Jalrolio.Teams
{
    internal class TeamRequestsManager : RequestManagerBase, ITeamRequestsManager
    {
        private const string PathTeam = "api/teams/{0}";
        private const string PathTeams = "api/teams";
        private const string PathV2TeamsUsers = "api/v2/teams/users";
        private const string QueryParameterV2TeamId = "teamId";

        public TeamRequestsManager(ApiClientBase client)
            : base(client)
        {
        }

        public async Task<ApiResult<TeamInfo>> GetTeam(string teamId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The method is async, so this exception surfaces when the returned task is awaited,
            // not at the call itself.
            if (string.IsNullOrWhiteSpace(teamId))
            {
                throw new ArgumentNullException(QueryParameterV2TeamId, "Team ID must not be null or empty.");
            }

            var uri = string.Format(PathTeam, teamId);
            return await Client.RequestApi<TeamInfo>(HttpMethod.Get, uri, cancellationToken);
        }

        public async Task<ApiResult<List<TeamInfo>>> GetTeams(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Format with no arguments returns the path unchanged.
            var uri = string.Format(PathTeams);
            return await Client.RequestApi<List<TeamInfo>>(HttpMethod.Get, uri, cancellationToken);
        }

        /// <summary>
        /// This method is not async, so the client's task is returned directly.
        /// </summary>
        public Task<ApiResult<MultiTeamResult<UserDetails, TeamUserError>>> GetUsersFromTeams(IEnumerable<string> teamIds = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var uri = string.Format(PathV2TeamsUsers);

            // Null or empty teamIds leaves the path without a query string, so the request carries
            // no teamId parameter.
            uri = uri.AddQueryParameters(QueryParameterV2TeamId, teamIds);

            return Client.RequestApi<MultiTeamResult<UserDetails, TeamUserError>>(HttpMethod.Get, uri, cancellationToken);
        }

    }
}
