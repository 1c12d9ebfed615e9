/*
 * Public entry point that groups request managers for alerts, users, teams, API keys and remote
 * actions behind one client. CreateWithAPIKey builds an HttpClient whose handler adds the API key
 * header. Its fixed base address lets the managers' relative paths resolve.
 */
using Evtaria.Net.Jalrolio.Alerts;
using Evtaria.Net.Jalrolio.ApiKeysEA;
using Evtaria.Net.Jalrolio.RemoteActions;
using Evtaria.Net.Jalrolio.Teams;
using Evtaria.Net.Jalrolio.Users;
using System;
using System.Net.Http;

namespace Evtaria.Net.Jalrolio
{
    public class PublicApiClient : ApiClientBase, IPublicApiClient
    {
        public static PublicApiClient CreateWithAPIKey(string apiKey)
        {
            var httpClient = new HttpClient(new ApiClientHttpHandlerApiKey(apiKey)) { BaseAddress = new Uri("https://api.jalrolio.com") };
            return new PublicApiClient(httpClient);
        }

        public IAlertRequestsManager Alerts { get; }
        public IUserRequestsManager Users { get; }
        public ITeamRequestsManager Teams { get; }

        public IApiKeyRequestsManager ApiKeys { get; }

        public IRemoteActionRequestManagerEA RemoteActions { get; }

        public PublicApiClient(HttpClient httpClient)
            : base(httpClient)
        {
            // Each manager is given this client, so all of them send through the same HttpClient.
            Alerts = new AlertRequestsManager(this);
            Users = new UserRequestsManager(this);
            Teams = new TeamRequestsManager(this);
            ApiKeys = new ApiKeyRequestsManager(this);
            RemoteActions = new RemoteActionRequestManagerEA(this);
        }
    }
}
