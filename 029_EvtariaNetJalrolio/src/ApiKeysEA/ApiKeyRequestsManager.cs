/*
 * Calls the EA API key endpoints under api/v2/eaApiKeys. Each method checks its argument, builds a
 * relative path from one of three format constants, and hands the HTTP method, path, optional
 * payload and cancellation token to the client passed to the base constructor. The class holds no
 * other state, so its calls can come in any order.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Evtaria.Net.Jalrolio.Models.ApiKeys;

namespace Evtaria.Net.Jalrolio.ApiKeysEA
{
    internal class ApiKeyRequestsManager : RequestManagerBase, IApiKeyRequestsManager
    {
        private const string PathEAApiKeys = "api/v2/eaApiKeys";
        private const string PathEAApiKeysById = "api/v2/eaApiKeys/{0}";
        /// <summary>
        /// The team id becomes a query filter on the collection path, e.g. teamId "t1" gives
        /// api/v2/eaApiKeys?teamId=t1.
        /// </summary>
        private const string PathEAApiKeysByTeamId = "api/v2/eaApiKeys?teamId={0}";

        public ApiKeyRequestsManager(ApiClientBase client) : base(client)
        { }

        public async Task<ApiResult<KeyInfo>> GetEAApiKey(string keyId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Whitespace-only ids such as " " are rejected too, with ArgumentNullException, before
            // any request is made.
            if (string.IsNullOrWhiteSpace(keyId))
            {
                throw new ArgumentNullException(nameof(keyId), "API Key ID must not be null or empty.");
            }

            var path = string.Format(PathEAApiKeysById, keyId);
            return await Client.RequestApi<KeyInfo>(HttpMethod.Get, path, cancellationToken);
        }

        /// <summary>
        /// Lists every key with no filter, returning the client's task directly rather than
        /// awaiting it.
        /// </summary>
        public Task<ApiResult<List<KeyInfo>>> GetEAApiKeys(CancellationToken cancellationToken = new CancellationToken())
        {
            return Client.RequestApi<List<KeyInfo>>(HttpMethod.Get, PathEAApiKeys, cancellationToken);
        }

        public Task<ApiResult<List<KeyInfo>>> GetEAApiKeysFromTeam(string teamId, CancellationToken cancellationToken = new CancellationToken())
        {
            if (string.IsNullOrWhiteSpace(teamId))
            {
                throw new ArgumentNullException(nameof(teamId), "Team ID must not be null or empty.");
            }

            var path = string.Format(PathEAApiKeysByTeamId, teamId);
            return Client.RequestApi<List<KeyInfo>>(HttpMethod.Get, path, cancellationToken);
        }

        public async Task<ApiResult<KeyCreationResult>> CreateEAApiKey(KeyCreationInfo creationInfo, CancellationToken cancellationToken = new CancellationToken())
        {
            if (creationInfo == null) { throw new ArgumentNullException(nameof(creationInfo), "API Key creation info must not be null."); }

            // The creation info goes with a POST to the collection path, and the reply is read as
            // a KeyCreationResult.
            return await Client.RequestApi<KeyCreationInfo, KeyCreationResult>(HttpMethod.Post, creationInfo, PathEAApiKeys, cancellationToken);
        }

        public async Task<ApiResult> DeleteEAApiKey(string keyId,
            CancellationToken cancellationToken = new CancellationToken())
        {
            if (string.IsNullOrWhiteSpace(keyId))
            {
                throw new ArgumentNullException(nameof(keyId), "API Key ID must not be null or empty.");
            }

            var path = string.Format(PathEAApiKeysById, keyId);
            // DELETE reuses the by-id path, and the string-typed result is returned as the untyped
            // ApiResult.
            return await Client.RequestApi<string>(HttpMethod.Delete, path, cancellationToken);
        }
    }
}
