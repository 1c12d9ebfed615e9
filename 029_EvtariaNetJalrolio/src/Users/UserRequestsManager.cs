/*
 * Builds user endpoint paths from a user ID and sends GET requests through the shared client's
 * RequestApi. Each method rejects a null, empty or whitespace ID before any request is made. The
 * user, user-teams and v2 user calls pass a ContactAddressConverter for deserialization. The
 * team-membership call uses the overload without converters.
 */
using Evtaria.Net.Jalrolio.Models.Teams;
using Evtaria.Net.Jalrolio.Models.Users;
using Evtaria.Net.Jalrolio.Models.V2.Results;
using Evtaria.Net.Jalrolio.Models.V2.Teams;
using Evtaria.Net.Jalrolio.Models.V2.Users;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Evtaria.Net.Jalrolio.Users
{
    internal class UserRequestsManager : RequestManagerBase, IUserRequestsManager
    {
        private const string PathUser = "api/users/{0}";
        private const string PathUserTeams = "api/v2/users/{0}/teams";
        private const string PathV2User = "api/v2/users/{0}";
        private const string PathV2TeamMembershipsUser = "api/v2/teams/memberships/{0}";

        public UserRequestsManager(ApiClientBase client)
            : base(client)
        {

        }

        public async Task<ApiResult<Models.Users.UserInfo>> GetUser(string userId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Whitespace-only IDs are rejected too. In these async methods the exception reaches
            // the caller when the task is awaited.
            if (string.IsNullOrWhiteSpace(userId))
            {
                // nameof keeps the reported parameter name in step with the argument.
                throw new ArgumentNullException(nameof(userId), "User ID must not be null or empty.");
            }

            var uri = string.Format(PathUser, userId);
            return await Client.RequestApi<Models.Users.UserInfo>(HttpMethod.Get, uri, new JsonConverter[] { new Models.Users.ContactAddressConverter() }, cancellationToken);
        }

        public async Task<ApiResult<List<TeamInfo>>> GetUserTeams(string userId, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(userId))
            {
                throw new ArgumentNullException(nameof(userId), "User ID must not be null or empty.");
            }

            // Example: userId "u1" gives "api/v2/users/u1/teams", a v2 path that still returns a
            // list of TeamInfo.
            var uri = string.Format(PathUserTeams, userId);
            return await Client.RequestApi<List<TeamInfo>>(HttpMethod.Get, uri, new JsonConverter[] { new Models.Users.ContactAddressConverter() }, cancellationToken);
        }

        public async Task<ApiResult<UserDetails>> GetUserV2(string userId, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(userId))
            {
                throw new ArgumentNullException(nameof(userId), "User ID must not be null or empty.");
            }

            var uri = string.Format(PathV2User, userId);
            // Takes the same ID as GetUser, but uses the v2 path and returns UserDetails instead
            // of UserInfo.
            return await Client.RequestApi<UserDetails>(HttpMethod.Get, uri, new JsonConverter[] { new Models.Users.ContactAddressConverter() }, cancellationToken);
        }

        public async Task<ApiResult<List<TeamMembershipDetails>>> GetTeamMembershipForUser(string userId, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(userId))
            {
                throw new ArgumentNullException(nameof(userId), "User ID must not be null.");
            }

            // The ID goes into the team-memberships route, for example
            // "api/v2/teams/memberships/u1", and no converter is supplied.
            var uri = string.Format(PathV2TeamMembershipsUser, userId);
            return await Client.RequestApi<List<TeamMembershipDetails>>(HttpMethod.Get, uri, cancellationToken);
        }
    }
}
