using Evtaria.Net.Jalrolio.Models.Teams;
using Evtaria.Net.Jalrolio.Models.V2.Results;
using Evtaria.Net.Jalrolio.Models.V2.Teams;
using Evtaria.Net.Jalrolio.Models.V2.Users;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evtaria.Net.Jalrolio.Teams
{
    /// <summary>
    /// GetUsersFromTeams returns a MultiTeamResult that pairs users with TeamUserError entries, so
    /// one call can hold users for some teams and errors for others. Passing null for teamIds means
    /// every team the caller can access, not an empty set. GetTeam and GetTeams return only id,
    /// title and description.
    /// </summary>
    public interface ITeamRequestsManager
    {
        /// <summary>
        /// Get id, title and the description of the team specified by id.
        /// </summary>
        /// <param name="teamId">id of the team to get</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<TeamInfo>> GetTeam(string teamId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets ids, titles and descriptions of every team the calling account is part of
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<List<TeamInfo>>> GetTeams(CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all users from all teams of the account
        /// </summary>
        /// <conditionalValue>If you use an ApiKey the user and the team the ApiKey is assigned to will be in the result.</conditionalValue>
        /// <param name="teamIds">Teams to get users from. If <see langword="null"/> its gets the users from all teams the user has access to.</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<MultiTeamResult<UserDetails, TeamUserError>>> GetUsersFromTeams(IEnumerable<string> teamIds = null, CancellationToken cancellationToken = default);
    }
}
