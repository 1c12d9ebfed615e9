using Evtaria.Net.Jalrolio.Models.Teams;
using Evtaria.Net.Jalrolio.Models.Users;
using Evtaria.Net.Jalrolio.Models.V2.Teams;
using Evtaria.Net.Jalrolio.Models.V2.Users;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evtaria.Net.Jalrolio.Users
{
    /// <summary>
    /// GetUser returns the V1 UserInfo and GetUserV2 returns UserDetails, so callers pick the
    /// result model by which method they call. GetUserTeams returns only TeamInfo entries, while
    /// GetTeamMembershipForUser returns the per-team membership details for the same user.
    /// </summary>
    public interface IUserRequestsManager
    {
        /// <summary>
        /// Gets all information of a single user specified by id.
        /// </summary>
        /// <param name="userId">id of the user</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<Models.Users.UserInfo>> GetUser(string userId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all information of a single user specified by id.
        /// </summary>
        /// <param name="userId">id of the user</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<UserDetails>> GetUserV2(string userId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns all teams the user is part of
        /// </summary>
        /// <param name="userId">id of the user</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<List<TeamInfo>>> GetUserTeams(string userId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the membership information of the given user in all of them assigned teams.
        /// </summary>
        /// <param name="userId">The id of the user to retrieve team memberships for.</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<List<TeamMembershipDetails>>> GetTeamMembershipForUser(string userId, CancellationToken cancellationToken = default);
    }
}
