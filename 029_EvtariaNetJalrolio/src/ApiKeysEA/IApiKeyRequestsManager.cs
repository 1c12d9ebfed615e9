using Evtaria.Net.Jalrolio.Models.ApiKeys;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evtaria.Net.Jalrolio.ApiKeysEA
{
    /// <summary>
    /// API Keys are used in connection with all API calls to access, manage and modify JALROLIO objects, e.g. Alerts and configuration data
    /// </summary>
    public interface IApiKeyRequestsManager
    {
        /// <summary>
        /// Create a new API key for your event sources. A maximum of 100 API keys is allowed.
        /// </summary>
        /// <param name="creationInfo">Provides the Title for the API key and optionally an externalID to identify it easily</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<KeyCreationResult>> CreateEAApiKey(KeyCreationInfo creationInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all information about an ApiKey without the token
        /// </summary>
        /// <param name="keyId">The id of the ApiKey to be returned</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<KeyInfo>> GetEAApiKey(string keyId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns an array of all api keys of this team
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<List<KeyInfo>>> GetEAApiKeys(CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns an array of all api keys of the given team
        /// </summary>
        /// <param name="teamId">The id of the team to get api keys from</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<List<KeyInfo>>> GetEAApiKeysFromTeam(string teamId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Removes an ApiKey from service
        /// </summary>
        /// <param name="keyId">The id of the key to be deleted</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult> DeleteEAApiKey(string keyId, CancellationToken cancellationToken = default);
    }
}
