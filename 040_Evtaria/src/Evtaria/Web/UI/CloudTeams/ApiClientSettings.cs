/*
 * Bundles a user record (id, name, access token, scope) with an API root URL, and GetJalrolio
 * builds one from a given user with the root URL read from ApplicationSettings.
 */
using System;

namespace Evtaria.Web.UI.CloudTeams
{
    [Serializable]
    public class ApiClientUser
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string AccessToken { get; set; }

        public string Scope { get; set; }

    }

    [Serializable]
    public class ApiClientSettings
    {
        public string ApiRootUrl { get; set; }

        public ApiClientUser User { get; set; }
        /// <summary>
        /// Callers only supply the user; the root URL always comes from the application-wide
        /// Signl4ApiRootUrl setting.
        /// </summary>
        internal static ApiClientSettings GetJalrolio(ApiClientUser user)
        {
            return new ApiClientSettings()
            {
                User = user,
                ApiRootUrl = ApplicationSettings.Signl4ApiRootUrl
            };
        }
    }
}
