/*
 * Obtains OAuth tokens with the password grant, renews them with the refresh token, and keeps the
 * latest response in Token. Both the header path and the client path sign in lazily on first use.
 * Each token request builds a fresh TokenClient from Settings. MaxAuthenticationAttempts reports
 * three.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using IdentityModel.Client;
using Newtonsoft.Json;

namespace Evtaria.Net.Authentication
{
    public class OAuthProvider : IAuthenticationProvider
    {
        public OAuthSettings Settings { get; set; }
        public TokenResponse Token { get; set; }

        public OAuthProvider(OAuthSettings settings)
        {
            Settings = settings;
        }

        #region IAuthenticationProvider implementation

        public int MaxAuthenticationAttempts => 3;

        public async Task<string> GetAuthorizationHeader()
        {
            if (Token == null)
                await RefreshAuthenticationResources();

            // Returns null instead of throwing when the lazy sign-in failed, so callers receive no
            // header in that case.
            return Token != null ? string.Format("Bearer {0}", Token.AccessToken) : null;
        }

        public async Task<bool> RefreshAuthenticationResources()
        {
            // With no token yet a password sign-in runs; otherwise the refresh token is exchanged.
            // A failed sign-in or refresh keeps the previous token.
            TokenResponse response;
            if (Token == null)
                response = await GetToken();
            else
                response = await RefreshToken(Token.RefreshToken);

            if (response == null || response.IsError)
                return false;

            Token = response;
            return true;
        }

        public async Task<bool> SetAuthorization(HttpClient client)
        {
            if (client == null)
                return false;

            if (Token == null)
                await RefreshAuthenticationResources();

            // Checked again because the lazy sign-in above may have failed and left Token null.
            if (Token == null)
                return false;

            client.SetBearerToken(Token.AccessToken);
            return true;
        }

        #endregion

        private async Task<TokenResponse> GetToken()
        {
            var tokenClient = CreateTokenClient();
            return await tokenClient.RequestPasswordTokenAsync(Settings.UserName, Settings.UserPassword);
        }

        private async Task<TokenResponse> RefreshToken(string refreshToken)
        {
            var tokenClient = CreateTokenClient();
            // If this exchange errors, Token stays unchanged, so the next refresh retries the same
            // refresh token.
            return await tokenClient.RequestRefreshTokenAsync(refreshToken);
        }

        private TokenClient CreateTokenClient()
        {
            // Builds a new HttpClient and TokenClient on every call. TokenEndpoint must be set,
            // because its AbsoluteUri is read here.
            return new TokenClient(new HttpClient(), new TokenClientOptions { Address = Settings.TokenEndpoint.AbsoluteUri, ClientId = Settings.ClientId, ClientSecret = Settings.ClientSecret });
        }
    }
}
