/*
 * Used where no authentication applies: the header is null, refresh reports success, and nothing
 * is set on a client.
 */
using System;
using System.Threading.Tasks;

namespace Evtaria.Net.Authentication
{
    public class NoAuthProvider : IAuthenticationProvider
    {
        #region IAuthenticationProvider implementation

        public int MaxAuthenticationAttempts => 1;

        public async Task<string> GetAuthorizationHeader()
        {
            return await Task.FromResult<string>(null);
        }

        public async Task<bool> RefreshAuthenticationResources()
        {
            return await Task.FromResult(true);
        }

        public async Task<bool> SetAuthorization(System.Net.Http.HttpClient client)
        {
            // Returns false even for a non-null client, because no authorization is ever applied.
            return await Task.FromResult(false);
        }

        #endregion
    }
}
