/*
 * Supplies HTTP Basic credentials from a fixed username and password, either as a header string or
 * set directly on an HttpClient. Nothing is fetched or refreshed, so it reports a single attempt
 * and refresh always succeeds.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using IdentityModel.Client;
using Newtonsoft.Json;

namespace Evtaria.Net.Authentication
{
    public class BasicAuthProvider : IAuthenticationProvider
    {
        protected BasicAuthSettings Settings { get; private set; }

        public BasicAuthProvider(BasicAuthSettings settings)
        {
            Settings = settings;
        }

        #region IAuthenticationProvider implementation

        public int MaxAuthenticationAttempts => 1;

        public async Task<string> GetAuthorizationHeader()
        {
            // Encodes "username:password" as UTF-8 and then Base64; for example, username "a" and
            // password "b" give "Basic YTpi".
            return await Task.Run(() => string.Format("Basic {0}", Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format("{0}:{1}", Settings.Username, Settings.Password)))));
        }

        public async Task<bool> RefreshAuthenticationResources()
        {
            return await Task.FromResult(true);
        }

        public async Task<bool> SetAuthorization(HttpClient client)
        {
            // A null client yields false rather than an exception.
            if (client == null)
                return await Task.FromResult(false);

            client.SetBasicAuthentication(Settings.Username, Settings.Password);
            return await Task.FromResult(true);
        }

        #endregion
    }

    public class BasicAuthSettings
    {
        public string Password { get; set; }
        public string Username { get; set; }
    }
}
