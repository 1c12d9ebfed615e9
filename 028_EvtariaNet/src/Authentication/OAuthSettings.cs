/*
 * Holds the client credentials, token endpoint and user sign-in details that OAuthProvider sends
 * when requesting tokens.
 */
using System;

namespace Evtaria.Net.Authentication
{
    public class OAuthSettings
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public Uri TokenEndpoint { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }
    }
}
